/*
 * Holds a named palette made of a list of numbered color variants.
 */
using System.Collections.Generic;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class ColorPalette
    {
        public string Name { get; set; }
        public List<ColorVariant> Variants { get; set;}
    }
}
