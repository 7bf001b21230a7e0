/*
 * Session bound to one UFC2 device: the file path goes to the base session class and the device is
 * kept in a private property.
 */
using At2Tools.Data;

using TelneVia.Devices.Ufc2;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class DeviceSession : Session<DeviceSessionData>
    {
        private Devices.Ufc2.Ufc2 DeviceInterface { get; set; }

        public DeviceSession(Devices.Ufc2.Ufc2 device, string filePath) : base(filePath)
        {
            DeviceInterface = device;
        }
    }
}
