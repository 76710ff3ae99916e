using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.References.Properties.Thermohygrometers
{
    /// <summary>
    /// Property of a dew point meter standard: range and accuracy texts.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.DewpointMeterTechnicalIndicator)]
    public class DewpointMeterTechnicalIndicatorProperty : StandardInstrumentProperty
    {
        public DewpointMeterTechnicalIndicatorProperty()
        {
            Type = StandardInstrumentPropertyType.DewpointMeterTechnicalIndicator;
        }

        public string MeasureRange { get; set; }

        public string Accuracy { get; set; }
    }
}
