/*
 * Defines the bit-flag, command and register-address enums used on the partial Ufc2 chip class,
 * plus a CSV logger that turns the chip's current frontend data into log rows. MeasurementLogger
 * keeps one boolean switch per group of measurements. GenHead writes '#' comment lines and a
 * column-name row whose tail has one column per entry in device.FrontendDataBuffer.Data. Row then
 * reads the same buffer and emits cells group by group, writing empty strings for disabled groups
 * so that later groups keep their column positions.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using At2Tools;

using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        #region 组合信号定义

        /// <summary>
        /// One bit per interrupt source in a byte, with the FEP error in the most significant bit
        /// and BLD sequence done in bit 0.
        /// </summary>
        [Flags]
        public enum InterruptFlags : byte
        {
            F_IS_FEP_ERR = 0b1000_0000,
            F_IS_TSQ_TIMEOUT = 0b0100_0000,
            F_IS_USM_PAUSE_ERROR = 0b0010_0000,
            F_IS_STASK_DONE = 0b0001_0000,
            F_IS_MC_BATCH_DONE = 0b0000_1000,
            F_IS_MC_SQC_DONE = 0b0000_0100,
            F_IS_MC_INIT_DONE = 0b0000_0010,
            F_IS_BLD_SQC_DONE = 0b0000_0001
        }

        /// <summary>
        /// None sits among the bit values; member order in an enum does not affect the values.
        /// </summary>
        [Flags]
        public enum InterruptHandlingFlags : uint
        {
            C_IRQ_EN_BL_DONE = 0b0000_0001,
            C_IRQ_EN_MIS_DONE = 0b0000_0010,
            C_IRQ_EN_MCS_DONE = 0b0000_0100,
            C_IRQ_EN_MC_BATCH_DONE = 0b0000_1000,
            C_IRQ_EN_STASK_DONE = 0b0001_0000,
            C_IRQ_EN_USM_PAUSE_ERR = 0b0010_0000,
            None = 0,
            C_IRQ_EN_TSC_TMO = 0b0100_0000
        }
        /// <summary>
        /// Interrupt is 0, so only bit 0 carries information: set means Polling, clear means
        /// Interrupt.
        /// </summary>
        [Flags]
        public enum InterruptHandlingModes : uint
        {
            Interrupt = 0b0,
            Polling = 0b1
        }

        [Flags]
        public enum TaskSequenceControlFlags : uint
        {
            C_USM_REPEAT = 0b00_00001000,
            None = 0,
            /// <summary>
            /// 0b100_00000000 is bit 10 (1024), while C_USM_REPEAT is bit 3 (8).
            /// </summary>
            C_LDO_FEP_MODE = 0b100_00000000
        }

        [Flags]
        public enum PowerManagementFlags : uint
        {
            None = 0,
            /// <summary>
            /// Bit 4 (value 16).
            /// </summary>
            C_VDD18_SW_MODE = 0b10000
        }

        [Flags]
        public enum TDCTrimmingFlags : uint
        {
            /// <summary>
            /// Bit 12; C_PHS_INCR below is bit 15.
            /// </summary>
            C_TDC_PHS_MODE = 0b0001_0000_00000000,
            C_PHS_INCR = 0b1000_0000_00000000,
            None = 0,
        }

        [Flags]
        public enum UltrasonicProcessingFlags : uint
        {
            /// <summary>
            /// Bits 16 and 17 select the sensor and AM modes; the ZCC bits below are bits 30 and
            /// 31.
            /// </summary>
            C_USM_SENSOR_MODE = 0b0001_00000000_00000000,
            C_USM_AM_MODE = 0b0010_00000000_00000000,
            C_ZCC_MODE = 0b01000000_00000000_00000000_00000000,
            None = 0,
            C_ZCC_INIT_EN = 0b10000000_00000000_00000000_00000000
            
        }

        [Flags]
        public enum UltrasonicHitControlFlags : uint
        {
            C_TOF_HIT_RLS_MODE = 0b0_00000000_000000_00_01000000,
            /// <summary>
            /// SNR_EN is an alias with the same value as C_TOF_HIT_RLS_MODE (bit 6), so either name
            /// tests the same bit.
            /// </summary>
            SNR_EN = C_TOF_HIT_RLS_MODE,
            None = 0,
            C_TOF_HIT_IGN_MODE = 0b0_00000000_000000_00_10000000
        }

        [Flags]
        public enum MeasureCycleTimerFlags : uint
        {
            None = 0,
            /// <summary>
            /// The single set bit is bit 15.
            /// </summary>
            C_MCT_EN = 0b0_00000000_00000000_10_000000_00000000
        }

        [Flags]
        public enum USWaveMonitorFlags:uint
        {
            None = 0,
            /// <summary>
            /// Top bit of the 32-bit word (bit 31).
            /// </summary>
            C_USM_AM_VEXT_SEL = 0b10000000_00000000_00000000_00000000
        }

        [Flags]
        public enum TDCGrayCountFlags : uint
        {
            /// <summary>
            /// Bits 13 and 14; there is no None member, so an empty value prints as 0.
            /// </summary>
            TDC_OVF1_L = 0b0010_0000_00000000,
            TDC_OVF2_L = 0b0100_0000_00000000
        }

        /// <summary>
        /// Values combine by OR, e.g. EC_MM_ENA | Commit gives 4 + 64 = 68. Several names are
        /// aliases of the same bit.
        /// </summary>
        [Flags]
        public enum MeasureModeControlParams : UInt16 //Definition zum Bitmanipulation
        {
            EC_MRG_CLR = 32,
            EC_MCT_CLR = 16,
            EC_MCT_HALT = 8,
            EC_MM_ENA = 4,
            None = EC_MM_DIS,
            /// <summary>
            /// None refers to EC_MM_DIS, which is declared further down; enum members may reference
            /// later members, so both equal 0.
            /// </summary>
            C_MCYCLE_CTRL000 = EC_MM_ENA,
            MeasurementControlClear = EC_MCT_CLR,
            MainTriggerEnableOn = EC_MM_ENA,
            FrontendReceiverEnableOn = 1,
            FrontendPztEnableOn = 2,
            Commit = 64,
            EC_MM_DIS = 0
        }

        [Flags]
        public enum SimpleStatus
        {
            None = 0,
            Error = 1 << 0
        }

        [Flags]
        public enum SystemStatusFlags : byte
        {
            F_SS_FEP_ERR = 0b1000_0000,
            F_SS_MCT_HALT = 0b0010_0000,
            F_SS_MCYCLE_REQ = 0b0001_0000,
            F_SS_MIS_REQ = 0b0000_1000,
            F_SS_BLD_REQ = 0b0000_0100,
            F_SS_MAIN_STATE = 0b0000_0010,
            MeasureModeControlSet = F_SS_MAIN_STATE,
            MeasureModeControlMask = F_SS_MCT_HALT,
            F_SS_LSO_STATE = 0b0000_0001
        }

        [Flags]
        public enum USMFrontendStatusFlags : uint
        {
            /// <summary>
            /// Each literal has 26 digits. The RM_FU_ members occupy bits 25 down to 16, bits 15 to
            /// 12 are unused, and the RM_FE_ members occupy bits 11 down to 0.
            /// </summary>
            RM_FU_USM_AM = 0b1_0_0_0_0_0_0000_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_USM_TOF_SHIT = 0b0_1_0_0_0_0_0000_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_USM_TOF_MHIT = 0b0_0_1_0_0_0_0000_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_USM_PW = 0b0_0_0_1_0_0_0000_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_USM_TOF_DN = 0b0_0_0_0_1_0_0000_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_USM_TOF_UP = 0b0_0_0_0_0_1_0000_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_TM = 0b0_0_0_0_0_0_1000_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_VM = 0b0_0_0_0_0_0_0100_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_ZCC = 0b0_0_0_0_0_0_0010_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FU_HCC = 0b0_0_0_0_0_0_0001_0000_0_0_0_0_0_0_0_0_0_0_0_0,
            RM_FE_USM_TO_TOF_DN = 0b0_0_0_0_0_0_0000_0000_1_0_0_0_0_0_0_0_0_0_0_0,
            RM_FE_USM_TO_TOF_UP = 0b0_0_0_0_0_0_0000_0000_0_1_0_0_0_0_0_0_0_0_0_0,
            RM_FE_TDC_TO_TOF_DN = 0b0_0_0_0_0_0_0000_0000_0_0_1_0_0_0_0_0_0_0_0_0,
            RM_FE_TDC_TO_TOF_UP = 0b0_0_0_0_0_0_0000_0000_0_0_0_1_0_0_0_0_0_0_0_0,
            RM_FE_TDC_TO_PW_DN = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_1_0_0_0_0_0_0_0,
            RM_FE_TDC_TO_PW_UP = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_0_1_0_0_0_0_0_0,
            RM_FE_USM_HWE_DN = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_0_0_1_0_0_0_0_0,
            RM_FE_USM_HWE_UP = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_0_0_0_1_0_0_0_0,
            RM_FE_TM_SHORT = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_0_0_0_0_1_0_0_0,
            RM_FE_TM_OPEN = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_0_0_0_0_0_1_0_0,
            RM_FE_TDC_TO_TM = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_0_0_0_0_0_0_1_0,
            RM_FE_TDC_TO_HCC = 0b0_0_0_0_0_0_0000_0000_0_0_0_0_0_0_0_0_0_0_0_1,
        }

        #endregion

        #region 指令定义

        /// <summary>
        /// Each command code is shifted left by 10, so it fills the top 6 bits of the ushort and
        /// leaves bits 0–9 clear. For example, RC_RM_REQ is 20 &lt;&lt; 10 = 20480 (0x5000).
        /// </summary>
        public enum RemoteCommand : ushort
        {
            RC_RM_REQ = 20 << 10,
            RC_FRU_CLR = 44 << 10,
            RC_MM_CTRL = 12 << 10,
            RC_STASK_REQ = 24 << 10,
            RC_CTASK_REQ = 28 << 10,
            RC_FRU_RD = 36 << 10,
            RC_RAA_WR = 52 << 10,
            RC_RAA_RD = 56 << 10
        }
        public enum ServiceTaskRequestParams : ushort
        {
            /// <summary>
            /// 113 &lt;&lt; 3 = 904, which stays below 1024 and so fits inside the 10 bits a
            /// RemoteCommand leaves free.
            /// </summary>
            EC_EHSP_REQ = 113 << 3,
            Default = EC_EHSP_REQ,
        }
        public enum ResetManagementRequestParams : ushort
        {
            EC_DUMMY = 0,
            EC_SYS_RST = 85 << 3,
            /// <summary>
            /// The code is shifted by 3 and bit 2 is ORed in: (84 &lt;&lt; 3) | 4 = 676.
            /// EC_TCU_INIT follows the same pattern and gives 732.
            /// </summary>
            EC_SV_INIT = (84 << 3) | 4,
            EC_CR_INIT = 86 << 3,
            EC_FEP_INIT = 89 << 3,
            /// <summary>
            /// RC_RM_RESET and None are aliases of EC_SYS_RST (680) and EC_DUMMY (0).
            /// </summary>
            RC_RM_RESET = EC_SYS_RST,
            None = EC_DUMMY,
            EC_TCU_INIT = (91 << 3) | 4
        }
        public enum SpecialRegisterAddress : ushort
        {
            SHR_RCC = 222,    //Reduced Clock Control ,0b0000_0000_1101_1110
            SHR_DEBUG = 223,  //Debug
            SR_TDC_HM_FINE1 = 230,  //HM_FINE1
            SR_TDC_HM_FINE2 = 231,  //HM_FINE2
            SR_TDC_HM_GRAY = 232, //TDC_HM_GRAY
            SR_DCO_SAR = 233, //SC DCO Fine Time Measurement
            TDC_HM_FINE1 = SR_TDC_HM_FINE1,
            TDC_HM_FINE2 = SR_TDC_HM_FINE2,
            TDC_HM_GRAY1 = SR_TDC_HM_GRAY,
            DCO_TRIM = SR_DCO_SAR,
            /// <summary>
            /// Device_ID refers to SR_DEVICE_ID, which is declared after it, so it resolves to 255.
            /// </summary>
            Device_ID = SR_DEVICE_ID,
            SR_DEVICE_ID = 255
        }
        #endregion
    }

    /// <summary>
    /// Builds one CSV row per call to Row from the Ufc2 frontend buffer; the base CsvLogger
    /// receives the formatted rows.
    /// </summary>
    public class MeasurementLogger : At2Tools.Data.CsvLogger
    {

        /// <summary>
        /// Defaults: only the TOF and ERR groups are logged until the caller changes these
        /// switches.
        /// </summary>
        private bool _AM = false;
        private bool _TOF = true;
        private bool _PW = false;
        private bool _ZCL = false;
        private bool _HSCCF = false;
        private bool _VCCVDD = false;
        private bool _TM = false;
        private bool _ERR = true;
        private bool _TOF_ALL = false;



        public MeasurementLogger(Ufc2 device, int flushTime = 10000, string delimiter = ";", string textQualifier = "", string newline = "\n") : base(flushTime, delimiter, textQualifier, newline)
        {
            // device is assigned before GenUuid runs, so the generated id can include the device
            // serial.
            this.device = device;
            Name = "Ufc2";
            uuid = GenUuid();
            // Logs go to a folder under the user's Personal (Documents) folder.
            FolderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Ufc2 Demo Software");
        }

        private Ufc2 device;

        /// <summary>
        /// Each switch enables one column group in Row; when a switch is off, that group still
        /// writes the same number of empty cells. Setters go through the base SetProperty.
        /// </summary>
        public bool AM
        {
            get { return _AM; }
            set { SetProperty(ref _AM, value); }
        }
        public bool TOF
        {
            get { return _TOF; }
            set { SetProperty(ref _TOF, value); }
        }
        public bool PW
        {
            get { return _PW; }
            set { SetProperty(ref _PW, value); }
        }
        public bool ZCL
        {
            get { return _ZCL; }
            set { SetProperty(ref _ZCL, value); }
        }
        public bool HSCCF
        {
            get { return _HSCCF; }
            set { SetProperty(ref _HSCCF, value); }
        }
        public bool VCCVDD
        {
            get { return _VCCVDD; }
            set { SetProperty(ref _VCCVDD, value); }
        }
        public bool TM
        {
            get { return _TM; }
            set { SetProperty(ref _TM, value); }
        }
        public bool ERR
        {
            get { return _ERR; }
            set { SetProperty(ref _ERR, value); }
        }
        /// <summary>
        /// Gates the per-entry FrontendDataBuffer.Data columns, which are only filled when TOF is
        /// also on.
        /// </summary>
        public bool TOF_ALL
        {
            get { return _TOF_ALL; }
            set { SetProperty(ref _TOF_ALL, value); }
        }



        /// <summary>
        /// The id is the device serial and the current tick count joined by "_". If there is no
        /// device, or reading Serial throws, the base id is used instead.
        /// </summary>
        protected override string GenUuid()
        {
            if (device != null)
            {
                try
                {
                    return device.Serial + "_" + DateTime.Now.Ticks;
                }
                catch
                {
                    return base.GenUuid();
                }
            }
            else
            {
                return base.GenUuid();
            }
        }
        protected override string GenHead()
        {
            StringBuilder sBuilder = new StringBuilder();
            // Program name and version come from the entry assembly's title attribute and assembly
            // version.
            string sbName = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttribute<System.Reflection.AssemblyTitleAttribute>().Title;
            string sbVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            var currentDate = DateTime.Now;
            // The format 'fzzz' writes tenths of a second followed by the UTC offset, such as
            // +01:00.
            sBuilder.Append("# DATE=" + currentDate.ToString("yyyy-MM-ddTHH:mm:ss.fzzz") + newline);
            sBuilder.Append("# SOFTWARE=" + sbName + newline);
            sBuilder.Append("# SOFTWARE_VERSION=" + sbVersion + newline);

            var row = new List<string>();

            row.Add("Timestamp [Unix]");
            row.Add("Datetime [ISO8601]");
            row.Add(" Error Flags (Frontend)");
            row.Add(" Update Flags (Frontend)");
            row.Add(" TOF Up Multi Hit Avg [ns]");
            row.Add(" TOF Down Multi Hit Avg [ns]");
            row.Add(" Diff TOF Multi Hit Avg [ns]");
            row.Add(" Sum TOF Multi Hit Avg [ns]");
            row.Add(" AM1 Up [mV]");
            row.Add(" AM1 Down [mV]");
            row.Add(" AM2 Up [mV]");
            row.Add(" AM2 Down [mV]");
            row.Add(" AM3 Up [mV]");
            row.Add(" AM3 Down [mV]");
            row.Add(" ZCL [mV]");
            row.Add(" PWR 1 Up");
            row.Add(" PWR 1 Down");
            row.Add(" PWR 2 Up");
            row.Add(" PWR 2 Down");
            row.Add(" HS Clock Calibration factor");
            row.Add(" VCC [V]");
            row.Add(" VDD [V]");
            row.Add(" TM Port 1 [C]");
            row.Add(" TM Port 2 [C]");
            row.Add(" TM1 GAIN");
            row.Add(" TM1 RDSON");
            row.Add(" TM1 REF");
            row.Add(" TM1 PT1");
            row.Add(" TM1 PT2");
            row.Add(" TM2 GAIN");
            row.Add(" TM2 RDSON");
            row.Add(" TM2 REF");
            row.Add(" TM2 PT1");
            row.Add(" TM2 PT2");

            // One extra column per Data entry, named after its DisplayName. Row emits exactly one
            // cell per entry, so the Data count must stay the same between writing the header and
            // writing rows for the columns to line up.
            foreach (var value in device.FrontendDataBuffer.Data)
            {
                row.Add(value.DisplayName + " [ns]");
            }

            Format(row.ToArray(), sBuilder);

            return sBuilder.ToString();
        }
        public override string[] Row()
        {
            List<string> row = new List<string>();
            System.DateTime currentDate = DateTime.Now;

            // Unix milliseconds divided by 1000 gives seconds with a fractional part; for example,
            // 1500 ms becomes 1.5. DateTime.Now is local, so the offset comes from the local time
            // zone.
            row.Add((new DateTimeOffset(currentDate).ToUnixTimeMilliseconds() / 1000d).ToString("G", Locale));
            row.Add(currentDate.ToString("yyyy-MM-ddTHH:mm:ss.fzzz ", Locale));

            if (this.ERR == true)
            {
                // Written as hex without leading zeros; for example, an error word of 0x0A04 gives
                // "A04". The status is narrowed to a byte before formatting.
                row.Add(((UInt16)device.FrontendDataBuffer.FR_FEP_ERROR).ToString("X"));
                row.Add(((byte)device.FrontendDataBuffer.FR_FEP_STATUS).ToString("X"));
            }
            else
            {
                row.Add("");
                row.Add("");
            }

            if (this.TOF == true)
            {
                row.Add(device.FrontendDataBuffer.RM_TOF_MULTIHIT_UP_Calculated.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_TOF_MULTIHIT_DN_Calculated.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_TOF_MULTIHIT_DIFF_Calculated.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_TOF_MULTIHIT_SUM_Calculated.ToString(Locale));
            }
            else
            {
                row.Add("");
                row.Add("");
                row.Add("");
                row.Add("");
            }

            // Each AM entry produces one cell whether or not AM is on, so the cell count depends
            // only on how far the loop gets. If no entry has Number 6, every entry is written.
            foreach (var value in device.FrontendDataBuffer.AMPCalculated)
            {
                if (this.AM == true)
                {
                    row.Add(value.ValueString(Locale));
                }
                else
                {
                    row.Add("");
                }

                //Add a break to the loop as the last values are not used by the user
                if (value.Number == 0x6)
                {
                    break;
                }
            }

            if (this.ZCL == true)
            {
                row.Add(device.FrontendDataBuffer.RM_ZC_LVL.ToString(Locale));
            }
            else
            {
                row.Add("");
            }

            if (this.PW == true)
            {
                row.Add(device.FrontendDataBuffer.RM_PW1_FHL_UP.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_PW1_DN_FHL.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_PW2_FHL_UP.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_PW2_DN_FHL.ToString(Locale));
            }
            else
            {
                row.Add("");
                row.Add("");
                row.Add("");
                row.Add("");
            }

            if (this.HSCCF == true)
            {
                row.Add(device.HSCCalibrationFactor.ToString(Locale));
            }
            else
            {
                row.Add("");
            }

            if (this.VCCVDD == true)
            {
                row.Add(device.FrontendDataBuffer.RM_VCC.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_VDD.ToString(Locale));
            }
            else
            {
                row.Add("");
                row.Add("");
            }

            // Temperature gains are written only when TM is on and C_TM_RATE_Value is exactly
            // "Enabled"; the string comparison is case-sensitive. The non-short-circuit &
            // evaluates both sides.
            if ((this.TM & (device.C_TM_RATE_Value == "Enabled")) == true)
            {
                row.Add(device.FrontendDataBuffer.RM_TM1_GAIN.ToString(Locale));
                row.Add(device.FrontendDataBuffer.RM_TM2_GAIN.ToString(Locale));
            }
            else
            {
                row.Add("");
                row.Add("");
            }

            // One cell per temperature raw-data entry, using the same TM condition as the gains
            // above.
            foreach (var value in device.FrontendDataBuffer.TempRawData)
            {
                if ((this.TM & (device.C_TM_RATE_Value == "Enabled")) == true)
                {
                    row.Add(value.ValueString(Locale));
                }
                else
                {
                    row.Add("");
                }
            }

            // Writes one cell per Data entry to match the names added in GenHead, with empty cells
            // unless both TOF and TOF_ALL are on.
            foreach (var value in device.FrontendDataBuffer.Data)
            {
                if ((this.TOF && this.TOF_ALL) == true)
                {
                    row.Add(value.ValueString(Locale));
                }
                else
                {
                    row.Add("");
                }
            }

            // The base logger formats this array with the configured delimiter and text qualifier.
            return row.ToArray();
        }
    }
}
