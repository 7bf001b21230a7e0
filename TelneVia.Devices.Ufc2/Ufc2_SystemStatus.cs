using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        #region Variable

        private CommunicationStatusFlags _CommunicationStatusRegister;
        private InterruptFlags _InterruptFlagsRegister;
        private FrontendErrorFlags _FrontendErrorFlagsRegister;
        private FrontendStatusFlags _FrontendStatusFlagsRegister;
        private SystemStatusFlags _SystemStatusFlagsRegister;
        private SystemStatusFlags _Status;
        private SimpleStatus _FlaggedError;
        private bool _SystemResetDone;
        private double _DemonstratorBoardSupply;

        #endregion

        #region Properties

        /// <summary>
        /// Flag registers as last read by the flag register read commands.
        /// </summary>
        public CommunicationStatusFlags CommunicationStatusRegister
        {
            get { return _CommunicationStatusRegister; }
            set { SetProperty(ref _CommunicationStatusRegister, value); }
        }
        public InterruptFlags InterruptFlagsRegister
        {
            get { return _InterruptFlagsRegister; }
            set { SetProperty(ref _InterruptFlagsRegister, value); }
        }
        public FrontendErrorFlags FrontendErrorFlagsRegister
        {
            get { return _FrontendErrorFlagsRegister; }
            set { SetProperty(ref _FrontendErrorFlagsRegister, value); }
        }
        public FrontendStatusFlags FrontendStatusFlagsRegister
        {
            get { return _FrontendStatusFlagsRegister; }
            set { SetProperty(ref _FrontendStatusFlagsRegister, value); }
        }
        public SystemStatusFlags SystemStatusFlagsRegister
        {
            get { return _SystemStatusFlagsRegister; }
            set
            {
                SetProperty(ref _SystemStatusFlagsRegister, value);
                // Status also follows every system status register read, so it always holds the
                // newest flags, whether they came from a register read or a frame.
                Status = value;
            }
        }

        /// <summary>
        /// System status of the chip as last seen: by a system status register read or in a measurement frame.
        /// </summary>
        public SystemStatusFlags Status
        {
            get { return _Status; }
            private set { SetProperty(ref _Status, value); }
        }

        /// <summary>
        /// Error latched while measuring (a frame with ErrorMerged); cleared by StartMeasurement and ClearSystemStatusErrorFlag.
        /// </summary>
        public SimpleStatus FlaggedError
        {
            get { return _FlaggedError; }
            set { SetProperty(ref _FlaggedError, value); }
        }

        /// <summary>
        /// Error when the last frame read shows an error: frontend error flags or a FEP_ERR flag of its status registers.
        /// </summary>
        public SimpleStatus ErrorMerged
        {
            get
            {
                // Read once, so all five checks use the same buffer object.
                var fdb = FrontendDataBuffer;
                // Any nonzero FR_FEP_ERROR bit or any FEP_ERR flag in one of the four status words
                // counts as an error.
                bool error = fdb.FR_FEP_ERROR != 0
                    || fdb.FR_COM_STATUS.HasFlag(CommunicationStatusFlags.F_CS_FEP_ERR)
                    || fdb.FR_IRQ_STATUS.HasFlag(InterruptFlags.F_IS_FEP_ERR)
                    || fdb.FR_FEP_STATUS.HasFlag(FrontendStatusFlags.F_FS_FEP_ERR)
                    || fdb.FR_SYS_STATUS.HasFlag(SystemStatusFlags.F_SS_FEP_ERR);
                return error ? SimpleStatus.Error : SimpleStatus.None;
            }
        }

        /// <summary>
        /// Set after a system reset or measure mode off: the system status flags of a reset chip are to be expected.
        /// </summary>
        public bool SystemResetDone
        {
            get { return _SystemResetDone; }
            set { SetProperty(ref _SystemResetDone, value); }
        }

        /// <summary>
        /// The configuration registers were changed and not yet written to the chip.
        /// </summary>
        public bool ConfigurationDirty
        {
            // Computed from ConfigurationRegister on every get; this property raises no change
            // notification itself.
            get { return ConfigurationRegister.IsDirty; }
        }

        /// <summary>
        /// Supply voltage [V] of the demonstrator board (DemonstratorBoardSupplyRead).
        /// </summary>
        public double DemonstratorBoardSupply
        {
            get { return _DemonstratorBoardSupply; }
            set { SetProperty(ref _DemonstratorBoardSupply, value); }
        }

        #endregion

        #region Chip Functions

        /// <summary>
        /// Reads the system status flag register of the chip.
        /// </summary>
        /// <returns>the flags read</returns>
        public SystemStatusFlags ReloadSystemStatus()
        {
            // Returns the property as set during InvokeSystemStatus, not a separate copy of the
            // reply.
            InvokeSystemStatus(FlagRegisterReadParams.RC_SSF_RD);
            return SystemStatusFlagsRegister;
        }

        /// <summary>
        /// Clears the error flags of the chip (the FEP_ERR flags of the communication, interrupt and frontend status
        /// registers, EC_CLEAR_Error_Flags) and the latched FlaggedError.
        /// </summary>
        public void ClearSystemStatusErrorFlag()
        {
            Invoke(FlagRegisterClearParams.EC_CLEAR_Error_Flags);
            Invoke(FlagRegisterClearParams.None);
            // Reset only after both chip commands return; if one of them throws, FlaggedError
            // stays latched.
            FlaggedError = SimpleStatus.None;
        }

        /// <summary>
        /// Reads CR_USM_ANA_CTRL1 of the chip and writes it back with C_PGA_GPIO_SEL cleared, so that the GPIOs are
        /// not switched to the PGA stage 2 / service mode reference ladder while error flags and states are reset.
        /// </summary>
        /// <returns>the original register word, for ReWriteOriginalContent_CR_USM_ANA_CTRL1</returns>
        public uint ReadAndChange_CR_USM_ANA_CTRL1()
        {
            // CR_USM_ANA_CTRL1 is read as one 4-byte word.
            var original = Read((ushort)ConfigurationRegisterAddress.CR_USM_ANA_CTRL1, 4).ToUInt32();
            // Only the C_PGA_GPIO_SEL bits are cleared; all other bits are written back as read.
            var changed = original & ~(uint)AnalogControlFlags.C_PGA_GPIO_SEL;
            Write((ushort)ConfigurationRegisterAddress.CR_USM_ANA_CTRL1, ToByteParam(changed));
            // The unchanged word is returned; pass it to ReWriteOriginalContent_CR_USM_ANA_CTRL1
            // to restore the register.
            return original;
        }

        /// <summary>
        /// Writes the word returned by ReadAndChange_CR_USM_ANA_CTRL1 back into CR_USM_ANA_CTRL1 of the chip.
        /// </summary>
        public void ReWriteOriginalContent_CR_USM_ANA_CTRL1(uint original)
        {
            Write((ushort)ConfigurationRegisterAddress.CR_USM_ANA_CTRL1, ToByteParam(original));
        }

        #endregion
    }
}
