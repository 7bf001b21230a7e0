// Stand-in for TelneVia.Usb.PicoProgDummy of the maker's TelneVia.Usb library (not available anywhere):
// an interface with no board behind it. Reads give zeros, writes go nowhere.
namespace TelneVia.Usb
{
    public class PicoProgDummy : PicoProgInterface
    {
        public PicoProgDummy(object owner) : base(null, PicoProgInterfaceType.PicoProgDummy)
        {
        }

        public override void Write(ushort word, byte[] data)
        {
        }

        public override byte[] Read(ushort word, byte[] data, ushort len)
        {
            return new byte[len];
        }

        public override byte[] ContinuousRead()
        {
            return null;
        }
    }
}
