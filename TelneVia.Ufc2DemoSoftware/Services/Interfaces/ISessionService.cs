/*
 * Loads or saves a session file for a device interface; Load reports its outcome as a nullable
 * bool.
 */
namespace TelneVia.Ufc2DemoSoftware.Services.Interfaces;

public interface ISessionService
{
    bool? Load(TelneVia.Devices.Ufc2.Ufc2 deviceInterface, string filePath);
    bool Save(TelneVia.Devices.Ufc2.Ufc2 deviceInterface, string filePath);
}
