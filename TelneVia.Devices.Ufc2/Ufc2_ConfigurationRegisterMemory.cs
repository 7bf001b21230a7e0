/*
 * Presents the chip's configuration register block as bindable properties backed by a shared
 * MemoryDataBuffer. The constructor first builds UiData. It then subscribes to the buffer's
 * PropertyChanged event and runs that handler once by hand, and finally clears IsDirty so a new
 * instance starts clean. Read copies bytes received for the block into the buffer at the
 * configuration address, and GenData takes length bytes back out from that same address. Commit
 * clears IsDirty and then hands over to the base Memory commit.
 */
using TelneVia.Usb;
using TelneVia.Usb.PicoProg;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        // Configuration Register
        public partial class ConfigurationRegisterMemory : Memory
        {
            /// <summary>
            /// Initialised to 0xC (decimal 12) instead of the uint default of 0, so C_PMU_BG_TRIM
            /// returns 12 until something assigns it.
            /// </summary>
            private UInt32 _C_PMU_BG_TRIM = 0xC;
            /// <summary>
            /// Likewise starts at 0x2 rather than 0, which is what C_PMU_BIAS_TRIM reports before
            /// any assignment.
            /// </summary>
            private UInt32 _C_PMU_BIAS_TRIM = 0x2;

            /// <summary>
            /// Starts as an empty list; the constructor calls GenUiData first, before the buffer
            /// subscription exists, so nothing from the buffer reaches the handler while this is
            /// being built.
            /// </summary>
            public List<UiMemoryDWord> UiData { get; set; } = new List<UiMemoryDWord>();
            /// <summary>
            /// Every property below has one shape: the getter returns a private backing field and
            /// the setter passes that field by ref to SetProperty. Enum-typed properties carry a
            /// register-group prefix (TaskSequenceControl_, MeasureRateGenerator_, AnalogControl2_
            /// and so on), while uint and flag-typed properties use the bare field name, so
            /// bindings or reflection must use these exact spellings.
            /// </summary>
            public C_USM_DIR_MODE TaskSequenceControl_C_USM_DIR_MODE { get => _TaskSequenceControl_C_USM_DIR_MODE; set => SetProperty(ref _TaskSequenceControl_C_USM_DIR_MODE, value); }
            public C_USM_EDGE_MODE TaskSequenceControl_C_USM_EDGE_MODE { get => _TaskSequenceControl_C_USM_EDGE_MODE; set => SetProperty(ref _TaskSequenceControl_C_USM_EDGE_MODE, value); }
            public C_LDO_STUP_TSEL TaskSequenceControl_C_LDO_STUP_TSEL { get => _TaskSequenceControl_C_LDO_STUP_TSEL; set => SetProperty(ref _TaskSequenceControl_C_LDO_STUP_TSEL, value); }
            public C_TM_SQC_MODE TaskSequenceControl_C_TM_SQC_MODE { get => _TaskSequenceControl_C_TM_SQC_MODE; set => SetProperty(ref _TaskSequenceControl_C_TM_SQC_MODE, value); }
            /// <summary>
            /// Plain uint properties accept any 32-bit value here; this class does no range check
            /// against the width of the register field.
            /// </summary>
            public uint C_MCYCLE_TIME { get => _C_MCYCLE_TIME; set => SetProperty(ref _C_MCYCLE_TIME, value); }
            public C_MCYCLE_TAIL_SEL MeasureCycleTimer_C_MCYCLE_TAIL_SEL { get => _MeasureCycleTimer_C_MCYCLE_TAIL_SEL; set => SetProperty(ref _MeasureCycleTimer_C_MCYCLE_TAIL_SEL, value); }
            /// <summary>
            /// CR_ properties hold a whole flag-typed value for one control register, and the
            /// setter replaces it as a single value rather than bit by bit.
            /// </summary>
            public MeasureCycleTimerFlags CR_MCT { get => _CR_MCT; set => SetProperty(ref _CR_MCT, value); }
            public C_USM_RATE MeasureRateGenerator_C_USM_RATE { get => _MeasureRateGenerator_C_USM_RATE; set => SetProperty(ref _MeasureRateGenerator_C_USM_RATE, value); }
            public C_ZCC_RATE MeasureRateGenerator_C_ZCC_RATE { get => _MeasureRateGenerator_C_ZCC_RATE; set => SetProperty(ref _MeasureRateGenerator_C_ZCC_RATE, value); }
            public C_VCCM_RATE MeasureRateGenerator_C_VCCM_RATE { get => _MeasureRateGenerator_C_VCCM_RATE; set => SetProperty(ref _MeasureRateGenerator_C_VCCM_RATE, value); }
            public C_HCC_RATE MeasureRateGenerator_C_HCC_RATE { get => _MeasureRateGenerator_C_HCC_RATE; set => SetProperty(ref _MeasureRateGenerator_C_HCC_RATE, value); }
            public C_FBC_RATE MeasureRateGenerator_C_FBC_RATE { get => _MeasureRateGenerator_C_FBC_RATE; set => SetProperty(ref _MeasureRateGenerator_C_FBC_RATE, value); }
            public uint C_TM_RATE { get => _C_TM_RATE; set => SetProperty(ref _C_TM_RATE, value); }
            public C_FEP_4M_CLK_DIV FrontendControl_C_FEP_4M_CLK_DIV { get => _FrontendControl_C_FEP_4M_CLK_DIV; set => SetProperty(ref _FrontendControl_C_FEP_4M_CLK_DIV, value); }
            public FrontEndControlFlags CR_FEP_MCTRL { get => _CR_FEP_MCTRL; set => SetProperty(ref _CR_FEP_MCTRL, value); }
            public uint C_FEP_STUP_TSEL { get => _C_FEP_STUP_TSEL; set => SetProperty(ref _C_FEP_STUP_TSEL, value); }
            public uint C_USM_TMO_SEL { get => _C_USM_TMO_SEL; set => SetProperty(ref _C_USM_TMO_SEL, value); }
            public C_TM_CYCLE_SEL FrontendControl_C_TM_CYCLE_SEL { get => _FrontendControl_C_TM_CYCLE_SEL; set => SetProperty(ref _FrontendControl_C_TM_CYCLE_SEL, value); }
            public C_HF_CLB_SEL FrontendControl_C_HF_CLB_SEL { get => _FrontendControl_C_HF_CLB_SEL; set => SetProperty(ref _FrontendControl_C_HF_CLB_SEL, value); }
            public uint C_HF_TRIM { get => _C_HF_TRIM; set => SetProperty(ref _C_HF_TRIM, value); }
            public uint C_TDC_SEL_QHA1 { get => _C_TDC_SEL_QHA1; set => SetProperty(ref _C_TDC_SEL_QHA1, value); }
            public uint C_TDC_SEL_QHA2 { get => _C_TDC_SEL_QHA2; set => SetProperty(ref _C_TDC_SEL_QHA2, value); }
            public TDCTrimmingFlags CR_FEP_TDC_TRIM { get => _CR_FEP_TDC_TRIM; set => SetProperty(ref _CR_FEP_TDC_TRIM, value); }
            public C_PHS_CELLS TDCTrimming_C_PHS_CELLS { get => _TDCTrimming_C_PHS_CELLS; set => SetProperty(ref _TDCTrimming_C_PHS_CELLS, value); }
            public uint C_TDC_HR_ADJUST { get => _C_TDC_HR_ADJUST; set => SetProperty(ref _C_TDC_HR_ADJUST, value); }
            public uint C_USM_MASK_WIN { get => _C_USM_MASK_WIN; set => SetProperty(ref _C_USM_MASK_WIN, value); }
            public C_USM_MHIT_BATCH UltrasonicProcessing_C_USM_MHIT_BATCH { get => _UltrasonicProcessing_C_USM_MHIT_BATCH; set => SetProperty(ref _UltrasonicProcessing_C_USM_MHIT_BATCH, value); }
            public UltrasonicProcessingFlags CR_USM_PROC { get => _CR_USM_PROC; set => SetProperty(ref _CR_USM_PROC, value); }
            public C_USM_PWD_MODE UltrasonicProcessing_C_USM_PWD_MODE { get => _UltrasonicProcessing_C_USM_PWD_MODE; set => SetProperty(ref _UltrasonicProcessing_C_USM_PWD_MODE, value); }
            public uint C_ZCD_LVL { get => _C_ZCD_LVL; set => SetProperty(ref _C_ZCD_LVL, value); }
            public FBGMainControlFlags CR_USM_FBG_MCTRL { get => _CR_USM_FBG_MCTRL; set => SetProperty(ref _CR_USM_FBG_MCTRL, value); }
            public uint C_FBG_LR_CLK_DIV { get => _C_FBG_LR_CLK_DIV; set => SetProperty(ref _C_FBG_LR_CLK_DIV, value); }
            public uint C_FBG_FBNUM { get => _C_FBG_FBNUM; set => SetProperty(ref _C_FBG_FBNUM, value); }
            public uint C_FBG_FBSP { get => _C_FBG_FBSP; set => SetProperty(ref _C_FBG_FBSP, value); }
            public C_FSPLITWID FBGMainControl_C_FSPLITWID { get => _FBGMainControl_C_FSPLITWID; set => SetProperty(ref _FBGMainControl_C_FSPLITWID, value); }
            public uint C_FBG_HR_CLK_DIV { get => _C_FBG_HR_CLK_DIV; set => SetProperty(ref _C_FBG_HR_CLK_DIV, value); }
            public uint C_FBG_HR_CALIB { get => _C_FBG_HR_CALIB; set => SetProperty(ref _C_FBG_HR_CALIB, value); }
            public C_FBG_HR_CLB_SEL FBGHighResolutionControl_C_FBG_HR_CLB_SEL { get => _FBGHighResolutionControl_C_FBG_HR_CLB_SEL; set => SetProperty(ref _FBGHighResolutionControl_C_FBG_HR_CLB_SEL, value); }
            public uint C_FBG_HR_TRIM { get => _C_FBG_HR_TRIM; set => SetProperty(ref _C_FBG_HR_TRIM, value); }
            public FBGHighResolutionControlFlags CR_USM_FBG_HRC { get => _CR_USM_FBG_HRC; set => SetProperty(ref _CR_USM_FBG_HRC, value); }
            public uint C_HS_OSC_TRIM { get => _C_HS_OSC_TRIM; set => SetProperty(ref _C_HS_OSC_TRIM, value); }
            public uint C_PMU_BG_TRIM { get => _C_PMU_BG_TRIM; set => SetProperty(ref _C_PMU_BG_TRIM, value); }
            public uint C_PMU_BIAS_TRIM { get => _C_PMU_BIAS_TRIM; set => SetProperty(ref _C_PMU_BIAS_TRIM, value); }
            public C_PMU_LDO_SEL AnalogControl_C_PMU_LDO_SEL { get => _AnalogControl_C_PMU_LDO_SEL; set => SetProperty(ref _AnalogControl_C_PMU_LDO_SEL, value); }
            public C_ZCD_IBSEL AnalogControl_C_ZCD_IBSEL { get => _AnalogControl_C_ZCD_IBSEL; set => SetProperty(ref _AnalogControl_C_ZCD_IBSEL, value); }
            public AnalogControlFlags CR_USM_ANA_CTRL1 { get => _CR_USM_ANA_CTRL1; set => SetProperty(ref _CR_USM_ANA_CTRL1, value); }
            public C_PGA_ST2_GAIN AnalogControl2_C_PGA_ST2_GAIN { get => _AnalogControl2_C_PGA_ST2_GAIN; set => SetProperty(ref _AnalogControl2_C_PGA_ST2_GAIN, value); }
            public AnalogControl2Flags CR_USM_ANA_CTRL2 { get => _CR_USM_ANA_CTRL2; set => SetProperty(ref _CR_USM_ANA_CTRL2, value); }
            public uint C_PGA_ST1_GAIN { get => _C_PGA_ST1_GAIN; set => SetProperty(ref _C_PGA_ST1_GAIN, value); }
            public C_PGA_ISEL AnalogControl2_C_PGA_ISEL { get => _AnalogControl2_C_PGA_ISEL; set => SetProperty(ref _AnalogControl2_C_PGA_ISEL, value); }
            public C_R_COMPSEL AnalogControl2_C_R_COMPSEL { get => _AnalogControl2_C_R_COMPSEL; set => SetProperty(ref _AnalogControl2_C_R_COMPSEL, value); }
            public C_C_COMPSEL AnalogControl2_C_C_COMPSEL { get => _AnalogControl2_C_C_COMPSEL; set => SetProperty(ref _AnalogControl2_C_C_COMPSEL, value); }
            public uint C_RMSET_RX { get => _C_RMSET_RX; set => SetProperty(ref _C_RMSET_RX, value); }
            public uint C_RMSET_TX { get => _C_RMSET_TX; set => SetProperty(ref _C_RMSET_TX, value); }
            public uint C_US_VR_INIT { get => _C_US_VR_INIT; set => SetProperty(ref _C_US_VR_INIT, value); }
            public uint C_PGA_INIT { get => _C_PGA_INIT; set => SetProperty(ref _C_PGA_INIT, value); }
            public uint C_COMP_INIT { get => _C_COMP_INIT; set => SetProperty(ref _C_COMP_INIT, value); }
            public uint C_ADC_VR_INIT { get => _C_ADC_VR_INIT; set => SetProperty(ref _C_ADC_VR_INIT, value); }
            public uint C_ADC_INIT { get => _C_ADC_INIT; set => SetProperty(ref _C_ADC_INIT, value); }
            public C_USM_INIT_MODE USReceiverInitialization_C_USM_INIT_MODE { get => _USReceiverInitialization_C_USM_INIT_MODE; set => SetProperty(ref _USReceiverInitialization_C_USM_INIT_MODE, value); }
            public C_DCO_INIT USReceiverInitialization_C_DCO_INIT { get => _USReceiverInitialization_C_DCO_INIT; set => SetProperty(ref _USReceiverInitialization_C_DCO_INIT, value); }
            public uint C_TOF_HIT_NO { get => _C_TOF_HIT_NO; set => SetProperty(ref _C_TOF_HIT_NO, value); }
            public UltrasonicHitControlFlags CR_USM_HIT_CTRL { get => _CR_USM_HIT_CTRL; set => SetProperty(ref _CR_USM_HIT_CTRL, value); }
            public uint C_TOF_MULTIHIT_START { get => _C_TOF_MULTIHIT_START; set => SetProperty(ref _C_TOF_MULTIHIT_START, value); }
            public uint C_TOF_MULTIHIT_NO { get => _C_TOF_MULTIHIT_NO; set => SetProperty(ref _C_TOF_MULTIHIT_NO, value); }
            public uint C_USM_FHL_UP { get => _C_USM_FHL_UP; set => SetProperty(ref _C_USM_FHL_UP, value); }
            public uint C_USM_FHL_DN { get => _C_USM_FHL_DN; set => SetProperty(ref _C_USM_FHL_DN, value); }
            public uint C_USM_AM_PD_1 { get => _C_USM_AM_PD_1; set => SetProperty(ref _C_USM_AM_PD_1, value); }
            public uint C_USM_AM_PD_2 { get => _C_USM_AM_PD_2; set => SetProperty(ref _C_USM_AM_PD_2, value); }
            public uint C_USM_AM_PD_3 { get => _C_USM_AM_PD_3; set => SetProperty(ref _C_USM_AM_PD_3, value); }
            public USWaveMonitorFlags CR_USM_WVM { get => _CR_USM_WVM; set => SetProperty(ref _CR_USM_WVM, value); }
            public uint C_USM_MASK_HR_WIN_UP { get => _C_USM_MASK_HR_WIN_UP; set => SetProperty(ref _C_USM_MASK_HR_WIN_UP, value); }
            public uint C_USM_MASK_HR_WIN_DN { get => _C_USM_MASK_HR_WIN_DN; set => SetProperty(ref _C_USM_MASK_HR_WIN_DN, value); }
            /// <summary>
            /// The setter is internal, so outside code can observe the flag but only this assembly
            /// can change it; in this class it is cleared in the constructor and in Commit.
            /// </summary>
            public bool IsDirty { get => _dirty; internal set => SetProperty(ref _dirty, value); }

            /// <summary>
            /// Passes the Configuration address, cast to ushort, and 76 to the base Memory
            /// constructor. Read and GenData use the same enum value, so all three must agree on
            /// where the block starts.
            /// </summary>
            public ConfigurationRegisterMemory(Ufc2 device, MemoryDataBuffer buffer) : base(device, buffer, (ushort)ConfigurationRegisterAddress.Configuration, 76)
            {
                // Runs before the subscription below, so UiData exists before any buffer event can
                // reach the handler.
                GenUiData();
                // Subscribing alone only reacts to changes the buffer raises later, which is why
                // the handler is also called directly on the next line.
                buffer.PropertyChanged += Buffer_PropertyChanged;
                // A null property name in PropertyChangedEventArgs is the standard signal that
                // every property changed, so calling the handler with it runs its full refresh
                // path once at construction.
                Buffer_PropertyChanged(this, new PropertyChangedEventArgs(null));
                // Cleared last, after the initial refresh, so whatever that refresh did to the
                // flag, a freshly built instance reports no pending changes.
                IsDirty = false;
            }

            /// <summary>
            /// Takes the raw bytes for this block and stores them in the shared buffer; it assigns
            /// no property values itself.
            /// </summary>
            internal override void Read(byte[] data)
            {
                // The block's bytes start at the Configuration address. If the buffer raises
                // PropertyChanged for this write, the constructor's subscription routes it to
                // Buffer_PropertyChanged.
                buffer.SetBytes(data, ConfigurationRegisterAddress.Configuration);
            }

            /// <summary>
            /// Produces the bytes for this block from the shared buffer, not from the backing
            /// fields.
            /// </summary>
            internal override byte[] GenData()
            {
                // Reads length bytes starting at the same address Read writes to, so Read and
                // GenData address the same span of the buffer.
                return buffer.GetBytes(ConfigurationRegisterAddress.Configuration, length);
            }

            /// <summary>
            /// Clears the dirty flag for this block, then defers to the base Memory commit.
            /// </summary>
            public override void Commit()
            {
                // Cleared before base.Commit runs, so IsDirty already reads false while the base
                // commit executes, and it stays false if that call throws.
                IsDirty = false;
                base.Commit();
            }
        }
    }
}
