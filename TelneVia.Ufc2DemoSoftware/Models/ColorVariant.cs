/*
 * Pairs a variant number with a WPF color and exposes the color's string form.
 */
using System.Windows.Media;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class ColorVariant
    {
        public int Variant { get; set; }
        public Color Color { get; set; }
        public string ColorCode => Color.ToString();

        public ColorVariant(int variant, Color color)
        {
            Variant = variant;
            Color = color;
        }

        /// <summary>
        /// Variant text that does not parse as an integer leaves Variant at 0.
        /// </summary>
        public ColorVariant(string variantText, Color color)
        {
            Color = color;
            if (int.TryParse(variantText, out int variant)) {
                Variant = variant;
            }
        }
    }
}
