/*
 * Decodes a raw byte image of the chip's frontend data buffer into measurement properties, and
 * defines the memory and UI-binding types it builds on. Read chooses the status-block size from
 * the programmer interface type. It then decodes either one bundle plus the TOF and temperature
 * blocks, or a run of bundles whose count comes from the configured batch mode, invoking UpdateUi
 * and the logger between bundles. ReadBundle walks fixed 4-byte words gated by per-bundle status
 * flags and converts them through FormulasForCalculatedValues. Memory ties an address and length
 * on the device to Read and GenData, and UiMemory mirrors one buffer position into bindable
 * properties.
 */
using System;
using System.Linq;
using TelneVia.Usb;
using static TelneVia.Usb.PicoProgInterface;
using At2Tools.Data;
using static TelneVia.Usb.Extensions;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        public partial class FrontendDataBufferMemory : Memory
        {
            /// <summary>
            /// Decodes status with the USBCDC layout, then four bundles: the first at the default
            /// offset COMBINED_STATUS_SIZE_PPL, the others at 1, 2 and 3 times PplCycleSize.
            /// Logger.Update follows the first three bundles but not the fourth. ReadBundle returns
            /// early when fewer than USM_BUNDLE_SIZE bytes remain, so a short buffer skips the late
            /// bundles while UpdateUi still fires.
            /// </summary>
            internal void Read_PPL_BatchCycle(byte[] data)
            {

                // Status must be decoded first, because ReadBundle averages TOF sums using
                // C_TOF_MULTIHIT_NO, which is set here.
                ReadCombinedDeviceStatus(data, PicoProgInterfaceType.USBCDC);
                ReadBundle(data);
                UpdateUi?.Invoke();
                this.device.Logger.Update();

                
                ReadBundle(data, PplCycleSize);
                UpdateUi?.Invoke();
                this.device.Logger.Update();

                ReadBundle(data, PplCycleSize * 2);
                UpdateUi?.Invoke();
                this.device.Logger.Update();

                ReadBundle(data, PplCycleSize * 3);
                UpdateUi?.Invoke();
                
            }

            /// <summary>
            /// Entry point for a full buffer image; the status layout and bundle offset follow the
            /// interface type, and the parsing path follows the configured batch mode.
            /// </summary>
            internal override void Read(byte[] data)
            {

                // The bundle area starts right after the status block, whose size differs between
                // the USBCDC-style layout and the HID layout.
                var offset = (int)FrontendDataBufferAddress.COMBINED_STATUS_SIZE_PPL;
                if (this.device.PicoProgInterface.Type == PicoProgInterfaceType.HID)
                {
                    offset = (int)FrontendDataBufferAddress.COMBINED_STATUS_SIZE_PP;
                }

                // Single-cycle mode reads one bundle plus the separate TOF and temperature blocks
                // at their default offsets; every other batch value takes the multi-bundle path.
                if (this.device.ConfigurationRegister.UltrasonicProcessing_C_USM_MHIT_BATCH == C_USM_MHIT_BATCH.One_Measurement_Cycle)
                {
                    ReadCombinedDeviceStatus(data, this.device.PicoProgInterface.Type);
                    ReadBundle(data, offset);
                    ReadTOF(data);
                    ReadTemparature(data);
                    UpdateUi?.Invoke();

                }
                else
                {
                    ReadCombinedDeviceStatus(data, this.device.PicoProgInterface.Type);
                    // Maps the batch enum to a bundle count; unmatched values fall back to 2. For
                    // example, USM_bundle_6 reads bundles at offset, offset + USM_BUNDLE_SIZE, up
                    // to offset + 5 * USM_BUNDLE_SIZE.
                    uint BatchBundleCount = 2;
                    switch (this.device.ConfigurationRegister.UltrasonicProcessing_C_USM_MHIT_BATCH)
                    {
                        case C_USM_MHIT_BATCH.USM_bundle_2:
                            BatchBundleCount = 2;
                            break;
                        case C_USM_MHIT_BATCH.USM_bundle_4:
                            BatchBundleCount = 4;
                            break;
                        case C_USM_MHIT_BATCH.USM_bundle_6:
                            BatchBundleCount = 6;
                            break;
                        case C_USM_MHIT_BATCH.USM_bundle_8:
                            BatchBundleCount = 8;
                            break;
                        case C_USM_MHIT_BATCH.USM_bundle_10:
                            BatchBundleCount = 10;
                            break;
                        case C_USM_MHIT_BATCH.USM_bundle_12:
                            BatchBundleCount = 12;
                            break;
                        case C_USM_MHIT_BATCH.USM_bundle_012:
                            BatchBundleCount = 12;
                            break;
                        default:
                            BatchBundleCount = 2;
                            break;
                    }
                    // In batch mode the temperature words start at byte 594, whereas the
                    // single-cycle default is 66 + 244 * 2 = 554.
                    ReadTemparature(data, 594);
                    for (int bc = 0; bc < BatchBundleCount; bc++)
                    {
                        ReadBundle(data, offset + bc * (int)FrontendDataBufferAddress.USM_BUNDLE_SIZE);
                        UpdateUi?.Invoke();
                        // The logger is advanced between bundles only, so the last bundle of a
                        // batch is not followed by Logger.Update here.
                        if (bc < BatchBundleCount - 1)
                            this.device.Logger.Update();
                    }

                }
                // Taken from bytes 616 to 619 on both paths, after all bundles have been decoded.
                RM_TDC_CALIB_VAL = data.ToUInt32(616);

            }

            /// <summary>
            /// Fills the status and configuration mirror fields from the start of the buffer. The
            /// USBCDC layout packs configuration fields bit by bit into bytes 6 to 10, while the
            /// HID layout reads them from 32-bit words at bytes 10 and 14. Any other interface type
            /// assigns nothing, leaving earlier values in place.
            /// </summary>
            internal void ReadCombinedDeviceStatus(byte[] data, PicoProgInterfaceType ppType = PicoProgInterfaceType.HID)
            {
                uint RawValue = 0;

                if (ppType == PicoProgInterfaceType.USBCDC)
                {
                    FR_COM_STATUS = data.ToEnum<CommunicationStatusFlags>();
                    FR_IRQ_STATUS = data.ToEnum<InterruptFlags>(1);
                    // The bundle number is the upper nibble of byte 2; for example, data[2] = 0x35
                    // gives 3.
                    FR_FEP_BUNDLE_NO = (uint)(((data[2] & 0xF0) >> 4));
                    FR_FEP_ERROR = data.ToEnum<FrontendErrorFlags>(2, false).ClearUnusedFlags();
                    FR_FEP_STATUS = data.ToEnum<FrontendStatusFlags>(4);
                    FR_SYS_STATUS = data.ToEnum<SystemStatusFlags>(5);

                    // Rebuilt from zero on each call so flags from an earlier buffer do not
                    // persist; only bits 3 and 2 of byte 6 are mapped.
                    CR_FEP_MCTRL = 0;
                    if ((data[6] & 0x08) != 0)
                        CR_FEP_MCTRL |= FrontEndControlFlags.C_TM_SQC_NO;
                    if ((data[6] & 0x04) != 0)
                        CR_FEP_MCTRL |= FrontEndControlFlags.C_TM_PORT_MODE;

                    // Keeps the low 10 bits of the 16-bit value read at byte 6, so the range is 0
                    // to 1023.
                    C_TM_RATE = (data.ToUInt16(6)) & 0x3FFu;

                    // Byte 8 bits 0 and 1 are shifted left by 16 so they land on flag bit
                    // positions 16 and 17.
                    CR_USM_PROC = (UltrasonicProcessingFlags)((data[8] & 0x3) << 16);
                    // Bits 4 to 6 of byte 8 give the batch value 0 to 7; for example, 0x30 gives
                    // 3.
                    C_USM_MHIT_BATCH = (C_USM_MHIT_BATCH)((data[8] & 0x70) >> 4);
                    C_USM_PWD_MODE = (C_USM_PWD_MODE)((data[8] & 0xC) >> 2);

                    // The low 5 bits limit the multihit count to 0 to 31.
                    C_TOF_MULTIHIT_NO = data[9] & (uint)0x1F;

                    //SNR_EN
                    CR_USM_HIT_CTRL = (data[10] & 0x40) != 0 ? UltrasonicHitControlFlags.SNR_EN : 0;

                    // The mask 0x3F keeps bits 0 to 5, so the SNR_EN bit 6 tested above is not
                    // counted in the hit number.
                    C_TOF_HIT_NO = data[10] & (uint)0x3F;

                }
                else if (ppType == PicoProgInterfaceType.HID)
                {
                    FR_COM_STATUS = data.ToEnum<CommunicationStatusFlags>();
                    FR_IRQ_STATUS = data.ToEnum<InterruptFlags>(1);
                    FR_FEP_BUNDLE_NO = (uint)(((data[2] & 0xF0) >> 4));
                    FR_FEP_ERROR = data.ToEnum<FrontendErrorFlags>(2, false).ClearUnusedFlags();
                    FR_FEP_STATUS = data.ToEnum<FrontendStatusFlags>(4);
                    FR_SYS_STATUS = data.ToEnum<SystemStatusFlags>(5);
               
                    CR_FEP_MCTRL = data.ToEnum<FrontEndControlFlags>(6).ClearUnusedFlags();
                    RawValue = data.ToUInt32(10);

                    CR_USM_PROC = data.ToEnum<UltrasonicProcessingFlags>(10).ClearUnusedFlags();
                    // The batch setting is bits 13 to 15 of the word at byte 10, and the
                    // pulse-width mode is bits 18 and 19 of the same word.
                    C_USM_MHIT_BATCH=(C_USM_MHIT_BATCH)data.ToUInt32(10).GetBitRange(15, 13);
                    C_USM_PWD_MODE=(C_USM_PWD_MODE)data.ToUInt32(10).GetBitRange(19, 18);

                    RawValue = data.ToUInt32(14);
                    // Hit number is bits 0 to 5 and multihit count is bits 13 to 17 of the word at
                    // byte 14; the hit-control flags come from that same word.
                    C_TOF_HIT_NO = (RawValue).GetBitRange(5, 0);
                    CR_USM_HIT_CTRL = data.ToEnum<UltrasonicHitControlFlags>(14).ClearUnusedFlags();
                    C_TOF_MULTIHIT_NO = (RawValue).GetBitRange(17, 13);
                }

            }

            /// <summary>
            /// Decodes one ultrasonic bundle at offset. The layout, in bytes from offset, is: 0 to
            /// 12 upstream amplitude, pulse width, hit info and multihit low word; 16 to 28 the
            /// same for downstream; 32 voltages; 36 clock calibration; 40 zero-cross level; 44
            /// status. Decoded values persist in properties, so a bundle whose flag is clear keeps
            /// the previous bundle's values.
            /// </summary>
            internal void ReadBundle(byte[] data, int offset = (int)FrontendDataBufferAddress.COMBINED_STATUS_SIZE_PPL)
            {
                // A buffer too short for a whole bundle leaves every property unchanged and raises
                // no notification.
                if (data.Length - offset < (int)FrontendDataBufferAddress.USM_BUNDLE_SIZE)
                {
                  return;
                }
                // Captured here, but refreshed at the clock-calibration step, so the TOF averages
                // below use the clock from this bundle when it carries one.
                var HSC_CLOCK_PERIOD_NS = this.device.HS_CLOCK_PERIOD_NS;
                var RelativeMeasurementsCalculation = this.device.RelativeAmplitudeCalculation;
                // Amplitude mode is read from the device configuration register, not from the
                // status fields decoded by ReadCombinedDeviceStatus.
                bool AmplitudeCalculationIsNotActive = !this.device.ConfigurationRegister.CR_USM_PROC.HasFlag(UltrasonicProcessingFlags.C_USM_AM_MODE);

            uint RawValue;

                int curroffset = offset;
                double A1 = 0;
                double A2 = 0;
                double A3 = 0;

                double DN_A1 = 0;
                double DN_A2 = 0;
                double DN_A3 = 0;
                
                // The status word at offset + 44 is read ahead of the sequential walk because its
                // flags decide which words are used; the walk reaches and re-reads the same word
                // at the end.
                StatusFlags = data.ToEnum<USMFrontendStatusFlags>(offset + 44).ClearUnusedFlags();

                var RM_FU_HCC = StatusFlags.HasFlag(USMFrontendStatusFlags.RM_FU_HCC);
                var RM_FU_ZCC = StatusFlags.HasFlag(USMFrontendStatusFlags.RM_FU_ZCC);
                var RM_FU_VM  = StatusFlags.HasFlag(USMFrontendStatusFlags.RM_FU_VM);
                var RM_FU_TM  = StatusFlags.HasFlag(USMFrontendStatusFlags.RM_FU_TM);
                var RM_FU_USM_TOF_UP  = StatusFlags.HasFlag(USMFrontendStatusFlags.RM_FU_USM_TOF_UP);
                var RM_FU_USM_TOF_DN = StatusFlags.HasFlag(USMFrontendStatusFlags.RM_FU_USM_TOF_DN);

                // Three 10-bit amplitude fields sit in bits 0 to 9, 10 to 19 and 20 to 29.
                RawValue = data.ToUInt32(curroffset);
                if (RM_FU_USM_TOF_UP)
                {
                    A1 = FormulasForCalculatedValues.AmplitudeMeasurement(RawValue.GetBitRange(9, 0));
                    A2 = FormulasForCalculatedValues.AmplitudeMeasurement(RawValue.GetBitRange(19, 10));
                    A3 = FormulasForCalculatedValues.AmplitudeMeasurement(RawValue.GetBitRange(29, 20));
                }
                // Two 16-bit raw pulse widths are kept raw until the zero-cross level in the next
                // word is known.
                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_USM_TOF_UP)
                {
                    RAW_PW1_FHL_UP = RawValue.GetBitRange(15, 0);
                    RAW_PW2_FHL_UP = RawValue.GetBitRange(31, 16);
                }

                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_USM_TOF_UP)
                {

                    // Bits 0 to 7 become the top 8 bits of a 40-bit multihit sum, and the
                    // following word supplies the low 32 bits. For example, 0x01 with a next word
                    // of 0x00000010 gives 0x0100000010 = 4294967312.
                    RM_TOF_HIT_NUM_UP = (byte)(RawValue.GetBitRange(15, 8));
                    RM_PW_ZCL_UP = RawValue.GetBitRange(31, 16);
                    RM_TOF_MULTIHIT_UP = (UInt64)(RawValue.GetBitRange(7, 0)) << 32;
                    // Must follow RM_PW_ZCL_UP, because both conversions use that zero-cross level
                    // from the same word.
                    RM_PW1_FHL_UP = FormulasForCalculatedValues.PulseWidthMeasurement(RAW_PW1_FHL_UP, RM_PW_ZCL_UP);
                    RM_PW2_FHL_UP = FormulasForCalculatedValues.PulseWidthMeasurement(RAW_PW2_FHL_UP, RM_PW_ZCL_UP);
                }

                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_USM_TOF_UP)
                {
                    // OR merges the low 32 bits into the upper byte set above; bits 32 to 39 are
                    // clear until then, so OR equals addition.
                    RM_TOF_MULTIHIT_UP |= RawValue;
                }

                // The downstream words at offset + 16 to + 28 mirror the upstream layout and are
                // gated by the downstream flag.
                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_USM_TOF_DN)
                {
                    DN_A1 = FormulasForCalculatedValues.AmplitudeMeasurement(RawValue.GetBitRange(9, 0));
                    DN_A2 = FormulasForCalculatedValues.AmplitudeMeasurement(RawValue.GetBitRange(19, 10));
                    DN_A3 = FormulasForCalculatedValues.AmplitudeMeasurement(RawValue.GetBitRange(29, 20));
                }

                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_USM_TOF_DN)
                {
                    RAW_PW1_FHL_DN = RawValue.GetBitRange(15, 0);
                    RAW_PW2_FHL_DN = RawValue.GetBitRange(31, 16);
                    
                }

                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_USM_TOF_DN)
                {
                    RM_TOF_HIT_NUM_DN = (byte)(RawValue.GetBitRange(15, 8));
                    RM_PW_DN_ZCL = RawValue.GetBitRange(31, 16);
                    RM_TOF_MULTIHIT_DN = (UInt64)(RawValue.GetBitRange(7, 0)) << 32;

                    RM_PW1_DN_FHL = FormulasForCalculatedValues.PulseWidthMeasurement(RAW_PW1_FHL_DN, RM_PW_DN_ZCL);
                    RM_PW2_DN_FHL = FormulasForCalculatedValues.PulseWidthMeasurement(RAW_PW2_FHL_DN, RM_PW_DN_ZCL);
                }

                
                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_USM_TOF_DN)
                {
                    RM_TOF_MULTIHIT_DN |= RawValue;
                }
                // VCC is in the low 16 bits and VDD in the high 16 bits.
                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_VM)
                {
                    RM_VCC = FormulasForCalculatedValues.VoltageMeasurementVCC(RawValue.GetBitRange(15, 0));
                    RM_VDD = FormulasForCalculatedValues.VoltageMeasurementVDD(RawValue.GetBitRange(31, 16));
                }

                // A calibration word updates the device clock frequency, and the period is re-read
                // so the later TOF averaging in this call uses the new clock.
                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_HCC)
                {
                    HSC_RAW = RawValue;
                    RM_HSO_CALIB = FormulasForCalculatedValues.HighSpeedClockCalibration(RawValue);
                    this.device.HSCLKFREQ = RM_HSO_CALIB;
                    HSC_CLOCK_PERIOD_NS = this.device.HS_CLOCK_PERIOD_NS;
                }
                // Only the low 10 bits hold the zero-cross level, kept both raw and converted.
                RawValue = data.ToUInt32(curroffset += 4);
                if (RM_FU_ZCC)
                {
                    ZCD_LVL_RAW = (RawValue).GetBitRange(9, 0);
                    RM_ZC_LVL = FormulasForCalculatedValues.ZeroCrossLevel((RawValue).GetBitRange(9, 0));
                }

                // Overwrites the error and status fields set by ReadCombinedDeviceStatus: error
                // takes bits 0 to 11 and status takes bits 16 to 21. After a batch, these fields
                // reflect the last bundle read.
                StatusFlags = data.ToEnum<USMFrontendStatusFlags>(curroffset += 4).ClearUnusedFlags();
                FR_FEP_ERROR  = (FrontendErrorFlags)((uint)StatusFlags & 0xFFFu);
                FR_FEP_STATUS = (FrontendStatusFlags)(((uint)StatusFlags >> 16) & 0x3Fu);

                // In absolute mode, amplitudes are taken relative to the zero-cross level. That
                // level comes from this bundle when its flag is set; otherwise it is the previous
                // value.
                if (!RelativeMeasurementsCalculation)
                {
                    if (RM_FU_USM_TOF_UP)
                    {
                        A1 = A1 - RM_ZC_LVL;
                        A2 = A2 - RM_ZC_LVL;
                        A3 = A3 - RM_ZC_LVL;
                    }

                    if (RM_FU_USM_TOF_DN)
                    {
                        DN_A1 = DN_A1 - RM_ZC_LVL;
                        DN_A2 = DN_A2 - RM_ZC_LVL;
                        DN_A3 = DN_A3 - RM_ZC_LVL;
                    }
                }

             

                // Both disabled pulse-width modes blank every pulse-width value with NaN,
                // including values decoded above and values kept from earlier bundles.
                if (this.device.ConfigurationRegister.UltrasonicProcessing_C_USM_PWD_MODE == C_USM_PWD_MODE.Pulse_width_disabled
                    || this.device.ConfigurationRegister.UltrasonicProcessing_C_USM_PWD_MODE == C_USM_PWD_MODE.Cyclic_PW_disabled1)
                {
                    RAW_PW1_FHL_UP = double.NaN;
                    RAW_PW2_FHL_UP = double.NaN;
                    RM_PW_ZCL_UP  = double.NaN;
                    RM_PW1_FHL_UP = double.NaN;
                    RM_PW2_FHL_UP = double.NaN;

                    RAW_PW1_FHL_DN = double.NaN;
                    RAW_PW2_FHL_DN = double.NaN;
                    RM_PW_DN_ZCL = double.NaN;
                    RM_PW1_DN_FHL = double.NaN;
                    RM_PW2_DN_FHL = double.NaN;

                }

                // Cyclic mode keeps only the first pulse width of each direction and blanks the
                // second.
                if (this.device.ConfigurationRegister.UltrasonicProcessing_C_USM_PWD_MODE == C_USM_PWD_MODE.Cyclic_PW_enabled)
                {
                    RAW_PW2_FHL_UP = double.NaN;
                    RM_PW2_FHL_UP = double.NaN;

                    RAW_PW2_FHL_DN = double.NaN;
                    RM_PW2_DN_FHL = double.NaN;
                }




                // Blanks amplitudes and resets the amplitude buffers with zero sizes when
                // amplitude mode is off.
                if (AmplitudeCalculationIsNotActive)
                {
                    A1 = double.NaN;
                    A2 = double.NaN;
                    A3 = double.NaN;
                    DN_A1 = double.NaN;
                    DN_A2 = double.NaN;
                    DN_A3 = double.NaN;

                    CleanAMPBuffer();
                }

                // Amplitude properties change only for directions flagged in this bundle, so a NaN
                // from the block above reaches only those directions.
                if (RM_FU_USM_TOF_UP)
                {
                    RM_AMPL1_UP = A1;
                    RM_AMPL2_UP = A2;
                    RM_AMPL3_UP = A3;
                }

                if (RM_FU_USM_TOF_DN)
                {
                    RM_AMPL1_DN = DN_A1;
                    RM_AMPL2_DN = DN_A2;
                    RM_AMPL3_DN = DN_A3;
                }

                // Computed on every call regardless of flags, from the stored multihit sums, the
                // count C_TOF_MULTIHIT_NO from the status block and the possibly refreshed clock
                // period. Difference is up minus down.
                RM_TOF_MULTIHIT_UP_Calculated   = FormulasForCalculatedValues.TOF_SUM_OF_ALL_AVG(RM_TOF_MULTIHIT_UP, C_TOF_MULTIHIT_NO, HSC_CLOCK_PERIOD_NS);
                RM_TOF_MULTIHIT_DN_Calculated   = FormulasForCalculatedValues.TOF_SUM_OF_ALL_AVG(RM_TOF_MULTIHIT_DN, C_TOF_MULTIHIT_NO, HSC_CLOCK_PERIOD_NS);
                RM_TOF_MULTIHIT_DIFF_Calculated = RM_TOF_MULTIHIT_UP_Calculated - RM_TOF_MULTIHIT_DN_Calculated;
                RM_TOF_MULTIHIT_SUM_Calculated = RM_TOF_MULTIHIT_DN_Calculated + RM_TOF_MULTIHIT_UP_Calculated;


                // Runs after all values are assigned, so each averaging item is cleared and
                // updated against the new values.
                CleanBuffers();

                // Each notification also reaches every UiMemory subscribed to this memory, which
                // then calls ReadMemory.
                OnPropertyChanged("RM_AMPL1_UP");

                OnPropertyChanged("RM_TOF_MULTIHIT_UP_Calculated");
                OnPropertyChanged("RM_TOF_MULTIHIT_DN_Calculated");
                OnPropertyChanged("RM_TOF_MULTIHIT_DIFF_Calculated");
                OnPropertyChanged("RM_TOF_MULTIHIT_DIFF_Calculated_Average");
                OnPropertyChanged("RM_TOF_MULTIHIT_SUM_Calculated");

                OnPropertyChanged("FDB_US_TOF_SUM_OF_ALL_U_AVG");
                OnPropertyChanged("FDB_US_TOF_SUM_OF_ALL_D_AVG");
                OnPropertyChanged("FDB_US_TOF_SUM_OF_ALL_DIFF_AVG");

                OnPropertyChanged("TofCalculated");

                OnPropertyChanged("RM_AMPL3_UP");
                OnPropertyChanged("RM_AMPL3_DN");

                OnPropertyChanged("RM_PW1_FHL_UP");
                OnPropertyChanged("RM_PW1_DN_FHL");

                OnPropertyChanged("AMPCalculated");

                OnPropertyChanged("HSC_RAW");
                OnPropertyChanged("DataHSC");

                OnPropertyChanged("ZCD_LVL_RAW");
                OnPropertyChanged("RM_ZC_LVL");

                OnPropertyChanged("DataZCDLVL");
            }

            /// <summary>
            /// Fills the per-hit up-minus-down difference for the first TofHitItems entries, using
            /// whatever ReadTOF last stored.
            /// </summary>
            internal void CalcDiff()
            {
                for (UInt16 i = 0; i < TofHitItems; ++i)
                {
                    TofDiff[i].Value = TofUp[i].Value - TofDown[i].Value;
                }
            }

            /// <summary>
            /// Reads consecutive 4-byte hit times: by default upstream at byte 66 and downstream at
            /// 66 + 244 = 310. A negative count means the whole collection.
            /// </summary>
            internal void ReadTOF(byte[] data, int offsetUp = 66, int offsetDn = 66 + 244, int upCount = -1, int downCount = -1)
            {
                if (upCount < 0)
                    upCount = TofUp.Count();
                if (downCount < 0)
                    downCount = TofDown.Count();
                for (int i = 0; i < upCount; i++)
                {
                    TofUp[i].Value = FormulasForCalculatedValues.TOF_ToTimeValueNanoSeconds(data.ToUInt32(offsetUp + i * 4), this.device.HS_CLOCK_PERIOD_NS);
                    if (i > 0)
                    {
                        // Period is the gap to the previous hit and is forced to 0 for a zero
                        // value; for example, 100 then 150 gives 50. The first hit's Period is
                        // never written here.
                        TofUp[i].Period = TofUp[i].Value == 0 ? 0 : TofUp[i].Value - TofUp[i - 1].Value;
                    }
                }

                for (int i = 0; i < downCount; i++)
                {
                    TofDown[i].Value = FormulasForCalculatedValues.TOF_ToTimeValueNanoSeconds(data.ToUInt32(offsetDn + i * 4), this.device.HS_CLOCK_PERIOD_NS);
                    if (i > 0)
                    {
                        TofDown[i].Period = TofDown[i].Value == 0 ? 0 : TofDown[i].Value - TofDown[i - 1].Value;
                    }
                }

                // The difference is taken only after both directions are filled.
                CalcDiff();

                CleanBuffers();

                OnPropertyChanged("TofUp");
                OnPropertyChanged("TofDown");
                OnPropertyChanged("TofDiff");
                OnPropertyChanged("Data");
            }

            /// <summary>
            /// Reads TempRawData.Count words starting by default at byte 554, then derives gains
            /// and time differences. The indices used go up to 9, so the collection needs at least
            /// ten entries.
            /// </summary>
            internal void ReadTemparature(byte[] data, UInt32 offset = 66 + 244 * 2)
            {
                int mi = 0;
                for (mi = 0; mi < TempRawData.Count; mi++)
                {
                    TempRawData[mi].Value = data.ToUInt32((int)offset + mi * 4);
                }

                // Calculate Temperature Delay Compensation Gain Correction
                var TM1_PORT1_RDSON_GAIN = FormulasForCalculatedValues.TemperatureRDSONCorrection1(TempRawData[1].Value, TempRawData[2].Value);
                // Port 1 uses raw words 0 to 3 and port 2 uses words 5 to 8; words 4 and 9 feed
                // the second sensor below.
                var TM1_PORT2_RDSON_GAIN = FormulasForCalculatedValues.TemperatureRDSONCorrection1(TempRawData[6].Value, TempRawData[7].Value);
                var TM1_PORT1_SCHMITT_GAIN = FormulasForCalculatedValues.TemperatureSchmittTrigerDelayCompensation(TempRawData[0].Value, TempRawData[3].Value, TempRawData[2].Value);
                var TM1_PORT2_SCHMITT_GAIN = FormulasForCalculatedValues.TemperatureSchmittTrigerDelayCompensation(TempRawData[5].Value, TempRawData[8].Value, TempRawData[7].Value);

                // The reference discharge times are corrected with each port's own gains and then
                // shared by both sensors' time differences.
                var TM1_PORT1_REF_TIME = FormulasForCalculatedValues.TemperatureReferencePortDischargeTime(TempRawData[2].Value, TM1_PORT1_RDSON_GAIN, TM1_PORT1_SCHMITT_GAIN);
                var TM1_PORT2_REF_TIME = FormulasForCalculatedValues.TemperatureReferencePortDischargeTime(TempRawData[7].Value, TM1_PORT2_RDSON_GAIN, TM1_PORT2_SCHMITT_GAIN);

                var TM1_PORT1_MES_TIME = FormulasForCalculatedValues.TemperatureMeasurePort1DischargeTime(TempRawData[3].Value, TM1_PORT1_RDSON_GAIN, TM1_PORT1_SCHMITT_GAIN);
                var TM1_PORT2_MES_TIME = FormulasForCalculatedValues.TemperatureMeasurePort1DischargeTime(TempRawData[8].Value, TM1_PORT1_RDSON_GAIN, TM1_PORT1_SCHMITT_GAIN);  //same as TM1_PORT1

                var TM1_PORT1_TIME_DIF = FormulasForCalculatedValues.TemperatureCalculation1(TM1_PORT1_MES_TIME, TM1_PORT1_REF_TIME);
                var TM1_PORT2_TIME_DIF = FormulasForCalculatedValues.TemperatureCalculation1(TM1_PORT2_MES_TIME, TM1_PORT2_REF_TIME);

                var TM1_GAIN = FormulasForCalculatedValues.TemperatureCalculation2(TM1_PORT1_TIME_DIF, TM1_PORT2_TIME_DIF,this.device.ConfigurationRegister.CR_FEP_MCTRL);





                // Temperature sensor 2 calculation
                var TM2_PORT1_MES_TIME = FormulasForCalculatedValues.TemperatureMeasurePort1DischargeTime(TempRawData[4].Value, TM1_PORT1_RDSON_GAIN, TM1_PORT1_SCHMITT_GAIN);
                var TM2_PORT2_MES_TIME = FormulasForCalculatedValues.TemperatureMeasurePort1DischargeTime(TempRawData[9].Value, TM1_PORT1_RDSON_GAIN, TM1_PORT1_SCHMITT_GAIN); //same as TM1_PORT1

                var TM2_PORT1_TIME_DIF = FormulasForCalculatedValues.TemperatureCalculation1(TM2_PORT1_MES_TIME, TM1_PORT1_REF_TIME);
                var TM2_PORT2_TIME_DIF = FormulasForCalculatedValues.TemperatureCalculation1(TM2_PORT2_MES_TIME, TM1_PORT2_REF_TIME);

                var TM2_GAIN = FormulasForCalculatedValues.TemperatureCalculation2(TM2_PORT1_TIME_DIF, TM2_PORT2_TIME_DIF,this.device.ConfigurationRegister.CR_FEP_MCTRL);

                // When the port-number flag is clear, the port-2 results of the first sensor and
                // the second sensor's gain are blanked with NaN.
                var C_TM_PORT_NO = this.device.ConfigurationRegister.CR_FEP_MCTRL.HasFlag(FrontEndControlFlags.C_TM_PORT_NO);

                if (!C_TM_PORT_NO)
                {
                    RM_TM1_PT2 = double.NaN;
                    RM_TM2_GAIN = double.NaN;
                    RM_TM2_PT2 = double.NaN;
                }
                else
                {
                    RM_TM1_PT2 = TM2_PORT1_TIME_DIF;
                    RM_TM2_GAIN = TM2_GAIN;
                    RM_TM2_PT2 = TM2_PORT2_TIME_DIF;
                };

                // The sequence flag controls the second sensor's time differences, so these writes
                // can replace values set in the block above.
                var C_TM_SQC_NO = this.device.ConfigurationRegister.CR_FEP_MCTRL.HasFlag(FrontEndControlFlags.C_TM_SQC_NO);
                if (!C_TM_SQC_NO)
                {
                    RM_TM2_PT2 = double.NaN;
                    RM_TM2_PT1 = double.NaN;
                }
                else if (C_TM_SQC_NO)
                {
                    RM_TM2_PT2 = TM2_PORT2_TIME_DIF;
                    RM_TM2_PT1 = TM1_PORT2_TIME_DIF;
                }

                // Applied last, so RM_TM2_PT2 is NaN whenever the port-number flag is clear, even
                // when the sequence flag is set.
                if (!C_TM_PORT_NO) { RM_TM2_PT2 = double.NaN; }

                // Restarts at index 0, so RDSON and REF for sensor 1 use words 0 and 1, and those
                // for sensor 2 use words 2 and 3.
                mi = 0;

                RM_TM1_GAIN = TM1_GAIN;
                RM_TM1_RDSON = FormulasForCalculatedValues.TemperatureMeasurement(TempRawData[mi++].Value);
                RM_TM1_REF = FormulasForCalculatedValues.TemperatureMeasurement(TempRawData[mi++].Value);
                RM_TM1_PT1 = TM1_PORT1_TIME_DIF;

                RM_TM2_RDSON = FormulasForCalculatedValues.TemperatureMeasurement(TempRawData[mi++].Value);
                RM_TM2_REF = FormulasForCalculatedValues.TemperatureMeasurement(TempRawData[mi++].Value);

                OnPropertyChanged("RM_TM1_GAIN");
                OnPropertyChanged("RM_TM1_RDSON");
                OnPropertyChanged("RM_TM1_REF");
                OnPropertyChanged("RM_TM1_PT1");
                OnPropertyChanged("RM_TM1_PT2");
                OnPropertyChanged("RM_TM2_GAIN");
                OnPropertyChanged("RM_TM2_RDSON");
                OnPropertyChanged("RM_TM2_REF");
                OnPropertyChanged("RM_TM2_PT1");
                OnPropertyChanged("RM_TM2_PT2");

                OnPropertyChanged("TempRawData");
                OnPropertyChanged("TempCalculatedData");
            }

            /// <summary>
            /// Calls Clear with the device's N_AVRG and N_DEV on every item of the eight display
            /// collections, then calls Update on each item.
            /// </summary>
            private void CleanBuffers()
            {
                foreach (var item in TofUp)
                {
                    item.Clear(this.device.N_AVRG, this.device.N_DEV);
                    item.Update();
                }
                foreach (var item in TofDown)
                {
                    item.Clear(this.device.N_AVRG, this.device.N_DEV);
                    item.Update();
                }
                foreach (var item in TofDiff)
                {
                    item.Clear(this.device.N_AVRG , this.device.N_DEV  );
                    item.Update();
                }
                foreach (var item in Data)
                {
                    item.Clear(this.device.N_AVRG, this.device.N_DEV);
                    item.Update();
                }
                foreach (var item in DataHSC)
                {
                    item.Clear(this.device.N_AVRG ,this.device.N_DEV  );
                    item.Update();
                }
                foreach (var item in AMPCalculated)
                {
                    item.Clear(this.device.N_AVRG, this.device.N_DEV  );
                    item.Update();
                }
                foreach (var item in DataZCDLVL)
                {
                    item.Clear(this.device.N_AVRG, this.device.N_DEV  );
                    item.Update();
                }
                foreach (var item in TofCalculated)
                {
                    item.Clear(this.device.N_AVRG, this.device.N_DEV);
                    item.Update();
                }



            }

            /// <summary>
            /// Resets only the amplitude collection, passing zero for both sizes.
            /// </summary>
            private void CleanAMPBuffer()
            {
                foreach (var item in AMPCalculated)
                {
                    item.Clear(0, 0);
                    item.Update();
                }
                
            }
        }
        /// <summary>
        /// Base for a region of device memory at address, length bytes long, with a shared data
        /// buffer. Subclasses supply the parsing in Read and the serialization in GenData.
        /// </summary>
        public class Memory : BindableBase
        {
            protected Ufc2 device;
            public MemoryDataBuffer buffer;
            protected ushort address;
            protected ushort length;

            internal Memory(Ufc2 device, MemoryDataBuffer buffer, ushort address, ushort length)
            {
                this.device = device;
                this.buffer = buffer;
                this.address = address;
                this.length = length;

                // Every buffer change reaches Buffer_PropertyChanged; the base handler does
                // nothing.
                buffer.PropertyChanged += Buffer_PropertyChanged;
            }

            /// <summary>
            /// The base versions throw NotSupportedException, so Clear, Reload or Commit on a
            /// subclass without the matching override fails.
            /// </summary>
            internal virtual void Read(byte[] data)
            {
                throw new NotSupportedException();
            }

            internal virtual byte[] GenData()
            {
                throw new NotSupportedException();
            }

            internal virtual void UpdateBuffer()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Parses an all-zero image of length bytes, resetting decoded values through the
            /// subclass Read.
            /// </summary>
            internal virtual void Clear()
            {
                Read(new byte[length]);
            }

            protected virtual void Buffer_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {

            }

            public virtual void Reload()
            {
                // Fetches length bytes from the device at address and parses them.
                Read(device.Read(address, length));
            }

            public virtual void Commit()
            {
                device.Write(address, GenData(), 0xFFFF);
            }
        }

        /// <summary>
        /// Binds one position of a Memory's buffer to bindable properties. disableDataChanged stops
        /// a read from the buffer from writing back, and a write from re-reading.
        /// </summary>
        public abstract class UiMemory : BindableBase
        {
            private string _Address;
            public string Address
            {
                get { return _Address; }
                set { SetProperty(ref _Address, value); }
            }

            private string _Name;
            public string Name
            {
                get { return _Name; }
                set { SetProperty(ref _Name, value); }
            }

            private string _DisplayName;
            public string DisplayName
            {
                get { return _DisplayName; }
                set { SetProperty(ref _DisplayName, value); }
            }

            protected Memory memory;

            protected int dataindex;

            /// <summary>
            /// Initial assignments run with the guard set, so they do not write to memory; the
            /// subscription is added only after the first ReadMemory.
            /// </summary>
            public UiMemory(Memory memory, int dataindex, string address, string name, string displayname)
            {
                this.memory = memory;
                this.dataindex = dataindex;
                disableDataChanged = true;
                Address = address;
                Name = name;
                DisplayName = displayname;
                ReadMemory();
                disableDataChanged = false;
                memory.PropertyChanged += Memory_PropertyChanged;
            }

            /// <summary>
            /// Re-reads on any property change of the memory, unless this object is already reading
            /// or writing.
            /// </summary>
            private void Memory_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (!disableDataChanged)
                {
                    disableDataChanged = true;
                    ReadMemory();
                    disableDataChanged = false;
                }
            }

            protected abstract void ReadMemory();

            protected abstract void WriteMemory();

            internal bool disableDataChanged = false;

            /// <summary>
            /// Calls WriteMemory on every set outside a read, even when the value did not change;
            /// the base result still reports whether it changed.
            /// </summary>
            protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
            {
                var res = base.SetProperty(ref storage, value, propertyName);
                if (!disableDataChanged)
                {
                    disableDataChanged = true;
                    WriteMemory();
                    disableDataChanged = false;
                }
                return res;
            }
        }
        /// <summary>
        /// Maps Value to the single buffer byte at dataindex.
        /// </summary>
        public class UiMemoryByte : UiMemory
        {
            private byte _Value;
            public byte Value
            {
                get { return _Value; }
                set { SetProperty(ref _Value, value); }
            }

            public UiMemoryByte(Memory memory, int dataindex, string address, string name, string displayname)
                : base(memory, dataindex, address, name, displayname) { }

            protected override void ReadMemory()
            {
                // Assigning Value here goes through SetProperty while the guard is set, so nothing
                // is written back.
                Value = memory.buffer.GetByte(dataindex);
            }

            protected override void WriteMemory()
            {
                memory.buffer.SetByte(Value, dataindex);
            }
        }
        public partial class UiMemoryDWord : UiMemory
        {
            private uint _Value;
            /// <summary>
            /// Setting Value goes through UiMemory.SetProperty, which calls WriteMemory unless a
            /// read is in progress.
            /// </summary>
            public uint Value
            {
                get { return _Value; }
                set { SetProperty(ref _Value, value); }
            }
        }


    }
}
