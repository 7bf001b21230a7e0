// Stand-in for TelneVia.Usb.PicoProgInterface of the maker's TelneVia.Usb library (not available anywhere):
// the PicoProg programmer that passes remote commands and RAM access on to the board plugged into it.
using System;
using System.Collections.Generic;
using TelneVia.Usb.PicoProg;

namespace TelneVia.Usb
{
    public class PicoProgInterface
    {
        public enum PicoProgInterfaceType
        {
            HID,
            PicoProg = HID,
            USBCDC,
            PicoProgLite = USBCDC,
            IODummy,
            PicoProgDummy = IODummy
        }

        private static readonly List<PicoProgInterface> connected = new List<PicoProgInterface>();
        private static int serialCount;

        protected readonly Ufc2EvalBoard board;
        protected bool readMode;

        public event Action Disconnected;

        public PicoProgInterfaceType Type { get; }

        public IoInterfaceType IoType => board?.IoType ?? IoInterfaceType.NotConnected;

        /// <summary>
        /// The USB serial number of the programmer.
        /// </summary>
        public string SerialNumber { get; }

        public PicoProgInterface(Ufc2EvalBoard board) : this(board, PicoProgInterfaceType.PicoProg)
        {
        }

        protected PicoProgInterface(Ufc2EvalBoard board, PicoProgInterfaceType type)
        {
            this.board = board;
            Type = type;
            SerialNumber = $"{type}-{System.Threading.Interlocked.Increment(ref serialCount):D4}";
        }

        /// <summary>
        /// The PicoProg interfaces plugged in over USB: the one stand-in evaluation board, on a PicoProg.
        /// </summary>
        public static IList<PicoProgInterface> GetConnectedInterfaces()
        {
            lock (connected)
            {
                if (connected.Count == 0)
                    connected.Add(new PicoProgInterface(new Ufc2EvalBoard()));
                return connected.ToArray();
            }
        }

        public string ReadPicoProgFirmwareVersion()
        {
            return board?.FirmwareVersion ?? "";
        }

        /// <summary>
        /// Sends a remote command word (opcode in the upper 6 bits, parameter in the lower 10) with its payload, or null.
        /// </summary>
        public virtual void Write(ushort word, byte[] data)
        {
            board.Write(word, data);
        }

        /// <summary>
        /// Sends a remote command word and returns the len bytes that the board answers.
        /// </summary>
        public virtual byte[] Read(ushort word, byte[] data, ushort len)
        {
            return board.Read(word, data, len);
        }

        public virtual void EnableReadMode()
        {
            readMode = true;
        }

        public virtual void DisableReadMode()
        {
            readMode = false;
        }

        /// <summary>
        /// One frame of measurement data while in read mode, else null.
        /// </summary>
        public virtual byte[] ContinuousRead()
        {
            return readMode ? board.ReadFrame(this) : null;
        }

        /// <summary>
        /// Raises Disconnected: the board is no longer reachable.
        /// </summary>
        protected void OnDisconnected()
        {
            Disconnected?.Invoke();
        }
    }
}
