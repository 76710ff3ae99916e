/*
 * Indicator for a temperature and humidity chamber: temperature and humidity ranges, the
 * fluctuation of each with a time figure, display resolutions, and evenness statements as free
 * text. The constructor fills a full set of defaults. The using aliases fix which Humidity,
 * HumidityRange, Temperature and TemperatureRange types these names mean here, and the XmlInclude
 * attributes register the same four types with XmlSerializer.
 */
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using System.Xml.Serialization;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
    using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

    [XmlInclude(typeof(TemperatureRange))]
    [XmlInclude(typeof(Temperature))]
    [XmlInclude(typeof(HumidityRange))]
    [XmlInclude(typeof(Humidity))]
    public class ThermohygroBoxTechnicalIndicator : TechnicalIndicatorBase
    {
        public const string XmlNodeID = "IThermohygroBox";

        /// <summary>
        /// The reference fields hold typed values; the time and resolution fields are plain doubles
        /// with no unit attached.
        /// </summary>
        TemperatureRange _TemperatureRange;
        HumidityRange _HumidityRange;
        Temperature _TemperatureFluctuation;
        double _TemperatureFluctuationTime;
        Humidity _HumidityFluctuation;
        double _HumidityFluctuationTime;
        double _TemperatureResolution;
        double _HumidityResolution;
        /// <summary>
        /// Evenness is kept as display text, not numbers, so nothing here can check a reading
        /// against it.
        /// </summary>
        string _TemperartureEvenness;
        string _HumidityEvenness;

        public TemperatureRange TemperatureRange
        {
            get
            {
                return _TemperatureRange;
            }
            set
            {
                SetPropertyValue(ref _TemperatureRange, value, "TemperatureRange");
            }
        }
        public HumidityRange HumidityRange
        {
            get
            {
                return _HumidityRange;
            }
            set
            {
                SetPropertyValue(ref _HumidityRange, value, "HumidityRange");
            }
        }
        public Temperature TemperatureFluctuation
        {
            get
            {
                return _TemperatureFluctuation;
            }
            set
            {
                SetPropertyValue(ref _TemperatureFluctuation, value, "TemperatureFluctuation");
            }
        }
        public double TemperatureFluctuationTime
        {
            get
            {
                return _TemperatureFluctuationTime;
            }
            set
            {
                SetPropertyValue(ref _TemperatureFluctuationTime, value, "TemperatureFluctuationTime");
            }
        }
        public Humidity HumidityFluctuation
        {
            get
            {
                return _HumidityFluctuation;
            }
            set
            {
                SetPropertyValue(ref _HumidityFluctuation, value, "HumidityFluctuation");
            }
        }
        public double HumidityFluctuationTime
        {
            get
            {
                return _HumidityFluctuationTime;
            }
            set
            {
                SetPropertyValue(ref _HumidityFluctuationTime, value, "HumidityFluctuationTime");
            }
        }
        public double TemperatureResolution
        {
            get
            {
                return _TemperatureResolution;
            }
            set
            {
                SetPropertyValue(ref _TemperatureResolution, value, "TemperatureResolution");
            }
        }
        public double HumidityResolution
        {
            get
            {
                return _HumidityResolution;
            }
            set
            {
                SetPropertyValue(ref _HumidityResolution, value, "HumidityResolution");
            }
        }
        public string TemperartureEvenness
        {
            get
            {
                return _TemperartureEvenness;
            }
            set
            {
                SetPropertyValue(ref _TemperartureEvenness, value, "TemperartureEvenness");
            }
        }
        public string HumidityEvenness
        {
            get
            {
                return _HumidityEvenness;
            }
            set
            {
                SetPropertyValue(ref _HumidityEvenness, value, "HumidityEvenness");
            }
        }

        /// <summary>
        /// XmlSerializer calls this parameterless constructor before assigning stored values, so
        /// any element missing from the XML keeps the default set here.
        /// </summary>
        public ThermohygroBoxTechnicalIndicator()
        {
            // Temperature range -30 to 95 °C; the humidity range 5 to 95 is built with no unit
            // argument.
            this.TemperatureRange = new TemperatureRange(-30, 95, TemperatureUnit.C);
            this.HumidityRange = new HumidityRange(5, 95);
            // Temperature fluctuation 0.05 °C and humidity fluctuation 0.3, each paired with a
            // time figure of 30 whose unit the code does not record.
            this.TemperatureFluctuation = new Temperature(0.05, TemperatureUnit.C);
            this.TemperatureFluctuationTime = 30;
            this.HumidityFluctuation = new Humidity(0.3);
            this.HumidityFluctuationTime = 30;
            // Both resolutions default to 0.01.
            this.TemperatureResolution = 0.01;
            this.HumidityResolution = 0.01;
            // Fixed default texts listing a limit per band, such as ≤0.2℃ between -10℃ and 50℃;
            // they are stored as written and not drawn from the language resources.
            this.TemperartureEvenness = "≤0.3℃(-30℃~-10℃)，≤0.2℃(-10℃~50℃)，≤0.3℃(50℃~91.5℃)";
            this.HumidityEvenness = "≤0.8%RH(5%RH~80%RH)，≤1.0%RH(80%RH~95%RH)";
        }

    }
}
