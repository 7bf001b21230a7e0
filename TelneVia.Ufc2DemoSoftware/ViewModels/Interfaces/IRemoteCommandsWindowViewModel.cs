/*
 * The remote commands window model holds parameter objects for cycle, service, reset-management
 * and measure-mode requests, plus system status flags and measure-task cycle settings. Its
 * commands send task requests, read or clear flag registers, read the system status and issue a
 * single remote command. Most of these commands take their parameter object as a nullable
 * argument.
 */
using TelneVia.Common.Commands;
using static TelneVia.Devices.Ufc2.Ufc2;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IRemoteCommandsWindowViewModel
{
    CycleTaskRequestParams CycleTaskRequestParams { get; set; }

    ServiceTaskRequestParams ServiceTaskRequestParams { get; set; }

    ResetManagementRequestParams ResetManagementRequestParams { get; set; }

    MeasureModeControlParams MeasurementModeControlParams { get; set; }

    SystemStatusFlags SystemStatusFlags { get; set; }

    /// <summary>
    /// A read-only byte form of the system status; only SystemStatusFlags is settable here.
    /// </summary>
    byte SystemStatusByte { get; }

    bool MeasureTaskRequestTriggerMode { get; set; }

    uint MeasureTaskCycleTicks { get; set; }

    bool MeasureTaskCycleIsEnabled { get; set; }

    /// <summary>
    /// Single-shot and cyclic task starts share CycleTaskRequestParams, while stopping takes no
    /// parameter.
    /// </summary>
    DelegateCommand<CycleTaskRequestParams?> SingleShotTaskRequestCommand { get; }

    DelegateCommand<CycleTaskRequestParams?> StartCycleTaskRequestCommand { get; }

    DelegateCommand StopCycleTaskRequestCommand { get; }

    DelegateCommand<ServiceTaskRequestParams?> ServiceTaskRequestCommand { get; }

    /// <summary>
    /// Flag register reads come as one generic command, several per-register commands and a
    /// read-all command, all taking FlagRegisterReadParams.
    /// </summary>
    DelegateCommand<FlagRegisterReadParams?> FlagRegisterReadRequestCommand { get; }

    DelegateCommand<FlagRegisterReadParams?> FlagRegisterCommReadRequestCommand { get; }

    DelegateCommand<FlagRegisterReadParams?> FlagRegisterInterruptReadRequestCommand { get; }

    DelegateCommand<FlagRegisterReadParams?> FlagRegisterFrontendErrorReadRequestCommand { get; }

    DelegateCommand<FlagRegisterReadParams?> FlagRegisterSystemstatusReadRequestCommand { get; }

    DelegateCommand<FlagRegisterReadParams?> FlagRegisterFrontendStatusReadRequestCommand { get; }

    DelegateCommand<FlagRegisterReadParams?> FlagRegisterReadAllRequestCommand { get; }

    /// <summary>
    /// The clear commands mirror the reads using FlagRegisterClearParams, but there is no
    /// system-status clear.
    /// </summary>
    DelegateCommand<FlagRegisterClearParams?> FlagRegisterCommClearRequestCommand { get; }

    DelegateCommand<FlagRegisterClearParams?> FlagRegisterInterruptClearRequestCommand { get; }

    DelegateCommand<FlagRegisterClearParams?> FlagRegisterFrontendErrorClearRequestCommand { get; }

    DelegateCommand<FlagRegisterClearParams?> FlagRegisterFrontendStatusClearRequestCommand { get; }

    DelegateCommand<FlagRegisterClearParams?> FlagRegisterClearAllRequestCommand { get; }

    DelegateCommand ReadSystemStatusCommand { get; }

    /// <summary>
    /// Takes a RemoteCommand enum value directly rather than a parameter object.
    /// </summary>
    DelegateCommand<TelneVia.Devices.Ufc2.Ufc2.RemoteCommand> RemoteCommand { get; }
}
