/*
 * Holds the settings of an RTD indicator: sensor signal type, temperature unit, lower and upper
 * temperature bounds, accuracy, resolution, a fixed error value and how the basic error is
 * corrected. Initialization, run from the base constructor, loads the sensor and unit lists and
 * picks defaults; the UUT constructor then overlays the record's values. ConvertToUUT builds the
 * record itself, copying the common gauge fields first and the RTD-specific ones after, and
 * OutputRangeUp/OutputRangeDown report the temperature bounds through IOutputRange.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// RTD电子显示仪表表头信息
    /// </summary>
    [Serializable()]
    public class RTDIndicatorGaugeInfo : ProcessGaugeInfo, IOutputRange
    {
        /// <summary>
        /// Signal type and unit are taken only as a pair, when both are present; bounds, resolution
        /// and accuracy are copied one by one, and anything absent keeps the Initialization
        /// default.
        /// </summary>
        public RTDIndicatorGaugeInfo(UUT uut)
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
            // These two are copied without a presence check, so the record's values are taken as
            // they are.
            BaseErrorCalType = uut.BaseErrorCalType;

            FixedErrorValue = uut.FixedErrorValue;
        }
        public RTDIndicatorGaugeInfo()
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
        private double _FixedErrorValue;
        /// <summary>
        /// 固定误差
        /// </summary>
        public double FixedErrorValue
        {
            get { return _FixedErrorValue; }
            set { SetPropertyValue(ref _FixedErrorValue, value, "FixedErrorValue"); }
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
        /// 基本误差示值修正方式
        /// </summary>
        private Pro_BaseErrorCalType _BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;

        /// <summary>
        /// Stays CalWithAccurate until a record supplies a value.
        /// </summary>
        public Pro_BaseErrorCalType BaseErrorCalType
        {
            get { return _BaseErrorCalType; }
            set { SetPropertyValue(ref _BaseErrorCalType, value, "BaseErrorCalType"); }
        }
        /// <summary>
        /// Does not call base.Initialization. Sets 0.05 accuracy, 0.001 resolution and a 0 to 100
        /// range, then selects the first sensor type and unit; indexing [0] throws
        /// ArgumentOutOfRangeException if either list comes back empty.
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
        /// Returns the input temperature bounds UpValue and DownValue (100 and 0 after
        /// Initialization) as the range IOutputRange consumers see.
        /// </summary>
        public double OutputRangeUp
        {
            get { return this._UpValue; }
        }
        public double OutputRangeDown
        {
            get { return this._DownValue; }

        }
        /// <summary>
        /// Does not call base.ConvertToUUT, so the full-span ToleranceType set by ProcessGaugeInfo
        /// is not applied here; when no record is attached, a new one is created first.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            if (this.UUT == null) this.UUT = new UUT();
            this.UUT.FixedErrorValue = this.FixedErrorValue;
            this.UUT.BaseErrorCalType = this.BaseErrorCalType;
            // The classification is looked up from the gauge type's ClassID through UUTTypeHelper.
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
            this.UUT.CalFee = this.CalFee;
            // IsCalibrating is copied here as well.
            this.UUT.IsCalibrating = this.IsCalibrating;
            // Replacing Unknown with the global default has to come after ServiceCondition is
            // copied above, or that copy would overwrite the default.
            if (this.UUT.ServiceCondition == ServiceConditionType.Unknown)
            {
                this.UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            }
            // The profile is binary-serialized and the bytes from the stream's GetBuffer are
            // stored in CalProfileData; the using block disposes the stream, and a null result
            // leaves CalProfileData unchanged.
            if (this.DUTProfile != null)
            {
                using (var buffer = SerializerFactory.BinarySerialize(this.DUTProfile))
                {
                    if (buffer != null) this.UUT.CalProfileData = buffer.GetBuffer();
                }
            }
            // Signal type and unit are written only when set, so nulls keep the record's current
            // values.
            if (this.RTDSignalTypeSeleted != null)
            {
                this.UUT.InputRTDSignalObject = this.RTDSignalTypeSeleted;
            }
            if (this.UnitSelected != null)
            {
                this.UUT.TemperatureUnitObject = this.UnitSelected;
            }
            // The two bounds are written together, and only when neither is NaN.
            if (!Double.IsNaN(this.DownValue) && !Double.IsNaN(this.UpValue))
            {
                this.UUT.InputSignalLRV = this.DownValue;
                this.UUT.InputSignalURV = this.UpValue;
            }
            // Resolution and accuracy are likewise skipped when NaN.
            if (!Double.IsNaN(this.Resolution))
            {
                this.UUT.Resolution = this.Resolution;
            }
            if (!Double.IsNaN(this.FullScaleAccuracy))
            {
                this.UUT.ToleranceSpan = this.FullScaleAccuracy;
            }
            return this.UUT;
        }
    }
}
