/*
 * Holds one test profile for a device type: its input and output ranges, tolerance definition, set
 * points, cycle and overrange settings, and switch settings. The indexer provides IDataErrorInfo
 * validation of the input range. The non-mapped members at the end derive a grade, a range label
 * and a tolerance label from the same stored columns. Only the ASMEGrade setter raises
 * PropertyChanged; the column properties and SequenceNumber are plain auto-properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 受检设备测试项配置
    /// </summary>
    public class UUTTestProfile:INotifyPropertyChanged,ISequencedObject,IDataErrorInfo
    {
        /// <summary>
        /// Hands PropertyChanged to the RegisterPropertyChangedHandler extension at construction.
        /// The ASMEGrade setter raises its change through the matching OnPropertyChanged extension.
        /// </summary>
        public UUTTestProfile()
        {
            this.RegisterPropertyChangedHandler(() => this.PropertyChanged);
            
        }
        #region Columns
        public long ProfileID { get; set; }
        public Nullable<int> UUTClassID { get; set; }
        public Nullable<int> UUTTypeID { get; set; }
        public Nullable<int> UUTSubTypeID { get; set; }
        public Nullable<double> InputSignalLRV { get; set; }
        public Nullable<double> InputSignalURV { get; set; }
        public string InputSignalUnit { get; set; }
        public Nullable<double> OutputSignalLRV { get; set; }
        public Nullable<double> OutputSignalURV { get; set; }
        public string OutputSignalUnit { get; set; }
        /// <summary>
        /// UUTTolerance迁移至UUTTestProfile,与UUTToleranceReading、UUTToleranceSpan
        /// </summary>
        public Nullable<byte> ToleranceType { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        /// <remarks>
        /// 等级的定义已迁移至UUTTestProfile.
        /// 2016.7.28
        /// </remarks>
        public Nullable<double> ToleranceReading { get; set; }
        /// <summary>
        /// 误差
        /// </summary>
        /// <remarks>
        /// oldName:UUTToleranceSpan
        /// 因为原来设计时误差可能是1000 也可能是1%.为方便起见 重设类型为double 可以同时兼容 1000 2016.7.28
        /// </remarks>
        public Nullable<double> ToleranceSpan { get; set; }
        /// <summary>
        /// ToleranceType为自定义类型时所需数据存储为xml字节字段
        /// </summary>
        public byte[] ToleranceCustomData { get; set; }
        public string ToleranceUnit { get; set; }
        public int SetPointNumber { get; set; }
        public bool IsTwoWay { get; set; }
        public List<double> SetPointValue { get; set; }
        public int Cycles { get; set; }
        public bool IsOverrange { get; set; }
        public Nullable<int> OverrangePercent { get; set; }
        /// <summary>
        /// 过载时间
        /// </summary>
        /// <remarks>
        /// oldName: UUTOverrangeTime
        /// </remarks>
        public Nullable<int> OverrangeSeconds { get; set; }
        /// <summary>
        /// 接点是否闪动
        /// </summary>
        public Nullable<bool> IsTapping { get; set; }
        public Nullable<byte> TransferFuncation { get; set; }
        public Nullable<int> SwitchSetpointMode { get; set; }
        public Nullable<int> SwitchDeadbandMode { get; set; }
        public Nullable<double> SwitchDeadbandLow { get; set; }
        public Nullable<double> SwitchDeadbandHigh { get; set; }
        public Nullable<int> SwitchTripType { get; set; }
        public Nullable<int> SwitchNormalState { get; set; }

        #endregion
        #region NotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotMapped]
        public int SequenceNumber
        {
            get;
            set;
        }
        /// <summary>
        /// This is always empty, so there is no object-level error and only the per-column indexer
        /// below reports problems.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Only the column names PressureLRV and PressureURV are checked, and both are checked
        /// against the input signal range. A null bound has an empty ToString, so the check is
        /// skipped. LRV 10 with URV 5, or two equal bounds, returns the message, while any other
        /// column or a valid range returns null, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "PressureLRV" || columnName == "PressureURV")
                {
                    if (!string.IsNullOrEmpty((InputSignalLRV).ToString()) 
                        && !string.IsNullOrEmpty((InputSignalURV).ToString())
                        )
                    {
                        if ((InputSignalLRV) >= (InputSignalURV) )
                        { return "Please input the correct pressure value"; }
                    }
                }
                return null;
            }
        }

        #endregion

        #region NIOU

        /// <summary>
        /// 等级
        /// </summary>
        /// <remarks>
        /// 2016.7.28
        /// </remarks>
        [NotMapped]
        public ASMEGradeType ASMEGrade
        {
            // A grade is reported only for the grade tolerance type; any other or missing type
            // reads as Unknow. For the grade type, a missing reading defaults to A4.
            get
            {
                if (!ToleranceType.HasValue
                    || ToleranceType != AccuracyType.Grade.TypeID)
                    return ASMEGradeType.Unknow;

                if (!ToleranceReading.HasValue)
                {
                    return ASMEGradeType.A4;
                }
                else
                {
                    return ASMEGradeType.Parse(ToleranceReading);
                }
            }
            // The setter stores the grade's TypeID in ToleranceReading without changing
            // ToleranceType. The getter therefore shows the new grade only when ToleranceType is
            // already the grade type, and the value must not be null.
            set
            {
                ToleranceReading = value.TypeID;
                this.OnPropertyChanged("ASMEGrade");
            }
        }

        /// <summary>
        /// 量程描述
        /// </summary>
        [NotMapped]
        public string RangeString
        {
            // Input range label: LRV 0, URV 1.6 and unit MPa give "(0~1.6)MPa", and a null bound
            // or unit leaves its slot empty.
            get
            {
                return string.Format("({0}~{1}){2}", InputSignalLRV, InputSignalURV, InputSignalUnit);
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
                return GetTolerance();
            }
        }
        /// <summary>
        /// Types 10, 20 and 30 are handled like the schedule detail row's ToleranceString, except
        /// that type 30 returns the fixed text Custom instead of localized text. Any other type,
        /// such as 40 or 50, returns an empty string.
        /// </summary>
        public string GetTolerance()
        {
            if (!ToleranceType.HasValue)
                return "";
            string str = "";

            switch (ToleranceType.Value)
            {
                case 10://重复性、迟滞、综合
                    str = string.Format("{0}%FS", this.ToleranceSpan);
                    break;
                case 20://等级
                    // A missing reading is passed straight to ASMEGradeType.Parse, so the A4
                    // default that ASMEGrade applies is not used here.
                    str = ASMEGradeType.Parse(this.ToleranceReading).Description;
                    break;
                case 30: //自定义
                    str = "Custom";
                    break;
                    
            }
            return str;
        }
        #endregion
    }
}
