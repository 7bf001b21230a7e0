/*
 * Commands for the about window: open the license agreement, or open a web link passed as a
 * string.
 */
using TelneVia.Common.Commands;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IAboutWindowViewModel
{
    DelegateCommand OpenLicenseAgreementCommand { get; }

    DelegateCommand<string> OpenWebLinkCommand { get; }
}
