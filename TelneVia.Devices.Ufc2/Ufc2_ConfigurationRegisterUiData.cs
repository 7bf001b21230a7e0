using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        public partial class ConfigurationRegisterMemory : Memory
        {
            /// <summary>
            /// Fills UiData with one UiMemoryDWord per configuration register word (0xA0 - 0xB2).
            /// </summary>
            private void GenUiData()
            {
                // Addresses count words and length counts bytes, so length / 4 gives one entry per
                // register.
                for (ushort addr = address; addr < address + length / 4; addr++)
                {
                    // An address without a ConfigurationRegisterAddress member is named by its
                    // decimal number.
                    var name = ((ConfigurationRegisterAddress)addr).ToString();
                    UiData.Add(new UiMemoryDWord(this, addr, "0x" + addr.ToString("X2"), name, name));
                }
            }
        }
    }
}
