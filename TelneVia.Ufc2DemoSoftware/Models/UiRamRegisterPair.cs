/*
 * Pairs a UI memory register with a RAM register and copies the RAM data into the UI register on
 * request.
 */
using TelneVia.Devices.Ufc2;
using At2Tools.Data;
using System.Linq;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class UiRamRegisterPair : BindableBase
    {
        private Ufc2.Memory uiRegister;
        public Ufc2.Memory UiRegister {
            get => uiRegister;
            set => SetProperty(ref uiRegister, value);
        }
        private Ufc2.Memory ramRegister;
        public Ufc2.Memory RamRegister {
            get => ramRegister;
            set => SetProperty(ref ramRegister, value);
        }

        public void CopyFromRamToUi()
        {
            // Picks the CopyDataFromThisTo overload whose first parameter matches the RAM
            // register's runtime type, then calls it with the UI register. With no RAM register
            // nothing happens, and with no matching overload First throws.
            RamRegister?.GetType().GetMethods()
                .Where(m => m.Name == "CopyDataFromThisTo")
                .Where(m => m.GetParameters()[0].ParameterType == RamRegister?.GetType())
                .First()?.Invoke(RamRegister, new object[] { UiRegister });
        }
    }
}
