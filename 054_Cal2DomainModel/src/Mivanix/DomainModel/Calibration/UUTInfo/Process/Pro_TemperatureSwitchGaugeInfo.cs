/*
 * Holds the settings of a temperature-input gauge: sensor type (thermocouple or RTD), temperature
 * unit, range limits, resolution and full-scale accuracy. It moves them between a UUT record and
 * bindable properties. The UUT constructor fills fixed defaults and then copies whatever the
 * record carries. Initialization resets the defaults and fixes the gauge type and subtype.
 * ParseUUT and ConvertToUUT extend the base read and write with the subtype. Every setter goes
 * through the inherited SetPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Temperatures;
using Selbera.Domain.Thermology;
using Selbera.ExpressionCal;
using System.Xml.Serialization;
using Selbera.Domain.Electricity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    [Serializable]
    public class Pro_TemperatureSwitchGaugeInfo : Pro_TemperatureGaugeInfoBase
    {
        #region 字段
        /// <summary>
        /// Choices for UnitSelected. The UUT constructor and Initialization fill it from different
        /// sources, so its contents depend on which of the two ran last.
        /// </summary>
        private List<Unit> _TemperatureUnitList;
        private Unit _UnitSelected;
        private TC_RTD_SignalType _TC_RTD_SignalTypeSeleted;
        /// <summary>
        /// Choices for TC_RTD_SignalTypeSeleted. As with the unit list, the UUT constructor uses
        /// the indicator signal list and Initialization uses the general signal list.
        /// </summary>
        private List<TC_RTD_SignalType> _TC_RTD_SensorTypeList;
        /// <summary>
        /// These limits are kept apart from the base InputSignalLRV/InputSignalURV. The UUT
        /// constructor reads the record's input limits into this pair, while Initialization sets
        /// both pairs to 0 and 100.
        /// </summary>
        private double _UpValue;
        private double _DownValue;
        /// <summary>
        /// Accuracy-based calculation is the starting choice until a caller changes it.
        /// </summary>
        private Pro_BaseErrorCalType _BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
        private UUTType _IndicatorGaugeType;
        #endregion
        #region 属性
        /// <summary>
        /// 温度单位集合
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList);
            }
        }
        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit UnitSelected
        {
            get
            {
                return _UnitSelected;
            }
            set
            {
                SetPropertyValue(ref _UnitSelected, value, () => UnitSelected);
            }
        }
        /// <summary>
        /// 传感器类型(热电阻/热电偶)
        /// </summary>
        public TC_RTD_SignalType TC_RTD_SignalTypeSeleted
        {
            get
            {
                return _TC_RTD_SignalTypeSeleted;
            }
            set
            {
                SetPropertyValue(ref _TC_RTD_SignalTypeSeleted, value, () => TC_RTD_SignalTypeSeleted);
            }
        }
        /// <summary>
        /// 传感器的类型集合(热电阻/热电偶)
        /// </summary>
        public List<TC_RTD_SignalType> TC_RTD_SensorTypeList
        {
            get
            {
                return _TC_RTD_SensorTypeList;
            }
            set
            {
                SetPropertyValue(ref _TC_RTD_SensorTypeList, value, () => TC_RTD_SensorTypeList);
            }
        }
        /// <summary>
        /// 量程上限
        /// </summary>
        public double UpValue
        {
            get
            {
                return _UpValue;
            }
            set
            {
                SetPropertyValue(ref _UpValue, value, () => UpValue);
            }
        }
        /// <summary>
        /// 量程下限
        /// </summary>
        public double DownValue
        {
            get
            {
                return _DownValue;
            }
            set
            {
                SetPropertyValue(ref _DownValue, value, () => DownValue);
            }
        }
        /// <summary>
        /// 基本误差计算方法
        /// </summary>
        public Pro_BaseErrorCalType BaseErrorCalType
        {
            get
            {
                return _BaseErrorCalType;
            }
            set
            {
                SetPropertyValue(ref _BaseErrorCalType, value, () => BaseErrorCalType);
            }
        }
        /// <summary>
        /// 信号调理仪表类型（温度开关，温度变送器)
        /// </summary>
        public UUTType IndicatorGaugeType
        {
            get
            {
                return _IndicatorGaugeType;
            }
            set
            {
                SetPropertyValue(ref _IndicatorGaugeType, value, () => IndicatorGaugeType);
            }
        }

        private ElectricSignalProcessingType _ElectricSignalProcessingType;
        /// <summary>
        /// 变送器等 信号处理类型，线性，非线性，温度等
        /// </summary>
        public ElectricSignalProcessingType ElectricSignalProcessingType
        {
            get { return _ElectricSignalProcessingType; }
            set { SetPropertyValue(ref _ElectricSignalProcessingType, value, () => this.ElectricSignalProcessingType); }
        }
        /// <summary>
        /// 类型是否是否是线形处理(一般为热电阻/热电偶)
        /// </summary>
        public bool IsLinerProcessType
        {
            // True only for the Linear processing type; every other value gives false.
            get
            {
                return this.ElectricSignalProcessingType == Cal2.DomainModel.ElectricSignalProcessingType.Linear;
            }
        }
        #endregion
        public Pro_TemperatureSwitchGaugeInfo()
        {
        }

        /// <summary>
        /// Starts from fixed defaults (the first sensor type, the first unit, range 0 to 100,
        /// resolution 0.001 and accuracy 0.05); each value the record holds replaces its default.
        /// </summary>
        public Pro_TemperatureSwitchGaugeInfo(UUT uut)
            : base(uut)
        {
            #region 温度类型接口 从uut中读取出需要的值、
            FullScaleAccuracy = 0.05;
            // Copies the unit array into a new list, so adding or removing items in
            // TemperatureUnitList leaves the shared array unchanged.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArray);
            TC_RTD_SensorTypeList = TC_RTD_SignalType.GetTC_RTD_IndicatorSignals();
            // Indexing [0] needs a non-empty list; an empty sensor or unit list throws
            // ArgumentOutOfRangeException here.
            TC_RTD_SignalTypeSeleted = TC_RTD_SensorTypeList[0];
            UnitSelected = TemperatureUnitList[0];
            Resolution = 0.001;
            UpValue = 100;
            DownValue = 0;
            if (uut != null)
            {
                // Sensor type and unit are taken only as a pair: if either is missing on the
                // record, both keep their defaults.
                if (uut.InputTC_RTD_SignalObject != null&& uut.TemperatureUnitObject !=null)
                {
                    this.TC_RTD_SignalTypeSeleted = uut.InputTC_RTD_SignalObject;
                    this.UnitSelected = uut.TemperatureUnitObject;
                }
            }
            // Each limit, the resolution and the tolerance span is nullable on the record and
            // replaces its default only when set; for example, LRV null and URV 200 give a range
            // of 0 to 200.
            if (uut.InputSignalLRV != null)
            {
                DownValue = (double)(uut.InputSignalLRV);
            }
            if (uut.InputSignalURV != null)
            {
                UpValue = (double)(uut.InputSignalURV);
            }
            if (uut.Resolution != null)
            {
                Resolution = (double)uut.Resolution;
            }
            if (uut.ToleranceSpan != null)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan;
            }
            #endregion
        }

        public override void Initialization()
        {
            // Base defaults are applied first, so any of these properties that the base also sets
            // ends up with the value assigned below.
            base.Initialization();
            FullScaleAccuracy = 0.05;
            // Uses different source lists than the UUT constructor, so after a reset the offered
            // units and sensor types can differ from those of a record-built object.
            TemperatureUnitList = TC_RTD_SignalType.GetTemperatureList();
            TC_RTD_SensorTypeList = TC_RTD_SignalType.GetTC_RTD_Signals();
            TC_RTD_SignalTypeSeleted = TC_RTD_SensorTypeList[0];
            UnitSelected = TemperatureUnitList[0];
            Resolution = 0.001;
            UpValue = 100;
            DownValue = 0;
            TC_RTD_SignalTypeSeleted = TC_RTD_SensorTypeList[0];
            InputSignalLRV = 0.0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;
            // Fixes the type pair. The main type is looked up by its category, and SubUUTType is
            // picked from that type's subtype list by the same ID as IndicatorGaugeType.
            // FirstOrDefault leaves SubUUTType null if that ID is absent.
            IndicatorGaugeType = UUTTypeHelper.GetUUTSubType((int)UUTStypes.温度信号调理仪);
            UUTType = UUTTypeHelper.GetUUTType(UUTTypes.信号调理仪表);
            SubUUTType = UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == (int)UUTStypes.温度信号调理仪);
        }
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // A record without a subtype leaves IndicatorGaugeType as it was, such as the value
            // Initialization set.
            if (uut.UUTSubType != null)
            {
                IndicatorGaugeType = uut.UUTSubType;
            }
        }

        public override UUT ConvertToUUT()
        {
            // Creates the record on first conversion, so the base conversion and the subtype write
            // below have a target.
            if (UUT == null)
            {
                UUT = new UUT();
            }
            //转换到uut中
            base.ConvertToUUT();
            // Written after the base conversion, so a non-null value replaces whatever the base
            // put in UUTSubType; a null one leaves the record's subtype as the base left it.
            if (IndicatorGaugeType != null)
            {
                UUT.UUTSubType = IndicatorGaugeType;
            }
            return this.UUT;
        }
        public override void SelectionChanged()
        {
            base.SelectionChanged();
        }
    }
}
