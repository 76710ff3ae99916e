/*
 * Serializable startup logo choice with two members; the first is the zero default.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    using System;

    [Serializable]
    public enum StartupLogosModel
    {
        Telveria = 0,
        ConST = 1,
    }
}
