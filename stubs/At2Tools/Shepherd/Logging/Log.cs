// Stand-in for At2Tools.Shepherd.Logging.Log of the maker's At2Tools library (not available anywhere).
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace At2Tools.Shepherd.Logging
{
    /// <summary>
    /// The program's log: a file in the user's local application data folder, and the trace listeners.
    /// </summary>
    public static class Log
    {
        private static readonly object fileLock = new object();

        private static readonly string filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Assembly.GetEntryAssembly()?.GetName().Name ?? "At2Tools", "log.txt");

        /// <summary>
        /// Logs the exception with its time.
        /// </summary>
        public static void Exception(System.Exception exception)
        {
            var entry = $"{DateTime.Now:o} {exception}{Environment.NewLine}";
            Trace.WriteLine(entry);
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.AppendAllText(filePath, entry);
            }
        }
    }
}
