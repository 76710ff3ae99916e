/*
 * Models a transmitter whose input is a TCSignalType in a chosen temperature unit, mapped to an
 * electrical output range through a transfer function. It keeps its own UpValue and DownValue for
 * the input range; PressureToEMF reads them and ConvertToUUT writes them to InputSignalURV and
 * InputSignalLRV. The UUT constructor reads the ranges, tolerance, sub type and output unit from a
 * record. Initialization sets defaults for a new instance. ConvertToUUT copies the common and
 * transmitter fields into this.UUT, creating it when absent.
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
    /// <summary>
    /// 热电偶变送器属性类
    /// </summary>
    [Serializable]
    public class TCTransmittersGaugeInfo : TransmitterGaugeParaBase
    {
        #region 字段
        /// <summary>
        /// 温度单位列表
        /// </summary>
        private List<Unit> _TemperatureUnitList;

        /// <summary>
        /// 选中的单位
        /// </summary>
        private Unit _UnitSelected;

        /// <summary>
        /// 选中的类型;
        /// </summary>
        private TCSignalType _TCSignalTypeSeleted;

        /// <summary>
        /// 传感器类型列表
        /// </summary>
        private List<TCSignalType> _TCSensorTypeList;

        /// <summary>
        /// The input range ends, in the selected unit, form the span that PressureToEMF maps onto
        /// the output range.
        /// </summary>
        private double _UpValue;

        private double _DownValue;
        #endregion

        #region 函数
        public TCTransmittersGaugeInfo(UUT uut)
            : base(uut)
        {
            // Signal type and unit are taken only when the record has both. The range, resolution
            // and tolerance values below are copied only when present.
            if (uut != null && uut.InputTCSignalObject != null && uut.TemperatureUnitObject != null)
            {
                this.TCSignalTypeSeleted = uut.InputTCSignalObject;
                this.UnitSelected = uut.TemperatureUnitObject;
            }

            #region 设置量程范围

            if (uut.InputSignalLRV.HasValue)
            {
                this.DownValue = (double)uut.InputSignalLRV.Value;
            }

            if (uut.InputSignalURV.HasValue)
            {
                this.UpValue = (double)uut.InputSignalURV.Value;
            }

            if (uut.Resolution.HasValue)
            {
                this.Resolution = (double)uut.Resolution.Value;
            }

            if (uut.ToleranceSpan.HasValue)
            {
                this.FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            }
            #endregion

            #region 设置电信号属性
            if (uut.OutputSignalLRV.HasValue)
            {
                this.TransMitterDownValue = (double)uut.OutputSignalLRV.Value;
            }

            if (uut.OutputSignalURV.HasValue)
            {
                this.TransMitterUpValue = (double)uut.OutputSignalURV.Value;
            }

            // The sub type is taken from the record when present, and ConvertToUUT writes
            // TransMittersType back to UUTSubType.
            if (uut.UUTSubType != null)
            {
                this.TransMittersType = uut.UUTSubType;
            }
            List<ElectricSignalUnit> electricSignalUnits = ElectricSignalUnit.GetProUnits();
            // Matches by name against this.UUT.OutputSignalUnit within the process units. The unit
            // is null when nothing matches.
            this.TransMitterUnit = electricSignalUnits.FirstOrDefault(t => t.Name == this.UUT.OutputSignalUnit);
            #endregion            
        }
        public TCTransmittersGaugeInfo()
            : base()
        {
        }
        #endregion

        #region 属性

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set
            {
                SetPropertyValue<List<Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList");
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
        /// 选中的传感器类型
        /// </summary>
        public TCSignalType TCSignalTypeSeleted
        {
            get { return _TCSignalTypeSeleted; }
            set { SetPropertyValue<TCSignalType>(ref _TCSignalTypeSeleted, value, "TCSignalTypeSeleted"); }
        }

        /// <summary>
        /// 传感器类型列表
        /// </summary>
        public List<TCSignalType> TCSensorTypeList
        {
            get { return _TCSensorTypeList; }
            set { SetPropertyValue<List<TCSignalType>>(ref _TCSensorTypeList, value, "TCSensorTypeList"); }
        }
        public double UpValue
        {
            get { return _UpValue; }
            set
            {
                SetPropertyValue<double>(ref _UpValue, value, "UpValue");
            }
        }
        public double DownValue
        {
            get { return _DownValue; }
            set
            {
                SetPropertyValue<double>(ref _DownValue, value, "DownValue");
            }
        }
        #endregion

        #region 方法重载
        /// <summary>
        /// Add user initialization code after the instance has creating.
        /// </summary>
        public override void Initialization()
        {
            // Defaults map a 0–100 input to 4–20 mA and select the first unit and first signal
            // type. Both [0] lookups throw on an empty list.
            this.FullScaleAccuracy = 0.05;
            this.Resolution = 0.001;
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList();
            this.TCSensorTypeList = TCSignalType.GetTCSignals();
            this.UnitSelected = this.TemperatureUnitList[0];
            this.UpValue = 100;
            this.DownValue = 0;
            this.TCSignalTypeSeleted = this.TCSensorTypeList[0];
            this.TransMitterDownValue = 4;
            this.TransMitterUpValue = 20;
            this.TransMitterUnit = ElectricSignalUnit.mA;
            this.OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            this.TransMittersType = UUTTypeHelper.GetUUTSubType(30002010);
            this.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            // The sub type's list is replaced with four fixed sub types, in the order added.
            this.SubUUTType.SubUUTTypeList = new System.Collections.ObjectModel.ObservableCollection<UUTType>();
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002010));
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002040));
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002020));
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002030));
            this.TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            this.TransferFunctionSeletedItem = this.TransferFunctionList.FirstOrDefault();
        }
        /// <summary>
        /// 根据传递函数，将输入值换算成对应的输出毫安值
        /// </summary>
        /// <param name="pressure"></param>
        public override double PressureToEMF(double pressure)
        {
            // Only Linear and SquareRoot convert the value; any other selection returns the input
            // unchanged.
            double temValue = pressure;
            if (TransferFunctionSeletedItem == TransferFunction.Linear)
            {
                // Linear: with input 0–100 and output 4–20, pressure 75 gives 4 + 0.75 × 16 = 16.
                // Equal range ends make the ratio infinite or NaN instead of throwing.
                temValue = this.TransMitterDownValue + ((pressure - this.DownValue) / (this.UpValue - this.DownValue))
                            * (this.TransMitterUpValue - this.TransMitterDownValue);
            }
            else if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                // The sign factor is -1 when the input lies on the other side of DownValue from
                // UpValue, because Abs drops the sign. Pressure 25 gives 0.5 × 16 + 4 = 12, and
                // pressure -25 gives -0.5 × 16 + 4 = -4.
                temValue = ((pressure - this.DownValue) * (UpValue - DownValue) >= 0 ? 1 : -1)
                  * Math.Sqrt((Math.Abs(pressure - this.DownValue) / Math.Abs(this.UpValue - this.DownValue)))
                   * (this.TransMitterUpValue - this.TransMitterDownValue) + this.TransMitterDownValue;
            }
            return temValue;
        }
        #endregion
        /// <summary>
        /// 将该实例转换为送校器具实例
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT()
        {
            // Builds the record without calling base.ConvertToUUT, creating a UUT when none is
            // held.
            if (this.UUT == null)
                this.UUT = new UUT();

            this.UUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(this.UUTType.ClassID);
            this.UUT.CurrentUUTType = this.UUTType;
            // The sub type is written unconditionally, so a null TransMittersType clears it on the
            // record.
            this.UUT.UUTSubType = this.TransMittersType;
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
            if (this.UUT.UUTCategory != null)
                this.UUT.NewCategoryID = this.UUT.UUTCategory.NewCategoryID;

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

            this.UUT.IsTemporaryUUT = this.IsTempUUT;
            this.UUT.IsUserPluinUUT = this.IsUserPluginUUT;

            this.UUT.CalFee = this.CalFee;

            this.UUT.IsCalibrating = this.IsCalibrating;

            // An Unknown service condition is replaced by the global default.
            if (this.UUT.ServiceCondition == ServiceConditionType.Unknown)
            {
                this.UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            }

            #region 调校属性
            if (this.DUTProfile != null)
            {
                // The profile is stored as binary-serialized bytes. Nothing is written when the
                // profile or the stream is null.
                using (var memoryStream = SerializerFactory.BinarySerialize(this.DUTProfile))
                {
                    if (memoryStream != null)
                        this.UUT.CalProfileData = memoryStream.GetBuffer();
                }
            }
            #endregion
            #region 温度变送器属性
            // Signal type and unit are written only as a pair, the same way the constructor reads
            // them.
            if (this.TCSignalTypeSeleted != null && this.UnitSelected != null)
            {
                this.UUT.InputTCSignalObject = TCSignalTypeSeleted;
                this.UUT.TemperatureUnitObject = this.UnitSelected;
            }
            #endregion


            #region 设置量程范围

            // NaN values are skipped, leaving the record's existing value. The same rule applies
            // to each value below.
            if (!double.IsNaN(this.DownValue))
            {
                this.UUT.InputSignalLRV = this.DownValue;
            }

            if (!double.IsNaN(this.UpValue))
            {
                this.UUT.InputSignalURV = this.UpValue;
            }

            if (!double.IsNaN(this.Resolution))
            {
                this.UUT.Resolution = this.Resolution;
            }

            if (!double.IsNaN(this.FullScaleAccuracy))
            {
                this.UUT.ToleranceSpan = this.FullScaleAccuracy;
            }
            #endregion

            #region 设置电信号属性
            if (!double.IsNaN(this.TransMitterDownValue))
            {
                this.UUT.OutputSignalLRV = this.TransMitterDownValue;
            }

            if (!double.IsNaN(this.TransMitterUpValue))
            {
                this.UUT.OutputSignalURV = this.TransMitterUpValue;
            }

            if (this.TransMitterUnit != null)
            {
                // The unit is stored by name, which the constructor matches back against the
                // process units.
                this.UUT.OutputSignalUnit = this.TransMitterUnit.Name;
            }
            #endregion
            return this.UUT;
        }

    }
}
