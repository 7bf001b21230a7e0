/*
 * Supplies the HelpInfo model that holds help content.
 */
using TelneVia.Ufc2DemoSoftware.Models;

namespace TelneVia.Ufc2DemoSoftware.Services.Interfaces;

public interface IHelpService
{
    HelpInfo GetHelpInfo();
}
