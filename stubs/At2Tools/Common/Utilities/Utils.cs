// Stand-in for At2Tools.Common.Utilities.Utils of the maker's At2Tools library (not available anywhere).
using System;
using System.IO;
using System.Reflection;

namespace At2Tools.Common.Utilities
{
    public static class Utils
    {
        /// <summary>
        /// The absolute path of a path relative to the program's folder.
        /// </summary>
        public static string getAbsolutePathFromRelative(string relativePath)
        {
            return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, relativePath));
        }

        /// <summary>
        /// The pack URI of a resource (by its path) of the entry assembly.
        /// </summary>
        public static Uri getAbsoluteResourceUri(string relativePath)
        {
            var assemblyName = Assembly.GetEntryAssembly().GetName().Name;
            return new Uri($"pack://application:,,,/{assemblyName};component/{relativePath}", UriKind.Absolute);
        }
    }
}
