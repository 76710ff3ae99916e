/*
 * Holds the settings of an RTD switch-output gauge: sensor signal type, temperature unit, lower
 * and upper bounds, accuracy and resolution. It follows the same flow as the RTD indicator:
 * Initialization, run from the base constructor, sets defaults and fills the lists, the UUT
 * constructor overlays record values, and ConvertToUUT builds the record without calling the base
 * conversion. Unlike the indicator it has no fixed error or correction type and no IOutputRange
 * bounds.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// RTD开关输出仪表表头信息
    /// </summary>
    [Serializable()]
    public class RTDSwitchesGaugeInfo : ProcessGaugeInfo
    {
        /// <summary>
        /// Signal and unit are taken only as a pair; bounds, resolution and accuracy are each taken
        /// only when present, so the rest keep the Initialization defaults.
        /// </summary>
        public RTDSwitchesGaugeInfo(UUT uut)
            : base(uut)
        {
            if (uut != null && uut.InputRTDSignalObject != null && uut.TemperatureUnitObject != null)
            {
                RTDSignalTypeSeleted = uut.InputRTDSignalObject;
                UnitSelected = uut.TemperatureUnitObject;
            }
            if (uut.InputSignalLRV.HasValue)
            {
                DownValue = (double)uut.InputSignalLRV.Value;
            }
            if (uut.InputSignalURV.HasValue)
            {
                UpValue = (double)uut.InputSignalURV.Value;
            }
            if (uut.Resolution.HasValue)
            {
                Resolution = (double)uut.Resolution.Value;
            }
            if (uut.ToleranceSpan.HasValue)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            }
        }
        public RTDSwitchesGaugeInfo()
        {

        }
        /// <summary>
        /// 温度单位
        /// </summary>
        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        /// <summary>
        /// RTD传感器型号
        /// </summary>
        private List<RTDSignalType> _RTDSensorTypeList;
        public List<RTDSignalType> RTDSensorTypeList
        {
            get { return _RTDSensorTypeList; }
            set { SetPropertyValue(ref _RTDSensorTypeList, value, "RTDSensorTypeList"); }
        }
        /// <summary>
        /// 温度单位
        /// </summary>
        private Unit _UnitSelected;
        public Unit UnitSelected
        {
            get { return _UnitSelected; }
            set { SetPropertyValue(ref _UnitSelected, value, "UnitSelected"); }
        }
        /// <summary>
        /// 温度传感器输入信号类型
        /// </summary>
        private RTDSignalType _RTDSignalTypeSeleted;
        public RTDSignalType RTDSignalTypeSeleted
        {
            get { return _RTDSignalTypeSeleted; }
            set { SetPropertyValue(ref _RTDSignalTypeSeleted, value, "RTDSignalTypeSeleted"); }
        }
        private double _UpValue;
        public double UpValue
        {
            get { return _UpValue; }
            set { SetPropertyValue(ref _UpValue, value, "UpValue"); }
        }
        private double _DownValue;
        public double DownValue
        {
            get { return _DownValue; }
            set { SetPropertyValue(ref _DownValue, value, "DownValue"); }
        }
        /// <summary>
        /// Sets the same defaults as the indicator, including the sensor list from
        /// GetRTDIndicatorSignals; indexing [0] throws ArgumentOutOfRangeException if either list
        /// is empty.
        /// </summary>
        public override void Initialization()
        {
            FullScaleAccuracy = 0.05;
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList();
            this.RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            RTDSignalTypeSeleted = RTDSensorTypeList[0];
            UnitSelected = TemperatureUnitList[0];
            Resolution = 0.001;
            this.UpValue = 100;
            this.DownValue = 0;
        }
        /// <summary>
        /// Copies the common fields directly and writes the signal type, unit, range,
        /// resolution and accuracy to the record.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            // Creates the record when none is attached; the ProcessGaugeInfo conversion is
            // skipped, so no ToleranceType is written here.
            if (this.UUT == null) this.UUT = new UUT();
            this.UUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTType.ClassID);
            this.UUT.CurrentUUTType = UUTType;

            this.UUT.ScheduleID = this.ScheduleID;
            this.UUT.UUTID = this.UUTID;
            this.UUT.Name = this.UUTName;
            this.UUT.Model = this.Model;
            this.UUT.FactoryNo = this.FactoryNo;
            this.UUT.SampleNo = this.SampleNo;
            this.UUT.ReserveNoOne = this.ReserveNoOne;
            this.UUT.ReserveNoTwo = this.ReserveNoTwo;
            this.UUT.ConsignationNo = this.ConsignationNo;
            this.UUT.ManufactureDate = this.ManufactureDate;
            this.UUT.ManufacturerName = this.Manufacturer;
            this.UUT.Uncertainty = this.Uncertainty;
            this.UUT.WorkMedium = this.WorkMeidum;
            this.UUT.InstallLocation = this.InstallLocation;
            this.UUT.UserField = this.UserField;
            this.UUT.UserRecordNo = this.UserRecordNo;
            this.UUT.ReceiveDate = this.ReceivedDate;
            this.UUT.UUTCategory = this.Catagory;
            // NewCategoryID follows the category only when one is set.
            if (this.UUT.UUTCategory != null) this.UUT.NewCategoryID = this.UUT.UUTCategory.NewCategoryID;
            this.UUT.IsCycleCal = this.IsCycleCal;
            this.UUT.CalInterval = this.CalInterval;
            this.UUT.CalIntervalDateTypeObject = this.CalIntervalDateType;
            this.UUT.CalDate = this.CalDate;
            this.UUT.DueDate = this.DueDate;
            this.UUT.Customer = this.CustomerObject;
            this.UUT.CustomerText = this.Customer;
            this.UUT.InstallMode = this.InstallMode;
            this.UUT.Remark = this.Remark;
            this.UUT.CreateDate = this.CreateDate;
            this.UUT.UpdateDate = this.UpdateDate;
            this.UUT.Operator = this.Operator;
            this.UUT.IsDelete = this.IsDelete;
            this.UUT.ExtendFields = this.ExtendFields;
            this.UUT.ServiceCondition = this.ServiceCondition;
            this.UUT.IsTemporaryUUT = IsTempUUT;
            this.UUT.IsUserPluinUUT = this.IsUserPluginUUT;
            // Neither IsCalibrating nor the profile data is copied by this conversion, so whatever
            // the record already holds for them remains.
            this.UUT.CalFee = this.CalFee;
            // These are written without checks, so null selections or NaN values go straight into
            // the record, unlike the indicator's guarded writes.
            this.UUT.InputRTDSignalObject = this.RTDSignalTypeSeleted;
            this.UUT.TemperatureUnitObject = this.UnitSelected;
            this.UUT.InputSignalLRV = this.DownValue;
            this.UUT.InputSignalURV = this.UpValue;
            this.UUT.Resolution = this.Resolution;
            this.UUT.ToleranceSpan = this.FullScaleAccuracy;
            // Must follow the ServiceCondition copy above; Unknown is then replaced by the global
            // default.
            if (this.UUT.ServiceCondition == ServiceConditionType.Unknown)
            {
                this.UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            }
            return this.UUT;


        }
    }
}
