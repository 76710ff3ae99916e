/*
 * Flat row describing a queued unit under test: who queued it and when, its identity, signal
 * ranges, calibration interval and tolerance fields. Unmapped read-only properties turn stored
 * codes into display text, such as the HART override of the output signal, the service condition
 * name, classification and type lookups, the calibration interval text and a tolerance string
 * whose format depends on instrument class and tolerance code. ToDut copies the stored fields into
 * a new UUT, leaving out queue-only values such as LoginUserID, AddQueuTime, the category and
 * customer names and the sequence number.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.TestConfiguration
{
    public class MyUUTTestQueueView : ISequencedObject
    {
        public string LoginUserID { get; set; }

        public DateTime AddQueuTime { get; set; }



        public string ScheduleID { get; set; }

        public string UUTID { get; set; }

        public int? UUTClassID { get; set; }

        public int? UUTTypeID { get; set; }

        public int? UUTSubTypeID { get; set; }

        public string Name { get; set; }

        public string FactoryNo { get; set; }

        public string SampleNo { get; set; }

        public string ConsignationNo { get; set; }

        public string ManufacturerName { get; set; }

        public DateTime? ManufactureDate { get; set; }

        public string Model { get; set; }

        public string WorkMedium { get; set; }

        public string InstallLocation { get; set; }

        public string ConnectionType { get; set; }

        public string OtherInformation { get; set; }

        public string Uncertainty { get; set; }

        public bool? IsCycleCal { get; set; }

        /// <summary>
        /// A byte, so the interval count can only be 0 to 255; CalibrationIntervalString reads it
        /// together with CalIntervalDateType.
        /// </summary>
        public byte? CalInterval { get; set; }

        /// <summary>
        /// Code that CalibrationIntervalString passes to CalibrationIntervalDateType.Parse.
        /// </summary>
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

        /// <summary>
        /// For thermistors with Shotpin2 set, OutputSignalLRV and OutputSignalURV are also printed
        /// as the two tolerance percentages in ToleranceString.
        /// </summary>
        public double? OutputSignalLRV { get; set; }

        public double? OutputSignalURV { get; set; }

        public string OutputSignalUnit { get; set; }

        public string OutputSignalString { get; set; }

        /// <summary>
        /// Backing field; the property stores whatever it is given, with no checks or notification.
        /// </summary>
        int? _ServiceConditionID;
        public int? ServiceConditionID
        {
            get
            {
                return _ServiceConditionID;
            }
            set
            {
                _ServiceConditionID = value;


            }
        }


        
        /// <summary>
        /// Subtype 10030020 always shows the text HART in place of the stored output signal string,
        /// and any other or missing subtype returns OutputSignalString. The setter is empty, so
        /// values assigned here are ignored and the stored string is unchanged.
        /// </summary>
        [NotMapped]
        public string OutputSignalBindingString
        {
            get
            {
                if (UUTSubTypeID.HasValue && UUTSubTypeID.Value == 10030020) return "HART";
                else return OutputSignalString;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// A null ID gives an empty string; otherwise the ID is resolved through
        /// ServiceConditionType.GetServiceConditionType and that object's ToString result is
        /// returned. There is no setter.
        /// </summary>
        [NotMapped]
        public string ServiceCondition
        {
            get
            {
                if (ServiceConditionID != null)
                {
                    var serviceConditionType = ServiceConditionType.GetServiceConditionType(ServiceConditionID.Value);
                    return serviceConditionType.ToString();
                }
                else return string.Empty;
            }

        }

        /// <summary>
        /// The meaning of this code depends on UUTClassID in ToleranceString: for example 20 is an
        /// ASME grade for pressure instruments but a %FS value for temperature instruments.
        /// </summary>
        public byte? ToleranceType { get; set; }

        public double? ToleranceReading { get; set; }

        public double? ToleranceSpan { get; set; }

        public string ToleranceUnit { get; set; }

        public double? Resolution { get; set; }

        public byte? SensorType { get; set; }

        /// <summary>
        /// 转换函数
        /// </summary>
        public byte? TransferFuncation { get; set; }

        /// <summary>
        /// 是否带静压
        /// </summary>
        public bool? Shotpin { get; set; }

        /// <summary>
        /// When true on a thermistor, ToleranceString bypasses the ToleranceType switch and shows
        /// the dual percentage form.
        /// </summary>
        public bool? Shotpin2 { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// 操作者
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 是否已移除
        /// </summary>
        public bool? IsDelete { get; set; }

        public string ReserveNoOne { get; set; }

        public string ReserveNoTwo { get; set; }

        public string InstallMode { get; set; }

        public DateTime? ReceiveDate { get; set; }

        /// <summary>
        /// 检定状态
        /// </summary>
        public int? CalStatusID { get; set; }

        public string UUTCategoryName { get; set; }

        public string CustomerName { get; set; }

        public string NewCategoryID { get; set; }

        public string NewCustomerID { get; set; }

        /// <summary>
        /// Plain field: unlike IndustryNorm, setting SequenceNumber here calls no base class and
        /// raises nothing.
        /// </summary>
        int _SequenceNumber;

        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { _SequenceNumber = value; }
        }


        /// <summary>
        /// Returns null when UUTClassID is missing, otherwise the classification UUTTypeHelper
        /// gives for that ID.
        /// </summary>
        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            get
            {
                if (!UUTClassID.HasValue) return null;
                else
                    return UUTTypeHelper.GetUUTClassification(UUTClassID.Value);
            }
        }
        /// <summary>
        /// Returns null when UUTTypeID is missing, otherwise the type UUTTypeHelper gives for that
        /// ID.
        /// </summary>
        [NotMapped]
        public UUTType CurrentUUTType
        {
            get
            {
                if (!UUTTypeID.HasValue) return null;
                else return UUTTypeHelper.GetUUTType(UUTTypeID.Value);
            }

        }

        /// <summary>
        /// A null IsCycleCal does not stop the text from being built; only an explicit false does.
        /// </summary>
        [NotMapped]
        public string CalibrationIntervalString
        {
            get
            {
                // An explicit false, or a missing CalIntervalDateType or CalInterval, returns early;
                // otherwise both are read with .Value.
                if (IsCycleCal == false || !CalIntervalDateType.HasValue || !CalInterval.HasValue) return "";
                else
                {
                    var calDateType = CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                    // A parse result of null or None also gives an empty string.
                    if (calDateType == null || calDateType == CalibrationIntervalDateType.None) return "";
                    // Example: CalInterval 12 gives "12 " followed by the date type's string form.
                    return CalInterval.Value + " " + calDateType;
                }
            }
        }

        /// <summary>
        /// The format is chosen by instrument class first and then by the ToleranceType code; a
        /// code not listed for a class leaves result empty. Values go through string.Format as they
        /// are, so a null ToleranceSpan prints as nothing, e.g. code 10 with no span gives "%FS".
        /// </summary>
        [NotMapped]
        public string ToleranceString
        {
            get
            {
                if (!ToleranceType.HasValue) return "";
                else
                {
                    var result = "";

                    // Pressure codes: 10 is the span plus %FS, 20 an ASME grade from
                    // ToleranceReading, 30 the localized user-defined label, 40 a localized level,
                    // 50 a plus/minus span with the input unit.
                    if (UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                    {
                        switch (ToleranceType.Value)
                        {
                            case 10:
                                result = string.Format("{0}%FS", ToleranceSpan);
                                break;
                            case 20:
                                result = ASMEGradeType.Parse(ToleranceReading).Description;
                                break;
                            case 30:
                                result = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");
                                break;
                            case 40:
                                // A whole-number span is printed with one decimal in the current
                                // culture (1 becomes 1.0), while 0.25 is passed unchanged; a null
                                // span takes the else branch and prints empty.
                                if (ToleranceSpan != null && (ToleranceSpan % 1 == 0))
                                    result = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)ToleranceSpan).ToString("f1"));
                                else result = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan);
                                break;
                            case 50:
                                // Example: span 0.5 with input unit kPa gives "±0.5kPa", with no
                                // space between them.
                                result = string.Format("±{0}{1}", ToleranceSpan, InputSignalUnit);
                                break;
                        }
                        return result;
                    }
                    else if (UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
                    {

                        // A thermistor with Shotpin2 true returns early with two percentages, e.g.
                        // LRV 1 and URV 3 give "±1%(R) /±3%(B)"; a thermistor without it falls
                        // through to the normal switch.
                        if (UUTTypeID == UUTTypeConstant.T_THERMISTOR)
                        {
                            if (Shotpin2.HasValue && Shotpin2.Value)
                            {
                                return string.Format("±{0}%(R) /±{1}%(B)", OutputSignalLRV, OutputSignalURV);

                            }
                        }

                        // Temperature codes differ from pressure ones: 10 gives empty, 15 a level,
                        // 20 %FS, 30 the plus/minus span, 40 user-defined.
                        switch (ToleranceType.Value)
                        {
                            case 10:
                                result = "";
                                break;
                            case 15:
                                // Same whole-number rule as the pressure level case: 2 prints as
                                // 2.0.
                                if (ToleranceSpan != null && (ToleranceSpan % 1 == 0))
                                    result = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ((double)ToleranceSpan).ToString("f1"));
                                else result = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan);
                                break;
                            case 20:
                                result = string.Format("{0}%FS", ToleranceSpan);
                                break;
                            case 30:
                                result = string.Format("±{0}{1}", ToleranceSpan, InputSignalUnit);
                                break;
                            case 40:
                                result = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");
                                break;
                        }
                        return result;
                    }
                    else if (UUTClassID.HasValue && UUTClassificationConstant.IsProcessInstrument(UUTClassID.Value))
                    {
                        switch (ToleranceType.Value)
                        {
                            case 10:
                                result = string.Format("{0}%FS", ToleranceSpan);
                                break;
                            case 20:
                                result = ASMEGradeType.Parse(ToleranceReading).Description;
                                break;
                            case 30:
                                result = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERDEFINED");
                                break;
                            case 40:
                                // Unlike the pressure and temperature level cases, there is no
                                // one-decimal rule here, so a span of 1 prints as 1.
                                result = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), ToleranceSpan);
                                break;
                        }
                        return result;
                    }

                    else
                    {
                        // A missing class ID, or one outside these groups, gives an empty string
                        // whatever the tolerance code.
                        return "";
                    }
                }
            }
        }


        /// <summary>
        /// Field-by-field copy into a new UUT: computed display properties are not copied, only
        /// their source fields. A stored field added to this view needs a matching line here, or
        /// the UUT built from it will lack that value.
        /// </summary>
        public UUT ToDut()
        {
            var dut = new UUT();
            dut.ScheduleID = ScheduleID;
            dut.UUTID = UUTID;
            dut.UUTClassID = UUTClassID;
            dut.UUTTypeID = UUTTypeID;
            dut.UUTSubTypeID = UUTSubTypeID;
            dut.Name = Name;
            dut.FactoryNo = FactoryNo;
            dut.SampleNo = SampleNo;
            dut.ConsignationNo = ConsignationNo;
            dut.ManufacturerName = ManufacturerName;
            dut.ManufactureDate = ManufactureDate;
            dut.Model = Model;
            dut.WorkMedium = WorkMedium;
            dut.InstallLocation = InstallLocation;
            dut.ConnectionType = ConnectionType;
            dut.OtherInformation = OtherInformation;
            dut.Uncertainty = Uncertainty;
            dut.IsCycleCal = IsCycleCal;
            dut.CalInterval = CalInterval;
            dut.CalIntervalDateType = CalIntervalDateType;
            dut.CalDate = CalDate;
            dut.DueDate = DueDate;
            dut.Remark = Remark;
            dut.InputSignalTypeID = InputSignalTypeID;
            dut.InputSignalLRV = InputSignalLRV;
            dut.InputSignalURV = InputSignalURV;
            dut.InputSignalUnit = InputSignalUnit;
            dut.InputSignalString = InputSignalString;
            dut.OutputSignalTypeID = OutputSignalTypeID;
            dut.OutputSignalLRV = OutputSignalLRV;
            dut.OutputSignalURV = OutputSignalURV;
            dut.OutputSignalUnit = OutputSignalUnit;
            dut.OutputSignalString = OutputSignalString;
            // The property holds the raw ID, so the UUT gets the same ID and not the resolved
            // ServiceCondition text.
            dut.ServiceConditionID = ServiceConditionID;
            dut.ToleranceType = ToleranceType;
            dut.ToleranceReading = ToleranceReading;
            dut.ToleranceSpan = ToleranceSpan;
            dut.ToleranceUnit = ToleranceUnit;
            dut.Resolution = Resolution;
            dut.SensorType = SensorType;
            dut.TransferFuncation = TransferFuncation;
            dut.Shotpin = Shotpin;
            dut.Shotpin2 = Shotpin2;
            dut.CreateDate = CreateDate;
            dut.UpdateDate = UpdateDate;
            dut.Operator = Operator;
            dut.IsDelete = IsDelete;
            dut.ReserveNoOne = ReserveNoOne;
            dut.ReserveNoTwo = ReserveNoTwo;
            dut.InstallMode = InstallMode;
            dut.ReceiveDate = ReceiveDate;
            dut.CalStatusID = CalStatusID;
            // Only the category and customer IDs are carried over; UUTCategoryName and
            // CustomerName stay on this view.
            dut.NewCategoryID = NewCategoryID;
            dut.NewCustomerID = NewCustomerID;

            return dut;
        }




    }
}
