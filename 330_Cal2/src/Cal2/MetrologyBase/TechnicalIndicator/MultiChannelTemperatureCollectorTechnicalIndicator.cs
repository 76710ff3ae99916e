/*
 * Describes a multi-channel temperature collector: a temperature range, a list of correction
 * entries, a parasitic electromotive force held as a number plus a separate unit, and text for
 * measuring range and accuracy. The two text properties are the same ones
 * ParallelCollectorTechnicalIndicator offers under the same interface. No constructor is declared,
 * so Range, CorrectionList and both text properties start null, while the parasitic value starts
 * at 0.0004 mV. The XmlInclude list registers the temperature, humidity, voltage, current and
 * resistance value and range types so XmlSerializer can handle them in the object graph.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Temperatures;


namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Unit = Selbera.Domain.Unit;
    using Current = Cal2.MetrologyBase.Electricity.Current;
    using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
    using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;
    using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
    using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
    using VoltageRange = Cal2.MetrologyBase.Electricity.VoltageRange;

    /// <summary>
    /// 多路温度测试仪
    /// </summary>
    [XmlInclude(typeof(TemperatureRange)), XmlInclude(typeof(Temperature))]
    [XmlInclude(typeof(HumidityRange)), XmlInclude(typeof(Humidity))]
    [XmlInclude(typeof(VoltageRange)), XmlInclude(typeof(Voltage))]
    [XmlInclude(typeof(CurrentRange)), XmlInclude(typeof(Current))]
    [XmlInclude(typeof(Resistance)), XmlInclude(typeof(ResistanceRange))]
    
    public class MultiChannelTemperatureCollectorTechnicalIndicator : TechnicalIndicatorBase, IMultimeterMeasureTechinicalIndicatorInfo
    {
        /// <summary>
        /// 节点名字
        /// </summary>
        public const string XmlNodeID = "IMultiChannelTemperatureCollector";

        /// <summary>
        /// Stays null until assigned; no default range is supplied.
        /// </summary>
        private TemperatureRange _Range;
        /// <summary>
        /// 量程
        /// </summary>
        public TemperatureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }


        /// <summary>
        /// Starts null, so callers must assign a collection before adding corrections. Only
        /// replacing the whole collection goes through SetPropertyValue; adding or removing items
        /// changes the existing instance without touching this setter.
        /// </summary>
        private ObservableCollection<CorrectionBase> _CorrectionList;
        /// <summary>
        /// 修正值列表
        /// </summary>
        public ObservableCollection<CorrectionBase> CorrectionList
        {
            get { return _CorrectionList; }
            set
            {
                SetPropertyValue(ref _CorrectionList, value, () => CorrectionList);
            }
        }

        /// <summary>
        /// The number has no meaning without ParasiticPotentialUnit: 0.0004 with mV reads as 0.0004
        /// mV. Changing the unit alone changes the quantity, so set the two together.
        /// </summary>
        private double _ParasiticPotential = 0.0004;
        private Unit _ParasiticPotentialUnit = VoltageUnit.mV;
        /// <summary>
        /// 寄生电动势
        /// </summary>
        public double ParasiticPotential
        {
            get { return _ParasiticPotential; }
            set { SetPropertyValue(ref _ParasiticPotential, value, () => ParasiticPotential); }
        }
        /// <summary>
        /// 寄生电动势的单位
        /// </summary>
        public Unit ParasiticPotentialUnit
        {
            get { return _ParasiticPotentialUnit; }
            set
            {
                SetPropertyValue(ref _ParasiticPotentialUnit, value, () => ParasiticPotentialUnit);
            }
        }

        /// <summary>
        /// Free text that is not derived from Range, so updating Range leaves this description
        /// unchanged.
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
