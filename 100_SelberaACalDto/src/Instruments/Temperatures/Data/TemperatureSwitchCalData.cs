/*
 * Holds temperature switch output types and control modes. The control modes step by ten, with
 * Unknown = 0, and HighAndLow = 30 is a separate value, not a flag sum.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum TemperatureSwitchType : byte
    {
        None = 0,

        Dry = 1,

        NPN = 2,

        PNP = 3,

        Wet = 4
    }

    public enum TemperatureSwitchControlType : byte
    {
        Unknown = 0,
        High = 10,
        Low = 20,
        HighAndLow = 30
    }
}
