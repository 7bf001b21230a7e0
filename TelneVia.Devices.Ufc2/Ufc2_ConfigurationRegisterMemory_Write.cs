/*
 * Encodes the register properties of the configuration register memory back into the 32 bit words
 * of the shared buffer, and copies those words from one such memory to another. A register
 * property set through SetProperty triggers UpdateBuffer. For each register, UpdateBuffer reads
 * the present word, overlays its flag enum through SetFlags and its multi-bit fields through
 * SetBits, and hands the result to Store. Store writes a word only when it differs, so only
 * registers whose content changed reach the buffer. Bits that neither a flag member nor a field
 * covers are read back and kept as they were.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        public partial class ConfigurationRegisterMemory : Memory
        {
            #region Write direction

            /// <summary>
            /// Sets a property. A register property set from outside the decoder (by the UI or EnablePPLBatchCycle) is
            /// encoded into its register word first, so that the listeners of PropertyChanged find the new word in the
            /// buffer. IsDirty is no register property.
            /// </summary>
            protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
            {
                // When updates are disabled, for IsDirty, or when the value equals the stored one,
                // the base setter alone handles the property, so this path does not re-encode the
                // buffer.
                if (disableUpdateBuffer || propertyName == nameof(IsDirty) || EqualityComparer<T>.Default.Equals(storage, value))
                    return base.SetProperty(ref storage, value, propertyName);
                // The field is stored first because UpdateBuffer builds the words from the
                // register properties, including the one just set.
                storage = value;
                UpdateBuffer();
                OnPropertyChanged(propertyName);
                // This path always reports a change, since an equal value was already handed to
                // the base setter above.
                return true;
            }

            /// <summary>
            /// Encodes the register properties into their words of the buffer, the inverse of Buffer_PropertyChanged
            /// (same bit ranges); bits that no property names keep their content. Only changed words are written.
            /// </summary>
            internal override void UpdateBuffer()
            {
                // One scratch word is reused for every register: each block starts from the word
                // now in the buffer, so bits outside the flags and fields written below survive,
                // and then overlays and stores it.
                uint w;
                // These two registers take only their flag enum, applied over the bits its members
                // name.
                w = buffer.Get(ConfigurationRegisterAddress.CR_FRU_IFH); SetFlags(ref w, CR_FRU_IFH); Store(ConfigurationRegisterAddress.CR_FRU_IFH, w);
                w = buffer.Get(ConfigurationRegisterAddress.CR_FRU_EFH); SetFlags(ref w, CR_FRU_EFH); Store(ConfigurationRegisterAddress.CR_FRU_EFH, w);
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_GP_CTRL);
                    // Flags go in before the fields here; wherever a flag member and a field share
                    // bits, the one written later decides them.
                    SetFlags(ref w, CR_GP_CTRL);
                    // Enum fields are cast to uint; a value wider than its field is cut by the
                    // mask in SetBits, e.g. 9 into the 3 bit field 2..0 leaves 1.
                    SetBits(ref w, 2, 0, (uint)GeneralPurposeControl_C_GPIO0_MODE);
                    SetBits(ref w, 5, 3, (uint)GeneralPurposeControl_C_GPIO1_MODE);
                    SetBits(ref w, 8, 6, (uint)GeneralPurposeControl_C_GPIO2_MODE);
                    SetBits(ref w, 11, 9, (uint)GeneralPurposeControl_C_GPIO3_MODE);
                    SetBits(ref w, 15, 12, C_PRB_SEL);
                    Store(ConfigurationRegisterAddress.CR_GP_CTRL, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_PM);
                    SetFlags(ref w, CR_PM);
                    SetBits(ref w, 2, 0, (uint)PowerManagement_C_LDO_RF_RATE);
                    Store(ConfigurationRegisterAddress.CR_PM, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_TSC);
                    SetFlags(ref w, CR_TSC);
                    SetBits(ref w, 2, 0, (uint)TaskSequenceControl_C_USM_PAUSE_TSEL);
                    SetBits(ref w, 5, 4, (uint)TaskSequenceControl_C_USM_DIR_MODE);
                    SetBits(ref w, 7, 6, (uint)TaskSequenceControl_C_USM_EDGE_MODE);
                    SetBits(ref w, 9, 8, (uint)TaskSequenceControl_C_LDO_STUP_TSEL);
                    SetBits(ref w, 12, 11, (uint)TaskSequenceControl_C_TM_SQC_MODE);
                    Store(ConfigurationRegisterAddress.CR_TSC, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_MCT);
                    SetFlags(ref w, CR_MCT);
                    // C_MCYCLE_TIME gets 12 bits, so a value above 4095 keeps only its low 12
                    // bits.
                    SetBits(ref w, 11, 0, C_MCYCLE_TIME);
                    SetBits(ref w, 14, 12, (uint)MeasureCycleTimer_C_MCYCLE_TAIL_SEL);
                    Store(ConfigurationRegisterAddress.CR_MCT, w);
                }
                {
                    // CR_MRG has no flag enum, so only its six fields are written; bit 15 and bits
                    // 31..26 keep their buffer content.
                    w = buffer.Get(ConfigurationRegisterAddress.CR_MRG);
                    SetBits(ref w, 2, 0, (uint)MeasureRateGenerator_C_USM_RATE);
                    SetBits(ref w, 5, 3, (uint)MeasureRateGenerator_C_ZCC_RATE);
                    SetBits(ref w, 8, 6, (uint)MeasureRateGenerator_C_VCCM_RATE);
                    SetBits(ref w, 11, 9, (uint)MeasureRateGenerator_C_HCC_RATE);
                    SetBits(ref w, 14, 12, (uint)MeasureRateGenerator_C_FBC_RATE);
                    SetBits(ref w, 25, 16, C_TM_RATE);
                    Store(ConfigurationRegisterAddress.CR_MRG, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_FEP_MCTRL);
                    SetFlags(ref w, CR_FEP_MCTRL);
                    SetBits(ref w, 2, 0, (uint)FrontendControl_C_FEP_4M_CLK_DIV);
                    SetBits(ref w, 7, 4, C_FEP_STUP_TSEL);
                    SetBits(ref w, 11, 8, C_USM_TMO_SEL);
                    SetBits(ref w, 15, 14, (uint)FrontendControl_C_TM_CYCLE_SEL);
                    SetBits(ref w, 18, 17, (uint)FrontendControl_C_HF_CLB_SEL);
                    SetBits(ref w, 29, 20, C_HF_TRIM);
                    Store(ConfigurationRegisterAddress.CR_FEP_MCTRL, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_FEP_TDC_TRIM);
                    SetBits(ref w, 5, 0, C_TDC_SEL_QHA1);
                    SetBits(ref w, 11, 6, C_TDC_SEL_QHA2);
                    // In this block and several later ones the flags are applied between the
                    // fields; the word comes out the same as long as flag members and fields name
                    // different bits.
                    SetFlags(ref w, CR_FEP_TDC_TRIM);
                    SetBits(ref w, 14, 13, (uint)TDCTrimming_C_PHS_CELLS);
                    SetBits(ref w, 26, 16, C_TDC_HR_ADJUST);
                    Store(ConfigurationRegisterAddress.CR_FEP_TDC_TRIM, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_PROC);
                    SetBits(ref w, 12, 0, C_USM_MASK_WIN);
                    SetBits(ref w, 15, 13, (uint)UltrasonicProcessing_C_USM_MHIT_BATCH);
                    SetFlags(ref w, CR_USM_PROC);
                    SetBits(ref w, 19, 18, (uint)UltrasonicProcessing_C_USM_PWD_MODE);
                    SetBits(ref w, 29, 20, C_ZCD_LVL);
                    Store(ConfigurationRegisterAddress.CR_USM_PROC, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_FBG_MCTRL);
                    SetFlags(ref w, CR_USM_FBG_MCTRL);
                    SetBits(ref w, 6, 1, C_FBG_LR_CLK_DIV);
                    SetBits(ref w, 12, 7, C_FBG_FBNUM);
                    SetBits(ref w, 18, 13, C_FBG_FBSP);
                    SetBits(ref w, 21, 19, (uint)FBGMainControl_C_FSPLITWID);
                    SetBits(ref w, 26, 22, C_FBG_HR_CLK_DIV);
                    Store(ConfigurationRegisterAddress.CR_USM_FBG_MCTRL, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_FBG_HRC);
                    SetBits(ref w, 11, 0, C_FBG_HR_CALIB);
                    SetBits(ref w, 13, 12, (uint)FBGHighResolutionControl_C_FBG_HR_CLB_SEL);
                    SetBits(ref w, 23, 14, C_FBG_HR_TRIM);
                    SetFlags(ref w, CR_USM_FBG_HRC);
                    Store(ConfigurationRegisterAddress.CR_USM_FBG_HRC, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_ANA_CTRL1);
                    SetBits(ref w, 3, 0, C_HS_OSC_TRIM);
                    SetBits(ref w, 13, 10, C_PMU_BG_TRIM);
                    SetBits(ref w, 18, 14, C_PMU_BIAS_TRIM);
                    SetBits(ref w, 21, 19, (uint)AnalogControl_C_PMU_LDO_SEL);
                    SetBits(ref w, 23, 22, (uint)AnalogControl_C_ZCD_IBSEL);
                    SetFlags(ref w, CR_USM_ANA_CTRL1);
                    Store(ConfigurationRegisterAddress.CR_USM_ANA_CTRL1, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_ANA_CTRL2);
                    SetBits(ref w, 1, 0, (uint)AnalogControl2_C_PGA_ST2_GAIN);
                    SetFlags(ref w, CR_USM_ANA_CTRL2);
                    SetBits(ref w, 7, 3, C_PGA_ST1_GAIN);
                    SetBits(ref w, 11, 10, (uint)AnalogControl2_C_PGA_ISEL);
                    SetBits(ref w, 17, 16, (uint)AnalogControl2_C_R_COMPSEL);
                    SetBits(ref w, 19, 18, (uint)AnalogControl2_C_C_COMPSEL);
                    SetBits(ref w, 24, 20, C_RMSET_RX);
                    SetBits(ref w, 29, 25, C_RMSET_TX);
                    Store(ConfigurationRegisterAddress.CR_USM_ANA_CTRL2, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_RCV_INIT);
                    SetBits(ref w, 7, 0, C_US_VR_INIT);
                    SetBits(ref w, 13, 8, C_PGA_INIT);
                    SetBits(ref w, 15, 14, C_COMP_INIT);
                    SetBits(ref w, 20, 16, C_ADC_VR_INIT);
                    SetBits(ref w, 23, 21, C_ADC_INIT);
                    SetBits(ref w, 25, 24, (uint)USReceiverInitialization_C_USM_INIT_MODE);
                    SetBits(ref w, 27, 26, (uint)USReceiverInitialization_C_DCO_INIT);
                    Store(ConfigurationRegisterAddress.CR_USM_RCV_INIT, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_HIT_CTRL);
                    SetBits(ref w, 5, 0, C_TOF_HIT_NO);
                    SetFlags(ref w, CR_USM_HIT_CTRL);
                    SetBits(ref w, 12, 8, C_TOF_MULTIHIT_START);
                    SetBits(ref w, 17, 13, C_TOF_MULTIHIT_NO);
                    Store(ConfigurationRegisterAddress.CR_USM_HIT_CTRL, w);
                }
                {
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_WVM);
                    SetBits(ref w, 7, 0, C_USM_FHL_UP);
                    SetBits(ref w, 15, 8, C_USM_FHL_DN);
                    SetBits(ref w, 20, 16, C_USM_AM_PD_1);
                    SetBits(ref w, 25, 21, C_USM_AM_PD_2);
                    SetBits(ref w, 30, 26, C_USM_AM_PD_3);
                    SetFlags(ref w, CR_USM_WVM);
                    Store(ConfigurationRegisterAddress.CR_USM_WVM, w);
                }
                {
                    // The two 16 bit windows cover all 32 bits, so no bit of the old word survives
                    // in this register.
                    w = buffer.Get(ConfigurationRegisterAddress.CR_USM_MASK_HR_WIN);
                    SetBits(ref w, 15, 0, C_USM_MASK_HR_WIN_UP);
                    SetBits(ref w, 31, 16, C_USM_MASK_HR_WIN_DN);
                    Store(ConfigurationRegisterAddress.CR_USM_MASK_HR_WIN, w);
                }
            }

            /// <summary>
            /// Puts the value into the bits msb..lsb of the word (the inverse of GetBitRange).
            /// </summary>
            private static void SetBits(ref uint word, int msb, int lsb, uint value)
            {
                // Builds msb-lsb+1 ones shifted up to lsb, e.g. msb 5, lsb 3: (1<<3)-1 = 7,
                // shifted by 3 gives 0x38. The shift is done in 64 bits so that a full width field
                // 31..0 gives 0xFFFFFFFF; in C# a uint shifted by 32 is shifted by 0, which would
                // give a mask of 0.
                uint mask = (uint)((1UL << (msb - lsb + 1)) - 1) << lsb;
                // Clears the field, then ORs in the value moved up to lsb and masked, so value
                // bits above the field width are dropped: 9 into 5..3 gives 0x48 & 0x38 = 0x08.
                word = (word & ~mask) | ((value << lsb) & mask);
            }

            /// <summary>
            /// Puts the flags into the bits of the word that the members of their enum name (the inverse of ClearUnusedFlags).
            /// </summary>
            private static void SetFlags<T>(ref uint word, T flags) where T : struct, Enum
            {
                // The mask is the OR of every defined member of the enum, e.g. members 0x10 and
                // 0x40 give 0x50.
                uint mask = 0;
                foreach (T item in Enum.GetValues<T>())
                    mask |= Convert.ToUInt32(item);
                // Only the masked bits are replaced: with mask 0x50 and flags 0x10, bit 4 is set,
                // bit 6 is cleared and all other bits of the word are kept; set bits of flags that
                // no member names are dropped.
                word = (word & ~mask) | (Convert.ToUInt32(flags) & mask);
            }

            /// <summary>
            /// Writes the word into the buffer if it changed; the buffer's change event decodes it and marks the memory dirty.
            /// </summary>
            private void Store(ConfigurationRegisterAddress addr, uint word)
            {
                // Comparing first keeps an unchanged word from reaching the buffer, so re-encoding
                // equal values neither decodes the word again nor marks the memory dirty.
                if (buffer.Get(addr) != word)
                    buffer.Set(word, addr);
            }

            #endregion

            #region Copy

            /// <summary>
            /// Copies the register words of this memory into the target memory, which decodes them into its properties
            /// (UiRamRegisterPair.CopyFromRamToUi: the registers read from chip RAM into those of the UI).
            /// </summary>
            public void CopyDataFromThisTo(ConfigurationRegisterMemory target)
            {
                // The words go over as the data that GenData builds from this memory, and the
                // target decodes them through its own Read.
                target.Read(GenData());
            }

            #endregion
        }
    }
}
