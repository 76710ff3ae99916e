/*
 * Numbers keypad keys: UnKnown is -1 and NULL is 0, and each later key is one more than the one
 * before, so SETUP is 1 and S25 is 31.
 */
using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 按键数值（与<see cref="KeyPadValues.h"/>对应。）
    /// </summary>
    [Serializable()]
    public enum KeyValues
    {
        UnKnown = -1,
        NULL = 0,
        /// <summary>
        /// Values here are implicit, so adding or moving a member shifts every code after it.
        /// </summary>
        SETUP,
        SAVE,
        ESC,
        ENTER,
        LEFT,
        RIGHT,
        UP,
        DOWN,
        NEG,
        NUM7, 
        NUM4,
        NUM1,
        F1,
        F2,
        F3,
        F4,
        NUM0,
        NUM8,
        NUM5,
        NUM2,
        MEAS,       //V/mA
        STAT,       //Ma<->mV
        ZERO,       //.
        TASK,       //+/-
        DOT,
        NUM9,
        NUM6,
        NUM3,
        SRC,
        S100,
        S25
    }
}
