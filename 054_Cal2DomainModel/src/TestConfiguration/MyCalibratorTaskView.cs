/*
 * Flat view of one UUT entry for a login user, carrying identity, signal, tolerance and
 * calibration-interval fields. It derives display text from those fields on each read. The
 * [NotMapped] members look up the UUT classification and type through UUTTypeHelper and build
 * interval and tolerance strings from localized text. Unlike the other sequenced classes here it
 * has no base class, so SequenceNumber changes raise no notification.
 */
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    public class MyCalibratorTaskView : ISequencedObject
    {
        public string LoginUserID { get; set; }

        public DateTime AddQueueTime { get; set; }

        public string ScheduleID { get; set; }

        public string UUTID { get; set; }

        public int? UUTClassID { get; set; }

        public int? UUTTypeID { get; set; }

        public int? UUTSubTypeID { get; set; }

        public string Name { get; set; }

        public string FactoryNo { get; set; }

        public string SampleNo { get; set; }

        public string ConsignationNo { get; set; }

        public string DUTNo { get; set; }

        public string ManufacturerName { get; set; }

        public DateTime? ManufactureDate { get; set; }

        public string Model { get; set; }

        public string WorkMedium { get; set; }

        public string InstallLocation { get; set; }

        public string Uncertainty { get; set; }

        public bool? IsCycleCal { get; set; }

        public byte? CalInterval { get; set; }

        public byte? CalIntervalDateType { get; set; }

        public DateTime? CalDate { get; set; }

        public DateTime? DueDate { get; set; }

        public string Remark { get; set; }

        public long? InputSignalTypeID { get; set; }

        public double? InputSignalLRV { get; set; }

        public double? InputSignalURV { get; set; }

        public string InputSignalUnit { get; set; }

        public string InputSignalString { get; set; }

        public long? OutputSignalTypeID { get; set; }

        public double? OutputSignalLRV { get; set; }

        public double? OutputSignalURV { get; set; }

        public string OutputSignalUnit { get; set; }

        /// <summary>
        /// OutputSignalBindingString, below, returns this value except when UUTSubTypeID is
        /// 10030020, where it returns "HART". Its empty setter discards any write, so a two-way
        /// binding leaves the value unchanged.
        /// </summary>
        public string OutputSignalString { get; set; }

        /// <summary>
        /// 用于绑定输出单台，和HART的逻辑相符
        /// </summary>
        [NotMapped]
        public string OutputSignalBindingString { get { if (UUTSubTypeID.HasValue && UUTSubTypeID.Value == 10030020) return "HART"; else return OutputSignalString; } set{ } }

        /// <summary>
        /// Selects the format used by ToleranceString. The same code means a different format per
        /// classification: for example, 10 is a %FS span for pressure but a level string for
        /// temperature.
        /// </summary>
        public byte? ToleranceType { get; set; }

        #region 公差，分为读数公差，年精度，量程公差，自定义公差

        public double? ToleranceReading { get; set; }

        public double? ToleranceSpan { get; set; }

        public string ToleranceUnit { get; set; }

        #endregion

        public double? Resolution { get; set; }

        public byte? SensorType { get; set; }

        public byte? TransferFuncation { get; set; }

        public bool? Shotpin { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public string Operator { get; set; }

        public bool? IsDelete { get; set; }

        public string ReserveNoOne { get; set; }

        public string ReserveNoTwo { get; set; }

        public string InstallMode { get; set; }

        public DateTime? ReceiveDate { get; set; }

        public int? CalStatusID { get; set; }

        public string UUTCategoryName { get; set; }

        public string CustomerName { get; set; }

        public string NewCategoryID { get; set; }

        public string NewCustomerID { get; set; }

        public string ToleranceLevelString { get; set; }

        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber { get { return _SequenceNumber; } set { _SequenceNumber = value; } }

        /// <summary>
        /// Returns null when UUTClassID has no value; otherwise the classification is looked up on
        /// every read.
        /// </summary>
        [NotMapped]
        public UUTClassification CurrentUUTClassification { get { if (!UUTClassID.HasValue) return null; else return UUTTypeHelper.GetUUTClassification(UUTClassID.Value); } }

        /// <summary>
        /// Same pattern as CurrentUUTClassification, returning null for a missing UUTTypeID.
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTType { get { if (!UUTTypeID.HasValue) return null; else return UUTTypeHelper.GetUUTType(UUTTypeID.Value); } }

        [NotMapped]
        public string CalibrationIntervalString
        {
            get
            {
                CalibrationIntervalDateType dateType;
                // Only an explicit false blanks the text; a null IsCycleCal still goes on to build
                // the interval.
                if (IsCycleCal == false) return "";
                // Both the count and its unit code are required, and either one missing gives an
                // empty string.
                if (!CalIntervalDateType.HasValue || !CalInterval.HasValue) return "";
                dateType = CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                // An unknown code (Parse returning null) or the None entry also gives an empty
                // string. Otherwise the text is the count, a space and the type's ToString, so
                // CalInterval 12 gives "12 " followed by that name.
                if (dateType == null || dateType == CalibrationIntervalDateType.None) return "";
                else return CalInterval.Value.ToString() + " " + dateType.ToString();
            }
        }

        [NotMapped]
        public string ToleranceString
        {
            get
            {
                string tmpValue;
                // Without a tolerance type the result is empty. A null or unmatched UUTClassID
                // also ends in empty text, since both nullable comparisons below are false.
                if (!ToleranceType.HasValue) return "";
                tmpValue = "";
                if (this.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    // Pressure codes: 10 is the span as %FS, 20 is the ASME grade description from
                    // ToleranceReading, 30 is the user-defined label, 40 is the localized level
                    // text, and 50 is ± span with the input unit. For example, a span of 0.5 with
                    // unit kPa gives "±0.5kPa". Any other code leaves the text empty, and a null
                    // span formats as empty, so code 10 with no span gives "%FS".
                    switch (ToleranceType.Value)
                    {
                        case 10:
                            tmpValue = string.Format("{0}%FS", ToleranceSpan);
                            break;

                        case 20:
                            tmpValue = ASMEGradeType.Parse(ToleranceReading).Description;
                            break;

                        case 30:
                            tmpValue = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");
                            break;

                        case 40:
                            // Whole numbers get one decimal, so 1 shows as "1.0", while 1.5 keeps
                            // its default format. The null check comes first because the cast to
                            // double needs a value.
                            if (ToleranceSpan != null && ToleranceSpan % 1 == 0)
                            {
                                tmpValue = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)ToleranceSpan).ToString("f1"));
                            }
                            else
                            {
                                tmpValue = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan);
                            }
                            break;

                        case 50:
                            tmpValue = string.Format("±{0}{1}", ToleranceSpan, InputSignalUnit);
                            break;
                    }
                    return tmpValue;
                }
                else if (this.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
                {
                    // Temperature codes differ from pressure codes: 10 inserts
                    // ToleranceLevelString into the level text, 15 formats ToleranceSpan as a
                    // level, 20 is %FS, 30 is ± span with the input unit, and 40 is the
                    // user-defined label.
                    switch (ToleranceType.Value)
                    {
                        case 10:
                            tmpValue = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceLevelString);
                            break;
                        // 精度等级
                        case  15:         // 精度等级的标记：15
                             // A null ToleranceSpan makes this comparison false, so the else
                             // branch runs and formats the level with empty text instead of
                             // reaching the cast.
                             if ( ToleranceSpan  % 1 ==0)
                            {
                                tmpValue = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)ToleranceSpan).ToString("f1"));
                            }
                            else
                            {
                                tmpValue = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan);
                            }
                           
                            break;
                        case 20:
                            tmpValue = string.Format("{0}%FS", ToleranceSpan);
                            break;
                        case 30:
                            tmpValue = string.Format("±{0}{1}", ToleranceSpan, InputSignalUnit);
                            break;
                        case 40:
                            tmpValue = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");
                            break;
                    }
                    return tmpValue;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
