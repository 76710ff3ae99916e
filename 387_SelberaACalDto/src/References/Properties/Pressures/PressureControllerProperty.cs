using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Pressures
{
    /// <summary>
    /// Property of a pressure controller standard: its range and control stability.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.PressureController)]
    public class PressureControllerProperty : StandardInstrumentProperty
    {
        public PressureControllerProperty()
        {
            Type = StandardInstrumentPropertyType.PressureController;
        }

        public PhysicalQuantityRange Range { get; set; }

        public PhysicalQuantity ControlStability { get; set; }

        public double ControlStabilityTime { get; set; }
    }
}
