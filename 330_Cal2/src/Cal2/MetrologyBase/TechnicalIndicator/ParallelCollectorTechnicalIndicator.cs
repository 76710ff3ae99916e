/*
 * Holds a parallel collector's indicators as two free-text values, a measuring-range description
 * and an accuracy description, and tags each new instance with its node ID.
 */
using System;
using System.Xml.Serialization;


namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 并联采集器类
    /// </summary>
    [Serializable]
    public class ParallelCollectorTechnicalIndicator : TechnicalIndicatorBase, IMultimeterMeasureTechinicalIndicatorInfo
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IParallelCollector";

        public ParallelCollectorTechnicalIndicator()
        {
            // Inside this class, XmlNodeID means the hiding constant, so InterfaceID becomes
            // "IParallelCollector" rather than the base class's value.
            InterfaceID = XmlNodeID;
        }

        /// <summary>
        /// Starts null; no default text is set.
        /// </summary>
        private string _MeasureRangeInfo;

        /// <summary>
        /// 测量范围的描述字符串
        /// </summary>
        public string MeasureRangeInfo
        {
            get { return _MeasureRangeInfo; }
            set { SetPropertyValue(ref _MeasureRangeInfo, value, () => MeasureRangeInfo); }
        }

        
        private string _AccuracyInfo;

        /// <summary>
        /// 精度的描述信息
        /// </summary>
        public string AccuracyInfo
        {
            get { return _AccuracyInfo; }
            set { SetPropertyValue(ref _AccuracyInfo, value, () => AccuracyInfo); }
        }
    }
}
