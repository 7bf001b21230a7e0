// Stand-in for TelneVia.Common.Services.DialogService of the maker's TelneVia.Common library (not available anywhere).
using System.Windows;
using Microsoft.Win32;
using TelneVia.Common.Io;
using TelneVia.Common.Services.Interfaces;

namespace TelneVia.Common.Services
{
    /// <summary>
    /// Asks the user through the WPF message box and the Windows file dialogs.
    /// </summary>
    public class DialogService : IDialogService
    {
        public bool Confirm(string message, string title)
        {
            return MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public string OpenFile(string title, string filter, OpenFileStyle style = OpenFileStyle.File)
        {
            if (style == OpenFileStyle.Folder)
            {
                var folderDialog = new OpenFolderDialog { Title = title };
                return folderDialog.ShowDialog() == true ? folderDialog.FolderName : null;
            }

            var fileDialog = new OpenFileDialog { Title = title, Filter = filter };
            return fileDialog.ShowDialog() == true ? fileDialog.FileName : null;
        }

        public string SaveFileAs(string title, string filter, string defaultExtension, string folder = null, string fileName = null, bool overwritePrompt = true)
        {
            var dialog = new SaveFileDialog
            {
                Title = title,
                Filter = filter,
                DefaultExt = defaultExtension,
                AddExtension = true,
                InitialDirectory = folder,
                FileName = fileName,
                OverwritePrompt = overwritePrompt
            };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
