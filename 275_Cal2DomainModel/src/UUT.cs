/*
 * Holds one instrument under test both as a stored record and as a WPF binding object. Properties
 * without [NotMapped] are the stored columns. The [NotMapped] properties are typed views that read
 * those generic columns differently for pressure, temperature, humidity, process and flow
 * instruments. Getters mostly parse a stored byte, int or string into a lookup object, with a
 * default when the column is null; setters write the identifier back and raise PropertyChanged for
 * the bindings that depend on it. Three byte arrays (SensorIndicatorData, ToleranceCustomData,
 * ToleranceCustomData2) hold binary-serialized extension objects that several properties load
 * lazily into cached fields. The cyclic due date, the dial-gauge scale multiplier and the
 * validation methods all work from these shared columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Converters;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Multimeter;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.PressureRegulator;
using Cal2.MetrologyBase.VolFlow;
using Cal2.MetrologyBase.VolFlow.Flowmeter;
using Cal2.MetrologyBase.TechnicalIndicator;
using System.Windows;
using Cal2.MetrologyBase.SpaceTemperatureField;

using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Common;
using Selbera.ExpressionCal;
using PressureRange = Cal2.MetrologyBase.PressureRange;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 被检表
    /// </summary>
    public class UUT : SimpleViewModel, Cal2.Core.Interfaces.ISequencedObject
    {

        #region 属性
        /// <summary>
        /// Backing field for MultimeterModel; its setter also copies identity fields from the
        /// chosen model into this record.
        /// </summary>
        private UUTView _MultimeterModel = null;
        /// <summary>
        /// Backing flags for the scan-edit, calibrating and latest-record markers; they start false
        /// and are never stored.
        /// </summary>
        private bool _IsScanEdit = false;
        private bool _IsCalibrating = false;
        private bool _IsLatestUUT = false;
        /// <summary>
        /// Backing field for IsDutModel, kept only in memory.
        /// </summary>
        private bool _IsDutModel = false;

        /// <summary>
        /// Cached pressure regulator view of SensorIndicatorData; null means it has not been loaded
        /// yet, and the getter fills it on first read.
        /// </summary>
        private PressureRegulatorExtendInfo _PressureRegulatorExtendInfo = null;
        /// <summary>
        /// Cached regulator-with-flowmeter view of the same SensorIndicatorData blob, loaded lazily
        /// like the one above.
        /// </summary>
        private PressureRegulatorWithFlowmeterExtendInfo _PressureRegulatorWithFlowmeterExtendInfo = null;
        /// <summary>
        /// Raw switch behind EnableScaleMultiplier, plus the range bounds taken before
        /// multiplication; the scaled values live in InputSignalLRV and InputSignalURV.
        /// </summary>
        private bool _EnableScaleMultiplier = false; private double? _InputSignalLRVNoMultiplier = null;
        /// <summary>
        /// Unscaled URV and resolution for the dial-gauge multiplier; each is computed once from
        /// the scaled value and then kept until reset.
        /// </summary>
        private double? _InputSignalURVNoMultiplier = null; private double? _UUTResolutionNoMultiplier = null;
        /// <summary>
        /// Cached blood pressure simulator view of SensorIndicatorData, filled on first read of its
        /// property.
        /// </summary>
        private BloodPressureSimulatorExtendInfo _BloodPressureSimulatorExtendInfo = null;
        /// <summary>
        /// Cached pressure scanner view of SensorIndicatorData; IsValialRange reads it when the
        /// scanner has several channel groups.
        /// </summary>
        private PressureScannerExtendInfo _PressureScannerExtendInfo = null;

        /// <summary>
        /// Cached thermistor parameters read from SensorIndicatorData; the UUTSubType setter
        /// changes its NTC settings in place.
        /// </summary>
        private ThermistorThermometerIndicator _ThermistorThermometerTechnicalIndicator = null;
        /// <summary>
        /// Cached teletransmission signal settings, also kept in SensorIndicatorData.
        /// </summary>
        private TeletransmissionSignalInfo _TeletransSignalInfo = null;

        /// <summary>
        /// Cached temperature tolerance manager read from ToleranceCustomData; it stays null when
        /// no data is stored.
        /// </summary>
        private TemperatureToleranceManager _TemperatureTolerances = null;
        /// <summary>
        /// Cached humidity tolerance manager read from ToleranceCustomData2; it stays null when no
        /// data is stored.
        /// </summary>
        private HumidityToleranceManager _HumidityTolerances = null;
        /// <summary>
        /// Cached furnace calibration level, looked up from ElectricContactTypeID on first read.
        /// </summary>
        private Cal2.MetrologyBase.SpaceTemperatureField.ThermalTreatmentFurnaceCalibrationLevel
            _ThermalTreatmentFuranceCalibrationLevel = null;
        private string _ThermalTreatmentFuranceAtmosphere = string.Empty;
        /// <summary>
        /// Holds the last humidity tolerance kind computed by SelectedHumidityToleranceType; that
        /// getter overwrites it on every read.
        /// </summary>
        private TemperatureAccuracyType _SelectedHumidityToleranceType = TemperatureAccuracyType.FixedValue;

        /// <summary>
        /// 通讯式显示-控制模式
        /// </summary>
        [NotMapped]
        public DisplayBitsType DisplayBitsType
        {
            // Reads the display bit mode from the shared Resolution column by truncating it to a
            // byte and converting it to the enum. For example, Resolution 3.0 becomes byte 3 and
            // then the enum member with value 3.
            get
            {
                try
                {
                    // Resolution.Value throws when Resolution is null, and that exception is
                    // caught below. Enum.ToObject itself accepts byte values that match no member.
                    DisplayBitsType result = (DisplayBitsType)Enum.ToObject(typeof(DisplayBitsType), (byte)Resolution.Value);
                    return result;
                }
                catch
                {
                    // A null Resolution, or any failed conversion, reports four and a half digits
                    // instead of throwing into the binding.
                    return DisplayBitsType.FourPointFiveBits;
                }
            }
            // Writes the enum's numeric value into Resolution, so this mode and the numeric
            // resolution used by other instrument types share one column.
            set
            {
                Resolution = (byte)value;
                RaisePropertyChanged<DisplayBitsType>(() => this.DisplayBitsType);
            }
        }

        /// <summary>
        /// 通讯式显示-控制模式
        /// </summary>
        [NotMapped]
        public ComunicationInterfaceType ComunicationInterfaceType
        {
            get
            {
                // Only a SensorType equal to Exist's ID counts as having the interface; null and
                // every other code read as None.
                if (this.SensorType == ComunicationInterfaceType.Exist.ID) return ComunicationInterfaceType.Exist; else return ComunicationInterfaceType.None;
            }
            set
            {
                // Stores the option's ID in SensorType, the same column PressureSensorType and
                // GlassLiquidThermometerLevel use.
                this.SensorType = (byte)(value.ID);
                RaisePropertyChanged<ComunicationInterfaceType>(() => this.ComunicationInterfaceType);
            }
        }

        /// <summary>
        /// 仪表实体
        /// </summary>
        [NotMapped]
        public UUTView MultimeterModel
        {
            get
            {
                return this._MultimeterModel;
            }
            set
            {
                // Records whether a model was already set before this assignment; only a
                // replacement, not the first assignment, overwrites the stored descriptive fields.
                bool preExist = (this._MultimeterModel != null);
                // The block runs only when SetPropertyValue reports a change, so assigning the
                // same model again does nothing.
                if (SetPropertyValue<UUTView>(ref this._MultimeterModel, value, (() => this.MultimeterModel)))
                {
                    // A null model, or one whose UUTID already matches ModelID, leaves every
                    // stored field as it is.
                    if (value == null || this.ModelID == value.UUTID) return;
                    this.ModelID = value.UUTID;

                    // When a previous model existed, the new model's manufacturer, model name and
                    // sub type are copied in, and the old calibration profile is dropped because
                    // it belonged to the other model.
                    if (preExist)
                    {
                        this.ManufacturerName = value.ManufacturerName;
                        this.Model = value.Model;
                        this.CalProfileData = null;
                        // _MultimeterModel already holds the new value here, so this copies the
                        // new model's sub type.
                        this.UUTSubTypeID = this._MultimeterModel.UUTSubTypeID;
                    }

                }
            }
        }

        /// <summary>
        /// Looks up the sub type for UUTSubTypeID and returns null when it is unset. Unlike
        /// UUTSubType, it never picks a default sub type.
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTSubType
        {
            get
            {
                if (this.UUTSubTypeID == null) return null; else return UUTTypeHelper.GetUUTSubType(this.UUTSubTypeID.Value);
            }
        }
        #endregion


        #region 字段

        #region 抽象表实体

        /// <summary>
        /// Record key; null or empty means the record is not saved yet (see IsNew), and
        /// SetAddStatus clears it to make a copy.
        /// </summary>
        public string UUTID { get; set; }

        /// <summary>
        /// Classification code that ToleranceString, ResolutionString and IsValialRange use to pick
        /// the pressure, temperature, process or humidity rules.
        /// </summary>
        public int? UUTClassID { get; set; }

        /// <summary>
        /// Type code used to look up CurrentUUTType; several checks compare it with UUTTypeConstant
        /// values.
        /// </summary>
        public int? UUTTypeID { get; set; }

        /// <summary>
        /// Sub type code; the UUTSubType getter may fill it with the current type's first sub type
        /// when it is null.
        /// </summary>
        public int? UUTSubTypeID { get; set; }

        /// <summary>
        /// Category key; CategorySortName uses it directly as a sort key.
        /// </summary>
        public string NewCategoryID { get; set; }

        /// <summary>
        /// Customer key; CustomerSortName uses it directly as a sort key.
        /// </summary>
        public string NewCustomerID { get; set; }

        /// <summary>
        /// Backing field for the UUTCategory navigation property.
        /// </summary>
        UUTCategory _UUTCategory = null;
        /// <summary>
        /// Virtual, so an Entity Framework proxy can override it; CategoryGroupName shows a
        /// localized placeholder when it is null.
        /// </summary>
        public virtual UUTCategory UUTCategory
        {
            get
            {
                return this._UUTCategory;
            }
            set
            {
                SetPropertyValue<UUTCategory>(ref this._UUTCategory, value, "UUTCategory");
            }
        }

        Customer _Customer = null;
        /// <summary>
        /// Virtual navigation property; CustomerGroupName falls back to a localized placeholder
        /// when it is null.
        /// </summary>
        public virtual Customer Customer
        {
            get
            {
                return this._Customer;
            }
            set
            {
                SetPropertyValue<Customer>(ref this._Customer, value, "Customer");
            }
        }

        string _Name = null;
        /// <summary>
        /// Display name; IsValidUUT rejects the record when it is null or empty.
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                SetPropertyValue<string>(ref this._Name, value, "Name");
            }
        }

        /// <summary>
        /// Backing field for FactoryNo; FactoryNoSerialNumber and IsFactoryNoChecked also write it
        /// from the serial number generator.
        /// </summary>
        string _FactoryNo = null;
        public string FactoryNo
        {
            get
            {
                return this._FactoryNo;
            }
            set
            {
                SetPropertyValue<string>(ref this._FactoryNo, value, "FactoryNo");
            }
        }

        /// <summary>
        /// Backing field for SampleNo; SampleNoSerialNumber and IsSampleNoChecked also fill it from
        /// a serial number.
        /// </summary>
        string _SampleNo = null;
        public string SampleNo
        {
            get
            {
                return this._SampleNo;
            }
            set
            {
                SetPropertyValue<string>(ref this._SampleNo, value, "SampleNo");
            }
        }

        /// <summary>
        /// Backing field for ConsignationNo; its serial-number counterpart properties can overwrite
        /// it.
        /// </summary>
        string _ConsignationNo = null;
        public string ConsignationNo
        {
            get
            {
                return this._ConsignationNo;
            }
            set
            {
                SetPropertyValue<string>(ref this._ConsignationNo, value, "ConsignationNo");
            }
        }

        /// <summary>
        /// Backing field for DUTNo; DUTNoSerialNumber and IsDUTNoChecked can overwrite it.
        /// </summary>
        string _DUTNo = null;
        public string DUTNo
        {
            get
            {
                return this._DUTNo;
            }
            set
            {
                SetPropertyValue<string>(ref this._DUTNo, value, "DUTNo");
            }
        }

        /// <summary>
        /// Backing field for the first reserve number; ReserveNoOneSerialNumber can fill it.
        /// </summary>
        string _ReserveNoOne = null;
        public string ReserveNoOne
        {
            get
            {
                return this._ReserveNoOne;
            }
            set
            {
                SetPropertyValue<string>(ref this._ReserveNoOne, value, "ReserveNoOne");
            }
        }

        /// <summary>
        /// Backing field for the second reserve number; ReserveNoTwoSerialNumber can fill it.
        /// </summary>
        string _ReserveNoTwo = null;
        public string ReserveNoTwo
        {
            get
            {
                return this._ReserveNoTwo;
            }
            set
            {
                SetPropertyValue<string>(ref this._ReserveNoTwo, value, "ReserveNoTwo");
            }
        }

        /// <summary>
        /// Backing field for the manufacturer; MultimeterModel overwrites it when one model
        /// replaces another.
        /// </summary>
        string _ManufacturerName = null;
        public string ManufacturerName
        {
            get
            {
                return this._ManufacturerName;
            }
            set
            {
                SetPropertyValue<string>(ref this._ManufacturerName, value, "ManufacturerName");
            }
        }

        DateTime? _ManufactureDate = null;
        public DateTime? ManufactureDate
        {
            get
            {
                return this._ManufactureDate;
            }
            set
            {
                SetPropertyValue<DateTime?>(ref this._ManufactureDate, value, "ManufactureDate");
            }
        }

        /// <summary>
        /// 型号
        /// </summary>
        string _Model = null;
        /// <summary>
        /// Model name; MultimeterModel copies it from a newly chosen model when one was already
        /// set.
        /// </summary>
        public string Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                SetPropertyValue<string>(ref this._Model, value, "Model");
            }
        }

        string _ModelSummary = null;
        public string ModelSummary
        {
            get
            {
                return this._ModelSummary;
            }
            set
            {
                // Uses the expression overload of SetPropertyValue, so the property name comes
                // from the lambda instead of a string.
                SetPropertyValue<string>(ref this._ModelSummary, value, () => this.ModelSummary);
            }
        }


        /// <summary>
        /// Backing field for ModelID, the UUTID of the chosen UUTView; MultimeterModel compares
        /// against it to skip reassigning the same model.
        /// </summary>
        string _ModelID = null;
        public string ModelID
        {
            get
            {
                return this._ModelID;
            }
            set
            {
                SetPropertyValue<string>(ref this._ModelID, value, () => this.ModelID);
            }
        }

        /// <summary>
        /// Backing field for WorkMedium; RepeatabilityDescription reads and writes the same column
        /// for process instruments.
        /// </summary>
        string _WorkMedium = null;
        public string WorkMedium
        {
            get
            {
                return this._WorkMedium;
            }
            set
            {
                SetPropertyValue<string>(ref this._WorkMedium, value, "WorkMedium");
            }
        }

        string _InstallLocation = null;
        public string InstallLocation
        {
            get
            {
                return this._InstallLocation;
            }
            set
            {
                SetPropertyValue<string>(ref this._InstallLocation, value, "InstallLocation");
            }
        }

        string _InstallMode = null;
        public string InstallMode
        {
            get
            {
                return this._InstallMode;
            }
            set
            {
                SetPropertyValue<string>(ref this._InstallMode, value, "InstallMode");
            }
        }

        string _ConnectionType = null;
        public string ConnectionType
        {
            get
            {
                return this._ConnectionType;
            }
            set
            {
                SetPropertyValue<string>(ref this._ConnectionType, value, "ConnectionType");
            }
        }

        string _OtherInformation = null;
        public string OtherInformation
        {
            get
            {
                return this._OtherInformation;
            }
            set
            {
                SetPropertyValue<string>(ref this._OtherInformation, value, "OtherInformation");
            }
        }

        string _Uncertainty = null;
        public string Uncertainty
        {
            get
            {
                return this._Uncertainty;
            }
            set
            {
                SetPropertyValue<string>(ref this._Uncertainty, value, "Uncertainty");
            }
        }

        /// <summary>
        /// 收表日期
        /// </summary>
        public DateTime? ReceiveDate { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Last update time; SetAddStatus clears it together with CreateDate.
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }

        string _Remark = null;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return this._Remark;
            }
            set
            {
                SetPropertyValue<string>(ref this._Remark, value, "Remark");
            }
        }

        /// <summary>
        /// Soft-delete flag stored with the record.
        /// </summary>
        public bool? IsDelete { get; set; }

        /// <summary>
        /// Free-form extension text stored as UTF-8 bytes; ExtendFieldsString encodes and decodes
        /// it.
        /// </summary>
        public byte[] ExtendFields { get; set; }

        string _CalFee;
        public string CalFee
        {
            get { return this._CalFee; }
            set
            {
                SetPropertyValue<string>(ref this._CalFee, value, () => this.CalFee);
            }
        }

        bool? _IsTemplate;
        public bool? IsTemplate
        {
            get { return this._IsTemplate; }
            set
            {
                SetPropertyValue<bool?>(ref this._IsTemplate, value, () => this.IsTemplate);
            }
        }

        /// <summary>
        /// Stored code behind ServiceCondition; null reads as Unknown.
        /// </summary>
        public int? ServiceConditionID { get; set; }

        /// <summary>
        /// Input signal code whose meaning depends on the wrapper reading it: flow totalizer item,
        /// electric signal unit, flow unit value, RTD, TC or combined RTD/TC signal type.
        /// </summary>
        public long? InputSignalTypeID { get; set; }

        /// <summary>
        /// Lower range value. It is also PulseFrequency for flow instruments, and ScaleMultiplier
        /// writes it directly through the field, which raises no notification.
        /// </summary>
        double? _InputSignalLRV;
        public double? InputSignalLRV
        {
            get { return this._InputSignalLRV; }
            set
            { SetPropertyValue<double?>(ref this._InputSignalLRV, value, () => this.InputSignalLRV); }
        }

        /// <summary>
        /// Upper range value. It is also Amplitude, and ScaleMultiplier recomputes it from the
        /// unscaled value.
        /// </summary>
        double? _InputSignalURV;
        public double? InputSignalURV
        {
            get { return this._InputSignalURV; }
            set
            { SetPropertyValue<double?>(ref this._InputSignalURV, value, () => this.InputSignalURV); }
        }

        /// <summary>
        /// Range unit name; RangeString, InputSignalUnitObject, TemperatureUnitObject and
        /// Pro_InputSignalUnit all read it.
        /// </summary>
        public string InputSignalUnit { get; set; }

        /// <summary>
        /// 仪表参数
        /// </summary>
        public string InputSignalString { get; set; }

        /// <summary>
        /// Output signal code that the pressure, temperature and loop indicator output wrappers
        /// parse into SignalType or a unit.
        /// </summary>
        public long? OutputSignalTypeID { get; set; }

        /// <summary>
        /// Lower output value; KParam reads it for pulse meters, and LoopIndicatorOutputSignalLRV
        /// fills it from the input LRV when it is empty.
        /// </summary>
        double? _OutputSignalLRV;
        public double? OutputSignalLRV
        {
            get { return this._OutputSignalLRV; }
            set
            { SetPropertyValue<double?>(ref this._OutputSignalLRV, value, () => this.OutputSignalLRV); }
        }

        /// <summary>
        /// Upper output value; TotalFlow reads it for totalizers, and LoopIndicatorOutputSignalURV
        /// fills it from the input URV when it is empty.
        /// </summary>
        double? _OutputSignalURV;
        public double? OutputSignalURV
        {
            get { return this._OutputSignalURV; }
            set
            { SetPropertyValue<double?>(ref this._OutputSignalURV, value, () => this.OutputSignalURV); }
        }

        /// <summary>
        /// 输出单位
        /// </summary>
        public string OutputSignalUnit { get; set; }

        /// <summary>
        /// 输出参数
        /// </summary>
        public string OutputSignalString { get; set; }

        /// <summary>
        /// Shared byte column read by ComunicationInterfaceType, PressureSensorType and
        /// GlassLiquidThermometerLevel, depending on the instrument type.
        /// </summary>
        public byte? SensorType { get; set; }

        /// <summary>
        /// Tolerance kind code. ToleranceString reads it per classification (for example 10, 20,
        /// 30, 40 or 50 for pressure), and AccuracyType, TemperatureAccuracyType and
        /// Pro_BaseErrorCalType also parse it.
        /// </summary>
        public byte? ToleranceType { get; set; }

        /// <summary>
        /// Second tolerance number. It holds the ASME grade ID, the upper end of a temperature
        /// tolerance range, and the value shown as OutputSignalLRV2.
        /// </summary>
        public double? ToleranceReading { get; set; }

        /// <summary>
        /// Main tolerance number; ToleranceLevelSelectedItem, ToleranceFullSpan and
        /// ToleranceFixedValue all write it, and the selected tolerance type decides which meaning
        /// applies.
        /// </summary>
        public double? ToleranceSpan { get; set; }

        public string ToleranceUnit { get; set; }

        /// <summary>
        /// Binary data for custom tolerances; SegmentAccuracy, SegmentTolerance,
        /// CustomTemperatureTolerance and TemperatureTolerances each serialize their own type into
        /// this same column.
        /// </summary>
        public byte[] ToleranceCustomData { get; set; }

        /// <summary>
        /// 精度信息
        /// </summary>
        public string ToleranceLevelString { get; set; }

        /// <summary>
        /// Numeric resolution; it also stores the DisplayBitsType code, and the scale multiplier
        /// rewrites it through UUTResolution.
        /// </summary>
        public double? Resolution { get; set; }

        /// <summary>
        /// Transfer function code: 1 is linear, 2 square root, 3 square, and anything else reads as
        /// linear.
        /// </summary>
        public byte? TransferFuncation { get; set; }

        bool? _Shotpin;
        /// <summary>
        /// Flag that IsEnabledTeletransmissionSignal and TransferFunctionObject2 both read and
        /// write, so the two views share one stored bit.
        /// </summary>
        public bool? Shotpin { get { return _Shotpin; } set { SetPropertyValue<bool?>(ref this._Shotpin, value, () => this.Shotpin); } }

        /// <summary>
        /// Shared int column read by SafeValve (1 means true), ElectricContactType, and the furnace
        /// calibration level ID.
        /// </summary>
        public int? ElectricContactTypeID { get; set; }

        /// <summary>
        /// Shared int column read by ElectricContactAdjustType, ControlModeType, SimulationType and
        /// RecordDataType, each with its own default when null.
        /// </summary>
        public int? ElectricContactAdjustTypeID { get; set; }

        /// <summary>
        /// Shared int column read by SwitchSetPointRegulateType, ScaleType and LRType.
        /// </summary>
        public int? CanAdjustSwitchSetPointID { get; set; }

        /// <summary>
        /// Stored code behind SwitchDeadbandRegulateType; null reads as not adjustable.
        /// </summary>
        public int? CanAdjustSwitchDeadbandID { get; set; }

        /// <summary>
        /// Stored code behind SwitchTripType; null reads as High.
        /// </summary>
        public int? SwitchControlModeID { get; set; }

        /// <summary>
        /// Stored code behind SensorLinearTypeObject; null reads as Linear.
        /// </summary>
        public byte? SensorLineTypeID { get; set; }

        /// <summary>
        /// Stored code behind SensorWorkLineObject; null reads as the endpoint translation line.
        /// </summary>
        public byte? SensorWorkLineID { get; set; }

        /// <summary>
        /// 通道数
        /// </summary>
        int? _ChannelCount;
        /// <summary>
        /// Backing field for the number of channels.
        /// </summary>
        public int? ChannelCount
        {
            get
            {
                return this._ChannelCount;
            }
            set
            {
                SetPropertyValue<int?>(ref this._ChannelCount, value, () => this.ChannelCount);
            }
        }

        /// <summary>
        /// Signal code of the second measuring range.
        /// </summary>
        public long? InputSignalTypeID2 { get; set; }

        /// <summary>
        /// Backing field for the second lower range value, also read as NegativeDeviationValue and
        /// as the lower end of the humidity range.
        /// </summary>
        double? _InputSignalLRV2;
        public double? InputSignalLRV2
        {
            get { return this._InputSignalLRV2; }
            set
            { SetPropertyValue<double?>(ref this._InputSignalLRV2, value, () => this.InputSignalLRV2); }
        }

        /// <summary>
        /// Backing field for the second upper range value, also read as PositiveDeviationValue and
        /// as the upper end of the humidity range.
        /// </summary>
        double? _InputSignalURV2;
        public double? InputSignalURV2
        {
            get { return this._InputSignalURV2; }
            set
            { SetPropertyValue<double?>(ref this._InputSignalURV2, value, () => this.InputSignalURV2); }
        }

        /// <summary>
        /// Unit of the second range; HumidityUnitObject reads and writes it for thermohygrometers.
        /// </summary>
        public string InputSignalUnit2 { get; set; }

        public string InputSignalString2 { get; set; }

        /// <summary>
        /// Second tolerance kind code; IsTestBValue treats the value 1 as the test-b-value marker.
        /// </summary>
        public byte? ToleranceType2 { get; set; }

        public double? ToleranceReading2 { get; set; }

        public double? ToleranceSpan2 { get; set; }

        public string ToleranceUnit2 { get; set; }

        /// <summary>
        /// Binary data for the second custom tolerance, shared by SegmentAccuracy2,
        /// CustomTemperatureTolerance2 and HumidityTolerances.
        /// </summary>
        public byte[] ToleranceCustomData2 { get; set; }

        double? _Resolution2;
        public double? Resolution2
        {
            get { return this._Resolution2; }
            set
            { SetPropertyValue<double?>(ref this._Resolution2, value, () => this.Resolution2); }
        }

        /// <summary>
        /// Flag read by both IsTransmitterWithSensorInfo and IsDigitalThermometerOutputEnable.
        /// </summary>
        public bool? Shotpin2 { get; set; }

        /// <summary>
        /// Text column that ThermalTreatmentFuranceAtmosphere reads and writes.
        /// </summary>
        public string InnerModule1SN { get; set; }

        public string InnerModule2SN { get; set; }

        public string ToleranceLevelString2 { get; set; }   

        /// <summary>
        /// Shared string column; TemperatureCalibrationLevel writes the level ID into it, and
        /// PowerSupplyUnit uses it for the supply unit.
        /// </summary>
        public string TMPLevelID { get; set; }

        /// <summary>
        /// Shared byte column read by IsIgnoreLowPressureGauge, Pro_TransmitterWireType,
        /// SelectedBaseErrorCalType and RTDWireType; the default differs per wrapper.
        /// </summary>
        public byte? RTDWireTypeID { get; set; }

        /// <summary>
        /// Shared byte column read by PressureTransimitterPowerSupplyType, CheapMetalTCType, HRType
        /// and RTDComponentType.
        /// </summary>
        public byte? RTDComponentTypeID { get; set; }

        /// <summary>
        /// Shared numeric column exposed as PowerSupplyValue, CircuitCycle, FixedErrorValue and
        /// OutputSignalURV2.
        /// </summary>
        double? _TCDiameter;
        public double? TCDiameter
        {
            get { return this._TCDiameter; }
            set { SetPropertyValue<double?>(ref this._TCDiameter, value, "TCDiameter"); }
        }

        /// <summary>
        /// 工作方式：对应着数字温度显示调节仪的工作流程
        /// 直线  带小数的直线。  平方根 开平方的。
        /// </summary>
        public byte? ImmersionModeID { get; set; }

        /// <summary>
        /// 传感器类型
        /// </summary>
        public int? TemperatureSensorTypeID { get; set; }

        /// <summary>
        /// 传感器参数 参数是不可预知的。要求存储为blob或text类型
        /// </summary>
        public byte[] SensorIndicatorData { get; set; }

        /// <summary>
        /// Backing field for IsCycleCal; DueDateChange recomputes the due date only while it is
        /// true, and setting it alone does not recompute.
        /// </summary>
        bool? _IsCycleCal;
        /// <summary>
        /// 是否循环检定标志位
        /// </summary>
        public bool? IsCycleCal
        {
            get { return this._IsCycleCal; }
            set
            { SetPropertyValue<bool?>(ref this._IsCycleCal, value, "IsCycleCal"); }
        }

        /// <summary>
        /// Interval count, stored as a byte, so only 0 to 255 fit; CalIntervalObject casts ints
        /// into it.
        /// </summary>
        byte? _CalInterval;
        /// <summary>
        /// 检定间隔
        /// </summary>
        public byte? CalInterval
        {
            get { return this._CalInterval; }
            set
            { SetPropertyValue<byte?>(ref this._CalInterval, value, "CalInterval"); }
        }

        /// <summary>
        /// Interval unit ID, parsed by CalibrationIntervalDateType.
        /// </summary>
        byte? _CalIntervalDateType;
        /// <summary>
        /// 检定间隔单位
        /// </summary>
        public byte? CalIntervalDateType
        {
            get { return this._CalIntervalDateType; }
            set
            { SetPropertyValue<byte?>(ref this._CalIntervalDateType, value, "CalIntervalDateType"); }
        }

        /// <summary>
        /// Backing field for CalDate; CalDateObject writes it and then recomputes DueDate.
        /// </summary>
        DateTime? _CalDate;
        /// <summary>
        /// 检定日期
        /// </summary>
        public DateTime? CalDate
        {
            get { return this._CalDate; }
            set
            { SetPropertyValue<DateTime?>(ref this._CalDate, value, "CalDate"); }
        }

        /// <summary>
        /// Backing field for DueDate; DueDateChange overwrites it whenever cyclic calibration data
        /// changes.
        /// </summary>
        DateTime? _DueDate;
        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime? DueDate
        {
            get { return this._DueDate; }
            set
            { SetPropertyValue<DateTime?>(ref this._DueDate, value, "DueDate"); }
        }

        /// <summary>
        /// 检定状态
        /// </summary>
        public int? CalStatusID { get; set; }

        /// <summary>
        /// Time when the pending calibration status was set, stored with the record.
        /// </summary>
        public DateTime? PendingStatusSetTime { get; set; }

        /// <summary>
        /// 检定结果
        /// </summary>
        public byte[] CalProfileData { get; set; }

        /// <summary>
        /// Selection flag for list views; it is not stored.
        /// </summary>
        bool _IsChecked = false;
        /// <summary>
        /// 是否被选
        /// </summary>
        [NotMapped]
        public bool IsChecked
        {
            get { return this._IsChecked; }
            set
            {
                // Skipping an unchanged value avoids a redundant change notification.
                if (_IsChecked == value) return;
                this._IsChecked = value; RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 是否是新建表
        /// </summary>
        [NotMapped]
        public bool IsNew { get { return string.IsNullOrEmpty(this.UUTID); } }

        /// <summary>
        /// 是否是用户自定义扩展模块中的被检表
        /// </summary>
        [NotMapped]
        public bool IsUserPluinUUT { get; set; }

        /// <summary>
        /// 是否是临时表
        /// </summary>
        [NotMapped]
        public bool IsTemporaryUUT { get; set; }

        /// <summary>
        /// 是否是温度变送器或压力变送器
        /// </summary>
        [NotMapped]
        public bool IsTDAPUUT { get; set; }

        /// <summary>
        /// 是否是扫描编辑被检表
        /// </summary>
        [NotMapped]
        public bool IsScanEdit
        {
            get { return this._IsScanEdit; }
            set { this._IsScanEdit = true; }
        }

        /// <summary>
        /// 是否是检定中的被检表
        /// </summary>
        [NotMapped]
        public bool IsCalibrating
        {
            get { return this._IsCalibrating; }
            set { this._IsCalibrating = true; }
        }

        [NotMapped]
        public bool IsLatestUUT
        {
            get { return this._IsLatestUUT; }
            set { this._IsLatestUUT = true; }
        }

        [NotMapped]
        public bool IsDutModel
        {
            // Plain in-memory flag with no change notification.
            get
            {
                return this._IsDutModel;
            }
            set
            {
                this._IsDutModel = value;
            }
        }

        /// <summary>
        /// 业务类别ID
        /// </summary>
        [NotMapped]
        public int? BusinessTypeID { get; set; }

        #endregion

        #region 显示用实体

        /// <summary>
        /// Backing field for the data-center edit mode, which makes temperature transmitter output
        /// types read-only.
        /// </summary>
        bool _IsEditUUTInDataCenter;
        /// <summary>
        /// 是否在数据中心编辑被检表
        /// </summary>
        [NotMapped]
        public bool IsEditUUTInDataCenter
        {
            get { return this._IsEditUUTInDataCenter; }
            set { this._IsEditUUTInDataCenter = value; }
        }

        /// <summary>
        /// 当前仪表类型类别
        /// </summary>
        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            // Looks up the classification from UUTClassID and, if that lookup is null, from the
            // current type's ClassID. A null UUTClassID returns null without a lookup.
            get
            {
                if (!this.UUTClassID.HasValue) return null; return UUTTypeHelper.GetUUTClassification(UUTClassID.Value) ??
                                                                                UUTTypeHelper.GetUUTClassification(this.CurrentUUTType.ClassID);
            }
            // Ignores null, the classification already selected, and classifications without any
            // types, so UUTClassID never points to an empty class.
            set
            {
                if (value == null) return;
                if (this.UUTClassID == value.ClassID) return;
                if (value.UUTTypeList == null || value.UUTTypeList.Count < 1) return;
                this.UUTClassID = value.ClassID;

                // Only new records get a type reset: if the current type is missing or not in the
                // new class, the class's first type is selected, which also resets the sub type.
                if (IsNew) { if (!this.UUTTypeID.HasValue || !value.UUTTypeList.Any(t => t.UUTTypeID == UUTTypeID)) CurrentUUTType = value.UUTTypeList[0]; }
                RaisePropertyChanged("CurrentUUTClassification");
            }
        }

        /// <summary>
        /// 当前仪表类型
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTType
        {
            // Resolves UUTTypeID through UUTTypeHelper each time and returns null when no type is
            // set.
            get
            {
                if (this.UUTTypeID == null) return null; return UUTTypeHelper.GetUUTType(this.UUTTypeID.Value);
            }
            // Assigning null or the same type does nothing; a real change stores the ID and
            // notifies before choosing a sub type.
            set
            {
                if (value == null) return;
                if (this.UUTTypeID == value.UUTTypeID) return;
                this.UUTTypeID = value.UUTTypeID;
                RaisePropertyChanged("CurrentUUTType");

                // Selects the new type's first sub type, or clears the sub type when there are
                // none; going through the UUTSubType setter raises its dependent notifications.
                if (value.SubUUTTypeList != null && value.SubUUTTypeList.Count > 0) { this.UUTSubType = value.SubUUTTypeList.First(); }
                else { this.UUTSubType = null; }
            }
        }

        /// <summary>
        /// 当前仪表子类型
        /// </summary>
        [NotMapped]
        public UUTType UUTSubType
        {
            // Reading this can write: with no sub type stored, it saves the current type's first
            // sub type into UUTSubTypeID, and raises no notification for that.
            get
            {
                if (this.UUTSubTypeID == null)
                {
                    if (this.CurrentUUTType != null && this.CurrentUUTType.SubUUTTypeList != null &&
                       this.CurrentUUTType.SubUUTTypeList.Count > 0)
                    {
                        this.UUTSubTypeID = this.CurrentUUTType.SubUUTTypeList.First().UUTTypeID;
                    }
                }

                // A sub type ID that is still null after the defaulting step, because the type has
                // no sub types, gives null.
                if (this.UUTSubTypeID != null)
                {
                    UUTType subUUTType = UUTTypeHelper.GetUUTSubType(this.UUTSubTypeID.Value);
                    return subUUTType;
                }
                else return null;

            }
            // Null clears the ID and returns early, without the notifications that follow.
            set
            {
                if (value == null) { this.UUTSubTypeID = null; return; }

                if (this.UUTSubTypeID == value.UUTTypeID) return;

                // After storing the ID, the output signal and controller properties below are
                // notified, because their getters depend on the sub type.
                this.UUTSubTypeID = value.UUTTypeID;
                RaisePropertyChanged("UUTSubType");
                RaisePropertyChanged("IsElectricOutputSignalTypeEditable");
                RaisePropertyChanged("PressureTransimitterOutputSignalTypeObject");
                RaisePropertyChanged("IsElectricOutputSignalVisibility");

                RaisePropertyChanged(() => this.TemperatureTransimitterOutputSignalTypeObject);
                RaisePropertyChanged(() => this.IsTemperatureElectricOutputSignalVisibility);  
                RaisePropertyChanged(() => this.IsTemperatureElectricOutputSignalTypeEditable);

                RaisePropertyChanged(() => this.IsContainControllerInTemperatureIndicatorController);  
                RaisePropertyChanged(() => this.IsDigitalTemperatureIndicatorController);

                // The thermistor getter builds a default indicator when none is cached, so this
                // reads or creates that view of SensorIndicatorData on every sub type change.
                if (this.ThermistorThermometerTechnicalIndicator != null)
                {
                    // A PTC thermistor switches to the exponential formula and clears the NTC
                    // flag; an NTC thermistor only sets the flag and keeps its formula type.
                    if (this.UUTSubTypeID == SubUUTTypeConstant.T_THERMISTOR_PTC)
                    {
                        ThermistorThermometerTechnicalIndicator.NTCFormulaType = ThermistorThermometerIndicator.ExponentialFormula;
                        ThermistorThermometerTechnicalIndicator.IsNTC = false;
                    }
                    else if (this.UUTSubTypeID == SubUUTTypeConstant.T_THERMISTOR_NTC)
                    {
                        ThermistorThermometerTechnicalIndicator.IsNTC = true;
                    }
                }

            }
        }

        /// <summary>
        /// 调度ID
        /// </summary>
        [NotMapped]
        public string ScheduleID { get; set; }

        /// <summary>
        /// 返回CalIntervalObject和CalIntervalDateTypeObject的字符串，用于显示
        /// </summary>
        [NotMapped]
        public string CalibrationIntervalString
        {
            get
            {
                // An empty string is returned unless cyclic calibration is on and both the
                // interval and a unit are set. Example output: "12 " followed by the unit text.
                if (this.IsCycleCal == false || this.CalIntervalDateType == null || this.CalInterval == null) return "";
                // Parses the stored unit ID; a null or None result gives an empty string instead
                // of text like "12 None".
                var obj = CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                if (obj == null || obj == CalibrationIntervalDateType.None) return "";
                return this.CalInterval.Value.ToString() + " " + obj.ToString();
            }
        }

        /// <summary>
        /// 检定间隔
        /// </summary>
        [NotMapped]
        public int CalIntervalObject
        {
            // A missing interval reads as 1, but that value is not stored until a setter runs.
            get
            {
                if (this.CalInterval == null) return 1;
                return this.CalInterval.Value;
            }
            set
            {
                // The int is cast to byte without a range check, so 300 is stored as 44.
                // DueDateChange then recomputes DueDate from the new interval.
                this.CalInterval = (byte)value;
                DueDateChange();
                RaisePropertyChanged("CalIntervalObject");
            }
        }

        /// <summary>
        /// 检定间隔单位（年、月）
        /// </summary>
        [NotMapped]
        public CalibrationIntervalDateType CalIntervalDateTypeObject
        {
            // A missing unit reads as None, which DueDateChange matches to no branch.
            get
            {
                if (this.CalIntervalDateType == null) return CalibrationIntervalDateType.None;
                return CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
            }
            // Null is ignored, so the unit cannot be cleared through this property.
            set
            {
                if (value != null)
                {
                    this.CalIntervalDateType = (Byte)(value.ID);
                    DueDateChange();
                    RaisePropertyChanged("CalIntervalDateTypeObject");
                }
            }
        }

        /// <summary>
        /// 检定日期
        /// </summary>
        [NotMapped]
        public DateTime? CalDateObject
        {
            // Passes CalDate through unchanged; null stays null.
            get
            {
                if (this.CalDate == null) return null;
                return CalDate.Value;
            }
            set
            {
                // No notification is raised for CalDateObject itself; DueDateChange raises DueDate
                // when cyclic calibration is on.
                this.CalDate = value;
                DueDateChange();
            }
        }
        #endregion
        #endregion

        #region methods

        #region 循环检定
        /// <summary>
        /// 到期日改变
        /// </summary>
        private void DueDateChange()
        {
            // Recomputes the due date from CalDate, CalInterval and the unit, only for cyclic
            // calibration. The due date is the date one interval later minus one day: day 10 plus
            // 2 weeks gives day 24, so DueDate is day 23.
            if (this.IsCycleCal == true)
            {
                // Without a calibration date nothing changes and no notification is raised.
                if (CalDate == null) return;
                if (CalIntervalDateTypeObject == CalibrationIntervalDateType.Days)
                {
                    // Requires CalInterval to be set when a unit is chosen, because
                    // CalInterval.Value throws on null. Days are added directly.
                    var ts = CalDate.Value; ts = ts.AddDays(this.CalInterval.Value); DueDate = ts.AddDays(-1);
                }

                else if (CalIntervalDateTypeObject == CalibrationIntervalDateType.Weeks)
                {
                    // Weeks are converted to days: an interval of 3 adds 21 days before the
                    // one-day step back.
                    var ts = CalDate.Value; ts = ts.AddDays(this.CalInterval.Value * 7); DueDate = ts.AddDays(-1);
                }

                else if (CalIntervalDateTypeObject == CalibrationIntervalDateType.Months)
                {
                    // AddMonths clamps to the month end, so day 31 plus one month in a 30-day
                    // month becomes day 30, and the due date becomes day 29.
                    var ts = CalDate.Value; ts = ts.AddMonths(this.CalInterval.Value); DueDate = ts.AddDays(-1);
                }

                else if (CalIntervalDateTypeObject == CalibrationIntervalDateType.Quarter)
                {
                    // A quarter is counted as three months, so an interval of 2 adds 6 months.
                    var ts = CalDate.Value; ts = ts.AddMonths(this.CalInterval.Value * 3); DueDate = ts.AddDays(-1);
                }

                else if (CalIntervalDateTypeObject == CalibrationIntervalDateType.Year)
                {
                    // AddYears moves February 29 to February 28 in non-leap years before the
                    // one-day step back.
                    var ts = CalDate.Value; ts = ts.AddYears(this.CalInterval.Value); DueDate = ts.AddDays(-1);
                }

                // Raised even when no unit matched and DueDate was left unchanged.
                RaisePropertyChanged("DueDate");
            }
        }
        #endregion

        #region ISequenceObject 成员

        /// <summary>
        /// Position used by ISequencedObject ordering; it is not stored.
        /// </summary>
        int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get
            {
                return this._SequenceNumber;
            }
            set
            {
                SetPropertyValue<int>(ref this._SequenceNumber, value, "SequenceNumber");
            }
        }
        #endregion

        #region 编号类, 编号号段模式
        /// <summary>
        /// 出厂编号
        /// </summary>
        SerialNumber _FactoryNoSerialNumber;
        /// <summary>
        /// Serial number generator for the factory number; it is not stored.
        /// </summary>
        [NotMapped]
        public SerialNumber FactoryNoSerialNumber
        {
            get
            {
                return this._FactoryNoSerialNumber;
            }
            // Each non-null generator copies its current serial string into FactoryNo, even when
            // SetPropertyValue sees no change; null leaves FactoryNo as it is.
            set
            {
                SetPropertyValue<SerialNumber>(ref this._FactoryNoSerialNumber, value, "FactoryNoSerialNumber");
                if (value != null)
                {
                    FactoryNo = value.CurrentSerialNumberString;
                    RaisePropertyChanged("FactoryNo");
                }
            }
        }




        /// <summary>
        /// Generator for the sample number, following the same copy rule as the factory number.
        /// </summary>
        SerialNumber _SampleNoSerialNumber;
        [NotMapped]
        public SerialNumber SampleNoSerialNumber
        {
            get
            {
                return this._SampleNoSerialNumber;
            }
            set
            {
                SetPropertyValue<SerialNumber>(ref this._SampleNoSerialNumber, value, "SampleNoSerialNumber");
                if (value != null)
                {
                    SampleNo = value.CurrentSerialNumberString;
                    RaisePropertyChanged("SampleNo");
                }
            }
        }

        /// <summary>
        /// Generator for the consignation number; a non-null value refreshes ConsignationNo.
        /// </summary>
        SerialNumber _ConsignationNoSerialNumber;
        [NotMapped]
        public SerialNumber ConsignationNoSerialNumber
        {
            get
            {
                return this._ConsignationNoSerialNumber;
            }
            set
            {
                SetPropertyValue<SerialNumber>(ref this._ConsignationNoSerialNumber, value, "ConsignationNoSerialNumber");
                if (value != null)
                {
                    ConsignationNo = value.CurrentSerialNumberString;
                    RaisePropertyChanged("ConsignationNo");
                }
            }
        }

        /// <summary>
        /// Generator for the first reserve number; a non-null value refreshes ReserveNoOne.
        /// </summary>
        SerialNumber _ReserveNoOneSerialNumber;
        [NotMapped]
        public SerialNumber ReserveNoOneSerialNumber
        {
            get
            {
                return this._ReserveNoOneSerialNumber;
            }
            set
            {
                SetPropertyValue<SerialNumber>(ref this._ReserveNoOneSerialNumber, value, "ReserveNoOneSerialNumber");
                if (value != null)
                {
                    ReserveNoOne = value.CurrentSerialNumberString;
                    RaisePropertyChanged("ReserveNoOne");
                }
            }
        }

        /// <summary>
        /// Generator for the second reserve number; a non-null value refreshes ReserveNoTwo.
        /// </summary>
        SerialNumber _ReserveNoTwoSerialNumber;
        [NotMapped]
        public SerialNumber ReserveNoTwoSerialNumber
        {
            get
            {
                return this._ReserveNoTwoSerialNumber;
            }
            set
            {
                SetPropertyValue<SerialNumber>(ref this._ReserveNoTwoSerialNumber, value, "ReserveNoTwoSerialNumber");
                if (value != null)
                {
                    ReserveNoTwo = value.CurrentSerialNumberString;
                    RaisePropertyChanged("ReserveNoTwo");
                }
            }
        }

        /// <summary>
        /// Generator for the DUT number; a non-null value refreshes DUTNo.
        /// </summary>
        SerialNumber _DUTNoSerialNumber;
        [NotMapped]
        public SerialNumber DUTNoSerialNumber
        {
            get
            {
                return this._DUTNoSerialNumber;
            }
            set
            {
                SetPropertyValue<SerialNumber>(ref this._DUTNoSerialNumber, value, "DUTNoSerialNumber");
                if (value != null)
                {
                    DUTNo = value.CurrentSerialNumberString;
                    RaisePropertyChanged("DUTNo");
                }
            }
        }

        /// <summary>
        /// Backing field for the checkbox that ties FactoryNo to its generator.
        /// </summary>
        bool _IsFactoryNoChecked;
        [NotMapped]
        public bool IsFactoryNoChecked
        {
            get
            {
                return this._IsFactoryNoChecked;
            }
            // Checking takes the current serial string into FactoryNo; unchecking keeps the last
            // text. FactoryNo is notified in both cases, even when the flag does not change.
            set
            {
                if (value && FactoryNoSerialNumber != null)
                {
                    FactoryNo = FactoryNoSerialNumber.CurrentSerialNumberString;
                }
                RaisePropertyChanged("FactoryNo");

                if (_IsFactoryNoChecked == value) return;
                _IsFactoryNoChecked = value;
                RaisePropertyChanged("IsFactoryNoChecked");

            }
        }

        /// <summary>
        /// Backing field for the checkbox that ties SampleNo to its generator.
        /// </summary>
        bool _IsSampleNoChecked;
        [NotMapped]
        public bool IsSampleNoChecked
        {
            get
            {
                return this._IsSampleNoChecked;
            }
            // Same order as the factory number: copy the serial when checked, always notify
            // SampleNo, then update the flag only when it changes.
            set
            {
                if (value && SampleNoSerialNumber != null)
                {
                    SampleNo = SampleNoSerialNumber.CurrentSerialNumberString;
                }
                RaisePropertyChanged("SampleNo");

                if (_IsSampleNoChecked == value) return;
                _IsSampleNoChecked = value;
                RaisePropertyChanged("IsSampleNoChecked");
            }
        }

        /// <summary>
        /// Backing field for the checkbox that ties ConsignationNo to its generator.
        /// </summary>
        bool _IsConsignationNoChecked;
        [NotMapped]
        public bool IsConsignationNoChecked
        {
            get
            {
                return this._IsConsignationNoChecked;
            }
            // Checking with a generator present copies its serial into ConsignationNo before the
            // flag is stored.
            set
            {
                if (value && ConsignationNoSerialNumber != null)
                {
                    ConsignationNo = ConsignationNoSerialNumber.CurrentSerialNumberString;
                }
                RaisePropertyChanged("ConsignationNo");

                if (_IsConsignationNoChecked == value) return;
                _IsConsignationNoChecked = value;
                RaisePropertyChanged("IsConsignationNoChecked");
            }
        }

        /// <summary>
        /// Backing field for the checkbox that ties ReserveNoOne to its generator.
        /// </summary>
        bool _IsReserveNoOneChecked;
        [NotMapped]
        public bool IsReserveNoOneChecked
        {
            get
            {
                return this._IsReserveNoOneChecked;
            }
            // Checking with a generator present copies its serial into ReserveNoOne; the
            // notification for it is raised either way.
            set
            {
                if (value && ReserveNoOneSerialNumber != null)
                {
                    ReserveNoOne = ReserveNoOneSerialNumber.CurrentSerialNumberString;
                }
                RaisePropertyChanged("ReserveNoOne");

                if (_IsReserveNoOneChecked == value) return;
                _IsReserveNoOneChecked = value;
                RaisePropertyChanged("IsReserveNoOneChecked");
            }
        }

        /// <summary>
        /// Backing field for the checkbox that ties ReserveNoTwo to its generator.
        /// </summary>
        bool _IsReserveNoTwoChecked;
        [NotMapped]
        public bool IsReserveNoTwoChecked
        {
            get
            {
                return this._IsReserveNoTwoChecked;
            }
            // Checking with a generator present copies its serial into ReserveNoTwo; the
            // notification for it is raised either way.
            set
            {
                if (value && ReserveNoTwoSerialNumber != null)
                {
                    ReserveNoTwo = ReserveNoTwoSerialNumber.CurrentSerialNumberString;
                }
                RaisePropertyChanged("ReserveNoTwo");

                if (_IsReserveNoTwoChecked == value) return;
                _IsReserveNoTwoChecked = value;
                RaisePropertyChanged("IsReserveNoTwoChecked");
            }
        }

        /// <summary>
        /// Backing field for the checkbox that ties DUTNo to its generator.
        /// </summary>
        bool _IsDUTNoChecked;
        [NotMapped]
        public bool IsDUTNoChecked
        {
            get
            {
                return this._IsDUTNoChecked;
            }
            // Checking with a generator present copies its serial into DUTNo; the flag
            // notification is raised only on a real change.
            set
            {
                if (value && DUTNoSerialNumber != null)
                {
                    DUTNo = DUTNoSerialNumber.CurrentSerialNumberString;
                }
                RaisePropertyChanged("DUTNo");

                if (_IsDUTNoChecked == value) return;
                _IsDUTNoChecked = value;
                RaisePropertyChanged("IsDUTNoChecked");
            }
        }
        #endregion

        /// <summary>
        /// 工作条件
        /// </summary>
        [NotMapped]
        public ServiceConditionType ServiceCondition
        {
            // A null ServiceConditionID reads as Unknown; other IDs are resolved by
            // ServiceConditionType.
            get
            {
                if (this.ServiceConditionID == null) return ServiceConditionType.Unknown;
                return ServiceConditionType.GetServiceConditionType(this.ServiceConditionID.Value);
            }
            // Stores the option's ID; the value must not be null, since its ID is read directly.
            set
            {
                this.ServiceConditionID = value.ID;
                RaisePropertyChanged("ServiceCondition");
            }
        }

        /// <summary>
        /// 显示量程范围
        /// </summary>
        [NotMapped]
        public string RangeString
        {
            // Empty only when both bounds and the unit are all null. Otherwise nulls show as
            // blanks: 0, 1.6 and MPa give "(0~1.6)MPa", and a missing LRV gives "(~1.6)MPa".
            get
            {
                if (this.InputSignalLRV == null && this.InputSignalURV == null && this.InputSignalUnit == null) return string.Empty;
                return string.Format("({0}~{1}){2}", this.InputSignalLRV, this.InputSignalURV, this.InputSignalUnit);
            }
        }

        /// <summary>
        /// 输出单位
        /// </summary>
        [NotMapped]
        public string OutputSignalUnitString
        {
            // Alias of OutputSignalUnit that notifies under its own name.
            get
            {
                return this.OutputSignalUnit;
            }
            set
            {
                this.OutputSignalUnit = value; RaisePropertyChanged("OutputSignalUnitString");
            }
        }

        /// <summary>
        /// 输入单位
        /// </summary>
        [NotMapped]
        public string InputSignalUnitString
        {
            // Alias of InputSignalUnit that notifies under its own name, not under
            // InputSignalUnit.
            get
            {
                return this.InputSignalUnit;
            }
            set
            {
                this.InputSignalUnit = value; RaisePropertyChanged("InputSignalUnitString");
            }
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        [NotMapped]
        public string ResolutionString
        {
            // Pressure instruments add the range unit: 0.01 with MPa gives "0.01MPa". Other
            // classes, or a pressure instrument without resolution, give the plain number or an
            // empty string.
            get
            {
                if (this.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    if (Resolution != null)
                    {
                        return string.Format("{0}{1}", Resolution.Value, InputSignalUnit);
                    }
                }
                return this.Resolution.HasValue ? this.Resolution.Value.ToString() : "";
            }
        }

        /// <summary>
        /// 精度
        /// </summary>
        [NotMapped]
        public string ToleranceString
        {
            // Turns ToleranceType into display text; the same code means different things per
            // classification. No tolerance type gives an empty string.
            get
            {
                if (!this.ToleranceType.HasValue) return "";
                string result = "";

                //压力模块
                if (this.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    switch (this.ToleranceType.Value)
                    {
                        // Pressure code 10 is percent of full scale: span 0.25 gives "0.25%FS".
                        case 10: result = string.Format("{0}%FS", this.ToleranceSpan); break;
                        // Code 20 reads the ASME grade ID from ToleranceReading;
                        // ToleranceReading.Value throws if that reading is null.
                        case 20: result = Cal2.MetrologyBase.ASMEGradeType.Parse((int)this.ToleranceReading.Value).Description; break;
                        case 30: result = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED"); break;
                        // Code 40 fills the localized level template. Whole-number spans get one
                        // decimal (1 becomes "1.0"); fractional spans like 0.25 are shown as they
                        // are, and a null span leaves the placeholder empty.
                        case 40: result = this.ToleranceSpan != null && this.ToleranceSpan % 1 == 0 ? string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)this.ToleranceSpan).ToString("f1")) : string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), this.ToleranceSpan); break;
                        // Code 50 is a fixed deviation in the range unit: span 0.5 with kPa gives
                        // "±0.5kPa".
                        case 50: result = string.Format("±{0}{1}", this.ToleranceSpan, this.InputSignalUnit); break;
                    }

                    //温度模块
                }
                else if (this.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
                {
                    // Temperature codes use their own numbering; code 10 shows the level name kept
                    // in ToleranceLevelString, not the span.
                    switch (this.ToleranceType.Value)
                    {
                        case 10: result = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceLevelString); break;
                        // Code 15 formats the span like pressure code 40, adding one decimal to
                        // whole numbers.
                        case 15: result = this.ToleranceSpan != null && this.ToleranceSpan % 1 == 0 ? string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)this.ToleranceSpan).ToString("f1")) : string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), this.ToleranceSpan); break;
                        case 20: result = string.Format("{0}%FS", this.ToleranceSpan); break;
                        case 30: result = string.Format("±{0}{1}", this.ToleranceSpan, this.InputSignalUnit); break;
                        // Code 38 shows a tolerance band from ToleranceSpan to ToleranceReading in
                        // the range unit, for example "(-0.5~0.5)℃".
                        case 38: result = string.Format("({0}~{1}){2}", this.ToleranceSpan, this.ToleranceReading, this.InputSignalUnit); break;
                        case 40: result = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED"); break;
                    }


                }
                //过程仪表 (从 500以上开始用了 仪表类别)
                else if (UUTClassificationConstant.IsProcessInstrument(UUTClassID.Value))
                {
                    // Process instruments share codes 10 to 30 with pressure, but code 40 inserts
                    // the span without adding a decimal.
                    switch (this.ToleranceType.Value)
                    {
                        case 10: result = string.Format("{0}%FS", this.ToleranceSpan); break;
                        case 20: result = Cal2.MetrologyBase.ASMEGradeType.Parse((int)this.ToleranceReading.Value).Description; break;
                        case 30: result = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED"); break;
                        case 40: result = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), this.ToleranceSpan); break;
                    }

                }
                //湿度
                else if (this.UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
                {
                    // Humidity instruments show the temperature span with the temperature unit,
                    // followed by either the humidity span or the custom segment text.
                    // SelectedHumidityToleranceType decides which.
                    if (this.SelectedHumidityToleranceType == TemperatureAccuracyType.FixedValue)
                    {
                        // Fixed values: spans 0.5 and 3 give "±0.5", the temperature unit, then
                        // ",±3" and the humidity unit.
                        result = string.Format("±{0}{1},±{2}{3}", this.ToleranceFullSpan, this.TemperatureUnitObject.Display,
                            this.ToleranceFullSpan2, this.HumidityUnitObject.Display);
                    }
                    else if (SelectedHumidityToleranceType == TemperatureAccuracyType.Custom)
                    {
                        result = string.Format("±{0}{1},{2}", this.ToleranceFullSpan, this.TemperatureUnitObject.Display,
                            SegmentTolerance.ToString());
                    }
                }
                else
                {
                    // Any other classification returns an empty string, whatever the tolerance
                    // code.
                    return "";
                }

                return result;
            }
        }

        /// <summary>
        /// 分辨率
        /// </summary>
        [NotMapped]
        public double? UUTResolution
        {
            // Alias of Resolution; its setter also notifies ResolutionString, which formats the
            // same value.
            get
            {
                return this.Resolution;
            }
            set
            {
                this.Resolution = value; RaisePropertyChanged("UUTResolution"); RaisePropertyChanged("ResolutionString");
            }
        }

        /// <summary>
        /// 分辨率
        /// </summary>
        [NotMapped]
        public double? UUTResolution2
        {
            // Alias of Resolution2 that also notifies ResolutionString2.
            get
            {
                return this.Resolution2;
            }
            set
            {
                this.Resolution2 = value; RaisePropertyChanged("UUTResolution2"); RaisePropertyChanged("ResolutionString2");
            }
        }

        string _ExtendFieldsString;
        /// <summary>
        /// 备用字符串
        /// </summary>
        [NotMapped]
        public string ExtendFieldsString
        {
            // Decodes ExtendFields on every read, so the cached string always follows the bytes;
            // null bytes give null.
            get
            {
                if (this.ExtendFields == null)
                {
                    _ExtendFieldsString = null;
                }
                else
                {
                    _ExtendFieldsString = Encoding.UTF8.GetString(this.ExtendFields);
                }
                return _ExtendFieldsString;
            }
            // Null clears the stored bytes; any other string, including an empty one, is stored as
            // its UTF-8 encoding.
            set
            {
                if (value == null)
                {
                    this.ExtendFields = null;
                }
                else
                {
                    this.ExtendFields = Encoding.UTF8.GetBytes(value);
                }
                this._ExtendFieldsString = value;
            }
        }

        /// <summary>
        /// Backing field for a user text that is kept only in memory.
        /// </summary>
        private string _UserField;
        [NotMapped]
        public string UserField
        {
            get { return this._UserField; }
            set
            {
                if (_UserField == value) return;
                this._UserField = value;
                RaisePropertyChanged("UserField");
            }
        }

        /// <summary>
        /// Type ID used for comparison; it is not stored and not notified.
        /// </summary>
        [NotMapped]
        public int? CompareUUTTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field for a customer text that is not stored.
        /// </summary>
        string _CustomerText;
        [NotMapped]
        public string CustomerText
        {
            get
            {
                return this._CustomerText;
            }
            set
            {
                SetPropertyValue<string>(ref this._CustomerText, value, "CustomerText");
            }
        }

        /// <summary>
        /// 用户编号
        /// </summary>
        private string _UserRecordNo;
        [NotMapped]
        public string UserRecordNo
        {
            get { return this._UserRecordNo; }
            set
            {
                if (_UserRecordNo == value) return;
                this._UserRecordNo = value;
                RaisePropertyChanged("UserRecordNo");
            }
        }

        /// <summary>
        /// 分组功能
        /// </summary>
        static List<UUTGroup> _UUTGroupList = new List<UUTGroup>();

        /// <summary>
        /// Static, so every UUT shares one grouping order, and replacing the list changes grouping
        /// for all instances.
        /// </summary>
        [NotMapped]
        public static List<UUTGroup> UUTGroupList { get { return _UUTGroupList; } set { _UUTGroupList = value; } }

        [NotMapped]
        public string UUTGroupName
        {
            // Joins this record's group names in the order of UUTGroupList, separated by " --> ".
            // Groups [type, customer] give the type name, " --> ", then the customer name.
            get
            {
                string result = string.Empty;
                foreach (var uutGroup in UUTGroupList)
                {
                    // Group names not listed here are skipped. The separator is added only after
                    // non-empty text, so an empty first part adds no separator.
                    switch (uutGroup.GroupName)
                    {
                        case "UUTTypeGroupName":
                            if (!string.IsNullOrEmpty(result)) result += " --> "; result += this.UUTTypeGroupName;
                            break;

                        case "CategoryGroupName":
                            if (!string.IsNullOrEmpty(result)) result += " --> "; result += this.CategoryGroupName;
                            break;

                        case "CustomerGroupName":
                            if (!string.IsNullOrEmpty(result)) result += " --> "; result += this.CustomerGroupName;
                            break;

                        case "InputSignalGroupName":
                            if (!string.IsNullOrEmpty(result)) result += " --> "; result += this.InputSignalGroupName;
                            break;

                        case "ToleranceGroupName":
                            if (!string.IsNullOrEmpty(result)) result += " --> "; result += this.ToleranceGroupName;
                            break;
                    }
                }
                return result;
            }
        }


        /// <summary>
        /// A null UUTTypeID gives an empty string. The keys are compared as strings, so "10" sorts
        /// before "9".
        /// </summary>
        [NotMapped]
        public string UUTTypeSortName
        {
            get
            {
                return this.UUTTypeID.ToString();
            }
        }

        [NotMapped]
        public string CategorySortName
        {
            get
            {
                return this.NewCategoryID;
            }
        }

        [NotMapped]
        public string CustomerSortName
        {
            get
            {
                return this.NewCustomerID;
            }
        }

        [NotMapped]
        public string InputSignalSortName
        {
            get
            {
                return this.InputSignalString;
            }
        }

        [NotMapped]
        public string InputSignalSortName2
        {
            get
            {
                return this.InputSignalString2;
            }
        }

        /// <summary>
        /// Sorts by the formatted tolerance text, so records group by exactly what ToleranceString
        /// shows.
        /// </summary>
        [NotMapped]
        public string ToleranceSortName
        {
            get
            {
                return this.ToleranceString;
            }
        }

        [NotMapped]
        public string ToleranceSortName2
        {
            get
            {
                return this.ToleranceString2;
            }
        }


        [NotMapped]
        public string UUTTypeGroupName
        {
            get
            {
                // Without a type, the localized "none" text is joined with the type label so such
                // records form one group.
                if (this.CurrentUUTType == null)
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NOTHAVE") +
                               LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTTYPE");
                }
                else
                {
                    return this.CurrentUUTType.Name;
                }

            }
        }

        [NotMapped]
        public string CategoryGroupName
        {
            get
            {
                // Records without a category group under the localized "none" text plus the
                // category label.
                if (this.UUTCategory == null)
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NOTHAVE") +
                               LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTCATEGORY");
                }
                else
                {
                    return this.UUTCategory.Name;
                }
            }
        }

        [NotMapped]
        public string CustomerGroupName
        {
            get
            {
                // Records without a customer group under the localized "none" text plus the
                // customer label.
                if (this.Customer == null)
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NOTHAVE") +
                               LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMER");
                }
                else
                {
                    return this.Customer.Name;
                }
            }
        }

        [NotMapped]
        public string InputSignalGroupName
        {
            get
            {
                // Records without a range string group under the localized "none" text plus the
                // range label.
                if (string.IsNullOrEmpty(this.InputSignalString))
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NOTHAVE") +
                               LanguageHelper.Instance.GetString("LANG_UUT_RANGE");
                }
                return this.InputSignalString;
            }
        }

        [NotMapped]
        public string InputSignalGroupName2
        {
            get
            {
                // Same fallback for the second range string.
                if (string.IsNullOrEmpty(this.InputSignalString2))
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NOTHAVE") +
                               LanguageHelper.Instance.GetString("LANG_UUT_RANGE");
                }
                return this.InputSignalString2;
            }
        }

        [NotMapped]
        public string ToleranceGroupName
        {
            get
            {
                // Uses ToleranceString, so an unsupported classification, which formats as empty,
                // groups under the "none" label.
                if (string.IsNullOrEmpty(this.ToleranceString))
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NOTHAVE") +
                               LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY");
                }
                return this.ToleranceString;
            }
        }

        [NotMapped]
        public string ToleranceGroupName2
        {
            get
            {
                // Same fallback for the second tolerance.
                if (string.IsNullOrEmpty(this.ToleranceString2))
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NOTHAVE") +
                               LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY");
                }
                return this.ToleranceString2;
            }
        }

        #endregion

        #region 扩展
        /// <summary>
        /// Non-cyclic records, with IsCycleCal null or false, always pass. Cyclic ones need an
        /// interval above zero and a unit ID above zero, so 0 or None fails.
        /// </summary>
        public bool IsValidCycleCalInfo()
        {
            if (this.IsCycleCal == null || this.IsCycleCal.Value == false) return true;
            else
            {
                if (this.IsCycleCal != null && this.IsCycleCal.Value == true && this.CalInterval != null &&
                   this.CalInterval.Value > 0 && this.CalIntervalDateType != null && this.CalIntervalDateType.Value > 0)
                    return true; return false;
            }
        }

        /// <summary>
        /// A record needs a name and a type that resolves; other fields are checked by the range
        /// and accuracy methods.
        /// </summary>
        public bool IsValidUUT()
        {
            if (string.IsNullOrEmpty(this.Name)) return false;
            if (CurrentUUTType == null) return false;
            return true;
        }

        /// <summary>
        /// Clears the key, dates, operator and status so the same object saves as a new record
        /// (IsNew becomes true) while keeping its technical data. No notifications are raised.
        /// </summary>
        public void SetAddStatus()
        {
            this.UUTID = string.Empty;
            this.CalDate = null;
            this.DueDate = null;
            this.Operator = string.Empty;
            this.CreateDate = null;
            this.UpdateDate = null;
            this.CalStatusID = null;
        }

        /// <summary>
        /// 压力传感器类型
        /// </summary>
        [NotMapped]
        public PressureSensorType PressureSensorType
        {
            // A null SensorType reads as Unknow; other bytes are parsed by PressureSensorType.
            get
            {
                if (this.SensorType == null) return PressureSensorType.Unknow;
                return PressureSensorType.Parse(this.SensorType.Value);
            }
            set
            {
                // The TypeID is cast to byte, so it must fit 0 to 255.
                this.SensorType = (byte)(value.TypeID);
                RaisePropertyChanged("PressureSensorType");
            }
        }

        /// <summary>
        /// 输入单位对象
        /// </summary>
        [NotMapped]
        public Cal2.MetrologyBase.Unit InputSignalUnitObject
        {
            // An empty unit name gives null instead of a lookup.
            get
            {
                if (string.IsNullOrEmpty(this.InputSignalUnit)) return null;
                return Cal2.MetrologyBase.Unit.GetUnit(this.InputSignalUnit);
            }
            // Null is ignored. A real unit stores its Name and notifies RangeString, which
            // displays the unit.
            set
            {
                if (value != null)
                {
                    this.InputSignalUnit = value.Name;
                    RaisePropertyChanged("RangeString");
                    RaisePropertyChanged("InputSignalUnitObject");
                    RaisePropertyChanged("InputSignalUnit");
                }
            }
        }

        /// <summary>
        /// 输入单位对象
        /// </summary>
        [NotMapped]
        public Cal2.MetrologyBase.Unit InputSignalUnitObject2
        {
            // An empty second unit name gives null.
            get
            {
                if (string.IsNullOrEmpty(this.InputSignalUnit2)) return null;
                return Cal2.MetrologyBase.Unit.GetUnit(this.InputSignalUnit2);
            }
            // Stores the unit name and notifies RangeString2; null is ignored.
            set
            {
                if (value != null)
                {
                    this.InputSignalUnit2 = value.Name;
                    RaisePropertyChanged("RangeString2");
                    RaisePropertyChanged("InputSignalUnitObject2");
                }
            }
        }

        /// <summary>
        /// 输出单位对象
        /// </summary>
        [NotMapped]
        public Cal2.MetrologyBase.Unit OutputSignalUnitObject
        {
            get
            {
                // An empty output unit gives null.
                if (string.IsNullOrEmpty(this.OutputSignalUnit)) return null;
                return Cal2.MetrologyBase.Unit.GetUnit(this.OutputSignalUnit);
            }
            set
            {
                if (value != null)
                {
                    this.OutputSignalUnit = value.Name;
                    RaisePropertyChanged("OutputSignalUnitObject");
                }
            }
        }

        /// <summary>
        /// 精度类型
        /// </summary>
        [NotMapped]
        public AccuracyType SelectedToleranceType
        {
            // A null code reads as Unknow; the stored byte is parsed as AccuracyType.
            get
            {
                if (this.ToleranceType == null) return AccuracyType.Unknow;
                return AccuracyType.Parse(this.ToleranceType.Value);
            }
            // Changing the type notifies all five visibility properties, because each one compares
            // against this selection.
            set
            {
                this.ToleranceType = value.TypeID;
                RaisePropertyChanged("SelectedToleranceType");

                RaisePropertyChanged("IsShowAccuracyLevelItem");
                RaisePropertyChanged("IsShowAccuracyFullSpanItem");
                RaisePropertyChanged("IsShowAccuracyASMEGradeItem");
                RaisePropertyChanged("IsShowAccuracyCustomItem");
                RaisePropertyChanged("IsShowAccuracyFixedValueItem");
            }
        }

        /// <summary>
        /// 精度类型
        /// </summary>
        [NotMapped]
        public AccuracyType SelectedToleranceType2
        {
            // Second-tolerance counterpart: a null code reads as Unknow.
            get
            {
                if (this.ToleranceType2 == null) return AccuracyType.Unknow;
                return AccuracyType.Parse(this.ToleranceType2.Value);
            }
            // Notifies the five second-tolerance visibility properties, which depend on this
            // selection.
            set
            {
                this.ToleranceType2 = value.TypeID;
                RaisePropertyChanged("SelectedToleranceType2");

                RaisePropertyChanged("IsShowAccuracyLevelItem2");
                RaisePropertyChanged("IsShowAccuracyFullSpanItem2");
                RaisePropertyChanged("IsShowAccuracyASMEGradeItem2");
                RaisePropertyChanged("IsShowAccuracyCustomItem2");
                RaisePropertyChanged("IsShowAccuracyFixedValueItem2");
            }
        }

        /// <summary>
        /// 精度
        /// </summary>
        [NotMapped]
        public string ToleranceString2
        {
            // Formats the second tolerance with the pressure code table, whatever the
            // classification: 10 is %FS, 20 is the ASME grade, 30 is user-defined, 40 is the
            // level, 50 is a fixed deviation.
            get
            {
                if (!this.ToleranceType2.HasValue) return "";
                string result = "";

                {
                    switch (this.ToleranceType2.Value)
                    {
                        case 10: result = string.Format("{0}%FS", this.ToleranceSpan2); break;
                        // Calls the ASMEGradeType.Parse overload that takes the nullable
                        // ToleranceReading2.
                        case 20: result = Cal2.MetrologyBase.ASMEGradeType.Parse(this.ToleranceReading2).Description; break;
                        case 30: result = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED"); break;
                        // Whole-number spans are given one decimal before filling the level
                        // template, for example 2 becomes "2.0".
                        case 40: result = this.ToleranceSpan2 != null && this.ToleranceSpan2 % 1 == 0 ? string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)this.ToleranceSpan2).ToString("f1")) : string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), this.ToleranceSpan2); break;
                        // Fixed deviation with the second range's unit: 1 and bar give "±1bar".
                        case 50: result = string.Format("±{0}{1}", this.ToleranceSpan2, this.InputSignalUnit2); break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Custom accuracy can be edited only once the measuring range is valid.
        /// </summary>
        [NotMapped]
        public bool IsEnableEditCustomAccuracy
        {
            get
            {
                if (IsValialRange())
                {
                    return true;
                }
                return false;
            }
            // The assigned value is ignored; assigning only raises the notification so bindings
            // read IsValialRange again.
            set
            {
                RaisePropertyChanged("IsEnableEditCustomAccuracy");
            }
        }

        /// <summary>
        /// Second-range counterpart; editable once IsValialRange2 passes.
        /// </summary>
        [NotMapped]
        public bool IsEnableEditCustomAccuracy2
        {
            get
            {
                if (IsValialRange2())
                {
                    return true;
                }
                return false;
            }
            // The value is ignored; this is a way to make bindings re-check the second range.
            set
            {
                RaisePropertyChanged("IsEnableEditCustomAccuracy2");
            }
        }

        /// <summary>
        /// 是否显示等级
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyLevelItem
        {
            // Shows the level input only when the selected accuracy type is VerificationLevel; the
            // other four visibility properties follow the same pattern for their types.
            get
            {
                if (this.SelectedToleranceType == AccuracyType.VerificationLevel) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示等级
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyLevelItem2
        {
            get
            {
                if (this.SelectedToleranceType2 == AccuracyType.VerificationLevel) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示满量程
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyFullSpanItem
        {
            // Shows the full-span input only for the FullSpan accuracy type.
            get
            {
                if (this.SelectedToleranceType == AccuracyType.FullSpan) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示满量程
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyFullSpanItem2
        {
            get
            {
                if (this.SelectedToleranceType2 == AccuracyType.FullSpan) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示ASME等级
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyASMEGradeItem
        {
            // Shows the ASME grade picker only for the Grade accuracy type.
            get
            {
                if (this.SelectedToleranceType == AccuracyType.Grade) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示ASME等级
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyASMEGradeItem2
        {
            get
            {
                if (this.SelectedToleranceType2 == AccuracyType.Grade) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示用户自定义
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyCustomItem
        {
            // Shows the custom segment editor only for the Custom accuracy type.
            get
            {
                if (this.SelectedToleranceType == AccuracyType.Custom) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示用户自定义
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyCustomItem2
        {
            get
            {
                if (this.SelectedToleranceType2 == AccuracyType.Custom) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows the fixed-value input only for the FixedValue accuracy type.
        /// </summary>
        [NotMapped]
        public Visibility IsShowAccuracyFixedValueItem
        {
            get
            {
                if (this.SelectedToleranceType == AccuracyType.FixedValue) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        [NotMapped]
        public Visibility IsShowAccuracyFixedValueItem2
        {
            get
            {
                if (this.SelectedToleranceType2 == AccuracyType.FixedValue) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 精度ASME等级
        /// </summary>
        [NotMapped]
        public ASMEGradeType ASMEGrade
        {
            // Unknow when no tolerance type is set; A4 when a type is set but ToleranceReading is
            // empty. Otherwise the reading is parsed as a grade ID.
            get
            {
                if (this.ToleranceType == null) return ASMEGradeType.Unknow;
                else
                {
                    if (this.ToleranceReading == null) return ASMEGradeType.A4; //如果在数据库里 ToleranceReading == NULL时会发生异常
                    else
                    {
                        return ASMEGradeType.Parse(this.ToleranceReading);
                    }
                }
            }
            // The grade is kept as its TypeID in ToleranceReading, the same column used by the
            // temperature range tolerance and by OutputSignalLRV2.
            set
            {
                this.ToleranceReading = value.TypeID;
                RaisePropertyChanged("ASMEGrade");
            }
        }

        /// <summary>
        /// 精度ASME等级
        /// </summary>
        [NotMapped]
        public ASMEGradeType ASMEGrade2
        {
            // Second-tolerance grade with the same defaults: Unknow without a type, A4 without a
            // reading.
            get
            {
                if (this.ToleranceType2 == null) return ASMEGradeType.Unknow;
                else
                {
                    if (this.ToleranceReading2 == null) return ASMEGradeType.A4; //如果在数据库里 ToleranceReading == NULL时会发生异常
                    else
                    {
                        return ASMEGradeType.Parse(this.ToleranceReading2);
                    }
                }
            }
            set
            {
                this.ToleranceReading2 = value.TypeID;
                RaisePropertyChanged("ASMEGrade2");
            }
        }

        [NotMapped]
        public Cal2.MetrologyBase.SegmentAccuracy SegmentAccuracy
        {
            // Deserialized from ToleranceCustomData on every read, and only for the Custom type.
            // Changes made to the returned object are not stored until it is assigned back.
            get
            {
                if (this.ToleranceType == null) return null;
                var type = AccuracyType.Parse(this.ToleranceType.Value);
                if (type == AccuracyType.Custom)
                {
                    if (this.ToleranceCustomData != null)
                        return Cal2.Util.SerializerFactory.
                            BinaryDeserialize(typeof(Cal2.MetrologyBase.SegmentAccuracy), ToleranceCustomData) as Cal2.MetrologyBase.SegmentAccuracy;
                    else return null;
                }
                else return null;
            }
            // Serializes the value into ToleranceCustomData. If the serializer returns no stream,
            // the old bytes stay; null clears the column.
            set
            {
                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.ToleranceCustomData = ms.GetBuffer();
                        }
                    }
                }
                else
                {
                    this.ToleranceCustomData = null;
                }
            }
        }

        [NotMapped]
        public Cal2.MetrologyBase.SegmentAccuracy SegmentAccuracy2
        {
            // Second-tolerance version, read fresh from ToleranceCustomData2 for the Custom type
            // only.
            get
            {
                if (this.ToleranceType2 == null) return null;
                var type = AccuracyType.Parse(this.ToleranceType2.Value);
                if (type == AccuracyType.Custom)
                {
                    if (this.ToleranceCustomData2 != null)
                        return Cal2.Util.SerializerFactory.
                            BinaryDeserialize(typeof(Cal2.MetrologyBase.SegmentAccuracy), ToleranceCustomData2) as Cal2.MetrologyBase.SegmentAccuracy;
                    else return null;
                }
                else return null;
            }
            // Serializes into ToleranceCustomData2; null clears it.
            set
            {
                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.ToleranceCustomData2 = ms.GetBuffer();
                        }
                    }
                }
                else
                {
                    this.ToleranceCustomData2 = null;
                }
            }
        }

        /// <summary>
        /// Bounds for a custom accuracy segment; they are kept only in memory and raise no
        /// notifications.
        /// </summary>
        double _CustomAccuracyRangeMin;
        [NotMapped]
        public double CustomAccuracyRangeMin
        {
            get { return this._CustomAccuracyRangeMin; }
            set { this._CustomAccuracyRangeMin = value; }
        }

        double _CustomAccuracyRangeMin2;
        [NotMapped]
        public double CustomAccuracyRangeMin2
        {
            get { return this._CustomAccuracyRangeMin2; }
            set { this._CustomAccuracyRangeMin2 = value; }
        }

        double _CustomAccuracyRangeMaX;
        /// <summary>
        /// 适用范围
        /// </summary>
        [NotMapped]
        public double CustomAccuracyRangeMax
        {
            get { return this._CustomAccuracyRangeMaX; }
            set { this._CustomAccuracyRangeMaX = value; }
        }

        double _CustomAccuracyRangeMaX2;
        /// <summary>
        /// 适用范围
        /// </summary>
        [NotMapped]
        public double CustomAccuracyRangeMax2
        {
            get { return this._CustomAccuracyRangeMaX2; }
            set { this._CustomAccuracyRangeMaX2 = value; }
        }

        /// <summary>
        /// Unit for the custom accuracy bounds, kept only in memory.
        /// </summary>
        string _CustomAccuracyRangeUnit;
        [NotMapped]
        public string CustomAccuracyRangeUnit
        {
            get { return this._CustomAccuracyRangeUnit; }
            set { this._CustomAccuracyRangeUnit = value; }
        }

        string _CustomAccuracyRangeUnit2;
        /// <summary>
        /// 适用范围
        /// </summary>
        [NotMapped]
        public string CustomAccuracyRangeUnit2
        {
            get { return this._CustomAccuracyRangeUnit2; }
            set { this._CustomAccuracyRangeUnit2 = value; }
        }

        double _ToleranceLevelSelectedItem;
        /// <summary>
        /// 所选的精度等级
        /// </summary>
        [NotMapped]
        public double ToleranceLevelSelectedItem
        {
            // Falls back to ToleranceSpan whenever the cached level is NaN or not positive;
            // because the field starts at 0, the first read always copies the span, or 0 when it
            // is null.
            get
            {
                if (double.IsNaN(this._ToleranceLevelSelectedItem) || this._ToleranceLevelSelectedItem <= 0)
                    this._ToleranceLevelSelectedItem = this.ToleranceSpan.HasValue ? this.ToleranceSpan.Value : 0;
                return this._ToleranceLevelSelectedItem;
            }
            // Writes both the cache and ToleranceSpan, so the level becomes the stored tolerance
            // number.
            set
            {
                this._ToleranceLevelSelectedItem = value;
                this.ToleranceSpan = value;
                RaisePropertyChanged("ToleranceLevelSelectedItem");
            }
        }

        double _ToleranceLevelSelectedItem2;
        /// <summary>
        /// 所选的精度等级
        /// </summary>
        [NotMapped]
        public double ToleranceLevelSelectedItem2
        {
            // Second-tolerance counterpart that falls back to ToleranceSpan2 whenever the cached
            // level is not positive.
            get
            {
                if (double.IsNaN(this._ToleranceLevelSelectedItem2) || this._ToleranceLevelSelectedItem2 <= 0)
                    this._ToleranceLevelSelectedItem2 = this.ToleranceSpan2.HasValue ? this.ToleranceSpan2.Value : 0;
                return this._ToleranceLevelSelectedItem2;
            }
            set
            {
                this._ToleranceLevelSelectedItem2 = value;
                this.ToleranceSpan2 = value;
                RaisePropertyChanged("ToleranceLevelSelectedItem2");
            }
        }

        double? _ToleranceFullSpan;
        /// <summary>
        /// 满量程值
        /// </summary>
        [NotMapped]
        public double? ToleranceFullSpan
        {
            // Reloads from ToleranceSpan while the cache is null, NaN or not positive; a null or
            // NaN span gives null, so callers must check HasValue.
            get
            {
                if (this._ToleranceFullSpan == null || double.IsNaN(this._ToleranceFullSpan.Value) || this._ToleranceFullSpan <= 0)
                    this._ToleranceFullSpan = this.ToleranceSpan == null || double.IsNaN(this.ToleranceSpan.Value) ? null : this.ToleranceSpan.Value;
                return this._ToleranceFullSpan;
            }
            // Writes the same ToleranceSpan column that the level and fixed-value properties use;
            // the selected tolerance type decides which meaning applies.
            set
            {
                this._ToleranceFullSpan = value;
                this.ToleranceSpan = value;
                RaisePropertyChanged("ToleranceFullSpan");
            }
        }


        double? _ToleranceFullSpan2;
        /// <summary>
        /// 满量程值
        /// </summary>
        [NotMapped]
        public double? ToleranceFullSpan2
        {
            // Refills from ToleranceSpan2 while the cache is unusable; with no span it gives NaN
            // rather than null, and the next read tries again.
            get
            {
                if (this._ToleranceFullSpan2 == null || double.IsNaN(this._ToleranceFullSpan2.Value) || this._ToleranceFullSpan2 <= 0)
                    this._ToleranceFullSpan2 = this.ToleranceSpan2 == null ? double.NaN : this.ToleranceSpan2.Value;
                return this._ToleranceFullSpan2;
            }
            // Stores into ToleranceSpan2, the column shared with ToleranceLevelSelectedItem2 and
            // ToleranceFixedValue2.
            set
            {
                this._ToleranceFullSpan2 = value;
                this.ToleranceSpan2 = value;
                RaisePropertyChanged("ToleranceFullSpan2");
            }
        }

        double? _ToleranceFixedValue;
        /// <summary>
        /// 固定值
        /// </summary>
        [NotMapped]
        public double? ToleranceFixedValue
        {
            get
            {
                // Refills from ToleranceSpan while the cache is null, NaN or not positive; with no
                // span it gives NaN, which IsValialAccuracy rejects.
                if (this._ToleranceFixedValue == null || double.IsNaN(this._ToleranceFixedValue.Value) || this._ToleranceFixedValue <= 0)
                    this._ToleranceFixedValue = this.ToleranceSpan == null ? double.NaN : this.ToleranceSpan.Value;
                return this._ToleranceFixedValue;
            }
            set
            {
                // Stores the fixed value into ToleranceSpan, shared with the full-span and level
                // views.
                this._ToleranceFixedValue = value;
                this.ToleranceSpan = value;
                RaisePropertyChanged("ToleranceFixedValue");
            }
        }

        double? _ToleranceFixedValue2;
        /// <summary>
        /// 固定值
        /// </summary>
        [NotMapped]
        public double? ToleranceFixedValue2
        {
            get
            {
                // Second-tolerance fixed value, refilled from ToleranceSpan2 on the same
                // conditions.
                if (this._ToleranceFixedValue2 == null || double.IsNaN(this._ToleranceFixedValue2.Value) || this._ToleranceFixedValue2 <= 0)
                    this._ToleranceFixedValue2 = this.ToleranceSpan2 == null ? double.NaN : this.ToleranceSpan2.Value;
                return this._ToleranceFixedValue2;
            }
            set
            {
                this._ToleranceFixedValue2 = value;
                this.ToleranceSpan2 = value;
                RaisePropertyChanged("ToleranceFixedValue2");
            }
        }

        /// <summary>
        /// 传递函数
        /// </summary>
        [NotMapped]
        public TransferFunction TransferFunctionObject
        {
            // Codes 1, 2 and 3 map to linear, square root and square; null and any other code read
            // as linear.
            get
            {
                if (this.TransferFuncation != null)
                {
                    if (this.TransferFuncation.Value == 1) return TransferFunction.Linear;
                    else if (this.TransferFuncation.Value == 2) return TransferFunction.SquareRoot;
                    else if (this.TransferFuncation.Value == 3) return TransferFunction.Square;
                }
                return TransferFunction.Linear;
            }
            // The ID is cast to byte and no notification is raised.
            set
            {
                this.TransferFuncation = (byte)value.ID;
            }
        }


        /// <summary>
        /// Cached dial pressure gauge data from SensorIndicatorData, which holds the scale
        /// multiplier.
        /// </summary>
        DialPressureGaugeExtendInfo _DialPressureGaugeExtendInfo = null;
        /// <summary>
        /// 更详细裁入量程信息
        /// </summary>
        [NotMapped]
        private DialPressureGaugeExtendInfo DialPressureGaugeExtendInfo
        {
            // Deserializes on first use; if that does not produce this type, the as-cast gives
            // null and a default with multiplier 1 is created.
            get
            {
                if (this._DialPressureGaugeExtendInfo == null)
                {
                    if (this.SensorIndicatorData != null) this._DialPressureGaugeExtendInfo = Cal2.Util.SerializerFactory.
                             BinaryDeserialize(typeof(DialPressureGaugeExtendInfo), SensorIndicatorData) as DialPressureGaugeExtendInfo;
                    if (this._DialPressureGaugeExtendInfo == null)
                    {
                        this._DialPressureGaugeExtendInfo = new DialPressureGaugeExtendInfo(1);
                    }
                }
                return this._DialPressureGaugeExtendInfo;
            }
            // Data is written only while the multiplier is enabled; any other case sets
            // SensorIndicatorData to null, which also discards whatever other extension object was
            // stored there.
            set
            {
                this._DialPressureGaugeExtendInfo = value;
                if (this._DialPressureGaugeExtendInfo != null && this._EnableScaleMultiplier)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(this._DialPressureGaugeExtendInfo))
                    {
                        if (ms != null)
                        {
                            this.SensorIndicatorData = ms.GetBuffer();
                        }
                    }

                }
                else
                {
                    this.SensorIndicatorData = null;
                }
            }
        }

        [NotMapped]
        public bool EnableScaleMultiplier
        {
            get
            {
                // Counts as enabled only for the dial pressure gauge type; for other types the
                // stored switch is ignored.
                return (this._EnableScaleMultiplier && this.CurrentUUTType?.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
            }
            // Other types force the switch off. Once it is off, ScaleMultiplier is reset to 1,
            // which runs that setter's disabled branch.
            set
            {
                if (this.CurrentUUTType?.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE) this._EnableScaleMultiplier = value;
                else this._EnableScaleMultiplier = false;
                if (this._EnableScaleMultiplier == false)
                    this.ScaleMultiplier = 1;
            }
        }

        /// <summary>
        /// 刻度倍数
        /// </summary>
        [NotMapped]
        public double ScaleMultiplier
        {
            // Gives 1 when disabled, so multiplying or dividing range values by it changes
            // nothing.
            get
            {
                if (this.EnableScaleMultiplier && this.DialPressureGaugeExtendInfo != null) return this.DialPressureGaugeExtendInfo.ScaleMultiplier;
                else return 1;
            }
            set
            {

                // With the multiplier on, the new factor is stored and the scaled range and
                // resolution are rebuilt from their unscaled copies.
                if (EnableScaleMultiplier == true)
                {
                    // Zero is ignored, because the unscaled getters divide by this factor.
                    if (value == 0) return;

                    this.DialPressureGaugeExtendInfo = new DialPressureGaugeExtendInfo(value);

                    if (this._InputSignalLRVNoMultiplier != null)
                    {
                        // The scaled bound is written to the field directly, rounded to 7
                        // decimals: unscaled 1.6 with factor 10 gives 16. No InputSignalLRV
                        // notification is raised.
                        this._InputSignalLRV = Math.Round(value * this._InputSignalLRVNoMultiplier.Value, 7);
                    }

                    if (this._InputSignalURVNoMultiplier != null)
                    {
                        this._InputSignalURV = Math.Round(value * this._InputSignalURVNoMultiplier.Value, 7);
                    }

                    if (this._UUTResolutionNoMultiplier != null)
                    {
                        // Resolution goes through UUTResolution, so unlike the bounds it notifies
                        // the resolution bindings.
                        this.UUTResolution = Math.Round(value * this._UUTResolutionNoMultiplier.Value, 7);
                    }
                    this.RaisePropertyChanged("ScaleMultiplier");

                }
                else
                {
                    // When disabled, only instruments with ClassID 100 clear the gauge data; other
                    // classes keep SensorIndicatorData.
                    if (this.CurrentUUTType?.ClassID != 100) return;

                    // Regulators, blood pressure simulators and pressure scanners keep their own
                    // extension object in SensorIndicatorData, so the gauge data is not cleared
                    // for them.
                    if (this.CurrentUUTType?.UUTTypeID != UUTTypeConstant.P_PRESSURE_REGULATOR
                        && this.CurrentUUTType?.UUTTypeID != UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER &&
                        this.CurrentUUTType?.UUTTypeID != UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR && this.CurrentUUTType?.UUTTypeID != UUTTypeConstant.P_PRESSURE_SCANNER)
                        this.DialPressureGaugeExtendInfo = null;
                }
            }
        }


        [NotMapped]
        public double? InputSignalLRVNoMultiplier
        {
            // Null while the multiplier is off. Otherwise it is worked out once from the scaled
            // LRV (16 with factor 10 gives 1.6) and cached, so later direct changes to
            // InputSignalLRV do not refresh it.
            get
            {
                if (this.EnableScaleMultiplier)
                {
                    if (_InputSignalLRVNoMultiplier == null && this.InputSignalLRV != null)
                        this._InputSignalLRVNoMultiplier = Math.Round(this.InputSignalLRV.Value / this.ScaleMultiplier, 7);
                    return this._InputSignalLRVNoMultiplier;
                }
                else return null;
            }
            // Writes the scaled LRV (value times factor, rounded to 7 decimals) before caching the
            // unscaled value; when disabled, it only clears the cache.
            set
            {
                if (EnableScaleMultiplier == true)
                {
                    if (value != null) this.InputSignalLRV = Math.Round(value.Value * this.ScaleMultiplier, 7);
                    this.SetPropertyValue<double?>(ref this._InputSignalLRVNoMultiplier, value, () => this.InputSignalLRVNoMultiplier);

                }
                else
                {
                    this._InputSignalLRVNoMultiplier = null;
                }
            }
        }


        [NotMapped]
        public double? InputSignalURVNoMultiplier
        {
            // Unscaled URV, derived once from InputSignalURV divided by the factor and cached
            // until the multiplier changes it.
            get
            {
                if (this.EnableScaleMultiplier)
                {
                    if (_InputSignalURVNoMultiplier == null && this.InputSignalURV != null)
                        this._InputSignalURVNoMultiplier = Math.Round(this.InputSignalURV.Value / this.ScaleMultiplier, 7);
                    return this._InputSignalURVNoMultiplier;
                }
                else return null;
            }
            // Scales the given URV into InputSignalURV, notifying through its setter, then stores
            // the unscaled value.
            set
            {
                if (EnableScaleMultiplier == true)
                {
                    if (value != null) this.InputSignalURV =  Math.Round(value.Value * this.ScaleMultiplier, 7);
                    this.SetPropertyValue<double?>(ref this._InputSignalURVNoMultiplier, value, () => this.InputSignalURVNoMultiplier);

                }
                else
                {
                    this._InputSignalURVNoMultiplier = null;
                }
            }
        }

        [NotMapped]
        public double? UUTResolutionNoMultiplier
        {
            // Unscaled resolution, derived once from the stored resolution divided by the factor.
            get
            {
                if (this.EnableScaleMultiplier)
                {
                    if (_UUTResolutionNoMultiplier == null && this.Resolution != null)
                        this._UUTResolutionNoMultiplier = Math.Round(this.UUTResolution.Value / this.ScaleMultiplier, 7);
                    return this._UUTResolutionNoMultiplier;
                }
                else return null;
            }
            // Scales into UUTResolution, which notifies the resolution text, then stores the
            // unscaled value.
            set
            {
                if (EnableScaleMultiplier == true)
                {
                    if (value != null) this.UUTResolution = Math.Round(value.Value * this.ScaleMultiplier, 7);
                    this.SetPropertyValue<double?>(ref this._UUTResolutionNoMultiplier, value, () => this.UUTResolutionNoMultiplier);

                }
                else
                {
                    this._UUTResolutionNoMultiplier = null;
                }
            }
        }

        /// <summary>
        /// 血压模拟器扩展信息
        /// </summary>
        [NotMapped]
        public BloodPressureSimulatorExtendInfo BloodPressureSimulatorExtendInfo
        {
            // Loads the simulator data from SensorIndicatorData on first read, or creates a
            // default when the blob is empty or holds another type; after that the cached object
            // is returned.
            get
            {
                if (this._BloodPressureSimulatorExtendInfo == null)
                {
                    if (SensorIndicatorData != null)
                    {
                        this._BloodPressureSimulatorExtendInfo = Cal2.Util.SerializerFactory.
                             BinaryDeserialize(typeof(BloodPressureSimulatorExtendInfo), SensorIndicatorData) as BloodPressureSimulatorExtendInfo;
                    }
                    if (this._BloodPressureSimulatorExtendInfo == null)
                    {
                        this._BloodPressureSimulatorExtendInfo = new BloodPressureSimulatorExtendInfo();
                    }
                }
                return this._BloodPressureSimulatorExtendInfo;
            }
            // Replacing the object notifies bindings and serializes it straight into
            // SensorIndicatorData.
            set
            {
                this._BloodPressureSimulatorExtendInfo = value;
                RaisePropertyChanged<BloodPressureSimulatorExtendInfo>(() => this.BloodPressureSimulatorExtendInfo);
                SetBloodPressureSimulatorExtendInfo();
            }
        }
        /// <summary>
        /// Serializes the cached simulator object again; call it after changing that object's
        /// properties, because those edits do not reach SensorIndicatorData otherwise. A null cache
        /// clears the blob.
        /// </summary>
        public void SetBloodPressureSimulatorExtendInfo()
        {
            if (this._BloodPressureSimulatorExtendInfo != null)
            {
                using (var ms = Cal2.Util.SerializerFactory.
                     BinarySerialize(this._BloodPressureSimulatorExtendInfo))
                {
                    if (ms != null)
                    {
                        this.SensorIndicatorData = ms.GetBuffer();
                    }
                }
            }
            else
            {
                this.SensorIndicatorData = null;
            }
        }

        /// <summary>
        /// 压力扫描仪扩展信息
        /// </summary>
        [NotMapped]
        public PressureScannerExtendInfo PressureScannerExtendInfo
        {
            // Loads the scanner data lazily from SensorIndicatorData, with a default instance when
            // nothing usable is stored.
            get
            {
                if (this._PressureScannerExtendInfo == null)
                {
                    if (SensorIndicatorData != null)
                    {
                        this._PressureScannerExtendInfo = Cal2.Util.SerializerFactory.
                             BinaryDeserialize(typeof(PressureScannerExtendInfo), SensorIndicatorData) as PressureScannerExtendInfo;
                    }
                    if (this._PressureScannerExtendInfo == null)
                    {
                        this._PressureScannerExtendInfo = new PressureScannerExtendInfo();
                    }
                }
                return this._PressureScannerExtendInfo;
            }
            // Replacing the scanner data notifies bindings and rewrites SensorIndicatorData at
            // once.
            set
            {
                this._PressureScannerExtendInfo = value;
                RaisePropertyChanged<PressureScannerExtendInfo>(() => this.PressureScannerExtendInfo);
                SetPressureScannerExtendInfo();
            }
        }
        /// <summary>
        /// Writes the cached scanner object back into SensorIndicatorData after in-place edits; a
        /// null cache clears the blob.
        /// </summary>
        public void SetPressureScannerExtendInfo()
        {
            if (this._PressureScannerExtendInfo != null)
            {
                using (var ms = Cal2.Util.SerializerFactory.
                     BinarySerialize(this._PressureScannerExtendInfo))
                {
                    if (ms != null)
                    {
                        this.SensorIndicatorData = ms.GetBuffer();
                    }
                }
            }
            else
            {
                this.SensorIndicatorData = null;
            }
        }

        /// <summary>
        /// Backing field for the flag marking the main accuracy type as obsolete; it is kept only
        /// in memory.
        /// </summary>
        bool _IsObsoleteAccuracyType;
        [NotMapped]
        public bool IsObsoleteAccuracyType
        {
            get { return this._IsObsoleteAccuracyType; }
            set
            {
                if (_IsObsoleteAccuracyType == value) return;
                this._IsObsoleteAccuracyType = value;
                RaisePropertyChanged("IsObsoleteAccuracyType");
            }
        }

        /// <summary>
        /// Second-tolerance counterpart of the obsolete flag.
        /// </summary>
        bool _IsObsoleteAccuracyType2;
        [NotMapped]
        public bool IsObsoleteAccuracyType2
        {
            get { return this._IsObsoleteAccuracyType2; }
            set
            {
                if (_IsObsoleteAccuracyType2 == value) return;
                this._IsObsoleteAccuracyType2 = value;
                RaisePropertyChanged("IsObsoleteAccuracyType2");
            }
        }

        /// <summary>
        /// Alias of InputSignalURV that notifies under its own name.
        /// </summary>
        [NotMapped]
        public double? UUTInputSignalURV
        {
            get
            {
                return this.InputSignalURV;
            }
            set
            {
                this.InputSignalURV = value; RaisePropertyChanged("UUTInputSignalURV");
            }
        }

        /// <summary>
        /// Alias of InputSignalURV2 that notifies under its own name.
        /// </summary>
        [NotMapped]
        public double? UUTInputSignalURV2
        {
            get
            {
                return this.InputSignalURV2;
            }
            set
            {
                this.InputSignalURV2 = value; RaisePropertyChanged("UUTInputSignalURV2");
            }
        }

        /// <summary>
        /// 压力测量范围
        /// </summary>
        [NotMapped]
        public Cal2.MetrologyBase.PressureRange PressureRange
        {
            // Needs both bounds and a real unit; otherwise Empty is returned, so callers can test
            // for it instead of null.
            get
            {
                if (this.InputSignalURV.HasValue && this.InputSignalLRV.HasValue && this.InputSignalUnitObject != null
                    && this.InputSignalUnitObject != Cal2.MetrologyBase.Unit.Empty)
                {
                    return new Cal2.MetrologyBase.PressureRange(this.InputSignalLRV.Value, this.InputSignalURV.Value, this.InputSignalUnitObject);
                }
                return Cal2.MetrologyBase.PressureRange.Empty;
            }
        }

        [NotMapped]
        public Cal2.MetrologyBase.PressureRange PressureRange2
        {
            // Builds the second pressure range from the second bounds and unit, or Empty when a
            // bound is missing or the unit is Unit.Empty.
            get
            {
                if (this.InputSignalURV2.HasValue && this.InputSignalLRV2.HasValue
                    && this.InputSignalUnitObject2 != Cal2.MetrologyBase.Unit.Empty)
                {
                    return new Cal2.MetrologyBase.PressureRange(this.InputSignalLRV2.Value, this.InputSignalURV2.Value, this.InputSignalUnitObject2);
                }
                return Cal2.MetrologyBase.PressureRange.Empty;
            }
        }

        /// <summary>
        /// 测量范围是否有效
        /// </summary>
        public bool IsValialRange()
        {
            // Requires CurrentUUTType to be set. A pressure scanner with several groups is valid
            // only when it has at least one group and every group has numeric bounds and a
            // non-empty unit.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER && this.PressureScannerExtendInfo != null && this.PressureScannerExtendInfo.IsMultiGroup)
            {
                if (this.PressureScannerExtendInfo.ChannelGroups == null || this.PressureScannerExtendInfo.ChannelGroups.Count == 0) return false;
                foreach (var group in this.PressureScannerExtendInfo.ChannelGroups)
                {
                    if (!group.InputSignalLRV.HasValue || double.IsNaN(group.InputSignalLRV.Value) ||
                        !group.InputSignalURV.HasValue || double.IsNaN(group.InputSignalURV.Value) ||
                        group.InputSignalUnitObject == null || Cal2.MetrologyBase.Unit.IsEmpty(group.InputSignalUnitObject))
                        return false;

                    // Takes the lower bound whichever way round the range is entered, so 0..-100
                    // and -100..0 both test -100.
                    double groupMin = group.InputSignalLRV.Value < group.InputSignalURV.Value ? group.InputSignalLRV.Value : group.InputSignalURV.Value;
                    // Non-differential sensors may not go below -105 kPa: a group reaching -120
                    // kPa fails. Any exception while building or comparing the pressures also
                    // counts as invalid.
                    if (group.PressureSensorType != Cal2.MetrologyBase.PressureSensorType.D)
                    {
                        try
                        {
                            if (new Cal2.MetrologyBase.Pressure(groupMin, group.InputSignalUnitObject.Name) < new Cal2.MetrologyBase.Pressure(-105, "kPa"))
                                return false;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            // A single range needs numeric bounds and a unit name; NaN fails just as null does.
            if (!this.InputSignalLRV.HasValue || double.IsNaN(this.InputSignalLRV.Value) ||
                !this.InputSignalURV.HasValue || double.IsNaN(this.InputSignalURV.Value) || string.IsNullOrEmpty(this.InputSignalUnit))
                return false;

            // For a pressure regulator, the high gauge's rated pressure must be set and must not
            // exceed the range URV: rated 25 with URV 16 fails.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
            {
                if (this.PressureRegulatorExtendInfo == null || this.PressureRegulatorExtendInfo.HighGaugeInfo == null ||
                    !this.PressureRegulatorExtendInfo.HighGaugeInfo.RatedPressure.HasValue ||
                    double.IsNaN(this.PressureRegulatorExtendInfo.HighGaugeInfo.RatedPressure.Value))
                    return false;
                if (this.PressureRegulatorExtendInfo.HighGaugeInfo.RatedPressure.Value > this.InputSignalURV.Value) return false;
            }

            // The regulator with flowmeter applies the same rated-pressure rule to its own high
            // gauge data.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
            {
                if (this.PressureRegulatorWithFlowmeterExtendInfo == null || this.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo == null ||
                    !this.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure.HasValue ||
                    double.IsNaN(this.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure.Value))
                    return false;
                if (this.PressureRegulatorWithFlowmeterExtendInfo.HighGaugeInfo.RatedPressure.Value > this.InputSignalURV.Value) return false;
            }

            // An I/P converter input must be an increasing mA range starting at 0 or above, so
            // 4..20 mA passes. The result is returned here, skipping the pressure floor check.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
            {
                if (this.InputSignalUnit == "mA" && this.InputSignalURV > this.InputSignalLRV && this.InputSignalLRV >= 0)
                    return true;
                return false;
            }

            // Uses the lower bound for the -105 kPa floor check, whatever the input order.
            double min = this.InputSignalLRV.Value < this.InputSignalURV.Value ? this.InputSignalLRV.Value : this.InputSignalURV.Value;
            // Only pressure instruments that are not differential are checked; an unparsable unit
            // makes the check throw, and that counts as invalid.
            if (this.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS && this.PressureSensorType != Cal2.MetrologyBase.PressureSensorType.D)
            {
                try
                {
                    if (new Cal2.MetrologyBase.Pressure(min, this.InputSignalUnit) < new Cal2.MetrologyBase.Pressure(-105, "kPa"))
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            // Finally the bounds only have to differ, so a reversed range such as 10..0 still
            // passes.
            return this.InputSignalLRV != this.InputSignalURV;
        }

        /// <summary>
        /// 第二测量范围是否有效
        /// </summary>
        public bool IsValialRange2()
        {
            // Second range: both bounds are needed, they must not be NaN, and the unit must
            // resolve to a non-empty Unit.
            if (!this.InputSignalLRV2.HasValue || !this.InputSignalURV2.HasValue) return false;
            if (double.IsNaN(this.InputSignalLRV2.Value) || double.IsNaN(this.InputSignalURV2.Value) ||
                this.InputSignalUnitObject2 == null || this.InputSignalUnitObject2 == Cal2.MetrologyBase.Unit.Empty)
                return false;

            // A pressure regulator's low gauge rated pressure must be set and at most the second
            // URV.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
            {
                if (this.PressureRegulatorExtendInfo == null || this.PressureRegulatorExtendInfo.LowGaugeInfo == null ||
                    !this.PressureRegulatorExtendInfo.LowGaugeInfo.RatedPressure.HasValue ||
                    double.IsNaN(this.PressureRegulatorExtendInfo.LowGaugeInfo.RatedPressure.Value))
                    return false;
                if (this.PressureRegulatorExtendInfo.LowGaugeInfo.RatedPressure.Value > this.InputSignalURV2.Value) return false;
            }

            // The regulator with flowmeter checks its own low gauge rating against the second URV
            // in the same way.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
            {
                if (this.PressureRegulatorWithFlowmeterExtendInfo == null || this.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo == null ||
                    !this.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure.HasValue ||
                    double.IsNaN(this.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure.Value))
                    return false;
                if (this.PressureRegulatorWithFlowmeterExtendInfo.LowGaugeInfo.RatedPressure.Value > this.InputSignalURV2.Value) return false;
            }

            // The -105 kPa floor applies to the second range for every type; this comparison is
            // not inside a try block.
            double min = this.InputSignalLRV2.Value < this.InputSignalURV2.Value ? this.InputSignalLRV2.Value : this.InputSignalURV2.Value;
            if (new Cal2.MetrologyBase.Pressure(min, this.InputSignalUnit2) < new Cal2.MetrologyBase.Pressure(-105, "kPa"))
                return false;

            // Ranges entirely at or below zero only need distinct bounds (0..-100 passes); any
            // other range must increase, so 10..0 fails.
            if (this.InputSignalLRV2.Value <= 0 && this.InputSignalURV2.Value <= 0)
                return this.InputSignalLRV2 != this.InputSignalURV2;
            return this.InputSignalURV2 > this.InputSignalLRV2;
        }

        /// <summary>
        /// 输出信号是否有效
        /// </summary>
        public bool IsValidOutputSignal()
        {
            // Requires CurrentUUTType. I/P converters and atmospheric pressure sensors need both
            // output bounds and an increasing output range, as in 4..20.
            if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS || this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
            {
                if (!this.OutputSignalLRV.HasValue || !this.OutputSignalURV.HasValue) return false;
                if ((!double.IsNaN(this.OutputSignalLRV.Value) && !double.IsNaN(this.OutputSignalURV.Value) && this.OutputSignalLRV.Value >= 0)
                    || this.OutputSignalURV.Value > 0)
                    return this.OutputSignalURV > this.OutputSignalLRV;
                return false;
            }

            // A pressure or temperature output reuses the input range check, because that output
            // is the measured quantity.
            if (this.PressureTransimitterOutputSignalTypeObject == SignalType.Pressure || this.PressureTransimitterOutputSignalTypeObject == SignalType.Temperature)
            {
                return IsValialRange();
            }
            else if (this.PressureTransimitterOutputSignalTypeObject == SignalType.ElectricSignal)
            {
                // An electric output only needs numeric bounds and a unit known to
                // ElectricSignalUnit; bound order is not checked here.
                var boo = true;
                if (this.OutputSignalLRV == null || double.IsNaN(this.OutputSignalLRV.Value)) boo = false;
                if (this.OutputSignalURV == null || double.IsNaN(this.OutputSignalURV.Value)) boo = false;
                if (ElectricSignalUnit.GetUnit(this.OutputSignalUnit) == null) boo = false;
                return boo;
            }
            // Any other signal type, including Unknow, is invalid.
            return false;
        }

        /// <summary>
        /// 精度是否有效
        /// </summary>
        public bool IsValialAccuracy()
        {
            // Checks the number that belongs to the selected type: a positive level; a full span
            // strictly between 0 and 100 (0.25 passes, 100 fails); a positive fixed value; a known
            // ASME grade; or a custom segment list with at least one item.
            if (this.SelectedToleranceType == AccuracyType.Unknow) return false;
            if (this.SelectedToleranceType == AccuracyType.VerificationLevel && this.ToleranceLevelSelectedItem > 0) return true;
            if (this.SelectedToleranceType == AccuracyType.FullSpan && this.ToleranceFullSpan.HasValue && !double.IsNaN(this.ToleranceFullSpan.Value)
                && this.ToleranceFullSpan.Value < 100 && this.ToleranceFullSpan.Value > 0)
                return true;
            if (this.SelectedToleranceType == AccuracyType.FixedValue && this.ToleranceFixedValue.HasValue && !double.IsNaN(this.ToleranceFixedValue.Value)
                && this.ToleranceFixedValue.Value > 0)
                return true;
            if (this.SelectedToleranceType == AccuracyType.Grade && this.ASMEGrade != ASMEGradeType.Unknow) return true;
            if (this.SelectedToleranceType == AccuracyType.Custom && this.SegmentAccuracy != null && this.SegmentAccuracy.AccuracyItems != null
                && this.SegmentAccuracy.AccuracyItems.Count != 0)
                return true;
            return false;
        }

        /// <summary>
        /// 第二精度是否有效
        /// </summary>
        public bool IsValialAccuracy2()
        {
            // Runs the same checks on the second-tolerance fields.
            if (this.SelectedToleranceType2 == AccuracyType.Unknow) return false;
            if (this.SelectedToleranceType2 == AccuracyType.VerificationLevel && this.ToleranceLevelSelectedItem2 > 0) return true;
            if (this.SelectedToleranceType2 == AccuracyType.FullSpan && this.ToleranceFullSpan2.HasValue && !double.IsNaN(this.ToleranceFullSpan2.Value)
                && this.ToleranceFullSpan2.Value < 100 && this.ToleranceFullSpan2.Value > 0)
                return true;
            if (this.SelectedToleranceType2 == AccuracyType.FixedValue && this.ToleranceFixedValue2.HasValue && !double.IsNaN(this.ToleranceFixedValue2.Value)
                && this.ToleranceFixedValue2.Value > 0)
                return true;
            if (this.SelectedToleranceType2 == AccuracyType.Grade && this.ASMEGrade2 != ASMEGradeType.Unknow) return true;
            if (this.SelectedToleranceType2 == AccuracyType.Custom && this.SegmentAccuracy2 != null && this.SegmentAccuracy2.AccuracyItems != null
                && this.SegmentAccuracy2.AccuracyItems.Count != 0)
                return true;
            return false;
        }


        /// <summary>
        /// 输入信号为压力、温度时，所选输出信号类型
        /// </summary>
        [NotMapped]
        public SignalType PressureTransimitterOutputSignalTypeObject
        {
            // Requires CurrentUUTType whenever an output type is stored. Only pressure
            // transmitters with a sub type get a value; two sub type IDs fix it to Pressure, one
            // fixes it to ElectricSignal, and the rest parse OutputSignalTypeID.
            get
            {
                if (!this.OutputSignalTypeID.HasValue || this.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_TRANSMITTER
                    || this.UUTSubType == null || this.UUTSubType.UUTTypeID == 0) return SignalType.Unknow;
                if (this.UUTSubType.UUTTypeID == 10030030 || this.UUTSubType.UUTTypeID == 10030040) return SignalType.Pressure;
                else if (this.UUTSubType.UUTTypeID == 10030020) return SignalType.ElectricSignal;
                else return SignalType.Parse(this.OutputSignalTypeID.Value);
            }
            // Null leaves the stored code unchanged but still notifies, so bindings re-read the
            // derived value.
            set
            {
                if (value != null)
                    this.OutputSignalTypeID = value.ID;
                RaisePropertyChanged("PressureTransimitterOutputSignalTypeObject");
                RaisePropertyChanged("IsElectricOutputSignalVisibility");
            }
        }

        [NotMapped]
        public Visibility IsElectricOutputSignalVisibility
        {
            // Shows the electric output fields only when an output type is stored and the derived
            // output type is ElectricSignal. The sub type that already fixes the output to
            // electric hides them.
            get
            {
                if (!this.OutputSignalTypeID.HasValue) return Visibility.Collapsed;
                if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                {
                    if (this.UUTSubTypeID.HasValue && this.UUTSubTypeID.Value == 10030020) return Visibility.Collapsed;
                    else
                        return PressureTransimitterOutputSignalTypeObject.ID == SignalType.ElectricSignal.ID ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                    return PressureTransimitterOutputSignalTypeObject.ID == SignalType.ElectricSignal.ID ? Visibility.Visible : Visibility.Collapsed;

                else return Visibility.Collapsed;
            }
        }

        [NotMapped]
        public bool IsElectricOutputSignalTypeEditable
        {
            // Editable by default. Transmitter sub types with a fixed output type, and one
            // humidity sensor sub type, are read-only; atmospheric pressure sensors are always
            // editable.
            get
            {
                if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && this.UUTSubType != null)
                {
                    if (this.UUTSubType.UUTTypeID == 10030030 || this.UUTSubType.UUTTypeID == 10030040
                                || this.UUTSubType.UUTTypeID == 10030020) return false;
                }
                else if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                {
                    return true;
                }
                else if (this.CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && this.UUTSubType != null)
                {
                    if (this.UUTSubType.UUTTypeID == 60004002)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// 变送器的电源
        /// </summary>
        [NotMapped]
        public PressureTransmitterSupplyType PressureTransimitterPowerSupplyType
        {
            // Stored as RTDComponentTypeID; a missing code gives null, which
            // EnabledChangePowerValue treats as not editable.
            get
            {
                if (!this.RTDComponentTypeID.HasValue || !this.RTDComponentTypeID.HasValue) return null;
                return PressureTransmitterSupplyType.Parse(this.RTDComponentTypeID.Value);
            }
            // Assigning also resets PowerSupplyUnit to "V" even when the value is null, then
            // refreshes the power supply bindings.
            set
            {
                if (value != null) this.RTDComponentTypeID = (byte)value.ID;
                this.PowerSupplyUnit = "V";
                RaisePropertyChanged("PressureTransimitterPowerSupplyType");
                RaisePropertyChanged(() => this.EnabledChangePowerValue);
                RaisePropertyChanged(() => this.ShowPowerSupply);
            }
        }

        [NotMapped]
        public bool ShowPowerSupply
        {
            // Hidden only for the two-wire type without a supply.
            get
            {
                return this.PressureTransimitterPowerSupplyType != PressureTransmitterSupplyType.TwoWithoutPowerSupply;
            }
        }

        /// <summary>
        /// 过程仪表变送器测量信号类型
        /// </summary>
        [NotMapped]
        public HART HARTProcessItem
        {
            // A missing code, or one that parses to UnKnown, reads as LOOP, so the binding never
            // gets an unknown item.
            get
            {
                if (this.TemperatureSensorTypeID == null || TemperatureSensorTypeID == null) return HART.LOOP;
                var temp = HART.Parse(TemperatureSensorTypeID.Value);
                if (temp == HART.UnKnown)
                {
                    temp = HART.LOOP;
                }
                return temp;
            }
            set
            {
                this.TemperatureSensorTypeID = value.ID;
                RaisePropertyChanged("HARTProcessItem");
            }
        }

        /// <summary>
        /// Three-state flag in RTDWireTypeID: null stays null, 1 means true, and any other byte
        /// means false.
        /// </summary>
        [NotMapped]
        public bool? IsIgnoreLowPressureGauge
        {
            get
            {
                if (this.RTDWireTypeID == null) return null;
                return this.RTDWireTypeID.Value == 1;
            }
            // Writes 1, 0 or null, which the RTD wire type wrappers read from the same byte.
            set
            {
                if (value == null) this.RTDWireTypeID = null;
                else this.RTDWireTypeID = (byte)(value.Value ? 1 : 0);
                RaisePropertyChanged<bool?>(() => this.IsIgnoreLowPressureGauge);
            }
        }


        [NotMapped]
        public string RangeString2
        {
            // Always formatted, so missing values give something like "(~)" instead of an empty
            // string.
            get
            {
                return string.Format("({0}~{1}){2}", this.InputSignalLRV2, this.InputSignalURV2, this.InputSignalUnit2);
            }
        }

        [NotMapped]
        public string ResolutionString2
        {
            // Second-range resolution, with the second unit added for pressure instruments: 0.1
            // and kPa give "0.1kPa".
            get
            {
                if (this.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    if (Resolution2 != null)
                    {
                        return string.Format("{0}{1}", Resolution2.Value, InputSignalUnit2);
                    }
                }
                return Resolution2.HasValue ? Resolution2.Value.ToString() : "";
            }
        }

        /// <summary>
        /// 安全阀（通常指高压继电器带安全阀）
        /// </summary>
        [NotMapped]
        public bool? SafeValve
        {
            // Uses ElectricContactTypeID: 1 means a valve is present, other values mean none, and
            // null stays unknown. No notification is raised.
            get
            {
                if (this.ElectricContactTypeID == null) return null;
                return this.ElectricContactTypeID.Value == 1;
            }
            set
            {
                if (value == null) this.ElectricContactTypeID = null;
                else this.ElectricContactTypeID = value.Value ? 1 : 0;
            }
        }

        /// <summary>
        /// 压力调节器扩展信息
        /// </summary>
        [NotMapped]
        public PressureRegulatorExtendInfo PressureRegulatorExtendInfo
        {
            // Loads regulator data from SensorIndicatorData on first read, or creates a default,
            // so IsValialRange always gets an object to inspect.
            get
            {
                if (this._PressureRegulatorExtendInfo == null)
                {
                    if (SensorIndicatorData != null)
                    {
                        this._PressureRegulatorExtendInfo = Util.SerializerFactory.
                             BinaryDeserialize(typeof(PressureRegulatorExtendInfo), SensorIndicatorData) as PressureRegulatorExtendInfo;
                    }
                    if (this._PressureRegulatorExtendInfo == null)
                    {
                        this._PressureRegulatorExtendInfo = new PressureRegulatorExtendInfo();
                    }
                }
                return this._PressureRegulatorExtendInfo;
            }
            // A replacement is serialized into SensorIndicatorData at once, which replaces any
            // other extension object stored there.
            set
            {
                this._PressureRegulatorExtendInfo = value;
                RaisePropertyChanged<PressureRegulatorExtendInfo>(() => this.PressureRegulatorExtendInfo);
                SetPressureRegulatorExtendInfo();
            }
        }
        /// <summary>
        /// Re-serializes the cached regulator data; call it after editing its gauges in place. A
        /// null cache clears the blob.
        /// </summary>
        public void SetPressureRegulatorExtendInfo()
        {
            if (this._PressureRegulatorExtendInfo != null)
            {
                using (var ms = Util.SerializerFactory.
                     BinarySerialize(this._PressureRegulatorExtendInfo))
                {
                    if (ms != null)
                    {
                        this.SensorIndicatorData = ms.GetBuffer();
                    }
                }
            }
            else
            {
                this.SensorIndicatorData = null;
            }
        }


        /// <summary>
        /// 带流量的压力调节器扩展信息
        /// </summary>
        [NotMapped]
        public PressureRegulatorWithFlowmeterExtendInfo PressureRegulatorWithFlowmeterExtendInfo
        {
            // Lazily loads the flowmeter regulator data with a default fallback, like the plain
            // regulator.
            get
            {
                if (this._PressureRegulatorWithFlowmeterExtendInfo == null)
                {
                    if (SensorIndicatorData != null)
                    {
                        this._PressureRegulatorWithFlowmeterExtendInfo = Cal2.Util.SerializerFactory.
                          BinaryDeserialize(typeof(PressureRegulatorWithFlowmeterExtendInfo), SensorIndicatorData) as PressureRegulatorWithFlowmeterExtendInfo;
                    }
                    if (this._PressureRegulatorWithFlowmeterExtendInfo == null)
                    {
                        this._PressureRegulatorWithFlowmeterExtendInfo = new PressureRegulatorWithFlowmeterExtendInfo();
                    }
                }
                return this._PressureRegulatorWithFlowmeterExtendInfo;
            }
            set
            {
                this._PressureRegulatorWithFlowmeterExtendInfo = value;
                RaisePropertyChanged<PressureRegulatorWithFlowmeterExtendInfo>(() => this.PressureRegulatorWithFlowmeterExtendInfo);
                SetPressureRegulatorWithFlowmeterExtendInfo();
            }
        }
        /// <summary>
        /// Writes the cached flowmeter regulator data back after in-place edits; a null cache
        /// clears SensorIndicatorData.
        /// </summary>
        public void SetPressureRegulatorWithFlowmeterExtendInfo()
        {
            if (this._PressureRegulatorWithFlowmeterExtendInfo != null)
            {
                using (var ms = Util.SerializerFactory.
                     BinarySerialize(this._PressureRegulatorWithFlowmeterExtendInfo))
                {
                    if (ms != null)
                    {
                        this.SensorIndicatorData = ms.GetBuffer();
                    }
                }
            }
            else
            {
                this.SensorIndicatorData = null;
            }
        }

        /// <summary>
        /// 防爆接点压力表类别
        /// </summary>
        [NotMapped]
        public ElectricContactPressureGaugeType ElectricContactType
        {
            // Missing code reads as DirectOperated; this wrapper and SafeValve share
            // ElectricContactTypeID.
            get
            {
                if (!this.ElectricContactTypeID.HasValue) return ElectricContactPressureGaugeType.DirectOperated;
                return ElectricContactPressureGaugeType.Parse(this.ElectricContactTypeID.Value);
            }
            set
            {
                this.ElectricContactTypeID = value.ID;
            }
        }

        /// <summary>
        /// 防爆接点压力表调点方式
        /// </summary>
        [NotMapped]
        public ElectricContactPressureGaugeAdjustType ElectricContactAdjustType
        {
            get
            {
                // Missing adjustment code reads as TwoAdjustment; the value is parsed from
                // ElectricContactAdjustTypeID.
                if (this.ElectricContactAdjustTypeID == null) return ElectricContactPressureGaugeAdjustType.TwoAdjustment;
                return ElectricContactPressureGaugeAdjustType.Parse(this.ElectricContactAdjustTypeID.Value);
            }
            set
            {
                this.ElectricContactAdjustTypeID = value.ID;
            }
        }

        /// <summary>
        ///电接点压力表、压力开关类别 切换整定值
        /// </summary>
        [NotMapped]
        public RegulateType SwitchSetPointRegulateType
        {
            get
            {
                // Missing code means the set point is not adjustable.
                if (this.CanAdjustSwitchSetPointID == null) return RegulateType.UnRegulate;
                return RegulateType.Parse(this.CanAdjustSwitchSetPointID.Value);
            }
            set
            {
                this.CanAdjustSwitchSetPointID = value.ID;
            }
        }

        /// <summary>
        /// 电接点压力表、压力开关类别 切换动作差
        /// </summary>
        [NotMapped]
        public RegulateType SwitchDeadbandRegulateType
        {
            get
            {
                // Missing code means the deadband is not adjustable.
                if (this.CanAdjustSwitchDeadbandID == null) return RegulateType.UnRegulate;
                return RegulateType.Parse(this.CanAdjustSwitchDeadbandID.Value);
            }
            set
            {
                this.CanAdjustSwitchDeadbandID = value.ID;
            }
        }

        /// <summary>
        /// 压力开关类别 开关动作类型
        /// </summary>
        [NotMapped]
        public PressureSwitchTripType SwitchTripType
        {
            get
            {
                // Missing code reads as a high trip.
                if (this.SwitchControlModeID == null) return PressureSwitchTripType.High;
                return PressureSwitchTripType.Parse(this.SwitchControlModeID.Value);
            }
            set
            {
                this.SwitchControlModeID = value.ID;
            }
        }

        /// <summary>
        /// 满量程输出类型（0，2.4mA-20mA，非线性）
        /// </summary>
        [NotMapped]
        public SensorLinearType SensorLinearTypeObject
        {
            get
            {
                // A stored code is parsed; otherwise the output reads as Linear.
                if (this.SensorLineTypeID.HasValue)
                {
                    return SensorLinearType.Parse(this.SensorLineTypeID.Value);
                }
                return SensorLinearType.Linear;
            }
            set
            {
                this.SensorLineTypeID = value.ID;
                RaisePropertyChanged("SensorLinearTypeObject");
            }
        }


        /// <summary>
        /// 传感零点工作点状态（0正常工作，1-传感器输出信号为零点，2-传感器输出信号为满量程）
        /// </summary>
        [NotMapped]
        public SensorWorkLine SensorWorkLineObject
        {
            get
            {
                // A stored code is parsed; otherwise the endpoint translation line is used.
                if (this.SensorWorkLineID.HasValue)
                {
                    return SensorWorkLine.Parse(this.SensorWorkLineID.Value);
                }
                return SensorWorkLine.EndpointTranslationLine;
            }
            set
            {
                this.SensorWorkLineID = value.ID;
                RaisePropertyChanged("SensorWorkLineObject");
            }
        }

        /// <summary>
        /// 变送器二次电源数值（TCDiameter）
        /// </summary>
        [NotMapped]
        public double? PowerSupplyValue
        {
            // Stored in TCDiameter, which CircuitCycle, FixedErrorValue and OutputSignalURV2 also
            // use.
            get
            {
                return this.TCDiameter;
            }
            set
            {
                this.TCDiameter = value;
                RaisePropertyChanged("PowerSupplyValue");
            }
        }

        /// <summary>
        /// 变送器二次电源数值单位（示值变化接点问题）
        /// </summary>
        [NotMapped]
        public string PowerSupplyUnit
        {
            // Stored in TMPLevelID, which TemperatureCalibrationLevel also writes with its level
            // ID.
            get
            {
                return this.TMPLevelID;
            }
            set
            {
                this.TMPLevelID = value;
            }
        }

        /// <summary>
        /// 可以更改默认电源数值
        /// </summary>
        [NotMapped]
        public bool EnabledChangePowerValue
        {
            get
            {
                // Editable only when a supply type is chosen and its ID is above 20.
                return this.PressureTransimitterPowerSupplyType != null && this.PressureTransimitterPowerSupplyType.ID > 20;
            }
        }

        /// <summary>
        /// 变送器二次电源数值单位（示值变化接点问题）
        /// </summary>
        [NotMapped]
        public string PowerSupplyValueStr
        {
            get
            {
                // Joins value and unit with no space: 24 and V give "24V"; a missing value leaves
                // just the unit.
                return string.Format("{0}{1}", this.PowerSupplyValue, this.PowerSupplyUnit);
            }
        }

        #region 参数
        /// <summary>
        /// 脉冲频率
        /// </summary>
        [NotMapped]
        public double? PulseFrequency
        {
            // Alias of InputSignalLRV for flow instruments; RangeString and the range checks see
            // the same number.
            get
            {
                return this.InputSignalLRV;
            }
            set
            {
                this.InputSignalLRV = value;
                RaisePropertyChanged("PulseFrequency");
            }
        }

        /// <summary>
        /// 交流脉冲振幅
        /// </summary>
        [NotMapped]
        public double? Amplitude
        {
            // Alias of InputSignalURV; assigning it changes the measuring range too.
            get
            {
                return this.InputSignalURV;
            }
            set
            {
                this.InputSignalURV = value;
                RaisePropertyChanged("Amplitude");
            }
        }

        /// <summary>
        /// 电脉冲K系数
        /// </summary>
        [NotMapped]
        public double? KParam
        {
            // Alias of OutputSignalLRV; the loop indicator output views read the same column.
            get
            {
                return this.OutputSignalLRV;
            }
            set
            {
                this.OutputSignalLRV = value;
                RaisePropertyChanged("KParam");
            }
        }

        /// <summary>
        /// 节流装置流量积算仪仪表累计总量
        /// </summary>
        [NotMapped]
        public double? TotalFlow
        {
            // Alias of OutputSignalURV for totalizers.
            get
            {
                return this.OutputSignalURV;
            }
            set
            {
                this.OutputSignalURV = value;
                RaisePropertyChanged("TotalFlow");
            }
        }

        /// <summary>
        /// 流量累计器的输入输出类型
        /// </summary>
        [NotMapped]
        public ItemClass FlowVT_InputItem
        {
            get
            {
                // Finds the item whose ID equals InputSignalTypeID and gives null when none
                // matches. With no ID the list's first item is used, and First throws if the list
                // is empty.
                if (this.InputSignalTypeID.HasValue) return ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.FirstOrDefault(t => t.ID == this.InputSignalTypeID.Value);
                else return ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.First();
            }
            set
            {
                // Null is ignored; a match stores its ID as the input signal code.
                if (value != null)
                {
                    this.InputSignalTypeID = value.ID;
                    RaisePropertyChanged("FlowVT_InputItem");
                }
            }
        }

        /// <summary>
        /// 数字猎人管理RTD类型或脉冲信号输入类型
        /// </summary>
        [NotMapped]
        public ElectricSignalUnit Pro_InputEleSignalObject
        {
            get
            {
                // Parses InputSignalTypeID as an electric signal unit; with no code it reads as
                // mA.
                if (this.InputSignalTypeID.HasValue)
                {
                    return ElectricSignalUnit.Parse(this.InputSignalTypeID.Value);
                }
                else
                {
                    return ElectricSignalUnit.mA;
                }
            }
            // Stores the unit ID and also the unit name through InputSignalUnitString, so the
            // range text shows the new unit.
            set
            {
                if (value != null)
                    this.InputSignalTypeID = value.UnitID;
                this.InputSignalUnitString = value.Name;
                RaisePropertyChanged("Pro_InputEleSignalObject");
            }
        }

        /// <summary>
        /// 脉冲模块输出信号类型
        /// </summary>
        [NotMapped]
        public ElectricSignalUnit Pro_OutputEleSignalObject
        {
            get
            {
                // Parses OutputSignalTypeID as an electric unit; with no code it reads as mA.
                if (this.OutputSignalTypeID.HasValue)
                {
                    return ElectricSignalUnit.Parse(this.OutputSignalTypeID.Value);
                }
                else
                {
                    return ElectricSignalUnit.mA;
                }
            }
            // Stores the unit ID and writes the unit name through OutputSignalUnitString.
            set
            {
                if (value != null)
                {
                    this.OutputSignalTypeID = value.UnitID;
                }
                this.OutputSignalUnitString = value.Name;
                RaisePropertyChanged("Pro_OutputEleSignalObject");
            }
        }

        /// <summary>
        ///质量流量计模块输入信号类型
        /// </summary>
        [NotMapped]
        public Selbera.Domain.Unit InputFlowSignalObject
        {
            get
            {
                // Searches the flow output signal list for the entry whose integer value equals
                // InputSignalTypeID.
                Selbera.Domain.Unit unit = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList().Find(t => this.InputSignalTypeID.HasValue && t.Value == ((int)(this.InputSignalTypeID.Value)));
                // Uses the match only when an ID is stored, the entry is not unknown and it has
                // names; otherwise it falls back to L/min.
                if (this.InputSignalTypeID.HasValue && unit != Selbera.Domain.Unit.unknown && unit.Names != null)
                {
                    return unit;
                }
                else return Selbera.Domain.Mechanics.VolFlowUnitCollection.Units["L/min"];
            }
            set
            {
                // Units without names are ignored. Otherwise the value becomes the signal code and
                // the first name becomes the unit text.
                if (value.Names != null && value.Names.Count > 0)
                {
                    this.InputSignalTypeID = value.Value;
                    this.InputSignalUnitString = value.Names[0];
                    RaisePropertyChanged("InputFlowSignalObject");
                }
            }
        }

        /// <summary>
        /// 质量流量计模块输出信号类型
        /// </summary>
        [NotMapped]
        public Selbera.Domain.Unit OutputFlowSignalObject
        {
            get
            {
                // Indexes the volume flow unit table by the stored code, cast to int; with no code
                // it reads as L/min.
                if (this.OutputSignalTypeID.HasValue)
                {
                    return Selbera.Domain.Mechanics.VolFlowUnitCollection.Units[(Int32)this.OutputSignalTypeID.Value];
                }
                else
                {
                    return Selbera.Domain.Mechanics.VolFlowUnitCollection.Units["L/min"];
                }
            }
            set
            {
                // Same name requirement as the input: a unit with at least one name stores its
                // value and first name.
                if (value.Names != null && value.Names.Count > 0)
                {
                    this.OutputSignalTypeID = value.Value;
                    this.OutputSignalUnitString = value.Names[0];
                    RaisePropertyChanged("OutputFlowSignalObject");
                }
            }
        }
        #endregion

        #region  过程仪表
        Selbera.Domain.Unit _Pro_InputSignalUnit;
        /// <summary>
        /// 过程仪表专用
        /// </summary>
        [NotMapped]
        public Selbera.Domain.Unit Pro_InputSignalUnit
        {
            get
            {
                // Parses InputSignalUnit, defaulting to ℃ when empty. Unlike
                // TemperatureUnitObject, the default is not written back.
                if (string.IsNullOrEmpty(this.InputSignalUnit)) return Selbera.Domain.Unit.Parse("℃");
                else return Selbera.Domain.Unit.Parse(this.InputSignalUnit);
            }
            // Stores the unit's Display text and notifies TemperatureUnitObject, which reads the
            // same column.
            set
            {
                this.InputSignalUnit = value.Display;
                SetPropertyValue<Selbera.Domain.Unit>(ref this._Pro_InputSignalUnit, value, () => this.Pro_InputSignalUnit);
                RaisePropertyChanged<Selbera.Domain.Unit>(() => this.TemperatureUnitObject);
            }
        }

        ElectricSignalUnit _Pro_OutputSignalUnit;
        /// <summary>
        /// 过程仪表专用
        /// </summary>
        [NotMapped]
        public ElectricSignalUnit Pro_OutputSignalUnit
        {
            get
            {
                // Empty output unit gives null; otherwise the name is looked up among electric
                // signal units.
                if (string.IsNullOrEmpty(this.OutputSignalUnit)) return null;
                return ElectricSignalUnit.GetUnit(this.OutputSignalUnit);
            }
            // Stores the unit's Name into OutputSignalUnit before notifying.
            set
            {
                this.OutputSignalUnit = value.Name;
                SetPropertyValue<ElectricSignalUnit>(ref this._Pro_OutputSignalUnit, value, () => this.Pro_OutputSignalUnit);
            }
        }

        /// <summary>
        /// 接线方式
        /// </summary>
        [NotMapped]
        public RTDWireType Pro_TransmitterWireType
        {
            get
            {
                // A missing code reads as two-wire here, while RTDWireType reads the same empty
                // column as four-wire.
                if (!RTDWireTypeID.HasValue)
                {
                    return RTDWireType.Wire2;
                }
                else return RTDWireType.Parse(this.RTDWireTypeID.Value);
            }
            set
            {
                RTDWireTypeID = value.ID;
                RaisePropertyChanged<RTDWireType>(() => this.Pro_TransmitterWireType);
            }
        }
        /// <summary>
        /// 基本错误校验类型列表
        /// </summary>
        [NotMapped]
        public List<Pro_BaseErrorCalType> BaseErrorCalTypeList
        {
            get
            {
                // Shared static list of base error calculation types from Pro_BaseErrorCalType.
                return Pro_BaseErrorCalType.CalTypeList;
            }
        }
        /// <summary>
        /// 当前的基本错误校准类型
        /// </summary>
        [NotMapped]
        public Pro_BaseErrorCalType SelectedBaseErrorCalType
        {
            get
            {
                // Reads RTDWireTypeID, not ToleranceType like BaseErrorCalType does. Missing gives
                // CalWithAccurate; an unknown code gives null.
                if (!RTDWireTypeID.HasValue)
                {
                    return Pro_BaseErrorCalType.CalWithAccurate;
                }
                else return Pro_BaseErrorCalType.CalTypeList.FirstOrDefault(t => t.ID == this.RTDWireTypeID.Value);
            }
            set
            {
                // The ID is cast to byte, overwriting the wire type code stored in the same
                // column.
                this.RTDWireTypeID = (byte)value.ID;
                RaisePropertyChanged<Pro_BaseErrorCalType>(() => this.SelectedBaseErrorCalType);
            }
        }

        [NotMapped]
        public ProcessControlModeType ControlModeType
        {
            get
            {
                // Missing code reads as numeric control; ElectricContactAdjustTypeID is shared
                // with three other wrappers.
                if (this.ElectricContactAdjustTypeID == null) return ProcessControlModeType.NumericType;
                return ProcessControlModeType.Parse(this.ElectricContactAdjustTypeID.Value);
            }
            set
            {
                this.ElectricContactAdjustTypeID = value.ID;
            }
        }

        /// <summary>
        /// 输入模拟方式
        /// </summary>
        [NotMapped]
        public SimulationType SimulationType
        {
            get
            {
                // Missing code reads as full-range simulation.
                if (this.ElectricContactAdjustTypeID == null) return SimulationType.FullRange;
                return SimulationType.Parse(this.ElectricContactAdjustTypeID.Value);
            }
            set
            {
                this.ElectricContactAdjustTypeID = value.ID;
            }
        }

        [NotMapped]
        public double NegativeDeviationValue
        {
            get
            {
                // Alias of InputSignalLRV2 that reports NaN instead of null.
                if (this.InputSignalLRV2 == null) return double.NaN;
                return this.InputSignalLRV2.Value;
            }
            // Stores NaN as a value, so a NaN written here reads back as NaN, not as null.
            set
            {
                this.InputSignalLRV2 = value;
            }
        }

        [NotMapped]
        public double PositiveDeviationValue
        {
            get
            {
                // Alias of InputSignalURV2, NaN when unset.
                if (this.InputSignalURV2 == null) return double.NaN;
                return this.InputSignalURV2.Value;
            }
            set
            {
                this.InputSignalURV2 = value;
            }
        }

        [NotMapped]
        public string RepeatabilityDescription
        {
            get
            {
                // Alias of WorkMedium for process instruments.
                return this.WorkMedium;
            }
            set
            {
                this.WorkMedium = value;
            }
        }

        /// <summary>
        /// Backing field for the input sensor type; the getter does not read it and resolves
        /// TemperatureSensorTypeID instead.
        /// </summary>
        UUTType _Por_InputSignalTypeObject;
        [NotMapped]
        public UUTType Pro_InputSignalTypeObject
        {
            get
            {
                // Resolves TemperatureSensorTypeID through the temperature sub type lookup; with
                // no ID it gives null.
                if (this.TemperatureSensorTypeID == null) return null;
                return UUTTypeHelper.GetTemperatureSubUUTType((Int32)this.TemperatureSensorTypeID);
            }
            set
            {
                // Compares old and new before overwriting. The flag is true exactly when the
                // thermocouple kind changes: TC to RTD or RTD to TC is true, TC to TC is false.
                if (value != null && this.Pro_InputSignalTypeObject != null)
                    this.IsSensorTypeChanged = (!SubUUTTypeConstant.IsTc(value.UUTTypeID) == this.IsPro_TC);

                // Null stores 0 rather than null, so the ID no longer reads as missing.
                if (value != null)
                    this.TemperatureSensorTypeID = value.UUTTypeID;
                else
                    this.TemperatureSensorTypeID = 0;

                SetPropertyValue<UUTType>(ref this._Por_InputSignalTypeObject, value, () => this.Pro_InputSignalTypeObject);
                // Notifies IsPro_TC, because it depends on the sensor type just changed.
                RaisePropertyChanged<Boolean>(() => this.IsPro_TC);
            }
        }

        public bool Pro_IsValialInputRange()
        {
            // Only checks that both bounds exist; NaN or a reversed range still passes.
            if (!this.InputSignalLRV.HasValue || !this.InputSignalURV.HasValue)
            {
                return false;
            }
            return true;
        }

        public bool Pro_IsValialOutPutRange()
        {
            // Only checks that both output bounds exist.
            if (!this.OutputSignalLRV.HasValue || !this.OutputSignalURV.HasValue)
            {
                return false;
            }
            return true;
        }

        [NotMapped]
        public bool IsPro_TC
        {
            get
            {
                // Requires a sensor type that resolves, since its UUTTypeID is read from the
                // lookup result.
                return SubUUTTypeConstant.IsTc(this.Pro_InputSignalTypeObject.UUTTypeID);
            }
        }

        [NotMapped]
        public bool? IsSensorTypeChanged
        {
            // Set by Pro_InputSignalTypeObject when the thermocouple kind changes; it stays null
            // until a replacement happens.
            get;
            set;
        }
        #endregion

        #region 过程仪表
        /// <summary>
        /// 循环数
        /// </summary>
        [NotMapped]
        public double? CircuitCycle
        {
            get
            {
                // Alias of TCDiameter.
                return this.TCDiameter == null ? null : new double?(this.TCDiameter.Value);
            }
            set
            {
                // Expects a non-null value, since value.Value is read.
                this.TCDiameter = new double?(value.Value);
                RaisePropertyChanged<double?>(() => this.CircuitCycle);
            }
        }

        [NotMapped]
        public ElectricSignalProcessingType ElectricSignalProcessingType
        {
            get
            {
                // ImmersionModeID also backs ImmersionModeObject; here a missing code reads as
                // Linear.
                if (this.ImmersionModeID == null) return ElectricSignalProcessingType.Linear;
                return ElectricSignalProcessingType.Parse(ImmersionModeID.Value);
            }
            set
            {
                this.ImmersionModeID = (byte)(value.ID);
                RaisePropertyChanged<ElectricSignalProcessingType>(() => this.ElectricSignalProcessingType);
            }
        }

        /// <summary>
        /// 记录数据类型
        /// </summary>
        [NotMapped]
        public ProcessRecordDataType RecordDataType
        {
            get
            {
                // Missing code reads as numeric recording.
                if (this.ElectricContactAdjustTypeID == null) return ProcessRecordDataType.NumericRecord;
                return ProcessRecordDataType.Parse(this.ElectricContactAdjustTypeID.Value);
            }
            set
            {
                this.ElectricContactAdjustTypeID = value.ID;
            }
        }

        /// <summary>
        /// 数字温度指示调节仪、数字显示仪表标尺类型
        /// </summary>
        [NotMapped]
        public ProcessScaleType ScaleType
        {
            get
            {
                // Missing code reads as a linear scale; this view shares CanAdjustSwitchSetPointID
                // with LRType and the switch set point.
                if (this.CanAdjustSwitchSetPointID == null) return ProcessScaleType.LinearScale;
                return ProcessScaleType.Parse(this.CanAdjustSwitchSetPointID.Value);
            }
            set
            {
                this.CanAdjustSwitchSetPointID = value.ID;
            }
        }

        /// <summary>
        /// 通路模块输出信号下限
        /// </summary>
        [NotMapped]
        public double? LoopIndicatorOutputSignalLRV
        {
            // Reading can write: an empty output LRV is filled from the input LRV into the stored
            // column without a notification. An input range of 0..100 with no output gives an
            // output LRV of 0.
            get
            {
                if (! this.OutputSignalLRV.HasValue)
                {
                    this._OutputSignalLRV = this.InputSignalLRV;
                }
                return this._OutputSignalLRV;
            }
            set
            {
                SetPropertyValue<double?>(ref this._OutputSignalLRV, value, () => this.LoopIndicatorOutputSignalLRV);
            }
        }

        /// <summary>
        /// 通路模块输出信号上限
        /// </summary>
        [NotMapped]
        public double? LoopIndicatorOutputSignalURV
        {
            // An empty output URV is filled from the input URV when read, and then stays stored.
            get
            {
                if (!this.OutputSignalURV.HasValue)
                {
                    this._OutputSignalURV = this.InputSignalURV;
                }
                return this._OutputSignalURV;
            }
            set
            {
                SetPropertyValue<double?>(ref this._OutputSignalURV, value, () => this.LoopIndicatorOutputSignalURV);
            }
        }

        /// <summary>
        /// 通路模块输出信号类型
        /// </summary>
        [NotMapped]
        public SignalType LoopIndicatorOutputSignalType
        {
            // Missing code reads as ElectricSignal. A code that parses to Unknow is inferred from
            // the output unit, which may itself fill the unit on first read.
            get
            {
                if (!this.OutputSignalTypeID.HasValue) return SignalType.ElectricSignal;
                var temp = SignalType.Parse(this.OutputSignalTypeID.Value);
                if (temp == SignalType.Unknow)
                {
                    return SignalType.GetSignalTypeByUnit(this.LoopIndicatorOutputSignalUnit);
                }
                return temp;
            }
            set
            {
                if (value != null)
                    this.OutputSignalTypeID = value.ID;
                // Notifies the unit list too, because its contents depend on this type.
                RaisePropertyChanged<SignalType>(() => this.LoopIndicatorOutputSignalType);

                RaisePropertyChanged<ObservableCollection<Selbera.Domain.Unit>>(() => this.LoopIndicatorOutputSignalUnits);
            }
        }

        /// <summary>
        /// 通路模块输出信号类型
        /// </summary>
        [NotMapped]
        public ObservableCollection<Selbera.Domain.Unit> LoopIndicatorOutputSignalUnits
        {
            // Builds a new collection on each read: system temperature units, system pressure
            // units, or the fixed electric list.
            get
            {
                if (this.LoopIndicatorOutputSignalType == SignalType.Temperature)
                {
                    return new ObservableCollection<Selbera.Domain.Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.SystemUnitsArray);
                }
                else if (this.LoopIndicatorOutputSignalType == SignalType.Pressure)
                {
                    return new ObservableCollection<Selbera.Domain.Unit>(Selbera.Domain.Mechanics.PressureUnitCollection.Units.SystemUnitsArray);
                }
                else
                {
                    // The electric fallback lists nine units: three current, three resistance and
                    // three voltage.
                    ObservableCollection<Selbera.Domain.Unit> units = new ObservableCollection<Selbera.Domain.Unit>();
                    units.Add(Selbera.Domain.Electricity.CurrentUnit.mA);
                    units.Add(Selbera.Domain.Electricity.CurrentUnit.uA);
                    units.Add(Selbera.Domain.Electricity.CurrentUnit.A);
                    units.Add(Selbera.Domain.Electricity.ResistanceUnit.Ohm);
                    units.Add(Selbera.Domain.Electricity.ResistanceUnit.kOhm);
                    units.Add(Selbera.Domain.Electricity.ResistanceUnit.GOhm);
                    units.Add(Selbera.Domain.Electricity.VoltageUnit.V);
                    units.Add(Selbera.Domain.Electricity.VoltageUnit.mV);
                    units.Add(Selbera.Domain.Electricity.VoltageUnit.uV);
                    return units;
                }
            }
        }

        /// <summary>
        /// 通路模块输出信号单位
        /// </summary>
        [NotMapped]
        public Selbera.Domain.Unit LoopIndicatorOutputSignalUnit
        {
            // An empty output unit is filled from the input electric signal (mA when no input
            // code) and stored before parsing.
            get
            {
                if (string.IsNullOrEmpty(this.OutputSignalUnit))
                {
                    this.OutputSignalUnit = this.Pro_InputEleSignalObject.DisplayName;
                }
                return Selbera.Domain.Unit.Parse(this.OutputSignalUnit);
            }
            // Stores the unit's Symbol, whereas most other unit setters here store Display.
            set
            {
                this.OutputSignalUnit = value.Symbol;
                RaisePropertyChanged<Selbera.Domain.Unit>(() => this.LoopIndicatorOutputSignalUnit);
            }
        }

        /// <summary>
        /// 数字温度指示调节仪、数字显示仪表测量范围是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsValialRange_Process()
        {
            // Needs numeric bounds and a unit display text; an empty InputSignalUnit still passes,
            // because Pro_InputSignalUnit then defaults to ℃.
            if (!this.InputSignalLRV.HasValue || double.IsNaN(this.InputSignalLRV.Value) ||
                !this.InputSignalURV.HasValue || double.IsNaN(this.InputSignalURV.Value) || string.IsNullOrEmpty(this.Pro_InputSignalUnit.Display))
                return false;
            return true;
        }

        /// <summary>
        /// RTD类型
        /// </summary>
        [NotMapped]
        public RTDSignalType InputRTDSignalObject
        {
            // Missing code reads as Pt100_385. The TC and RTD/TC views below parse the same
            // InputSignalTypeID.
            get
            {
                if (this.InputSignalTypeID.HasValue)
                {
                    return RTDSignalType.Parse(this.InputSignalTypeID.Value);
                }
                else
                {
                    return RTDSignalType.Pt100_385;
                }
            }
            set
            {
                this.InputSignalTypeID = value.ID;
                RaisePropertyChanged("InputRTDSignalObject");
            }
        }

        /// <summary>
        /// 热电偶类型
        /// </summary>
        [NotMapped]
        public TCSignalType InputTCSignalObject
        {
            // Missing code reads as type S.
            get
            {
                if (this.InputSignalTypeID.HasValue)
                {
                    return TCSignalType.Parse(this.InputSignalTypeID.Value);
                }
                else
                {
                    return TCSignalType.S;
                }
            }
            set
            {
                this.InputSignalTypeID = value.ID;
                RaisePropertyChanged("InputTCSignalObject");
            }
        }

        /// <summary>
        /// RTD/TC类型
        /// </summary>
        [NotMapped]
        public TC_RTD_SignalType InputTC_RTD_SignalObject
        {
            // Missing code reads as Pt100_385 for the combined RTD/TC list.
            get
            {
                if (this.InputSignalTypeID.HasValue)
                {
                    return TC_RTD_SignalType.Parse(this.InputSignalTypeID.Value);
                }
                else
                {
                    return TC_RTD_SignalType.Pt100_385;
                }
            }
            set
            {
                this.InputSignalTypeID = value.ID;
                RaisePropertyChanged("InputTC_RTD_SignalObject");
            }
        }

        /// <summary>
        /// 基本错误校验类型
        /// </summary>
        [NotMapped]
        public Pro_BaseErrorCalType BaseErrorCalType
        {
            // Reads ToleranceType; a stored code not in the list gives null, and a missing one
            // gives CalWithAccurate.
            get
            {
                if (this.ToleranceType.HasValue)
                {
                    return Pro_BaseErrorCalType.CalTypeList.FirstOrDefault(t => t.ID == this.ToleranceType.Value);
                }
                else
                {
                    return Pro_BaseErrorCalType.CalWithAccurate;
                }
            }
            // Null is ignored; the ID is cast to byte and becomes the tolerance type code.
            set
            {
                if (value != null)
                {
                    this.ToleranceType = (byte)(value.ID);
                    RaisePropertyChanged("BaseErrorCalType");
                }
            }
        }

        /// <summary>
        /// 测量元件固定误差值
        /// </summary>
        [NotMapped]
        public double FixedErrorValue
        {
            // Alias of TCDiameter that reports NaN when unset.
            get
            {
                if (this.TCDiameter.HasValue)
                {
                    return (double)this.TCDiameter.Value;
                }
                else
                {
                    return double.NaN;
                }
            }
            set
            {
                this.TCDiameter = value;
                RaisePropertyChanged("FixedErrorValue");
            }
        }
        #endregion

        #endregion
        #region 温度

        /// <summary>
        /// 温度测量范围
        /// </summary>
        [NotMapped]
        public Cal2.MetrologyBase.Temperatures.TemperatureRange TemperatureMeasureRange
        {
            // Empty without both bounds. Reading TemperatureUnitObject here may store ℃ into
            // InputSignalUnit.
            get
            {
                if (!this.InputSignalLRV.HasValue || !this.InputSignalURV.HasValue) return Cal2.MetrologyBase.Temperatures.TemperatureRange.Empty;
                return new Cal2.MetrologyBase.Temperatures.TemperatureRange(this.InputSignalLRV.Value, this.InputSignalURV.Value, TemperatureUnitObject);
            }
        }

        /// <summary>
        /// 温度单位
        /// </summary>
        [NotMapped]
        public Selbera.Domain.Unit TemperatureUnitObject
        {
            // Reading can write: an empty InputSignalUnit is set to the Celsius display text
            // before parsing.
            get
            {
                if (string.IsNullOrEmpty(this.InputSignalUnit))
                {
                    this.InputSignalUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
                }
                return Selbera.Domain.Thermology.TemperatureUnit.Parse(this.InputSignalUnit);
            }
            set
            {
                this.InputSignalUnit = value.Display;
                // Also notifies RangeString, which shows InputSignalUnit.
                RaisePropertyChanged("TemperatureUnitObject"); 
                RaisePropertyChanged(() => this.RangeString);
            }
        }

        /// <summary>
        /// 温度精度类型
        /// </summary>
        [NotMapped]
        public TemperatureAccuracyType SelectedTemperatureAccuracyType
        {
            get
            {
                // Missing code reads as Unknow; the same ToleranceType byte is parsed with the
                // temperature table.
                if (this.ToleranceType == null) return TemperatureAccuracyType.Unknow;
                return TemperatureAccuracyType.Parse(this.ToleranceType.Value);
            }
            set
            {
                this.ToleranceType = value.ID;
                RaisePropertyChanged<TemperatureAccuracyType>(() => this.SelectedTemperatureAccuracyType);
            }
        }

        /// <summary>
        /// 温度精度类型
        /// </summary>
        [NotMapped]
        public TemperatureAccuracyType SelectedTemperatureAccuracyType2
        {
            get
            {
                // Second temperature tolerance type, Unknow when unset.
                if (this.ToleranceType2 == null) return TemperatureAccuracyType.Unknow;
                return TemperatureAccuracyType.Parse(this.ToleranceType2.Value);
            }
            set
            {
                this.ToleranceType2 = value.ID;
                RaisePropertyChanged<TemperatureAccuracyType>(() => this.SelectedTemperatureAccuracyType2);
            }
        }

        /// <summary>
        /// 精度等级
        /// </summary>
        [NotMapped]
        public TemperatureUUTCalibrationLevel TemperatureCalibrationLevel
        {
            // Returns only the cached field; it is not rebuilt from TMPLevelID, so it stays null
            // until a level is assigned.
            get
            {
                return this._TemperatureCalibrationLevel;
            }
            set
            {
                if (SetPropertyValue<TemperatureUUTCalibrationLevel>(ref this._TemperatureCalibrationLevel, value, "TemperatureCalibrationLevel"))
                {
                    // On the first real change, a missing second resolution sets Resolution2 to 3
                    // and Resolution to 2, overwriting any value already in Resolution.
                    if (!this.UUTResolution2.HasValue)
                    {
                        UUTResolution2 = 3;
                        UUTResolution = 2;
                    }
                    if (value == null)
                    {
                        // Clearing the level clears TMPLevelID and sets the level name to an empty
                        // string.
                        this.TMPLevelID = null;
                        this.ToleranceLevelString = "";
                    }
                    else
                    {
                        // Stores the level's ID and name. ToleranceString code 10 shows the name,
                        // and PowerSupplyUnit reads the same ID column.
                        this.TMPLevelID = value.LevelID;
                        this.ToleranceLevelString = value.LevelName;
                    }
                }
            }
        }

        TemperatureUUTCalibrationLevel _TemperatureCalibrationLevel = null;

        /// <summary>
        /// 自定义实体
        /// </summary>
        [NotMapped]
        public CustomTemperatureTolerance CustomTemperatureTolerance
        {
            // Created once from ToleranceCustomData through CreateInstance and cached; later byte
            // changes are not reloaded.
            get
            {
                if (this._CustomTemperatureTolerance == null)
                {
                    this._CustomTemperatureTolerance = CustomTemperatureTolerance.CreateInstance(this.ToleranceCustomData);
                }
                return this._CustomTemperatureTolerance;
            }
            set
            {
                // Only a real change rewrites the bytes: null clears ToleranceCustomData,
                // otherwise WriteToBuffer output is stored.
                if (SetPropertyValue<CustomTemperatureTolerance>(ref this._CustomTemperatureTolerance, value, () => this.CustomTemperatureTolerance))
                {
                    if (value == null)
                    {
                        this.ToleranceCustomData = null;
                    }
                    else
                    {
                        this.ToleranceCustomData = value.WriteToBuffer();
                    }
                }
            }
        }
        CustomTemperatureTolerance _CustomTemperatureTolerance = null;

        /// <summary>
        /// 自定义实体
        /// </summary>
        [NotMapped]
        public CustomTemperatureTolerance CustomTemperatureTolerance2
        {
            // Cached instance from ToleranceCustomData2, built on first read.
            get
            {
                if (this._CustomTemperatureTolerance2 == null)
                {
                    this._CustomTemperatureTolerance2 = CustomTemperatureTolerance.CreateInstance(this.ToleranceCustomData2);
                }
                if (this._CustomTemperatureTolerance2 != null && _CustomTemperatureTolerance2.Tolerances != null && 
                    this._CustomTemperatureTolerance2.Tolerances.Count > 0)
                {
                    // On every read, "*10E-" and "*10e-" in both formulas become "*1E-" and
                    // "*1e-", so "x*10E-3" reads as "x*1E-3". All is used only to visit each item,
                    // and the edit reaches ToleranceCustomData2 only when the object is assigned
                    // back.
                    _CustomTemperatureTolerance2.Tolerances.All(t =>
                        {
                            t.UpToleranceFormula = t.UpToleranceFormula.Replace("*10E-", "*1E-").Replace("*10e-", "*1e-");
                            t.DownToleranceFormula = t.DownToleranceFormula.Replace("*10E-", "*1E-").Replace("*10e-", "*1e-");
                            return true;
                        });
                }

                return this._CustomTemperatureTolerance2;
            }
            set
            {
                // Serializes the second custom tolerance on change; null clears
                // ToleranceCustomData2.
                if (SetPropertyValue<CustomTemperatureTolerance>(ref this._CustomTemperatureTolerance2, value, () => this.CustomTemperatureTolerance2))
                {
                    if (value == null)
                    {
                        this.ToleranceCustomData2 = null;
                    }
                    else
                    {
                        this.ToleranceCustomData2 = value.WriteToBuffer();
                    }
                }
            }
        }
        CustomTemperatureTolerance _CustomTemperatureTolerance2 = null;

        public bool IsTC
        {
            get
            {
                // True only for the noble metal, base metal and noble metal standard thermocouple
                // type codes.
                if (UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC || UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC || UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS) return true;
                else return false;
            }
        }

        /// <summary>
        /// 是否SPRT
        /// </summary>
        public bool IsSPRT
        {
            get
            {
                // True only for the SPRT type code.
                return UUTTypeID == UUTTypeConstant.T_SPRT;
            }
        }

        /// <summary>
        /// Backing field for the list of calibration levels offered for temperature instruments.
        /// </summary>
        ObservableCollection<TemperatureUUTCalibrationLevel> _CalLevelList = null;

        /// <summary>
        /// 温度精度等级集合
        /// </summary>
        [NotMapped]
        public ObservableCollection<TemperatureUUTCalibrationLevel> CalLevelList
        {
            get { return this._CalLevelList; }
            set { SetPropertyValue<ObservableCollection<TemperatureUUTCalibrationLevel>>(ref this._CalLevelList, value, "CalLevelList"); }
        }


        /// <summary>
        /// 热敏电阻温度计类型参数
        /// </summary>
        [NotMapped]
        public ThermistorThermometerIndicator ThermistorThermometerTechnicalIndicator
        {
            get
            {
                // Loads thermistor parameters from SensorIndicatorData once, or creates the
                // defaults below when the blob is empty or holds another type.
                if (this._ThermistorThermometerTechnicalIndicator == null)
                {
                    if (this.SensorIndicatorData != null) this._ThermistorThermometerTechnicalIndicator = Cal2.Util.SerializerFactory.
                             BinaryDeserialize(typeof(ThermistorThermometerIndicator), SensorIndicatorData) as ThermistorThermometerIndicator;
                    if (this._ThermistorThermometerTechnicalIndicator == null)
                        this._ThermistorThermometerTechnicalIndicator = new ThermistorThermometerIndicator()
                        {
                            Tn = 25,
                            Rtn = 5,
                            Bp = 3270,
                        };
                }
                return this._ThermistorThermometerTechnicalIndicator;
            }
            // Notifies and then serializes the new parameters into SensorIndicatorData; null
            // clears the blob.
            set
            {
                this._ThermistorThermometerTechnicalIndicator = value;
                RaisePropertyChanged<ThermistorThermometerIndicator>(() => this.ThermistorThermometerTechnicalIndicator);

                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.SensorIndicatorData = ms.GetBuffer();
                        }
                    }

                }
                else
                {
                    this.SensorIndicatorData = null;
                }
            }
        }


        /// <summary>
        /// 贱金属温度表类型
        /// </summary>
        [NotMapped]
        public CheapMetalTCType CheapMetalTCType
        {
            get
            {
                // Missing code reads as BaseMetal; RTDComponentTypeID is shared with the HR and
                // component type views.
                if (this.RTDComponentTypeID == null) return CheapMetalTCType.BaseMetal;
                return CheapMetalTCType.Parse(this.RTDComponentTypeID.Value);
            }
            set
            {
                this.RTDComponentTypeID = value.ID;
                RaisePropertyChanged<CheapMetalTCType>(() => this.CheapMetalTCType);
            }
        }

        /// <summary>
        /// 浸没模式
        /// </summary>
        [NotMapped]
        public ThermometerImmersionMode ImmersionModeObject
        {
            get
            {
                // Missing code reads as full immersion.
                if (this.ImmersionModeID == null) return ThermometerImmersionMode.FullThermometer;
                return ThermometerImmersionMode.Parse(this.ImmersionModeID.Value);
            }
            set
            {
                this.ImmersionModeID = value.ID;
                RaisePropertyChanged("ImmersionModeObject");
            }
        }

        /// <summary>
        /// 玻璃液体温度计 水银 侧压力模块输入
        /// 玻璃液体温度计 有机液体 中心温度模块输入 
        /// </summary>
        [NotMapped]
        public GlassLiquidThermometerCalibrationLevel GlassLiquidThermometerLevel
        {
            get
            {
                // Parses SensorType when set; otherwise the level reads as General.
                if (this.SensorType.HasValue)
                    return GlassLiquidThermometerCalibrationLevel.Parse(this.SensorType.Value);
                else return GlassLiquidThermometerCalibrationLevel.General;
            }
            set
            {
                // After storing the level, an existing resolution is kept; a missing one takes the
                // level's first supported resolution.
                this.SensorType = value.ID;
                RaisePropertyChanged("GlassLiquidThermometerLevel");
                var resolution = this.UUTResolution;
                UUTResolution = resolution == null ? value.SupportResolutionList.FirstOrDefault() : resolution;
            }
        }


        /// <summary>
        /// 电阻分类
        /// </summary>
        [NotMapped]
        public SPRT_LR_Type LRType
        {
            get
            {
                // Missing code reads as the 0.25 ohm LR type; otherwise the int is converted to
                // the enum unchecked.
                if (this.CanAdjustSwitchSetPointID == null) return SPRT_LR_Type.Lr0_25_Ohms;
                return (SPRT_LR_Type)Enum.ToObject(typeof(SPRT_LR_Type), this.CanAdjustSwitchSetPointID);
            }
            set
            {
                this.CanAdjustSwitchSetPointID = (int)value;
                RaisePropertyChanged("LRType");
            }
        }

        /// <summary>
        /// 工作基准
        /// </summary>
        [NotMapped]
        public SPRT_HR_Type HRType
        {
            get
            {
                // Missing code reads as the 25.25 ohm HR type; the stored byte is converted to the
                // enum.
                if (this.RTDComponentTypeID == null) return SPRT_HR_Type.Hr25_25_Ohms;
                return ((SPRT_HR_Type)Enum.ToObject(typeof(SPRT_HR_Type), this.RTDComponentTypeID));
            }
            set
            {
                // The enum is stored through a byte cast, so its values must fit 0 to 255.
                this.RTDComponentTypeID = (byte)(int)value;
                RaisePropertyChanged("HRType");
            }
        }

        /// <summary>
        /// Backing field for CanCustomArgs; it is not stored.
        /// </summary>
        bool _CanCustomArgs = false;
        /// <summary>
        /// 是否可以修改量程和转换参数：输入量程和输出量程是否可编辑
        /// </summary>
        [NotMapped]
        public bool CanCustomArgs
        {
            get
            {
                return this._CanCustomArgs;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._CanCustomArgs, value, "CanCustomArgs");
            }
        }

        /// <summary>
        /// RTD热电阻接线方式
        /// </summary>
        [NotMapped]
        public RTDWireType RTDWireType
        {
            get
            {
                // A missing wire code reads as four-wire, unlike Pro_TransmitterWireType, which
                // defaults the same column to two-wire.
                if (RTDWireTypeID == null) return RTDWireType.Wire4;
                return RTDWireType.Parse(RTDWireTypeID.Value);
            }
            set
            {
                RTDWireTypeID = value.ID;
                RaisePropertyChanged("RTDWireType");
            }
        }

        /// <summary>
        /// 热电阻组件绕制方式
        /// </summary>
        [NotMapped]
        public RTDComponentType RTDComponentType
        {
            get
            {
                // Missing code reads as wire-wound.
                if (RTDComponentTypeID == null) return RTDComponentType.WireWound;
                return RTDComponentType.Parse(RTDComponentTypeID.Value);
            }
            set
            {
                RTDComponentTypeID = value.ID;
                RaisePropertyChanged("RTDComponentType");
            }
        }


        /// <summary>
        /// 热电阻、热电阻温度表技术参数
        /// </summary>
        [NotMapped]
        public RTDTechnicalIndicator RTDTechnicalIndicator
        {
            // Deserialized from SensorIndicatorData on every read with no cache, so edits to the
            // returned object are lost unless it is assigned back.
            get
            {
                if (this.SensorIndicatorData != null) return Util.SerializerFactory.
                         BinaryDeserialize(typeof(RTDTechnicalIndicator), SensorIndicatorData) as RTDTechnicalIndicator;
                else return null;
            }
            // Serializes into SensorIndicatorData; null clears the blob.
            set
            {
                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.SensorIndicatorData = ms.GetBuffer();
                        }
                    }

                }
                else
                {
                    this.SensorIndicatorData = null;
                }
            }
        }

        /// <summary>
        /// 是否被测量b值
        /// </summary>
        bool _IsTestBValue = false;
        /// <summary>
        /// 是否被测量b值
        /// </summary>
        [NotMapped]
        public bool IsTestBValue
        {
            // The getter recomputes the flag from ToleranceType2 == 1 and stores it, raising a
            // notification when the two disagree.
            get
            {
                var isTest = this.ToleranceType2.HasValue && this.ToleranceType2.Value == 1;
                this.SetPropertyValue<bool>(ref this._IsTestBValue, isTest, "IsTestBValue");
                return _IsTestBValue;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._IsTestBValue, value, "IsTestBValue");
                // Turning it on marks ToleranceType2 as 1 and sets a full span of 0.1 when none is
                // available.
                if (value)
                {
                    this.ToleranceType2 = 1;
                    if (this.ToleranceFullSpan == null) this.ToleranceFullSpan = 0.1;
                }
                else
                {
                    // Turning it off resets the marker to 0 and fills missing output bounds with
                    // 1.
                    if (this.ToleranceType2 == 1) this.ToleranceType2 = 0;
                    if (this.OutputSignalLRV == null) this.OutputSignalLRV = 1;
                    if (this.OutputSignalURV == null) this.OutputSignalURV = 1;
                }
            }
        }

        /// <summary>
        /// /是否包含温度显示仪表温度调节仪控制器
        /// </summary>
        public bool ContainControllerInTemperatureIndicatorController()
        {
            // True only for the four dial or digital controller sub types; indicator-only sub
            // types return false.
            if (this.UUTSubTypeID != SubUUTTypeConstant.T_INDICATORS_DIAL_CONTROLLER
                && this.UUTSubTypeID != SubUUTTypeConstant.T_INDICATORS_DIAL_INDICATOR_CONTROLLER
                && this.UUTSubTypeID != SubUUTTypeConstant.T_INDICATORS_DIGITAL_CONTROLLER
                && this.UUTSubTypeID != SubUUTTypeConstant.T_INDICATORS_DIGITAL_INDICATOR_CONTROLLER
                                ) return false;
            return true;
        }


        /// <summary>
        /// /是否包含温度显示仪表温度调节仪控制器
        /// </summary>
        [NotMapped]
        public bool IsContainControllerInTemperatureIndicatorController
        {
            get
            {
                // Property form of the method, so the UUTSubType setter can notify it.
                return ContainControllerInTemperatureIndicatorController();
            }
        }

        /// <summary>
        /// 数字温度计
        /// 否 0 输出信号故障，1测量状态，2功能设置
        /// 数字式温度指示器、温度调节仪
        /// 是 0 输出信号故障，1测量状态，2功能设置，3取样，4报警
        /// </summary>
        [NotMapped]
        public bool IsDigitalTemperatureIndicatorController
        {
            get
            {
                // True for the three digital sub types: indicator, indicator-controller and
                // controller.
                if (this.UUTSubTypeID != SubUUTTypeConstant.T_INDICATORS_DIGITAL_INDICATOR
                    && this.UUTSubTypeID != SubUUTTypeConstant.T_INDICATORS_DIGITAL_INDICATOR_CONTROLLER
                     && this.UUTSubTypeID != SubUUTTypeConstant.T_INDICATORS_DIGITAL_CONTROLLER
                                 ) return false;
                return true;
            }
        }

        /// <summary>
        /// 铂电阻温度变送器、热电偶温度变送器输出信号类型
        /// </summary>
        [NotMapped]
        public SignalType TemperatureTransimitterOutputSignalTypeObject
        {
            get
            {
                // Requires CurrentUUTType when an output type is stored. Only temperature or
                // process transmitters with a sub type get a value; others read as Unknow.
                if (!this.OutputSignalTypeID.HasValue ||
                    (this.CurrentUUTType.UUTTypeID != UUTTypeConstant.T_TRANSMITTER && this.CurrentUUTType.UUTTypeID != UUTTypeConstant.PRO_TRANSMITTER)
                    || this.UUTSubType == null || this.UUTSubType.UUTTypeID == 0) return SignalType.Unknow;
                // Listed sub type IDs fix the output to Temperature or ElectricSignal; other sub
                // types parse OutputSignalTypeID.
                if (this.UUTSubType.UUTTypeID == 22001030 || this.UUTSubType.UUTTypeID == 22001040 ||
                    this.UUTSubType.UUTTypeID == 40002030 || this.UUTSubType.UUTTypeID == 40002040) return SignalType.Temperature;
                else if (this.UUTSubType.UUTTypeID == 22001020 || this.UUTSubType.UUTTypeID == 40002020) return SignalType.ElectricSignal;
                else return SignalType.Parse(this.OutputSignalTypeID.Value);
            }
            // Null leaves the stored code but still refreshes the dependent visibility and
            // editability bindings.
            set
            {
                if (value != null)
                    this.OutputSignalTypeID = value.ID;
                RaisePropertyChanged<SignalType>(() => this.TemperatureTransimitterOutputSignalTypeObject);
                RaisePropertyChanged<Visibility>(() => this.IsTemperatureElectricOutputSignalVisibility);
                RaisePropertyChanged<Boolean>(() => this.IsTemperatureElectricOutputSignalTypeEditable);
            }
        }

        /// <summary>
        /// 铂电阻温度变送器、热电偶温度变送器电模块值是否可编辑
        /// </summary>
        [NotMapped]
        public Visibility IsTemperatureElectricOutputSignalVisibility
        {
            get
            {
                // Visible only when an output code is stored and the derived type is
                // ElectricSignal.
                if (!this.OutputSignalTypeID.HasValue) return Visibility.Collapsed;
                return TemperatureTransimitterOutputSignalTypeObject.ID == SignalType.ElectricSignal.ID
                    ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 铂电阻温度变送器、热电偶温度变送器编辑电模块值是否可编辑
        /// </summary>
        [NotMapped]
        public bool IsTemperatureElectricOutputSignalTypeEditable
        {
            get
            {
                // Requires a resolved sub type. Sub types with a fixed output, and editing in the
                // data center, make the output type read-only.
                if (this.UUTSubType.UUTTypeID == 22001030 || this.UUTSubType.UUTTypeID == 22001040 || this.UUTSubType.UUTTypeID == 22001020 ||
                    this.UUTSubType.UUTTypeID == 40002030 || this.UUTSubType.UUTTypeID == 40002040 || this.UUTSubType.UUTTypeID == 40002020 || this.IsEditUUTInDataCenter)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 变送器是否带有传感器参数
        /// </summary>
        [NotMapped]
        public bool IsTransmitterWithSensorInfo
        {
            get
            {
                // Shares Shotpin2 with IsDigitalThermometerOutputEnable; null reads as false.
                if (this.Shotpin2 == null) return false;
                return this.Shotpin2.Value;
            }
            set
            {
                this.Shotpin2 = value;
                RaisePropertyChanged<bool>(() => this.IsTransmitterWithSensorInfo);
            }
        }

        /// <summary>
        /// 温度变送器、热电阻温度变送器、热电阻温度指示调节仪 选择热电阻 或 热电偶
        /// </summary>
        UUTType _SelectedTemperatureSensorType = null;
        /// <summary>
        /// 温度变送器、热电阻温度变送器、热电阻温度指示调节仪 选择热电阻 或 热电偶
        /// </summary>
        [NotMapped]
        public UUTType SelectedTemperatureSensorType
        {
            // Resolves TemperatureSensorTypeID each time; the backing field only serves the change
            // notification.
            get
            {
                if (this.TemperatureSensorTypeID.HasValue) return UUTTypeHelper.GetUUTSubType(this.TemperatureSensorTypeID.Value);
                return null;
            }
            set
            {
                // Null stores 0 rather than clearing the ID.
                if (value != null)
                {
                    this.TemperatureSensorTypeID = value.UUTTypeID;
                }
                else
                {
                    this.TemperatureSensorTypeID = 0;
                }
                if (this.SetPropertyValue<UUTType>(ref this._SelectedTemperatureSensorType, value, () => this.SelectedTemperatureSensorType))
                {
                }
            }
        }

        /// <summary>
        /// 温度变送器输出信号类型、范围、单位是否正确
        /// </summary>
        /// <returns></returns>
        public bool IsValidTemperatureTransmitterOutputSignal()
        {
            // A temperature output is checked through TemperatureMeasureRange, which is built from
            // the input bounds.
            if (this.TemperatureTransimitterOutputSignalTypeObject == SignalType.Temperature)
            {
                return !this.TemperatureMeasureRange.IsEmpty();
            }
            else if (this.TemperatureTransimitterOutputSignalTypeObject == SignalType.ElectricSignal)
            {
                // An electric output needs numeric bounds and a known electric unit; bound order
                // is not checked.
                var boo = true;
                if (this.OutputSignalLRV == null || double.IsNaN(this.OutputSignalLRV.Value)) boo = false;
                if (this.OutputSignalURV == null || double.IsNaN(this.OutputSignalURV.Value)) boo = false;
                if (ElectricSignalUnit.GetUnit(this.OutputSignalUnit) == null) boo = false;
                return boo;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 温度变送器输出单位
        /// </summary>
        [NotMapped]
        public Selbera.Domain.Unit TemperatureTransmitterOutputSignalUnitObject
        {
            get
            {
                // Empty unit reads as unknown instead of null.
                if (string.IsNullOrEmpty(this.OutputSignalUnit)) return Selbera.Domain.Unit.unknown; else return Selbera.Domain.Unit.Parse(this.OutputSignalUnit);
            }
            set
            {
                // An empty unit stores an empty string; others store their Display text.
                if (value.IsEmpty()) this.OutputSignalUnit = "";
                else this.OutputSignalUnit = value.Display;
                RaisePropertyChanged("TemperatureTransmitterOutputSignalUnitObject");
            }
        }

        /// <summary>
        /// 数字温度计输出
        /// </summary>
        [NotMapped]
        public bool IsDigitalThermometerOutputEnable
        {
            get
            {
                // Same Shotpin2 flag as IsTransmitterWithSensorInfo; null reads as false.
                if (this.Shotpin2 == null) return false;
                return this.Shotpin2.Value;
            }
            set
            {
                this.Shotpin2 = value;
                RaisePropertyChanged<bool>(() => this.IsDigitalThermometerOutputEnable);
            }
        }

        /// <summary>
        /// 启用远传信号
        /// </summary>
        [NotMapped]
        public bool IsEnabledTeletransmissionSignal
        {
            get
            {
                // Null Shotpin reads as false. The same flag makes TransferFunctionObject2 read as
                // square root.
                return this.Shotpin.HasValue ? this.Shotpin.Value : false;
            }
            set
            {
                this.Shotpin = value;
                RaisePropertyChanged<bool>(() => this.IsEnabledTeletransmissionSignal);

            }
        }
        /// <summary>
        /// 远传信号信息
        /// </summary>
        [NotMapped]
        public TeletransmissionSignalInfo TeletransSignalInfo
        {
            get
            {
                // Loads from SensorIndicatorData or creates a new instance. Refresh runs once,
                // right after that first load, and not on later reads.
                if (this._TeletransSignalInfo == null)
                {
                    if (this.SensorIndicatorData != null) this._TeletransSignalInfo = Cal2.Util.SerializerFactory.
                             BinaryDeserialize(typeof(TeletransmissionSignalInfo), this.SensorIndicatorData) as TeletransmissionSignalInfo;
                    if (this._TeletransSignalInfo == null)
                        this._TeletransSignalInfo = new TeletransmissionSignalInfo();
                    this._TeletransSignalInfo.Refresh();
                }
                return this._TeletransSignalInfo;
            }
            // Notifies, then serializes into SensorIndicatorData; null clears the blob.
            set
            {
                this._TeletransSignalInfo = value;
                RaisePropertyChanged<TeletransmissionSignalInfo>(() => this.TeletransSignalInfo);
                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.SensorIndicatorData = ms.GetBuffer();
                        }
                    }

                }
                else
                {
                    this.SensorIndicatorData = null;
                }
            }
        }

        /// <summary>
        /// 切换设定点按钮
        /// </summary>
        [NotMapped]
        public bool TemperatureProfile_IsShowSetDefaultSetPointButton
        {
            get
            {
                // RTD and thermocouple types show the default set point button, as do the two type
                // IDs checked below.
                if (CurrentUUTType.IsRTD() || CurrentUUTType.IsTC())
                {
                    return true;
                }
                else
                {
                    if (this.UUTTypeID.HasValue)
                    {
                        if (this.UUTTypeID.Value == 210070 || this.UUTTypeID.Value == 210080) return true;
                    }
                    return false;
                }
            }
        }
        /// <summary>
        /// 自动分配按钮
        /// </summary>
        [NotMapped]
        public bool TemperatureProfile_IsShowAutoDivideSetPointButton
        {
            get
            {
                // The auto-divide button is shown for every instrument.
                return true;
            }
        }
        #region 精度是否有效相关
        public bool IsValidTemperatureAccuracy()
        {
            // Unknow fails at once. Calibration levels need an assigned level; full span must lie
            // strictly between 0 and 100.
            if (this.SelectedTemperatureAccuracyType == TemperatureAccuracyType.Unknow) return false;
            if (this.SelectedTemperatureAccuracyType == TemperatureAccuracyType.ACalLevel
                && this.TemperatureCalibrationLevel != null)
                return true;
            if (this.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FullSpan &&
                this.ToleranceFullSpan.HasValue && !double.IsNaN(this.ToleranceFullSpan.Value)
                && this.ToleranceFullSpan.Value < 100 && this.ToleranceFullSpan.Value > 0)
                return true;
            // Fixed values and regular levels only need a numeric span; zero and negative numbers
            // pass here.
            if ((this.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue ||
                this.SelectedTemperatureAccuracyType == TemperatureAccuracyType.RegularLevel) &&
                this.ToleranceFullSpan.HasValue && !double.IsNaN(this.ToleranceFullSpan.Value)
                )
                return true;
            // A tolerance range needs both ends, span and reading, as numbers.
            if (this.SelectedTemperatureAccuracyType == TemperatureAccuracyType.Range && this.ToleranceFullSpan.HasValue && !double.IsNaN(this.ToleranceFullSpan.Value)
                && this.ToleranceReading.HasValue && !double.IsNaN(this.ToleranceReading.Value)
                ) return true;
            // Custom tolerance needs at least one entry in CustomTemperatureTolerance.
            if (this.SelectedTemperatureAccuracyType == TemperatureAccuracyType.Custom &&
                this.CustomTemperatureTolerance != null && this.CustomTemperatureTolerance.Tolerances != null
                && this.CustomTemperatureTolerance.Tolerances.Count > 0) return true;
            return false;
        }

        public bool IsValidTemperatureSwitchErrorAccuracy()
        {
            // Checks the second tolerance set: full span in the open range 0 to 100, or a deadband
            // with both numbers.
            if (this.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.Unknow) return false;
            if (this.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.FullSpan &&
                this.ToleranceFullSpan2.HasValue && !double.IsNaN(this.ToleranceFullSpan2.Value)
                && this.ToleranceFullSpan2.Value < 100 && this.ToleranceFullSpan2.Value > 0)
                return true;
            if (this.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.Deadband &&
                this.ToleranceFullSpan2.HasValue && !double.IsNaN(this.ToleranceFullSpan2.Value)
                && this.ToleranceReading2.HasValue && !double.IsNaN(this.ToleranceReading2.Value)
                )
                return true;
            // Fixed values and regular levels on the second set only need a numeric span.
            if ((this.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.FixedValue ||
                this.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.RegularLevel) &&
                this.ToleranceFullSpan2.HasValue && !double.IsNaN(this.ToleranceFullSpan2.Value)
                )
                return true;
            if (this.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.Custom &&
                this.CustomTemperatureTolerance != null && this.CustomTemperatureTolerance.Tolerances != null
                && this.CustomTemperatureTolerance.Tolerances.Count > 0) return true;
            return false;
        }

        #endregion

        [NotMapped]
        public TemperatureToleranceManager TemperatureTolerances
        {
            get
            {
                // Unlike the other lazy views, this one stays null when ToleranceCustomData is
                // empty; no default is created.
                if (this._TemperatureTolerances == null)
                {
                    if (this.ToleranceCustomData != null) this._TemperatureTolerances = Cal2.Util.SerializerFactory.
                             BinaryDeserialize(typeof(TemperatureToleranceManager), ToleranceCustomData) as TemperatureToleranceManager;
                }
                return this._TemperatureTolerances;
            }
            // Notifies first, then serializes into ToleranceCustomData; null clears it.
            set
            {
                this._TemperatureTolerances = value;
                RaisePropertyChanged<TemperatureToleranceManager>(() => this.TemperatureTolerances);
                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.ToleranceCustomData = ms.GetBuffer();
                        }
                    }

                }
                else
                {
                    this.ToleranceCustomData = null;
                }
            }
        }

        [NotMapped]
        public HumidityToleranceManager HumidityTolerances
        {
            get
            {
                // Loaded from ToleranceCustomData2 only when bytes exist; otherwise it stays null.
                if (this._HumidityTolerances == null)
                {
                    if (this.ToleranceCustomData2 != null) this._HumidityTolerances = Cal2.Util.SerializerFactory.
                             BinaryDeserialize(typeof(HumidityToleranceManager), ToleranceCustomData2) as HumidityToleranceManager;
                }
                return this._HumidityTolerances;
            }
            // Serializes into ToleranceCustomData2; null clears the column.
            set
            {
                this._HumidityTolerances = value;
                RaisePropertyChanged<HumidityToleranceManager>(() => this.HumidityTolerances);
                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.ToleranceCustomData2 = ms.GetBuffer();
                        }
                    }

                }
                else
                {
                    this.ToleranceCustomData2 = null;
                }
            }
        }

        [NotMapped]
        public Cal2.MetrologyBase.SpaceTemperatureField.ThermalTreatmentFurnaceCalibrationLevel
            ThermalTreatmentFuranceCalibrationLevel
        {
            get
            {
                // Looked up once by ElectricContactTypeID among the default levels; with no ID or
                // no match it stays null and is searched again on the next read.
                if (this._ThermalTreatmentFuranceCalibrationLevel == null)
                {
                    if (ElectricContactTypeID.HasValue && this.ElectricContactTypeID.HasValue)
                        this._ThermalTreatmentFuranceCalibrationLevel = ThermalTreatmentFurnaceCalibrationLevel.GetDefaultLevel().
                            FirstOrDefault(t => t.LevelID == this.ElectricContactTypeID.Value);
                }
                return this._ThermalTreatmentFuranceCalibrationLevel;
            }
            set
            {
                // Stores the level's ID in ElectricContactTypeID, the same column that SafeValve
                // and ElectricContactType read.
                this._ThermalTreatmentFuranceCalibrationLevel = value;
                this.ElectricContactTypeID = value == null ? null : value.LevelID;
                RaisePropertyChanged<ThermalTreatmentFurnaceCalibrationLevel>(() => this.ThermalTreatmentFuranceCalibrationLevel);
            }
        }

        [NotMapped]
        public string ThermalTreatmentFuranceAtmosphere
        {
            // Kept in InnerModule1SN; the notification is raised under that name, not under this
            // property's name.
            get
            {
                return this.InnerModule1SN;
            }
            set
            {
                this.InnerModule1SN = value;
                RaisePropertyChanged<string>(() => this.InnerModule1SN);
            }
        }


        /// <summary>
        /// 湿度单位
        /// </summary>
        [NotMapped]
        public Selbera.Domain.Unit HumidityUnitObject
        {
            get
            {
                // An empty second unit reads as RH without storing it.
                if (string.IsNullOrEmpty(this.InputSignalUnit2)) return Selbera.Domain.Thermology.HumidityUnit.RH;
                else return Selbera.Domain.Thermology.HumidityUnit.Parse(this.InputSignalUnit2);
            }
            set
            {
                // Stores the unit's Display text into InputSignalUnit2, which is also the second
                // range's unit.
                this.InputSignalUnit2 = value.Display;
                RaisePropertyChanged("HumidityUnitObject");
            }
        }

        /// <summary>
        ///  湿度测量范围
        /// </summary>
        [NotMapped]
        public Cal2.MetrologyBase.Humiditys.HumidityRange HumidityMeasureRange
        {
            get
            {
                // Built from the second range; Empty unless both bounds are set.
                if (!this.InputSignalLRV2.HasValue || !this.InputSignalURV2.HasValue) return Cal2.MetrologyBase.Humiditys.HumidityRange.Empty;
                return new Cal2.MetrologyBase.Humiditys.HumidityRange(this.InputSignalLRV2.Value, this.InputSignalURV2.Value, HumidityUnitObject);
            }
        }

        /// <summary>
        /// Backing field used only for SegmentTolerance's change notification.
        /// </summary>
        SegmentTolerance _SegmentTolerance = null;

        /// <summary>
        /// 当前自定义扩展数据
        /// </summary>
        [NotMapped]
        public SegmentTolerance SegmentTolerance
        {
            get
            {
                // Deserialized fresh from ToleranceCustomData for the Custom type, so it shares
                // bytes with SegmentAccuracy.
                if (this.ToleranceType == null) return null;
                var type = AccuracyType.Parse(this.ToleranceType.Value);
                if (type == AccuracyType.Custom)
                {
                    if (this.ToleranceCustomData != null)
                        return Cal2.Util.SerializerFactory.
                            BinaryDeserialize(typeof(SegmentTolerance), ToleranceCustomData) as SegmentTolerance;
                    else return null;
                }
                else return null;
            }
            // Serializes before the notification, so bindings that re-read see the new bytes; null
            // clears ToleranceCustomData.
            set
            {
                if (value != null)
                {
                    using (var ms = Cal2.Util.SerializerFactory.BinarySerialize(value))
                    {
                        if (ms != null)
                        {
                            this.ToleranceCustomData = ms.GetBuffer();
                        }
                    }



                }
                else
                {
                    this.ToleranceCustomData = null;
                }
                SetPropertyValue<SegmentTolerance>(ref this._SegmentTolerance, value, "SegmentTolerance");
            }
        }

        /// <summary>
        /// 当前湿度精度描述类型
        /// </summary>
        [NotMapped]
        public TemperatureAccuracyType SelectedHumidityToleranceType
        {
            get
            {
                // Custom tolerance maps to Custom; every other code maps to FixedValue.
                if (this.ToleranceType == AccuracyType.Custom.TypeID)
                {
                    _SelectedHumidityToleranceType = TemperatureAccuracyType.Custom;
                }
                else
                {
                    _SelectedHumidityToleranceType = TemperatureAccuracyType.FixedValue;

                    // Reading can write: a null ToleranceType is set to the FixedValue code, so
                    // ToleranceString treats the record as fixed.
                    if (this.ToleranceType == null)
                    {
                        this.ToleranceType = AccuracyType.FixedValue.TypeID;
                    }
                }
                return this._SelectedHumidityToleranceType;
            }
            set
            {
                // Custom stores the Custom code; every other choice stores the FixedValue code.
                if (value == TemperatureAccuracyType.Custom)
                {
                    this.ToleranceType = AccuracyType.Custom.TypeID;
                }
                else
                {
                    this.ToleranceType = AccuracyType.FixedValue.TypeID;
                }
                SetPropertyValue<TemperatureAccuracyType>(ref this._SelectedHumidityToleranceType, value, () => this.SelectedHumidityToleranceType);
            }
        }


        /// <summary>
        /// Alias of ToleranceReading, which also holds the ASME grade and the temperature range
        /// tolerance.
        /// </summary>
        [NotMapped]
        public double? OutputSignalLRV2
        {
            get
            {
                return this.ToleranceReading;
            }
            set
            {
                this.ToleranceReading = value;
                RaisePropertyChanged("OutputSignalLRV2");
            }
        }

        /// <summary>
        /// Alias of TCDiameter, shared with the power supply, circuit cycle and fixed error views.
        /// </summary>
        [NotMapped]
        public double? OutputSignalURV2
        {
            get
            {
                return this.TCDiameter;
            }
            set
            {
                this.TCDiameter = value;
                RaisePropertyChanged("OutputSignalURV2");
            }
        }

        /// <summary>
        /// Alias of ToleranceLevelString, which TemperatureCalibrationLevel overwrites with the
        /// level name.
        /// </summary>
        [NotMapped]
        public string OutputSignalUnitString2
        {
            get
            {
                return this.ToleranceLevelString;
            }
            set
            {
                this.ToleranceLevelString = value;
                RaisePropertyChanged("OutputSignalUnitString2");
            }
        }

        [NotMapped]
        public TransferFunction TransferFunctionObject2
        {
            get
            {
                // A true Shotpin reads as square root; false or null read as linear.
                return this.Shotpin.GetValueOrDefault() ? TransferFunction.SquareRoot : TransferFunction.Linear;
            }
            set
            {
                // Only square root stores true, so Square saves as false and reads back as Linear.
                this.Shotpin = value == TransferFunction.SquareRoot;
            }
        }
        #endregion
    }
}
