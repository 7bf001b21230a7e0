// Stand-in for TelneVia.Common.Services.NotificationService of the maker's TelneVia.Common library (not available anywhere).
using System;
using System.Windows;
using TelneVia.Common.Services.Interfaces;

namespace TelneVia.Common.Services
{
    /// <summary>
    /// Tells the user through the WPF message box.
    /// </summary>
    public class NotificationService : INotificationService
    {
        public void Error(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void Warning(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Shows the exception's message, titled with its type.
        /// </summary>
        public void Exception(Exception exception)
        {
            Error(exception.Message, exception.GetType().Name);
        }
    }
}
