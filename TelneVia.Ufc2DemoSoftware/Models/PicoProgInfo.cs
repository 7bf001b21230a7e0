/*
 * Bindable snapshot of the programmer adapter and the chip behind it: whether it is initialized,
 * whether it is a dummy, whether chip communication works, the firmware version and path, the chip
 * type and the two interface types. The device service owns one instance for its lifetime. It
 * fills the instance while connecting a device and calls Reset whenever a device is dropped, so
 * views can bind to the same object throughout. Every setter goes through SetProperty for change
 * notification.
 */
using At2Tools.Data;
using TelneVia.Usb;

using static TelneVia.Usb.PicoProgInterface;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class PicoProgInfo : BindableBase
    {
        public bool IsInitialized
        {
            get => isInitialized;
            set => SetProperty(ref isInitialized, value);
        }
        public bool IsPicoProgDummy
        {
            get => isPicoProgDummy;
            set => SetProperty(ref isPicoProgDummy, value);
        }
        public bool IsCommunicationOk
        {
            get => isCommunicationOk;
            set => SetProperty(ref isCommunicationOk, value);
        }
        public string FirmwareVersion
        {
            get => firmwareVersion;
            set => SetProperty(ref firmwareVersion, value);
        }
        public string FirmwarePath
        {
            get => firmwarePath;
            set => SetProperty(ref firmwarePath, value);
        }
        public ChipType ChipType
        {
            get => chipType;
            set => SetProperty(ref chipType, value);
        }
        public PicoProgInterfaceType InterfaceType
        {
            get => interfaceType;
            set => SetProperty(ref interfaceType, value);
        }
        public IoInterfaceType IoInterfaceType
        {
            get => ioInterfaceType;
            set => SetProperty(ref ioInterfaceType, value);
        }

        private bool isInitialized, isPicoProgDummy, isCommunicationOk;
        private string firmwareVersion, firmwarePath;
        private ChipType chipType;
        private PicoProgInterfaceType interfaceType;
        private IoInterfaceType ioInterfaceType;

        public PicoProgInfo()
        {
            Reset();
        }

        /// <summary>
        /// Restores the not-connected defaults, with IsPicoProgDummy true and ChipType Missing, so
        /// service guards that test IsDummy block device commands until a real device is set up
        /// again. FirmwarePath is not touched, so the path set by the device service survives every
        /// reset.
        /// </summary>
        public void Reset()
        {
            IsInitialized = false;
            IsPicoProgDummy = true;
            IsCommunicationOk = false;
            FirmwareVersion = "";
            ChipType = ChipType.Missing;
            InterfaceType = PicoProgInterfaceType.PicoProg;
            IoInterfaceType = IoInterfaceType.ErrorMultipleModes;
        }
    }
}
