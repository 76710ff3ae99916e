/*
 * Describes a dew-point meter's technical indicators as two free-text fields, accuracy and measure
 * range, each set through SetPropertyValue; the constructor tags the instance with XmlNodeID as
 * its InterfaceID.
 */
using System;
using Cal2.MetrologyBase.Accuracy;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 露点仪技术指标基类
    /// </summary>
    [Serializable]
    public class DewpointMeterTechnicalIndicator : TechnicalIndicatorBase
    {
        public DewpointMeterTechnicalIndicator()
        {
            // Gives InterfaceID the same key as XmlNodeID for this indicator.
            this.InterfaceID = XmlNodeID;
        }

        /// <summary>
        /// Dom中的节点ID
        /// </summary>
        public const string XmlNodeID = "IDewpointMeter";


        private string _AccuracyInfo;
        /// <summary>
        /// 准确度  文字
        /// </summary>
        public string AccuracyInfo
        {
            get { return _AccuracyInfo; }
            set { SetPropertyValue(ref _AccuracyInfo, value, () => AccuracyInfo); }
        }

        private string _MeasureRangeInfo;
        /// <summary>
        /// 测量范围
        /// </summary>
        public string MeasureRangeInfo
        {
            get { return _MeasureRangeInfo; }
            set { SetPropertyValue(ref _MeasureRangeInfo, value, () => MeasureRangeInfo); }
        }
    }
}
