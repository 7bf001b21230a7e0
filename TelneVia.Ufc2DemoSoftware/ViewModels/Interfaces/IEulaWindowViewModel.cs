/*
 * The title and accept-license command for a license agreement window.
 */
using TelneVia.Common.Commands;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IEulaWindowViewModel
{
    string Title { get; }

    DelegateCommand AcceptLicenseCommand { get; }
}
