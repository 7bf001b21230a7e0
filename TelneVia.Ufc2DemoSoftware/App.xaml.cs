/*
 * Starts the demo program by building each service once, by hand, and passing the same instances
 * to every view model. The main window gets one factory per tool window, so each call of a factory
 * builds a new window with a new view model while the services stay shared. Localization is
 * registered before anything else is built, and the main window is shown last.
 */
using System.IO;
using System.Windows;
using At2Tools.Shepherd.Config;
using TelneVia.Common.Localization;
using TelneVia.Common.Services;
using TelneVia.Ufc2DemoSoftware.Localization;
using TelneVia.Ufc2DemoSoftware.Services;
using TelneVia.Ufc2DemoSoftware.ViewModels;
using TelneVia.Ufc2DemoSoftware.Views.Windows;

namespace TelneVia.Ufc2DemoSoftware
{
    /// <summary>
    /// The program: composes the services, view models and windows by hand and shows the main window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Called by WPF at application start; this takes the place of a service container.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Raises the Startup event before the composition below runs.
            base.OnStartup(e);

            // Hands over the ResourceManager of Strings before any service, view model or window
            // below is created.
            LocalizationProvider.Register(Strings.ResourceManager);

            // services
            var windowService = new WindowService();
            var dialogService = new DialogService();
            var notificationService = new NotificationService();
            var assemblyInfoService = new AssemblyInfoService();
            var fileSystemService = new FileSystemService();
            var helpService = new HelpService();
            var dataCacheService = new DataCacheService();
            // SessionService and DeviceService take the notification and dialog services, so those
            // are built first.
            var sessionService = new SessionService(notificationService, dialogService);
            // This one deviceService instance is captured by the factories below, so every tool
            // window view model works on the same device service as the main window view model.
            var deviceService = new DeviceService(notificationService, dialogService, dataCacheService);

            // folder of the default store data file
            Directory.CreateDirectory(Path.Combine(assemblyInfoService.GetLocalStoragePath(), Settings.DefaultStoreDataFolder));

            // main window with a factory (a new window and view model) for each tool window
            MainWindow = new MainWindow(
                () => new GraphsWindow(new GraphsWindowViewModel(deviceService, assemblyInfoService, helpService, dataCacheService)),
                () => new RamMemoryWindow(new RamMemoryWindowViewModel(deviceService, assemblyInfoService, helpService, notificationService, dialogService)),
                () => new RegistersWindow(new RegistersWindowViewModel(deviceService, assemblyInfoService, helpService, notificationService, dialogService)),
                () => new AboutWindow(new AboutWindowViewModel(assemblyInfoService, helpService)),
                () => new RemoteCommandsWindow(new RemoteCommandsWindowViewModel(deviceService, assemblyInfoService, helpService)),
                () => new ExpertSettingsWindow(new ExpertSettingsWindowViewModel(deviceService, assemblyInfoService, helpService, notificationService, dialogService)),
                windowService,
                dialogService,
                new MainWindowViewModel(deviceService, assemblyInfoService, helpService, fileSystemService, dataCacheService, sessionService, dialogService, notificationService));
            // No tool window is built here; each factory lambda runs only when it is called.
            MainWindow.Show();
        }
    }
}
