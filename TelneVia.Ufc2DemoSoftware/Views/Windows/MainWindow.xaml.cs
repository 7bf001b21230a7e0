/*
 * Main window that opens, reuses, hides and closes the tool windows. The constructor stores one
 * factory for each tool window type. A button whose Tag holds a window type goes through
 * toggleWindow, which uses reflection to call toggleWindowType, and that in turn calls
 * createWindow. Settings.DisposeWindows decides whether each close destroys the window and
 * disposes its view model, or only hides it for reuse through WindowService. The constructor also
 * adds an app-wide ComboBox key handler.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using At2Tools.Shepherd.Config;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;


namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class MainWindow
    {
        protected IWindowService WindowService { get; private set; }
        private IMainWindowViewModel ViewModel
        {
            get => (IMainWindowViewModel)this.DataContext;
            set => this.DataContext = value;
        }
        /// <summary>
        /// Factories are matched by their delegate type in createWindow, so each window type needs
        /// exactly one entry.
        /// </summary>
        private readonly IList<Func<Window>> windows = new List<Func<Window>>();
        protected IDialogService DialogService { get; private set; }

        public MainWindow(Func<GraphsWindow> graphsWindow, Func<RamMemoryWindow> ramAccessWindow, Func<RegistersWindow> registersWindow, Func<AboutWindow> aboutWindow, Func<RemoteCommandsWindow> remoteCommandsWindow, Func<ExpertSettingsWindow> expertSettingsWindow, IWindowService windowService, IDialogService dialogService, IMainWindowViewModel viewModel)
        {
            InitializeComponent();

            DialogService = dialogService;

            windows.Add(graphsWindow);
            windows.Add(ramAccessWindow);
            windows.Add(registersWindow);
            windows.Add(aboutWindow);
            windows.Add(remoteCommandsWindow);
            windows.Add(expertSettingsWindow);

            WindowService = windowService;

            // A class handler applies to every ComboBox in the application, not just those in this
            // window; pressing Space opens the drop-down.
            EventManager.RegisterClassHandler(typeof(ComboBox), ComboBox.PreviewKeyUpEvent, new KeyEventHandler((s, e) =>
            {
                if (s is ComboBox cbo && e.Key == Key.Space)
                {
                    cbo.IsDropDownOpen = true;
                }
            }));

            ViewModel = viewModel;
        }

        /// <summary>
        /// Public entry that creates and shows a window without a sender, so no toggle button is
        /// tied to its closing.
        /// </summary>
        public T CreateWindow<T>()
            where T : Window
        {
            return createWindow<T>();
        }

        /// <summary>
        /// Must stay public: toggleWindow finds it with GetMethod by name, and the default lookup
        /// only finds public methods.
        /// </summary>
        public void toggleWindowType<T>(object sender, RoutedEventArgs e)
            where T : Window
        {
            if (WindowService.IsOpen<T>())
            {
                WindowService.CloseAll<T>();
            }
            else if (Settings.DisposeWindows == true)
            {
                createWindow<T>(sender);
            }
            else
            {
                // Show returns false when there is no hidden instance to show again. A new window
                // is then created and its Closing is cancelled and turned into a hide, so the
                // instance survives for the next toggle. Because closing is cancelled, Closed
                // never fires, and its view model is not disposed.
                if (WindowService.Show<T>() == false)
                {
                    var window = createWindow<T>(sender);
                    window.Closing += new CancelEventHandler((s, c) =>
                    {
                        if (sender is ToggleButton tbn) tbn.IsChecked = false;
                        c.Cancel = true;
                        window.Hide();
                    });
                }


            }
        }

        #region methods

        private T createWindow<T>(object sender = null)
            where T : Window
        {
            // With T = RegistersWindow, only the Func<RegistersWindow> entry passes the check. If
            // no factory matches, the method returns null.
            var window_function = windows.Where(w => w is Func<T>).FirstOrDefault();
            if (window_function != null)
            {
                var window = window_function();
                window.Show();
                // After a real close, the toggle button is unchecked and a device view model is
                // disposed, because the next open builds a new window.
                window.Closed += new EventHandler((s, e) =>
                {
                    if (sender is ToggleButton tbn) tbn.IsChecked = false;
                    if (window.DataContext is DeviceInterfaceViewModelBase viewModel)
                    {
                        viewModel.Dispose();
                    }
                });
                return window as T;
            }
            return default(T);
        }

        private void toggleWindow(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                if (element.Tag is Type type)
                {
                    // Example: a ToggleButton with Tag typeof(GraphsWindow) runs
                    // toggleWindowType<GraphsWindow>(sender, e). Elements without a Type tag are
                    // ignored.
                    typeof(MainWindow).GetMethod("toggleWindowType").MakeGenericMethod(type)
                        .Invoke(this, new object[] {sender, e});
                }
            }
        }

        #endregion
    }
}
