namespace Selbera.Comm.Data.Fluke5720
{
    #region NameSpaces

    using System;

    #endregion

    /// <summary>
    /// Selects which current output path is in use. The names follow the instrument's own output
    /// terms and are kept as they stand, because other code may compare them by name as well as by
    /// value.
    /// </summary>
    [Serializable]
    public enum CurrentTypes
    {
        /// <summary>
        /// Default value (zero), so an uninitialised field or a freshly created struct holding this
        /// type reads as the normal current output.
        /// </summary>
        NORMAL,
        /// <summary>
        /// Current delivered on the auxiliary output path rather than the normal one.
        /// </summary>
        AUX,
        /// <summary>
        /// Current routed through the external amplifier named here. Appending new members after
        /// this one keeps the existing numeric values unchanged, which matters for any stored or
        /// serialized data that holds them as numbers.
        /// </summary>
        IB5725,
        _NULL = 3,
    }

    /// <summary>
    /// 5700 Event Status Register
    /// </summary>
    [Serializable]
    struct ESR
    {
        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined15;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined14;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined13;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined12;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined11;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined10;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined9;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined8;

        /// <summary>
        /// Power On
        /// </summary>
        public bool PON;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined6;

        /// <summary>
        /// Command Error
        /// </summary>
        public bool CME;

        /// <summary>
        /// Execution Error
        /// </summary>
        public bool EXE;

        /// <summary>
        /// Device-dependant Error
        /// </summary>
        public bool DDE;

        /// <summary>
        /// Query Error
        /// </summary>
        public bool QYE;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined1;

        /// <summary>
        /// Operation Complete
        /// </summary>
        public bool OPC;
    }

    /// <summary>
    /// The 5700 status register
    /// </summary>
    [Serializable]
    struct ISR
    {
        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined15;

        /// <summary>
        /// Reserved*
        /// </summary>
        public bool Undefined14;

        /// <summary>
        /// Repeat mode busy
        /// </summary>
        public bool RPTBUSY;

        /// <summary>
        /// Settled
        /// </summary>
        public bool SETTLED;

        /// <summary>
        /// Remote mode
        /// </summary>
        public bool REMOTE;

        /// <summary>
        /// Wideband state
        /// </summary>
        public bool WBND;

        /// <summary>
        /// Scale State
        /// </summary>
        public bool SCALE;

        /// <summary>
        /// Offset State
        /// </summary>
        public bool OFFSET;

        /// <summary>
        /// Phase Lock State
        /// </summary>
        public bool PLOCK;

        /// <summary>
        /// Phase Shift State
        /// </summary>
        public bool PSHFT;

        /// <summary>
        /// Range Lock State
        /// </summary>
        public bool RLOCK;

        /// <summary>
        /// Range Compliance State
        /// </summary>
        public bool RCOMP;

        /// <summary>
        /// Output Boost State
        /// </summary>
        public bool BOOST;

        /// <summary>
        /// 5 wire sense state
        /// </summary>
        public bool EXSENS;

        /// <summary>
        /// External Guard State
        /// </summary>
        public bool EXGARD;

        /// <summary>
        /// Operation State
        /// </summary>
        public bool OPER;
    }
}
