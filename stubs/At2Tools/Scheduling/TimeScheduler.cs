// Stand-in for At2Tools.Scheduling.TimeScheduler of the maker's At2Tools library (not available anywhere).
using System.Diagnostics;
using System.Threading;

namespace At2Tools.Scheduling
{
    /// <summary>
    /// Waits for a given time more accurately than a plain Thread.Sleep.
    /// </summary>
    public class TimeScheduler
    {
        /// <summary>
        /// Sleeps for the given milliseconds: coarse sleeps first, the last millisecond spun.
        /// </summary>
        public void AccurateSleep(int milliseconds)
        {
            if (milliseconds <= 0)
                return;
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds - 1)
            {
                Thread.Sleep(1);
            }
            while (watch.Elapsed.TotalMilliseconds < milliseconds)
            {
                Thread.SpinWait(10);
            }
        }
    }
}
