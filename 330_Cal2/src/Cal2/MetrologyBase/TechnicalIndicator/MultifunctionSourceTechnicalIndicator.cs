/*
 * Defines technical-indicator models for a multifunction source and a multiplex channel switch.
 * The source indicator stores a measure standard, a list of corrections, and free-text measure
 * range and accuracy, each set through SetPropertyValue. Its constructor tags it with XmlNodeID as
 * its InterfaceID. The channel switch stores a parasitic potential as a number plus a separate
 * unit.
 */
using System;
using System.Linq;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Accuracy;
using Selbera.Domain;
using System.Collections.ObjectModel;
using System.Xml.Serialization;


namespace Cal2.MetrologyBase.TechnicalIndicator
{
    /// <summary>
    /// 多功能电源技术指标基类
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
    [XmlInclude(typeof(Frequency))]
    [XmlInclude(typeof(FrequencyRange))]
    public class MultifunctionSourceTechnicalIndicator : TechnicalIndicatorBase, IMultimeterMeasureTechinicalIndicatorInfo
    {
        /// <summary>
        /// The XmlInclude list lets XmlSerializer write and read base-typed members that hold these
        /// temperature, humidity, voltage, current, resistance or frequency types; a new quantity
        /// type stored here needs its own entry.
        /// </summary>
        public MultifunctionSourceTechnicalIndicator() { InterfaceID = XmlNodeID; }
        /// <summary>
        /// Dom中的节点ID
        /// </summary>
        public const string XmlNodeID = "IMultiSource";

        public string _MeasureStandard;
        /// <summary>
        /// 测量标准值
        /// </summary>
        public string MeasureStandard
        {
            get { return _MeasureStandard; }
            // Notification uses the literal name "MeasureStandard" rather than a lambda, so
            // renaming the property needs this string changed too.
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
            // Computed on each read: empty for a null or empty list, otherwise only the first
            // correction's ToString; later corrections are not shown.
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
        /// 准确度  文字
        /// </summary>
        public string AccuracyInfo
        {
            get { return _AccuracyInfo; }
            set { SetPropertyValue(ref _AccuracyInfo, value, () => AccuracyInfo); }
        }
    }

    /// <summary>
    /// 通道切换器
    /// </summary>
    public class MultiplexChannelSwitchTechnicalIndicator : TechnicalIndicatorBase
    {
        /// <summary>
        /// Dom中的节点ID
        /// </summary>
        public const string XmlNodeID = "IMultiplexChannelSwitch";

        private double _ParasiticPotential;
        /// <summary>
        /// 寄生电势
        /// </summary>
        public double ParasiticPotential
        {
            get { return _ParasiticPotential; }
            // Holds only the number; ParasiticPotentialUnit below gives its unit, so the two are
            // read together.
            set { SetPropertyValue(ref _ParasiticPotential, value, "ParasiticPotential"); }
        }

        private Selbera.Domain.Unit _ParasiticPotentialUnit;
        /// <summary>
        /// 寄生电势单位
        /// </summary>
        public Selbera.Domain.Unit ParasiticPotentialUnit
        {
            get { return _ParasiticPotentialUnit; }
            set { SetPropertyValue(ref _ParasiticPotentialUnit, value, () => ParasiticPotentialUnit); }
        }
    }

}
