// Stand-in for TelneVia.Common.Services.WindowService of the maker's TelneVia.Common library (not available anywhere).
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TelneVia.Common.Services.Interfaces;

namespace TelneVia.Common.Services
{
    /// <summary>
    /// Finds windows by type among the application's windows (shown or hidden).
    /// </summary>
    public class WindowService : IWindowService
    {
        public bool IsOpen<T>() where T : Window
        {
            return GetWindows<T>().Any(window => window.IsVisible);
        }

        public void CloseAll<T>() where T : Window
        {
            foreach (var window in GetWindows<T>())
            {
                window.Close();
            }
        }

        public bool Show<T>() where T : Window
        {
            var hiddenWindows = GetWindows<T>().Where(window => !window.IsVisible).ToList();
            foreach (var window in hiddenWindows)
            {
                window.Show();
            }
            return hiddenWindows.Count > 0;
        }

        private static List<T> GetWindows<T>() where T : Window
        {
            return Application.Current.Windows.OfType<T>().ToList();
        }
    }
}
