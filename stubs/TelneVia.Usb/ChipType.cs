// Stand-in for the chip and IO interface types of the maker's TelneVia.Usb library (not available anywhere).
namespace TelneVia.Usb
{
    public enum ChipType
    {
        Missing,
        TelneViaUfc2_Asic
    }

    public enum IoInterfaceType
    {
        NotConnected,
        Spi,
        ErrorMultipleModes
    }
}
