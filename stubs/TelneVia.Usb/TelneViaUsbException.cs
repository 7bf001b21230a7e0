// Stand-in for TelneVia.Usb.TelneViaUsbException of the maker's TelneVia.Usb library (not available anywhere).
using System;

namespace TelneVia.Usb
{
    public class TelneViaUsbException : Exception
    {
        public enum ErrorCode
        {
            WrongFileFormat,
            CHIP_TYPE_NOT_RESPONDING,
            NOT_CONNECTED
        }

        public ErrorCode Code { get; }

        public TelneViaUsbException(ErrorCode code) : base(code.ToString())
        {
            Code = code;
        }
    }
}
