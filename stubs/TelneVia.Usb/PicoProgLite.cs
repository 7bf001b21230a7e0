// Stand-in for TelneVia.Usb.PicoProgLite of the maker's TelneVia.Usb library (not available anywhere):
// the PicoProg Lite (USB CDC) programmer with its UFC2 continuous read modes.
namespace TelneVia.Usb
{
    public class PicoProgLite : PicoProgInterface
    {
        public enum UFC2ContinuousReadOperationMode
        {
            SingleCycle_1,
            SingleCycle_2,
            SingleCycle_3,
            BatchCycle
        }

        public UFC2ContinuousReadOperationMode ContinuousReadMode { get; private set; }

        public PicoProgLite(PicoProg.Ufc2EvalBoard board) : base(board, PicoProgInterfaceType.PicoProgLite)
        {
        }

        public void EnableReadModeBatchCycle() => EnableReadMode(UFC2ContinuousReadOperationMode.BatchCycle);

        public void EnableReadModeSingleCycle_1() => EnableReadMode(UFC2ContinuousReadOperationMode.SingleCycle_1);

        public void EnableReadModeSingleCycle_2() => EnableReadMode(UFC2ContinuousReadOperationMode.SingleCycle_2);

        public void EnableReadModeSingleCycle_3() => EnableReadMode(UFC2ContinuousReadOperationMode.SingleCycle_3);

        /// <summary>
        /// Leaves the debug (continuous read) state of the PicoProg Lite.
        /// </summary>
        public void StopDebug()
        {
            DisableReadMode();
        }

        /// <summary>
        /// The IO interface that the board is wired to.
        /// </summary>
        public IoInterfaceType ReadActiveInterface(bool force)
        {
            return IoType;
        }

        private void EnableReadMode(UFC2ContinuousReadOperationMode mode)
        {
            ContinuousReadMode = mode;
            EnableReadMode();
        }
    }
}
