// Stand-in for TelneVia.Common.Services.Interfaces.IAssemblyInfoService of the maker's TelneVia.Common library (not available anywhere).
using System.Diagnostics;

namespace TelneVia.Common.Services.Interfaces
{
    /// <summary>
    /// Facts about the running program.
    /// </summary>
    public interface IAssemblyInfoService
    {
        string GetEntryAssemblyTitle();

        FileVersionInfo GetEntryAssemblyFileVersionInfo();

        /// <summary>
        /// The program's own folder under the user's application data.
        /// </summary>
        string GetLocalStoragePath();
    }
}
