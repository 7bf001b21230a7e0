/*
 * Serves as the base for the demo's view models. It gathers the application title, name, version,
 * storage path and help information once at construction. It also offers commands that show or
 * hide help text through the shared HelpInfo object, with change notification coming from
 * BindableBase.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using At2Tools.Data;
using TelneVia.Common.Commands;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class ViewModelBase: BindableBase
    {
        private DelegateCommand<string> showInformationCommand;
        /// <summary>
        /// Neither command has a check, so both are always enabled.
        /// </summary>
        public DelegateCommand<string> ShowInformationCommand => showInformationCommand ?? (showInformationCommand = new DelegateCommand<string>(this.ExecuteShowInformationCommand));

        private DelegateCommand hideInformationCommand;
        public DelegateCommand HideInformationCommand => hideInformationCommand ?? (hideInformationCommand = new DelegateCommand(this.ExecuteHideInformationCommand));

        public string AppTitle { get; }
        public string AppName { get; }
        public string AppVersion { get; }
        public string LocalStoragePath { get; }

        protected IAssemblyInfoService AssemblyInfoService { get; private set; }
        protected IHelpService HelpService { get; private set; }

        public HelpInfo HelpInfo { get; }
 
        public ViewModelBase(IAssemblyInfoService assemblyInfoService, IHelpService helpService)
        {

            AssemblyInfoService = assemblyInfoService;

            HelpService = helpService;

            // Read once here; these properties have no setters, so later changes behind the
            // services are not reflected.
            HelpInfo = HelpService.GetHelpInfo();
            AppTitle = AssemblyInfoService.GetEntryAssemblyTitle();
            AppName = AssemblyInfoService.GetEntryAssemblyFileVersionInfo().ProductName;
            AppVersion = AssemblyInfoService.GetEntryAssemblyFileVersionInfo().FileVersion;
            LocalStoragePath = AssemblyInfoService.GetLocalStoragePath();
        }

        public void ExecuteShowInformationCommand(string param)
        {
            HelpInfo.Text = param;
            HelpInfo.ShowHelp = true;
        }

        public void ExecuteHideInformationCommand()
        {
            // Hiding leaves Text in place; the next show replaces it.
            HelpInfo.ShowHelp = false;
        }

    }
}
