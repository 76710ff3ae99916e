/*
 * Values A4B4 = 0 and A5B5 = 1, with None = -1 for no choice.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum SPRT_LR_Type
    {
        A4B4 = 0,

        A5B5 = 1,

        None = -1
    }
}
