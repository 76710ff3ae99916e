/*
 * Unknown is -1, so a zero-initialized field holds an unnamed value.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum CheapMetalType
    {
        Unknown = -1,

        BaseMetal = 1,

        Sheathed = 2,
    }
}
