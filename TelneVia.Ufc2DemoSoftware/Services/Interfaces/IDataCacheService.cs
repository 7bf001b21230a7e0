/*
 * A contract for caching ToF and temperature series loggers. Buffers are set up for a given device
 * interface, capture can be started, paused, stopped or cleared, and DataBuffersChanged reports
 * changes to the buffers.
 */
using System;
using System.Collections.Generic;

namespace TelneVia.Ufc2DemoSoftware.Services.Interfaces;

public interface IDataCacheService
{
    event EventHandler? DataBuffersChanged;

    uint BufferSize { get; }

    ICollection<Models.SeriesLogger> GetTofDataCacheLoggers();

    ICollection<Models.SeriesLogger> GetTemperatureDataCacheLoggers();

    void InitializeDataBuffers(Devices.Ufc2.Ufc2 deviceInterface);

    void ClearDataBuffers();

    void PauseCapturingAll();

    void StartCapturingAll();

    void StopCapturingAll();
}
