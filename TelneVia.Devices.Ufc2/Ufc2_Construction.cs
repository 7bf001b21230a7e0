using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        #region Variable

        /// <summary>
        /// Chip RAM image (256 words) shared by the register memories and the frontend data buffer.
        /// </summary>
        protected MemoryDataBuffer buffer;

        private bool _enableSimpleFlowCalculation;
        private bool _enableBatchCycleMode;
        private string _SensorSerial;
        private string _IODeviceSerial;

        /// <summary>
        /// Device_ID (RAM 0xFF, bits 15-0) of a UFC2.
        /// </summary>
        private const uint Ufc2DeviceId = 0x0FC2;

        #endregion

        #region Construction

        /// <summary>
        /// Creates the UFC2 on the given PicoProg interface: its memories, its logger, its chip type and serial.
        /// </summary>
        public Ufc2(PicoProgInterface pp) : base(pp)
        {
            // 0x100 words, one per RAM address 0x00-0xFF; all three memories below are given this
            // same image.
            buffer = new MemoryDataBuffer(0x100);
            ConfigurationRegister = new ConfigurationRegisterMemory(this, buffer);
            SpecialRegister = new SpecialRegisterMemory(this, buffer);
            FrontendDataBuffer = new FrontendDataBufferMemory(this, buffer);
            FrontendDataBuffer.UpdateUi += FrontendDataBuffer_UpdateUi;

            ChipType = GetChipType(pp);
            // Stored in the shared image before SpecialRegister.Device_ID is taken for the serial
            // on the next line.
            buffer.Set(Read((ushort)SpecialRegisterAddress.Device_ID, 4).ToUInt32(), (ushort)SpecialRegisterAddress.Device_ID);
            SensorSerial = SpecialRegister.Device_ID.ToString("X4");
            IODeviceSerial = pp.SerialNumber;

            // Created last, as the logger reads device.Serial for its uuid while being
            // constructed.
            Logger = new MeasurementLogger(this);
        }

        #endregion

        #region Properties

        public ConfigurationRegisterMemory ConfigurationRegister { get; }

        public SpecialRegisterMemory SpecialRegister { get; }

        public FrontendDataBufferMemory FrontendDataBuffer { get; }

        public MeasurementLogger Logger { get; }

        #endregion

        #region Chip Functions

        /// <summary>
        /// Reads the Device_ID (RAM 0xFF) of the chip behind the interface.
        /// </summary>
        /// <returns>TelneViaUfc2_Asic for a UFC2, else Missing</returns>
        public static ChipType GetChipType(PicoProgInterface pp)
        {
            // The opcode sits in bits 15-10 and the address in the low bits: RC_RAA_RD (0xE000) |
            // Device_ID (0xFF) gives 0xE0FF.
            var id = pp.Read((ushort)((ushort)RemoteCommand.RC_RAA_RD | (ushort)SpecialRegisterAddress.Device_ID), null, 4);
            // Only bits 15-0 are compared, so the upper half of the word does not matter.
            return id.ToUInt32().GetBitRange(15, 0) == Ufc2DeviceId ? ChipType.TelneViaUfc2_Asic : ChipType.Missing;
        }

        /// <summary>
        /// A bundle of the frontend data buffer was read: takes over its system status and raises NewData.
        /// </summary>
        private void FrontendDataBuffer_UpdateUi()
        {
            // Status is taken before NewData is raised so handlers see this bundle's system
            // status.
            Status = FrontendDataBuffer.FR_SYS_STATUS;
            OnNewData();
        }

        #endregion
    }
}
