/*
 * Keeps one selected UFC2 device in step with an IDeviceService for the WPF views built on it. It
 * turns the device and measurement state into command availability and an MCT status text. The
 * service's DeviceChanged and MeasurementStateChanged events drive DeviceInterface and
 * IsMeasuring, and each setter re-queries the commands whose checks read that value. The selected
 * device's own PropertyChanged feeds Status changes into UpdateMeasureModeStatus. Subclasses run
 * this constructor first, extend OnDeviceChanged for their own commands, and drop the
 * subscriptions through Dispose.
 */
using System;
using System.ComponentModel;

using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.Models;

using TelneVia.Common.Services.Interfaces;
using System.Collections.ObjectModel;
using TelneVia.Usb;
using System.Windows.Data;
using TelneVia.Common.Commands;
using TelneVia.Devices.Ufc2;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class DeviceInterfaceViewModelBase: ViewModelBase
    {
        public PicoProgInfo PicoProgInfo { get; }
        /// <summary>
        /// Bound straight to the static shared device manager's collection, so every instance lists
        /// the same devices.
        /// </summary>
        public ObservableCollection<Ufc2> Devices => Ufc2.SharedDeviceManager.Devices;
        public MeasurementTimerMode DefaultMeasurementTimerMode => MeasurementTimerMode.InternalHighPerformance;
        private Ufc2 deviceInterface;
        public Ufc2 DeviceInterface
        {
            get
            {
                return deviceInterface;
            }
            protected set
            {
                // Unhooking from the old device before the swap and hooking the new one after
                // keeps exactly one subscription, even when the same device is assigned again and
                // SetProperty returns false.
                if (deviceInterface != null) deviceInterface.PropertyChanged -= DeviceInterface_PropertyChanged;
                if (SetProperty(ref deviceInterface, value))
                {
                    // Only on an actual change: every command whose check reads DeviceInterface or
                    // IsDummy is re-queried through the dispatcher, and SelectedDevice, which
                    // mirrors this property, is announced.
                    WriteConfigCommand.RaiseCanExecuteChangedDispatched();
                    SystemResetCommand.RaiseCanExecuteChangedDispatched();
                    ClearErrorFlagCommand.RaiseCanExecuteChangedDispatched();
                    StartMeasurementCommand.RaiseCanExecuteChangedDispatched();
                    StopMeasurementCommand.RaiseCanExecuteChangedDispatched();
                    ReloadVccCommand.RaiseCanExecuteChangedDispatched();
                    OnPropertyChanged(nameof(SelectedDevice));
                }
                if (deviceInterface != null) deviceInterface.PropertyChanged += DeviceInterface_PropertyChanged;
                // Runs even when the value did not change, so a re-read of the same device still
                // refreshes the MCT text.
                UpdateMeasureModeStatus();
            }
        }

        public bool isMeasuring = false;
        public bool IsMeasuring
        {
            get
            {
                return isMeasuring;
            }
            protected set
            {
                // ClearErrorFlag and ReloadVcc are not re-queried here because their checks ignore
                // IsMeasuring.
                if(SetProperty(ref isMeasuring, value))
                {
                    WriteConfigCommand.RaiseCanExecuteChangedDispatched();
                    SystemResetCommand.RaiseCanExecuteChangedDispatched();
                    StartMeasurementCommand.RaiseCanExecuteChangedDispatched();
                    StopMeasurementCommand.RaiseCanExecuteChangedDispatched();
                }
            }
        }

        public Ufc2 SelectedDevice
        {
            get => DeviceInterface;
            // The setter only forwards the choice to the service; the bound value changes when
            // DeviceInterface is set, as OnDeviceChanged does, and that setter raises the
            // notification for SelectedDevice.
            set => DeviceService.SelectDeviceInterface(value);
        }



        public bool IsDummy => DeviceInterface?.IsDummy ?? false;

        private DelegateCommand writeConfigCommand;
        /// <summary>
        /// Commands are created on first access, and their checks read DeviceInterface, IsMeasuring
        /// and IsDummy each time they are queried. Writing the config and resetting the system need
        /// a real device that is not measuring.
        /// </summary>
        public DelegateCommand WriteConfigCommand => writeConfigCommand ?? (writeConfigCommand = new DelegateCommand(DeviceService.WriteConfig, ()=> (DeviceInterface != null) && !IsMeasuring && (!IsDummy)));

        private DelegateCommand systemResetCommand;
        public DelegateCommand SystemResetCommand => systemResetCommand ?? (systemResetCommand = new DelegateCommand(DeviceService.ResetDeviceSystem, ()=>(DeviceInterface != null) && !IsMeasuring && (!IsDummy)));

        private DelegateCommand clearErrorFlagCommand;
        /// <summary>
        /// Needs only a device, so it stays available during a measurement and for a dummy device.
        /// </summary>
        public DelegateCommand ClearErrorFlagCommand => clearErrorFlagCommand ?? (clearErrorFlagCommand = new DelegateCommand(DeviceService.ClearErrorFlag, () => (DeviceInterface != null)));

        private DelegateCommand<MeasurementTimerMode> startMeasurementCommand;
        /// <summary>
        /// Start and stop are opposites by IsMeasuring: while measuring, Start is disabled and Stop
        /// enabled, and the reverse when idle. The timer-mode argument goes to the service and is
        /// ignored by the check.
        /// </summary>
        public DelegateCommand<MeasurementTimerMode> StartMeasurementCommand => startMeasurementCommand ?? (startMeasurementCommand = new DelegateCommand<MeasurementTimerMode>(DeviceService.StartMeasurement, (MeasurementTimerMode timerMode)=>(DeviceInterface != null) && !IsMeasuring && (!IsDummy)));

        private DelegateCommand stopMeasurementCommand;
        public DelegateCommand StopMeasurementCommand => stopMeasurementCommand ?? (stopMeasurementCommand = new DelegateCommand(DeviceService.StopMeasurement, () => (DeviceInterface != null) && IsMeasuring && (!IsDummy)));

        private DelegateCommand reinitializeChipCommand;
        /// <summary>
        /// No check, so it is enabled even with no device; execution passes null to ReInitialize.
        /// </summary>
        public DelegateCommand ReinitializeChipCommand => reinitializeChipCommand ?? (reinitializeChipCommand = new DelegateCommand(this.ExecuteReinitializeCommand));

        private DelegateCommand reloadVccCommand;
        public DelegateCommand ReloadVccCommand => reloadVccCommand ?? (reloadVccCommand = new DelegateCommand(DeviceService.ReloadVcc, () => (DeviceInterface != null) && (!IsDummy)));


        internal IDeviceService DeviceService { get; private set; }

        private object devicesLock = new object();

        public DeviceInterfaceViewModelBase(IDeviceService deviceService, IAssemblyInfoService assemblyInfoService, IHelpService helpService)
            :
            base(assemblyInfoService, helpService)
        {
            DeviceService = deviceService;

            // Lets WPF bindings read Devices when it changes on another thread, with WPF taking
            // devicesLock around its access.
            BindingOperations.EnableCollectionSynchronization(Devices, devicesLock);

            // Events are hooked before the device is first read; assigning DeviceInterface through
            // its setter then also subscribes to the device's PropertyChanged and sets the first
            // MCT text.
            DeviceService.DeviceChanged += this.OnDeviceChanged;
            DeviceService.MeasurementStateChanged += this.OnMeasurementStateChanged;
            PicoProgInfo = DeviceService.GetPicoProgInfo();
            DeviceInterface = DeviceService.GetDeviceInterface();
        }

        public virtual void Dispose()
        {
            DeviceService.DeviceChanged -= this.OnDeviceChanged;
            DeviceService.MeasurementStateChanged -= this.OnMeasurementStateChanged;
            // Uses the field, so no change notification or command refresh is raised while tearing
            // down.
            if (deviceInterface != null) deviceInterface.PropertyChanged -= DeviceInterface_PropertyChanged;
        }

        protected virtual void OnDeviceChanged(object sender, EventArgs e)
        {
            DeviceInterface = DeviceService.GetDeviceInterface();
        }

        protected virtual void OnMeasurementStateChanged(object sender, EventArgs e)
        {
            // IsMeasuring is re-read from the service instead of being taken from the event args.
            IsMeasuring = DeviceService.GetIsMeasuring();
            UpdateMeasureModeStatus();
        }

        private void DeviceInterface_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Status changes matter, because the MCT text depends only on the status flags.
            if (e.PropertyName == nameof(Ufc2.Status))
            {
                UpdateMeasureModeStatus();
            }
        }

        private void ExecuteReinitializeCommand()
        {
            DeviceService.ReInitialize(null);
        }

        // MCT
        private string measureModeStatusText = "MCT: OFF";
        public string MeasureModeStatusText
        {
            get => measureModeStatusText;
            private set => SetProperty(ref measureModeStatusText, value);
        }

        private string measureModeStatusStyleKey = "TextBoxSmallStyle";
        public string MeasureModeStatusStyleKey
        {
            get => measureModeStatusStyleKey;
            private set => SetProperty(ref measureModeStatusStyleKey, value);
        }

        private void UpdateMeasureModeStatus()
        {
            // Decision order: no device or a dummy shows Disconnected; control flag clear shows
            // OFF; flag and mask both set shows HALT; flag set without mask shows ON. For example,
            // a status with MeasureModeControlSet but not MeasureModeControlMask yields "MCT: ON"
            // with the warning style.
            if (DeviceInterface == null || IsDummy == true)
            {
                MeasureModeStatusText = "Disconnected";
                MeasureModeStatusStyleKey = "TextBoxSmallErrorStyle";
                return;
            }
            Ufc2.SystemStatusFlags systemStatus = DeviceInterface.Status;
            bool measureModeControlFlag = systemStatus.HasFlag(Ufc2.SystemStatusFlags.MeasureModeControlSet);
            bool measModeControlMask = systemStatus.HasFlag(Ufc2.SystemStatusFlags.MeasureModeControlMask);

            if (!measureModeControlFlag)
            {
                MeasureModeStatusText = "MCT: OFF";
                MeasureModeStatusStyleKey = "TextBoxSmallStyle";
                return;
            }

            if (measModeControlMask)
            {
                MeasureModeStatusText = "MCT: HALT";
                MeasureModeStatusStyleKey = "TextBoxSmallErrorStyle";
                return;    
            }

            MeasureModeStatusText = "MCT: ON";
            MeasureModeStatusStyleKey = "TextBoxSmallWarningStyle";
        }
    }
}
