/*
 * Holds the parameters of a thermocouple switch under test and moves them to and from a UUT
 * record. The UUT constructor reads several values when present: thermocouple type, temperature
 * unit, input range, resolution and tolerance. Initialization fills the choice lists and defaults
 * for a new item. ConvertToUUT copies the state back into the held UUT, creating one if none
 * exists.
 */
using System;
using Cal2.DomainModel;
using Selbera.Domain;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process {
    /// <summary>
    /// 热电偶开关对象类.
    /// </summary>
    [System.Serializable]
    public class TCSwitchesGaugeInfo : ProcessGaugeInfo {
        #region 构造函数

        /// <summary>
        /// 根据UUT类构建标准仪器类.
        /// </summary>
        /// <param name="uut"></param>
        public TCSwitchesGaugeInfo( UUT uut )
            : base( uut ) {
            // Thermocouple type and unit are read only as a pair; if either is missing, both keep
            // their current values.
            if ( uut != null && ( uut.InputTCSignalObject != null && uut.TemperatureUnitObject != null ) ) {
                TCSignalTypeSeleted = uut.InputTCSignalObject;
                UnitSelected = uut.TemperatureUnitObject;
            }
            // Each nullable value is copied only when present, so an absent one leaves the
            // property unchanged.
            if ( uut.InputSignalLRV.HasValue ) {
                DownValue = uut.InputSignalLRV.Value;
            }
            if ( uut.InputSignalURV.HasValue ) {
                UpValue = uut.InputSignalURV.Value;
            }
            if ( uut.Resolution.HasValue ) {
                Resolution = uut.Resolution.Value;
            }
            if ( uut.ToleranceSpan.HasValue ) {
                FullScaleAccuracy = uut.ToleranceSpan.Value;
            }
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        public TCSwitchesGaugeInfo() {

        }

        #endregion 构造函数

        #region 测量参数属性

        /// <summary>
        /// Choice list of temperature units, filled by Initialization; the constructor only sets
        /// the selection.
        /// </summary>
        private List<Unit> _TemperatureUnitList;

        public List<Unit> TemperatureUnitList {
            get { return this._TemperatureUnitList; }
            set { SetPropertyValue( ref this._TemperatureUnitList, value, "TemperatureUnitList" ); }
        }

        private Unit _UnitSelected;

        public Unit UnitSelected {
            get { return this._UnitSelected; }
            set { SetPropertyValue( ref this._UnitSelected, value, "UnitSelected" ); }
        }

        private TCSignalType _TCSignalTypeSeleted;

        public TCSignalType TCSignalTypeSeleted {
            get { return this._TCSignalTypeSeleted; }
            set { SetPropertyValue( ref this._TCSignalTypeSeleted, value, "TCSignalTypeSeleted" ); }
        }

        private List<TCSignalType> _TCSensorTypeList;

        public List<TCSignalType> TCSensorTypeList {
            get { return this._TCSensorTypeList; }
            set { SetPropertyValue( ref this._TCSensorTypeList, value, "TCSensorTypeList" ); }
        }

        /// <summary>
        /// Upper end of the switch's input range; ConvertToUUT writes it without a NaN check.
        /// </summary>
        private double _UpValue;

        public double UpValue {
            get { return _UpValue; }
            set { SetPropertyValue( ref this._UpValue, value, "UpValue" ); }
        }

        private double _DownValue;

        public double DownValue {
            get { return _DownValue; }
            set { SetPropertyValue( ref this._DownValue, value, "DownValue" ); }
        }

        #endregion 测量参数属性

        #region 实现公共接口

        /// <summary>
        /// 工具参数初始化.
        /// </summary>
        public override void Initialization() {
            // Defaults for a new item: tolerance 0.05, resolution 0.001 and an input range of 0 to
            // 100.
            FullScaleAccuracy = 0.05;

            // The lists are assigned before their element 0 is read, and each must be non-empty or
            // the indexer throws.
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
            TCSensorTypeList = TCSignalType.GetTCSignals();
            UnitSelected = TemperatureUnitList[0];

            Resolution = 0.001;
            UpValue = 100;
            DownValue = 0;

            // The first thermocouple type from GetTCSignals becomes the default selection.
            TCSignalTypeSeleted = TCSensorTypeList[0];

        }

        /// <summary>
        /// 转换为UUT类.
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT() {
            // Identity, general, sensor, range, resolution and accuracy fields are written here.
            if ( UUT == null ) UUT = new UUT();
            // UUTType must be set before this call, since its ClassID is read to look up the
            // classification.
            UUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification( UUTType.ClassID );
            UUT.CurrentUUTType = UUTType;
            UUT.ScheduleID = ScheduleID;
            UUT.UUTID = UUTID;
            UUT.Name = UUTName;
            UUT.Model = Model;
            UUT.FactoryNo = FactoryNo;
            UUT.SampleNo = SampleNo;
            UUT.ReserveNoOne = ReserveNoOne;
            UUT.ReserveNoTwo = ReserveNoTwo;
            UUT.ConsignationNo = ConsignationNo;
            UUT.ManufactureDate = ManufactureDate;
            UUT.ManufacturerName = Manufacturer;
            UUT.Uncertainty = this.Uncertainty;
            UUT.WorkMedium = WorkMeidum;
            UUT.InstallLocation = InstallLocation;
            UUT.UserField = UserField;
            UUT.UserRecordNo = UserRecordNo;
            UUT.ReceiveDate = ReceivedDate;
            UUT.UUTCategory = Catagory;

            if ( UUT.UUTCategory != null )
                UUT.NewCategoryID = UUT.UUTCategory.NewCategoryID;
            UUT.IsCycleCal = IsCycleCal;
            UUT.CalInterval = CalInterval;
            UUT.CalIntervalDateTypeObject = CalIntervalDateType;
            UUT.CalDate = CalDate;
            UUT.DueDate = DueDate;
            UUT.Customer = CustomerObject;
            UUT.CustomerText = Customer;
            UUT.InstallMode = InstallMode;
            UUT.Remark = Remark;
            UUT.CreateDate = CreateDate;
            UUT.UpdateDate = UpdateDate;
            UUT.Operator = Operator;
            UUT.IsDelete = IsDelete;
            UUT.ExtendFields = ExtendFields;
            UUT.ServiceCondition = ServiceCondition;
            UUT.IsTemporaryUUT = IsTempUUT;
            UUT.IsUserPluinUUT = IsUserPluginUUT;
            UUT.CalFee = CalFee;
            // Sensor, unit, range, resolution and tolerance are written unconditionally. A null
            // selection or a NaN therefore overwrites the UUT's earlier value.
            UUT.InputTCSignalObject = TCSignalTypeSeleted;
            UUT.TemperatureUnitObject = UnitSelected;
            // Assigning the double values to the UUT's nullable limits always gives them a value,
            // even when that value is NaN.
            UUT.InputSignalLRV = DownValue;
            UUT.InputSignalURV = UpValue;
            UUT.Resolution = Resolution;
            UUT.ToleranceSpan = FullScaleAccuracy;
            // Runs after ServiceCondition is copied, so an Unknown value is replaced by the global
            // default.
            if ( UUT.ServiceCondition == ServiceConditionType.Unknown ) {
                UUT.ServiceCondition = TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            }

            // Returns the instance stored in UUT, so the caller and this object share one record.
            return UUT;
        }

        #endregion 实现公共接口
    }
}
