/*
 * Lists the remote-transmission signal kinds, stored in a byte, with Unknown = 0 as the default.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum TeletransmissionSignalType : byte
    {
        Unknown = 0,

        Thermometer = 1,

        RTD = 2,
        
        Transmitter = 3,
        
        Multiplexed = 4
    }
}
