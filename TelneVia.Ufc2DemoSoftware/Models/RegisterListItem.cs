/*
 * One row of a register list: a 16-bit address, a 32-bit value and a display name, each raising
 * change notification when set.
 */
using At2Tools.Data;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class RegisterListItem : BindableBase
    {
        public ushort Address
        {
            get => address;
            set => SetProperty(ref address, value);
        }
        public uint Value
        {
            get => value;
            // this.value names the field, because the setter's implicit parameter is also called
            // value.
            set => SetProperty(ref this.value, value);
        }
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        private ushort address;
        private uint value;
        private string name;
    }
}
