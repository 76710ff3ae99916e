/*
 * Holds RTD element and wiring options. RTDWireType is int-backed because its Unknown member is
 * -1, and the wire counts equal their enum values, apart from Wire2To4 = 5.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum RTDComponentType : byte
    {
        Unknown = 0,
        WireWound = 1,
        Membrane = 2
    }

    public enum RTDWireType
    {
        Unknown = -1,
        Wire2 = 2,
        Wire3 = 3,
        Wire4 = 4,
        Wire2To4 = 5
    }
}
