/*
 * Timer modes for starting a measurement; StartMeasurement defaults to Manual.
 */
using TelneVia.Common.Localization;

namespace TelneVia.Ufc2DemoSoftware.Models;

public enum MeasurementTimerMode
{
    Manual,
    InternalHighPerformance,
    InternalEconomic
}
