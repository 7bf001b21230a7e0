/*
 * Values held in the main window view model's ActiveContext, with ultrasonic, temperature and
 * common entries grouped by prefix.
 */
namespace TelneVia.Ufc2DemoSoftware.Models;

public enum NavigationContext
{
    Dashboard,
    UltrasonicResults,
    UltrasonicFireBurst,
    UltrasonicDriverPga,
    UltrasonicRecvProcessing,
    UltrasonicTofHit,
    TemperatureResults,
    CommonCommunication,
    CommonTaskTiming,
    CommonMeasureTaskControls
}
