/*
 * Holds one flattened row that joins a device under test's own columns with the columns of the
 * schedule it belongs to and its calibration progress, for display and selection in bound lists.
 * The plain columns keep raw nullable values. The non-mapped properties further down read those
 * same fields and turn the numeric IDs into typed lookup objects, localized text or display
 * strings. Their setters write the ID back, so a typed property and its ID column show the same
 * state. Change notification is wired in the constructor and reaches only the members that call
 * OnPropertyChanged or go through the backing-value helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 受检设备计划明细DataView
    /// </summary>
    public class UUTScheduleDetailDataView : INotifyPropertyChanged,ISequencedObject,ICheckedObject
    {
        /// <summary>
        /// Hands the PropertyChanged event to the RegisterPropertyChangedHandler extension at
        /// construction, so it is in place before the IsChecked or CalibrationFinishStatus setters
        /// raise a change through the OnPropertyChanged extension.
        /// </summary>
        public UUTScheduleDetailDataView()
        {
            this.RegisterPropertyChangedHandler(() => this.PropertyChanged);
            
        }
        #region Columns

        /// <summary>
        /// The column properties from here down are plain auto-properties, so assigning them raises
        /// no PropertyChanged. A bound view refreshes only through the members that call
        /// OnPropertyChanged.
        /// </summary>
        public string UUTID { get; set; }
        /// <summary>
        /// UUTClassID and UUTTypeID feed CurrentUUTClassification and CurrentUUTType below, and
        /// UUTSubTypeID decides what OutputSignalBindingString shows.
        /// </summary>
        public Nullable<int> UUTClassID { get; set; }
        public Nullable<int> UUTTypeID { get; set; }
        public Nullable<int> UUTSubTypeID { get; set; }
        public string Name { get; set; }
        public string FactoryNo { get; set; }
        public string SampleNo { get; set; }
        public string ConsignationNo { get; set; }
        public string DUTNo { get; set; }
        public string ManufacturerName { get; set; }
        public Nullable<System.DateTime> ManufactureDate { get; set; }
        public string Model { get; set; }
        //RangeMemo
        public string WorkMedium { get; set; }
        public string InstallLocation { get; set; }
        public string Uncertainty { get; set; }
        public Nullable<bool> IsCycleCal { get; set; }
        /// <summary>
        /// CalIntervalDateType and CalInterval are combined by CalibrationIntervalString, and both
        /// must have a value for that string to be non-empty.
        /// </summary>
        public Nullable<byte> CalInterval { get; set; }
        public Nullable<byte> CalIntervalDateType { get; set; }
        public Nullable<System.DateTime> CalDate { get; set; }
        public Nullable<System.DateTime> DueDate { get; set; }
        public string Remark { get; set; }
        public Nullable<long> InputSignalTypeID { get; set; }
        public Nullable<double> InputSignalLRV { get; set; }
        public Nullable<double> InputSignalURV { get; set; }
        public string InputSignalUnit { get; set; }
        public string InputSignalString { get; set; }
        public Nullable<long> OutputSignalTypeID { get; set; }
        public Nullable<double> OutputSignalLRV { get; set; }
        public Nullable<double> OutputSignalURV { get; set; }
        public string OutputSignalUnit { get; set; }
        public string OutputSignalString { get; set; }
        /// <summary>
        /// For bindings, a row whose UUTSubTypeID equals 10030020 shows the fixed text HART instead
        /// of its OutputSignalString. Any other or missing subtype shows OutputSignalString as
        /// stored, which may be null.
        /// </summary>
        [NotMapped]
        public string OutputSignalBindingString
        {
            get
            {
                if (UUTSubTypeID.HasValue && UUTSubTypeID.Value == 10030020) //HART协议智能变送器UUTTypeID=1003002.更改10030020
                    return "HART";
                else
                    return OutputSignalString;
            }
            // The empty setter discards the value, so a two-way binding can write to this computed
            // property without changing OutputSignalString.
            set { } 
        }
        
        /// <summary>
        /// ToleranceType picks the case in ToleranceString. That property reads ToleranceReading as
        /// a grade code and ToleranceSpan as the numeric tolerance.
        /// </summary>
        public Nullable<byte> ToleranceType { get; set; }
        public Nullable<double> ToleranceReading { get; set; }
        public Nullable<double> ToleranceSpan { get; set; }
        public string ToleranceUnit { get; set; }
        public Nullable<double> Resolution { get; set; }
        public Nullable<byte> SensorType { get; set; }
        public Nullable<byte> TransferFuncation { get; set; }
        public Nullable<bool> Shotpin { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
        public Nullable<DateTime> UpdateDate { get; set; }
        //RangeMemo
        public string Operator { get; set; }
        public Nullable<bool> IsDelete { get; set; }
        public string ReserveNoOne { get; set; }
        public string ReserveNoTwo { get; set; }
        public string InstallMode { get; set; }
        public Nullable<DateTime> ReceiveDate { get; set; }

        //UUTSchedule
        public string ScheduleName { get; set; }
        public Nullable<System.DateTime> ScheduleBeginDate { get; set; }
        public Nullable<System.DateTime> ScheduleEndDate { get; set; }
        public Nullable<byte> Status { get; set; }
        public string ScheduleCreateUser { get; set; }
        public string ScheduleSummary { get; set; }
        public Nullable<System.DateTime> ScheduleCreateDate { get; set; }
        public Nullable<System.DateTime> ScheduleUpdateDate { get; set; }
        public string ScheduleRemark { get; set; }

        //新计划相关字段
        public Nullable<DateTime> CalDateSnap { get; set; } //委托单生成时的校准日期 2016.9.7
        public Nullable<DateTime> DueDateSnap { get; set; } //委托单生成时的有效日期 2016.9.7
        /// <summary>
        /// Write this through the CalibrationFinishStatus property rather than directly, so that
        /// CalFinishDate and change notification stay in step with it.
        /// </summary>
        public Nullable<int> CalFinishStatus { get; set; } //校准完成状态 取值范围CalibrationFinishStatus 2016.9.11
        public Nullable<DateTime> CalFinishDate { get; set; } //校准完成时间 2016.9.11
        public string ScheduleID { get; set; }
        public string ScheduleNo { get; set; }
        //新增非数据库控件 2016.10.14
        public string UUTCategoryName { get; set; }//类别名称
        public string CustomerName { get; set; }//客户名称




        //新增非数据库重复字段 2016.8.1
        public Nullable<int> CalStatusID { get; set; } //对应UUTCalStatus类 2016.11.4
        /// <summary>
        /// These ID columns back the typed properties below. When an ID is null, each of those
        /// getters returns a fixed default object, except CalibrationFinishStatus, which returns
        /// null.
        /// </summary>
        public Nullable<int> ElectricContactTypeID { get; set; }
        public Nullable<int> CanAdjustSwitchSetPointID { get; set; }
        public Nullable<int> CanAdjustSwitchDeadbandID { get; set; }
        public Nullable<int> SwitchControlModeID { get; set; }
        public Nullable<int> ServiceConditionID { get; set; }
        public Nullable<byte> SensorWorkLineID { get; set; }
        public Nullable<byte> SensorLineTypeID { get; set; }
        public Nullable<int> ElectricContactAdjustTypeID { get; set; }
        public string NewCategoryID { get; set; }
        public string NewCustomerID { get; set; }
        #endregion

        #region NONDBProperties 非数据库列

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The value is kept by the GetBackingValue and SetBackingValue extensions, which receive
        /// this property as an expression, instead of in a field declared in this class.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get
            {
                return this.GetBackingValue(() => this.SequenceNumber);
            }

            set
            {
                this.SetBackingValue(() => this.SequenceNumber, value);
            }
        }

        /// <summary>
        /// 工况条件
        /// </summary>
        [NotMapped]
        public ServiceConditionType ServiceCondition
        {
            get
            {
                if (!this.ServiceConditionID.HasValue)
                    return ServiceConditionType.Unknown;
                return ServiceConditionType.GetServiceConditionType(this.ServiceConditionID.Value);
            }
            set
            {
                // The value must not be null, since its ID is read. Like the other typed setters
                // apart from CalibrationFinishStatus, this one raises no change notification.
                this.ServiceConditionID = value.ID;
            }
        }

        /// <summary>
        /// 电接点压力表的调试类型
        /// </summary>
        [NotMapped]
        public ElectricContactPressureGaugeAdjustType ElectricContactAdjustType
        {
            get
            {
                // With no stored ID the gauge reads as TwoAdjustment, and any stored ID is
                // resolved by ElectricContactPressureGaugeAdjustType.Parse.
                if (!ElectricContactAdjustTypeID.HasValue)
                    return ElectricContactPressureGaugeAdjustType.TwoAdjustment;
                return ElectricContactPressureGaugeAdjustType.Parse(ElectricContactAdjustTypeID.Value);
            }
            set
            {
                this.ElectricContactAdjustTypeID = value.ID;
            }
        }
        /// <summary>
        /// 压力变送器/温度变送器工作点(正反行程)
        /// </summary>
        [NotMapped]
        public SensorLinearType SensorLinearTypeObject
        {
            get
            {
                // A missing line-type ID reads as Linear, and a missing work-line ID below reads
                // as EndpointTranslationLine. A binding therefore always gets an object, even for
                // an empty row.
                if (this.SensorLineTypeID.HasValue)
                {
                    return SensorLinearType.Parse(this.SensorLineTypeID.Value);
                }
                return SensorLinearType.Linear;
            }
            set
            {
                this.SensorLineTypeID = value.ID;
            }
        }

        /// <summary>
        /// 压力变送器/温度变送器工作点(起始终止点测校准点)
        /// </summary>
        [NotMapped]
        public SensorWorkLine SensorWorkLineObject
        {
            get
            {
                if (this.SensorWorkLineID.HasValue)
                {
                    return SensorWorkLine.Parse(this.SensorWorkLineID.Value);
                }
                return SensorWorkLine.EndpointTranslationLine;
            }
            set
            {
                this.SensorWorkLineID = value.ID;
            }
        }

        /// <summary>
        /// 受检设备当前A级类别
        /// </summary>
        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            get 
            {
                // Unlike the typed properties further down, the class and type lookups return null
                // when their ID is missing, so callers must null-check the result.
                if (!UUTClassID.HasValue)
                    return null;

                return UUTTypeHelper.GetUUTClassification(this.UUTClassID.Value);
            }
        }

        /// <summary>
        /// 受检设备的当前类型
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTType
        {
            get
            {
                if (!UUTTypeID.HasValue)
                    return null;

                return UUTTypeHelper.GetUUTType(this.UUTTypeID.Value);
            }
        }

        /// <summary>
        /// 检定周期
        /// </summary>
        [NotMapped]
        public string CalibrationIntervalString
        {
            get
            {
                // An explicit false, or a missing CalIntervalDateType or CalInterval, gives an
                // empty string; a null IsCycleCal goes on to parse the interval.
                if (this.IsCycleCal == false || !this.CalIntervalDateType.HasValue || !this.CalInterval.HasValue)
                    return "";
                // Even with both values present, a date type that parses to null or to None gives
                // an empty string. Otherwise, for example, CalInterval 12 yields "12 " followed by
                // the date type's own text.
                var dateType =  CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                if (dateType == null || dateType == CalibrationIntervalDateType.None)
                    return "";

                return CalInterval.Value.ToString() + " " + dateType.ToString();
            }
        }

        /// <summary>
        /// 误差描述
        /// </summary>
        [NotMapped]
        public string ToleranceString
        {
            get
            {
                // A missing ToleranceType gives an empty string, and so does any type value that
                // no case below matches.
                if (!ToleranceType.HasValue)
                    return "";
                string str = "";

                switch (ToleranceType.Value)
                {
                    case 10://重复性、迟滞、综合
                        // Type 10 prints the span as a percent of full scale: ToleranceSpan 0.25
                        // gives "0.25%FS", and a null span leaves just "%FS".
                        str = string.Format("{0}%FS", this.ToleranceSpan);
                        break;
                    case 20://等级
                        // Type 20 treats ToleranceReading as a grade code and shows the
                        // Description of the grade it parses to.
                        str = ASMEGradeType.Parse(this.ToleranceReading).Description;
                        break;
                    case 30: //自定义
                        // Type 30 shows only the localized user-defined label, with no numeric
                        // values.
                        str = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");//自定义
                        break;
                    case 40: //分辨率
                        // Type 40 forces one decimal place for whole numbers, so 2 is inserted as
                        // "2.0" into the localized template, while 0.05 goes in unchanged. A null
                        // span fails the whole-number test and is formatted as empty by the else
                        // branch.
                        if(ToleranceSpan%1==0)
                            str = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)(this.ToleranceSpan)).ToString("f1"));
                        else
                            str = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan);

                        break;
                    case 50: //显示器误差
                        // Type 50 prefixes ± and appends the input signal unit, so span 0.1 with
                        // unit kPa gives "±0.1kPa".
                        str = string.Format("±{0}{1}", ToleranceSpan, InputSignalUnit);
                        break;
                }
                return str;
            }
        }


        /// <summary>
        /// 校准完成状态
        /// </summary>
        [NotMapped]
        public CalibrationFinishStatus CalibrationFinishStatus
        {
            get
            {
                // No stored status reads as null here, whereas the other typed lookups below fall
                // back to a default object.
                if (!this.CalFinishStatus.HasValue)
                    return null;

                return Cal2.DomainModel.CalibrationFinishStatus.Parse(this.CalFinishStatus.Value);
            }
            set
            {
                // A null assignment is ignored; it does not clear CalFinishStatus.
                if (value == null)
                    return;

                // Only a real change of ID does anything, so re-selecting the same status keeps
                // the recorded finish time.
                if (this.CalFinishStatus != value.ID)
                {
                    this.CalFinishStatus = value.ID;
                    this.OnPropertyChanged("CalibrationFinishStatus");
                    // Finished stamps the current local time, Unfinished clears it, and any other
                    // status keeps the existing CalFinishDate. CalFinishDate is announced on each
                    // change because that plain column cannot notify by itself.
                    if (value == CalibrationFinishStatus.Finished)
                        this.CalFinishDate = System.DateTime.Now;
                    else if (value == CalibrationFinishStatus.Unfinished)
                        this.CalFinishDate = null;
                    this.OnPropertyChanged("CalFinishDate");
                }
            }
        }

        /// <summary>
        /// 校准完成状态列表
        /// </summary>
        [NotMapped]
        public List<CalibrationFinishStatus> CalibrationFinishStatusList
        {
            get
            {
                // Each read calls GetAllCalibrationStatus, so a binding gets the full status list,
                // not one narrowed by this row's state.
                return CalibrationFinishStatus.GetAllCalibrationStatus();
            }
        }

        /// <summary>
        /// 校准状态
        /// </summary>
        /// <remarks>
        /// * 因为表结构当中字段名称没有Name只有ID.所以property不需要后缀placeholder
        /// 2016.11.29
        /// </remarks>
        [NotMapped]
        public UUTCalStatus CalStatus
        {
            get
            {
                // A missing ID reads as Unknow, and any other ID is resolved by
                // UUTCalStatus.Parse.
                if (!this.CalStatusID.HasValue)
                    return UUTCalStatus.Unknow;

                return UUTCalStatus.Parse(this.CalStatusID.Value);
            }
        }
        /// <summary>
        /// 电接点压力表类型
        /// </summary>
        [NotMapped]
        public ElectricContactPressureGaugeType ElectricContactType
        {
            get
            {
                // A missing contact type reads as DirectOperated.
                if (!ElectricContactTypeID.HasValue)
                    return ElectricContactPressureGaugeType.DirectOperated;

                return ElectricContactPressureGaugeType.Parse(ElectricContactTypeID.Value);
            }
            set
            {
                this.ElectricContactTypeID = value.ID;
            }
        }
        /// <summary>
        /// 设定点调整方式
        /// </summary>
        [NotMapped]
        public RegulateType SwitchSetPointRegulateType
        {
            get
            {
                // Set-point and deadband adjustment share RegulateType but read separate columns,
                // and either missing column reads as UnRegulate.
                if (!CanAdjustSwitchSetPointID.HasValue)
                    return RegulateType.UnRegulate;

                return RegulateType.Parse(CanAdjustSwitchSetPointID.Value);
            }
            set
            {
                this.CanAdjustSwitchSetPointID = value.ID;
            }
        }

        /// <summary>
        /// 死区调整方式
        /// </summary>
        [NotMapped]
        public RegulateType SwitchDeadbandRegulateType
        {
            get
            {
                if (!CanAdjustSwitchDeadbandID.HasValue)
                    return RegulateType.UnRegulate;

                return RegulateType.Parse(CanAdjustSwitchDeadbandID.Value);
            }
            set
            {
                this.CanAdjustSwitchDeadbandID = value.ID;
            }
        }

        /// <summary>
        /// 开关类型
        /// </summary>
        [NotMapped]
        public PressureSwitchTripType SwitchTripType
        {
            get
            {
                // A missing control mode reads as High.
                if (!SwitchControlModeID.HasValue)
                    return PressureSwitchTripType.High;
                return PressureSwitchTripType.Parse(this.SwitchControlModeID.Value);
            }
            set
            {
                this.SwitchControlModeID = value.ID;
            }
        }
        /// <summary>
        /// Backing field for IsChecked, held only in this object and excluded from the mapped
        /// columns.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// 是否已被选择
        /// </summary>
        [NotMapped]
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                // An unchanged value returns early, so a bound check box gets no redundant
                // IsChecked notification.
                if (_IsChecked == value)
                    return;

                _IsChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        #endregion
    }
}
