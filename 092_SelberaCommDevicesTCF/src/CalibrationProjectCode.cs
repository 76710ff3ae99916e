/*
 * Defines four calibration project codes with explicit values from 6 to 9, and no member equals
 * zero.
 */
namespace Selbera.Comm.Devices.TCF
{
    using System.Runtime.CompilerServices;

    public enum CalibrationProjectCode
    {
        TC1 = 6,
        TC1_Cold = 8,
        TC2 = 7,
        TC2_Cold = 9
    }
}
