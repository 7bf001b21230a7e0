/*
 * The expert settings window model holds IsUnlocked and IsInvalid flags and the reset-management
 * and measure-mode parameter objects. Its commands take those parameter types as nullable
 * arguments.
 */
using TelneVia.Common.Commands;
using static TelneVia.Devices.Ufc2.Ufc2;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IExpertSettingsWindowViewModel
{
    bool IsUnlocked { get; set; }

    bool IsInvalid { get; set; }

    ResetManagementRequestParams ResetManagementRequestParams { get; set; }

    MeasureModeControlParams MeasurementModeControlParams { get; set; }

    DelegateCommand<ResetManagementRequestParams?> ResetManagementRequestCommand { get; }

    DelegateCommand<MeasureModeControlParams?> MeasurementModeControlCommand { get; }
}
