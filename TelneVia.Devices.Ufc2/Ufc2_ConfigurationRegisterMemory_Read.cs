/*
 * Refreshes the configuration register view of a Ufc2 chip whenever its memory data buffer reports
 * a change. Buffer_PropertyChanged keeps only ranged change notices that reach the register span
 * and marks the memory dirty. For each register whose address lies in the changed range, it reads
 * that register's 32-bit word back out of the buffer. The word becomes a flags enum with unused
 * bits cleared and is also sliced into multi-bit fields by bit position, each stored in its own
 * property. A disableUpdateBuffer flag shared with the rest of the class is held true for the
 * whole decode.
 */
namespace TelneVia.Devices.Ufc2;

using System.ComponentModel;

using TelneVia.Usb;
using TelneVia.Usb.PicoProg;

public partial class Ufc2 : Chip {
	public partial class ConfigurationRegisterMemory : Memory {
		/// <summary>
		/// Runs after the buffer changes. The buffer, not the event, is the source of every value,
		/// so the event args only decide which registers get decoded.
		/// </summary>
		protected override void Buffer_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Plain PropertyChangedEventArgs carry no address range, so notices that are not
			// ranged are dropped without marking anything dirty.
			if ((e is not MemoryDataBuffer.RangedPropertyChangedEventArgs re))
				return;
			
			// A change that re.Contains does not place within addresses 0xA0 to 0xB2 leaves the
			// dirty state and all properties untouched.
			if (!re.Contains(0xA0, 0xB2))
				return;

			// Dirty is raised before any register is decoded, even if none of the individual
			// address checks below match.
			IsDirty = true;
			// Held true from here until the last assignment, so any code that reads
			// disableUpdateBuffer while these properties are set sees true. Only the final line of
			// this method clears it.
			disableUpdateBuffer = true;

			// Each register is handled only when its own address is in the changed range, so a
			// write touching one register decodes just that register. GetBytes takes four bytes
			// per register, and ClearUnusedFlags drops bits the flags enum has no member for.
			if (re.Contains(ConfigurationRegisterAddress.CR_FRU_IFH))
				CR_FRU_IFH						= buffer.GetBytes(ConfigurationRegisterAddress.CR_FRU_IFH, 4).ToEnum<InterruptHandlingFlags>()				.ClearUnusedFlags();
			if (re.Contains(ConfigurationRegisterAddress.CR_FRU_EFH))
				CR_FRU_IFH						= buffer.GetBytes(ConfigurationRegisterAddress.CR_FRU_IFH, 4).ToEnum<InterruptHandlingFlags>()				.ClearUnusedFlags();
			if (re.Contains(ConfigurationRegisterAddress.CR_FRU_EFH))
				CR_FRU_EFH						= buffer.GetBytes(ConfigurationRegisterAddress.CR_FRU_EFH, 4).ToEnum<ErrorHandlingFlags>()					.ClearUnusedFlags();
			// The flags value and the field properties come from the same register: the flags from
			// four bytes, the fields from the word given by buffer.Get. Both therefore describe
			// the buffer contents at the time of the call.
			if (re.Contains(ConfigurationRegisterAddress.CR_GP_CTRL)) {
				CR_GP_CTRL						= buffer.GetBytes(ConfigurationRegisterAddress.CR_GP_CTRL, 4).ToEnum<GeneralPurposeControlFlags>()			.ClearUnusedFlags();
				var u32_0xA2 = buffer.Get(ConfigurationRegisterAddress.CR_GP_CTRL);
				// GetBitRange takes the high bit first, then the low bit, both included. For a
				// word of 0x38, bits 2..0 give 0 and bits 5..3 give 7, so GPIO0 mode is cast from
				// 0 and GPIO1 mode from 7.
				GeneralPurposeControl_C_GPIO0_MODE						= (C_GPIO0_MODE)u32_0xA2.GetBitRange( 2, 0);
				GeneralPurposeControl_C_GPIO1_MODE						= (C_GPIO1_MODE)u32_0xA2.GetBitRange( 5, 3);
				GeneralPurposeControl_C_GPIO2_MODE						= (C_GPIO2_MODE)u32_0xA2.GetBitRange( 8, 6);
				GeneralPurposeControl_C_GPIO3_MODE						= (C_GPIO3_MODE)u32_0xA2.GetBitRange( 11, 9);
				// C_PRB_SEL is kept as the raw 4-bit number from bits 15..12, range 0 to 15,
				// without an enum cast.
				C_PRB_SEL						= u32_0xA2.GetBitRange( 15, 12);
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_PM)) {
				CR_PM							= buffer.GetBytes(ConfigurationRegisterAddress.CR_PM, 4).ToEnum<PowerManagementFlags>()				.ClearUnusedFlags();
				var u32_0xA3 = buffer.Get(ConfigurationRegisterAddress.CR_PM);
				PowerManagement_C_LDO_RF_RATE						= (C_LDO_RF_RATE)u32_0xA3.GetBitRange( 2, 0);
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_TSC)) {
				CR_TSC							= buffer.GetBytes(ConfigurationRegisterAddress.CR_TSC, 4).ToEnum<TaskSequenceControlFlags>()			.ClearUnusedFlags();
				var u32_0xA4 = buffer.Get(ConfigurationRegisterAddress.CR_TSC);
				TaskSequenceControl_C_USM_PAUSE_TSEL						= (C_USM_PAUSE_TSEL)u32_0xA4.GetBitRange( 2, 0);
				// Bit 3 and bit 10 of this word fall between the ranges read here, so they reach
				// the class only through the CR_TSC flags value, if at all.
				TaskSequenceControl_C_USM_DIR_MODE						= (C_USM_DIR_MODE)u32_0xA4.GetBitRange( 5, 4);
				TaskSequenceControl_C_USM_EDGE_MODE						= (C_USM_EDGE_MODE)u32_0xA4.GetBitRange( 7, 6);
				TaskSequenceControl_C_LDO_STUP_TSEL						= (C_LDO_STUP_TSEL)u32_0xA4.GetBitRange( 9, 8);
				TaskSequenceControl_C_TM_SQC_MODE						= (C_TM_SQC_MODE)u32_0xA4.GetBitRange( 12, 11);
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_MCT)) {
				CR_MCT							= buffer.GetBytes(ConfigurationRegisterAddress.CR_MCT, 4).ToEnum<MeasureCycleTimerFlags>()			.ClearUnusedFlags();
				var u32_0xA5 = buffer.Get(ConfigurationRegisterAddress.CR_MCT);
				// The cycle time is a 12-bit raw count from bits 11..0, so it ranges 0 to 4095.
				C_MCYCLE_TIME						= u32_0xA5.GetBitRange( 11, 0);
				MeasureCycleTimer_C_MCYCLE_TAIL_SEL						= (C_MCYCLE_TAIL_SEL)u32_0xA5.GetBitRange( 14, 12);
			}
			// This register is decoded into fields only; no flags property is assigned from it in
			// this method.
			if (re.Contains(ConfigurationRegisterAddress.CR_MRG)) {
				var u32_0xA6 = buffer.Get(ConfigurationRegisterAddress.CR_MRG);
				MeasureRateGenerator_C_USM_RATE						= (C_USM_RATE)u32_0xA6.GetBitRange( 2, 0);
				MeasureRateGenerator_C_ZCC_RATE						= (C_ZCC_RATE)u32_0xA6.GetBitRange( 5, 3);
				MeasureRateGenerator_C_VCCM_RATE						= (C_VCCM_RATE)u32_0xA6.GetBitRange( 8, 6);
				MeasureRateGenerator_C_HCC_RATE						= (C_HCC_RATE)u32_0xA6.GetBitRange( 11, 9);
				MeasureRateGenerator_C_FBC_RATE						= (C_FBC_RATE)u32_0xA6.GetBitRange( 14, 12);
				// Bits 25..16 give a 10-bit value, 0 to 1023. Bit 15 and the bits above 25 are not
				// read here.
				C_TM_RATE						= u32_0xA6.GetBitRange( 25, 16);
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_FEP_MCTRL)) {
				CR_FEP_MCTRL					= buffer.GetBytes(ConfigurationRegisterAddress.CR_FEP_MCTRL, 4).ToEnum<FrontEndControlFlags>()				.ClearUnusedFlags();
				var u32_0xA7 = buffer.Get(ConfigurationRegisterAddress.CR_FEP_MCTRL);
				FrontendControl_C_FEP_4M_CLK_DIV						= (C_FEP_4M_CLK_DIV)u32_0xA7.GetBitRange( 2, 0);
				C_FEP_STUP_TSEL						= u32_0xA7.GetBitRange( 7, 4);
				C_USM_TMO_SEL						= u32_0xA7.GetBitRange( 11, 8);
				FrontendControl_C_TM_CYCLE_SEL						= (C_TM_CYCLE_SEL)u32_0xA7.GetBitRange( 15, 14);
				FrontendControl_C_HF_CLB_SEL						= (C_HF_CLB_SEL)u32_0xA7.GetBitRange( 18, 17);
				// Bits 29..20 give the 10-bit trim, 0 to 1023.
				C_HF_TRIM						= u32_0xA7.GetBitRange( 29, 20);
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_FEP_TDC_TRIM)) {
				var u32_0xA9 = buffer.Get(ConfigurationRegisterAddress.CR_FEP_TDC_TRIM);
				C_TDC_SEL_QHA1						= u32_0xA9.GetBitRange( 5, 0);
				C_TDC_SEL_QHA2						= u32_0xA9.GetBitRange( 11, 6);
				// Assigning the flags between the field reads makes no difference to the fields,
				// since each reads the buffer word directly rather than an earlier property.
				CR_FEP_TDC_TRIM					= buffer.GetBytes(ConfigurationRegisterAddress.CR_FEP_TDC_TRIM, 4).ToEnum<TDCTrimmingFlags>()					.ClearUnusedFlags();
				TDCTrimming_C_PHS_CELLS						= (C_PHS_CELLS)u32_0xA9.GetBitRange( 14, 13);
				C_TDC_HR_ADJUST						= u32_0xA9.GetBitRange( 26, 16);
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_PROC)) {
				var u32_0xAA = buffer.Get(ConfigurationRegisterAddress.CR_USM_PROC);
				C_USM_MASK_WIN						= u32_0xAA.GetBitRange( 12, 0);
				UltrasonicProcessing_C_USM_MHIT_BATCH						= (C_USM_MHIT_BATCH)u32_0xAA.GetBitRange( 15, 13);
				CR_USM_PROC						= buffer.GetBytes(ConfigurationRegisterAddress.CR_USM_PROC, 4).ToEnum<UltrasonicProcessingFlags>()			.ClearUnusedFlags();
				UltrasonicProcessing_C_USM_PWD_MODE						= (C_USM_PWD_MODE)u32_0xAA.GetBitRange( 19, 18);
				C_ZCD_LVL						= u32_0xAA.GetBitRange( 29, 20);
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_FBG_MCTRL)) {
				CR_USM_FBG_MCTRL				= buffer.GetBytes(ConfigurationRegisterAddress.CR_USM_FBG_MCTRL, 4).ToEnum<FBGMainControlFlags>()				.ClearUnusedFlags();
				var u32_0xAB = buffer.Get(ConfigurationRegisterAddress.CR_USM_FBG_MCTRL);
				// The divider range starts at bit 1, so bit 0 of this word is read only through
				// the flags value.
				C_FBG_LR_CLK_DIV						= u32_0xAB.GetBitRange( 6, 1);
				C_FBG_FBNUM						= u32_0xAB.GetBitRange( 12, 7);
				C_FBG_FBSP						= u32_0xAB.GetBitRange( 18, 13);
				FBGMainControl_C_FSPLITWID						= (C_FSPLITWID)u32_0xAB.GetBitRange( 21, 19);
				C_FBG_HR_CLK_DIV						= u32_0xAB.GetBitRange( 26, 22);
			}
			// The 12-bit calibration value from bits 11..0 ranges 0 to 4095, and the 10-bit trim
			// from bits 23..14 ranges 0 to 1023.
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_FBG_HRC)) {
				var u32_0xAC = buffer.Get(ConfigurationRegisterAddress.CR_USM_FBG_HRC);
				C_FBG_HR_CALIB						= u32_0xAC.GetBitRange( 11, 0);
				FBGHighResolutionControl_C_FBG_HR_CLB_SEL						= (C_FBG_HR_CLB_SEL)u32_0xAC.GetBitRange( 13, 12);
				C_FBG_HR_TRIM						= u32_0xAC.GetBitRange( 23, 14);
				CR_USM_FBG_HRC				= buffer.GetBytes(ConfigurationRegisterAddress.CR_USM_FBG_HRC, 4).ToEnum<FBGHighResolutionControlFlags>()	.ClearUnusedFlags();
			}
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_ANA_CTRL1)) {
				var u32_0xAD = buffer.Get(ConfigurationRegisterAddress.CR_USM_ANA_CTRL1);
				C_HS_OSC_TRIM						= u32_0xAD.GetBitRange( 3, 0);
				// Bits 9..4 sit between the oscillator trim and the bandgap trim and are not read
				// into any field here.
				C_PMU_BG_TRIM						= u32_0xAD.GetBitRange( 13, 10);
				C_PMU_BIAS_TRIM						= u32_0xAD.GetBitRange( 18, 14);
				AnalogControl_C_PMU_LDO_SEL						= (C_PMU_LDO_SEL)u32_0xAD.GetBitRange( 21, 19);
				AnalogControl_C_ZCD_IBSEL						= (C_ZCD_IBSEL)u32_0xAD.GetBitRange( 23, 22);
				CR_USM_ANA_CTRL1				= buffer.GetBytes(ConfigurationRegisterAddress.CR_USM_ANA_CTRL1, 4).ToEnum<AnalogControlFlags>()				.ClearUnusedFlags();
			}
			// Bit 2, bits 9..8, bits 15..12 and bits 31..30 lie outside the field ranges below.
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_ANA_CTRL2)) {
				var u32_0xAE = buffer.Get(ConfigurationRegisterAddress.CR_USM_ANA_CTRL2);
				AnalogControl2_C_PGA_ST2_GAIN						= (C_PGA_ST2_GAIN)u32_0xAE.GetBitRange( 1, 0);
				CR_USM_ANA_CTRL2				= buffer.GetBytes(ConfigurationRegisterAddress.CR_USM_ANA_CTRL2, 4).ToEnum<AnalogControl2Flags>()				.ClearUnusedFlags();
				C_PGA_ST1_GAIN						= u32_0xAE.GetBitRange( 7, 3);
				AnalogControl2_C_PGA_ISEL						= (C_PGA_ISEL)u32_0xAE.GetBitRange( 11, 10);
				AnalogControl2_C_R_COMPSEL						= (C_R_COMPSEL)u32_0xAE.GetBitRange( 17, 16);
				AnalogControl2_C_C_COMPSEL						= (C_C_COMPSEL)u32_0xAE.GetBitRange( 19, 18);
				C_RMSET_RX						= u32_0xAE.GetBitRange( 24, 20);
				C_RMSET_TX						= u32_0xAE.GetBitRange( 29, 25);
			}
			// Like the measure rate register, this word yields only fields here: five raw numbers
			// and two enum casts. The widest is the 8-bit value from bits 7..0, 0 to 255.
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_RCV_INIT)) {
				var u32_0xAF = buffer.Get(ConfigurationRegisterAddress.CR_USM_RCV_INIT);
				C_US_VR_INIT						= u32_0xAF.GetBitRange( 7, 0);
				C_PGA_INIT						= u32_0xAF.GetBitRange( 13, 8);
				C_COMP_INIT						= u32_0xAF.GetBitRange( 15, 14);
				C_ADC_VR_INIT						= u32_0xAF.GetBitRange( 20, 16);
				C_ADC_INIT						= u32_0xAF.GetBitRange( 23, 21);
				USReceiverInitialization_C_USM_INIT_MODE						= (C_USM_INIT_MODE)u32_0xAF.GetBitRange( 25, 24);
				USReceiverInitialization_C_DCO_INIT						= (C_DCO_INIT)u32_0xAF.GetBitRange( 27, 26);
			}
			// Bits 7..6 lie between the hit number and the multihit start. The 6-bit hit number
			// ranges 0 to 63 and each 5-bit multihit value 0 to 31.
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_HIT_CTRL)) {
				var u32_0xB0 = buffer.Get(ConfigurationRegisterAddress.CR_USM_HIT_CTRL);
				C_TOF_HIT_NO						= u32_0xB0.GetBitRange( 5, 0);
				CR_USM_HIT_CTRL					= buffer.GetBytes(ConfigurationRegisterAddress.CR_USM_HIT_CTRL, 4).ToEnum<UltrasonicHitControlFlags>()			.ClearUnusedFlags();
				C_TOF_MULTIHIT_START						= u32_0xB0.GetBitRange( 12, 8);
				C_TOF_MULTIHIT_NO						= u32_0xB0.GetBitRange( 17, 13);
			}
			// Three 5-bit values pack into bits 30..16, each 0 to 31, and bit 31 is left to the
			// flags value.
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_WVM)) {
				var u32_0xB1 = buffer.Get(ConfigurationRegisterAddress.CR_USM_WVM);
				C_USM_FHL_UP						= u32_0xB1.GetBitRange( 7, 0);
				C_USM_FHL_DN						= u32_0xB1.GetBitRange( 15, 8);
				C_USM_AM_PD_1						= u32_0xB1.GetBitRange( 20, 16);
				C_USM_AM_PD_2						= u32_0xB1.GetBitRange( 25, 21);
				C_USM_AM_PD_3						= u32_0xB1.GetBitRange( 30, 26);
				CR_USM_WVM						= buffer.GetBytes(ConfigurationRegisterAddress.CR_USM_WVM, 4).ToEnum<USWaveMonitorFlags>()				.ClearUnusedFlags();
			}
			// The last register of the span is split into two 16-bit halves, each 0 to 65535, with
			// no flags property.
			if (re.Contains(ConfigurationRegisterAddress.CR_USM_MASK_HR_WIN)) {
				var u32_0xB2 = buffer.Get(ConfigurationRegisterAddress.CR_USM_MASK_HR_WIN);
				C_USM_MASK_HR_WIN_UP						= u32_0xB2.GetBitRange( 15, 0);
				C_USM_MASK_HR_WIN_DN						= u32_0xB2.GetBitRange( 31, 16);
			}
			// Reached only after every register check, so the flag goes back to false once all
			// decoded values are in place.
			disableUpdateBuffer = false;
		}
	}
}
