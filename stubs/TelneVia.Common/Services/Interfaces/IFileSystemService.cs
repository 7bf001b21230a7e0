// Stand-in for TelneVia.Common.Services.Interfaces.IFileSystemService of the maker's TelneVia.Common library (not available anywhere).
using System.Collections.Generic;

namespace TelneVia.Common.Services.Interfaces
{
    /// <summary>
    /// The configuration files offered to the user: presets shipped with the program and recently used ones.
    /// </summary>
    public interface IFileSystemService
    {
        /// <summary>
        /// The *.cfg files in the folder "Configurations" beside the program.
        /// </summary>
        IList<string> GetPresetConfigurationFiles();

        /// <summary>
        /// The recently used configuration files, newest first, kept in a file in the given folder; changes to the list are stored.
        /// </summary>
        IList<string> GetRecentConfigurationFiles(string localStoragePath);

        /// <summary>
        /// Puts the file first in the recent list, which keeps at most <paramref name="maxCount"/> files.
        /// </summary>
        void AddRecentConfigurationFile(string path, int maxCount);
    }
}
