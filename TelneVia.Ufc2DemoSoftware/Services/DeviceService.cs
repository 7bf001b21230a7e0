/*
 * Owns the one active UFC2 device for the application and brokers every command the UI sends to
 * it. Initialize hooks the shared device manager's collection so devices that arrive or leave
 * trigger ReInitialize, which on the UI dispatcher first tears down the current device and then
 * connects a chosen or automatically picked one, possibly a dummy. While connecting, PicoProgInfo
 * is filled, the default config and base parameters are loaded, data buffers are rebuilt and the
 * NewData and Disconnected handlers are hooked. Nearly every public command first checks the state
 * in DeviceInterface, IsMeasuring and PicoProgInfo, and only TelneViaUsbException is caught and
 * logged. Three dispatcher timers share that state: manual-mode measurement polling, a
 * communication check started after a disconnect, and a periodic IO interface check for the lite
 * adapter.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using At2Tools.Common.Utilities;
using At2Tools.Shepherd;
using At2Tools.Shepherd.Config;
using At2Tools.Shepherd.Logging;

using TelneVia.Common.Services.Interfaces;
using TelneVia.Devices.Ufc2;
using TelneVia.Ufc2DemoSoftware.Localization;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Usb;

using static TelneVia.Usb.PicoProgInterface;

namespace TelneVia.Ufc2DemoSoftware.Services
{
    public class DeviceService : IDeviceService
    {
        /// <summary>
        /// DeviceChanged fires from the DeviceInterface setter, MeasurementStateChanged from the
        /// IsMeasuring setter, and MeasurementDataUpdated after all series loggers are refreshed on
        /// new data.
        /// </summary>
        public event EventHandler DeviceChanged,
                                  MeasurementStateChanged,
                                  MeasurementDataUpdated;

        /// <summary>
        /// The setter raises DeviceChanged only when the reference actually changes, so assigning
        /// the same device twice is silent, while clearing it to null after a disconnect does
        /// notify.
        /// </summary>
        protected Devices.Ufc2.Ufc2 DeviceInterface
        {
            get => deviceInterface;
            private set
            {
                if (!Equals(deviceInterface, value))
                {
                    deviceInterface = value;
                    DeviceChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// The event is raised only on a real transition, so the repeated IsMeasuring = false
        /// assignments during teardown notify at most once.
        /// </summary>
        protected bool IsMeasuring
        {
            get => isMeasuring;
            private set
            {
                if (!Equals(isMeasuring, value))
                {
                    isMeasuring = value;
                    MeasurementStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Created once in the constructor and only reset and refilled afterwards, so bindings to
        /// this object stay valid across device changes.
        /// </summary>
        protected PicoProgInfo PicoProgInfo { get; private set; }
        protected bool IsInitialized => PicoProgInfo.IsInitialized;
        /// <summary>
        /// Reads true after every Reset, so commands guarded by !IsDummy stay blocked until
        /// InitializeDeviceInterface records a non-dummy adapter type.
        /// </summary>
        protected bool IsDummy => PicoProgInfo.IsPicoProgDummy;
        protected bool IsPicoProgLite => PicoProgInfo.InterfaceType == PicoProgInterfaceType.PicoProgLite;

        private INotificationService NotificationService { get; }
        private IDialogService DialogService { get; }
        /// <summary>
        /// The communication check is started in the disconnect handler and stopped on collection
        /// changes and measurement start; the IO interface check runs only while a lite adapter is
        /// connected and idle.
        /// </summary>
        private DispatcherTimer timerCheckCommunication = new(), timerCheckIoInterfaceType = new();
        private Devices.Ufc2.Ufc2 deviceInterface;
        /// <summary>
        /// Held only in InitializeDeviceInterface, so two connection attempts cannot interleave.
        /// </summary>
        private readonly object deviceLock = new();
        /// <summary>
        /// Uses Render priority instead of the Background priority of the parameterless timers, so
        /// polling ticks are dispatched ahead of lower-priority dispatcher work.
        /// </summary>
        private DispatcherTimer timerMeasurement = new(DispatcherPriority.Render);
        /// <summary>
        /// isNotifiedInvalidIoInterface makes the invalid IO interface warning appear once per bad
        /// period; it is cleared when a valid interface is read again and on invalidation.
        /// </summary>
        private bool isMeasuring, isNotifiedInvalidIoInterface;
        /// <summary>
        /// Starts at 100 ms; in manual timer mode StartMeasurement replaces it with the interval
        /// the device returns.
        /// </summary>
        private TimeSpan MeasurementUpdateInterval { get; set; } = TimeSpan.FromMilliseconds(100);
        private IDataCacheService DataCacheService { get; }

        public DeviceService(INotificationService notificationService, IDialogService dialogService, IDataCacheService dataCacheService)
        {
            NotificationService = notificationService;
            DialogService = dialogService;
            DataCacheService = dataCacheService;

            // initialize Pico Prog info
            PicoProgInfo = new PicoProgInfo();
            PicoProgInfo.Reset();
            // The resolved firmware path is also given to the shared device manager, so devices it
            // creates use the same file, and the failure messages below can show that path.
            PicoProgInfo.FirmwarePath = Utils.getAbsolutePathFromRelative("PicoProgFW_UFC2_v01.hex");
            Devices.Ufc2.Ufc2.SharedDeviceManager.FirmwarePath = PicoProgInfo.FirmwarePath;

            // measure mode update timer
            timerMeasurement.Interval = MeasurementUpdateInterval;
            // The null-conditional call makes a tick that arrives after the device was dropped do
            // nothing.
            timerMeasurement.Tick += (s, e) => DeviceInterface?.MeasurementUpdate();

            // check existing communication
            timerCheckCommunication.Interval = TimeSpan.FromMilliseconds(1000);
            timerCheckCommunication.Tick += (s, e) =>
            {
            };

            // check IO interface type
            timerCheckIoInterfaceType.Interval = TimeSpan.FromMilliseconds(3000);
            // Every 3 s, and only with an initialized lite adapter that is not measuring, this
            // reads which IO interface the adapter reports as active.
            timerCheckIoInterfaceType.Tick += (s, e) =>
            {
                if ( IsInitialized && DeviceInterface != null && !IsMeasuring && IsPicoProgLite)
                {
                    try
                    {
                        if (DeviceInterface.PicoProgInterface is PicoProgLite picoProgLite)
                        {
                            var ioInterface = picoProgLite.ReadActiveInterface(false);
                            // A valid interface re-arms the warning; NotConnected or
                            // ErrorMultipleModes warns once and then stays quiet until a valid
                            // reading clears the flag.
                            if (ioInterface is not (IoInterfaceType.NotConnected or IoInterfaceType.ErrorMultipleModes))
                            {
                                isNotifiedInvalidIoInterface = false;
                            }
                            else if (!isNotifiedInvalidIoInterface)
                            {
                                // The timer is stopped while the base parameters are refreshed and
                                // the warning is shown, so no further tick is queued during that
                                // work; it is restarted afterwards.
                                timerCheckIoInterfaceType.Stop();
                                UpdateDeviceBaseParams();
                                NotificationService.Warning(Strings.ErrorIoInterfaceMessage, Strings.ErrorIoInterfaceTitle);
                                isNotifiedInvalidIoInterface = true;
                                timerCheckIoInterfaceType.Start();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged, so the timer keeps running and the check is
                        // retried on the next tick.
                        Log.Exception(ex);
                    }
                }
            };
        }

        /* Initialize()
         *
         * initialize device on startup
         */
        public virtual void Initialize()
        {
            Devices.Ufc2.Ufc2.SharedDeviceManager.AutoRemoveZombies = true;
            // The handler is attached before the first selection, so devices that appear
            // afterwards are still noticed.
            Devices.Ufc2.Ufc2.SharedDeviceManager.Devices.CollectionChanged += Devices_CollectionChanged;
            // FirstOrDefault gives null when nothing is connected, and SelectDeviceInterface then
            // lets InitializeDeviceInterface pick a device or create a dummy.
            SelectDeviceInterface(Devices.Ufc2.Ufc2.SharedDeviceManager.Devices.FirstOrDefault());
        }

        /* ReInitialize()
         *
         * re-initialize device after configuration GUI change
         */
        public virtual void ReInitialize(Devices.Ufc2.Ufc2 device = null)
        {
            // Dispatcher.Invoke runs the teardown and setup synchronously on the UI thread, where
            // the dispatcher timers and bound objects belong, whatever thread calls this; the
            // caller blocks until both steps finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                InvalidateDeviceInterface();
                InitializeDeviceInterface(device);
            });
        }

        /* InitializeDeviceInterface()
         *
         * connects to the given device or picks an available one
         *
         * @param device - device to use, or null to pick one
         *
         * @return true if the device interface is initialized
         */
        protected virtual bool InitializeDeviceInterface(Devices.Ufc2.Ufc2 device = null)
        {
            lock (deviceLock)
            {
                // Resetting and stopping first means any exit without a successful setup leaves
                // IsInitialized false and no polling timer running.
                PicoProgInfo.Reset();
                timerMeasurement.Stop();
                IsMeasuring = false;

                if (device == null)
                {
                    // Pick order when no device is given: the result of TryReplaceDummy, else the
                    // first listed device; with an empty list a dummy is created only if settings
                    // allow it, otherwise device stays null and the method returns false.
                    if (Devices.Ufc2.Ufc2.SharedDeviceManager.Devices.Count > 0)  // replace previous dummy device or keep old one
                    {
                        device = Devices.Ufc2.Ufc2.SharedDeviceManager.TryReplaceDummy();
                        device ??= Devices.Ufc2.Ufc2.SharedDeviceManager.Devices.First();
                    }
                    else if (Settings.AllowDummyDevice)    // create a dummy device
                    {
                        device = new Devices.Ufc2.Ufc2(new PicoProgDummy(null));
                    }
                }

                if (device != null)
                {
                    try
                    {
                        // Assigning here raises DeviceChanged before the PicoProgInfo fields below
                        // are filled, so handlers of that event see partly updated info.
                        DeviceInterface = device;
                        var picoProg = DeviceInterface.PicoProgInterface;

                        // Set before the reads because UpdateDeviceBaseParams below does nothing
                        // unless IsInitialized is already true.
                        PicoProgInfo.IsInitialized = true;
                        PicoProgInfo.IsPicoProgDummy = picoProg.Type == PicoProgInterfaceType.PicoProgDummy;
                        // A read failure here jumps to a catch block, which sets IsInitialized
                        // back to false while DeviceInterface keeps the device.
                        PicoProgInfo.FirmwareVersion = picoProg.ReadPicoProgFirmwareVersion();
                        PicoProgInfo.InterfaceType = picoProg.Type;
                        PicoProgInfo.IoInterfaceType = picoProg.IoType;

                        PicoProgInfo.ChipType = DeviceInterface.ChipType;
                        // With ChipType Missing the device stays assigned and initialized, but no
                        // config is loaded, the buffers are not rebuilt and the NewData and
                        // Disconnected handlers are not attached.
                        if (DeviceInterface.ChipType != ChipType.Missing)
                        {
                            LoadDefaultConfig();
                            UpdateDeviceBaseParams();

                            DataCacheService.ClearDataBuffers();
                            DataCacheService.InitializeDataBuffers(DeviceInterface);

                            // These handlers are removed again in InvalidateDeviceInterface and
                            // DeviceInterface_Disconnected; removing a handler that was never
                            // added is a no-op for C# events.
                            DeviceInterface.NewData += DeviceInterface_NewData;
                            // Logger output uses the invariant culture with a dot as decimal
                            // separator, whatever the machine's locale.
                            DeviceInterface.Logger.Locale = System.Globalization.CultureInfo.InvariantCulture;
                            DeviceInterface.Logger.UseCommaAsDecimalSeparator = false;
                            DeviceInterface.Disconnected += DeviceInterface_Disconnected;
                        }

                        // activate IO interface monitoring
                        if (PicoProgInfo.IsInitialized && IsPicoProgLite)
                        {
                            // IO interface monitoring starts only for the lite adapter;
                            // StartMeasurement and StopMeasurement stop and restart it around
                            // measurements.
                            timerCheckIoInterfaceType.Start();
                        }
                    }
                    catch (TelneViaUsbException ex)
                    {
                        // USB errors put their code into the notification title, while other
                        // exceptions show the same message without a code; both leave
                        // IsInitialized false, so later guarded commands skip the device.
                        Log.Exception(ex);
                        PicoProgInfo.IsInitialized = false;
                        NotificationService.Error(
                            string.Format(Strings.ErrorPicoProgFirmwareDownloadFailedMessage, PicoProgInfo.FirmwarePath),
                            $"{Strings.ErrorPicoProgFirmwareDownloadFailedTitle} (Code: {ex.Code})"
                        );
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex);
                        PicoProgInfo.IsInitialized = false;
                        NotificationService.Error(
                            string.Format(Strings.ErrorPicoProgFirmwareDownloadFailedMessage, PicoProgInfo.FirmwarePath),
                            Strings.ErrorPicoProgFirmwareDownloadFailedTitle
                        );
                    }
                }
                // The result reflects PicoProgInfo.IsInitialized, which is false when no device
                // was found or setup threw.
                return PicoProgInfo.IsInitialized;
            }
        }

        /* InvalidateDeviceInterface()
         *
         * disconnect from interface and stop all monitoring events
         */
        protected virtual void InvalidateDeviceInterface()
        {
            // Capturing and the measurement are stopped first, while IsMeasuring can still be
            // true, because StopMeasurement does nothing once IsMeasuring is false.
            DataCacheService.StopCapturingAll();
            StopMeasurement();
            timerMeasurement.Stop();
            timerCheckIoInterfaceType.Stop();
            // Cleared so the next device gets its own IO interface warning.
            isNotifiedInvalidIoInterface = false;

            IsMeasuring = false;
            // Handlers are detached before the reference is dropped, so a device left behind
            // cannot call back into this service.
            if (DeviceInterface != null)
            {
                DeviceInterface.NewData -= DeviceInterface_NewData;
                DeviceInterface.Disconnected -= DeviceInterface_Disconnected;
                DeviceInterface = null;
            }
            // Reset runs last, leaving IsDummy true and IsInitialized false until the next
            // InitializeDeviceInterface call.
            PicoProgInfo.Reset();
        }

        /// <summary>
        /// Null triggers automatic selection; otherwise the device is reconnected only when none is
        /// active, the active one is a dummy, or the serials differ. Selecting the same real device
        /// again is a no-op: with active serial A, selecting A does nothing and selecting B
        /// reconnects.
        /// </summary>
        public virtual void SelectDeviceInterface(Devices.Ufc2.Ufc2 device)
        {
            if (device == null)
            {
                ReInitialize();
            }
            else if (DeviceInterface == null || IsDummy || !DeviceInterface.Serial.Equals(device.Serial))
            {
                ReInitialize(device);
            }
        }

        /* Devices_CollectionChanged()
         *
         * handles added and removed devices of the shared device manager
         */
        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add switches to the first non-null new device only when no device is active or the
            // active one is a dummy; Remove reconnects only when the active non-dummy device's
            // serial was removed. Both return after the first match.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Devices.Ufc2.Ufc2 device in e.NewItems)
                    {
                        if (device != null && (DeviceInterface == null || IsDummy))
                        {
                            timerCheckCommunication.Stop();
                            SelectDeviceInterface(device);
                            return;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (Devices.Ufc2.Ufc2 device in e.OldItems)
                    {
                        if (device != null && DeviceInterface != null && !IsDummy && DeviceInterface.Serial.Equals(device.Serial))
                        {
                            timerCheckCommunication.Stop();
                            ReInitialize(null);
                            return;
                        }
                    }
                    break;
            }
        }

        /* DeviceInterface_Disconnected()
         *
         * handles the `Disconnected` event of DeviceInterface
         */
        private void DeviceInterface_Disconnected()
        {
            // Capturing stops before the device's StopMeasurement is tried, and the finally block
            // clears the state even if that call throws.
            DataCacheService.StopCapturingAll();
            try
            {
                DeviceInterface.StopMeasurement();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
            finally
            {
                // invalidate flags and states
                timerMeasurement.Stop();
                // Only ChipType and IsCommunicationOk are cleared in PicoProgInfo; its other
                // fields keep their values until the next Reset.
                IsMeasuring = false;
                DeviceInterface.NewData -= DeviceInterface_NewData;
                DeviceInterface.Disconnected -= DeviceInterface_Disconnected;
                DeviceInterface = null;
                PicoProgInfo.ChipType = ChipType.Missing;
                PicoProgInfo.IsCommunicationOk = false;

                // restart monitoring
                timerCheckCommunication.Start();
            }
        }

        /// <summary>
        /// All TOF loggers are refreshed, then all temperature loggers, and only then is
        /// MeasurementDataUpdated raised, so subscribers see both sets already updated.
        /// </summary>
        private void DeviceInterface_NewData()
        {
            foreach (SeriesLogger seriesLogger in DataCacheService.GetTofDataCacheLoggers())
            {
                seriesLogger.Update();
            }
            foreach (SeriesLogger seriesLogger in DataCacheService.GetTemperatureDataCacheLoggers())
            {
                seriesLogger.Update();
            }
            MeasurementDataUpdated?.Invoke(this, EventArgs.Empty);
        }

        public virtual void ResetDeviceSystem()
        {
            // Requires an initialized, idle, non-dummy device; status is reloaded right after the
            // reset, and exception types other than TelneViaUsbException propagate to the caller.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    DeviceInterface.SystemReset();
                    ReloadSystemStatus();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public virtual void UpdateDeviceBaseParams()
        {
            // Steps: re-read the chip type; save CR_USM_ANA_CTRL1 through ReadAndChange; clear
            // measurements and run cycle reset and start; set IsCommunicationOk from a second chip
            // type read; refresh supply and HS clock; set measure mode None; write the saved
            // register value back; then call GuessHCO. The restore depends on the value saved at
            // the start of this sequence.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring)
            {
                try
                {
                    DeviceInterface.ChipType = Ufc2.GetChipType(DeviceInterface.PicoProgInterface);
                    PicoProgInfo.ChipType = DeviceInterface.ChipType;

                    var CR_USM_ANA_CTRL1_value = DeviceInterface.ReadAndChange_CR_USM_ANA_CTRL1(); // Change UFC mode to prevent GPIO state changes due to error handling/status reset
                    DeviceInterface.Invoke(Ufc2.MeasureModeControlParams.MeasurementControlClear, 100); // Clear any started measurements
                    DeviceInterface.Invoke(Ufc2.CycleTaskRequestParams.OpCycleCounterReset, 100);   // Clear any cycles
                    DeviceInterface.Invoke(Ufc2.CycleTaskRequestParams.OpCycleStart, 100);   // Clear any cycles

                    // True only when the second read returns the ASIC chip type, which tests
                    // communication after the clear and cycle commands.
                    PicoProgInfo.IsCommunicationOk = Ufc2.GetChipType(DeviceInterface.PicoProgInterface) is ChipType.TelneViaUfc2_Asic;

                    // refresh current SR values
                    DeviceInterface.DemonstratorBoardSupplyRead();
                    DeviceInterface.HSClockFrequency();

                    // reinitialize TOF channels and error state
                    DeviceInterface.Invoke(Ufc2.MeasureModeControlParams.None, 100);
                    DeviceInterface.ReWriteOriginalContent_CR_USM_ANA_CTRL1(CR_USM_ANA_CTRL1_value);

                    // guess HCO frequency
                    DeviceInterface.GuessHCO();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public virtual void LoadDefaultConfig()
        {
            if (DeviceInterface != null)
            {
                LoadDefaultConfig(DeviceInterface.ChipType);
            }
        }

        /// <summary>
        /// Only the ASIC chip type maps to a default file, and the file is loaded only when
        /// File.Exists confirms the resolved path; for other chip types no file is loaded.
        /// </summary>
        public virtual void LoadDefaultConfig(ChipType chipType)
        {
            if (DeviceInterface != null)
            {
                string basePath = "";

                switch (chipType)
                {
                    case ChipType.TelneViaUfc2_Asic:
                        basePath = Utils.getAbsolutePathFromRelative("UFC23.cfg");
                        break;
                }

                if (System.IO.File.Exists(basePath))
                {
                    DeviceInterface.LoadConfig(basePath);
                }
            }
        }

        public Devices.Ufc2.Ufc2 GetDeviceInterface()
        {
            return DeviceInterface;
        }

        /// <summary>
        /// Returns the same long-lived instance each time, not a copy.
        /// </summary>
        public PicoProgInfo GetPicoProgInfo()
        {
            return PicoProgInfo;
        }

        public bool GetIsMeasuring()
        {
            return IsMeasuring;
        }

        public virtual void LoadConfig(string path)
        {
            DeviceInterface.LoadConfig(path);
        }

        public virtual void WriteConfig()
        {
            // Config is written only to an initialized, idle, non-dummy device; USB failures are
            // logged and not reported to the caller.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    DeviceInterface.WriteConfig();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void ClearErrorFlag()
        {
            // Unlike most commands, this one and ReloadSystemStatus check neither IsMeasuring nor
            // IsDummy, so they also run during a measurement and against a dummy.
            if (IsInitialized && DeviceInterface != null)
            {
                try
                {
                    DeviceInterface.ClearSystemStatusErrorFlag();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void ReloadSystemStatus()
        {
            if (IsInitialized && DeviceInterface != null)
            {
                try
                {
                    DeviceInterface.ReloadSystemStatus();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void StartMeasurement(MeasurementTimerMode timerMode)
        {
            // Manual mode gives useInternalTimer false; InternalHighPerformance sets both flags
            // true; any other mode uses the internal timer without high performance.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                // Both monitoring timers stop for the duration of the measurement; only the IO
                // interface check is restarted later.
                timerCheckCommunication.Stop();
                timerCheckIoInterfaceType.Stop();

                var useInternalTimer = timerMode != MeasurementTimerMode.Manual;
                var useInternalTimerHighPerformance = timerMode == MeasurementTimerMode.InternalHighPerformance;

                try
                {
                    // setup mode
                    if (!DeviceInterface.SetupMeasurement(false))
                    {
                        // After a failed setup the IO interface check is restarted for the lite
                        // adapter, and IsMeasuring stays false.
                        NotificationService.Error(Strings.DialogSetupMeasurement, "Error");
                        if (IsPicoProgLite)
                        {
                            timerCheckIoInterfaceType.Start();
                        }
                        return;
                    }

                    // start measurement
                    int timerMS = DeviceInterface.StartMeasurement(useInternalTimer, 1000, useInternalTimerHighPerformance);
                    // The returned interval is used only in manual mode and only when positive;
                    // for example 50 makes the polling timer call MeasurementUpdate every 50 ms.
                    if (!useInternalTimer && timerMS > 0)
                    {
                        MeasurementUpdateInterval = TimeSpan.FromMilliseconds(timerMS);
                        timerMeasurement.Interval = MeasurementUpdateInterval;
                        timerMeasurement.Start();
                    }
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
                // The state is read back from the device rather than assumed, so a start that
                // threw leaves IsMeasuring false and restarts IO monitoring below.
                IsMeasuring = DeviceInterface.MeasurementIsRunning;

                if (!IsMeasuring && IsPicoProgLite)
                {
                    timerCheckIoInterfaceType.Start();
                }
            }
        }

        public void StopMeasurement()
        {
            // Requires IsMeasuring true; polling stops before the device is told to stop, and
            // IsMeasuring is read back afterwards.
            if (IsInitialized && DeviceInterface != null && IsMeasuring && !IsDummy)
            {
                try
                {
                    timerMeasurement.Stop();
                    DeviceInterface.StopMeasurement();
                    ReloadSystemStatus();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
                IsMeasuring = DeviceInterface.MeasurementIsRunning;

                // Restarted even if the device still reports running; the tick itself skips its
                // work while IsMeasuring is true.
                if (IsPicoProgLite)
                {
                    timerCheckIoInterfaceType.Start();
                }
            }
        }

        public void ReloadVcc()
        {
            // Allowed during a measurement, unlike the configuration commands.
            if (IsInitialized && DeviceInterface != null && !IsDummy)
            {
                try
                {
                    DeviceInterface.DemonstratorBoardSupplyRead();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void RemoteCommand(Devices.Ufc2.Ufc2.RemoteCommand command, object param = null)
        {
            // The command and its optional parameter go to the device even while measuring.
            if (IsInitialized && DeviceInterface != null && !IsDummy)
            {
                try
                {
                    DeviceInterface.Invoke(command, param, 100);
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void CycleTaskRequest(Devices.Ufc2.Ufc2.CycleTaskRequestParams param)
        {
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    DeviceInterface.Invoke(param, 100);
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void FlagRegisterReadRequest(Devices.Ufc2.Ufc2.FlagRegisterReadParams param)
        {
            // Each read type has its own Invoke method; a value matching none of the six branches
            // sends nothing.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    // read communication status register
                    if (param == Devices.Ufc2.Ufc2.FlagRegisterReadParams.ReadCommunicationStatusRegister) DeviceInterface.InvokeCommunicationStatus(param, 100);

                    // read interrupt status register
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterReadParams.ReadInterruptStatusRegister) DeviceInterface.InvokeInterruptStatus(param, 100);

                    // read front-end error status register
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterReadParams.ReadFrontEndErrorStatusRegister) DeviceInterface.InvokeFrontendErrorStatus(param, 100);

                    // read full system status error register (from memory, may be outdated)
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterReadParams.ReadFullSystemStatus) DeviceInterface.InvokeSystemStatus(param, 100);

                    // read front-end status register (from memory, may be outdated)
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterReadParams.ReadFrontendStatus) DeviceInterface.InvokeFrontendStatus(param, 100);

                    // read all registers
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterReadParams.ReadAll) DeviceInterface.Invoke(param, 100);
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void FlagRegisterClearRequest(Devices.Ufc2.Ufc2.FlagRegisterClearParams param)
        {
            // Each of the five recognized values is sent and then followed by
            // FlagRegisterClearParams.None; any other value sends nothing.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    // clear single flag and no param
                    if (param == Devices.Ufc2.Ufc2.FlagRegisterClearParams.ClearCommunicationErrorLossSignaled)
                    {
                        DeviceInterface.Invoke(param, 100);
                        DeviceInterface.Invoke(Devices.Ufc2.Ufc2.FlagRegisterClearParams.None, 100);
                    }
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterClearParams.ClearInterruptNotification)
                    {
                        DeviceInterface.Invoke(param, 100);
                        DeviceInterface.Invoke(Devices.Ufc2.Ufc2.FlagRegisterClearParams.None, 100);
                    }
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterClearParams.ClearFrontendErrorNotification)
                    {
                        DeviceInterface.Invoke(param, 100);
                        DeviceInterface.Invoke(Devices.Ufc2.Ufc2.FlagRegisterClearParams.None, 100);
                    }
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterClearParams.ClearFrontendNotification)
                    {
                        DeviceInterface.Invoke(param, 100);
                        DeviceInterface.Invoke(Devices.Ufc2.Ufc2.FlagRegisterClearParams.None, 100);
                    }

                    // clear all flags and no param
                    else if (param == Devices.Ufc2.Ufc2.FlagRegisterClearParams.ClearAll)
                    {
                        DeviceInterface.Invoke(param, 100);
                        DeviceInterface.Invoke(Devices.Ufc2.Ufc2.FlagRegisterClearParams.None, 100);
                    }
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void ServiceTaskRequest(Devices.Ufc2.Ufc2.ServiceTaskRequestParams param)
        {
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    DeviceInterface.Invoke(param, 100);
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void ResetManagementRequest(Devices.Ufc2.Ufc2.ResetManagementRequestParams param)
        {
            // As with the flag clears, the request is followed by
            // ResetManagementRequestParams.None.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    DeviceInterface.Invoke(param, 100);
                    DeviceInterface.Invoke(Devices.Ufc2.Ufc2.ResetManagementRequestParams.None, 100);
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        public void MeasurementModeControl(Devices.Ufc2.Ufc2.MeasureModeControlParams param)
        {
            // System status is reloaded after the mode change so the cached status matches the new
            // mode.
            if (IsInitialized && DeviceInterface != null && !IsMeasuring && !IsDummy)
            {
                try
                {
                    DeviceInterface.Invoke(param, 100);
                    ReloadSystemStatus();
                }
                catch (TelneViaUsbException ex)
                {
                    Log.Exception(ex);
                }
            }
        }
    }
}
