/*
 * Session data type for device sessions that adds no members to its base class.
 */
using At2Tools.Data;

#pragma warning disable 0067

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class DeviceSessionData : SessionData
    {
        public DeviceSessionData() { }
    }
}
