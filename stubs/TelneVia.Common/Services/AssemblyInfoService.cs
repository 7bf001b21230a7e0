// Stand-in for TelneVia.Common.Services.AssemblyInfoService of the maker's TelneVia.Common library (not available anywhere).
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using TelneVia.Common.Services.Interfaces;

namespace TelneVia.Common.Services
{
    /// <summary>
    /// Facts about the entry assembly (the program).
    /// </summary>
    public class AssemblyInfoService : IAssemblyInfoService
    {
        /// <summary>
        /// The assembly's title, else its name.
        /// </summary>
        public string GetEntryAssemblyTitle()
        {
            var assembly = Assembly.GetEntryAssembly();
            return assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? assembly.GetName().Name;
        }

        public FileVersionInfo GetEntryAssemblyFileVersionInfo()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
        }

        /// <summary>
        /// The folder named after the program's title in the user's local application data, created when missing.
        /// </summary>
        public string GetLocalStoragePath()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GetEntryAssemblyTitle());
            return Directory.CreateDirectory(path).FullName;
        }
    }
}
