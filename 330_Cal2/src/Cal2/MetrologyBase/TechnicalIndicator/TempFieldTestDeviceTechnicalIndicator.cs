/*
 * Holds a test device's indicators as a single free-text measuring specification, stored through
 * SetPropertyValue and left null until assigned, since no default is set.
 */
namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 温度场筛选试验箱类
    /// </summary>
    public class TempFieldTestDeviceTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "ITempFieldTestDevice";

        private string _MeasureTechnicalIndicator;

        /// <summary>
        /// 测量技术指标
        /// </summary>
        public string MeasureTechnicalIndicator
        {
            get { return _MeasureTechnicalIndicator; }
            set { SetPropertyValue(ref _MeasureTechnicalIndicator, value, () => MeasureTechnicalIndicator); }
        }
    }
}
