/*
 * Models a transmitter whose input range is set in a chosen temperature unit and sensor type and
 * maps to an electrical output range through a transfer function. The UUT constructor copies the
 * stored input and output ranges, tolerance, wire type and output unit from a record, keeping base
 * values where the record has none. Initialization gives a new instance a 0–100 input, a 4–20 mA
 * output, default lists and the first transfer function. PressureToEMF uses those ranges and the
 * selected function to turn an input value into the expected output. ConvertToUUT writes every
 * field back into this.UUT, creating it when absent.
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
    /// 温度变送器属性类
    /// </summary>
    [Serializable]
    public class ProcessTransmittersGaugeInfo : TransmitterGaugeParaBase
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
        private UUTType _SignalTypeSeleted;

        /// <summary>
        /// 传感器类型列表
        /// </summary>
        private List<UUTType> _SensorTypeList;

        /// <summary>
        /// 输入信号单位.
        /// </summary>
        [NonSerialized]
        private String _SignalTypeDisplay;
        #endregion

        #region 函数
        /// <summary>
        /// Signal type, unit and InputUnitString are taken only when the record has both a signal
        /// type and a unit. Each range, resolution and tolerance value is copied only when present,
        /// so missing ones keep the values set by the base constructor.
        /// </summary>
        public ProcessTransmittersGaugeInfo(UUT uut):base(uut)
        {
            if (uut != null && uut.Pro_InputSignalTypeObject != null && uut.TemperatureUnitObject != null)
            {
                this.SignalTypeSeleted = uut.Pro_InputSignalTypeObject;
                this.UnitSelected = uut.TemperatureUnitObject;
                this.InputUnitString = this.UnitSelected.Display;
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
                this.TransMitterDownValue =(double)uut.OutputSignalLRV.Value;
            }

            if (uut.OutputSignalURV.HasValue)
            {
                this.TransMitterUpValue = (double)uut.OutputSignalURV.Value;
            }

            if (uut.Pro_TransmitterWireType != null)
            {
                this.TTWireType = uut.Pro_TransmitterWireType;
            }

            // The output unit is matched by name against the process units. It stays null when the
            // stored name matches none of them.
            List<ElectricSignalUnit> electricSignalUnits = ElectricSignalUnit.GetProUnits();
            this.TransMitterUnit = electricSignalUnits.FirstOrDefault(t => t.Name == uut.OutputSignalUnitString);
            #endregion        
        }
        public ProcessTransmittersGaugeInfo()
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
        public UUTType SignalTypeSeleted
        {
            get { return _SignalTypeSeleted; }
            set { SetPropertyValue<UUTType>(ref _SignalTypeSeleted, value, () => SignalTypeSeleted); }
        }

        /// <summary>
        /// 传感器类型列表
        /// </summary>
        public List<UUTType> SensorTypeList
        {
            get { return _SensorTypeList; }
            set { SetPropertyValue<List<UUTType>>(ref _SensorTypeList, value, () => SensorTypeList); }
        }

        /// <summary>
        /// 输入信号单位.
        /// </summary>
        public String SignalTypeDisplay
        {
            get
            {
                return String.Empty;
            }
        }
        #endregion

        #region 方法重载
        /// <summary>
        /// Add user initialization code after the instance has creating.
        /// </summary>
        public override void Initialization()
        {
            this.FullScaleAccuracy = 0.5;
            this.Resolution = 0.001;
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList();
            this.SensorTypeList = GetSignalTypesList();
            // Indexing the first unit throws if the temperature list is empty. The FirstOrDefault
            // used for the sensor type accepts an empty list and leaves null.
            this.UnitSelected = this.TemperatureUnitList[0];
            this.UpValue = 100;
            this.DownValue = 0;
            this.SignalTypeSeleted = this.SensorTypeList.FirstOrDefault();
            this.TransMitterDownValue = 4;
            this.TransMitterUpValue = 20;
            this.TransMitterUnit = ElectricSignalUnit.mA;
            this.OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            this.TransMittersType = UUTTypeHelper.GetUUTSubType(40002010);
            this.SubUUTType = UUTTypeHelper.GetUUTSubType(40002010);
            // The sub type gets a fresh list of four sub types, in the order added here, replacing
            // whatever list it held.
            this.SubUUTType.SubUUTTypeList = new System.Collections.ObjectModel.ObservableCollection<UUTType>();
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002010));
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002040));
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002020));
            this.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(40002030));
            this.TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            // The first transfer function becomes the selection; PressureToEMF branches on it.
            this.TransferFunctionSeletedItem = this.TransferFunctionList.FirstOrDefault();
        }

        /// <summary>
        /// 获取信号类型列表.
        /// </summary>
        /// <returns></returns>
        public List<Cal2.Wpf.ModuleBase.UUTType> GetSignalTypesList()
        {
            // Gathers the sub types of each of the three parent types into one flat list, in array
            // order and then sub-list order.
            List<UUTType> allSignalTypes = new List<UUTType>();
            int[] supProcessIDs = new int[] { 200000, 200100, 200200 };

            // All stops at the first false, but both lambdas always return true, so every parent
            // and every sub type is visited. The call acts as a nested loop and its bool result is
            // discarded. A parent with an empty sub list adds nothing.
            supProcessIDs.All(uutTypeID =>
                {
                    UUTTypeHelper.GetUUTType(uutTypeID).SubUUTTypeList.All(
                                                                        graduationType =>
                                                                        {
                                                                            allSignalTypes.Add(graduationType);
                                                                            return true;
                                                                        });
                    return true;
                });
            return allSignalTypes;
        }

        /// <summary>
        /// 根据传递函数，将输入值换算成对应的输出毫安值
        /// </summary>
        /// <param name="inputValue"></param>
        public override double PressureToEMF(double inputValue)
        {           
            // Any transfer function other than the three handled below returns the input
            // unchanged.
            double temValue = inputValue;
            double TotalInputV = this.UpValue - this.DownValue;
            double TotalOutputV = this.TransMitterUpValue - this.TransMitterDownValue;
            // OutputValue is the input's offset from the lower end of the range. With input 0–100
            // and output 4–20, TotalInputV = 100 and TotalOutputV = 16. If UpValue equals
            // DownValue, the double divisions below give infinity or NaN instead of throwing.
            double OutputValue = inputValue - DownValue;

            if (TransferFunctionSeletedItem == TransferFunction.Linear)
            {
                // Linear: input 50 gives 50 / 100 × 16 + 4 = 12.
                temValue = OutputValue / TotalInputV * TotalOutputV + this.TransMitterDownValue;

            }
            else if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                // Symbol restores the sign that Abs removes, for example for an input below the
                // range. Input 25 gives sqrt(25 / 100) = 0.5, so 0.5 × 16 + 4 = 12. Input -25
                // gives -0.5 × 16 + 4 = -4.
                int Symbol = OutputValue * TotalInputV >= 0 ? 1 : -1;
                temValue = Symbol * Math.Sqrt((Math.Abs(OutputValue) / Math.Abs(TotalInputV))) * TotalOutputV + this.TransMitterDownValue;

            }
            else if (TransferFunctionSeletedItem == TransferFunction.Square)
            {
                // Squaring drops the sign, so Symbol puts it back. Input 50 gives 0.25 × 16 + 4 =
                // 8, and input -50 gives -0.25 × 16 + 4 = 0.
                int Symbol = OutputValue * TotalInputV >= 0 ? 1 : -1;
                temValue = Symbol * Math.Pow((OutputValue / TotalInputV), 2) * TotalOutputV + this.TransMitterDownValue;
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
            // Copies every common field here instead of calling base.ConvertToUUT, creating a UUT
            // when none is held.
            if (this.UUT == null)
                this.UUT = new UUT();

            // The classification is looked up from the UUT type's ClassID, so UUTType must already
            // be set.
            this.UUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(this.UUTType.ClassID);
            this.UUT.CurrentUUTType = this.UUTType;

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
                // The calibration profile is stored as binary-serialized bytes. Nothing is written
                // when the profile or the returned stream is null, so any earlier CalProfileData
                // stays.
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
            if (this.SignalTypeSeleted != null && this.UnitSelected != null)
            {
                this.UUT.Pro_InputSignalTypeObject = SignalTypeSeleted;
                this.UUT.TemperatureUnitObject = this.UnitSelected;
            }
            #endregion


            #region 设置量程范围

            // NaN values are skipped, leaving what the record already held. The same rule applies
            // to each range, resolution and tolerance value below.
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

            // The unit is stored by name; the constructor matches that name against GetProUnits
            // when reading it back.
            if (this.TransMitterUnit != null)
            {
                this.UUT.OutputSignalUnit = this.TransMitterUnit.Name;
            }
            // 电线类型
            if (this.TTWireType != null)
            {
                this.UUT.Pro_TransmitterWireType = this.TTWireType;
            }
            else
            {
                // A transmitter with no wire type is recorded as two-wire.
                this.UUT.Pro_TransmitterWireType = RTDWireType.Wire2;
            }
            #endregion       
            return this.UUT;
        }
    }
}
