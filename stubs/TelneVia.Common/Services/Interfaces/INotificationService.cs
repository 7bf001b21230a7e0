// Stand-in for TelneVia.Common.Services.Interfaces.INotificationService of the maker's TelneVia.Common library (not available anywhere).
using System;

namespace TelneVia.Common.Services.Interfaces
{
    /// <summary>
    /// Tells the user about errors and warnings.
    /// </summary>
    public interface INotificationService
    {
        void Error(string message, string title);

        void Warning(string message, string title);

        void Exception(Exception exception);
    }
}
