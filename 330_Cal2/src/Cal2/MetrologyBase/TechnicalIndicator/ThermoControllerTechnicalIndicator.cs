/*
 * Holds a temperature controller's technical indicators: a temperature range, a temperature
 * fluctuation with its numeric time, and temperature evenness as display text. Each setter passes
 * its field by reference, with a naming lambda, to the inherited SetPropertyValue. The constructor
 * sets all four (-30 to 95 °C, 0.05 °C, 30 and a three-band evenness string), so none starts null.
 * The XmlInclude attributes make the range, temperature and humidity types known to XmlSerializer.
 */
using System.Xml.Serialization;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
    using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

    /// <summary>
    /// 温度控制器类
    /// </summary>
    [XmlInclude(typeof(TemperatureRange)), XmlInclude(typeof(Temperature))]
    [XmlInclude(typeof(HumidityRange)), XmlInclude(typeof(Humidity))]
    public class ThermoControllerTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IThermoController";

        /// <summary>
        /// Starts as -30 to 95 °C, set by the constructor through the property.
        /// </summary>
        private TemperatureRange _TemperatureRange;

        /// <summary>
        /// 温度量程
        /// </summary>
        public TemperatureRange TemperatureRange
        {
            get { return _TemperatureRange; }
            set { SetPropertyValue(ref _TemperatureRange, value, () => TemperatureRange); }
        }

        /// <summary>
        /// Carries its unit with the value; it starts at 0.05 °C.
        /// </summary>
        private Temperature _TemperatureFluctuation;

        /// <summary>
        /// 温度波动度
        /// </summary>
        public Temperature TemperatureFluctuation
        {
            get { return _TemperatureFluctuation; }
            set { SetPropertyValue(ref _TemperatureFluctuation, value, () => TemperatureFluctuation); }
        }

        /// <summary>
        /// Number only, with no unit; it pairs with TemperatureFluctuation and is 30 after
        /// construction.
        /// </summary>
        private double _TemperatureFluctuationTime;

        /// <summary>
        /// 波动度时间
        /// </summary>
        public double TemperatureFluctuationTime
        {
            get { return _TemperatureFluctuationTime; }
            set { SetPropertyValue(ref _TemperatureFluctuationTime, value, () => TemperatureFluctuationTime); }
        }

        /// <summary>
        /// Free text that carries its own limits and bands. The default is the same string
        /// HygroControllerTechnicalIndicator uses, and nothing checks it against TemperatureRange.
        /// </summary>
        private string _TemperartureEvenness;

        /// <summary>
        /// 温度均匀性
        /// </summary>
        public string TemperartureEvenness
        {
            get { return _TemperartureEvenness; }
            set { SetPropertyValue(ref _TemperartureEvenness, value, () => TemperartureEvenness); }
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        public ThermoControllerTechnicalIndicator()
        {
            /// <summary>
            /// 温度量程
            /// </summary>
            this.TemperatureRange = new TemperatureRange(-30, 95, TemperatureUnit.C);
            /// <summary>
            /// 温度波动度
            /// </summary>
            this.TemperatureFluctuation = new Temperature(0.05, TemperatureUnit.C);
            /// <summary>
            /// 温度波动度时间
            /// </summary>
            this.TemperatureFluctuationTime = 30;
            /// <summary>
            /// 温度均匀性 
            /// </summary>
            this.TemperartureEvenness = "≤0.3℃(-30℃~-10℃)，≤0.2℃(-10℃~50℃)，≤0.3℃(50℃~91.5℃)";
        }
    }
}
