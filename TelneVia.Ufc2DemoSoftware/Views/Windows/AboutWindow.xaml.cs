/*
 * Shows the view model handed in by its factory in App as the window's DataContext.
 */
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class AboutWindow
    {
        private IAboutWindowViewModel ViewModel
        {
            get => (IAboutWindowViewModel)this.DataContext;
            set => this.DataContext = value;
        }

        public AboutWindow(IAboutWindowViewModel viewModel)
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the XAML bindings resolve against the view
            // model.
            ViewModel = viewModel;
        }
    }
}
