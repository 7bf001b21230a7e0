/*
 * A view model for the remote-commands window that exposes device operations as bindable commands
 * and holds the parameter values the window binds to. Most commands simply forward a request to
 * DeviceService or DeviceInterface, and each one can execute only while DeviceInterface is
 * non-null and IsDummy is false. The exception is the cycle feature. Its start command launches a
 * worker thread that repeats a cycle task request every MeasureTaskCycleTicks × 100 ms, and its
 * stop command ends that thread. Start and stop share CycleThread and MeasureTaskCycleIsEnabled
 * and coordinate through lock(this). The constructor and OnDeviceChanged re-raise can-execute
 * notifications so the bound controls follow the device state.
 */
using System;
using System.Threading;
using TelneVia.Common.Commands;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Devices.Ufc2;
using static TelneVia.Devices.Ufc2.Ufc2;
using At2Tools.Scheduling;
using At2Tools.Shepherd.Logging;
using TelneVia.Usb;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    /// <summary>
    /// The view model for the remote commands application window.
    /// </summary>
    public class RemoteCommandsWindowViewModel : DeviceInterfaceViewModelBase, IRemoteCommandsWindowViewModel
    {
        // Private variables:
        #region

        protected Thread CycleThread;

        #endregion

        // Public values as properties:
        #region

        public byte SystemStatusByte => (byte)SystemStatusFlags;
        /// <summary>
        /// SystemStatusByte is computed from this value and has no backing field of its own, so the
        /// setter raises a change for it by hand. Otherwise a view bound to the byte would keep
        /// showing the old status.
        /// </summary>
        public SystemStatusFlags SystemStatusFlags
        {
            get => systemStatusFlags;
            set { SetProperty(ref systemStatusFlags, value); OnPropertyChanged(nameof(SystemStatusByte)); }
        }
        private SystemStatusFlags systemStatusFlags;


        public CycleTaskRequestParams CycleTaskRequestParams
        {
            get => cycleTaskRequestParams;
            set => SetProperty(ref cycleTaskRequestParams, value);
        }
        /// <summary>
        /// Initial selection for the cycle and single-shot requests. The start command captures the
        /// value it is given, so changing this property later does not alter a cycle that is
        /// already running.
        /// </summary>
        private CycleTaskRequestParams cycleTaskRequestParams = CycleTaskRequestParams.TemperatureMeasureRequest;


        public FlagRegisterReadParams FlagRegisterReadParams
        {
            get => flagRegisterReadParams;
            set => SetProperty(ref flagRegisterReadParams, value);
        }
        private FlagRegisterReadParams flagRegisterReadParams = FlagRegisterReadParams.CommunicationPollStatusRead;


        public FlagRegisterClearParams FlagRegisterClearParams
        {
            get => flagRegisterClearParams;
            set => SetProperty(ref flagRegisterClearParams, value);
        }
        private FlagRegisterClearParams flagRegisterClearParams = FlagRegisterClearParams.CommunicationPollStatusWriteClear;


        public ServiceTaskRequestParams ServiceTaskRequestParams
        {
            get => serviceTaskRequestParams;
            set => SetProperty(ref serviceTaskRequestParams, value);
        }
        private ServiceTaskRequestParams serviceTaskRequestParams = ServiceTaskRequestParams.Default;


        public ResetManagementRequestParams ResetManagementRequestParams
        {
            get => resetManagementRequestParams;
            set => SetProperty(ref resetManagementRequestParams, value);
        }
        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value until the view assigns one.
        /// </summary>
        private ResetManagementRequestParams resetManagementRequestParams;


        public MeasureModeControlParams MeasurementModeControlParams
        {
            get => measurementModeControlParams;
            set => SetProperty(ref measurementModeControlParams, value);
        }
        /// <summary>
        /// Starts at the zero value. The measure-mode and reset handlers update this field with
        /// read-modify-write bitwise operations and then send the whole value, so bits set by
        /// earlier commands stay set until a handler clears them.
        /// </summary>
        private MeasureModeControlParams measurementModeControlParams;


        public bool MeasureTaskRequestTriggerMode
        {
            get => measureTaskRequestTriggerMode;
            set
            {
                // The stop runs only when SetProperty returns true and the new value is false.
                // Setting false twice therefore issues one stop, and setting true never starts
                // anything here.
                if (SetProperty(ref measureTaskRequestTriggerMode, value))
                {
                    if (!value)
                    {
                        StopCycleTaskRequestCommand.Execute(null);
                    }
                }
            }
        }
        private bool measureTaskRequestTriggerMode;


        public uint MeasureTaskCycleTicks
        {
            get => measureTaskCycleTicks;
            set => SetProperty(ref measureTaskCycleTicks, value);
        }
        /// <summary>
        /// Each tick is worth 100 ms in ExecuteStartCycleTaskRequestCommand, so the default of 1
        /// gives a 100 ms period between cycle requests.
        /// </summary>
        private uint measureTaskCycleTicks = 1;


        public bool MeasureTaskCycleIsEnabled
        {
            get => measureTaskCycleIsEnabled;
            set
            {
                // Clearing this flag both ends the worker loop, which checks it before each
                // request, and calls the stop command to join the thread.
                // ExecuteStopCycleTaskRequestCommand itself sets the flag to false while holding
                // lock(this). A nested stop reached through this setter can re-enter the lock on
                // the same thread, because C# lock is re-entrant.
                if (SetProperty(ref measureTaskCycleIsEnabled, value))
                {
                    if (!value)
                    {
                        StopCycleTaskRequestCommand.Execute(null);
                    }
                }
            }
        }
        private bool measureTaskCycleIsEnabled;

        #endregion

        // Public commands as properties:
        #region

        public DelegateCommand<RemoteCommand> RemoteCommand
        {
            get
            {
                // Commands are created on first access and then cached in the backing field, so
                // the constructor's RaiseCanExecuteChanged calls are what first create them. The
                // predicate ignores the argument and checks only for a connected, non-dummy
                // device.
                return remoteCommand ?? (remoteCommand = new DelegateCommand<RemoteCommand>(
                    ExecuteRemoteCommand,
                    command => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<RemoteCommand> remoteCommand;


        public DelegateCommand ReadSystemStatusCommand
        {
            get
            {
                // Same lazy pattern without a parameter. The handler replaces SystemStatusFlags
                // with the value read back from the device.
                return readSystemStatusCommand ?? (readSystemStatusCommand = new DelegateCommand(
                    ExecuteReadSystemStatusCommand,
                    () => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand readSystemStatusCommand;


        public DelegateCommand<FlagRegisterReadParams?> FlagRegisterReadRequestCommand
        {
            get
            {
                return flagRegisterReadRequestCommand ?? (flagRegisterReadRequestCommand = new DelegateCommand<FlagRegisterReadParams?>(
                    ExecuteFlagRegisterReadRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterReadParams?> flagRegisterReadRequestCommand;


        public DelegateCommand<FlagRegisterReadParams?> FlagRegisterCommReadRequestCommand
        {
            get
            {
                // This command and FlagRegisterReadRequestCommand both pass the bound parameter
                // straight through. The interrupt, frontend, read-all and system-status variants
                // ignore the parameter's value and send fixed flags.
                return flagRegisterCommReadRequestCommand ?? (flagRegisterCommReadRequestCommand = new DelegateCommand<FlagRegisterReadParams?>(
                    ExecuteFlagRegisterCommReadRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterReadParams?> flagRegisterCommReadRequestCommand;


        public DelegateCommand<FlagRegisterReadParams?> FlagRegisterInterruptReadRequestCommand
        {
            get
            {
                return flagRegisterInterruptReadRequestCommand ?? (flagRegisterInterruptReadRequestCommand = new DelegateCommand<FlagRegisterReadParams?>(
                    ExecuteFlagRegisterInterruptReadRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterReadParams?> flagRegisterInterruptReadRequestCommand;


        public DelegateCommand<FlagRegisterReadParams?> FlagRegisterFrontendErrorReadRequestCommand
        {
            get
            {
                return flagRegisterFrontendErrorReadRequestCommand ?? (flagRegisterFrontendErrorReadRequestCommand = new DelegateCommand<FlagRegisterReadParams?>(
                    ExecuteFlagRegisterFrontendErrorReadRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterReadParams?> flagRegisterFrontendErrorReadRequestCommand;


        public DelegateCommand<FlagRegisterReadParams?> FlagRegisterFrontendStatusReadRequestCommand
        {
            get
            {
                return flagRegisterFrontendStatusReadRequestCommand ?? (flagRegisterFrontendStatusReadRequestCommand = new DelegateCommand<FlagRegisterReadParams?>(
                    ExecuteFlagRegisterFrontendStatusReadRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }

        private DelegateCommand<FlagRegisterReadParams?> flagRegisterFrontendStatusReadRequestCommand;


        public DelegateCommand<FlagRegisterReadParams?> FlagRegisterReadAllRequestCommand
        {
            get
            {
                // The read-all handler ignores its argument's value and combines four fixed read
                // flags. SystemStatusRead is not among them.
                return flagRegisterReadAllRequestCommand ?? (flagRegisterReadAllRequestCommand = new DelegateCommand<FlagRegisterReadParams?>(
                    ExecuteFlagRegisterReadAllRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterReadParams?> flagRegisterReadAllRequestCommand;


        public DelegateCommand<FlagRegisterReadParams?> FlagRegisterSystemstatusReadRequestCommand
        {
            get
            {
                return flagRegisterSystemstatusReadRequestCommand ?? (flagRegisterSystemstatusReadRequestCommand = new DelegateCommand<FlagRegisterReadParams?>(
                    ExecuteFlagRegisterSystemstatusReadRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterReadParams?> flagRegisterSystemstatusReadRequestCommand;


        public DelegateCommand<FlagRegisterClearParams?> FlagRegisterCommClearRequestCommand
        {
            get
            {
                return flagRegisterCommClearRequestCommand ?? (flagRegisterCommClearRequestCommand = new DelegateCommand<FlagRegisterClearParams?>(
                    ExecuteFlagRegisterCommClearRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterClearParams?> flagRegisterCommClearRequestCommand;


        public DelegateCommand<FlagRegisterClearParams?> FlagRegisterInterruptClearRequestCommand
        {
            get
            {
                return flagRegisterInterruptClearRequestCommand ?? (flagRegisterInterruptClearRequestCommand = new DelegateCommand<FlagRegisterClearParams?>(
                    ExecuteFlagRegisterInterruptClearRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterClearParams?> flagRegisterInterruptClearRequestCommand;


        public DelegateCommand<FlagRegisterClearParams?> FlagRegisterFrontendErrorClearRequestCommand
        {
            get
            {
                return flagRegisterFrontendErrorClearRequestCommand ?? (flagRegisterFrontendErrorClearRequestCommand = new DelegateCommand<FlagRegisterClearParams?>(
                    ExecuteFlagRegisterFrontendErrorClearRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterClearParams?> flagRegisterFrontendErrorClearRequestCommand;


        public DelegateCommand<FlagRegisterClearParams?> FlagRegisterFrontendStatusClearRequestCommand
        {
            get
            {
                return flagRegisterFrontendStatusClearRequestCommand ?? (flagRegisterFrontendStatusClearRequestCommand = new DelegateCommand<FlagRegisterClearParams?>(
                    ExecuteFlagRegisterFrontendStatusClearRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterClearParams?> flagRegisterFrontendStatusClearRequestCommand;


        public DelegateCommand<FlagRegisterClearParams?> FlagRegisterClearAllRequestCommand
        {
            get
            {
                // The clear-all handler ORs the four individual clear flags into one request. It
                // needs a non-null argument, but the argument's value is not used.
                return flagRegisterClearAllRequestCommand ?? (flagRegisterClearAllRequestCommand = new DelegateCommand<FlagRegisterClearParams?>(
                    ExecuteFlagRegisterClearAllRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<FlagRegisterClearParams?> flagRegisterClearAllRequestCommand;


        public DelegateCommand<ServiceTaskRequestParams?> ServiceTaskRequestCommand
        {
            get
            {
                return serviceTaskRequestCommand ?? (serviceTaskRequestCommand = new DelegateCommand<ServiceTaskRequestParams?>(
                    ExecuteServiceTaskRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<ServiceTaskRequestParams?> serviceTaskRequestCommand;


        public DelegateCommand<ResetManagementRequestParams?> ResetManagementRequestCommand
        {
            get
            {
                // The can-execute predicate ignores the parameter.
                // ExecuteResetManagementRequestCommand therefore performs its own null check
                // before sending anything.
                return resetManagementRequestCommand ?? (resetManagementRequestCommand = new DelegateCommand<ResetManagementRequestParams?>(
                    ExecuteResetManagementRequestCommand,
                    requestParams => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand<ResetManagementRequestParams?> resetManagementRequestCommand;


        public DelegateCommand MeasurementModeOnCommand
        {
            get
            {
                return measurementModeOnCommand ?? (measurementModeOnCommand = new DelegateCommand(
                    ExecuteMeasureModeOnControlCommand,
                    () => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand measurementModeOnCommand;


        public DelegateCommand MeasurementModeOffCommand
        {
            get
            {
                return measurementModeOffCommand ?? (measurementModeOffCommand = new DelegateCommand(
                    ExecuteMeasureModeOffControlCommand,
                    () => DeviceInterface != null && !IsDummy));
            }
        }
        private DelegateCommand measurementModeOffCommand;


        public DelegateCommand<CycleTaskRequestParams?> SingleShotTaskRequestCommand
        {
            get
            {
                // Uses the ??= operator for the same lazy caching as the other commands.
                return singleShotTaskRequestCommand ??= new DelegateCommand<CycleTaskRequestParams?>(
                    ExecuteSingleShotTaskRequestCommand,
                    (p) => DeviceInterface != null && !IsDummy);
            }
        }
        private DelegateCommand<CycleTaskRequestParams?> singleShotTaskRequestCommand;


        public DelegateCommand<CycleTaskRequestParams?> StartCycleTaskRequestCommand
        {
            get
            {
                return startCycleTaskRequestCommand ??= new DelegateCommand<CycleTaskRequestParams?>(
                    ExecuteStartCycleTaskRequestCommand,
                    (p) => DeviceInterface != null && !IsDummy);
            }
        }
        private DelegateCommand<CycleTaskRequestParams?> startCycleTaskRequestCommand;


        public DelegateCommand StopCycleTaskRequestCommand
        {
            get
            {
                // Unlike the others, this command is created without a can-execute predicate. The
                // property setters invoke it whenever a cycle flag turns false, whether or not a
                // device is connected.
                return stopCycleTaskRequestCommand ??= new DelegateCommand(ExecuteStopCycleTaskRequestCommand);
            }
        }
        private DelegateCommand stopCycleTaskRequestCommand;

        #endregion

        // Constructor and destructor:
        #region

        public RemoteCommandsWindowViewModel(
            IDeviceService deviceService,
            IAssemblyInfoService assemblyInfoService,
            IHelpService helpService)
            : base(deviceService, assemblyInfoService, helpService)
        {
            // Reading each property here creates every command, and raising CanExecuteChanged
            // makes bound controls query the device-dependent predicates for their initial enabled
            // state.
            RemoteCommand.RaiseCanExecuteChanged();
            ReadSystemStatusCommand.RaiseCanExecuteChanged();
            ServiceTaskRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterReadRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterCommReadRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterInterruptReadRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterFrontendErrorReadRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterFrontendStatusReadRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterReadAllRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterSystemstatusReadRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterCommClearRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterInterruptClearRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterFrontendErrorClearRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterFrontendStatusClearRequestCommand.RaiseCanExecuteChanged();
            FlagRegisterClearAllRequestCommand.RaiseCanExecuteChanged();
            MeasurementModeOnCommand.RaiseCanExecuteChanged();
            MeasurementModeOffCommand.RaiseCanExecuteChanged();
            SingleShotTaskRequestCommand.RaiseCanExecuteChanged();
            StartCycleTaskRequestCommand.RaiseCanExecuteChanged();
            StopCycleTaskRequestCommand.RaiseCanExecuteChanged();
        }

        #endregion

        // Event handling:
        #region

        protected override void OnDeviceChanged(object sender, EventArgs e)
        {
            // The base handler runs first, so the predicates read the updated DeviceInterface and
            // IsDummy. The first fifteen commands use RaiseCanExecuteChangedDispatched, and the
            // last five use the plain RaiseCanExecuteChanged, as in the constructor.
            base.OnDeviceChanged(sender, e);

            RemoteCommand.RaiseCanExecuteChangedDispatched();
            ReadSystemStatusCommand.RaiseCanExecuteChangedDispatched();
            ServiceTaskRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterReadRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterCommReadRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterInterruptReadRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterFrontendErrorReadRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterFrontendStatusReadRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterReadAllRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterSystemstatusReadRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterCommClearRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterInterruptClearRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterFrontendErrorClearRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterFrontendStatusClearRequestCommand.RaiseCanExecuteChangedDispatched();
            FlagRegisterClearAllRequestCommand.RaiseCanExecuteChangedDispatched();
            MeasurementModeOnCommand.RaiseCanExecuteChanged();
            MeasurementModeOffCommand.RaiseCanExecuteChanged();
            SingleShotTaskRequestCommand.RaiseCanExecuteChanged();
            StartCycleTaskRequestCommand.RaiseCanExecuteChanged();
            StopCycleTaskRequestCommand.RaiseCanExecuteChanged();
        }

        #endregion

        // Methods:
        #region Remote commands

        private void ExecuteRemoteCommand(RemoteCommand command)
        {
            // Forwards the command argument to DeviceService unchanged. No null check is made
            // here, unlike the parameterised handlers below.
            DeviceService.RemoteCommand(command);
        }

        private void ExecuteSingleShotTaskRequestCommand(CycleTaskRequestParams? requestParams)
        {
            // A null parameter is ignored silently, so a binding with no value sends nothing to
            // the device.
            if (requestParams != null)
            {
                DeviceService.CycleTaskRequest((CycleTaskRequestParams)requestParams);
            }
        }

        private void ExecuteStartCycleTaskRequestCommand(CycleTaskRequestParams? requestParams)
        {
            // Declared outside the lock but assigned inside it, then captured by the worker
            // lambda. The period is fixed when the cycle starts, so later edits to
            // MeasureTaskCycleTicks take effect only after a stop and a new start.
            uint ms;

            lock (this)
            {
                // Either condition means a cycle is already active or has not been torn down yet.
                // The request is then dropped, so two worker threads never run at once.
                if (MeasureTaskCycleIsEnabled || CycleThread != null)
                {
                    return;
                }

                // Set before the thread starts so the loop condition is already true at its first
                // check. Because the value is true, the setter does not trigger the stop command.
                MeasureTaskCycleIsEnabled = true;
                // Example: 5 ticks gives 500 ms. The product is computed in uint, so with more
                // than 42949672 ticks it wraps around, and the later (int) cast turns results
                // above int.MaxValue into negative numbers.
                ms = MeasureTaskCycleTicks * 100;

                // requestParams is captured as it was passed in, so every iteration sends the same
                // request. A null value keeps the loop sleeping without sending anything.
                CycleThread = new Thread(() =>
                {
                    // Makes this a background thread, so it does not keep the process alive if the
                    // application exits while a cycle is running.
                    Thread.CurrentThread.IsBackground = true;
                    try
                    {
                        TimeScheduler sched = new TimeScheduler();
                        // The loop re-reads the flag on each pass. After the stop command clears
                        // it, the worker exits at the next check, at most one period later, unless
                        // an interrupt ends it sooner.
                        while (MeasureTaskCycleIsEnabled)
                        {
                            if (requestParams != null)
                            {
                                DeviceService.CycleTaskRequest((CycleTaskRequestParams)requestParams);
                            }
                            // The wait follows the request, so the first request goes out
                            // immediately after start, and later ones follow at ms intervals.
                            sched.AccurateSleep((int)ms);
                        }
                    }
                    catch (ThreadAbortException)
                    { }
                    catch (ThreadInterruptedException)
                    { }
                });

                // Started while still holding the lock, so a concurrent stop waits until
                // CycleThread is assigned and running.
                CycleThread.Start();
            }
        }

        private void ExecuteStopCycleTaskRequestCommand()
        {
            // Uses the same lock as start, so stopping and starting never interleave their checks
            // of CycleThread and the flag.
            lock (this)
            {
                // This assignment can re-enter this method through the property setter, on the
                // same thread and under the re-entrant lock. In that case the inner call joins the
                // thread and clears CycleThread, and the outer call then finds null and skips the
                // rest.
                MeasureTaskCycleIsEnabled = false;
                if (CycleThread != null)
                {
                    // Interrupt raises ThreadInterruptedException in the worker if it is blocked
                    // in a wait, sleep or join, and the worker catches it and ends. A worker that
                    // is not blocked finishes on its next flag check.
                    CycleThread.Interrupt();
                    try
                    {
                        // Waits up to 2000 ms for the worker to finish. Abort is used only when
                        // Join returns false.
                        if (!CycleThread.Join(2000)) // Timeout 2s
                        {
                            CycleThread.Abort();
                        }
                    }
                    finally
                    {
                        // Cleared in finally, so even if Join or Abort throws, CycleThread no
                        // longer holds a stale reference that would make the start guard reject
                        // every later start.
                        CycleThread = null;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the selected read flags as given, so one request can combine several registers if
        /// the value holds more than one flag.
        /// </summary>
        private void ExecuteFlagRegisterReadRequestCommand(FlagRegisterReadParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterReadRequest((FlagRegisterReadParams)requestParams);
            }
        }

        private void ExecuteFlagRegisterCommReadRequestCommand(FlagRegisterReadParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterReadRequest((FlagRegisterReadParams)requestParams);
            }
        }

        private void ExecuteFlagRegisterInterruptReadRequestCommand(FlagRegisterReadParams? requestParams)
        {
            if (requestParams != null)
            {
                // The argument only has to be non-null. Its value is replaced by the fixed
                // interrupt-status flag. The frontend and system-status handlers below follow the
                // same pattern.
                DeviceService.FlagRegisterReadRequest(FlagRegisterReadParams.InterruptStatusRead);
            }
        }

        private void ExecuteFlagRegisterFrontendErrorReadRequestCommand(FlagRegisterReadParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterReadRequest(FlagRegisterReadParams.FrontendErrorStatusRead);
            }
        }

        private void ExecuteFlagRegisterFrontendStatusReadRequestCommand(FlagRegisterReadParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterReadRequest(FlagRegisterReadParams.FrontendStatusRead);
            }
        }

        private void ExecuteFlagRegisterReadAllRequestCommand(FlagRegisterReadParams? requestParams)
        {
            if (requestParams != null)
            {
                // The four register flags are combined with bitwise OR into a single read request.
                DeviceService.FlagRegisterReadRequest(FlagRegisterReadParams.CommunicationPollStatusRead
                    | FlagRegisterReadParams.InterruptStatusRead
                    | FlagRegisterReadParams.FrontendErrorStatusRead
                    | FlagRegisterReadParams.FrontendStatusRead);
            }
        }

        private void ExecuteFlagRegisterSystemstatusReadRequestCommand(FlagRegisterReadParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterReadRequest(FlagRegisterReadParams.SystemStatusRead);
            }
        }

        private void ExecuteFlagRegisterCommClearRequestCommand(FlagRegisterClearParams? requestParams)
        {
            if (requestParams != null)
            {
                // Like the read variants, the clear handlers use the argument only as a non-null
                // gate and always send their own fixed clear flag.
                DeviceService.FlagRegisterClearRequest(FlagRegisterClearParams.CommunicationPollStatusWriteClear);
            }
        }

        private void ExecuteFlagRegisterInterruptClearRequestCommand(FlagRegisterClearParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterClearRequest(FlagRegisterClearParams.InterruptStatusWriteClear);
            }
        }

        private void ExecuteFlagRegisterFrontendErrorClearRequestCommand(FlagRegisterClearParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterClearRequest(FlagRegisterClearParams.FrontendErrorStatusWriteClear);
            }
        }

        private void ExecuteFlagRegisterFrontendStatusClearRequestCommand(FlagRegisterClearParams? requestParams)
        {
            if (requestParams != null)
            {
                DeviceService.FlagRegisterClearRequest(FlagRegisterClearParams.FrontendStatusWriteClear);
            }
        }

        private void ExecuteFlagRegisterClearAllRequestCommand(FlagRegisterClearParams? requestParams)
        {
            if (requestParams != null)
            {
                // Clears the four registers in one request by combining their write-clear flags
                // with OR.
                DeviceService.FlagRegisterClearRequest(FlagRegisterClearParams.CommunicationPollStatusWriteClear
                    | FlagRegisterClearParams.InterruptStatusWriteClear
                    | FlagRegisterClearParams.FrontendErrorStatusWriteClear
                    | FlagRegisterClearParams.FrontendStatusWriteClear);
            }
        }

        private void ExecuteServiceTaskRequestCommand(ServiceTaskRequestParams? requestParams)
        {
            if (requestParams != null)
            {
                // Casting the nullable to its underlying type is safe to do only after the null
                // check above, since the cast throws on a null value.
                DeviceService.ServiceTaskRequest((ServiceTaskRequestParams)requestParams);
            }
        }

        private void ExecuteResetManagementRequestCommand(ResetManagementRequestParams? requestParams)
        {
            if (requestParams != null)
            {
                // The reset request is sent first. The trigger bit is then cleared in the stored
                // control value, and that value is sent so the board does not stay in trigger mode
                // after the reset.
                DeviceService.ResetManagementRequest((ResetManagementRequestParams)requestParams);

                // Disable trigger mode on board:
                MeasurementModeControlParams &= ~MeasureModeControlParams.MainTriggerEnableOn;
                // Only MainTriggerEnableOn is removed. Any frontend enable bits left by an earlier
                // measure-mode-on command are sent again unchanged.
                DeviceService.MeasurementModeControl(MeasurementModeControlParams);

                // Let the device processing know to expect the corresponding system status flags
                DeviceInterface.SystemResetDone = true;
            }
        }

        /// <summary>
        /// The steps run in order: stop any running measurement, clear pending flags, enable
        /// trigger and frontend bits, then mark SystemResetDone false so the device processing
        /// waits for a status event. Clearing flags before enabling trigger mode keeps stale flags
        /// from a previous run from being seen as new results.
        /// </summary>
        private void ExecuteMeasureModeOnControlCommand()
        {
            // Disable and stop any still running measure task:
            DeviceService.StopMeasurement();

            // Force clear of measure flags to avoid pending flags:
            DeviceInterface?.Invoke(FlagRegisterClearParams.CommunicationPollStatusWriteClear
                                  | FlagRegisterClearParams.InterruptStatusWriteClear
                                  | FlagRegisterClearParams.FrontendErrorStatusWriteClear
                                  | FlagRegisterClearParams.FrontendStatusWriteClear, 1);

            // Clear all flag registers:
            DeviceInterface?.Invoke(FlagRegisterClearParams.None, 0);

            // Enable trigger mode and activate the frontend:
            MeasurementModeControlParams |= MeasureModeControlParams.MainTriggerEnableOn;
            // Each bit is ORed into the stored value, so bits already set stay set. Example: if
            // only MainTriggerEnableOn was set, all three are set after these lines.
            MeasurementModeControlParams |= MeasureModeControlParams.FrontendReceiverEnableOn;
            MeasurementModeControlParams |= MeasureModeControlParams.FrontendPztEnableOn;
            // The full accumulated control value is sent in one call after all three bits are set.
            DeviceService.MeasurementModeControl(MeasurementModeControlParams);

            // Assume no system reset done yet; wait for status event indication:
            DeviceInterface.SystemResetDone = false;
        }

        private void ExecuteMeasureModeOffControlCommand()
        {
            // Disable trigger mode:
            MeasurementModeControlParams &= ~MeasureModeControlParams.MainTriggerEnableOn;
            // Only the trigger bit is cleared. After a measure-mode-on command, the receiver and
            // PZT enable bits stay set in the stored value and are sent again here.
            DeviceService.MeasurementModeControl(MeasurementModeControlParams);

            // Let the device processing know to expect the corresponding system status flags
            DeviceInterface.SystemResetDone = true;
        }

        private void ExecuteReadSystemStatusCommand()
        {
            try
            {
                // Reads the status from the device and assigns it through the property, which also
                // raises the change for SystemStatusByte.
                SystemStatusFlags = DeviceInterface.ReloadSystemStatus();
            }
            catch (TelneViaUsbException e)
            {
                // Only TelneViaUsbException is caught. It is logged and SystemStatusFlags keeps
                // its previous value. Any other exception propagates to the caller.
                Log.Exception(e);
            }
        }

        #endregion
    }
}
