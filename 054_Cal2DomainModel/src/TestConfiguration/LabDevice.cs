/*
 * Holds one standard device record: plain fields that are stored, plus many unmapped properties
 * that read and write values inside the XML technical specification through a lazily built
 * ReferenceTechnicalIndicatorManager. Derived getters such as the temperature, pressure and
 * multimeter views look up indicators by interface key or by indicator type. They return text,
 * ranges or correction objects, falling back to empty values when nothing matches. Static
 * factories and UpdateTemperatureSensorInfo go the other way: they push an indicator into the
 * manager and then write BuildXml output back into TechnicalSpecification. Edits made through the
 * spec-backed setters stay in the manager until that XML is rebuilt and assigned. The remaining
 * methods pick correction entries for a reading, answer type checks against SystemDeviceID, and
 * fill data acquisition channel settings from the sensor indicator.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.Core.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq.Expressions;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 标准设备
    /// </summary>
    [Serializable]
    public class LabDevice : Cal2.Windows.Mvvm.SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// Ties the record to a device type: IsTCReference, IsRTDReference, IsTSensor and IsTGauge
        /// all test this value, and CreateInstanceFromTemperatureSensorInfo fills it with a fixed
        /// ID chosen by the sensor's indicator type.
        /// </summary>
        public string SystemDeviceID { get; set; }

        private string _DeviceNo;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceNo
        {
            get { return _DeviceNo; }
            set
            {
                SetPropertyValue(ref _DeviceNo, value, "DeviceNo");
            }
        }
        private string _DeviceName;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                SetPropertyValue(ref _DeviceName, value, "DeviceName");
            }
        }
        /// <summary>
        /// 新设备类型ID
        /// </summary>
        public string NewCategoryID { get; set; }
        /// <summary>
        /// 标准设备编号
        /// </summary>
        public string LabDeviceNo { get; set; }

        private string _Manufacturer;
        /// <summary>
        /// 制造商
        /// </summary>
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                SetPropertyValue(ref _Manufacturer, value, "Manufacturer");
            }
        }

        private string _Model;
        /// <summary>
        /// 型号
        /// </summary>
        public string Model
        {
            get { return _Model; }
            set
            {
                SetPropertyValue(ref _Model, value, "Model");
            }
        }
        /// <summary>
        /// 持续的周期性校准
        /// </summary>
        public bool? IsCycleCal { get; set; }
        /// <summary>
        /// 校准间隔
        /// </summary>
        public int? CalIntervalValue { get; set; }
        /// <summary>
        /// 校准间隔单位的ID
        /// </summary>
        public int? CalIntervalDateType { get; set; }//值为Cal2.DomainModel.Common.CalibrationIntervalDateType.ID的值
        /// <summary>
        /// 技术规范xml文档
        /// </summary>
        public string TechnicalSpecification { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public long? SortNumber { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ManufactureDate { get; set; }

        public string Reserve1 { get; set; }

        public string Reserve2 { get; set; }

        public string Reserve3 { get; set; }

        public string Reserve4 { get; set; }

        public string Reserve5 { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 记录创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 记录更新时间
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool? IsDelete { get; set; }

        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo { get; set; }
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime? CalDate { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// 不确定度
        /// </summary>
        public string Uncertainty { get; set; }
        /// <summary>
        /// 扩展不确定度
        /// </summary>
        public string ExtendUncertainty { get; set; }
        /// <summary>
        /// 溯源机构
        /// </summary>
        public string TraceabilityInstitution { get; set; }
        /// <summary>
        /// 溯源标准
        /// </summary>
        public string TraceabilityStandard { get; set; }
        /// <summary>
        /// 被标机构
        /// </summary>
        public string STDTraceabilityInstitution { get; set; }
        /// <summary>
        /// 被标标准
        /// </summary>
        public string STDTraceabilityStandard { get; set; }

        /// <summary>
        /// 社会公用计量标准建标主项目名称及证书编号（扣除功能器具项目）
        /// </summary>
        public string SocialPubSTDCertNo { get; set; }

        private string _PhotogravureDataPath;
        /// <summary>
        /// 标签打印数据文件
        /// </summary>
        public string PhotogravureDataPath
        {
            get { return _PhotogravureDataPath; }
            set
            {
                SetPropertyValue(ref _PhotogravureDataPath, value, "PhotogravureDataPath");
            }
        }

        /// <summary>
        /// 描述storestatus记录是否被搜回或损坏。
        /// </summary>
        public string RecordRemark { get; set; }

        public LabDevice()
        {
            
        }

        private bool _IsSelect = false;
        [NotMapped]
        public bool IsSelect
        {
            get { return _IsSelect; }
            set
            {
                // The callback fires only when the selection state actually changes; assigning the
                // current value again raises neither the property change nor
                // IsSelectionChangedMethod.
                if (_IsSelect != value)
                {
                    SetPropertyValue(ref _IsSelect, value, "IsSelect");

                    // Runs after SetPropertyValue, so the handler sees the new IsSelect value on
                    // the instance it is passed.
                    if (IsSelectionChangedMethod != null)
                    {
                        IsSelectionChangedMethod(this);
                    }
                }
            }
        }

        /// <summary>
        /// Excluded from binary serialization, and XmlIgnore keeps it out of XML, so a deserialized
        /// copy has no selection callback until one is assigned again.
        /// </summary>
        [NonSerialized]
        private IsSelectedChangedDelegate _IsSelectionChangedMethod;
        /// <summary>
        /// 被选中时回调方法
        /// </summary>
        [NotMapped]
        [XmlIgnore]
        public IsSelectedChangedDelegate IsSelectionChangedMethod
        {
            get { return _IsSelectionChangedMethod; }
            set
            {
                _IsSelectionChangedMethod = value;
            }
        }




        /// <summary>
        /// 校准周期日期类型对象
        /// </summary>
        [NotMapped]
        public CalibrationIntervalDateType CalIntervalDateTypeObject
        {
            get
            {
                // A null stored ID maps to CalibrationIntervalDateType.None instead of throwing;
                // any stored ID is handed to CalibrationIntervalDateType.Parse.
                if (CalIntervalDateType.HasValue)
                    return CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                else return CalibrationIntervalDateType.None;
            }
            set
            {
                // Only the ID is kept, so reading the property back builds a new object from that
                // ID through Parse.
                CalIntervalDateType = value.ID;
            }
        }


        /// <summary>
        /// 校准周期字符串
        /// </summary>
        [NotMapped]
        public string CalIntervalDateStr
        {
            // Example: with CalIntervalValue 12, CalIntervalDateTypeObject Months and IsCycleCal
            // true, the result is "12" followed by the Months object's ToString text; if either
            // interval field is null, or IsCycleCal is false or null, the result is empty.
            get
            {
                // IsCycleCal is read only after both interval fields have values. A null
                // IsCycleCal counts as not cyclic, so the text is empty.
                if (CalIntervalDateType.HasValue && CalIntervalValue.HasValue && IsCycleCal == true)
                    return string.Format("{0}{1}", CalIntervalValue.Value.ToString(), CalIntervalDateTypeObject.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Unmapped flag that lives only in memory; it raises change notification like the mapped
        /// fields but is never persisted with the record.
        /// </summary>
        private bool _IsMeasurementReferenceDevice = false;
        /// <summary>
        /// 作为仪表测量基准器
        /// </summary>
        [NotMapped]
        public bool IsMeasurementReferenceDevice
        {
            get { return _IsMeasurementReferenceDevice; }
            set
            {
                this.SetPropertyValue(ref _IsMeasurementReferenceDevice, value, "IsMeasurementReferenceDevice");
            }
        }

        /// <summary>
        /// 证书身份号
        /// </summary>
        [NotMapped]
        public string CalibrationNo { get; set; }
        /// <summary>
        /// 证书有效期
        /// </summary>
        [NotMapped]
        public DateTime? CalibrationDue { get; set; }

        /// <summary>
        /// 测量范围
        /// </summary>
        [NotMapped]
        public string StandardRange
        {
            // Precedence: a GeneralTechnicalIndicator registered under "IPressureGauge" wins and
            // its pressure-range text is returned. Otherwise the first dewpoint or multimeter
            // indicator in list order supplies MeasureRangeInfo, and the certificate measuring
            // range is the last fallback.
            get
            {
                //获取压力表的技术规范，如果为压力表则返回压力标准器的测量范围
                GeneralTechnicalIndicator GeneralTechnicalIndicator = this.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault(t => t.InterfaceID == "IPressureGauge") as GeneralTechnicalIndicator;
                if (GeneralTechnicalIndicator != null)
                {
                    return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE");
                }
                else
                {
                    // The first indicator that is either type ends the loop, so list order decides
                    // when a specification holds both a dewpoint and a multimeter indicator.
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is DewpointMeterTechnicalIndicator)
                            return (ti as DewpointMeterTechnicalIndicator).MeasureRangeInfo;
                        if (ti is MultimeterTechnicalIndicator)
                            return (ti as MultimeterTechnicalIndicator).MeasureRangeInfo;
                    }

                    // A null certificate value is turned into string.Empty, so this getter never
                    // returns null from the fallback branch.
                    if (!string.IsNullOrEmpty(this.Certificate_MeasuringRange)) return this.Certificate_MeasuringRange;
                    else return string.Empty;
                }
            }
        }
        /// <summary>
        /// 等级
        /// </summary>
        [NotMapped]
        public string StandardAccuracy
        {
            // Follows the same precedence as StandardRange but reads the accuracy texts: pressure
            // gauge accuracy, then the first dewpoint or multimeter AccuracyInfo, then
            // Certificate_AccuracyClass, then empty.
            get
            {
                GeneralTechnicalIndicator GeneralTechnicalIndicator = this.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault(t => t.InterfaceID == "IPressureGauge") as GeneralTechnicalIndicator;
                if (GeneralTechnicalIndicator != null)
                {
                    return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY");

                }
                else
                {
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is DewpointMeterTechnicalIndicator)
                            return (ti as DewpointMeterTechnicalIndicator).AccuracyInfo;
                        if (ti is MultimeterTechnicalIndicator)
                            return (ti as MultimeterTechnicalIndicator).AccuracyInfo;
                    }

                    if (!string.IsNullOrEmpty(this.Certificate_AccuracyClass)) return this.Certificate_AccuracyClass;
                    else return string.Empty;
                }
            }
        }

        /// <summary>
        /// 绑定温度传感器信息
        /// </summary>
        [NotMapped]
        public string BindingTemperatureSensorInfo
        {
            get
            {
                // With a graduation the text is graduation, device number and range joined by " /
                // "; a null TempRange adds nothing after the last separator. With no graduation
                // only DeviceNo is shown.
                if (!string.IsNullOrEmpty(this.TempSensorGraduation))
                    return this.TempSensorGraduation + " / " + this.DeviceNo + " / " + this.TempRange?.ToString();
                else
                    return this.DeviceNo;
            }
        }
        /// <summary>
        /// 用于排序的编号
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            // Sort key used through ISequencedObject; it is unmapped, so ordering has to be set
            // again after each load.
            get { return _sequenceNumber; }
            set
            {
                var b = this.SetPropertyValue(ref _sequenceNumber, value, "SequenceNumber");
            }
        }

        private int _sequenceNumber; 

        /// <summary>
        /// Not serialized, so after binary deserialization the field is null and the getter below
        /// rebuilds the manager from TechnicalSpecification on first use.
        /// </summary>
        [NonSerialized]
        private ReferenceTechnicalIndicatorManager _TechnicalIndicatorManager;

        /// <summary>
        /// 技术指标管理器
        /// </summary>
        [NotMapped]
        public ReferenceTechnicalIndicatorManager TechnicalIndicatorManager
        {
            get
            {
                // The manager is parsed once from TechnicalSpecification on first access.
                // Assigning TechnicalSpecification later does not rebuild it, so the XML must be
                // in place before any spec-backed property is touched.
                if (_TechnicalIndicatorManager == null)
                {
                    _TechnicalIndicatorManager = new ReferenceTechnicalIndicatorManager(this.TechnicalSpecification);
                }
                return _TechnicalIndicatorManager;
            }
        }


        /// <summary>
        /// 证书测量范围
        /// </summary>
        [NotMapped]
        public string Certificate_MeasuringRange
        {
            get
            {
                // Certificate data is stored in the specification under the "IOtherDevice" key,
                // next to the measuring indicators, and both StandardRange and StandardAccuracy
                // fall back to it.
                return TechnicalIndicatorManager
                    .GetTextTechnicalSpecification("IOtherDevice", "LANG_LABDEVICE_CERTIFICATEINFO_CERTIFICATE_MEASURINGRANGE");
            }
            set
            {
                // Writes only into the cached manager; TechnicalSpecification itself stays
                // unchanged until BuildXml output is assigned to it, as the temperature sensor
                // methods do.
                TechnicalIndicatorManager.SetTextTechnicalSpecification("IOtherDevice", "LANG_LABDEVICE_CERTIFICATEINFO_CERTIFICATE_MEASURINGRANGE", value);
                this.RaisePropertyChanged("Certificate_MeasuringRange");
            }
        }

        /// <summary>
        /// 证书等级
        /// </summary>
        [NotMapped]
        public string Certificate_AccuracyClass
        {
            get
            {
                return TechnicalIndicatorManager
                    .GetTextTechnicalSpecification("IOtherDevice", "LANG_LABDEVICE_CERTIFICATEINFO_CERTIFICATE_ACCURACYCLASS");
            }
            set
            {
                TechnicalIndicatorManager.SetTextTechnicalSpecification("IOtherDevice", "LANG_LABDEVICE_CERTIFICATEINFO_CERTIFICATE_ACCURACYCLASS", value);
                this.RaisePropertyChanged("Certificate_AccuracyClass");
            }
        }
        /// <summary>
        /// 提示压力技术规范的属性变化了
        /// </summary>
        public void RaisePressureTechnicalSpecificationPropertyChanged()
        {
            // These three getters have no backing field of their own, so callers that change
            // pressure indicators in the manager need this call for bound views to read them
            // again.
            this.RaisePropertyChanged("PressureController_Range");
            this.RaisePropertyChanged("PressureGauge_Range");
            this.RaisePropertyChanged("PressureGauge_Accuracy");
        }


        #region 温度传感器

        /// <summary>
        /// 分度号
        /// </summary>
        [NotMapped]
        public string TempSensorGraduation
        {
            get
            {
                // Looks at indicators in list order and stops at the first one that decides: a
                // TSensorTechnicalIndicator gives its GraduationTypeID and a
                // TGaugeTechnicalIndicator gives the device Model. Other indicator types are
                // skipped, and with none of either the result is empty.
                if (this.TechnicalIndicatorManager != null && TechnicalIndicatorManager.TechnicalIndicators != null && TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is TSensorTechnicalIndicator)
                        {
                            return (ti as TSensorTechnicalIndicator).GraduationTypeID;
                        }
                        else if (ti is TGaugeTechnicalIndicator)
                        {
                            return Model;
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 等级
        /// </summary>
        [NotMapped]
        public string TempGrade
        {
            get
            {
                // Returns the Grade of the first indicator that derives from
                // TTechnicalIndicatorBase, or empty when the specification has none.
                if (this.TechnicalIndicatorManager != null && TechnicalIndicatorManager.TechnicalIndicators != null && TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is TTechnicalIndicatorBase)
                        {
                            return (ti as TTechnicalIndicatorBase).Grade;
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 电学单位
        /// </summary>
        [NotMapped]
        public Unit ElectricUnit
        {
            get
            {
                // Only a TSensorTechnicalIndicator carries an electric signal unit here; any other
                // specification yields Unit.unknown.
                if (this.TechnicalIndicatorManager != null && TechnicalIndicatorManager.TechnicalIndicators != null && TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is TSensorTechnicalIndicator)
                        {
                            return (ti as TSensorTechnicalIndicator).ElectricySignalUnit;
                        }
                    }
                }

                return Unit.unknown;
            }
        }

        /// <summary>
        /// 电学单位
        /// </summary>
        [NotMapped]
        public string ElectricUnitString
        {
            get
            {
                // Resistance in ohms is shown with the symbol "Ω" instead of the unit's own
                // ToString text; every other unit uses ToString.
                if (ElectricUnit == Selbera.Domain.Electricity.ResistanceUnit.Ohm) return "Ω";
                else return ElectricUnit.ToString();
            }
        }

        /// <summary>
        /// 温度范围
        /// </summary>
        [NotMapped]
        public TemperatureRange TempRange
        {
            get
            {
                // Two passes give TTechnicalIndicatorBase ranges priority over
                // TemperatureFieldTechnicalIndicator ranges whatever their order in the list. The
                // field range is returned only when no TTechnicalIndicatorBase exists, and null
                // when neither exists.
                if (this.TechnicalIndicatorManager != null && TechnicalIndicatorManager.TechnicalIndicators != null && TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is TTechnicalIndicatorBase)
                        {
                            return (ti as TTechnicalIndicatorBase).Range;
                        }
                    }
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is TemperatureFieldTechnicalIndicator)
                        {
                            return (ti as TemperatureFieldTechnicalIndicator).Range;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 检测井温度范围
        /// </summary>
        [NotMapped]
        public TemperatureRange TemperatureFieldRange
        {
            get
            {
                // Unlike TempRange, this reads only the field indicator, so it stays null for a
                // specification that holds just a sensor or gauge indicator.
                if (this.TechnicalIndicatorManager != null && TechnicalIndicatorManager.TechnicalIndicators != null && TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is TemperatureFieldTechnicalIndicator)
                        {
                            return (ti as TemperatureFieldTechnicalIndicator).Range;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 不确定度
        /// </summary>
        [NotMapped]
        public string TempSensorUncertainty
        {
            get
            {
                // Reads the uncertainty text of the first TSensorTechnicalIndicator; other
                // indicator kinds give an empty string.
                if (this.TechnicalIndicatorManager != null && TechnicalIndicatorManager.TechnicalIndicators != null && TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    foreach (var ti in TechnicalIndicatorManager.TechnicalIndicators)
                    {
                        if (ti is TSensorTechnicalIndicator)
                        {
                            return (ti as TSensorTechnicalIndicator).Uncertainty;
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 提示温度技术规范的属性变化了
        /// </summary>
        public void RaiseTemperatureTechnicalSpecificationPropertyChanged()
        {
            // The temperature getters are all computed from the manager, so after the sensor
            // indicator changes this call is what makes bindings on these six properties refresh.
            this.RaisePropertyChanged(() => this.TempSensorGraduation);
            this.RaisePropertyChanged(() => this.TempGrade);
            this.RaisePropertyChanged(() => this.ElectricUnit);
            this.RaisePropertyChanged(() => this.ElectricUnitString);
            this.RaisePropertyChanged(() => this.TempRange);
            this.RaisePropertyChanged(() => this.TemperatureFieldRange);
        }

        #endregion

        #region PressureSouce

        /// <summary>
        /// 量程
        /// </summary>
        [NotMapped]
        public string PressureSource_Range
        {
            // Each pressure source property is a text entry under the "IPressureSource" key; the
            // setter stores into the manager and then raises its own change notice.
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureSource", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_PRESSURERANGE"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureSource", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_PRESSURERANGE", value); this.RaisePropertyChanged("PressureSource_Range"); }
        }
        /// <summary>
        /// 传压介质
        /// </summary>
        [NotMapped]
        public string PressureSource_TransmissionMedium
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureSource", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_TRANSMISSIONMEDIUM"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureSource", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_TRANSMISSIONMEDIUM", value); this.RaisePropertyChanged("PressureSource_TransmissionMedium"); }
        }
        /// <summary>
        /// 其他
        /// </summary>
        [NotMapped]
        public string PressureSource_Other
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureSource", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_OTHER"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureSource", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_OTHER", value); this.RaisePropertyChanged("PressureSource_Other"); }
        }
        #endregion

        #region PressureController
        /// <summary>
        /// 控制范围
        /// </summary>
        [NotMapped]
        public string PressureController_Range
        {
            get
            {
                // The getter reads the structured controller indicator instead of the text entry
                // the setter writes. A missing or non-controller indicator gives null, and
                // trailing carriage return and line feed characters are trimmed from the range
                // text.
                return (TechnicalIndicatorManager.GetPressureTechnicalIndicator() as PressureControllerTechnicalIndicator)?.Range.ToString()?.TrimEnd(System.Environment.NewLine.ToCharArray());
            }
            set
            {
                // Stores the control range as text under "IPressureController"; the value a getter
                // returns comes from GetPressureTechnicalIndicator, so it reflects this text only
                // as far as the manager turns it into that indicator.
                TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureController", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURECONTROL_CONTROLRANGE", value);
                this.RaisePropertyChanged("PressureController_Range");
            }
        }
        /// <summary>
        /// 控制波动
        /// </summary>
        [NotMapped]
        public string PressureController_ControlVolatility
        {
            get
            {
                // Same pattern as PressureController_Range: ControlStabilityStr of the controller
                // indicator, with trailing newline characters removed, or null when there is no
                // controller indicator.
                return (TechnicalIndicatorManager.GetPressureTechnicalIndicator() as PressureControllerTechnicalIndicator)?.ControlStabilityStr?.TrimEnd(System.Environment.NewLine.ToCharArray());
            }
            set
            {
                TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureController", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURECONTROL_FLUCTUATION", value); this.RaisePropertyChanged("PressureController_ControlVolatility");
            }
        }
        /// <summary>
        /// 其他
        /// </summary>
        [NotMapped]
        public string PressureController_Other
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureController", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURECONTROL_OTHER"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureController", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURECONTROL_OTHER", value); this.RaisePropertyChanged("PressureController_Other"); }
        }
        #endregion

        #region PressureGauge
        /// <summary>
        /// 压力范围
        /// </summary>
        [NotMapped]
        public string PressureGauge_Range
        {
            // StandardRange and StandardAccuracy return these same "IPressureGauge" text entries
            // when the device has a pressure gauge indicator.
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", value);this.RaisePropertyChanged("PressureGauge_Range"); }
        }
        /// <summary>
        /// 压力范围对象
        /// </summary>
        [NotMapped]
        public PressureRange PressureGauge_RangeObject
        {
            get
            {
                // The structured gauge data sits under a separate key with a "NUMERIC_DATA_"
                // prefix; when that entry is missing or is not a ReferenceAccuracy,
                // PressureRange.Empty is returned instead of null.
                ReferenceAccuracy fti = TechnicalIndicatorManager.GetTechnicalIndicator("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") as ReferenceAccuracy;
                if (fti == null) return PressureRange.Empty;
                return fti.InsRange;
            }
        }
        /// <summary>
        /// 准确度等级
        /// </summary>
        [NotMapped]
        public string PressureGauge_Accuracy
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", value); this.RaisePropertyChanged("PressureGauge_Accuracy");
            }
        }
        /// <summary>
        /// 准确度等级对象
        /// </summary>
        [NotMapped]
        public ReferenceAccuracy PressureGauge_AccuracyObject
        {
            get
            {
                // Unlike the range and uncertainty objects, this returns null when the numeric
                // entry is missing or of another type.
                return TechnicalIndicatorManager.GetTechnicalIndicator("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") as ReferenceAccuracy;
            }
        }

        /// <summary>
        /// 数据长度
        /// </summary>
        [NotMapped]
        public string PressureGauge_Other
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER", value); this.RaisePropertyChanged("PressureGauge_Other"); }
        }
        /// <summary>
        /// 数据长度
        /// </summary>
        [NotMapped]
        public int? PressureGauge_DataLength
        {
            get
            {
                // The gauge's "other" text doubles as the data length: "6" gives 6, while an
                // empty, null or non-integer text such as "6 digits" gives null.
                var v = PressureGauge_Other;
                int dataLength;
                if (int.TryParse(v, out dataLength))
                {
                    return dataLength;
                }
                return null;
            }
        }
        /// <summary>
        /// 不确定度
        /// </summary>
        [NotMapped]
        public string PressureGauge_Uncertainty
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY", value); this.RaisePropertyChanged("PressureGauge_Uncertainty"); }
        }
        /// <summary>
        /// 不确定度对象
        /// </summary>
        [NotMapped]
        public Pressure PressureGauge_UncertaintyObject
        {
            get
            {
                // Reads the uncertainty from the same numeric accuracy entry as
                // PressureGauge_RangeObject, with Pressure.Empty when that entry is absent.
                ReferenceAccuracy fti = TechnicalIndicatorManager.GetTechnicalIndicator("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") as ReferenceAccuracy;
                if (fti == null) return Pressure.Empty;
                return fti.Uncertainty;
            }
        }
        #endregion

        #region Multimeter
        /// <summary>
        /// 数字多用表-测量
        /// </summary>
        [NotMapped]
        public string Multimeter_Measurement
        {
            // Multimeter texts are stored under the "IMultimeter" key; the setters change only the
            // manager, not TechnicalSpecification.
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IMultimeter", "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_MEASUREMENT"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IMultimeter", "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_MEASUREMENT", value); this.RaisePropertyChanged("Multimeter_Measurement"); }
        }
        /// <summary>
        /// 数字多用表-源
        /// </summary>
        [NotMapped]
        public string Multimeter_Source
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IMultimeter", "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_SOURCE"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IMultimeter", "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_SOURCE", value); this.RaisePropertyChanged("Multimeter_Source"); }
        }
        /// <summary>
        /// 数字多用表-其他
        /// </summary>
        [NotMapped]
        public string Multimeter_Other
        {
            get { return TechnicalIndicatorManager.GetTextTechnicalSpecification("IMultimeter", "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_OTHER"); }
            set { TechnicalIndicatorManager.SetTextTechnicalSpecification("IMultimeter", "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_OTHER", value); this.RaisePropertyChanged("Multimeter_Other"); }
        }

        /// <summary>
        /// 数字多用表-量程
        /// </summary>
        [NotMapped]
        public string Multimeter_Range
        {
            get
            {
                // Read-only view of the electric indicator through
                // IMultimeterMeasureTechinicalIndicatorInfo; null when the indicator is absent or
                // does not implement it.
                return (TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo)?.MeasureRangeInfo?.TrimEnd(System.Environment.NewLine.ToCharArray());
            }

        }
        /// <summary>
        /// 数字多用表-准确度
        /// </summary>
        [NotMapped]
        public string Multimeter_Accuracy
        {
            get
            {
                return (TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo)?.AccuracyInfo?.TrimEnd(System.Environment.NewLine.ToCharArray());
            }
        }

        /// <summary>
        /// 数字多用表-示值误差修正信息
        /// </summary>
        [NotMapped]
        public string Multimeter_CorrectionStr
        {
            get
            {
                // Needs the concrete MultimeterTechnicalIndicator type, so an electric indicator
                // that only implements the info interface gives null here.
                return (TechnicalIndicatorManager.GetElectricTechnicalIndicator() as MultimeterTechnicalIndicator)?.CorrectionStr?.TrimEnd(System.Environment.NewLine.ToCharArray());
            }
        }

        #endregion

        /// <summary>
        /// 是否为温度传感器测量配置转换为 SdtStdDevice
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        public static LabDevice CreateInstanceByConfigurableDevice(ConfigurableDevice device, string deviceCode)
        {
            // Creates an unsaved record for a configured device with a 12-month cyclic interval
            // and an empty specification, so its manager starts with no indicators. DeviceID is
            // left unset, and Operator is the currently logged-in user name.
            LabDevice _SdtStdDevice = new LabDevice
            {
                IsDelete = false,
                SystemDeviceID = device.ID,
                CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,//默认为月
                CalIntervalValue = 12,//默认一年
                Manufacturer = device.Manufacturer,
                CreateDate = DateTime.Now,
                UpdateDate = DateTime.Now,
                DeviceName = device.DeviceName,
                IsCycleCal = true,
                DeviceNo = deviceCode,
                Model = device.DeviceModel,
                CertNo = "",
                CalDate = null,
                DueDate = null,
                TechnicalSpecification = "",
                NewCategoryID = "1",
                Remark = "",
                Operator = GlobalParam.Instance.LoginUserName
            };


            return _SdtStdDevice;
        }

        /// <summary>
        /// 转换为 SdtStdDevice
        /// </summary>
        /// <param name="tSensorInfo"></param>
        /// <returns></returns>
        public static LabDevice CreateInstanceFromTemperatureSensorInfo(Cal2.Device.Base.TemperatureSensorInfo tSensorInfo)
        {
            // A null sensor gives a null device instead of an exception.
            if (tSensorInfo == null) return null;

            // TechnicalSpecification is set to empty in the initializer before the manager is
            // first touched, so the manager built later starts from an empty specification.
            LabDevice _SdtStdDevice = new LabDevice
            {
                IsDelete = false,
                SystemDeviceID = "",
                CalIntervalDateType = tSensorInfo.CalIntervalDateType,
                CalIntervalValue = tSensorInfo.CalIntervalValue,
                Manufacturer = tSensorInfo.Manufacturer,
                CreateDate = DateTime.Now,
                UpdateDate = DateTime.Now,
                DeviceName = "",
                IsCycleCal = true,
                DeviceNo = tSensorInfo.SerialNumber,
                Model = tSensorInfo.Model,
                CertNo = tSensorInfo.CertNo,
                CalDate = tSensorInfo.CalDate,
                DueDate = tSensorInfo.DueDate,
                TechnicalSpecification = "",
                NewCategoryID = "1",
                Remark = "",
                Operator = GlobalParam.Instance.LoginUserName
            };
            // Missing interval fields from the sensor fall back to 12 months, matching the
            // defaults of CreateInstanceByConfigurableDevice.
            if (!_SdtStdDevice.CalIntervalDateType.HasValue)
                _SdtStdDevice.CalIntervalDateType = CalibrationIntervalDateType.Months.ID;
            if (!_SdtStdDevice.CalIntervalValue.HasValue)
                _SdtStdDevice.CalIntervalValue = 12;
            // The indicator type selects a fixed SystemDeviceID and a default name, checked in the
            // order shown with the first match winning. The sensor's own name is kept when it is
            // not empty, and an unmatched type leaves both as empty strings.
            if (tSensorInfo.TechnicalIndicator is STCTechnicalIndicator)
            {
                _SdtStdDevice.SystemDeviceID = "0F15ADB1334C4F56A00144ADF5F5079A";
                _SdtStdDevice.DeviceName = !string.IsNullOrEmpty(tSensorInfo.Name) ? tSensorInfo.Name : "S";
            }
            else if (tSensorInfo.TechnicalIndicator is BTCTechnicalIndicator)
            {
                _SdtStdDevice.SystemDeviceID = "8647FFF6537145499AEDA8238BDF37F5";
                _SdtStdDevice.DeviceName = !string.IsNullOrEmpty(tSensorInfo.Name) ? tSensorInfo.Name : "B";
            }
            else if (tSensorInfo.TechnicalIndicator is Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator)
            {
                _SdtStdDevice.SystemDeviceID = "00475EDF9FB3470C8DC814A30593924B";
                _SdtStdDevice.DeviceName = !string.IsNullOrEmpty(tSensorInfo.Name) ? tSensorInfo.Name : "SPRT";
            }
            else if (tSensorInfo.TechnicalIndicator is RTDTechnicalIndicator)
            {
                _SdtStdDevice.SystemDeviceID = "89852FE28CE446F4AF03A4EFFDBD6D82";
                _SdtStdDevice.DeviceName = !string.IsNullOrEmpty(tSensorInfo.Name) ? tSensorInfo.Name : "CVD";
            }
            // Order matters: the indicator goes into the manager first, and only then is BuildXml
            // serialized into TechnicalSpecification, so the stored XML contains it.
            _SdtStdDevice.TechnicalIndicatorManager.SetTechnicalIndicator(tSensorInfo.TechnicalIndicator);
            _SdtStdDevice.TechnicalSpecification = _SdtStdDevice.TechnicalIndicatorManager.BuildXml();
            return _SdtStdDevice;
        }

        /// <summary>
        /// 从温度传感器中更新标准设施信息
        /// 必须在之后进行Save操作
        /// </summary>
        /// <param name="tSensorInfo"></param>
        public void UpdateTemperatureSensorInfo(Cal2.Device.Base.TemperatureSensorInfo tSensorInfo)
        {
            // Fills only values the record does not already have: empty strings and null dates or
            // intervals. DeviceNo is never taken from the sensor, and tSensorInfo must not be
            // null.
            if (string.IsNullOrEmpty(this.Manufacturer)) this.Manufacturer = tSensorInfo.Manufacturer;
            if (string.IsNullOrEmpty(this.DeviceName)) this.DeviceName = tSensorInfo.Name;
            if (string.IsNullOrEmpty(this.Model)) this.Model = tSensorInfo.Model;
            if (string.IsNullOrEmpty(this.CertNo)) this.CertNo = tSensorInfo.CertNo;
            if (!this.CalDate.HasValue) this.CalDate = tSensorInfo.CalDate;
            if (!this.DueDate.HasValue) this.DueDate = tSensorInfo.DueDate;

            if (!this.CalIntervalValue.HasValue) this.CalIntervalValue = tSensorInfo.CalIntervalValue;
            if (!this.CalIntervalDateType.HasValue) this.CalIntervalDateType = tSensorInfo.CalIntervalDateType;

            // The technical indicator, unlike the fields above, is always replaced, and the XML is
            // rebuilt so TechnicalSpecification matches the manager before the required save.
            this.TechnicalIndicatorManager.SetTechnicalIndicator(tSensorInfo.TechnicalIndicator);
            this.TechnicalSpecification = this.TechnicalIndicatorManager.BuildXml();



        }

        /// <summary>
        /// 获取温度传感器属性
        /// </summary>
        /// <returns></returns>
        public Cal2.Device.Base.TemperatureSensorInfo GetTemperatureSensorInfo()
        {
            // Reverse of CreateInstanceFromTemperatureSensorInfo: DeviceID becomes Id and DeviceNo
            // becomes SerialNumber.
            var info = new Cal2.Device.Base.TemperatureSensorInfo();
            info.Id = this.DeviceID;
            info.Name = this.DeviceName;
            info.SerialNumber = this.DeviceNo;
            info.Manufacturer = this.Manufacturer;
            info.Model = this.Model;
            info.CertNo = this.CertNo;
            info.CalDate = this.CalDate;
            info.DueDate = this.DueDate;
            info.CalIntervalDateType = this.CalIntervalDateType;
            info.CalIntervalValue = this.CalIntervalValue;
            // Taken from the manager, so it can be null when the specification holds no
            // temperature sensor indicator.
            info.TechnicalIndicator = this.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            return info;
        }


        /// <summary>
        /// 获得与输入值及单位一致并且最为接近的修正器范围
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public CorrectionBase GetECorrection(double value, Unit unit)
        {
            // NaN values and empty units skip the search and return null.
            if (!double.IsNaN(value) && !unit.IsEmpty())
            {
                try
                {
                    // A multimeter indicator takes precedence; if one exists its result is
                    // returned, even null, and the collector indicator is never consulted.
                    TechnicalIndicatorBase tiBase = this.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter");
                    if (tiBase != null)
                    {
                        // Keeps corrections whose range lower bound has the requested unit and
                        // ranks them by the distance from the range midpoint, relative to the
                        // range width. Example for value 8 with ranges 0–10 and 0–100: 0–10 scores
                        // |5−8|/10 = 0.3 and 0–100 scores |50−8|/100 = 0.42, so 0–10 is chosen.
                        // The value does not have to lie inside the range.
                        var c = (from t in (tiBase as MultimeterTechnicalIndicator).CorrectionList
                                 where t.Range.Lower.Unit == unit
                                 orderby Math.Abs((t.Range.Upper + t.Range.Lower).Value / 2.0 - value) / (t.Range.Upper.Value - t.Range.Lower.Value) //差值比较标准取与量程的比值作为对比结果
                                 select t).FirstOrDefault();
                        return c;
                    }

                    // Uses the same midpoint ranking as the multimeter branch, applied to the
                    // multi-channel temperature collector's correction list.
                    tiBase = this.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector");
                    if (tiBase != null)
                    {
                        var c = (from t in (tiBase as MultiChannelTemperatureCollectorTechnicalIndicator).CorrectionList
                                 where t.Range.Lower.Unit == unit
                                 orderby Math.Abs((t.Range.Upper + t.Range.Lower).Value / 2.0 - value) / (t.Range.Upper.Value - t.Range.Lower.Value) //差值比较标准取与量程的比值作为对比结果
                                 select t).FirstOrDefault();
                        return c;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Null is returned when no indicator exists, when no range has the unit, or when any
            // exception is thrown during the lookup, since the catch block discards it.
            return null;
        }
        /// <summary>
        /// 根据修正ID获取修正对象
        /// </summary>
        /// <param name="correctionID"></param>
        /// <returns></returns>
        public CorrectionBase GetECorrection(string correctionID)
        {
            // Exact CorrectionID match, with the multimeter list searched first; the collector
            // list is searched only when there is no multimeter indicator, and any exception
            // results in null.
            try
            {
                TechnicalIndicatorBase tiBase = this.TechnicalIndicatorManager.GetTechnicalIndicator("IMultimeter");
                if (tiBase != null)
                {
                    var c = (from t in (tiBase as MultimeterTechnicalIndicator).CorrectionList
                             where t.CorrectionID == correctionID
                             select t).FirstOrDefault();
                    return c;
                }

                tiBase = this.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiChannelTemperatureCollector");
                if (tiBase != null)
                {
                    var c = (from t in (tiBase as MultiChannelTemperatureCollectorTechnicalIndicator).CorrectionList
                             where t.CorrectionID == correctionID
                             select t).FirstOrDefault();
                    return c;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
        /// <summary>
        /// 获取输入值对应的温度计修正器对象
        /// </summary>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public CorrectionBase GetTRefCorrection(Temperature setPoint)
        {
            // Null or empty set points skip the search.
            if (setPoint != null && !setPoint.IsEmpty())
            {
                try
                {
                    // Only a thermometer indicator under "ITemperatureGauge" is consulted here;
                    // sensor indicators play no part in this correction lookup.
                    var tiBase = this.TechnicalIndicatorManager.GetTechnicalIndicator("ITemperatureGauge");
                    if (tiBase != null)
                    {
                        // Only ranges that contain the set point qualify, and the set point is
                        // converted to each range's unit before ranking. Example at 80 with ranges
                        // 0–100 and 50–150: |50−80|/100 = 0.3 against |100−80|/100 = 0.2, so
                        // 50–150 wins.
                        var c = (from t in (tiBase as TGaugeTechnicalIndicator).CorrectionList
                                 where t.Range.Contains(setPoint)
                                 orderby Math.Abs((t.Range.Upper + t.Range.Lower).Value / 2.0 - setPoint.ToOtherUnit(t.Range.Lower.Unit).Value) / (t.Range.Upper.Value - t.Range.Lower.Value) //差值比较标准取与量程的比值作为对比结果
                                 select t).FirstOrDefault();
                        return c;
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
        /// <summary>
        /// 获取输入值对应的温度计修正器值
        /// </summary>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public double GetTRefCorrectionValue(Temperature setPoint)
        {
            // A missing set point, no matching correction, a correction without a value, or any
            // exception all give 0, so callers can add the result without checks.
            if (setPoint == null || setPoint.IsEmpty()) return 0;
            double correctionValue = 0;
            try
            {
                var c = this.GetTRefCorrection(setPoint);
                if (c != null && c.CorrectionValue != null)
                {
                    correctionValue = c.CorrectionValue.Value;
                    var t = new Temperature(correctionValue, c.CorrectionValue.Unit);
                    // The correction is turned into a Temperature in its own unit and converted
                    // with ToOtherUnit_Span into the set point's unit, so the returned number is
                    // in setPoint.Unit.
                    correctionValue = t.ToOtherUnit_Span(setPoint.Unit).Value;
                }
            }
            catch { }
            // A NaN produced by the conversion is also reported as 0.
            return double.IsNaN(correctionValue) ? 0 : correctionValue;
        }

        /// <summary>
        /// 获取UUT的ToolTip文本
        /// </summary>
        /// <returns></returns>
        public string GetToolTip()
        {
            // Builds three lines, each a localized label, a colon and a value, each ending in a
            // newline: device number, device name, then model.
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO") + ":" + this.DeviceNo);
            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME") + ":" + this.DeviceName);
            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_MODEL") + ":" + this.Model);
            return sb.ToString();
        }

        /// <summary>
        /// 是否为满足温度参考器类型
        /// </summary>
        /// <returns></returns>
        public bool IsTCReference()
        {
            // Each of these type checks depends only on SystemDeviceID; an empty or unset ID makes
            // them answer from SystemDeviceIDManager for that value.
            return SystemDeviceIDManager.IsTCReference(SystemDeviceID);
        }

        /// <summary>
        /// 是否为满足温度参考器类型
        /// </summary>
        /// <returns></returns>
        public bool IsRTDReference()
        {
            return SystemDeviceIDManager.IsRTDReference(SystemDeviceID);
        }

        /// <summary>
        /// 是否为温度传感器类型
        /// </summary>
        /// <returns></returns>
        public bool IsTSensor()
        {
            return SystemDeviceIDManager.IsTemperatureSensorReference(SystemDeviceID);
        }

        /// <summary>
        /// 是否为温度计类型
        /// </summary>
        /// <returns></returns>
        public bool IsTGauge()
        {
            // Plain ordinal string comparison against seven fixed IDs, so case and surrounding
            // spaces must match exactly; a null SystemDeviceID gives false.
            return "E54AB13556034B54813E23A5A2A095F1" == SystemDeviceID
                || "685E02B7B37F488797ECFA62E9383CB6" == SystemDeviceID
                || "5595109736C94757AC0245A0396D6FAC" == SystemDeviceID
                || "3C4B8B7BF1C247C3B25A15A136D1488E" == SystemDeviceID
                || "6510C8481A4C40FBBA6F306D4DCAE66B" == SystemDeviceID
                || "CFFCFE550B4B47B68C76F57FE8593A07" == SystemDeviceID
                || "66668231C81D42D299F7D49E363D9B3C" == SystemDeviceID;
        }

        /// <summary>
        /// 是否能够测量输入的温度
        /// </summary>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public bool ContainTemperature(Temperature setPoint)
        {
            // The sensor indicator's range is tried first, then the thermometer's; false comes
            // back only when neither indicator exists or neither range contains the set point.
            var tSensorTI = this.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            var threterTI = this.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
            if (tSensorTI != null && tSensorTI.Range.Contains(setPoint))
            {
                return true;
            }
            else if (threterTI != null && threterTI.Range.Contains(setPoint))
            {
                return true;
            }

            return false;
        }
        /// <summary>配置数据采集单元通道的参数</summary>
        /// <param name="channelInfo"></param>
        public void SetTSensorChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            TSensorTechnicalIndicator TSensorTI = this.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            if (TSensorTI is SPRTTechnicalIndicator || TSensorTI is RTDTechnicalIndicator)
            {//需要刷新RTDMeasuringGear RTDWireType
                // Resistance sensors always start with auto-ranging; the SPRT branch below then
                // replaces the gear, while the RTD branch keeps AutoRange.
                channelInfo.MeasuringItem = RTDMeasuringGear.AutoRange;
                channelInfo.Gear = ResistanceMeasuringGear.AutoRange;

                // For an SPRT, the gear comes from the sensor's maximum value computed on the
                // TemperatureSensorInfo that this record produces, so it reflects the stored
                // specification.
                if (TSensorTI is SPRTTechnicalIndicator)
                {
                    channelInfo.RTDWireType = ((TSensorTI as SPRTTechnicalIndicator).WireType).GetWireTypeValue();
                    var sensorInfo = this.GetTemperatureSensorInfo();
                    //等于最大电压显示数值除以输入信号判定为实际使用挡位
                    double maxE = sensorInfo.GetRTDSensorMaxEValue();
                    channelInfo.Gear = ResistanceMeasuringGear.GetSuitableGear(maxE);
                }
                else if (TSensorTI is RTDTechnicalIndicator)
                {
                    channelInfo.RTDWireType = ((TSensorTI as RTDTechnicalIndicator).WireType).GetWireTypeValue();
                }
            }
            else if (TSensorTI is STCTechnicalIndicator || TSensorTI is BTCTechnicalIndicator)
            {
                // Thermocouples are measured on a fixed voltage gear, named "S" or "B" by
                // indicator type, and always configured as two-wire.
                channelInfo.MeasuringItem = TCMeasuringGear.AutoRange;
                channelInfo.Gear = VoltageMeasuringGear.U100mV; //二等标准铂铑热电偶100mV 0.05级 6位半数字温度表最佳档位20V确保电压为 1.25uV ；三等标准铂铑热电偶与铂铑热电偶都是 10V
                if (TSensorTI is STCTechnicalIndicator)
                    channelInfo.SensorName = "S";
                else if (TSensorTI is BTCTechnicalIndicator)
                    channelInfo.SensorName = "B";

                channelInfo.RTDWireType = RTDWireType.Wire2.GetWireTypeValue();
            }
            // The serial number is written for every indicator type, including when there is no
            // sensor indicator, in which case it is the only channel setting changed.
            channelInfo.SensorSN = this.DeviceNo;
        }
    }
}
