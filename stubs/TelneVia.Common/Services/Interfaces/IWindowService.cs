// Stand-in for TelneVia.Common.Services.Interfaces.IWindowService of the maker's TelneVia.Common library (not available anywhere).
using System.Windows;

namespace TelneVia.Common.Services.Interfaces
{
    /// <summary>
    /// Finds the application's windows by type.
    /// </summary>
    public interface IWindowService
    {
        /// <summary>
        /// True when a window of the type is shown.
        /// </summary>
        bool IsOpen<T>() where T : Window;

        /// <summary>
        /// Closes every window of the type.
        /// </summary>
        void CloseAll<T>() where T : Window;

        /// <summary>
        /// Shows the hidden windows of the type; false when there is none.
        /// </summary>
        bool Show<T>() where T : Window;
    }
}
