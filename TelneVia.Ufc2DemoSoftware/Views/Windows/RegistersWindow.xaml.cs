/*
 * Hosts the registers view, whose view model, passed to the constructor, becomes its DataContext.
 */
using System.Windows;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;


namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class RegistersWindow
    {
        /// <summary>
        /// DataContext is the only store; the getter casts it back.
        /// </summary>
        private IRegistersWindowViewModel ViewModel
        {
            get => (IRegistersWindowViewModel)this.DataContext;
            set => this.DataContext = value;
        }

        public RegistersWindow(IRegistersWindowViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }
    }
}
