using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties
{
    /// <summary>
    /// Property of a temperature standard: its measuring range. Used as is for a plain temperature
    /// gauge, and as the base of the sensor properties.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.TemperatureBaseIndicator)]
    public class TemperaturesPropertyBase : StandardInstrumentProperty
    {
        public TemperaturesPropertyBase()
        {
            Type = StandardInstrumentPropertyType.TemperatureBaseIndicator;
        }

        public PhysicalQuantityRange Range { get; set; }
    }
}
