/*
 * Describes a multimeter's technical indicators: a measure standard, a list of corrections, and
 * free-text measure range and accuracy, each set through SetPropertyValue. The constructor tags
 * the instance with XmlNodeID as its InterfaceID. The XmlInclude list names the temperature,
 * humidity, voltage, current and resistance types that XmlSerializer may meet in base-typed
 * members.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Accuracy;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 多用表技术指标基类
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Temperature))]
    [XmlInclude(typeof(TemperatureRange))]
    [XmlInclude(typeof(HumidityRange))]
    [XmlInclude(typeof(Humidity))]
    [XmlInclude(typeof(VoltageRange))]
    [XmlInclude(typeof(Voltage))]
    [XmlInclude(typeof(CurrentRange))]
    [XmlInclude(typeof(Current))]
    [XmlInclude(typeof(Resistance))]
    [XmlInclude(typeof(ResistanceRange))]
    public class MultimeterTechnicalIndicator : TechnicalIndicatorBase, IMultimeterMeasureTechinicalIndicatorInfo
    {
        /// <summary>
        /// Sets InterfaceID to the "IMultimeter" key held in XmlNodeID.
        /// </summary>
        public MultimeterTechnicalIndicator() { this.InterfaceID = XmlNodeID; }

        /// <summary>
        /// Dom中的节点ID
        /// </summary>
        public const string XmlNodeID = "IMultimeter";

        public string _MeasureStandard;
        /// <summary>
        /// 测量标准值
        /// </summary>
        public string MeasureStandard
        {
            get { return _MeasureStandard; }
            // Notified under the literal name "MeasureStandard", which must match the property if
            // it is renamed.
            set { SetPropertyValue(ref _MeasureStandard, value, "MeasureStandard"); }
        }

        private ObservableCollection<CorrectionBase> _CorrectionList;
        /// <summary>
        /// 修正项目
        /// </summary>
        public ObservableCollection<CorrectionBase> CorrectionList
        {
            get { return _CorrectionList; }
            set { SetPropertyValue(ref _CorrectionList, value, () => CorrectionList); }
        }
        /// <summary>
        /// 修正项目文字描述
        /// </summary>
        public string CorrectionStr
        {
            // Recomputed on each read; shows only the first correction's text, and is empty when
            // the list is null or has no items.
            get { return CorrectionList == null || CorrectionList.Count == 0 ? string.Empty : CorrectionList.FirstOrDefault().ToString(); }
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

        private string _AccuracyInfo;
        /// <summary>
        /// 准确度  文本内容
        /// </summary>
        public string AccuracyInfo
        {
            get { return _AccuracyInfo; }
            set { SetPropertyValue(ref _AccuracyInfo, value, () => AccuracyInfo); }
        }

    }
}
