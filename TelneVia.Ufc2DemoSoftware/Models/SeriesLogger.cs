/*
 * Samples one property of a change-notifying object through reflection and feeds each value into a
 * ScottPlot data logger drawn against its own right-hand Y axis. AddToPlot must run first, because
 * Update adds points only once a logger exists. Update checks IsEnabled, not IsRunning, which
 * Start, Pause and Stop only toggle. When the stored points reach BufferSize, the logger is
 * cleared instead of rolled over.
 */
using At2Tools.Data;
using ScottPlot;
using ScottPlot.AxisPanels;
using ScottPlot.Plottables;
using ScottPlot.WPF;
using System.ComponentModel;
using System.Reflection;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class SeriesLogger : BindableBase
    {
        public string Name { get; private set; }
        private DataLogger data;
        public DataLogger Data {
            get => data;
            private set => SetProperty(ref data, value);
        }
        
        private uint bufferSize;
        public uint BufferSize {
            get => bufferSize;
            set => SetProperty(ref bufferSize, value);
        }
        
        public bool IsRunning { get; private set; }
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Serialises sampling, so a clear and an add from concurrent Update calls cannot
        /// interleave.
        /// </summary>
        protected readonly object bufferLock = new object();

        private INotifyPropertyChanged target;
        private string property;

        public SeriesLogger(string name, INotifyPropertyChanged target, string property, uint size)
        {
            Name = name;
            BufferSize = size;
            this.target = target;
            this.property = property;
        }

        public void AddToPlot(WpfPlot plot)
        {
            if(plot is not null) {
                // Calling this again first detaches the previous logger and its Y axis, so each
                // call leaves one series on the plot.
                if (Data is not null) { plot.Plot.Remove(Data); plot.Plot.Axes.Remove(Data.Axes.YAxis); }
                
                Data = plot.Plot.Add.DataLogger();
                Data.LegendText = Name;
                Data.ViewFull();


                var yAxis = plot.Plot.Axes.AddRightAxis();
                Data.Axes.YAxis = yAxis;
                yAxis.Color(Data.Color);
                // The series and its axis start hidden with automatic limits off, leaving display
                // and scaling to the caller.
                Data.IsVisible = false;
                Data.Axes.YAxis.IsVisible = false;
                Data.ManageAxisLimits = false;
            }
        }

        public void Start()
        {
            if (IsRunning is false
            && target is not null)
            {
                IsRunning = true;
            }
        }

        public void Pause()
        {
            if (IsRunning == true)
            {
                IsRunning = false;
            }
        }

        public void Stop()
        {
            Pause();
        }
       
        public bool Update()
        {
            bool updated = false;
            if (IsEnabled) updated = InternalUpdate();
            return updated;
        }

        private bool InternalUpdate()
        {
            bool updated = false;

            lock (bufferLock)
            {
                // The property is looked up by name on every sample. An unknown name or an absent
                // logger returns false and adds no point.
                PropertyInfo source = target.GetType().GetProperty(property);
                if (source != null && data is not null)
                {
                    // instead of circular buffer, just clear the data
                    if (data.Data.Coordinates.Count >= bufferSize) data.Clear();

                    // The cast needs the property to return a double; a boxed int or float throws
                    // InvalidCastException.
                    data.Add((double)source.GetValue(target));
                    updated = true;
                }
            }

            return updated;
        }
    }
}
