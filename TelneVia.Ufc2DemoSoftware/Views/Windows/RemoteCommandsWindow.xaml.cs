/*
 * Hosts the remote commands view; the view model supplied to the constructor becomes its
 * DataContext for XAML bindings.
 */
using System.Windows;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;


namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class RemoteCommandsWindow
    {
        /// <summary>
        /// DataContext is the only store; the getter casts it back.
        /// </summary>
        private IRemoteCommandsWindowViewModel ViewModel
        {
            get => (IRemoteCommandsWindowViewModel)this.DataContext;
            set => this.DataContext = value;
        }

        public RemoteCommandsWindow(IRemoteCommandsWindowViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }
    }
}
