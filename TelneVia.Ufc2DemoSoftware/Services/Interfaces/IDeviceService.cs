/*
 * A contract for the service that owns the current device interface and its measurement state. It
 * selects or re-initializes the device, loads default or file configurations and writes them, and
 * passes remote-command and register requests on with their parameter objects. It also starts and
 * stops measurement, and listeners learn of changes through DeviceChanged, MeasurementStateChanged
 * and MeasurementDataUpdated.
 */
using TelneVia.Devices.Ufc2;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Usb;
using System;
using static TelneVia.Devices.Ufc2.Ufc2;

namespace TelneVia.Ufc2DemoSoftware.Services.Interfaces;

public interface IDeviceService
{
    TelneVia.Devices.Ufc2.Ufc2 GetDeviceInterface();
    PicoProgInfo GetPicoProgInfo();
    bool GetIsMeasuring();

    event EventHandler? DeviceChanged;
    event EventHandler? MeasurementStateChanged;
    event EventHandler? MeasurementDataUpdated;

    void Initialize();
    void SelectDeviceInterface(TelneVia.Devices.Ufc2.Ufc2 device);
    void ClearErrorFlag();
    void LoadConfig(string path);
    void LoadDefaultConfig();
    void LoadDefaultConfig(ChipType chipType);
    void RemoteCommand(TelneVia.Devices.Ufc2.Ufc2.RemoteCommand command, object? param = null);
    /// <summary>
    /// When no device is passed, null goes to the implementation, which decides what to
    /// re-initialize.
    /// </summary>
    void ReInitialize(TelneVia.Devices.Ufc2.Ufc2? device = null);
    void ReloadSystemStatus();
    void CycleTaskRequest(CycleTaskRequestParams param);
    void FlagRegisterReadRequest(FlagRegisterReadParams param);
    void FlagRegisterClearRequest(FlagRegisterClearParams param);
    void ServiceTaskRequest(ServiceTaskRequestParams param);
    void ResetManagementRequest(ResetManagementRequestParams param);
    void MeasurementModeControl(MeasureModeControlParams param);
    void ResetDeviceSystem();
    void StartMeasurement(MeasurementTimerMode timerMode = MeasurementTimerMode.Manual);
    void StopMeasurement();
    void ReloadVcc();
    void WriteConfig();
}
