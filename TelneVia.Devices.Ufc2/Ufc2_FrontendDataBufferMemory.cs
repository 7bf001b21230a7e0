using System;
using System.Collections.Generic;
using TelneVia.Usb;
using static TelneVia.Usb.PicoProgInterface;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        /// <summary>
        /// The frontend data buffer: the status and the results of the frames read in measure mode.
        /// </summary>
        public partial class FrontendDataBufferMemory : Memory
        {
            #region Variable

            /// <summary>
            /// TOF hit words per direction in the PicoProg frame.
            /// </summary>
            private const int TofHitItems = 61;

            /// <summary>
            /// Bytes of one measurement cycle in a PicoProg Lite frame: the combined status, then the bundle.
            /// </summary>
            private const int PplCycleSize = (int)FrontendDataBufferAddress.COMBINED_STATUS_SIZE_PPL + (int)FrontendDataBufferAddress.USM_BUNDLE_SIZE;

            /// <summary>
            /// Length of a PicoProg (HID) frame in bytes.
            /// </summary>
            private const ushort FrameLength = 620;

            /// <summary>
            /// Called after each bundle read: the results are new.
            /// </summary>
            public Action UpdateUi;

            #endregion

            /// <summary>
            /// The memory spans the whole 620-byte frame from offset 0.
            /// </summary>
            internal FrontendDataBufferMemory(Ufc2 device, MemoryDataBuffer buffer)
                : base(device, buffer, 0, FrameLength)
            {
                // Data interleaves per hit: Data[3i] is hit i+1 up, Data[3i+1] down, Data[3i+2]
                // diff; the logger columns follow this order.
                for (int i = 0; i < TofHitItems; i++)
                {
                    TofUp.Add(new FDBItem("TOF Hit " + (i + 1) + " Up", i + 1, 0));
                    TofDown.Add(new FDBItem("TOF Hit " + (i + 1) + " Down", i + 1, 1));
                    TofDiff.Add(new FDBItem("TOF Hit " + (i + 1) + " Diff", i + 1, 2));
                    // Data holds the same objects as the three lists, so a value set through TofUp
                    // also shows in Data.
                    Data.Add(TofUp[i]);
                    Data.Add(TofDown[i]);
                    Data.Add(TofDiff[i]);
                }
                // This order fixes the indexes the RM_AMPL* setters write: 0 is AM1 Up through 5,
                // AM3 Down.
                string[] amplitudes = { "AM1 Up", "AM1 Down", "AM2 Up", "AM2 Down", "AM3 Up", "AM3 Down" };
                for (int i = 0; i < amplitudes.Length; i++)
                {
                    AMPCalculated.Add(new FDBItem(amplitudes[i] + " [mV]", i + 1));
                }
                // Index 2 is the diff item that RM_TOF_MULTIHIT_DIFF_Calculated and its Average
                // use.
                string[] tof = { "TOF Up Multi Hit Avg", "TOF Down Multi Hit Avg", "Diff TOF Multi Hit Avg", "Sum TOF Multi Hit Avg" };
                for (int i = 0; i < tof.Length; i++)
                {
                    TofCalculated.Add(new FDBItem(tof[i] + " [ns]", i + 1));
                }
                DataHSC.Add(new FDBItem("HS Clock Raw", 1));
                // Index 0 is raw and index 1 in mV, as the ZCD_LVL_RAW and RM_ZC_LVL setters
                // expect.
                DataZCDLVL.Add(new FDBItem("ZCD Level Raw", 1));
                DataZCDLVL.Add(new FDBItem("ZCD Level [mV]", 2));
                string[] temperature = { "GAIN", "RDSON", "REF", "PT1", "PT2" };
                for (int i = 0; i < 2 * temperature.Length; i++)
                {
                    // Items 0-4 belong to task 1 and 5-9 to task 2 while Number keeps counting: i
                    // = 7 gives "TM2 REF", Number 8, Tag 2.
                    var task = i / temperature.Length + 1;
                    TempRawData.Add(new FDBItem("TM" + task + " " + temperature[i % temperature.Length], i + 1, task));
                }
            }

            #region PicoProg Lite frames

            /// <summary>
            /// PicoProg Lite SingleCycle_1: combined status (14 bytes), then the bundle.
            /// </summary>
            internal void Read_PPL_SingleCycle_1(byte[] data)
            {
                // Status, then bundle, then UpdateUi, so handlers see the whole cycle; UpdateUi is
                // skipped while nobody has subscribed.
                ReadCombinedDeviceStatus(data, PicoProgInterfaceType.USBCDC);
                ReadBundle(data);
                UpdateUi?.Invoke();
            }

            /// <summary>
            /// PicoProg Lite SingleCycle_2: combined status, the bundle, then the 10 temperature words.
            /// </summary>
            internal void Read_PPL_SingleCycle_2(byte[] data)
            {
                ReadCombinedDeviceStatus(data, PicoProgInterfaceType.USBCDC);
                ReadBundle(data);
                // The temperature words follow right after the status and bundle of the cycle.
                ReadTemparature(data, PplCycleSize);
                UpdateUi?.Invoke();
            }

            /// <summary>
            /// PicoProg Lite SingleCycle_3: combined status, the bundle, then C_TOF_HIT_NO TOF words up and as many down.
            /// </summary>
            internal void Read_PPL_SingleCycle_3(byte[] data)
            {
                ReadCombinedDeviceStatus(data, PicoProgInterfaceType.USBCDC);
                ReadBundle(data);
                var hits = (int)C_TOF_HIT_NO;
                // Down words begin after all C_TOF_HIT_NO up words of 4 bytes each, though at most
                // 61 per direction are stored: 70 hits put down at PplCycleSize + 280 and keep 61
                // of each.
                ReadTOF(data, PplCycleSize, PplCycleSize + hits * 4, Math.Min(hits, TofHitItems), Math.Min(hits, TofHitItems));
                UpdateUi?.Invoke();
            }

            #endregion

            #region Status

            public CommunicationStatusFlags FR_COM_STATUS { get; set; }
            public InterruptFlags FR_IRQ_STATUS { get; set; }
            public uint FR_FEP_BUNDLE_NO { get; set; }
            public FrontendErrorFlags FR_FEP_ERROR { get; set; }
            public FrontendStatusFlags FR_FEP_STATUS { get; set; }
            public SystemStatusFlags FR_SYS_STATUS { get; set; }
            public FrontEndControlFlags CR_FEP_MCTRL { get; set; }
            public uint C_TM_RATE { get; set; }
            public UltrasonicProcessingFlags CR_USM_PROC { get; set; }
            public C_USM_MHIT_BATCH C_USM_MHIT_BATCH { get; set; }
            public C_USM_PWD_MODE C_USM_PWD_MODE { get; set; }
            public uint C_TOF_MULTIHIT_NO { get; set; }
            public UltrasonicHitControlFlags CR_USM_HIT_CTRL { get; set; }
            public uint C_TOF_HIT_NO { get; set; }

            /// <summary>
            /// Update and error flags of the last bundle.
            /// </summary>
            public USMFrontendStatusFlags StatusFlags { get; set; }

            #endregion

            #region Results

            public byte RM_TOF_HIT_NUM_UP { get; set; }
            public byte RM_TOF_HIT_NUM_DN { get; set; }

            /// <summary>
            /// Sum of the multi hits (40 bit, HS clock periods with 16 fractional bits).
            /// </summary>
            public ulong RM_TOF_MULTIHIT_UP { get; set; }
            public ulong RM_TOF_MULTIHIT_DN { get; set; }

            public double RAW_PW1_FHL_UP { get; set; }
            public double RAW_PW2_FHL_UP { get; set; }
            public double RM_PW_ZCL_UP { get; set; }
            public double RAW_PW1_FHL_DN { get; set; }
            public double RAW_PW2_FHL_DN { get; set; }
            public double RM_PW_DN_ZCL { get; set; }

            /// <summary>
            /// Pulse width ratios.
            /// </summary>
            public double RM_PW1_FHL_UP { get; set; }
            public double RM_PW2_FHL_UP { get; set; }
            public double RM_PW1_DN_FHL { get; set; }
            public double RM_PW2_DN_FHL { get; set; }

            /// <summary>
            /// Supply voltages [V].
            /// </summary>
            public double RM_VCC { get; set; }
            public double RM_VDD { get; set; }

            /// <summary>
            /// Measured HS clock [MHz].
            /// </summary>
            public double RM_HSO_CALIB { get; set; }
            /// <summary>
            /// Each such setter also gives the matching list item a sample, which counts toward its
            /// average even when the value repeats.
            /// </summary>
            public uint HSC_RAW { get; set { field = value; DataHSC[0].Value = value; } }

            /// <summary>
            /// Zero-cross level [mV].
            /// </summary>
            public double RM_ZC_LVL { get; set { field = value; DataZCDLVL[1].Value = value; } }
            public uint ZCD_LVL_RAW { get; set { field = value; DataZCDLVL[0].Value = value; } }

            /// <summary>
            /// Amplitudes [mV].
            /// </summary>
            public double RM_AMPL1_UP { get; set { field = value; AMPCalculated[0].Value = value; } }
            public double RM_AMPL1_DN { get; set { field = value; AMPCalculated[1].Value = value; } }
            public double RM_AMPL2_UP { get; set { field = value; AMPCalculated[2].Value = value; } }
            public double RM_AMPL2_DN { get; set { field = value; AMPCalculated[3].Value = value; } }
            public double RM_AMPL3_UP { get; set { field = value; AMPCalculated[4].Value = value; } }
            public double RM_AMPL3_DN { get; set { field = value; AMPCalculated[5].Value = value; } }

            /// <summary>
            /// Multi hit TOF averages [ns].
            /// </summary>
            public double RM_TOF_MULTIHIT_UP_Calculated { get; set { field = value; TofCalculated[0].Value = value; } }
            public double RM_TOF_MULTIHIT_DN_Calculated { get; set { field = value; TofCalculated[1].Value = value; } }
            public double RM_TOF_MULTIHIT_DIFF_Calculated
            {
                get;
                set
                {
                    field = value;
                    TofCalculated[2].Value = value;
                    // The flow rate is derived from the diff, so its bindings are told too.
                    device.OnPropertyChanged("CalculatedFlowRate");
                }
            }
            public double RM_TOF_MULTIHIT_SUM_Calculated { get; set { field = value; TofCalculated[3].Value = value; } }
            /// <summary>
            /// Reflects the last Update of the item, not the latest set.
            /// </summary>
            public double RM_TOF_MULTIHIT_DIFF_Calculated_Average => TofCalculated[2].Average;

            public double FDB_US_TOF_SUM_OF_ALL_U_AVG => RM_TOF_MULTIHIT_UP_Calculated;
            public double FDB_US_TOF_SUM_OF_ALL_D_AVG => RM_TOF_MULTIHIT_DN_Calculated;
            public double FDB_US_TOF_SUM_OF_ALL_DIFF_AVG => RM_TOF_MULTIHIT_DIFF_Calculated;

            /// <summary>
            /// The first three TOF hits [ns].
            /// </summary>
            public double US_TOF_0_U => TofUp[0].Value;
            public double US_TOF_1_U => TofUp[1].Value;
            public double US_TOF_2_U => TofUp[2].Value;
            public double US_TOF_0_D => TofDown[0].Value;
            public double US_TOF_1_D => TofDown[1].Value;
            public double US_TOF_2_D => TofDown[2].Value;

            /// <summary>
            /// Temperatures [C] of port 1 and 2 (GAIN: over both sequences; PT1/PT2: of sequence 1/2) and discharge times [ns].
            /// </summary>
            public double RM_TM1_GAIN { get; set; }
            public double RM_TM1_RDSON { get; set; }
            public double RM_TM1_REF { get; set; }
            public double RM_TM1_PT1 { get; set; }
            public double RM_TM1_PT2 { get; set; }
            public double RM_TM2_GAIN { get; set; }
            public double RM_TM2_RDSON { get; set; }
            public double RM_TM2_REF { get; set; }
            public double RM_TM2_PT1 { get; set; }
            public double RM_TM2_PT2 { get; set; }

            /// <summary>
            /// The calculated temperature [C] of port 1.
            /// </summary>
            public double TempCalculatedData => RM_TM1_GAIN;

            public uint RM_TDC_CALIB_VAL { get; set; }

            #endregion

            #region Result lists

            /// <summary>
            /// TOF hits [ns]; Data holds them all, up (Tag 0), down (Tag 1) and diff (Tag 2) per hit.
            /// </summary>
            public IList<FDBItem> TofUp { get; } = new List<FDBItem>();
            public IList<FDBItem> TofDown { get; } = new List<FDBItem>();
            public IList<FDBItem> TofDiff { get; } = new List<FDBItem>();
            public IList<FDBItem> Data { get; } = new List<FDBItem>();

            public IList<FDBItem> TofCalculated { get; } = new List<FDBItem>();
            public IList<FDBItem> AMPCalculated { get; } = new List<FDBItem>();
            public IList<FDBItem> DataHSC { get; } = new List<FDBItem>();
            public IList<FDBItem> DataZCDLVL { get; } = new List<FDBItem>();

            /// <summary>
            /// Raw temperature words: task (port) 1 with Tag 1, then task 2 with Tag 2.
            /// </summary>
            public IList<FDBItem> TempRawData { get; } = new List<FDBItem>();

            #endregion
        }
    }
}
