/*
 * Exposes a replaceable, observable collection of color palettes for a palette window to bind to.
 */
using TelneVia.Ufc2DemoSoftware.Models;
using System.Collections.ObjectModel;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IColorPaletteWindowViewModel
{
    ObservableCollection<ColorPalette> ColorPalettes { get; set; }
}
