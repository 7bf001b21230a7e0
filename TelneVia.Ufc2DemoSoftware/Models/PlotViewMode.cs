/*
 * Plot view choices, passed as the parameter of the graphs view model's ChangePlotViewModeCommand.
 */
namespace TelneVia.Ufc2DemoSoftware.Models;

public enum PlotViewMode
{
    Full,
    Jump,
    Slide
}
