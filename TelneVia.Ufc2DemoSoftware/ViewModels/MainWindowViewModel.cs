/*
 * Main window view model. It exposes the connected device's frontend data buffer as filtered
 * result lists for the UI and mirrors two flow-calculation settings onto the device. It also
 * provides commands to load and save configuration files, to pick the CSV file the device logger
 * writes to, and to open that file's folder. When the device changes, OnDeviceChanged reapplies
 * the settings, re-queries command enablement and property bindings, and points the logger at a
 * dated default file. Result properties return null while no device is present.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using TelneVia.Common.Commands;
using TelneVia.Common.Io;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Devices.Ufc2;
using TelneVia.Ufc2DemoSoftware.Extensions;
using TelneVia.Ufc2DemoSoftware.Extensions.NotificationServiceExtensions;
using TelneVia.Ufc2DemoSoftware.Localization;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;
using TelneVia.Usb;
using TelneVia.Usb.PicoProg;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class MainWindowViewModel : DeviceInterfaceViewModelBase, IMainWindowViewModel
    {
        #region public interface
        /// <summary>
        /// AppTitle and AppVersion come from the base class.
        /// </summary>
        public string Title => AppTitle + " v" + AppVersion;

        public NavigationContext ActiveContext
        {
            get { return activeContext; }
            set { SetProperty(ref activeContext, value); }
        }
        private NavigationContext activeContext;

        public bool ShowTofDetails
        {
            get { return showTofDetails; }
            set { SetProperty(ref showTofDetails, value); }
        }
        private bool showTofDetails;

        public bool SimplyFlowCalculationEnable
        {
            get { return simplyFlowCalculationEnable; }
            // Writes through to the device only when one is present. A value set with no device is
            // applied later by OnDeviceChanged.
            set { SetProperty(ref simplyFlowCalculationEnable, value); if (DeviceInterface != null) DeviceInterface.EnableSimpleFlowCalculation = value; }
        }
        private bool simplyFlowCalculationEnable;

        public uint TransducerDistance
        {
            get { return transducerDistance; }
            // Same write-through rule as SimplyFlowCalculationEnable: with no device, the value
            // waits for OnDeviceChanged.
            set { SetProperty(ref transducerDistance, value); if (DeviceInterface != null) DeviceInterface.TransducerDistance = value; }
        }
        private uint transducerDistance;

        public string SelectedPresetConfigurationFile 
        {
            get { return selectedPresetConfigurationFile; }
            set { SetProperty(ref selectedPresetConfigurationFile, value); }
        }
        private string selectedPresetConfigurationFile;

        public string SelectedRecentConfigurationFile
        {
            get { return selectedRecentConfigurationFile; }
            set { SetProperty(ref selectedRecentConfigurationFile, value); }
        }
        private string selectedRecentConfigurationFile;


        /// <summary>
        /// Queried from the file system service on every read, not cached.
        /// </summary>
        public IList<string> PresetConfigurationFiles => FileSystemService.GetPresetConfigurationFiles();

        /// <summary>
        /// Read once in the constructor. ClearRecentConfigsCommand empties this same list in place.
        /// </summary>
        public IList<string> RecentConfigurationFiles { get; }

        /// <summary>
        /// The first four TofCalculated entries. Take is lazy, so the buffer is read when the UI
        /// enumerates the result, not when the getter runs.
        /// </summary>
        public IEnumerable<Ufc2.FDBItem> TofResultItems
        {
            get
            {
                Ufc2 di = DeviceInterface;
                // DeviceInterface is copied into a local so the null check and the access use the
                // same reference.
                return (di != null) ? di.FrontendDataBuffer.TofCalculated.Take(4) : null;
            }
        }

        public IEnumerable<Ufc2.FDBItem> AmplitudeResultItems
        {
            get
            {
                Ufc2 di = DeviceInterface;
                return (di != null) ? di.FrontendDataBuffer.AMPCalculated.Take(6) : null;
            }
        }

        public IEnumerable<Ufc2.FDBItem> HscRawResultItems
        {
            get
            {
                Ufc2 di = DeviceInterface;
                return (di != null) ? di.FrontendDataBuffer.DataHSC.Take(1) : null;
            }
        }
        public IEnumerable<Ufc2.FDBItem> ZcdLVLRawResultItems
        {
            get
            {
                Ufc2 di = DeviceInterface;
                return (di != null) ? di.FrontendDataBuffer.DataZCDLVL.Take(2) : null;
            }
        }

        /// <summary>
        /// Pairs the entries of Data by tag: tag 0 is up, tag 1 is down, tag 2 is diff, and the
        /// n-th item of each forms row n. For example, tags 0,1,2,0,1,2 give two rows, (item0,
        /// item1, item2) and (item3, item4, item5). The row count follows the number of tag-0
        /// items. Unlike the other properties, a new list is built on every read.
        /// </summary>
        public IEnumerable<TofDetailResultItem> TofDetailResultItems
        {
            get
            {
                if (DeviceInterface != null)
                {
                    var data = DeviceInterface.FrontendDataBuffer.Data;
                    var up = data.Where(i => i.Tag == 0);
                    var down = data.Where(i => i.Tag == 1);
                    var diff = data.Where(i => i.Tag == 2);

                    IList<TofDetailResultItem> result = new List<TofDetailResultItem>();
                    for (int n = 0; n < up.Count(); n++)
                    {
                        result.Add(new TofDetailResultItem { Up = up.ElementAt(n), Down = down.ElementAt(n), Diff = diff.ElementAt(n) });
                    }
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// Only raw temperature entries tagged 1; TemperatureTask2RawResultItems takes those tagged
        /// 2.
        /// </summary>
        public IEnumerable<Ufc2.FDBItem> TemperatureTask1RawResultItems
        {
            get
            {
                Ufc2 di = DeviceInterface;
                return (di != null) ? di.FrontendDataBuffer.TempRawData.Where(i => i.Tag == 1) : null;
            }
        }

        public IEnumerable<Ufc2.FDBItem> TemperatureTask2RawResultItems
        {
            get
            {
                Ufc2 di = DeviceInterface;
                return (di != null) ? di.FrontendDataBuffer.TempRawData.Where(i => i.Tag == 2) : null;
            }
        }

        /// <summary>
        /// Setters are internal, so only code in this assembly fills a row.
        /// </summary>
        public class TofDetailResultItem
        {
            public Ufc2.FDBItem Up { get; internal set; }
            public Ufc2.FDBItem Down { get; internal set; }
            public Ufc2.FDBItem Diff { get; internal set; }
        }

        /// <summary>
        /// Created on first read and then reused, so RaiseCanExecuteChanged reaches the instance
        /// the UI is bound to. CanExecute ignores the path and checks only for a device.
        /// </summary>
        public DelegateCommand<string> LoadConfigCommand
        {
            get
            {
                return loadConfigCommand ?? (loadConfigCommand = new DelegateCommand<string>(
                    ExecuteLoadConfigCommand,
                    path => DeviceInterface != null));
            }
        }
        private DelegateCommand<string> loadConfigCommand;

        public DelegateCommand<string> SaveConfigCommand
        {
            get
            {
                return saveConfigCommand ?? (saveConfigCommand = new DelegateCommand<string>(
                    ExecuteSaveConfigCommand,
                    path => DeviceInterface != null));
            }
        }
        private DelegateCommand<string> saveConfigCommand;

        public DelegateCommand ClearRecentConfigsCommand
        {
            get
            {
                // Bound to the list instance held at creation and has no CanExecute, so it is
                // always enabled.
                return clearRecentConfigsCommand ?? (clearRecentConfigsCommand = new DelegateCommand(
                    RecentConfigurationFiles.Clear));
            }
        }
        private DelegateCommand clearRecentConfigsCommand;

        public DelegateCommand<string> ChangeStoreDataFileCommand
        {
            get
            {
                return changeStoreDataFileCommand ?? (changeStoreDataFileCommand = new DelegateCommand<string>(
                    ExecuteChangeStoreDataFileCommand,
                    path => DeviceInterface != null));
            }
        }
        private DelegateCommand<string> changeStoreDataFileCommand;

        public DelegateCommand SetDefaultStoreDataFileCommand
        {
            get
            {
                return setDefaultStoreDataFileCommand ?? (setDefaultStoreDataFileCommand = new DelegateCommand(
                    ExecuteSetDefaultStoreDataFileCommand,
                    () => DeviceInterface != null));
            }
        }
        private DelegateCommand setDefaultStoreDataFileCommand;

        public DelegateCommand OpenStoreDataFolderCommand
        {
            get
            {
                // Has no CanExecute predicate; ExecuteOpenStoreDataFolderCommand checks for a
                // device and logger itself.
                return openStoreDataFolderCommand ?? (openStoreDataFolderCommand = new DelegateCommand(
                    ExecuteOpenStoreDataFolderCommand));
            }
        }
        private DelegateCommand openStoreDataFolderCommand;
        #endregion

        #region protected
        protected IFileSystemService FileSystemService { get; private set; }
        protected IDataCacheService DataCacheService { get; private set; }
        protected ISessionService SessionService { get; private set; }
        protected IDialogService DialogService { get; private set; }
        protected INotificationService NotificationService { get; private set; }
        #endregion

        #region construction
        public MainWindowViewModel(IDeviceService deviceService, IAssemblyInfoService assemblyInfoService,
            IHelpService helpService, IFileSystemService fileSystemService, IDataCacheService dataCacheService,
            ISessionService sessionService, IDialogService dialogService, INotificationService notificationService)
            : base(deviceService, assemblyInfoService, helpService)
        {
            FileSystemService = fileSystemService;
            DataCacheService = dataCacheService;
            SessionService = sessionService;
            DialogService = dialogService;
            NotificationService = notificationService;

            // The device service is initialised before LocalStoragePath is used to read the recent
            // configuration list.
            DeviceService.Initialize();
            RecentConfigurationFiles = FileSystemService.GetRecentConfigurationFiles(LocalStoragePath);
        }
        #endregion

        #region event handling
        protected override void OnDeviceChanged(object sender, EventArgs e)
        {
            base.OnDeviceChanged(sender, e);

            // the flow calculation settings hold for the new device too
            if (DeviceInterface != null)
            {
                DeviceInterface.EnableSimpleFlowCalculation = SimplyFlowCalculationEnable;
                DeviceInterface.TransducerDistance = TransducerDistance;
            }

            // Re-queried because most CanExecute predicates depend on whether DeviceInterface is
            // null.
            LoadConfigCommand.RaiseCanExecuteChangedDispatched();
            SaveConfigCommand.RaiseCanExecuteChangedDispatched();
            ChangeStoreDataFileCommand.RaiseCanExecuteChangedDispatched();
            SetDefaultStoreDataFileCommand.RaiseCanExecuteChangedDispatched();
            OpenStoreDataFolderCommand.RaiseCanExecuteChangedDispatched();

            // UI bindings data source changed, update all result items
            OnPropertyChanged(nameof(TofResultItems));
            OnPropertyChanged(nameof(AmplitudeResultItems));
            OnPropertyChanged(nameof(HscRawResultItems));
            OnPropertyChanged(nameof(ZcdLVLRawResultItems));
            OnPropertyChanged(nameof(TofDetailResultItems));
            OnPropertyChanged(nameof(TemperatureTask1RawResultItems));
            OnPropertyChanged(nameof(TemperatureTask2RawResultItems));

            // Every device change sets the logger back to the default dated file, replacing any
            // file the user chose earlier.
            ExecuteSetDefaultStoreDataFileCommand();
        }
        #endregion

        #region action implementations
        /// <summary>
        /// An empty path opens a file dialog, and cancelling it does nothing. The file must exist
        /// and its extension must equal ".cfg" exactly; the comparison is case-sensitive, so ".CFG"
        /// is reported as a wrong file format.
        /// </summary>
        private void ExecuteLoadConfigCommand(string path)
        {
            if (DeviceInterface != null)
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    path = DialogService.OpenFile(Strings.DialogLoadConfigTitle,
                        Strings.DialogLoadConfigFilter, style: OpenFileStyle.File);
                }
                if (!string.IsNullOrWhiteSpace(path))
                {
                    if (File.Exists(path))
                    {
                        FileInfo info = new FileInfo(path);
                        if (info.Extension == ".cfg")
                        {
                            try
                            {
                                DeviceService.LoadConfig(path);
                                // Reached only if LoadConfig did not throw, so only successfully
                                // loaded files enter the recent list, capped at MaxRecentConfigs.
                                FileSystemService.AddRecentConfigurationFile(path, At2Tools.Shepherd.Config.Settings.MaxRecentConfigs);
                            }
                            catch (TelneViaUsbException x)
                            {
                                // USB errors are shown with USB-specific wording; any other
                                // exception gets the generic notification below.
                                At2Tools.Shepherd.Logging.Log.Exception(x);
                                NotificationService.UsbException(x);
                            }
                            catch (Exception x)
                            {
                                At2Tools.Shepherd.Logging.Log.Exception(x);
                                NotificationService.Exception(x);
                            }
                        }
                        else
                        {
                            NotificationService.UsbException(new TelneViaUsbException(TelneViaUsbException.ErrorCode.WrongFileFormat));
                        }
                    }
                    else
                    {
                        NotificationService.Error(string.Format(Strings.ErrorFileNotFoundMessage, path), Strings.ErrorFileNotFoundTitle);
                    }
                }
            }
        }

        /// <summary>
        /// An empty path opens a save dialog with default extension "cfg". A supplied path is
        /// written as given, with no extension check, using the legacy cfg format.
        /// </summary>
        private void ExecuteSaveConfigCommand(string path)
        {
            if (DeviceInterface != null)
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    path = DialogService.SaveFileAs(Strings.DialogSaveConfigTitle, Strings.DialogSaveConfigHexFilter, "cfg");
                }
                if (!string.IsNullOrWhiteSpace(path))
                {
                    try
                    {
                        DeviceInterface.SaveConfigAsLegacyCfg(path);
                        FileSystemService.AddRecentConfigurationFile(path, At2Tools.Shepherd.Config.Settings.MaxRecentConfigs);
                    }
                    catch (TelneViaUsbException x)
                    {
                        At2Tools.Shepherd.Logging.Log.Exception(x);
                        NotificationService.UsbException(x);
                    }
                    catch (Exception x)
                    {
                        At2Tools.Shepherd.Logging.Log.Exception(x);
                        NotificationService.Exception(x);
                    }
                }
            }
        }

        /// <summary>
        /// A current path seeds the dialog: its name is always suggested, but its folder only when
        /// the file or its directory exists. For example, "C:\data\run.csv" with an existing
        /// C:\data suggests folder C:\data and name run.csv; with that folder missing, only
        /// run.csv.
        /// </summary>
        private void ExecuteChangeStoreDataFileCommand(string path)
        {
            if ((DeviceInterface != null) && (DeviceInterface.Logger != null))
            {
                var folder = "";
                var file = "";
                if (!string.IsNullOrWhiteSpace(path))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    if (fileInfo.Exists || Directory.Exists(fileInfo.DirectoryName))
                    {
                        folder = fileInfo.DirectoryName;
                    }
                    file = fileInfo.Name;
                }

                path = DialogService.SaveFileAs(
                    Strings.DialogStoreDataChangeFileTitle,
                    Strings.DialogStoreDataChangeFileFilter,
                    "csv", folder, file, false
                );
                if (!string.IsNullOrWhiteSpace(path))
                {
                    // FolderPath receives the full file path chosen in the dialog, as the
                    // default-file command also does.
                    DeviceInterface.Logger.FolderPath = path;
                    OpenStoreDataFolderCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The default folder under LocalStoragePath is not created here; if it is missing, the
        /// logger keeps its current path. The file name is the current date in yyyy_MM_dd form
        /// followed by "_data.csv". Errors are logged only.
        /// </summary>
        private void ExecuteSetDefaultStoreDataFileCommand()
        {
            if ((DeviceInterface != null) && (DeviceInterface.Logger != null))
            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(Path.Combine(LocalStoragePath, At2Tools.Shepherd.Config.Settings.DefaultStoreDataFolder));
                    if (info.Exists)
                    {
                        string file = $"{DateTime.Now:yyyy_MM_dd}_data.csv";
                        DeviceInterface.Logger.FolderPath = Path.Combine(info.FullName, file);
                        OpenStoreDataFolderCommand.RaiseCanExecuteChanged();
                    }
                }
                catch (Exception x)
                {
                    At2Tools.Shepherd.Logging.Log.Exception(x);
                }
            }
        }

        /// <summary>
        /// Opens the directory that contains the logger's file through the shell, so the system's
        /// default folder handler shows it. Errors are logged only.
        /// </summary>
        private void ExecuteOpenStoreDataFolderCommand()
        {
            if ((DeviceInterface != null) && (DeviceInterface.Logger != null))
            {
                try
                {
                    string filePath = DeviceInterface.Logger.FolderPath;
                    if (filePath != null && !string.IsNullOrWhiteSpace(filePath))
                    {
                        FileInfo info = new FileInfo(filePath);
                        Process.Start(new ProcessStartInfo(info.DirectoryName) { UseShellExecute = true });
                    }
                }
                catch (Exception x)
                {
                    At2Tools.Shepherd.Logging.Log.Exception(x);
                }
            }
        }
        
        #endregion
    }
}
