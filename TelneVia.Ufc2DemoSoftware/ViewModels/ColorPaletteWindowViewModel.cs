/*
 * Loads a XAML resource dictionary of colors and groups its Color entries into palettes by key.
 * All but the last three characters of a key name the palette, and the last three name the
 * variant. Keys of three characters or fewer and values that are not Color are skipped. Palettes
 * keep the order their first key was met, and their variants are sorted in descending order.
 */
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;
using TelneVia.Ufc2DemoSoftware.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using At2Tools.Common.Utilities;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class ColorPaletteWindowViewModel : IColorPaletteWindowViewModel
    {
        public ObservableCollection<ColorPalette> ColorPalettes { get; set; } = new ObservableCollection<ColorPalette>();

        public ColorPaletteWindowViewModel()
        {
            var dict = new ResourceDictionary();
            dict.Source = Utils.getAbsoluteResourceUri("Styles/TelneViaColors.xaml");

            var palettes = new List<ColorPalette>();

            foreach (var key in dict.Keys)
            {
                if ((key as string).Length > 3)
                {
                    Color color;
                    if (dict[key] is Color c)
                    {
                        color = c;
                    }
                    else
                        continue;

                    // For example, a key "Blue500" gives palette name "Blue" and variant "500".
                    // Keys that share a prefix end up in one palette.
                    var name = (key as string).Substring(0, (key as string).Length - 3);
                    var varstr = (key as string).Substring((key as string).Length - 3);
                    var variant = new ColorVariant(varstr, color);
                    var palette = palettes.Where(p => p.Name == name).FirstOrDefault();
                    if (palette == null)
                        palettes.Add(new ColorPalette() { Name = name, Variants = new List<ColorVariant>() { variant } });
                    else
                        palette.Variants.Add(variant);
                }
            }

            foreach (var palette in palettes)
            {
                // The sort is by the variant value in descending order, and it replaces each
                // palette's list before the palette is published to the bound collection.
                palette.Variants = palette.Variants.OrderByDescending(v => v.Variant).ToList();
                ColorPalettes.Add(palette);
            }
        }
    }
}
