// Stand-in for TelneVia.Common.Services.Interfaces.IDialogService of the maker's TelneVia.Common library (not available anywhere).
using TelneVia.Common.Io;

namespace TelneVia.Common.Services.Interfaces
{
    /// <summary>
    /// Asks the user: yes/no, a file to open, a file to save to.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// True when the user answers yes.
        /// </summary>
        bool Confirm(string message, string title);

        /// <summary>
        /// The chosen file (or folder), null when cancelled.
        /// </summary>
        string OpenFile(string title, string filter, OpenFileStyle style = OpenFileStyle.File);

        /// <summary>
        /// The chosen file to save to, null when cancelled.
        /// </summary>
        string SaveFileAs(string title, string filter, string defaultExtension, string folder = null, string fileName = null, bool overwritePrompt = true);
    }
}
