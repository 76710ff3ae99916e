/*
 * Holds the editable parameters of an RTD transmitter under test and moves them to and from a UUT
 * record. The UUT constructor reads several values from the record: sensor type, temperature unit,
 * input and output ranges, resolution, tolerance and subtype. Initialization instead fills the
 * choice lists and defaults for a new item, mapping an input of 0 to 100 onto 4 to 20 mA.
 * PressureToEMF maps an input value onto the output range through the selected transfer function.
 * ConvertToUUT writes the state back into the held UUT, creating one if none exists.
 */
using System;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using System.Linq;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process {
    /// <summary>
    /// 热电阻变送器对象类.
    /// </summary>
    [System.Serializable]
    public class RTDTransmittersGaugeInfo : TransmitterGaugeParaBase {
        #region 构造函数

        /// <summary>
        /// 根据UUT类构建试验设备类.
        /// </summary>
        /// <param name="uut"></param>
        public RTDTransmittersGaugeInfo( UUT uut )
            : base( uut ) {
            // Sensor type and temperature unit are taken only as a pair, so if either is missing
            // on the record, both keep their current values.
            if ( uut != null && ( uut.InputRTDSignalObject != null && uut.TemperatureUnitObject != null ) ) {
                RTDSignalTypeSeleted = uut.InputRTDSignalObject;
                UnitSelected = uut.TemperatureUnitObject;
            }
            // Each nullable range, resolution and tolerance value is copied only when it has a
            // value, so an absent value leaves the property as it was.
            if ( uut.InputSignalLRV.HasValue ) {
                this.DownValue = uut.InputSignalLRV.Value;
            }
            if ( uut.InputSignalURV.HasValue ) {
                this.UpValue = uut.InputSignalURV.Value;
            }
            if ( uut.Resolution.HasValue ) {
                this.Resolution = uut.Resolution.Value;
            }
            if ( uut.ToleranceSpan.HasValue ) {
                this.FullScaleAccuracy = uut.ToleranceSpan.Value;
            }
            if ( uut.OutputSignalLRV.HasValue ) {
                this.TransMitterDownValue = uut.OutputSignalLRV.Value;
            }
            if ( uut.OutputSignalURV.HasValue ) {
                this.TransMitterUpValue = uut.OutputSignalURV.Value;
            }
            if ( uut.UUTSubType != null ) {
                this.TransMittersType = uut.UUTSubType;
            }

            // The output unit is found by name in the list from ElectricSignalUnit.GetProUnits. If
            // no entry's Name equals UUT.OutputSignalUnit, TransMitterUnit becomes null.
            var signallist = ElectricSignalUnit.GetProUnits();
            this.TransMitterUnit = signallist.FirstOrDefault( t => t.Name == UUT.OutputSignalUnit );
        }

        /// <summary>
        /// 构造函数.
        /// </summary>
        public RTDTransmittersGaugeInfo() {
        }

        #endregion 构造函数

        #region 测量参数属性

        /// <summary>
        /// Choice list for temperature units, filled by Initialization and not by the UUT
        /// constructor.
        /// </summary>
        private System.Collections.Generic.List<Unit> _TemperatureUnitList;

        public System.Collections.Generic.List<Unit> TemperatureUnitList {
            get { return this._TemperatureUnitList; }
            set { SetPropertyValue( ref this._TemperatureUnitList, value, "TemperatureUnitList" ); }
        }

        /// <summary>
        /// Choice list for RTD sensor types, also filled only by Initialization.
        /// </summary>
        private System.Collections.Generic.List<RTDSignalType> _RTDSensorTypeList;

        public System.Collections.Generic.List<RTDSignalType> RTDSensorTypeList {
            get { return this._RTDSensorTypeList; }
            set { SetPropertyValue( ref this._RTDSensorTypeList, value, "RTDSensorTypeList" ); }
        }

        /// <summary>
        /// The selected unit and sensor type are written to the UUT only together in ConvertToUUT,
        /// matching the paired read in the constructor.
        /// </summary>
        private Unit _UnitSelected;

        public Unit UnitSelected {
            get { return this._UnitSelected; }
            set { SetPropertyValue( ref this._UnitSelected, value, "UnitSelected" ); }
        }

        private RTDSignalType _RTDSignalTypeSeleted;

        public RTDSignalType RTDSignalTypeSeleted {
            get { return this._RTDSignalTypeSeleted; }
            set { SetPropertyValue( ref this._RTDSignalTypeSeleted, value, "RTDSignalTypeSeleted" ); }
        }

        /// <summary>
        /// Upper end of the input range; with DownValue it gives the input span that PressureToEMF
        /// divides by.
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
            Resolution = 0.001;
            UpValue = 100;
            DownValue = 0;
            // The selections below take element 0, so both lists must be non-empty; an empty list
            // makes the indexer throw ArgumentOutOfRangeException.
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
            RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            RTDSignalTypeSeleted = RTDSensorTypeList[0];
            UnitSelected = TemperatureUnitList[0];
            // Default output range is 4 to 20 in mA, matching the TransMitterDownValue and
            // TransMitterUpValue used by PressureToEMF.
            TransMitterDownValue = 4;
            TransMitterUpValue = 20;
            TransMitterUnit = ElectricSignalUnit.mA;

            OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            // The transmitter type and the sub-type both default to the entry fetched with code
            // 30002010.
            TransMittersType = UUTTypeHelper.GetUUTSubType( 30002010 );

            SubUUTType = UUTTypeHelper.GetUUTSubType( 30002010 );
            // Replaces the choice list on the fetched sub-type object with four entries in the
            // order shown. The first entry is the same code as the default.
            SubUUTType.SubUUTTypeList = new System.Collections.ObjectModel.ObservableCollection<UUTType>();
            SubUUTType.SubUUTTypeList.Add( UUTTypeHelper.GetUUTSubType( 30002010 ) );
            SubUUTType.SubUUTTypeList.Add( UUTTypeHelper.GetUUTSubType( 30002040 ) );
            SubUUTType.SubUUTTypeList.Add( UUTTypeHelper.GetUUTSubType( 30002020 ) );
            SubUUTType.SubUUTTypeList.Add( UUTTypeHelper.GetUUTSubType( 30002030 ) );
            // The transfer function defaults to the first item, or to null if the list is empty.
            // With null, PressureToEMF returns its input unchanged.
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            TransferFunctionSeletedItem = TransferFunctionList.FirstOrDefault();

        }

        /// <summary>
        /// 将压力值转换为变送器输出电信号值.
        /// </summary>
        /// <param name="pressure">压力值.</param>
        /// <returns></returns>
        public override double PressureToEMF( double pressure ) {
            // Starts as the input, so any transfer function other than Linear or SquareRoot passes
            // the value through unchanged.
            var result = pressure;
            if ( TransferFunctionSeletedItem == TransferFunction.Linear ) {
                // Scales the input's fraction of its span onto the output span. Example: input 0
                // to 100, output 4 to 20, pressure 50 gives 4 + 0.5 × 16 = 12. Double division
                // does not throw, so an input span of zero yields Infinity or NaN.
                result = TransMitterDownValue + ( pressure - DownValue ) / ( UpValue - DownValue ) * ( TransMitterUpValue - TransMitterDownValue );
            }
            else if ( TransferFunctionSeletedItem == TransferFunction.SquareRoot ) {
                // Takes the square root of the absolute fraction, then restores its sign. Example:
                // 0 to 100 onto 4 to 20 with pressure 25 gives sqrt(0.25) = 0.5, so 4 + 0.5 × 16 =
                // 12. Pressure −25 gives a sign of −1, so 4 − 8 = −4. Abs keeps the square-root
                // argument non-negative.
                result = ( ( pressure - DownValue ) * ( UpValue - DownValue ) >= 0 ? 1 : -1 ) * Math.Sqrt( Math.Abs( pressure - DownValue ) / Math.Abs( UpValue - DownValue ) ) * ( TransMitterUpValue - TransMitterDownValue ) + TransMitterDownValue;
            }
            return result;
        }

        /// <summary>
        /// 转换为UUT类.
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT() {
            // Reuses the UUT already held, so fields not written here keep their earlier values. A
            // new UUT is created only when none exists.
            if ( UUT == null ) UUT = new UUT();
            UUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification( UUTType.ClassID );
            UUT.CurrentUUTType = UUTType;
            UUT.UUTSubType = TransMittersType;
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
            // The profile is stored as binary-serialized bytes. If DUTProfile is null or the
            // serializer returns null, CalProfileData is left unchanged.
            if ( DUTProfile != null ) {
                using ( System.IO.MemoryStream mStream = SerializerFactory.BinarySerialize( DUTProfile ) ) {
                    if ( mStream != null )
                        UUT.CalProfileData = mStream.GetBuffer();
                }
            }
            #endregion

            // NaN values are skipped, so a NaN keeps whatever output limit the UUT held before.
            if ( !double.IsNaN( TransMitterDownValue ) ) {
                UUT.OutputSignalLRV = TransMitterDownValue;
            }
            if ( !double.IsNaN( TransMitterUpValue ) ) {
                UUT.OutputSignalURV = TransMitterUpValue;
            }
            if ( TransMitterUnit != null ) {
                UUT.OutputSignalUnit = TransMitterUnit.Name;
            }

            // Sensor type and unit are written only when both are set, mirroring the constructor.
            if ( RTDSignalTypeSeleted != null && UnitSelected != null ) {
                UUT.InputRTDSignalObject = RTDSignalTypeSeleted;
                UUT.TemperatureUnitObject = UnitSelected;
            }

            // The input limits are written as a pair, so a NaN at either end leaves both earlier
            // limits in place.
            if ( !double.IsNaN( DownValue ) && !double.IsNaN( UpValue ) ) {
                UUT.InputSignalLRV = this.DownValue;
                UUT.InputSignalURV = this.UpValue;
            }
            if ( !double.IsNaN( Resolution ) ) {
                UUT.Resolution = Resolution;
            }
            if ( !double.IsNaN( FullScaleAccuracy ) ) {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }

            // Returns the same instance stored in UUT, so the caller and this object share it.
            return UUT;
        }

        #endregion 实现公共接口
    }
}
