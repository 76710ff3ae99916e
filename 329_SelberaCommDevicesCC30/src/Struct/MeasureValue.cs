/*
 * Holds one decoded GetMeasureValue reply: function, scaled reading, raw AD value.
 */
using Selbera.Domain;
using Selbera.Comm.Devices.CC30.Enum;

namespace Selbera.Comm.Devices.CC30.Struct
{
    public struct MeasureValue
    {
        public MeasureItem Item;
        public PhysicalQuantity Value;
        public double ADValue;
    }
}
