/*
 * Shows graphs for the connected Ufc2 device. The main panel is enabled only while a real,
 * non-dummy device is present. When Settings.DisposeWindows is false, the window is hidden and
 * reused rather than closed, so it subscribes to device changes to reset its buffers and refresh
 * the panel. When the setting is true, a new window is built each time and its buffers are
 * released on closing.
 */
using System;
using System.Windows;
using System.ComponentModel;
using At2Tools.Data;
using At2Tools.Shepherd.Config;
using TelneVia.Devices.Ufc2;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;


namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class GraphsWindow
    {
        private IGraphsWindowViewModel ViewModel 
        {
            get => (IGraphsWindowViewModel)this.DataContext;
            set => this.DataContext = value;
        }

        /// <summary>
        /// The device members below are all reached through the DataContext cast to
        /// DeviceInterfaceViewModelBase.
        /// </summary>
        private DeviceInterfaceViewModelBase DeviceInterfaceViewModel => ViewModel as DeviceInterfaceViewModelBase;
        private IDeviceService DeviceInterfaceService => DeviceInterfaceViewModel.DeviceService;
        private IDataCacheService DataCacheService => ViewModel.DataCacheService;
        private Ufc2 DeviceInterface => DeviceInterfaceViewModel.DeviceInterface;

        public GraphsWindow(IGraphsWindowViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        #region event handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The subscription is needed only when windows are reused, because a reused window
            // outlives device changes. A disposable window gets a fresh view model each time it
            // opens.
            if (Settings.DisposeWindows == false)
            {
                DeviceInterfaceService.DeviceChanged += new EventHandler((s, c) =>
                {
                    // The panel is a UI control, so the update is marshalled onto the dispatcher.
                    // The null checks skip the update when no application or dispatcher is
                    // available.
                    App.Current?.Dispatcher?.Invoke(new Action(() =>
                    {
                        DisposeBuffers();
                        this.pnlMain.IsEnabled = DeviceInterface != null && DeviceInterface.IsDummy == false;
                    }));
                });
            }
            // The same condition is checked once at load, because the device may already be
            // present before any change event fires.
            this.pnlMain.IsEnabled = DeviceInterface != null && DeviceInterface.IsDummy == false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (Settings.DisposeWindows)
            {
                DisposeBuffers();
            }
        }

        #endregion

        #region methods

        private void DisposeBuffers()
        {
        }

        private void DisposeBuffer<T>(SeriesBuffer<T> buffer)
        {
        }

        /// <summary>
        /// Each newly visible graph turns auto-fit back on in the view model.
        /// </summary>
        private void GraphComponent_NewGraphVisible(object sender, EventArgs e)
        {
            ViewModel.AutoFit = true;
        }

        #endregion
    }
}
