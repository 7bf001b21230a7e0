/*
 * Keeps two shared lists of SeriesLogger objects: one for time-of-flight and flow series, one for
 * temperature series. Both are built from a device's frontend data buffer and handed to callers as
 * live collections. InitializeDataBuffers fills each list only while it is empty, and
 * ClearDataBuffers stops every logger and empties both lists. Both of these methods raise
 * DataBuffersChanged so listeners can fetch the collections again. Start, pause and stop are
 * passed on to every logger in both lists, time-of-flight list first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TelneVia.Devices.Ufc2;
using TelneVia.Ufc2DemoSoftware.Localization;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;

namespace TelneVia.Ufc2DemoSoftware.Services
{
    public class DataCacheService : IDataCacheService
    {
        #region interfaces
        public event EventHandler DataBuffersChanged;

        /// <summary>
        /// Passed as the size argument to every SeriesLogger created in InitializeDataBuffers.
        /// </summary>
        public uint BufferSize { get; } = 400000;

        /// <summary>
        /// A null device does nothing, and the event is not raised. A list that already holds
        /// loggers is left as it is, so ClearDataBuffers must run first to rebuild the loggers
        /// against a different device.
        /// </summary>
        public void InitializeDataBuffers(Ufc2 deviceInterface)
        {
            if (deviceInterface != null)
            {
                if (tofLoggers.Count == 0)
                {
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofDiff, deviceInterface.FrontendDataBuffer, "FDB_US_TOF_SUM_OF_ALL_DIFF_AVG", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofUp, deviceInterface.FrontendDataBuffer, "FDB_US_TOF_SUM_OF_ALL_U_AVG", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofDown, deviceInterface.FrontendDataBuffer, "FDB_US_TOF_SUM_OF_ALL_D_AVG", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofUp0, deviceInterface.FrontendDataBuffer, "US_TOF_0_U", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofUp1, deviceInterface.FrontendDataBuffer, "US_TOF_1_U", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofUp2, deviceInterface.FrontendDataBuffer, "US_TOF_2_U", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofDown0, deviceInterface.FrontendDataBuffer, "US_TOF_0_D", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofDown1, deviceInterface.FrontendDataBuffer, "US_TOF_1_D", BufferSize));
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeTofDown2, deviceInterface.FrontendDataBuffer, "US_TOF_2_D", BufferSize));
                    // Unlike the other series, the flow logger takes the device object itself as
                    // its source, not its frontend data buffer.
                    tofLoggers.Add(new SeriesLogger(Strings.GraphsTypeCalculatedFlow, deviceInterface, "CalculatedFlowRate", BufferSize));
                }
                if (temperatureLoggers.Count == 0)
                {
                    temperatureLoggers.Add(new SeriesLogger(Strings.GraphsTypeTemperatureTm1Pt1, deviceInterface.FrontendDataBuffer, "RM_TM1_PT1", BufferSize));
                    temperatureLoggers.Add(new SeriesLogger(Strings.GraphsTypeTemperatureTm1Pt2, deviceInterface.FrontendDataBuffer, "RM_TM1_PT2", BufferSize));
                    temperatureLoggers.Add(new SeriesLogger(Strings.GraphsTypeTemperatureTm2Pt1, deviceInterface.FrontendDataBuffer, "RM_TM2_PT1", BufferSize));
                    temperatureLoggers.Add(new SeriesLogger(Strings.GraphsTypeTemperatureTm2Pt2, deviceInterface.FrontendDataBuffer, "RM_TM2_PT2", BufferSize));
                    temperatureLoggers.Add(new SeriesLogger(Strings.GraphsTypeTemperatureTmAveragePt1, deviceInterface.FrontendDataBuffer, "RM_TM1_GAIN", BufferSize));
                    temperatureLoggers.Add(new SeriesLogger(Strings.GraphsTypeTemperatureTmAveragePt2, deviceInterface.FrontendDataBuffer, "RM_TM2_GAIN", BufferSize));
                }

                // Raised whenever a device is given, even when both lists were already filled and
                // nothing was added.
                DataBuffersChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the static ObservableCollection itself, not a copy, so later adds and clears are
        /// visible through the returned reference.
        /// </summary>
        public ICollection<SeriesLogger> GetTofDataCacheLoggers()
        {
            return tofLoggers;
        }

        public ICollection<SeriesLogger> GetTemperatureDataCacheLoggers()
        {
            return temperatureLoggers;
        }

        /// <summary>
        /// Loggers are stopped before they are removed, because once the lists are cleared this
        /// service can no longer reach them to stop them.
        /// </summary>
        public void ClearDataBuffers()
        {
            StopCapturingAll();
            tofLoggers.Clear();
            temperatureLoggers.Clear();

            DataBuffersChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing until InitializeDataBuffers has filled the lists.
        /// </summary>
        public void StartCapturingAll()
        {
            foreach (SeriesLogger l in tofLoggers)
            {
                l.Start();
            }
            foreach (SeriesLogger l in temperatureLoggers)
            {
                l.Start();
            }
        }

        public void PauseCapturingAll()
        {
            foreach (SeriesLogger l in tofLoggers)
            {
                l.Pause();
            }
            foreach (SeriesLogger l in temperatureLoggers)
            {
                l.Pause();
            }
        }

        public void StopCapturingAll()
        {
            foreach (SeriesLogger l in tofLoggers)
            {
                l.Stop();
            }
            foreach (SeriesLogger l in temperatureLoggers)
            {
                l.Stop();
            }
        }
        #endregion

        #region construction
        public DataCacheService()
        {

        }
        #endregion

        #region private
        /// <summary>
        /// Static, so every DataCacheService instance shares these same two lists and their
        /// loggers.
        /// </summary>
        private static ObservableCollection<SeriesLogger> tofLoggers = new ObservableCollection<SeriesLogger>();
        private static ObservableCollection<SeriesLogger> temperatureLoggers = new ObservableCollection<SeriesLogger>();
        #endregion
    }
}
