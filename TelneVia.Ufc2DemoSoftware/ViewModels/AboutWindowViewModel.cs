using System;
using System.Diagnostics;
using At2Tools.Common.Utilities;
using At2Tools.Shepherd.Logging;
using TelneVia.Common.Commands;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    /// <summary>
    /// The view model of the about window: the app title and version (ViewModelBase), the licence agreement and a web link.
    /// </summary>
    public class AboutWindowViewModel : ViewModelBase, IAboutWindowViewModel
    {
        /// <summary>
        /// Commands are created on first access and then reused.
        /// </summary>
        private DelegateCommand openLicenseAgreementCommand;
        public DelegateCommand OpenLicenseAgreementCommand => openLicenseAgreementCommand ?? (openLicenseAgreementCommand = new DelegateCommand(this.ExecuteOpenLicenseAgreementCommand));

        private DelegateCommand<string> openWebLinkCommand;
        public DelegateCommand<string> OpenWebLinkCommand => openWebLinkCommand ?? (openWebLinkCommand = new DelegateCommand<string>(this.ExecuteOpenWebLinkCommand));

        public AboutWindowViewModel(IAssemblyInfoService assemblyInfoService, IHelpService helpService)
            :
            base(assemblyInfoService, helpService)
        {
        }

        /// <summary>
        /// Opens the licence agreement document that ships with the program.
        /// </summary>
        private void ExecuteOpenLicenseAgreementCommand()
        {
            // The licence file path is resolved relative to the program and opened the same way as
            // a link.
            ExecuteOpenWebLinkCommand(Utils.getAbsolutePathFromRelative("LicenseAgreement.txt"));
        }

        /// <summary>
        /// Opens the link (a web address or a file) with the shell.
        /// </summary>
        private void ExecuteOpenWebLinkCommand(string link)
        {
            try
            {
                // UseShellExecute lets the shell pick the program for a URL or a text file.
                // Without it, the path would be started as an executable.
                Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
            }
            catch (Exception x)
            {
                // Failures are only logged, and the user sees nothing.
                Log.Exception(x);
            }
        }
    }
}
