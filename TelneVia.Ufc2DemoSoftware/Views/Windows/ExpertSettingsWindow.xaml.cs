/*
 * Unlocks the expert settings view when the password typed into pwdBox hashes to a fixed SHA-512
 * digest, and reports the result through two view model flags. The view model is kept only as the
 * window's DataContext, so XAML bindings and the handler use the same object.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;


namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class ExpertSettingsWindow
    {
        private IExpertSettingsWindowViewModel ViewModel
        {
            get => (IExpertSettingsWindowViewModel)this.DataContext;
            set => this.DataContext = value;
        }

        public ExpertSettingsWindow(IExpertSettingsWindowViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        #region event handlers

        private void CheckPassword(object sender, RoutedEventArgs e)
        {
            // Both flags are cleared first so a new attempt never shows the previous result;
            // exactly one is set again below.
            ViewModel.IsUnlocked = false;
            ViewModel.IsInvalid = false;

            byte[] bytes = Encoding.UTF8.GetBytes(this.pwdBox.Password);
            using (SHA512 sha512 = SHA512.Create())
            {
                // The digest becomes lowercase hex with no dashes, matching the format of the
                // stored digest.
                string hash = BitConverter.ToString(sha512.ComputeHash(bytes)).Replace("-", "").ToLower();

                if (hash == "4e7f294e418325778f854294062bcfa910da837e0949e312cd0fc222c43697279a97ffc51c898140ef4054b9e94c7992eab3fd1086847c8d57cb72d305f8de30")
                {
                    ViewModel.IsUnlocked = true;
                }
                else
                {
                    ViewModel.IsInvalid = true;
                }
            }
        }

        #endregion
    }
}
