/*
 * Converts the string-valued test properties of an ACalTaskInfo into typed calibration settings
 * such as ranges, signals, accuracies, resolutions, subtypes and enum choices. Each method looks
 * up one key in task.TestProperties and, when the key is absent or its text is not one of the
 * recognised codes, falls back to a fixed default instead of failing. Range text is split by the
 * regex helpers at the bottom into low, high and unit strings, then parsed as invariant-culture
 * numbers. The pressure, temperature and humidity range parsers wrap ParseRange. The resolution
 * parsers take the range, signal and accuracy produced by the other parsers as inputs. No state is
 * kept between calls, and every regex is built fresh inside the method that uses it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BrasaVo.Common;
using BrasaVo.Common.Constants;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel;
using Selbera.Domain.Thermology;
using Cal2.Util;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Humiditys;
using Cal2.DomainModel.Common;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using PhysicalQuantityRange = Selbera.Domain.PhysicalQuantityRange;
using Unit = Selbera.Domain.Unit;
using RTDWireType = Cal2.DomainModel.Temperatures.RTDWireType;
using RTDComponentType = Cal2.DomainModel.Temperatures.RTDComponentType;
using SPRT_HR_Type = Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type;
using SPRT_LR_Type = Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type;
using SignalType = Cal2.DomainModel.SignalType;
using TransferFunction = Cal2.DomainModel.TransferFunction;
using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;

namespace BrasaVo.Converter.TaskPropertyParsers
{
    /// <summary>
    /// Static holder with no fields, so any parser may be called in any order. The only ordering is
    /// data flow: a caller must first obtain the range, signal or accuracy that the resolution and
    /// shot-pin methods take as arguments.
    /// </summary>
    public class TaskPropertyParser
    {
        /// <summary>
        /// Produces a numeric range with its unit from a range property, or from the task's Model
        /// text when that property is missing. Returns PhysicalQuantityRange.Empty whenever the
        /// text cannot be split or either endpoint is not a number.
        /// </summary>
        public static PhysicalQuantityRange ParseRange(ACalTaskInfo task, string testPropertyCode = "Range")
        {
            // The Model text is used only when the key is absent. A key that is present but empty
            // or malformed makes TryParseRange fail, and the result is Empty with no retry on
            // Model.
            var rangeString = task.Model;
            if (task.TestProperties.ContainsKey(testPropertyCode))
                rangeString = task.TestProperties[testPropertyCode];

            string low, high, unit;
            if (TryParseRange(rangeString, out low, out high, out unit))
            {
                double lower, upper;
                // Commas are turned into dots before an invariant-culture parse, so both decimal
                // marks are accepted. For example "0~1,6 bar" gives low "1,6"→"1.6", upper 1.6,
                // lower 0 and unit "bar".
                if (double.TryParse(low.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out lower) && double.TryParse(high.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out upper))
                {
                    // The endpoints are kept in the order written and are not compared, so
                    // "10~0MPa" yields lower 10 and upper 0.
                    return new PhysicalQuantityRange(lower, upper, Unit.Parse(unit));
                }
            }
            return PhysicalQuantityRange.Empty;
        }

        /// <summary>
        /// Reads a signal range from the given key into a Signal that starts as an electric 4–20 mA
        /// signal. Only LRV, URV and Unit are replaced, and only when both endpoints parse; Type
        /// always stays ElectricSignal.
        /// </summary>
        public static Signal ParseStringToSignal(ACalTaskInfo task, string testPropertyCode)
        {
            Signal singal = new Signal();
            singal.Type = SignalType.ElectricSignal; 
            singal.LRV = 4;
            singal.URV = 20;
            singal.Unit = "mA";

            if (task.TestProperties.ContainsKey(testPropertyCode))
            {
                string low, high, unit;
                if (TryParseRange(task.TestProperties[testPropertyCode], out low, out high, out unit))
                {
                    double lower, upper;
                    if (double.TryParse(low.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out lower) && double.TryParse(high.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out upper))
                    {
                        singal.LRV = lower;
                        singal.URV = upper;
                        // The unit comes straight from the regex unit group, which matches zero or
                        // more characters, so "0~10" sets Unit to the empty string rather than
                        // keeping "mA".
                        singal.Unit = unit;

                    }
                }

            }
         
            return singal;
        }
        /// <summary>
        /// Returns the stored text unchanged when the key exists and the empty string when it does
        /// not, so callers cannot tell a missing key from an empty value.
        /// </summary>
        public static string ParseString(ACalTaskInfo task ,string propertyCode)
        {
            string value = string.Empty;           
            if (task.TestProperties.ContainsKey(propertyCode))
            {
                return task.TestProperties[propertyCode];
            }
            return value;
        }

        /// <summary>
        /// NaN marks a missing key only. When the key exists but the text does not parse,
        /// double.TryParse writes 0 into value, so the result is 0. Parsing here uses the current
        /// culture, unlike the invariant-culture range parsing.
        /// </summary>
        public static double ParseStringToDouble(ACalTaskInfo task, string propertyCode)
        {
            double value = double.NaN;
            if (task.TestProperties.ContainsKey(propertyCode))
            {
                double.TryParse(task.TestProperties[propertyCode], out value);
            }
            return value;
        }

         /// <summary>
         /// Int32.MinValue marks a missing key. A present but non-integer value such as "1.5" or ""
         /// returns 0, because Int32.TryParse writes 0 on failure.
         /// </summary>
         public static Int32 ParseStringToInt(ACalTaskInfo task, string propertyCode)
         {
             Int32 value = Int32.MinValue;
             if (task.TestProperties.ContainsKey(propertyCode))
             {
                 Int32.TryParse(task.TestProperties[propertyCode], out value);
             }
             return value;
         }

        /// <summary>
        /// Treats a flag as on unless it is explicitly "0" or "false" in any letter case. A missing
        /// key, an empty value or any other text such as "no" all give true.
        /// </summary>
        public static Boolean ParseStringToBoolean(ACalTaskInfo task, string testPropertyCode)
        {
            if (task.TestProperties.ContainsKey(testPropertyCode))
            {
                string value = task.TestProperties[testPropertyCode];
                if (String.IsNullOrEmpty(value)) return true;
                if (value.Equals("0") || value.ToLower().Equals("false")) return false;
            }
            return true;
        }
 
        /// <summary>
        /// Maps the TransferFunction code "2" to Square and "3" to SquareRoot. Any other text, or a
        /// missing key, keeps Linear. The comparison is exact, so " 2" with a space stays Linear.
        /// </summary>
        internal static TransferFunction ParseTransferFunction(ACalTaskInfo task)
        {
            TransferFunction func = TransferFunction.Linear;

            if (task.TestProperties.ContainsKey("TransferFunction"))
            {
                string value = task.TestProperties["TransferFunction"];
                if (value.Equals(2.ToString()))  func = TransferFunction.Square;
                if (value.Equals(3.ToString()))  func = TransferFunction.SquareRoot;               
            }
            return func;
        }
        /// <summary>
        /// 解析校准周期字符串
        /// </summary>
        /// <param name="calCycleString">校准周期信息</param>
        /// <param name="calCycleValue">周期数</param>
        /// <param name="calCycleType">周期类型</param>
        /// <returns></returns>
        public static bool TryParseCalCycle(string calCycleString, out double calCycleValue,out CalibrationIntervalDateType calCycleType)
        {
            calCycleValue = 0;
            // These are the results reported when false is returned: a value of 0 and a null type.
            calCycleType = null;

            if (string.IsNullOrEmpty(calCycleString))
            {
                return false;
            }
            else
            {
                // The value is an optional minus sign, digits and an optional "." or "," fraction.
                // It is followed by optional whitespace and a run of letters or CJK ideographs
                // (U+4E00–U+9FA5) captured as the interval type.
                string valuePattern = @"(?<value>(-?\d+)([.,]\d+)?)";
                string unitPattern = @"(?<type>[\u4e00-\u9fa5A-Za-z]*)";
                string calCyclePattern = string.Format(@"{0}\s*({1})?", valuePattern, unitPattern);
                Regex reg = new Regex(calCyclePattern);

                // The pattern is not anchored, so the first number anywhere in the text is taken.
                // For example, "6 Months" gives value "6" and type "Months", while "1.5" alone
                // gives value "1.5" and an empty type.
                Match mtch = reg.Match(calCycleString);
                if (mtch.Success)
                {
                    string value = mtch.Groups["value"].Value;
                    string type = mtch.Groups["type"].Value;
                    // The number is parsed with the current culture's format, so the decimal mark
                    // it accepts follows the machine setting, unlike ParseRange.
                    bool succeedValueParse = double.TryParse(value, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out calCycleValue);
                    if (succeedValueParse)
                    {
                        // A bare number with no type text is treated as a count of months. For
                        // example, "12" gives 12 with Months.
                        if (string.IsNullOrEmpty(type))
                        {
                            calCycleType = CalibrationIntervalDateType.Months;
                        }
                        else
                        {
                            CalibrationIntervalDateType.TryParse(type, out calCycleType);
                        }
                        // Returns true once the number parses, whether or not
                        // CalibrationIntervalDateType.TryParse recognised the type text.
                        return true;
                    }
                }
                return false;
            }
        }
      
        /// <summary>
        /// Chooses the pressure sensor type from the PressureType key. Each of the four types
        /// accepts either its letter code or the matching label listed in the switch. Empty,
        /// missing or unlisted text keeps G.
        /// </summary>
        public static PressureSensorType ParsePressureSensorType(ACalTaskInfo task)
        {
            var sensorType = PressureSensorType.G;
            if (task.TestProperties.ContainsKey("PressureType"))
            {
                var value = task.TestProperties["PressureType"];
                if (!String.IsNullOrEmpty(value))
                {
                    switch (value)
                    {
                        case "G":
                        case "表压":
                            sensorType = PressureSensorType.G;
                            break;
                        case "A":
                        case "绝压":
                            sensorType = PressureSensorType.A;
                            break;
                        case "D":
                        case "差压":
                            sensorType = PressureSensorType.D;
                            break;
                        case "CP":
                        case "复合":
                            sensorType = PressureSensorType.CP;
                            break;
                    }
                }
            }
            return sensorType;                              
        }

        /// <summary>
        /// Reuses ParseRange and rebuilds the result as a PressureRange. The unit is converted
        /// through its display string with PressureUnit.Parse, so the parsed unit text must be one
        /// PressureUnit understands.
        /// </summary>
        public static PressureRange ParsePressureRange(ACalTaskInfo task,string rangePropertyCode = "Range")
        {
            var range = ParseRange(task, rangePropertyCode);
            if (range.IsEmpty()) return PressureRange.Empty;
            else return new PressureRange(range.LowerValue, range.UpperValue, PressureUnit.Parse(range.Unit.Display));
        }

        /// <summary>
        /// Builds a pressure accuracy in two steps. The AccuracyType key selects how the number is
        /// read. The number then comes from the accuracy key, or from the Model text when that key
        /// is missing, in which case it is always stored as FSPercent.
        /// </summary>
        public static PressureAccuracy ParsePressureAccuracy(ACalTaskInfo task,string accuracyPropertyCode = "Accuracy")
        {
            PressureAccuracy accuracy = new PressureAccuracy();

            string sType = "";
            if (task.TestProperties.ContainsKey("AccuracyType"))
                sType = task.TestProperties["AccuracyType"];
            var accuracyType = default(TaskAccuracyType);
            // When the text names no member, Enum.TryParse leaves the enum's default value. The
            // switch handles that value like any other, so it reaches the default branch only if
            // it matches none of the listed cases. Numeric strings are also accepted by
            // Enum.TryParse.
            Enum.TryParse<TaskAccuracyType>(sType, out accuracyType);
            switch (accuracyType)
            {
                case TaskAccuracyType.Level:
                    accuracy.Type = AccuracyType.Grade;
                    break;
                case TaskAccuracyType.Custom:
                    accuracy.Type = AccuracyType.Custom;
                    break;
                case TaskAccuracyType.VerificationLevel:
                    accuracy.Type = AccuracyType.VerificationLevel;
                    break;
                case TaskAccuracyType.FullSpan:
                    accuracy.Type = AccuracyType.FullSpan;
                    break;
                case TaskAccuracyType.FixedValue:
                    accuracy.Type = AccuracyType.FixedValue;      //机车压力表精度为固值
                    break;
                default:
                    // The fallback type depends on the product-wide ACalProductInfo.Company
                    // setting: FullSpan for one CompanyName value and VerificationLevel for all
                    // others.
                    accuracy.Type = ACalProductInfo.Company == CompanyName.Telveria ? AccuracyType.FullSpan : AccuracyType.VerificationLevel;       
                    break;
            }

            string acc = "";
            double tempAccuracy = 0;

            if ((int)task.TaskType == 100100 || (int)task.TaskType == 100105)
            {
                tempAccuracy = 1.6;
            }
            if (task.TestProperties.ContainsKey(accuracyPropertyCode))
            {
                acc = task.TestProperties[accuracyPropertyCode];
                // TryParseAccuracyValue keeps only digits and dots. For example, "1,0 %" becomes
                // "1.0", giving 1.0. A value with two dots such as "1.2.3" fails, and then nothing
                // is stored.
                if (TryParseAccuracyValue(acc, out tempAccuracy))
                {
                    // For these three types the number is a percentage of full scale. For example,
                    // "0.25" sets FSPercent to 0.25.
                    if ((accuracy.Type == AccuracyType.VerificationLevel || accuracy.Type == AccuracyType.FullSpan) || accuracy.Type == AccuracyType.FixedValue)
                    {
                        accuracy.FSPercent = tempAccuracy;
                    }
                    else if (accuracy.Type == AccuracyType.Grade)
                    {
                        var gradeType = ASMEGradeType.Unknow;
                        // The grade is taken from the integer part only, because the cast
                        // truncates toward zero. For example, 1.6 becomes "1", and the enum member
                        // with that numeral is looked up. On failure gradeType becomes the enum
                        // default.
                        Enum.TryParse<ASMEGradeType>(((int)tempAccuracy).ToString(), out gradeType);
                        accuracy.Grade = gradeType;
                    }
                }
            }
            else
            {
                // Falls back to an accuracy written after the range in the Model text. For
                // example, "(0~1.6)MPa 0.4" gives FSPercent 0.4, while a bare "0~1.6MPa" yields no
                // accuracy and FSPercent keeps its initial value.
                if (TryParseAccuracy(task.Model, out tempAccuracy))
                {
                    accuracy.FSPercent = tempAccuracy;
                }
            }             
            return accuracy;
        }

        /// <summary>
        /// Returns true, meaning the option is on, whenever the range is missing or empty or the
        /// key is absent. Otherwise it applies the same "0"/"false" rule as ParseStringToBoolean.
        /// </summary>
        public static bool ParseShotpin(ACalTaskInfo task, PressureRange range, string testPropertyCode = "Shotpin")
        {
            if (range == null || range.IsEmpty() || !task.TestProperties.ContainsKey(testPropertyCode)) return true;
            else
            {
                var value = task.TestProperties[testPropertyCode];
                if (String.IsNullOrEmpty(value)) return true;
                if (value.Equals("0") || value.ToLower().Equals("false")) return false;
                return true;
            }
        }

        /// <summary>
        /// An explicit Resolution property wins. Without one, a default is computed from the
        /// range's upper pressure and the FS percentage, but only for FullSpan or VerificationLevel
        /// accuracy. Every other case returns 0.
        /// </summary>
        public static double ParseDialPressureGaugeResolution(ACalTaskInfo task, PressureRange range, PressureAccuracy accuracy, string testPropertyCode = "Resolution")
        {
            var value = "";
            double defaultResolution = 0;
            if (task.TestProperties.ContainsKey(testPropertyCode))
            {
                value = task.TestProperties[testPropertyCode];
                // The text is parsed with the current culture. If it does not parse, TryParse
                // writes 0, so an unreadable explicit resolution gives 0 rather than a computed
                // default.
                double.TryParse(value, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out defaultResolution);
            }
            else
            {
                if (range != null && !range.IsEmpty() && accuracy != null)
                {
                    if (accuracy.Type == AccuracyType.FullSpan || accuracy.Type == AccuracyType.VerificationLevel)
                        return DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(range.Up.P, accuracy.FSPercent);
                }

            }
            return defaultResolution;
        }

        /// <summary>
        /// Describes the transmitter's output signal. Its default is an electric 4–20 mA signal. An
        /// OutputSignalType code can change only the signal kind, while the OutputSignalRange text
        /// can change only the limits and unit.
        /// </summary>
        internal static Signal ParseTransmitterOutputSignal(ACalTaskInfo task, string testPropertyCode = "OutputSignalRange")
        {
            Signal singal = new Signal();
            singal.Type = SignalType.ElectricSignal;
            singal.LRV = 4;
            singal.URV = 20;
            singal.Unit = "mA";
            string outputSignaltype = "";
            if (task.TestProperties.ContainsKey("OutputSignalType"))
            {               
                outputSignaltype = task.TestProperties["OutputSignalType"];
            }

            // Once OutputSignalType has any text, the method returns early with the 4–20 mA limits
            // and mA unit, even for pressure or temperature types, and the range key is never
            // read. Codes other than "1" and "2" keep ElectricSignal.
            if (!String.IsNullOrEmpty(outputSignaltype))
            {
                if (outputSignaltype.Equals(1.ToString()))
                    singal.Type = SignalType.Pressure;
                else if (outputSignaltype.Equals(2.ToString()))
                    singal.Type = SignalType.Temperature;
                return singal;
            }
            else
            {
                // This branch is reached only when the type code is missing or empty. The signal
                // then stays electric, and only its limits and unit may come from the range text.
                if (task.TestProperties.ContainsKey(testPropertyCode))
                {
                    string low, high, unit;
                    if (TryParseRange(task.TestProperties[testPropertyCode], out low, out high, out unit))
                    {
                        double lower, upper;
                        if (double.TryParse(low.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out lower) && double.TryParse(high.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out upper))
                        {
                            singal.LRV = lower;
                            singal.URV = upper;
                            singal.Unit = unit;
                        }
                    }
                }
                return singal;
            }            
        }

        /// <summary>
        /// SubType "2", "3" and "4" select the other transmitter subtypes. "1", any other text, or
        /// a missing key keep the first subtype constant.
        /// </summary>
        internal static UUTType ParsePressureTransmitterType(ACalTaskInfo task)
        {
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10030010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(2.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10030020);
                else if (value.Equals(3.ToString()))     //differential pressure       
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10030030);                
                else if (value.Equals(4.ToString()))     //different pressure flow   
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10030040);                    
            } 
            return subType;
        }

        /// <summary>
        /// Chooses a display resolution for a pressure transmitter. An explicit property wins;
        /// otherwise the resolution is derived from the allowed error span when accuracy is
        /// FullSpan or VerificationLevel. Any other case, including a null signal or accuracy,
        /// keeps 0.001.
        /// </summary>
        public static double ParsePressureTransmitterResolution(ACalTaskInfo task, PressureRange range, Signal outputSignal, PressureAccuracy accuracy, string testPropertyCode = "Resolution")
        {
            var value = "0.001";
            double defaultResolution = 0.001;
            if (task.TestProperties.ContainsKey(testPropertyCode))
            {
                value = task.TestProperties[testPropertyCode];               
                // An explicit value that fails to parse with the current culture becomes 0,
                // because TryParse overwrites the 0.001 default.
                double.TryParse(value, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out defaultResolution);
            }
            else
            {
                if (outputSignal != null && accuracy != null)
                {
                    if (accuracy.Type == AccuracyType.FullSpan || accuracy.Type == AccuracyType.VerificationLevel)
                    {
                        double lrv = outputSignal.LRV;
                        double urv = outputSignal.URV;
                        // A pressure-output transmitter measures its span in pressure units, so
                        // the input range replaces the signal limits when a range is supplied.
                        // Otherwise the signal's own LRV and URV are used.
                        if (outputSignal.Type == SignalType.Pressure)
                        {
                            if (range != null)
                            {
                                lrv = range.Down.P;
                                urv = range.Up.P;
                            }        
                        }                        
                        // The allowed error is the span times the percentage. For example, a 4–20
                        // mA signal at 0.5 % gives 16 × 0.5 / 100 = 0.08, and a 0–1.6 pressure
                        // range at 0.5 % gives 0.008.
                        double deltaValue = Math.Abs(urv - lrv) * accuracy.FSPercent / 100;                       
                        // The error value is passed to DecimalDigitsRound.GetDataDigits, and that
                        // digit count is passed to DataLengthRound.GetResolution, which together
                        // set the final step.
                        defaultResolution =  DataLengthRound.GetResolution(DecimalDigitsRound.GetDataDigits(deltaValue));
                    }
                }                
            }
            return defaultResolution;
        }

        /// <summary>
        /// Code "2" selects OptimizedMagnetism. "1", any other text, or a missing key give
        /// DirectOperated.
        /// </summary>
        internal static ElectricContactPressureGaugeType ParseElectricContactPressureGaugeType(ACalTaskInfo task)
        {
            ElectricContactPressureGaugeType result = ElectricContactPressureGaugeType.DirectOperated;
            if (task.TestProperties.ContainsKey("ElectricContactPressureGaugeType"))
            {
                string value = task.TestProperties["ElectricContactPressureGaugeType"];
                if (value.Equals(1.ToString()))
                {
                    result = ElectricContactPressureGaugeType.DirectOperated;
                }
                else if (value.Equals(2.ToString()))
                {
                    result = ElectricContactPressureGaugeType.OptimizedMagnetism;
                }
            }
            return result;
        }

        /// <summary>
        /// Code "2" selects ThreeAdjustment. "1", any other text, or a missing key give
        /// TwoAdjustment.
        /// </summary>
        internal static ElectricContactPressureGaugeAdjustType ParseElectricContactPressureGaugeAdjustType(ACalTaskInfo task)
        {
            ElectricContactPressureGaugeAdjustType adjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
            if (task.TestProperties.ContainsKey("ElectricContactPressureGaugeAdjustType"))
            {
                string value = task.TestProperties["ElectricContactPressureGaugeAdjustType"];
                if (value.Equals(1.ToString()))
                {
                    adjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
                }
                else if (value.Equals(2.ToString()))
                {
                    adjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                }
            }
            return adjustType;
        }

        /// <summary>
        /// 解析精密压力表新的分型变更：流体包括气体和油液两种类型
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        internal static UUTType ParsePrecisionPressureGaugeType(ACalTaskInfo task)
        {
            // SubType "2" picks the second subtype. "1", any other text, or a missing key leave
            // the first.
            UUTType subType = UUTTypeHelper.GetUUTSubType(10011001);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(1.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(10011001);
                else if (value.Equals(2.ToString()))     //liquid       
                    subType = UUTTypeHelper.GetUUTSubType(10011002);
            }                     
            return subType;
        }

        internal static UUTType ParseLocomotivePressureGaugeType(ACalTaskInfo task)
        {
            // SubType "2" picks the alternate locomotive gauge subtype. Everything else keeps the
            // first subtype constant.
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100100010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(1.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100100010);
                else if (value.Equals(2.ToString()))     //threedimension       
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100100020);
            }
            return subType;       
        }

        internal static UUTType ParsePressureSwitchType(ACalTaskInfo task)
        {
            // SubType "1" and "2" select the vacuum and differential switch subtypes. "0", other
            // text, or a missing key keep the first constant.
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10040010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10040010);
                else if (value.Equals(1.ToString()))     //vacuum
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10040020);
                else if (value.Equals(2.ToString()))     //differential  
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10040030);
            }                     
            return subType;
        }

        /// <summary>
        /// Reads the key named by the caller. "2" gives UnRegulate, and "1", other text, or a
        /// missing key give Regulate.
        /// </summary>
        internal static RegulateType ParseRegulateType(ACalTaskInfo task, string testPropertyCode)
        {
            RegulateType regulateType = RegulateType.Regulate;
            if (task.TestProperties.ContainsKey(testPropertyCode))
            {
                string value = task.TestProperties[testPropertyCode];
                if (value.Equals(1.ToString()))
                    regulateType = RegulateType.Regulate;
                else if (value.Equals(2.ToString()))     //UnRegulate
                    regulateType = RegulateType.UnRegulate;
            }                      
            return regulateType;
        }

        /// <summary>
        /// SubType "1" selects the piezoresistive sensor subtype. Any other value or a missing key
        /// keeps the first constant.
        /// </summary>
        internal static UUTType ParsePressureSensorSubType(ACalTaskInfo task)
        {
            //判断是否有传感器子类型，如果有，则该任务是压力传感器。
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10060010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10060010);
                else if (value.Equals(1.ToString()))     //piezoresistive
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10060020);
            }
            return subType;
        }

        /// <summary>
        /// Reads the same SubType key as the subtype parsers, but maps it to a linearity kind. "1"
        /// gives FixedPointNonlinear, "2" gives NonFixedPointNonlinear, and anything else gives
        /// Linear.
        /// </summary>
        internal static SensorLinearType ParseSensorLinearType(ACalTaskInfo task)
        {
            var type = SensorLinearType.Linear;
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    type = SensorLinearType.Linear;
                else if (value.Equals(1.ToString()))     //non-linear
                    type = SensorLinearType.FixedPointNonlinear;
                else if (value.Equals(2.ToString()))     //digital transform
                    type = SensorLinearType.NonFixedPointNonlinear;
            }
            return type;
        }

        /// <summary>
        /// Also reads the SubType key. Here "1" gives LeastSquareLine, so the same text means
        /// different things depending on which method the caller picks. Anything other than "1"
        /// gives EndpointTranslationLine.
        /// </summary>
        internal static SensorWorkLine ParseSensorWorkLine(ACalTaskInfo task)
        {
            var type = SensorWorkLine.EndpointTranslationLine;
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    type = SensorWorkLine.EndpointTranslationLine;
                else if (value.Equals(1.ToString()))
                    type = SensorWorkLine.LeastSquareLine;
            }
            return type;
        }
        
        internal static UUTType ParseSphygmomanometerSubType(ACalTaskInfo task)
        {
            // SubType "1" selects the second subtype. Anything else keeps the first.
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10080001);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10080001);
                else if (value.Equals(1.ToString()))     //flapping
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_10080002);
            }
            return subType;        
        }

        /// <summary>
        /// Builds the converter's input signal from the OutputSignalRange key. It starts as an
        /// electric 4–20 mA signal, and the limits and unit are replaced only when both endpoints
        /// of the range parse.
        /// </summary>
        internal static Signal ParseIPConvertersInputSignal(ACalTaskInfo task)
        {
            Signal singal = new Signal();
            singal.Type = SignalType.ElectricSignal;
            singal.LRV = 4;
            singal.URV = 20;
            singal.Unit = "mA";

            if (task.TestProperties.ContainsKey("OutputSignalRange"))
            {
                string low, high, unit;
                if (TryParseRange(task.TestProperties["OutputSignalRange"], out low, out high, out unit))
                {
                    double lower, upper;
                    if (double.TryParse(low.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out lower) && double.TryParse(high.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out upper))
                    {               
                        singal.LRV = lower;
                        singal.URV = upper;
                        singal.Unit = unit;
                    }
                }
            }

            return singal;       
        }

        internal static UUTType ParseAneroidBarometerSubType(ACalTaskInfo task)
        {
            //判断是否有传感器子类型，如果有，则该任务是空盒气压表。
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100120000);
            // SubType "1" to "4" each select one of the other barometer subtypes. "0", other text,
            // or a missing key keep the first constant.
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100120000);
                else if (value.Equals(1.ToString()))     //GYQSY
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100120005);
                else if (value.Equals(2.ToString()))     //JZYQ
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100120010);   
                else if (value.Equals(3.ToString()))     //DZSTY
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100120015); 
                else if (value.Equals(4.ToString()))     //JBQY
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_100120020);
            }
            return subType;        
        }

        /// <summary>
        /// Same flow as ParsePressureRange. The unit display string must be one
        /// TemperatureUnit.Parse accepts.
        /// </summary>
        public static TemperatureRange ParseTemperatureRange(ACalTaskInfo task, string rangePropertyCode = "Range")
        {
            var range = ParseRange(task, rangePropertyCode);
            if (range.IsEmpty()) return TemperatureRange.Empty;
            else return new TemperatureRange(range.LowerValue, range.UpperValue, TemperatureUnit.Parse(range.Unit.Display));
        }

        internal static UUTType ParseNobleMetalTCSubType(ACalTaskInfo task)
        {
            //判断如果有贵金属热偶子类型，
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20000001);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20000001);
                else if (value.Equals(1.ToString()))     //O type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20000002);
                else if (value.Equals(2.ToString()))     //B type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20000003);
            }
            return subType;    
        }

        internal static UUTType ParsePressureFilledThermometerSubType(ACalTaskInfo task)
        {
            //判断是否有液压式温度表子类型，如果有，则该任务是液压式温度表。
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21001010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21001010);
                else if (value.Equals(1.ToString()))     //Gas
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21001020);
                else if (value.Equals(2.ToString()))     //Steam
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21001030);
            }
            return subType;     
        }

        /// <summary>
        /// Builds a temperature accuracy from a type key and a value key, both of which the caller
        /// can rename. The type decides whether the value is one number, a low/high pair, or not
        /// read at all.
        /// </summary>
        public static TemperatureAccuracy ParseTemperatureAccuracy(ACalTaskInfo task, string typePropertyCode = "AccuracyType", string accuracyPropertyCode = "Accuracy")
        {
            TemperatureAccuracy accuracy = new TemperatureAccuracy();

            string sType = "";
            if (task.TestProperties.ContainsKey(typePropertyCode))
                sType = task.TestProperties[typePropertyCode];
            var accuracyType = default(TemperatureTaskAccuracyType);
            Enum.TryParse<TemperatureTaskAccuracyType>(sType, out accuracyType);
            // There is no default branch. If the text maps to none of these cases, accuracy.Type
            // keeps whatever the new TemperatureAccuracy already holds.
            switch (accuracyType)
            {
                case TemperatureTaskAccuracyType.ACalLevel:
                    accuracy.Type = TemperatureAccuracyType.ACalLevel;
                    break;                
                case TemperatureTaskAccuracyType.RegularLevel:
                    accuracy.Type = TemperatureAccuracyType.RegularLevel;
                    break;
                case TemperatureTaskAccuracyType.FullSpan:
                    accuracy.Type = TemperatureAccuracyType.FullSpan;
                    break;
                case TemperatureTaskAccuracyType.FixedValue:
                    accuracy.Type = TemperatureAccuracyType.FixedValue;
                    break;
                case TemperatureTaskAccuracyType.Range:
                    accuracy.Type = TemperatureAccuracyType.Range;           
                    break;
                case TemperatureTaskAccuracyType.Deadband:
                    accuracy.Type = TemperatureAccuracyType.Deadband;           
                    break;
            }

            string acc = "";
            if (task.TestProperties.ContainsKey(accuracyPropertyCode))
            {
                acc = task.TestProperties[accuracyPropertyCode];
                // These types take one number. The text goes through TryParseAccuracyValue, so
                // "±0.5℃" gives Value 0.5. Value is left unset when the text has more than one dot
                // or no digits.
                if ((accuracy.Type == TemperatureAccuracyType.RegularLevel || accuracy.Type == TemperatureAccuracyType.FullSpan)
                    || accuracy.Type == TemperatureAccuracyType.FixedValue)
                {
                    double tempAccuracy = 0;
                    if (TryParseAccuracyValue(acc, out tempAccuracy))
                    {
                        accuracy.Value = tempAccuracy;
                    }
                }
                else if (accuracy.Type == TemperatureAccuracyType.Deadband || accuracy.Type == TemperatureAccuracyType.Range)
                {
                    // Deadband and Range accuracies are written as a range under the same key. For
                    // example, "-0.5~0.5℃" gives Value -0.5 and Value2 0.5. ACalLevel and unmapped
                    // types do not read the value.
                    var range = ParseRange(task, accuracyPropertyCode);
                    if (!range.IsEmpty())
                    {
                        accuracy.Value = range.LowerValue;
                        accuracy.Value2 = range.UpperValue;
                    }
                }
            }        
            return accuracy;
        }      

        internal static UUTType ParseCheapMetalTCSubType(ACalTaskInfo task)
        {
            //判断如果有廉金属热偶子类型
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20010001);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20010001);
                else if (value.Equals(1.ToString()))     //J type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20010002);
                else if (value.Equals(2.ToString()))     //K type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20010003);
                else if (value.Equals(3.ToString()))     //T type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20010004);
                else if (value.Equals(4.ToString()))     //E type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20010005);
                else if (value.Equals(5.ToString()))     //P-P type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20011001);
                else if (value.Equals(6.ToString()))     //P-R type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20011002);
                else if (value.Equals(7.ToString()))     //P-N type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20011003);
                else if (value.Equals(8.ToString()))     //N-N type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20011004);
                else if (value.Equals(9.ToString()))     //R-S type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20011005);
                else if (value.Equals(10.ToString()))    //W-Re3-W-Re25 type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20011006);
                else if (value.Equals(11.ToString()))    //W-Re26-W-Re26 type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20011007);
            }
            return subType;    
        }

        internal static UUTType ParseGlassBodyThermometerSubType(ACalTaskInfo task)
        {
            //判断是否有玻壳式温度表子类型，如果有，则该任务是玻壳式温度表。
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21005010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21005010);
                else if (value.Equals(1.ToString()))     //JYB
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21005020);
                else if (value.Equals(2.ToString()))     //ZQB
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21005030);
            }
            return subType;    
        }

        internal static UUTType ParseGlassLiquidThermometerSubType(ACalTaskInfo task)
        {
            //判断是否有泄露液体温度计子类型，如果有，则该任务是玻璃液体温度计。
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21000010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21000010);
                else if (value.Equals(1.ToString()))     //JYB
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21000020);
                else if (value.Equals(2.ToString()))     //ZQB
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_21000030);
            }
            return subType;    
        }

        /// <summary>
        /// Code "1" gives Precision. "0", other text, or a missing key give General.
        /// </summary>
        internal static GlassLiquidThermometerCalibrationLevel ParseGlassLiquidThermometerCalibrationGrade(ACalTaskInfo task)
        {
            var level = GlassLiquidThermometerCalibrationLevel.General;
            if (task.TestProperties.ContainsKey("GlassLiquidThermometerCalibrationLevel"))
            {
                string value = task.TestProperties["GlassLiquidThermometerCalibrationLevel"];
                if (value.Equals(0.ToString()))
                    level = GlassLiquidThermometerCalibrationLevel.General;
                else if (value.Equals(1.ToString()))     //Precision
                    level = GlassLiquidThermometerCalibrationLevel.Precision;
            }
            return level;
        }

        /// <summary>
        /// Codes "1" and "2" select partial immersion and full immersion with partial calibration.
        /// Anything else gives FullThermometer.
        /// </summary>
        internal static ThermometerImmersionMode ParseThermometerImmersionModel(ACalTaskInfo task)
        {
            ThermometerImmersionMode model = ThermometerImmersionMode.FullThermometer;
            if (task.TestProperties.ContainsKey("ThermometerImmersion"))
            {
                string value = task.TestProperties["ThermometerImmersion"];
                if (value.Equals(0.ToString()))
                    model = ThermometerImmersionMode.FullThermometer;
                else if (value.Equals(1.ToString()))     
                    model = ThermometerImmersionMode.PartialThermometer;
                else if (value.Equals(2.ToString()))
                    model = ThermometerImmersionMode.FullThermometerAndPartialCal;
            }
            return model;
        }

        /// <summary>
        /// The codes are not in wire-count order. "0" gives Wire2, "1" gives Wire2To4, "2" gives
        /// Wire3, and "3" gives Wire4. Unknown text or a missing key gives Wire2.
        /// </summary>
        internal static RTDWireType ParseRTDWireType(ACalTaskInfo task)
        {
            RTDWireType type = RTDWireType.Wire2;
            if (task.TestProperties.ContainsKey("WireType"))
            {
                string value = task.TestProperties["WireType"];
                if (value.Equals(0.ToString()))
                    type = RTDWireType.Wire2;
                else if (value.Equals(2.ToString()))
                    type = RTDWireType.Wire3;
                else if (value.Equals(3.ToString()))
                    type = RTDWireType.Wire4;
                else if (value.Equals(1.ToString()))
                    type = RTDWireType.Wire2To4;
            }
            return type;
        }

        /// <summary>
        /// "1" gives Membrane. "0", other text, or a missing key give WireWound.
        /// </summary>
        internal static RTDComponentType ParseComponentType(ACalTaskInfo task)
        {
            var type = RTDComponentType.WireWound;
            if (task.TestProperties.ContainsKey("GlassLiquidThermometerCalibrationLevel"))
            {
                string value = task.TestProperties["GlassLiquidThermometerCalibrationLevel"];
                if (value.Equals(0.ToString()))
                    type = RTDComponentType.WireWound;
                else if (value.Equals(1.ToString()))     //thin film
                    type = RTDComponentType.Membrane;
            }
            return type;
        }

        /// <summary>
        /// "1" gives A5B5. "0", other text, or a missing key give A4B4.
        /// </summary>
        internal static SPRT_LR_Type ParseSPRTLRType(ACalTaskInfo task)
        {
            var type = SPRT_LR_Type.A4B4;
            if (task.TestProperties.ContainsKey("SPRT_LR_Type"))
            {
                string value = task.TestProperties["SPRT_LR_Type"];
                if (value.Equals(0.ToString()))
                    type = SPRT_LR_Type.A4B4;
                else if (value.Equals(1.ToString()))     
                    type = SPRT_LR_Type.A5B5;
            }
            return type;
        }

        /// <summary>
        /// Codes "0" to "5" walk down the listed coefficient sets from A11. Any other text or a
        /// missing key gives A11.
        /// </summary>
        internal static SPRT_HR_Type ParseSPRTHRType(ACalTaskInfo task)
        {
            var type = SPRT_HR_Type.A11;
            if (task.TestProperties.ContainsKey("SPRT_HR_Type"))
            {
                string value = task.TestProperties["SPRT_HR_Type"];
                if (value.Equals(0.ToString()))
                    type = SPRT_HR_Type.A11;
                else if (value.Equals(1.ToString()))     
                    type = SPRT_HR_Type.A10;
                else if (value.Equals(2.ToString()))
                    type = SPRT_HR_Type.A9B9;
                else if (value.Equals(3.ToString()))
                    type = SPRT_HR_Type.A8B8;
                else if (value.Equals(4.ToString()))
                    type = SPRT_HR_Type.A7B7C7;
                else if (value.Equals(5.ToString()))
                    type = SPRT_HR_Type.A6B6C6D6W660_323;
            }
            return type;
        }

        internal static UUTType ParseTemperatureSwitchType(ACalTaskInfo task)
        {
            //判断是否有温度开关子类型，如果有，则该任务是温度开关。
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000010);
                else if (value.Equals(1.ToString()))     //bimetallic
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000020);
                else if (value.Equals(2.ToString()))     //expansion
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000030);
                else if (value.Equals(3.ToString()))     //manometric
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000040);
            }
            return subType;    
        }

        internal static UUTType ParseTemperatureIndicationControllerSubType(ACalTaskInfo task)
        {
            // SubType "1" to "5" pick the other indicator subtypes. Any other text or a missing
            // key keeps the first constant.
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000001);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000001);
                else if (value.Equals(1.ToString()))     //t
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000003);
                else if (value.Equals(2.ToString()))     //pt100
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000005);
                else if (value.Equals(3.ToString()))     //Cu50
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000007);
                else if (value.Equals(4.ToString()))     //Cu100
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000009);
                else if (value.Equals(5.ToString()))     //Pt500
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22000011);               
            }
            return subType;    
        }

        internal static UUTType ParseTemperatureTransmitterType(ACalTaskInfo task)
        {
            // SubType "2", "3" and "4" select the other transmitter subtypes. "1" or anything else
            // keeps the first.
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22001010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(2.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22001020);
                else if (value.Equals(3.ToString()))     //heatRedistance       
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22001030);
                else if (value.Equals(4.ToString()))     //thermocouple   
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_22001040);
            }
            return subType;
        }

        internal static UUTType ParseThermistorSubType(ACalTaskInfo task)
        {
            //判断是否热敏电阻子类型
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20040010);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(0.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20040010);
                else if (value.Equals(1.ToString()))     //O type
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_20040020);
            }
            return subType;    
        }

        /// <summary>
        /// Only the two numbers from ParseRange are kept. The unit is always RH, whatever unit text
        /// the range carried.
        /// </summary>
        public static HumidityRange ParseHumidityRange(ACalTaskInfo task, string rangePropertyCode = "Range")
        {
            var range = ParseRange(task, rangePropertyCode);
            if (range.IsEmpty()) return HumidityRange.Empty;
            else return new HumidityRange(range.LowerValue, range.UpperValue, HumidityUnit.RH);
        }

        internal static UUTType ParseHumiditySensorType(ACalTaskInfo task)
        {
            // SubType "2" selects the capacitance sensor. "1", other text, or a missing key keep
            // the first constant.
            UUTType subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_60004001);
            if (task.TestProperties.ContainsKey("SubType"))
            {
                string value = task.TestProperties["SubType"];
                if (value.Equals(1.ToString()))
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_60004001);
                else if (value.Equals(2.ToString()))     //capacitance type humidity sensor       
                    subType = UUTTypeHelper.GetUUTSubType(ACalPressureUUTTypes.UUTType_60004002);
            }
            return subType;
        }
        #region Parse Helper

        /// <summary>
        /// Splits range text into low, high and unit strings without converting them. All three out
        /// values stay null when it returns false.
        /// </summary>
        static bool TryParseRange(string rangeString, out string rangeLow, out string rangeHigh, out string rangeUnit)
        {
            rangeLow = null;
            rangeHigh = null;
            rangeUnit = null;

            if (string.IsNullOrEmpty(rangeString)) return false;
            Regex regexRange = new Regex(GetRegexRangePattern());
            // The match is unanchored, so leading words are skipped. For example, "Range
            // (0～1.6)MPa" yields "0", "1.6" and "MPa".
            Match match = regexRange.Match(rangeString);
            if (match.Success)
            {
                rangeLow = match.Groups["low"].Value;
                rangeHigh = match.Groups["high"].Value;
                // The unit group uses *, so on success it is never null. For a text like "0~10" it
                // is the empty string.
                rangeUnit = match.Groups["unit"].Value;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Finds an accuracy number standing alone in Model-style text. The optional range in front
        /// is allowed but not returned.
        /// </summary>
        public static bool TryParseAccuracy(string modelString, out double accuracy)
        {
            accuracy = 0;
            if (string.IsNullOrEmpty(modelString)) return false;

            Regex regexRange = new Regex(GetRegexAccuracyPattern());
            Match match = regexRange.Match(modelString);
            if (match.Success)
            {
                string tmpAccuracy = match.Groups["accuracy"].Value;
                // Comma decimals are turned into dots before the invariant parse, and a leading
                // "+" or "-" is part of the captured text. A leading "±" is captured too but is
                // not a sign double.TryParse accepts, so such a value makes the method return
                // false.
                bool succeedAccuracyParse = double.TryParse(tmpAccuracy.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out accuracy);
                if (succeedAccuracyParse)
                {
                    return true;
                }
            }
            return false;
        }

        static string GetRegexRangePattern()
        {
            // Each endpoint is an optional minus sign, digits and an optional "." or "," fraction.
            // A negative low such as "-0.1-0.6" still splits because the separator follows the
            // first number.
            string lowPattern = @"(?<low>(-?\d+)([.,]\d+)?)";
            string highPattern = @"(?<high>(-?\d+)([.,]\d+)?)";
            // The unit may contain letters, digits, slash, degree marks, the Celsius and
            // Fahrenheit signs and middle dots, so "m/s" or "kg·m" stay whole.
            string unitPattern = @"(?<unit>[·•/°℃℉A-Za-z0-9]*)";
            // The brackets around the pair are optional and may be ASCII or full-width. The
            // separator may be an ASCII or full-width hyphen or tilde, with spaces allowed around
            // each part.
            return string.Format(@"[(（]?\s*{0}\s*[\-－~～]\s*{1}\s*[)）]?\s*{2}", lowPattern, highPattern, unitPattern);
        }

        static string GetRegexAccuracyPattern()
        {
            string accuracyPattern = @"(?<accuracy>((-|\+|±)?\d+)([.,]\d+)?)";
            // The lookbehind stops a number that follows a digit, mark or separator from being
            // taken, and the lookahead stops one that is followed by a separator. Together they
            // stop a range endpoint being taken as accuracy, so "0~1.6MPa" alone finds no match.
            return string.Format(@"({0})?\s*(?<![\d.,\-－~～]){1}(?![\d.,]|\s*[\-－~～])", GetRegexRangePattern(), accuracyPattern);
        }

        static bool TryParseAccuracyValue(string accuracyStr, out double value)
        {
            value = 0;
            if (!string.IsNullOrEmpty(accuracyStr))
            {
                // A comma decimal mark is read as '.', then every character except digits and '.'
                // is stripped, so a value like "±0.5%" becomes "0.5"; signs and units are removed
                // before the format check below.
                accuracyStr = Regex.Replace(accuracyStr.Replace(',', '.'), @"[^\d.\d]", "");
                // After stripping only digits and dots remain, so this check rejects only text
                // with more than one dot. An empty result still passes here but then fails in
                // double.TryParse, returning false.
                if (Regex.IsMatch(accuracyStr, @"^[+-]?\d*[.]?\d*$"))
                {
                    // The invariant culture makes "." the only decimal mark, which matches the
                    // earlier comma-to-dot replacement.
                    return double.TryParse(accuracyStr, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                }
            }
            return false;
        }
        #endregion
    }
}
