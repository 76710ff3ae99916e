/*
 * Holds the parameters of a thermocouple indicator under test and moves them to and from a UUT
 * record. The UUT constructor reads several values: thermocouple type, temperature unit, input
 * range, resolution, tolerance and the base-error settings. Initialization fills the choice lists
 * and defaults for a new item. The input range is also exposed through IOutputRange. ConvertToUUT
 * writes the state back into the held UUT, creating one if none exists.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process {
    /// <summary>
    /// 热电偶指示类.
    /// </summary>
    [System.Serializable]
    public class TCIndicatorGaugeInfo : ProcessGaugeInfo, IOutputRange {
        #region 构造函数

        /// <summary>
        /// 根据UUT类构建标准仪器类.
        /// </summary>
        /// <param name="uut"></param>
        public TCIndicatorGaugeInfo( UUT uut )
            : base( uut ) {
            // Thermocouple type and temperature unit are taken only as a pair; if either is
            // missing on the record, both keep their current values.
            if ( uut != null && ( uut.InputTCSignalObject != null && uut.TemperatureUnitObject != null ) ) {
                TCSignalTypeSeleted = uut.InputTCSignalObject;
                UnitSelected = uut.TemperatureUnitObject;
            }
            // Range, resolution and tolerance are copied only when the nullable value is present;
            // otherwise the property keeps its value.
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
            // These two are copied unconditionally, so the record's values replace the
            // CalWithAccurate default of the field.
            BaseErrorCalType = uut.BaseErrorCalType;
            FixedErrorValue = uut.FixedErrorValue;
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        public TCIndicatorGaugeInfo() {
        }

        #endregion 构造函数

        #region 测量参数属性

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

        /// <summary>
        /// Fixed error value carried between the UUT record and this object; ConvertToUUT writes it
        /// back first.
        /// </summary>
        private double _FixedErrorValue;

        public double FixedErrorValue {
            get { return this._FixedErrorValue; }
            set { SetPropertyValue( ref this._FixedErrorValue, value, "FixedErrorValue" ); }
        }

        /// <summary>
        /// Nullable and starts at 0 instead of null. Its setter uses the expression overload of
        /// SetPropertyValue rather than a name string.
        /// </summary>
        private double? _CompensatingWire20CValue = 0d;

        public double? CompensatingWire20CValue {
            get { return this._CompensatingWire20CValue; }
            set { SetPropertyValue( ref this._CompensatingWire20CValue, value, () => this.CompensatingWire20CValue ); }
        }

        /// <summary>
        /// Defaults to CalWithAccurate for items built without a UUT record.
        /// </summary>
        private Pro_BaseErrorCalType _BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;

        public Pro_BaseErrorCalType BaseErrorCalType {
            get { return this._BaseErrorCalType; }
            set { SetPropertyValue( ref this._BaseErrorCalType, value, "BaseErrorCalType" ); }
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

        private double _UpValue;

        public double UpValue {
            get { return _UpValue; }
            set { SetPropertyValue( ref this._UpValue, value, "UpValue" ); }
        }

        private double _DownValue;

        public double DownValue {
            get { return this._DownValue; }
            set { SetPropertyValue( ref this._DownValue, value, "DownValue" ); }
        }

        #endregion 测量参数属性

        #region 实现公共接口

        /// <summary>
        /// 工具参数初始化.
        /// </summary>
        public override void Initialization() {
            FullScaleAccuracy = 0.05;

            // The temperature unit list comes from RTDSignalType even though the sensor list is
            // thermocouple-specific.
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
            TCSensorTypeList = TCSignalType.GetTCSignals();
            // Takes element 0 of each list, so both must be non-empty; the unit list is assigned
            // before it is indexed.
            UnitSelected = TemperatureUnitList[0];

            Resolution = 0.001;
            UpValue = 100;
            DownValue = 0;

            // Picks the first thermocouple type as the default; this also throws if GetTCSignals
            // returns an empty list.
            TCSignalTypeSeleted = TCSensorTypeList[0];
        }

        /// <summary>
        /// Reads the input range's backing fields directly, so IOutputRange reports the same span
        /// as UpValue and DownValue.
        /// </summary>
        public double OutputRangeUp {
            get { return this._UpValue; }
        }

        public double OutputRangeDown {
            get { return this._DownValue; }
        }

        /// <summary>
        /// 转换为UUT类.
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT() {
            // Reuses the held UUT so fields not written here keep earlier values; a new UUT is
            // made only when none exists.
            if ( UUT == null ) UUT = new UUT();
            // Base-error settings are written unconditionally, matching the constructor's
            // unconditional read.
            UUT.FixedErrorValue = this.FixedErrorValue;
            UUT.BaseErrorCalType = this.BaseErrorCalType;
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
            UUT.IsCalibrating = IsCalibrating;

            // Runs after ServiceCondition is copied, so an Unknown value is replaced by the global
            // default.
            if ( UUT.ServiceCondition == ServiceConditionType.Unknown ) {
                UUT.ServiceCondition = TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            }
            #region DUTProfile
            // Stores the profile as binary-serialized bytes; a null profile or null stream leaves
            // CalProfileData unchanged.
            if ( DUTProfile != null ) {
                using ( System.IO.MemoryStream mStream = SerializerFactory.BinarySerialize( DUTProfile ) ) {
                    if ( mStream != null )
                        UUT.CalProfileData = mStream.GetBuffer();
                }
            }
            #endregion
            // Written only when both are set, so a missing type or unit keeps the UUT's earlier
            // pair.
            if ( TCSignalTypeSeleted != null && UnitSelected != null ) {
                UUT.InputTCSignalObject = TCSignalTypeSeleted;
                UUT.TemperatureUnitObject = UnitSelected;
            }

            // Each limit is checked on its own, so one NaN end keeps only that end's earlier
            // value.
            if ( !double.IsNaN( DownValue ) ) {
                UUT.InputSignalLRV = DownValue;
            }
            if ( !double.IsNaN( UpValue ) ) {
                UUT.InputSignalURV = UpValue;
            }
            if ( !double.IsNaN( Resolution ) ) {
                UUT.Resolution = Resolution;
            }
            if ( !double.IsNaN( FullScaleAccuracy ) ) {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }

            // Returns the instance stored in UUT, shared with this object.
            return this.UUT;
        }

        #endregion 实现公共接口
    }
}
