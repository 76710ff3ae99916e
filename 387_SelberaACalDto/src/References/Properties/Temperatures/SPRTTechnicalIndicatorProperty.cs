using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.References.Properties.Temperatures
{
    /// <summary>
    /// Property of a standard platinum resistance thermometer: range and wiring.
    /// </summary>
    [StandardInstrumentPropertyTypeLocator(StandardInstrumentPropertyType.SPRTTechnicalIndicator)]
    public class SPRTTechnicalIndicatorProperty : TemperaturesPropertyBase
    {
        public SPRTTechnicalIndicatorProperty()
        {
            Type = StandardInstrumentPropertyType.SPRTTechnicalIndicator;
        }

        public RTDWireType WireType { get; set; }

        /// <summary>Nominal graduation (Pt25 or Pt100).</summary>
        public SPRTGraduationTypeProperty GraduationType { get; set; }

        /// <summary>Resistance at the triple point of water, in ohms.</summary>
        public double Rtp { get; set; }

        /// <summary>High-range deviation function coefficient a.</summary>
        public double a { get; set; }

        /// <summary>High-range deviation function coefficient b.</summary>
        public double b { get; set; }

        /// <summary>High-range deviation function coefficient c.</summary>
        public double c { get; set; }

        /// <summary>High-range deviation function coefficient d.</summary>
        public double d { get; set; }

        /// <summary>Low-range deviation function coefficient a4.</summary>
        public double a4 { get; set; }

        /// <summary>Low-range deviation function coefficient b4.</summary>
        public double b4 { get; set; }

        /// <summary>Resistance ratio at 100 °C.</summary>
        public double? W100 { get; set; }

        /// <summary>Resistance ratio at 660.323 °C.</summary>
        public double W660_323 { get; set; }

        /// <summary>Deviation function used above 0.01 °C.</summary>
        public SPRT_HR_Type HRType { get; set; }

        /// <summary>Deviation function used below 0.01 °C.</summary>
        public SPRT_LR_Type LRType { get; set; }
    }
}
