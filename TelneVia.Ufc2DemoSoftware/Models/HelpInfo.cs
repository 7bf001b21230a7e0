/*
 * Bindable pair of a help text and a flag saying whether to show it, both raising change
 * notification through the base class's SetProperty.
 */
using At2Tools.Data;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class HelpInfo : BindableBase
    {
        public bool ShowHelp
        {
            get => showHelp;
            set => SetProperty(ref showHelp, value);
        }
        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        private bool showHelp;
        private string text;
    }
}
