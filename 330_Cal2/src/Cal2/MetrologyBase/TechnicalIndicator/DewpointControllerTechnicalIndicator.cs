/*
 * Holds a dewpoint controller's technical indicators: a temperature range, a dewpoint fluctuation
 * with a numeric fluctuation time, and a dewpoint evenness kept as free text. Each setter passes
 * its backing field by reference, with a lambda naming the property, to the inherited
 * SetPropertyValue. The constructor sets all four, so a new instance starts at -20 to 20 °C, 0.1
 * °C, 30 and the text 0.1℃. The XmlInclude attributes let XmlSerializer recognise the range,
 * temperature and humidity types wherever they appear in the object graph.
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
    /// 露点控制器类
    /// </summary>
    [XmlInclude(typeof(TemperatureRange)), XmlInclude(typeof(Temperature))]
    [XmlInclude(typeof(HumidityRange)), XmlInclude(typeof(Humidity))]
    public class DewpointControllerTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IDewpointController";

        /// <summary>
        /// Set to -20 to 20 °C by the constructor, through the property rather than directly.
        /// </summary>
        private TemperatureRange _TemperatureRange;

        /// <summary>
        /// 温度范围
        /// </summary>
        public TemperatureRange TemperatureRange
        {
            get { return _TemperatureRange; }
            // The lambda gives the base setter the property name as a compile-checked expression
            // rather than a string literal, so renaming the property keeps the two in step.
            set { SetPropertyValue(ref _TemperatureRange, value, () => TemperatureRange); }
        }

        /// <summary>
        /// Evenness is text rather than a Temperature, so it can carry a unit or band wording;
        /// nothing in this class parses it.
        /// </summary>
        private string _DewpointEvenness;

        /// <summary>
        /// 露点均匀性
        /// </summary>
        public string DewpointEvenness
        {
            get { return _DewpointEvenness; }
            set { SetPropertyValue(ref _DewpointEvenness, value, () => DewpointEvenness); }
        }

        /// <summary>
        /// A Temperature value that carries its own unit; it is 0.1 °C after construction.
        /// </summary>
        private Temperature _DewpointFluctuation;

        /// <summary>
        /// 露点波动度
        /// </summary>
        public Temperature DewpointFluctuation
        {
            get { return _DewpointFluctuation; }
            set { SetPropertyValue(ref _DewpointFluctuation, value, () => DewpointFluctuation); }
        }

        /// <summary>
        /// Plain number with no unit stored beside it; it pairs with DewpointFluctuation and the
        /// constructor sets it to 30.
        /// </summary>
        private double _DewpointFluctuationTime;

        /// <summary>
        /// 露点波动度时间
        /// </summary>
        public double DewpointFluctuationTime
        {
            get { return _DewpointFluctuationTime; }
            set { SetPropertyValue(ref _DewpointFluctuationTime, value, () => DewpointFluctuationTime); }
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        public DewpointControllerTechnicalIndicator()
        {
            /// <summary>
            /// 温度量程
            /// </summary>
            TemperatureRange = new TemperatureRange(-20, 20, TemperatureUnit.C);
            /// <summary>
            /// 露点波动度
            /// </summary>
            DewpointFluctuation = new Temperature(0.1, TemperatureUnit.C);
            /// <summary>
            /// 波动度时间
            /// </summary>
            DewpointFluctuationTime = 30;
            /// <summary>
            /// 露点均匀性
            /// </summary>
            this.DewpointEvenness = "0.1℃";
        }
    }
}
