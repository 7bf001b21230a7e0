/*
 * Hosts the RAM memory view, whose view model, passed to the constructor, becomes its DataContext.
 */
using System.Windows;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class RamMemoryWindow
    {
        /// <summary>
        /// DataContext is the only store; the getter casts it back.
        /// </summary>
        private IRamMemoryWindowViewModel ViewModel
        {
            get => (IRamMemoryWindowViewModel)this.DataContext;
            set => this.DataContext = value;
        }

        public RamMemoryWindow(IRamMemoryWindowViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }
    }
}
