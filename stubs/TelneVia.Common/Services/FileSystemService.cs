// Stand-in for TelneVia.Common.Services.FileSystemService of the maker's TelneVia.Common library (not available anywhere).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using TelneVia.Common.Services.Interfaces;

namespace TelneVia.Common.Services
{
    /// <summary>
    /// Preset configuration files beside the program and the recent ones, stored in a file in the local storage folder.
    /// </summary>
    public class FileSystemService : IFileSystemService
    {
        private const string PresetConfigurationFolder = "Configurations";
        private const string RecentConfigurationFilesName = "RecentConfigurationFiles.txt";

        private readonly ObservableCollection<string> recentConfigurationFiles = new ObservableCollection<string>();
        private string recentConfigurationFilesPath;

        public FileSystemService()
        {
            recentConfigurationFiles.CollectionChanged += (sender, e) => SaveRecentConfigurationFiles();
        }

        public IList<string> GetPresetConfigurationFiles()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, PresetConfigurationFolder);
            if (!Directory.Exists(folder))
                return new List<string>();
            return Directory.GetFiles(folder, "*.cfg").OrderBy(file => file).ToList();
        }

        /// <summary>
        /// Reads the stored list; the returned collection is the service's own, so that its changes (e.g. Clear) are stored.
        /// </summary>
        public IList<string> GetRecentConfigurationFiles(string localStoragePath)
        {
            recentConfigurationFilesPath = null;
            recentConfigurationFiles.Clear();

            var path = Path.Combine(localStoragePath, RecentConfigurationFilesName);
            if (File.Exists(path))
            {
                foreach (var file in File.ReadAllLines(path).Where(line => line.Length > 0))
                {
                    recentConfigurationFiles.Add(file);
                }
            }
            recentConfigurationFilesPath = path;
            return recentConfigurationFiles;
        }

        public void AddRecentConfigurationFile(string path, int maxCount)
        {
            var known = recentConfigurationFiles.FirstOrDefault(file => string.Equals(file, path, StringComparison.OrdinalIgnoreCase));
            if (known != null)
            {
                recentConfigurationFiles.Move(recentConfigurationFiles.IndexOf(known), 0);
            }
            else
            {
                recentConfigurationFiles.Insert(0, path);
            }

            while (recentConfigurationFiles.Count > maxCount)
            {
                recentConfigurationFiles.RemoveAt(recentConfigurationFiles.Count - 1);
            }
        }

        private void SaveRecentConfigurationFiles()
        {
            if (recentConfigurationFilesPath != null)
            {
                File.WriteAllLines(recentConfigurationFilesPath, recentConfigurationFiles);
            }
        }
    }
}
