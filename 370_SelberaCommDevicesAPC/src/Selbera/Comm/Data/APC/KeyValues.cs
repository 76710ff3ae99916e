using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// A key of the APC. The codes are those the "OKEYVALUE" command reads and writes
    /// (<see cref="Selbera.Comm.Devices.APCBase.GetKeyValue"/>).
    /// </summary>
    public enum KeyValues
    {
        /// <summary>
        /// No key (the calibrator answers "NULL").
        /// </summary>
        NULL = -1,
        /// <summary>
        /// The digit 0.
        /// </summary>
        NUM0 = 0,
        /// <summary>
        /// The digit 1.
        /// </summary>
        NUM1 = 1,
        /// <summary>
        /// The digit 2.
        /// </summary>
        NUM2 = 2,
        /// <summary>
        /// The digit 3.
        /// </summary>
        NUM3 = 3,
        /// <summary>
        /// The digit 4.
        /// </summary>
        NUM4 = 4,
        /// <summary>
        /// The digit 5.
        /// </summary>
        NUM5 = 5,
        /// <summary>
        /// The digit 6.
        /// </summary>
        NUM6 = 6,
        /// <summary>
        /// The digit 7.
        /// </summary>
        NUM7 = 7,
        /// <summary>
        /// The digit 8.
        /// </summary>
        NUM8 = 8,
        /// <summary>
        /// The digit 9.
        /// </summary>
        NUM9 = 9,
        /// <summary>
        /// The minus sign.
        /// </summary>
        NEG = 10,
        /// <summary>
        /// The decimal point.
        /// </summary>
        DOT = 11,
        /// <summary>
        /// Soft key 1.
        /// </summary>
        F1 = 12,
        /// <summary>
        /// Soft key 2.
        /// </summary>
        F2 = 13,
        /// <summary>
        /// Soft key 3.
        /// </summary>
        F3 = 14,
        /// <summary>
        /// Soft key 4.
        /// </summary>
        F4 = 15,
        /// <summary>
        /// Up.
        /// </summary>
        UP = 16,
        /// <summary>
        /// Down.
        /// </summary>
        DOWN = 17,
        /// <summary>
        /// Left.
        /// </summary>
        LEFT = 18,
        /// <summary>
        /// Right.
        /// </summary>
        RIGHT = 19,
        /// <summary>
        /// Clear. Codes 20 to 23 are not read back by the driver; that clear is 20 is an assumption.
        /// </summary>
        CLEAR = 20,
        /// <summary>
        /// HART.
        /// </summary>
        HART = 24,
        /// <summary>
        /// Standby.
        /// </summary>
        STANDBY = 25,
        /// <summary>
        /// Setup.
        /// </summary>
        SETUP = 26,
        /// <summary>
        /// Save.
        /// </summary>
        SAVE = 27,
        /// <summary>
        /// Task.
        /// </summary>
        TASK = 28,
        /// <summary>
        /// Vent.
        /// </summary>
        VENT = 29,
        /// <summary>
        /// Enter.
        /// </summary>
        ENTER = 30,
        /// <summary>
        /// Escape.
        /// </summary>
        ESC = 31
    }
}
