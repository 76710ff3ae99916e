/*
 * Holds a humidity controller's technical indicators: a humidity range, a humidity fluctuation
 * with its numeric time, and temperature and humidity evenness as display text. Each property
 * stores through the inherited SetPropertyValue. The constructor gives every property a value, so
 * none starts null. Unlike ThermoControllerTechnicalIndicator, it has no temperature range or
 * fluctuation, only the temperature evenness text.
 */
using System.Xml.Serialization;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    ///  湿度控制器类
    /// </summary>
    [XmlInclude(typeof(TemperatureRange)), XmlInclude(typeof(Temperature))]
    [XmlInclude(typeof(HumidityRange)), XmlInclude(typeof(Humidity))]
    public class HygroControllerTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IHygroController";

        private HumidityRange _HumidityRange;

        /// <summary>
        /// 湿度量程
        /// </summary>
        public HumidityRange HumidityRange
        {
            get { return _HumidityRange; }
            set { SetPropertyValue(ref _HumidityRange, value, () => HumidityRange); }
        }

        private Humidity _HumidityFluctuation;

        /// <summary>
        /// 湿度波动度
        /// </summary>
        public Humidity HumidityFluctuation
        {
            get { return _HumidityFluctuation; }
            set { SetPropertyValue(ref _HumidityFluctuation, value, () => HumidityFluctuation); }
        }

        /// <summary>
        /// Numeric time for HumidityFluctuation with no unit kept beside it; the constructor sets
        /// it to 30.
        /// </summary>
        private double _HumidityFluctuationTime;

        /// <summary>
        /// 波动度时间
        /// </summary>
        public double HumidityFluctuationTime
        {
            get { return _HumidityFluctuationTime; }
            set { SetPropertyValue(ref _HumidityFluctuationTime, value, () => HumidityFluctuationTime); }
        }

        private string _TemperartureEvenness;

        /// <summary>
        /// 温度均匀性
        /// </summary>
        public string TemperartureEvenness
        {
            get { return _TemperartureEvenness; }
            set { SetPropertyValue(ref _TemperartureEvenness, value, () => TemperartureEvenness); }
        }

        private string _HumidityEvenness;

        /// <summary>
        /// 湿度均匀性
        /// </summary>
        public string HumidityEvenness
        {
            get { return _HumidityEvenness; }
            set { SetPropertyValue(ref _HumidityEvenness, value, () => HumidityEvenness); }
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        public HygroControllerTechnicalIndicator()
        {
            // The humidity values are built from bare numbers with no unit argument, unlike the
            // sibling controllers' temperatures, which pass TemperatureUnit.C.
            this.HumidityRange = new HumidityRange(5, 95);
            this.HumidityFluctuation = new Humidity(0.3);
            this.HumidityFluctuationTime = 30;
            // One string covers three temperature bands (-30 to -10, -10 to 50 and 50 to 91.5 °C),
            // each with its own limit. It is the same default as
            // ThermoControllerTechnicalIndicator's, and nothing here splits or checks it.
            this.TemperartureEvenness = "≤0.3℃(-30℃~-10℃)，≤0.2℃(-10℃~50℃)，≤0.3℃(50℃~91.5℃)";
            // Two humidity bands, 5 to 80 and 80 to 95 %RH, each with its own limit, again held as
            // plain text.
            this.HumidityEvenness = "≤0.8%RH(5%RH~80%RH)，≤1.0%RH(80%RH~95%RH)";
        }
    }
}
