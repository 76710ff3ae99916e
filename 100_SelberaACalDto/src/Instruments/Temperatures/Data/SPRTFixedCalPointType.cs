/*
 * Names SPRT fixed calibration points in a byte, and Rtp = 0 is the default value.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum SPRTFixedCalPointType : byte
    {
        Rtp = 0,

        Ag = 1,

        Al = 2,

        Zn = 3,

        Sn = 4,

        In = 5,

        Ga = 6,

        Hg = 7,

        Ar = 8
    }
}
