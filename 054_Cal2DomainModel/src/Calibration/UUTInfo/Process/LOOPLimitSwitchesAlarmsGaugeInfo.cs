/*
 * Holds the editable settings of a loop limit-switch/alarm gauge and moves them between this
 * object and a UUT record. The UUT constructor reads the input signal object, input range and
 * resolution from the record, then applies fixed accuracy, resolution, unit and type settings.
 * Initialization prepares a new instance after base initialization. ParseUUT refreshes the sub
 * type, resolution and tolerance from a record. ConvertToUUT lets the base conversion run first
 * and then writes this class's fields onto this.UUT. Every property setter goes through the base
 * SetPropertyValue helper, passing the property's name or an expression for it.
 */
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.DomainModel.Temperatures;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    [Serializable]
    public class LOOPLimitSwitchesAlarmsGaugeInfo : ProcessGaugeInfo
    {
        #region 属性

        private UUTType _IndicatorGaugeType;
        /// <summary>
        /// Sub type that ConvertToUUT writes to UUT.UUTSubType. ParseUUT replaces it with the
        /// record's sub type when the record has one.
        /// </summary>
        public UUTType IndicatorGaugeType
        {
            get { return _IndicatorGaugeType; }
            set { SetPropertyValue<UUTType>(ref _IndicatorGaugeType, value, () => IndicatorGaugeType); }
        }
        /// <summary>
        /// 温度单位列表
        /// </summary>
        private List<Unit> _TemperatureUnitList;
        /// <summary>
        /// 选中的单位
        /// </summary>
        private Unit _UnitSelected;
        private ElectricSignalUnit _InputSeletedItem;

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set
            {
                SetPropertyValue<List<Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); ;
            }
        }


        /// <summary>
        /// 选中的单位
        /// </summary>
        public Unit UnitSelected
        {
            get { return _UnitSelected; }
            set
            {
                SetPropertyValue<Unit>(ref _UnitSelected, value, "UnitSelected");
            }
        }
        /// <summary>
        /// Setting this also copies value.Name into the backing field of InputUnitStr and passes
        /// that property's name to the helper. A null item therefore throws when Name is read.
        /// </summary>
        public ElectricSignalUnit InputSeletedItem
        {
            get { return _InputSeletedItem; }
            set
            {
                SetPropertyValue<ElectricSignalUnit>(ref _InputSeletedItem, value, "InputSeletedItem");
                SetPropertyValue<string>(ref _InputUnitStr, value.Name, "InputUnitStr");
            }
        }
        /// <summary>
        /// Filled only in Initialization from the loop signal types. The constructor that takes a
        /// UUT leaves it unset.
        /// </summary>
        public List<ElectricSignalUnit> InputList { get; set; }

        private double _InputUpValue = 0;
        /// <summary>
        /// Upper end of the input signal range. ConvertToUUT stores it as InputSignalURV unless it
        /// is NaN; InputDownValue goes to InputSignalLRV the same way.
        /// </summary>
        public double InputUpValue
        {
            get { return _InputUpValue; }
            set
            {
                SetPropertyValue<double>(ref _InputUpValue, value, "InputUpValue");
            }
        }
        private double _InputDownValue = 0;
        public double InputDownValue
        {
            get { return _InputDownValue; }
            set
            {
                SetPropertyValue<double>(ref _InputDownValue, value, "InputDownValue");
            }
        }
        /// <summary>
        /// 输入的单位.
        /// </summary>
        private String _InputUnitStr = "";
        /// <summary>
        /// The setter ignores its value, so this text only changes through InputSeletedItem.
        /// </summary>
        public String InputUnitStr
        {
            get
            {
                return _InputUnitStr;
            }
            set
            {
            }
        }
        #endregion

        public LOOPLimitSwitchesAlarmsGaugeInfo()
            : base()
        {
        }
        public LOOPLimitSwitchesAlarmsGaugeInfo(UUT uut)
            : base(uut)
        {
            if (uut.ToleranceSpan != null)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan;
            }
            if (uut != null && uut.Pro_InputEleSignalObject != null)
            {
                this.InputSeletedItem = uut.Pro_InputEleSignalObject;
            }
            // Reassigns the input signal from the record when it is present.
            if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null)
            {
                if (uut.Pro_InputEleSignalObject != null) this.InputSeletedItem = uut.Pro_InputEleSignalObject;
                this.InputDownValue = (double)uut.InputSignalLRV;
                this.InputUpValue = (double)uut.InputSignalURV;
            }
            if (uut.UUTResolution.HasValue)
            {
                this.Resolution = (double)uut.UUTResolution.Value;
            }
            this.FullScaleAccuracy = 0.05;
            // The unit list is a new copy of the temperature unit collection, and its first entry
            // becomes the selection, so that collection must not be empty.
            this.TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArray);
            this.UnitSelected = this.TemperatureUnitList[0];
            this.Resolution = 0.001;
            // The parent type and the sub types are set separately.
            this.IndicatorGaugeType = UUTTypeHelper.GetUUTSubType(22000010);
            this.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_LIMITSWITCH);
            // Picks, from the parent type's sub list, the entry with the same ID as
            // IndicatorGaugeType. FirstOrDefault gives null when the parent does not list it.
            this.SubUUTType = this.UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 22000010);
        }
        #region 方法重载
        /// <summary>
        /// Add user initialization code after the instance has creating.
        /// </summary>
        public override void Initialization()
        {
            // Base defaults run first, so the values below replace any the base set for the same
            // properties.
            base.Initialization();
            this.FullScaleAccuracy = 0.05;
            this.Resolution = 0.001;
            this.InputUpValue = 100;
            this.InputDownValue = 0;
            InputList = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
            // The guard leaves InputSeletedItem unset when no signal types come back, because its
            // setter reads Name.
            if (InputList != null && InputList.Count > 0)
            {
                this.InputSeletedItem = InputList.FirstOrDefault();
            }
            this.IndicatorGaugeType = UUTTypeHelper.GetUUTSubType(22000010);
            this.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_LIMITSWITCH);
            this.SubUUTType = this.UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 22000010);
        }

        /// <summary>
        /// Parse UUT
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            // The base parse runs first. Each field below is overwritten only when the record
            // carries a value; otherwise the current value stays.
            base.ParseUUT(uut);
            if (uut.UUTSubType != null)
            {
                IndicatorGaugeType = uut.UUTSubType;
            }
            if (uut.UUTResolution.HasValue)
            {
                Resolution = (double)uut.UUTResolution.Value;
            }
            if (uut.ToleranceSpan != null)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan;
            }
        }

        /// <summary>
        /// 将该实例转换为送校器具实例
        /// </summary>
        /// <returns>送校器具实例</returns>
        public override UUT ConvertToUUT()
        {
            // The base conversion runs first and this method then updates this.UUT. The base
            // return value is not used, since this.UUT is returned at the end.
            base.ConvertToUUT();
            if (this.IndicatorGaugeType != null)
                this.UUT.UUTSubType = this.IndicatorGaugeType;
            // The NaN checks leave the record's existing value in place. Resolution is written to
            // both UUTResolution and Resolution.
            if (!double.IsNaN(this.Resolution))
            {
                this.UUT.UUTResolution = this.Resolution;
            }
            if (!double.IsNaN(this.InputUpValue))
            {
                this.UUT.InputSignalURV = this.InputUpValue;
            }
            if (!double.IsNaN(this.InputDownValue))
            {
                this.UUT.InputSignalLRV = this.InputDownValue;
            }
            if (this.InputSeletedItem != null)
            {
                this.UUT.Pro_InputEleSignalObject = this.InputSeletedItem;
            }
            if (!double.IsNaN(this.FullScaleAccuracy))
            {
                this.UUT.ToleranceSpan = this.FullScaleAccuracy;
            }
            if (!double.IsNaN(this.Resolution))
            {
                this.UUT.Resolution = this.Resolution;
            }
            return this.UUT;
        }

        #endregion       
    }
}
