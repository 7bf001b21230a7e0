// Stand-in for the UFC2 evaluation board behind the PicoProg (a device, not rebuilt): it keeps the chip's RAM and flag
// registers, answers the remote commands and, in read mode, returns frames built from its RAM.
using System;

namespace TelneVia.Usb.PicoProg
{
    /// <summary>
    /// The UFC2 evaluation board as the PicoProg sees it: 256 RAM words (big-endian on the wire), the five flag
    /// registers, the remote commands (opcode in the upper 6 bits of the command word, parameter in the lower 10)
    /// and the frames of the continuous read mode. One lock guards it all: the measurement loop reads frames on its
    /// own thread while the UI sends commands.
    /// </summary>
    public class Ufc2EvalBoard
    {
        #region Constants

        private const int OpcodeMask = 0xFC00, ParameterMask = 0x03FF;

        // remote commands
        private const int RC_MM_CTRL = 12 << 10, RC_RM_REQ = 20 << 10, RC_STASK_REQ = 24 << 10, RC_CTASK_REQ = 28 << 10,
            RC_FRU_RD = 36 << 10, RC_FRU_CLR = 44 << 10, RC_RAA_WR = 52 << 10, RC_RAA_RD = 56 << 10;

        // flag register read and clear parameters
        private const int RC_SSF_RD = 0x40, RC_EF_RD = 0x20, RC_FES_RD = 0x10, RC_IF_RD = 0x8, RC_CMF_RD = 0x4;
        private const int EC_FES_CLR = 0x20, EC_EF_CLR = 0x10, EC_IF_CLR = 0x8, EC_CMF_CLR = 0x4;

        // reset management, measure mode control and service task parameters
        private const int EC_SYS_RST = 85 << 3, EC_CR_INIT = 86 << 3, EC_FEP_INIT = 89 << 3;
        private const int EC_MCT_CLR = 16, EC_MCT_HALT = 8, EC_MM_ENA = 4;
        private const int EC_EHSP_REQ = 113 << 3;

        // flags
        private const int F_CS_MCYCLE_STATE = 0x08, F_SS_MAIN_STATE = 0x02, F_SS_MCT_HALT = 0x20;
        private const int F_IS_MC_SQC_DONE = 0x04, F_IS_STASK_DONE = 0x10;

        // RAM: bundle (12 words), TOF hits up and down, temperature (10 words), TDC calibration, configuration registers
        private const int BundleStart = 0x00, BundleWords = 12, TofUpStart = 0x10, TofDownStart = 0x50, TofWords = 61,
            TemperatureStart = 0x90, TemperatureWords = 10, TdcCalibration = 0x9A, ConfigurationStart = 0xA0, ConfigurationEnd = 0xB2;
        private const int CR_MRG = 0xA6, CR_FEP_MCTRL = 0xA7, CR_USM_PROC = 0xAA, CR_USM_HIT_CTRL = 0xB0;

        /// <summary>
        /// Cycle tasks (EC_*_REQ) and the frontend status update flags that each sets: TM, HCC, VCCM, ZCC, USM (up and down).
        /// </summary>
        private static readonly (int Task, int Flags)[] CycleTaskUpdates = { (0x80, 0x08), (0x20, 0x01), (0x10, 0x04), (0x08, 0x02), (0x04, 0x30) };

        #endregion

        private readonly object boardLock = new object();
        private readonly uint[] ram = new uint[256];
        private int communication, interrupt, frontendError, frontendStatus, systemStatus;

        public Ufc2EvalBoard()
        {
            ram[0x08] = 824;            // supply count: 824 * 2.93 * 1.4 / 1024 = 3.30 V
            ram[0x09] = 32_000_000;     // HS clock count: / 8e6 = 4 MHz
            ram[0xFF] = 0x0FC2;         // Device_ID of the UFC2
        }

        public string FirmwareVersion => "1.0.0 (stand-in)";

        public IoInterfaceType IoType => IoInterfaceType.Spi;

        /// <summary>
        /// Executes a remote command; RC_RAA_WR writes the data (whole words) from the word address in the parameter on.
        /// </summary>
        public void Write(ushort word, byte[] data)
        {
            lock (boardLock)
            {
                var param = word & ParameterMask;
                switch (word & OpcodeMask)
                {
                    case RC_RAA_WR:
                        for (int i = 0; data != null && i + 4 <= data.Length; i += 4)
                            ram[param + i / 4] = data.ToUInt32(i);
                        break;
                    case RC_FRU_CLR:
                        if ((param & EC_FES_CLR) != 0) frontendError = 0;
                        if ((param & EC_EF_CLR) != 0) frontendStatus = 0;
                        if ((param & EC_IF_CLR) != 0) interrupt = 0;
                        if ((param & EC_CMF_CLR) != 0) communication = 0;
                        break;
                    case RC_RM_REQ:
                        if (param == EC_SYS_RST)
                            communication = interrupt = frontendError = frontendStatus = systemStatus = 0;
                        if (param == EC_SYS_RST || param == EC_CR_INIT)
                            Array.Clear(ram, ConfigurationStart, ConfigurationEnd - ConfigurationStart + 1);
                        if (param == EC_FEP_INIT)
                            frontendError = frontendStatus = 0;
                        break;
                    case RC_MM_CTRL:
                        if ((param & EC_MM_ENA) == 0)
                        {
                            systemStatus &= ~(F_SS_MAIN_STATE | F_SS_MCT_HALT);
                            communication &= ~F_CS_MCYCLE_STATE;
                            break;
                        }
                        systemStatus |= F_SS_MAIN_STATE;
                        communication |= F_CS_MCYCLE_STATE;
                        if ((param & EC_MCT_HALT) != 0) systemStatus |= F_SS_MCT_HALT;
                        if ((param & EC_MCT_CLR) != 0) systemStatus &= ~F_SS_MCT_HALT;
                        break;
                    case RC_CTASK_REQ:
                        foreach (var (task, flags) in CycleTaskUpdates)
                        {
                            if ((param & task) != 0) frontendStatus |= flags;
                        }
                        if ((param & 0xFC) != 0) interrupt |= F_IS_MC_SQC_DONE;
                        break;
                    case RC_STASK_REQ:
                        if (param == EC_EHSP_REQ) interrupt |= F_IS_STASK_DONE;
                        break;
                }
            }
        }

        /// <summary>
        /// Executes a remote command and returns the len bytes of the answer: RAM words for RC_RAA_RD, the flag
        /// registers asked for RC_FRU_RD (one register from index 0, several as the 6 byte status block).
        /// </summary>
        public byte[] Read(ushort word, byte[] data, ushort len)
        {
            lock (boardLock)
            {
                var answer = new byte[len];
                var param = word & ParameterMask;
                switch (word & OpcodeMask)
                {
                    case RC_RAA_RD:
                        for (int i = 0; i < len; i++)
                            answer[i] = (byte)(ram[param + i / 4] >> (8 * (3 - i % 4)));
                        break;
                    case RC_FRU_RD:
                        byte[] flags = (param & 0x7C) switch
                        {
                            RC_CMF_RD => new[] { (byte)communication },
                            RC_IF_RD => new[] { (byte)interrupt },
                            RC_FES_RD => new[] { (byte)(frontendError >> 8), (byte)frontendError },
                            RC_EF_RD => new[] { (byte)frontendStatus },
                            RC_SSF_RD => new[] { (byte)systemStatus },
                            _ => StatusBlock()
                        };
                        Array.Copy(flags, answer, Math.Min(flags.Length, len));
                        break;
                    default:
                        Write(word, data);
                        break;
                }
                return answer;
            }
        }

        /// <summary>
        /// One frame of the continuous read mode, in the layout of the interface: PicoProg (HID) or, by its
        /// continuous read mode, PicoProg Lite (USB CDC).
        /// </summary>
        public byte[] ReadFrame(PicoProgInterface pp)
        {
            lock (boardLock)
            {
                return pp is PicoProgLite lite ? PicoProgLiteFrame(lite.ContinuousReadMode) : PicoProgFrame();
            }
        }

        #region Frames

        /// <summary>
        /// [0] communication, [1] interrupt, [2..3] frontend error (little-endian), [4] frontend status, [5] system status.
        /// </summary>
        private byte[] StatusBlock()
        {
            return new[] { (byte)communication, (byte)interrupt, (byte)frontendError, (byte)(frontendError >> 8), (byte)frontendStatus, (byte)systemStatus };
        }

        /// <summary>
        /// PicoProg frame: 18 byte status (flags, CR_FEP_MCTRL, CR_USM_PROC, CR_USM_HIT_CTRL); then one bundle, the TOF hits
        /// up and down, the temperature and the TDC calibration, or in batch mode (C_USM_MHIT_BATCH != 0) the bundles and the temperature.
        /// </summary>
        private byte[] PicoProgFrame()
        {
            var batch = (int)ram[CR_USM_PROC].GetBitRange(15, 13);
            var frame = new byte[batch == 0 ? 620 : 634];
            StatusBlock().CopyTo(frame, 0);
            CopyWords(frame, 6, CR_FEP_MCTRL, 1);
            CopyWords(frame, 10, CR_USM_PROC, 1);
            CopyWords(frame, 14, CR_USM_HIT_CTRL, 1);
            if (batch == 0)
            {
                CopyWords(frame, 18, BundleStart, BundleWords);
                CopyWords(frame, 66, TofUpStart, TofWords);
                CopyWords(frame, 310, TofDownStart, TofWords);
                CopyWords(frame, 554, TemperatureStart, TemperatureWords);
                CopyWords(frame, 616, TdcCalibration, 1);
            }
            else
            {
                for (int k = 0; k < Math.Min(2 * batch, 12); k++)
                    CopyWords(frame, 18 + k * 48, BundleStart, BundleWords);
                CopyWords(frame, 594, TemperatureStart, TemperatureWords);
            }
            return frame;
        }

        /// <summary>
        /// PicoProg Lite frame: 14 byte status (flags and the packed configuration fields), then by mode one bundle
        /// (+ temperature, + n TOF hits up and down with n = C_TOF_HIT_NO) or four bundles (batch cycle).
        /// </summary>
        private byte[] PicoProgLiteFrame(PicoProgLite.UFC2ContinuousReadOperationMode mode)
        {
            uint mctrl = ram[CR_FEP_MCTRL], proc = ram[CR_USM_PROC], hitControl = ram[CR_USM_HIT_CTRL];
            var tmRate = ram[CR_MRG].GetBitRange(25, 16);
            var hits = (int)hitControl.GetBitRange(5, 0);
            var frame = new byte[mode switch
            {
                PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_1 => 62,
                PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_2 => 102,
                PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_3 => 62 + 8 * hits,
                _ => 234
            }];
            StatusBlock().CopyTo(frame, 0);
            frame[6] = (byte)(mctrl.GetBitRange(16, 16) << 3 | mctrl.GetBitRange(13, 13) << 2 | tmRate >> 8);
            frame[7] = (byte)tmRate;
            frame[8] = (byte)(proc.GetBitRange(15, 13) << 4 | proc.GetBitRange(19, 18) << 2 | proc.GetBitRange(17, 16));
            frame[9] = (byte)hitControl.GetBitRange(17, 13);
            frame[10] = (byte)hitControl.GetBitRange(6, 0);
            CopyWords(frame, 14, BundleStart, BundleWords);
            switch (mode)
            {
                case PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_2:
                    CopyWords(frame, 62, TemperatureStart, TemperatureWords);
                    break;
                case PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_3:
                    CopyWords(frame, 62, TofUpStart, hits);
                    CopyWords(frame, 62 + 4 * hits, TofDownStart, hits);
                    break;
                case PicoProgLite.UFC2ContinuousReadOperationMode.BatchCycle:
                    foreach (var index in new[] { 62, 124, 186 })
                        CopyWords(frame, index, BundleStart, BundleWords);
                    break;
            }
            return frame;
        }

        /// <summary>
        /// Copies count RAM words from the address on big-endian into the frame at the byte index.
        /// </summary>
        private void CopyWords(byte[] frame, int index, int address, int count)
        {
            for (int i = 0; i < count; i++)
                frame.InsertBytes(ram[address + i], index + 4 * i);
        }

        #endregion
    }
}
