/*
 * Turns text values into typed data on a calibration-device object (UUT), one static setter per
 * kind of field, each called with a SetPropertyValueArgs that bundles the target instance, the
 * PropertyInfo being set, the raw Value and a ValidateResult. Most setters first reduce the text
 * to the inner text of its first [..] group with TryGetVariables. They then pull a number, a
 * yes/no word, a range such as "(0~1.6)MPa" or a localized label out of it with
 * TryGetFirstMatchedValue or TryParseRange, and parse numbers with the current or the invariant
 * culture. Results are written either through the PropertyInfo or straight onto UUT members, and
 * the verdict goes into args.ValidateResult.IsValid. In most setters empty text counts as valid
 * and changes nothing. Several setters read UUT fields written by others (UUTTypeID, the input
 * signal range, TemperatureSensorTypeID, the selected accuracy type), so those must be set first.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.UUT.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Cal2.Wpf.Modules.UUT.Constants;

namespace Cal2.Wpf.Modules.UUT.Utils
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Holds only static members. Every Set* method takes one SetPropertyValueArgs, returns void
    /// and reports its outcome only through args.ValidateResult.IsValid. Some of them return early
    /// on a guard, or on unmatched text, without touching IsValid at all, so the caller's prior
    /// value stands in those cases.
    /// </summary>
    public class SetPropertyValueHelper
    {
        /// <summary>
        /// Plugged into YES_PATTERN as one of the alternatives that mean true.
        /// </summary>
        public const string TRUE_VALUE = "1";
        /// <summary>
        /// Plugged into NO_PATTERN as one of the alternatives that mean false.
        /// </summary>
        public const string FALSE_VALUE = "0";
        /// <summary>
        /// Regex-escaped opening bracket, used as the lookbehind in TryGetVariables so the bracket
        /// itself is not part of the captured text.
        /// </summary>
        public const string VAR_PATTERN_START = @"\[";
        /// <summary>
        /// Regex-escaped closing bracket, used as the lookahead in TryGetVariables. With both
        /// bracket patterns, "[abc]" yields "abc".
        /// </summary>
        public const string VAR_PATTERN_END = @"\]";
        /// <summary>
        /// Optional sign, a digit run, then any number of digits each optionally preceded by one
        /// ',' or '.'. The pattern is unanchored, so the first numeric run in the text is taken:
        /// "approx -1,234.5 units" gives "-1,234.5", and "1.0ppm" gives "1.0".
        /// </summary>
        public const string DOUBLE_PATTERN = @"(-|\+)?\d+([,.]?\d)*";
        /// <summary>
        /// Optional sign and digits only, with no separator, so "2.7mA" yields "2" (the fraction is
        /// dropped by the pattern, not rounded) and "-12" yields "-12".
        /// </summary>
        public const string INT_PATTERN = @"(-|\+)?\d+";

        /// <summary>
        /// Alternation of the localized yes word, "1" and "Y", built once when the class is first
        /// used, so a later language switch does not change it. Matching is by substring and
        /// callers pass IgnoreCase, so "yes", "10" and "by" all count as a yes match.
        /// </summary>
        public static readonly string YES_PATTERN = $"{LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES")}|{TRUE_VALUE}|Y";
        /// <summary>
        /// Alternation of the localized no word, "0" and "N". Callers test YES_PATTERN first, so
        /// text matching both sets, such as "10", is read as yes.
        /// </summary>
        public static readonly string NO_PATTERN = $"{LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO")}|{FALSE_VALUE}|N";
        private static ThermistorThermometerIndicator ThermistorThermometerTechnicalIndicator = new ThermistorThermometerIndicator();


        /// <summary>
        /// Writes the text as-is, or the inner text of its first [..] group, through the
        /// PropertyInfo and always reports valid. A null Value stays null and is written as null;
        /// "[]" writes an empty string. The target property must accept a string.
        /// </summary>
        public static void SetString(SetPropertyValueArgs args)
        {
            string stringValue = args.Value?.ToString();
            List<string> variables;
            // Only the first bracket group is kept: "a[b]c[d]" becomes "b". Text without any
            // bracket pair passes through unchanged.
            if (TryGetVariables(stringValue, out variables))
                stringValue = variables.First();

            args.PropertyInfo.SetValue(args.Instance, stringValue);
            args.ValidateResult.IsValid = true;
        }

        /// <summary>
        /// Sets a double property from text in three stages: bracket extraction, first numeric run
        /// via DOUBLE_PATTERN, then culture-aware parsing. The value is boxed as double for
        /// PropertyInfo.SetValue, so the target must be a double or double? property. Text that
        /// parses is written and valid; text that does not parse leaves the property unchanged and
        /// is invalid unless it is empty.
        /// </summary>
        public static void SetDouble(SetPropertyValueArgs args)
        {

            string stringValue = args.Value?.ToString();
            List<string> variables;
            if (TryGetVariables(stringValue, out variables))
                stringValue = variables.First();

            // 嘗試匹配是否有數字, 有數字的話只取數字, 例如1.0ppm的話, 只會取1.0
            string matchValue;
            // When the text holds no digits at all, the whole string reaches TryParse. With
            // NumberStyles.Any that can still succeed for the culture's NaN or infinity symbols,
            // but plain words fail and are reported invalid.
            if (TryGetFirstMatchedValue(stringValue, DOUBLE_PATTERN, RegexOptions.None, out matchValue))
                stringValue = matchValue;

            double doubleValue = 0;
            // NumberStyles.Any with the current culture allows group separators and a currency
            // symbol. On a machine whose decimal separator is '.', the matched "1,5" parses as 15,
            // not 1.5. On a ',' machine the same text is 1.5.
            bool result = double.TryParse(
                stringValue,
                NumberStyles.Any,
                NumberFormatInfo.CurrentInfo,
                out doubleValue);

            if (result)
            {
                args.PropertyInfo.SetValue(args.Instance, doubleValue);
                args.ValidateResult.IsValid = true;
            }
            else
            {
                // Empty text here means a null Value, an empty string, or an empty bracket group
                // "[]". These count as valid and leave the property untouched. Any other
                // unparsable text is rejected.
                if (string.IsNullOrEmpty(stringValue))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Same three stages as SetDouble, but the numeric run comes from INT_PATTERN and the boxed
        /// value is an int. The target must therefore be an int or int? property. "2.7mA" stores 2.
        /// </summary>
        public static void SetInt(SetPropertyValueArgs args)
        {
            string stringValue = args.Value?.ToString();
            List<string> variables;
            if (TryGetVariables(stringValue, out variables))
                stringValue = variables.First();

            // 嘗試匹配是否有數字, 有數字的話只取數字, 例如1ppm的話, 只會取1
            string matchValue;
            if (TryGetFirstMatchedValue(stringValue, INT_PATTERN, RegexOptions.None, out matchValue))
                stringValue = matchValue;

            int value = 0;
            // The text reaching this point is digits with an optional sign, so failure comes
            // mainly from overflow: "99999999999" does not fit an int and is reported invalid.
            bool result = int.TryParse(
                stringValue,
                NumberStyles.Any,
                NumberFormatInfo.CurrentInfo,
                out value);

            if (result)
            {
                args.PropertyInfo.SetValue(args.Instance, value);
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(stringValue))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Same as SetInt but for a byte target, so only 0 to 255 succeed. "-1" and "300" both
        /// match INT_PATTERN, then fail byte.TryParse and are rejected. "12 pieces" stores 12.
        /// </summary>
        public static void SetByte(SetPropertyValueArgs args)
        {
            string stringValue = args.Value?.ToString();
            List<string> variables;
            if (TryGetVariables(stringValue, out variables))
                stringValue = variables.First();

            string matchValue;
            if (TryGetFirstMatchedValue(stringValue, INT_PATTERN, RegexOptions.None, out matchValue))
                stringValue = matchValue;

            byte value = 0;
            bool result = byte.TryParse(
                stringValue,
                NumberStyles.Any,
                NumberFormatInfo.CurrentInfo,
                out value);

            if (result)
            {
                args.PropertyInfo.SetValue(args.Instance, value);
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(stringValue))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Parses the whole text, after bracket extraction, as a date with no numeric pre-filter.
        /// Empty text is valid and leaves the property unchanged; unparsable text is invalid.
        /// </summary>
        public static void SetDateTime(SetPropertyValueArgs args)
        {
            string stringValue = args.Value?.ToString();
            List<string> variables;
            if (TryGetVariables(stringValue, out variables))
                stringValue = variables.First();

            DateTime date = DateTime.MinValue;
            // A NumberFormatInfo supplies no DateTimeFormatInfo, so DateTime.TryParse falls back
            // to the current culture's date format. Day/month order therefore follows the
            // machine's culture.
            bool result = DateTime.TryParse(stringValue, NumberFormatInfo.CurrentInfo, DateTimeStyles.None, out date);

            if (result)
            {
                args.PropertyInfo.SetValue(args.Instance, date);
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(stringValue))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Reads a yes/no answer by substring search against YES_PATTERN and then NO_PATTERN, and
        /// writes a boxed bool through the PropertyInfo. Text matching neither pattern, such as
        /// "maybe", is invalid. Empty text is valid and leaves the property untouched.
        /// </summary>
        public static void SetBool(SetPropertyValueArgs args)
        {
            string stringValue = args.Value?.ToString();
            List<string> variables;
            if (TryGetVariables(stringValue, out variables))
                stringValue = variables.First();

            bool yesOrNo = false;
            bool foundYesOrNo = false;

            string matchValue = null;
            if (TryGetFirstMatchedValue(stringValue, YES_PATTERN, RegexOptions.IgnoreCase, out matchValue))
            {
                yesOrNo = true;
                foundYesOrNo = true;
            }
            else if (TryGetFirstMatchedValue(stringValue, NO_PATTERN, RegexOptions.IgnoreCase, out matchValue))
            {
                yesOrNo = false;
                foundYesOrNo = true;
            }

            if (foundYesOrNo)
            {
                args.PropertyInfo.SetValue(args.Instance, yesOrNo);
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(stringValue))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Handles PropertyInfos declared on UUTCategory while args.Instance is the owning UUT, so
        /// the value goes into uut.UUTCategory rather than through SetValue. The Instance must be a
        /// UUT, or the later member access fails. A PropertyInfo from any other type makes the
        /// method return without setting IsValid.
        /// </summary>
        public static void SetUUTCategory(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;

            if (args.PropertyInfo.DeclaringType != typeof(UUTCategory))
                return;

            // A non-string Value becomes null here and is then treated like empty input.
            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            if (string.IsNullOrEmpty(value))
            {
                args.ValidateResult.IsValid = true;
                return;
            }

            // The category object is created only once a non-empty value is known, so empty input
            // never leaves a blank category behind.
            if (uut.UUTCategory == null)
            {
                uut.UUTCategory = new UUTCategory();

            }

            // Only Name is mapped. Any other UUTCategory property falls out of the switch and is
            // reported invalid, after the category object may already have been created.
            switch (args.PropertyInfo.Name)
            {
                case "Name":
                    uut.UUTCategory.Name = value;
                    args.ValidateResult.IsValid = true;
                    return;
            }

            args.ValidateResult.IsValid = false;
        }

        /// <summary>
        /// Same scheme as SetUUTCategory for PropertyInfos declared on Customer, writing into
        /// uut.Customer, which is created on demand. Name and Address are the mapped properties;
        /// any other Customer property is reported invalid.
        /// </summary>
        public static void SetCustomer(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;

            if (args.PropertyInfo.DeclaringType != typeof(Customer))
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            if (string.IsNullOrEmpty(value))
            {
                args.ValidateResult.IsValid = true;
                return;
            }

            if (uut.Customer == null)
            {
                uut.Customer = new Customer();
            }

            switch (args.PropertyInfo.Name)
            {
                case "Name":
                    uut.Customer.Name = value;
                    args.ValidateResult.IsValid = true;
                    return;

                case "Address":
                    uut.Customer.Address = value;
                    args.ValidateResult.IsValid = true;
                    return;
            }

            args.ValidateResult.IsValid = false;
        }

        /// <summary>
        /// Parses an input range such as "(0~1.6)MPa" into InputSignalLRV, InputSignalURV and
        /// InputSignalUnit, then rebuilds InputSignalString in canonical form. Runs only when the
        /// PropertyInfo is InputSignalString; any other property returns without setting IsValid.
        /// </summary>
        public static void SetInputSignal(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "InputSignalString")
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            string inputLRVString;
            string inputURVString;
            string inputUnitString;
            // TryParseRange needs at least a low bound, a separator and a high bound. "4-20mA"
            // gives "4", "20" and "mA". Text with a single number fails and, if non-empty, is
            // reported invalid.
            bool result = TryParseRange(value, out inputLRVString, out inputURVString, out inputUnitString);
            if (result)
            {
                double doubleValue;
                // The bounds are written before the unit check below, so a range later rejected
                // for its unit still leaves the new LRV and URV on the UUT.
                if (double.TryParse(inputLRVString, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out doubleValue))
                    uut.InputSignalLRV = doubleValue;

                if (double.TryParse(inputURVString, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out doubleValue))
                    uut.InputSignalURV = doubleValue;

                // Unit handling depends on the device class. Pressure instruments map the unit
                // through StringToPressureUnitString, so an unknown unit becomes null and the
                // value is rejected. Temperature instruments take the unit text as typed. Process
                // instruments keep whatever unit the UUT already had. Other class IDs match no
                // case and likewise keep the existing unit.
                switch (uut.UUTClassID)
                {
                    case UUTClassificationConstant.PROCESS_INSTRUMENTS:
                        break;
                    case UUTClassificationConstant.PRESSURE_INSTRUMENTS:
                        uut.InputSignalUnit = StringToPressureUnitString(inputUnitString);
                        break;
                    case UUTClassificationConstant.TEMPERATURE_INSTRUMENTS:
                        uut.InputSignalUnit = inputUnitString;
                        break;
                }
                // All three parts must be present. "0~10" with no unit on a pressure instrument
                // gives an empty unit, then null, so it is rejected. HasValue can also be true
                // from an earlier value when this call's bound failed to parse.
                if (string.IsNullOrEmpty(uut.InputSignalUnit) || !uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue)
                {
                    result = false;
                }
            }

            if (result)
            {
                // Doubles are formatted with the current culture, so LRV 0, URV 1.6 and unit "MPa"
                // give "(0~1.6)MPa". Under a ',' culture the same values give "(0~1,6)MPa".
                uut.InputSignalString = $"({uut.InputSignalLRV}~{uut.InputSignalURV}){uut.InputSignalUnit}";
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Fills IsCycleCal, CalInterval and CalIntervalDateType from text such as "12M" via
        /// TryParseCalInterval. That helper returns false only for null or whitespace text, so any
        /// other text is accepted, even "none", which stores false, 0 and 0.
        /// </summary>
        public static void SetCalInterval(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "CalInterval")
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            bool isCycleCal;
            byte calInterval;
            byte calIntervalDateType;
            bool result = TryParseCalInterval(value, out isCycleCal, out calInterval, out calIntervalDateType);
            if (result)
            {
                uut.IsCycleCal = isCycleCal;
                uut.CalInterval = calInterval;
                uut.CalIntervalDateType = calIntervalDateType;
                args.ValidateResult.IsValid = true;
            }
            else
            {
                // Whitespace-only text such as "   " fails TryParseCalInterval but is not null or
                // empty, so it is reported invalid. Null and "" are valid and leave the UUT
                // unchanged.
                if (string.IsNullOrEmpty(value))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Uses a yes/no answer to mark the device type. A yes sets UUTTypeID to the
        /// electric-contact pressure gauge. A no is accepted as valid but leaves UUTTypeID as it
        /// was. Runs only for the UUTTypeID PropertyInfo and writes the UUT member directly.
        /// </summary>
        public static void SetElectricContactPressureGauge(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "UUTTypeID")
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            bool yesOrNo = false;
            bool foundYesOrNo = false;

            string matchValue = null;
            if (TryGetFirstMatchedValue(value, YES_PATTERN, RegexOptions.IgnoreCase, out matchValue))
            {
                yesOrNo = true;
                foundYesOrNo = true;
            }
            else if (TryGetFirstMatchedValue(value, NO_PATTERN, RegexOptions.IgnoreCase, out matchValue))
            {
                yesOrNo = false;
                foundYesOrNo = true;
            }

            if (foundYesOrNo)
            {
                if (yesOrNo)
                    uut.UUTTypeID = UUTClassType.PRESSURE_GAUGE_ELECTRIC_CONTACT;

                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Yes/no switch for the adjustable precise pressure gauge sub-type. It acts only when
        /// UUTTypeID is already PRESSURE_COMPARISON, so the type must be set before this runs. A
        /// yes sets UUTSubTypeID; a no is valid and changes nothing.
        /// </summary>
        public static void SetPrecisePressureGauge(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "UUTSubTypeID")
                return;

            if(uut.UUTTypeID != UUTClassType.PRESSURE_COMPARISON)
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            bool yesOrNo = false;
            bool foundYesOrNo = false;

            string matchValue = null;
            if (TryGetFirstMatchedValue(value, YES_PATTERN, RegexOptions.IgnoreCase, out matchValue))
            {
                yesOrNo = true;
                foundYesOrNo = true;
            }
            else if (TryGetFirstMatchedValue(value, NO_PATTERN, RegexOptions.IgnoreCase, out matchValue))
            {
                yesOrNo = false;
                foundYesOrNo = true;
            }

            if (foundYesOrNo)
            {
                if (yesOrNo)
                    uut.UUTSubTypeID = UUTClassType.ADJUSTABLE_PRECISE_PRESSURE_GAUGE;

                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }
        /// <summary>
        /// Sets the output signal from either a keyword or a range. "HART" gives a fixed 4 to 20 mA
        /// electric output. "PROFIBUS", "FF" and "PRESSURE" copy the input range, so SetInputSignal
        /// must run first. Any other text is parsed as an electric range such as "(4~20)mA".
        /// Thermometer transmitters and digital thermometers then get their own handling
        /// afterwards, which can overwrite the sub-type, the output fields and IsValid.
        /// </summary>
        public static void SetOutputSignal(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "OutputSignalString")
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }
            // The default sub-type is set before the keyword switch, so unrecognized text,
            // including range text, keeps ELECTRICAL_MEASUREMENT_SIGNAL_OUTPUT. The else branch
            // below relies on that sub-type to decide whether to parse a range.
            uut.UUTSubTypeID = UUTClassType.ELECTRICAL_MEASUREMENT_SIGNAL_OUTPUT;

            bool result = false;
            bool isTransmitterType = false;

            // The keyword match ignores case, so "hart" counts as "HART". A null value matches no
            // case and falls through to the range path.
            switch (value?.ToUpper())
            {
                case "HART":
                    uut.UUTSubTypeID = UUTClassType.ELECTRICAL_MEASUREMENT_HART;
                    uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                    // The HART case sets a full 4 to 20 mA output and marks success without any
                    // parsing. Because isTransmitterType stays false and the sub-type is no longer
                    // SIGNAL_OUTPUT, the range parse below is skipped.
                    uut.OutputSignalLRV = 4.0;
                    uut.OutputSignalURV = 20.0;
                    uut.OutputSignalUnit = ElectricSignalUnit.mA.Name;
                    isTransmitterType = false;
                    result = true;
                    break;
                case "PROFIBUS":
                    uut.UUTSubTypeID = UUTClassType.ELECTRICAL_MEASUREMENT_PROFIBUS;
                    isTransmitterType = true;
                    break;
                case "FF":
                    uut.UUTSubTypeID = UUTClassType.ELECTRICAL_MEASUREMENT_FF;
                    isTransmitterType = true;
                    break;
                case "PRESSURE":
                    uut.UUTSubTypeID = UUTClassType.ELECTRICAL_MEASUREMENT_SIGNAL_OUTPUT;
                    isTransmitterType = true;
                    break;
            }

            // A transmitter output mirrors the input. With an input of (0~1.6)MPa, the output
            // becomes LRV 0, URV 1.6 and unit "MPa", with the pressure signal type. Null input
            // bounds are copied as null.
            if (isTransmitterType)
            {
                uut.OutputSignalTypeID = SignalType.Pressure.ID;
                uut.OutputSignalLRV = uut.InputSignalLRV;
                uut.OutputSignalURV = uut.InputSignalURV;
                uut.OutputSignalUnit = uut.InputSignalUnit;
                result = true;
            }
            else
            {
                if (uut.UUTSubTypeID == UUTClassType.ELECTRICAL_MEASUREMENT_SIGNAL_OUTPUT)
                {
                    uut.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                    string outputLRVString;
                    string outputURVString;
                    string outputUnitString;
                    // This path handles text that is not a keyword. Unlike the input path, an
                    // unrecognized unit is not rejected here. "(4~20)A" maps the unit to null, yet
                    // the range is accepted and the rebuilt string reads "(4~20)".
                    result = TryParseRange(value, out outputLRVString, out outputURVString, out outputUnitString);
                    if (result)
                    {
                        double doubleValue;
                        if (double.TryParse(outputLRVString, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out doubleValue))
                            uut.OutputSignalLRV = doubleValue;

                        if (double.TryParse(outputURVString, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out doubleValue))
                            uut.OutputSignalURV = doubleValue;

                        uut.OutputSignalUnit = StringToElectricSignalUnitString(outputUnitString);
                    }
                }
            }
            if(result)
            {
                // Rebuilt with current-culture formatting, like the input string. The HART case
                // yields "(4~20)" followed by the mA unit name.
                uut.OutputSignalString = $"({uut.OutputSignalLRV}~{uut.OutputSignalURV}){uut.OutputSignalUnit}";
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }

            // Runs after the generic handling above and overrides it for thermometer transmitters.
            // The sub-type is reset, and IsValid is decided again from this block alone.
            if (uut.UUTTypeID == UUTClassType.THERMOMETER_TRANSMITTER)
            {
                result = false;

                uut.UUTSubTypeID = UUTClassType.THERMOMETER_ELETRIC_SIGNAL;
                // Empty text or the exact localized word for temperature selects a temperature
                // output. This comparison is exact, so other casing or extra spaces fall through
                // to the range parse.
                if (value == null || value == "" || value == LanguageHelper.Instance.GetString("LANG_COMMON_TEMPERATURE"))
                {
                    uut.TemperatureTransimitterOutputSignalTypeObject = SignalType.Temperature;
                    result = true;
                }
                else if (value == "HART")
                {
                    uut.TemperatureTransimitterOutputSignalTypeObject = SignalType.Temperature;
                    uut.UUTSubTypeID = UUTClassType.THERMOMETER_HART;
                    result = true;
                }
                else
                {
                    uut.TemperatureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
                    string outputLRVString;
                    string outputURVString;
                    string outputUnitString;
                    result = TryParseRange(value, out outputLRVString, out outputURVString, out outputUnitString);
                    if (result)
                    {
                        double doubleValue;
                        // Parsed with the invariant culture, so '.' is the decimal separator
                        // whatever the machine's culture. This differs from the current-culture
                        // parsing used in the branch above.
                        if (double.TryParse(outputLRVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                            uut.OutputSignalLRV = doubleValue;

                        if (double.TryParse(outputURVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                            uut.OutputSignalURV = doubleValue;

                        uut.OutputSignalUnitString = StringToElectricSignalUnitString(outputUnitString);
                        uut.OutputSignalString = $"({uut.OutputSignalLRV}~{uut.OutputSignalURV}){uut.OutputSignalUnit}";
                    }
                }

                if (result)
                {
                    args.ValidateResult.IsValid = true;
                }
                else
                {
                    if (string.IsNullOrEmpty(value))
                        args.ValidateResult.IsValid = true;
                    else
                        args.ValidateResult.IsValid = false;
                }

            }

            // For digital thermometers, empty text switches the output off, and any other text
            // switches it on. A range is read when one is found. This block always reports valid,
            // even when no range could be parsed, overriding the earlier verdict.
            if (uut.UUTTypeID == UUTClassType.THERMOMETER_DIGITAL)
            {
                if (value == null || value == "")
                {
                    uut.IsDigitalThermometerOutputEnable = false;
                }
                else
                {
                    uut.IsDigitalThermometerOutputEnable = true;
                    string outputLRVString;
                    string outputURVString;
                    string outputUnitString;
                    bool outputResult = TryParseRange(value, out outputLRVString, out outputURVString, out outputUnitString);
                    if (outputResult)
                    {
                        double doubleValue;
                        if (double.TryParse(outputLRVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                            uut.OutputSignalLRV = doubleValue;

                        if (double.TryParse(outputURVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                            uut.OutputSignalURV = doubleValue;

                        uut.OutputSignalUnitString = StringToElectricSignalUnitString(outputUnitString);
                    }
                }
                args.ValidateResult.IsValid = true;
            }
        }

        /// <summary>
        /// Maps text to a transfer function ID. It applies only to electrical measurement,
        /// thermometer transmitter and tank level devices, and only for the TransferFuncation
        /// PropertyInfo. Each pattern accepts a function's Description or its numeric ID,
        /// case-insensitively and by substring.
        /// </summary>
        public static void SetTransferFuncation(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "TransferFuncation")
                return;

            if (uut.UUTTypeID != UUTClassType.ELECTRICAL_MEASUREMENT && uut.UUTTypeID != UUTClassType.THERMOMETER_TRANSMITTER && uut.UUTTypeID != UUTClassType.TANK_LEVEL)
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            string patternL = $"{TransferFunction.Linear.Description}|{TransferFunction.Linear.ID}";
            string patternS = $"{TransferFunction.Square.Description}|{TransferFunction.Square.ID}";
            string patternSR = $"{TransferFunction.SquareRoot.Description}|{TransferFunction.SquareRoot.ID}";

            int transferFuncationID = TransferFunction.Linear.ID;
            bool foundMatchValue = false;

            string matchValue = null;
            // Patterns are tried in the order Linear, Square, SquareRoot, and the first one found
            // anywhere in the text wins. Text that matches several patterns takes the earliest.
            if (TryGetFirstMatchedValue(value, patternL, RegexOptions.IgnoreCase, out matchValue))
            {
                transferFuncationID = TransferFunction.Linear.ID;
                foundMatchValue = true;
            }
            else if (TryGetFirstMatchedValue(value, patternS, RegexOptions.IgnoreCase, out matchValue))
            {
                transferFuncationID = TransferFunction.Square.ID;
                foundMatchValue = true;
            }
            else if (TryGetFirstMatchedValue(value, patternSR, RegexOptions.IgnoreCase, out matchValue))
            {
                transferFuncationID = TransferFunction.SquareRoot.ID;
                foundMatchValue = true;
            }

            if (foundMatchValue)
            {
                // The ID is narrowed to byte for storage. Unmatched non-empty text is invalid, and
                // empty text is valid and leaves the field unchanged.
                uut.TransferFuncation = (byte)transferFuncationID;
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Picks a sub-type of the UUT's current type by name, comparing in upper case. A name
        /// matches if it contains the text, or contains it after its parentheses are removed: a
        /// name "AB(C)" is found by "BC" only through the second form. The Value must be a non-null
        /// string. Empty text matches the first sub-type, because every name contains "". No match
        /// is reported invalid and writes nothing.
        /// </summary>
        public static void SetGraduation(SetPropertyValueArgs args)
        {
            string graduationName = args.Value as string;
            UUT uut = args.Instance as UUT;

            UUTType temperature = uut.CurrentUUTType.SubUUTTypeList.Where(t => t.Name.ToUpper().Contains(graduationName.ToUpper()) || t.Name.ToUpper().Replace("(", "").Replace(")", "").Contains(graduationName.ToUpper())).FirstOrDefault();
            if (temperature == null)
            {
                args.ValidateResult.IsValid = false;
                return;
            }

            args.PropertyInfo.SetValue(uut, temperature);
            args.ValidateResult.IsValid = true;
        }


        /// <summary>
        /// Looks up the RTD component type whose TypeName equals the text exactly (case-sensitive)
        /// and writes it through the PropertyInfo. When nothing matches, null is written. Either
        /// way the result is reported valid.
        /// </summary>
        public static void SetRTDComponentType(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;

            RTDComponentType component = RTDComponentType.GetComponentTypes().Where(t => t.TypeName == value).FirstOrDefault();

            args.PropertyInfo.SetValue(args.Instance, component);

            // The default tolerance step runs only after the new component is already on the UUT.
            RTDInfo.SetDefaultDeltaTCRTolerance(uut);

            args.ValidateResult.IsValid = true;


        }


        /// <summary>
        /// Exact, case-sensitive lookup by WireName. Unknown text writes null and is still reported
        /// valid.
        /// </summary>
        public static void SetRTDWireType(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            RTDWireType type = RTDWireType.GetRTDWireTypes().Where(t => t.WireName == value).FirstOrDefault();

            args.PropertyInfo.SetValue(args.Instance, type);

            args.ValidateResult.IsValid = true;
            
        }

        /// <summary>
        /// Exact, case-sensitive lookup by TypeName among the immersion modes. Unknown text writes
        /// null and is still reported valid.
        /// </summary>
        public static void SetImmersionMode(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            ThermometerImmersionMode mode = ThermometerImmersionMode.GetAllModes().Where(t => t.TypeName == value).FirstOrDefault();
            args.PropertyInfo.SetValue(args.Instance, mode);
            args.ValidateResult.IsValid = true;
           
        }


        /// <summary>
        /// Exact, case-sensitive lookup by TypeName among the glass-liquid thermometer levels.
        /// Unknown text writes null and is still reported valid.
        /// </summary>
        public static void SetGlassLiquidThermometerLevel(SetPropertyValueArgs args )
        {
            string value = args.Value as string;

            GlassLiquidThermometerCalibrationLevel level = GlassLiquidThermometerCalibrationLevel.GetAllTypes().Where(t => t.TypeName == value).FirstOrDefault();
            args.PropertyInfo.SetValue(args.Instance, level);
            args.ValidateResult.IsValid = true;

        }


        /// <summary>
        /// Records the sensor behind a temperature transmitter. Empty or null text clears
        /// IsTransmitterWithSensorInfo and stops. Otherwise the sub-types of the registered
        /// THERMOMETER10, THERMOMETER50 and THERMOMETER100 classes are searched for a name
        /// containing the text, case-sensitively, either as-is or with parentheses removed. The
        /// first hit becomes TemperatureSensorTypeID, which SetTransmitterValue later reads. The
        /// text must match some sub-type, or reading its ID fails.
        /// </summary>
        public static void SetTransmitterType(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;


            if (value == null || value == "")
            {
                uut.IsTransmitterWithSensorInfo = false;
                args.ValidateResult.IsValid = true;
                return;
            }
            uut.IsTransmitterWithSensorInfo = true;
            int[] uutClassIds = { UUTClassType.THERMOMETER10, UUTClassType.THERMOMETER50, UUTClassType.THERMOMETER100 };
            List<UUTType> transmitterTypeList = new List<UUTType>();
            foreach (int id in uutClassIds)
            {
                // Classes that UUTTypeHelper does not contain are skipped, so the search covers
                // only the ones that are registered.
                if (!UUTTypeHelper.IsContain(id))
                {
                    continue;
                }

                transmitterTypeList.AddRange(UUTTypeHelper.GetUUTType(id).SubUUTTypeList);
            }
             UUTType TemperatureSensorType = transmitterTypeList.Where(t => (t.Name.Contains(value) || t.Name.Replace("(", "").Replace(")", "").Contains(value))).FirstOrDefault();
            uut.TemperatureSensorTypeID = TemperatureSensorType.UUTTypeID;
            // The level list is reloaded on every call. The chosen level must have exactly the
            // same LevelName as the text and belong to a sub-type whose text contains the sensor's
            // name. Otherwise the level becomes null, and the result is still reported valid.
            uut.CalLevelList = TemperatureUUTCalibrationLevelDAO.GetData();
            uut.TemperatureCalibrationLevel = uut.CalLevelList.Where(t => t.LevelName == value && t.UUTSubTypeText.Contains(TemperatureSensorType.Name)).FirstOrDefault();

            args.ValidateResult.IsValid = true;

        }
        /// <summary>
        /// Selects the calibration level for a transmitter's sensor, case-insensitively by level
        /// name. The sensor comes from TemperatureSensorTypeID as set by SetTransmitterType; when
        /// that is unset, sub-type 0 is looked up instead. The Value must be a non-null string. The
        /// result is always reported valid, even when no level matches and null is stored.
        /// </summary>
        public static void SetTransmitterValue(SetPropertyValueArgs args)
        {
            string value = args.Value as string;
            value = value.ToUpper();

            UUT uut = args.Instance as UUT;

            // 温度温度温度计设置默认校准点数选项列表
            uut.CalLevelList = TemperatureUUTCalibrationLevelDAO.GetData();

            int uutSubtype = 0;
            if (uut.TemperatureSensorTypeID.HasValue)
            {
                uutSubtype = uut.TemperatureSensorTypeID.Value;
            }
            UUTType TemperatureSensorType = UUTTypeHelper.GetUUTSubType(uutSubtype);
            uut.TemperatureCalibrationLevel = uut.CalLevelList.Where(t => t.LevelName.ToUpper() == value.ToUpper() && t.UUTSubTypeText.Contains(TemperatureSensorType.Name)).FirstOrDefault();

            args.ValidateResult.IsValid = true;


        }

        /// <summary>
        /// Parses the text with the invariant culture and stores it on the UUT's thermistor
        /// indicator only when parsing succeeds. On failure nothing is stored and IsValid is left
        /// as it was.
        /// </summary>
        public static void SetSpecifiedtandr(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;

            double doubleValue = 0;
            bool result = double.TryParse(
                value,
                NumberStyles.Any,
                NumberFormatInfo.InvariantInfo,
                out doubleValue);

            if (result)
            {
                uut.ThermistorThermometerTechnicalIndicator.Tn = doubleValue;
                args.ValidateResult.IsValid = true;
            }

        }

        /// <summary>
        /// Same as SetSpecifiedtandr but for the indicator's Rtn field. Failed parses store nothing
        /// and leave IsValid untouched.
        /// </summary>
        public static void SetRTN(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;

            double doubleValue = 0;
            bool result = double.TryParse(
                value,
                NumberStyles.Any,
                NumberFormatInfo.InvariantInfo,
                out doubleValue);

            if (result)
            {
                uut.ThermistorThermometerTechnicalIndicator.Rtn = doubleValue;
                args.ValidateResult.IsValid = true;
            }
            

        }


        /// <summary>
        /// The TryParse result is not checked, so unparsable text stores 0, since TryParse zeroes
        /// its out value on failure, and is still reported valid. "abc" therefore stores 0.
        /// </summary>
        public static void SetThermistorconstantb(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;

            double doubleValue = 0;
            bool result = double.TryParse(
                value,
                NumberStyles.Any,
                NumberFormatInfo.InvariantInfo,
                out doubleValue);

            uut.ThermistorThermometerTechnicalIndicator.Bp = doubleValue;
            args.ValidateResult.IsValid = true;

        }
        /// <summary>
        /// Only the exact text "1" turns the Steinhart-Hart flag on. "true", "Y" and " 1" all turn
        /// it off. The Value must be a non-null string.
        /// </summary>
        public static void SetIsSteinHart(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;


            if (value.Equals("1"))
                uut.ThermistorThermometerTechnicalIndicator.IsSteinhartHart = true;
            else uut.ThermistorThermometerTechnicalIndicator.IsSteinhartHart = false;
            args.ValidateResult.IsValid = true;

        }

        /// <summary>
        /// Like SetThermistorconstantb: parsed with the invariant culture, 0 stored on failure,
        /// always valid.
        /// </summary>
        public static void SetParameterA(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;
            double doubleValue = 0;
            bool result = double.TryParse(
                value,
                NumberStyles.Any,
                NumberFormatInfo.InvariantInfo,
                out doubleValue);

            uut.ThermistorThermometerTechnicalIndicator.ParameterA = doubleValue;
            args.ValidateResult.IsValid = true;

        }

        /// <summary>
        /// Like SetParameterA, but for ParameterB: 0 is stored on failure and the result is always
        /// valid.
        /// </summary>
        public static void SetParameterB(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;
            double doubleValue = 0;
            bool result = double.TryParse(
                value,
                NumberStyles.Any,
                NumberFormatInfo.InvariantInfo,
                out doubleValue);


            uut.ThermistorThermometerTechnicalIndicator.ParameterB = doubleValue;
            args.ValidateResult.IsValid = true;

        }


        /// <summary>
        /// Like SetParameterA, but for ParameterC: 0 is stored on failure and the result is always
        /// valid.
        /// </summary>
        public static void SetParameterC(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;


            double doubleValue = 0;
            bool result = double.TryParse(
                value,
                NumberStyles.Any,
                NumberFormatInfo.InvariantInfo,
                out doubleValue);

            uut.ThermistorThermometerTechnicalIndicator.ParameterC = doubleValue;
            args.ValidateResult.IsValid = true;

        }

        //结果判定
        public static void SetTolerance(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;

            // Each branch below compares the text with a localized label. Text matching none of
            // them leaves SelectedTemperatureAccuracyType as it was, and is still reported valid.
            string calLevel = LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_LEVEL");
            if (value == LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_LEVEL"))
            {
                // The calibration-level label chooses ACalLevel, except for thermocouples, which
                // get RegularLevel instead.
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
                if (uut.UUTTypeID == UUTClassType.THERMOMETER_THERMOCOUPLE)
                {
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.RegularLevel;
                }
            }

            if (value == LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_FIXED"))
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }

            if (value == LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_RANGE"))
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Range;

            }

            if (value == LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_FULLSPAN"))
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }

            args.ValidateResult.IsValid = true;
        }


        /// <summary>
        /// Reads the tolerance value according to SelectedTemperatureAccuracyType, so SetTolerance
        /// has to run first. The text is upper-cased before use, so a null Value fails here.
        /// Whatever happens in the branches, IsValid is set to true at the end.
        /// </summary>
        public static void SetToleranceValue(SetPropertyValueArgs args)
        {
            string value = args.Value as string;
            value = value.ToUpper();

            UUT uut = args.Instance as UUT;


            if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.ACalLevel)
            {
                uut.CalLevelList = TemperatureUUTCalibrationLevelDAO.GetData();
                // Level names are compared against the upper-cased text, so only levels whose
                // LevelName is stored in upper case can match. The level must also fit the UUT's
                // type and sub-type name.
                uut.TemperatureCalibrationLevel = uut.CalLevelList.Where(t => t.UUTTypeID == uut.UUTTypeID && t.LevelName == value && t.UUTSubTypeText.Contains(uut.UUTSubType.Name)).FirstOrDefault();
                if (uut.UUTTypeID == UUTClassType.THERMOMETER_THERMOCOUPLE)
                {
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.RegularLevel;
                    // For thermocouples, "1" or the Roman numeral "Ⅰ" gives a full-span tolerance
                    // of 1, and anything else gives 2. Because the text was upper-cased, a
                    // lower-case Roman "ⅰ" also becomes "Ⅰ" and yields 1.
                    if (value == "1" || value == "Ⅰ")
                    {
                        uut.ToleranceFullSpan = 1;
                    }
                    else
                    {
                        uut.ToleranceFullSpan = 2;
                    }
                }
            }
            else if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue || uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FullSpan)
            {
                // SetDouble re-reads the original args.Value and writes the first number through
                // the PropertyInfo. Its validity verdict is overwritten by the unconditional true
                // at the end of this method.
                SetDouble(args);
            }

            // For Bourdon gauges a range overrides the choice above. "(1.6~2.5)" stores 1.6 in
            // ToleranceFullSpan2 and 2.5 in ToleranceReading2, parsed with the invariant culture,
            // and switches the accuracy type to Range. This check runs whatever branch was taken
            // before.
            if (uut.UUTTypeID == UUTClassType.BOURDON_PRESSURE_GAUGE)
            {
                string outputLRVString;
                string outputURVString;
                string outputUnitString;
                bool ToleranceResult = TryParseRange(value, out outputLRVString, out outputURVString, out outputUnitString);

                if (outputLRVString != null && outputURVString != null && ToleranceResult)
                {
                    double doubleValue;
                    if (double.TryParse(outputLRVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                        uut.ToleranceFullSpan2 = doubleValue;

                    if (double.TryParse(outputURVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                        uut.ToleranceReading2 = doubleValue;
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Range;
                }
            }
            args.ValidateResult.IsValid = true;
        }

        //绝压表回差判断
        public static void SetTolerance2(SetPropertyValueArgs args)
        {
            string value = args.Value as string;

            UUT uut = args.Instance as UUT;

            // Any text other than the deadband label, including empty text, selects FixedValue.
            // The result is always valid.
            if (value == LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_FIXED"))
            {
                uut.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
            }
            else if (value == LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_DEADBAND"))
            {
                uut.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Deadband;
            }
            else
            {
                uut.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
            }

            args.ValidateResult.IsValid = true;
        }

        //绝压表回差
        public static void SetToleranceValue2(SetPropertyValueArgs args)
        {
            // A range such as "(0.5~1)" sets a deadband with 0.5 in ToleranceFullSpan2 and 1 in
            // ToleranceReading2. Any other text goes through SetDouble and selects FixedValue.
            string value = args.Value as string;


            UUT uut = args.Instance as UUT;

            // Upper-casing here means a null Value fails before the empty check below. An empty
            // string does reach that check.
            value = value.ToUpper();

            string outputLRVString;
            string outputURVString;
            string outputUnitString;
            bool ToleranceResult = TryParseRange(value, out outputLRVString, out outputURVString, out outputUnitString);

            if (outputLRVString != null && outputURVString != null && ToleranceResult)
            {
                double doubleValue;
                if (double.TryParse(outputLRVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                    uut.ToleranceFullSpan2 = doubleValue;

                if (double.TryParse(outputURVString, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleValue))
                    uut.ToleranceReading2 = doubleValue;

                uut.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Deadband;
            }
            else
            {
                SetDouble(args);
                uut.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
            }

            // Empty text first passes through SetDouble, which leaves the property alone, and then
            // gets a default ToleranceFullSpan2 of 1.
            if (value == null || value == "")
            {
                uut.ToleranceFullSpan2 = 1;
            }
           

            args.ValidateResult.IsValid = true;
        }

        /// <summary>
        /// Maps a localized sub-type label for sphygmomanometers, compared ordinally and ignoring
        /// case after trimming. Empty text defaults to the blood-pressure meter. Text matching
        /// neither label returns without setting IsValid. The Value must be a non-null string,
        /// because Trim runs first.
        /// </summary>
        public static void SetSphygmomanometerType(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "UUTSubTypeID")
                return;

            if (uut.UUTTypeID != UUTClassType.SPHYGMOMANOMETER)
                return;

            string strValue = (args.Value as string).Trim();
            if (string.IsNullOrEmpty(strValue))
            {
                uut.UUTSubTypeID = UUTClassType.SPHYGMOMANOMETER_BLOODPRESSUREMETER;
                args.ValidateResult.IsValid = true;
                return;
            }

            string typeValue1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_SPHYGMOMANOMETERTYPE_BLOODPRESSUREMETER");
            string typeValue2 = LanguageHelper.Instance.GetString("LANG_DOMAIN_SPHYGMOMANOMETERTYPE_BLOODPRESSUREGAUGE");
            if (strValue.Equals(typeValue1, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.SPHYGMOMANOMETER_BLOODPRESSUREMETER;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue2, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.SPHYGMOMANOMETER_BLOODPRESSUREGAUGE;
                args.ValidateResult.IsValid = true;
                return;
            }
        }

        /// <summary>
        /// Same scheme for locomotive pressure gauges: empty text gives GENERAL, the two localized
        /// labels choose GENERAL or DOUBLEPIPE, and unmatched text leaves IsValid untouched.
        /// </summary>
        public static void SetLocomotivePressureGaugeSubType(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "UUTSubTypeID")
                return;

            if (uut.UUTTypeID != UUTClassType.LOCOMOTIVEPRESSUREGAUGE)
                return;

            string strValue = (args.Value as string).Trim();
            if (string.IsNullOrEmpty(strValue))
            {
                uut.UUTSubTypeID = UUTClassType.LOCOMOTIVEPRESSUREGAUGE_GENERAL;
                args.ValidateResult.IsValid = true;
                return;
            }

            string typeValue1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_LOCOMOTIVEPRESSUREGAUGE_GENERAL");
            string typeValue2 = LanguageHelper.Instance.GetString("LANG_DOMAIN_LOCOMOTIVEPRESSUREGAUGE_DOUBLEPIPE");
            if (strValue.Equals(typeValue1, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.LOCOMOTIVEPRESSUREGAUGE_GENERAL;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue2, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.LOCOMOTIVEPRESSUREGAUGE_DOUBLEPIPE;
                args.ValidateResult.IsValid = true;
                return;
            }
        }

        // 待检设备 => 输入信号值2 绝压表
        public static void SetInputSignal2(SetPropertyValueArgs args)
        {
            // Mirror of SetInputSignal for the second input range (InputSignalLRV2,
            // InputSignalURV2, InputSignalUnit2, InputSignalString2), with the same unit rules by
            // device class. As there, the bounds are written even when the range is later
            // rejected.
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "InputSignalString2")
                return;

            string value = args.Value as string;

            List<string> variables;
            if (TryGetVariables(value, out variables))
            {
                value = variables.First();
            }

            string inputLRVString;
            string inputURVString;
            string inputUnitString;
            bool result = TryParseRange(value, out inputLRVString, out inputURVString, out inputUnitString);
            if (result)
            {
                double doubleValue;
                if (double.TryParse(inputLRVString, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out doubleValue))
                    uut.InputSignalLRV2 = doubleValue;

                if (double.TryParse(inputURVString, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out doubleValue))
                    uut.InputSignalURV2 = doubleValue;

                switch (uut.UUTClassID)
                {
                    case UUTClassificationConstant.PROCESS_INSTRUMENTS:
                        break;
                    case UUTClassificationConstant.PRESSURE_INSTRUMENTS:
                        uut.InputSignalUnit2 = StringToPressureUnitString(inputUnitString);
                        break;
                    case UUTClassificationConstant.TEMPERATURE_INSTRUMENTS:
                        uut.InputSignalUnit2 = inputUnitString;
                        break;
                }
                if (string.IsNullOrEmpty(uut.InputSignalUnit2) || !uut.InputSignalLRV2.HasValue || !uut.InputSignalURV2.HasValue)
                {
                    result = false;
                }
            }

            if (result)
            {
                uut.InputSignalString2 = $"({uut.InputSignalLRV2}~{uut.InputSignalURV2}){uut.InputSignalUnit2}";
                args.ValidateResult.IsValid = true;
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                    args.ValidateResult.IsValid = true;
                else
                    args.ValidateResult.IsValid = false;
            }
        }

        /// <summary>
        /// Same label-mapping scheme for aneroid barometers and barographs, with five localized
        /// labels. Empty text defaults to GENERAL, and unmatched text returns without setting
        /// IsValid.
        /// </summary>
        public static void SetAneroidBarometerSubType(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "UUTSubTypeID")
                return;

            if (uut.UUTTypeID != UUTClassType.ANEROIDBAROMETER)
                return;

            string strValue = (args.Value as string).Trim();
            if (string.IsNullOrEmpty(strValue))
            {
                uut.UUTSubTypeID = UUTClassType.ANEROIDBAROMETER_GENERAL;
                args.ValidateResult.IsValid = true;
                return;
            }

            string typeValue1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROMETER_GENERAL");
            string typeValue2 = LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROMETER_PRECISE");
            string typeValue3 = LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROMETER_HIGHLAND");
            string typeValue4 = LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROGRAPH_DIARY");
            string typeValue5 = LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROGRAPH_WEEKLY");
            if (strValue.Equals(typeValue1, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.ANEROIDBAROMETER_GENERAL;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue2, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.ANEROIDBAROMETER_PRECISE;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue3, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.ANEROIDBAROMETER_HIGHLAND;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue4, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.ANEROIDBAROGRAPH_DIARY;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue5, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.ANEROIDBAROGRAPH_WEEKLY;
                args.ValidateResult.IsValid = true;
                return;
            }
        }

        //压力传感器
        public static void SetPressureSensorSubType(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "UUTSubTypeID")
                return;

            if (uut.UUTTypeID != UUTClassType.PRESSURE_SENSOR)
                return;

            string strValue = (args.Value as string).Trim();
            if (string.IsNullOrEmpty(strValue))
            {
                uut.UUTSubTypeID = UUTClassType.PRESSURE_SENSOR_ISOLATION;
                args.ValidateResult.IsValid = true;
                return;
            }

            string typeValue1 = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_PSENSOR_GENERAL");
            string typeValue2 = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_PSENSOR_LOWIMPEDANCEPIEZO");
            if (strValue.Equals(typeValue1, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.PRESSURE_SENSOR_ISOLATION;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue2, StringComparison.OrdinalIgnoreCase))
            {
                uut.UUTSubTypeID = UUTClassType.PRESSURE_SENSOR_LOW_IMPEDANCE;
                args.ValidateResult.IsValid = true;
                return;
            }
        }

        /// <summary>
        /// Sets both the linearity object and its ID together so the two stay consistent. Empty
        /// text defaults to Linear. Unmatched text returns without setting IsValid.
        /// </summary>
        public static void SetPressureSensorLineType(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "SensorLineTypeID")
                return;

            if (uut.UUTTypeID != UUTClassType.PRESSURE_SENSOR)
                return;

            string strValue = (args.Value as string).Trim();
            if (string.IsNullOrEmpty(strValue))
            {
                uut.SensorLinearTypeObject = SensorLinearType.Linear;
                uut.SensorLineTypeID = SensorLinearType.Linear.ID;
                args.ValidateResult.IsValid = true;
                return;
            }

            string typeValue1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORLINEARTYPE_LINEAR");
            string typeValue2 = LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORLINEARTYPE_NONLINEAR_FIXEDPOINT");
            string typeValue3 = LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORLINEARTYPE_NONLINEAR_NONFIXEDPOINT");
            if (strValue.Equals(typeValue1, StringComparison.OrdinalIgnoreCase))
            {
                uut.SensorLinearTypeObject = SensorLinearType.Linear;
                uut.SensorLineTypeID = SensorLinearType.Linear.ID;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue2, StringComparison.OrdinalIgnoreCase))
            {
                uut.SensorLinearTypeObject = SensorLinearType.FixedPointNonlinear;
                uut.SensorLineTypeID = SensorLinearType.FixedPointNonlinear.ID;
                args.ValidateResult.IsValid = true;
                return;
            }
            else if (strValue.Equals(typeValue3, StringComparison.OrdinalIgnoreCase))
            {
                uut.SensorLinearTypeObject = SensorLinearType.NonFixedPointNonlinear;
                uut.SensorLineTypeID = SensorLinearType.NonFixedPointNonlinear.ID;
                args.ValidateResult.IsValid = true;
                return;
            }
        }

        /// <summary>
        /// Sets both the work-line object and its ID together. Empty text defaults to the endpoint
        /// translation line. Unmatched text returns without setting IsValid.
        /// </summary>
        public static void SetPressureSensorWorkLine(SetPropertyValueArgs args)
        {
            UUT uut = args.Instance as UUT;
            if (args.PropertyInfo.Name != "SensorWorkLineID")
                return;

            if (uut.UUTTypeID != UUTClassType.PRESSURE_SENSOR)
                return;

            string strValue = (args.Value as string).Trim();
            if (string.IsNullOrEmpty(strValue))
            {
                uut.SensorWorkLineObject = SensorWorkLine.EndpointTranslationLine;
                uut.SensorWorkLineID = SensorWorkLine.EndpointTranslationLine.ID;
                args.ValidateResult.IsValid = true;
                return;
            }

            string typeValue1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORWORKLINE_ENDPOINTTRANSLATIONLINE");
            string typeValue2 = LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORWORKLINE_LEASTSQUARELINE");
            if (strValue.Equals(typeValue1, StringComparison.OrdinalIgnoreCase))
            {
                uut.SensorWorkLineObject = SensorWorkLine.EndpointTranslationLine;
                uut.SensorWorkLineID = SensorWorkLine.EndpointTranslationLine.ID;
                args.ValidateResult.IsValid = true;
                return;
            }

            else if (strValue.Equals(typeValue2, StringComparison.OrdinalIgnoreCase))
            {
                uut.SensorWorkLineObject = SensorWorkLine.LeastSquareLine;
                uut.SensorWorkLineID = SensorWorkLine.LeastSquareLine.ID;
                args.ValidateResult.IsValid = true;
                return;
            }
        }

        /// <summary>
        /// Collects the text inside every [..] pair, with the brackets themselves left out, and
        /// returns false for null, empty or bracket-free text. "[a] and [b]" gives ["a", "b"], and
        /// "[]" gives one empty string, which callers then treat as empty input.
        /// </summary>
        public static bool TryGetVariables(string inputString, out List<string> variables)
        {
            variables = null;
            if (string.IsNullOrEmpty(inputString))
                return false;

            // The lazy .*? stops at the nearest closing bracket, and '.' does not match a newline.
            // A bracket pair spanning two lines is therefore not captured.
            string pattern = string.Format("(?<={0}).*?(?={1})", VAR_PATTERN_START, VAR_PATTERN_END);

            MatchCollection matchCollection = Regex.Matches(inputString, pattern);

            if (matchCollection.Count == 0)
            {
                return false;
            }

            variables = new List<string>();
            foreach (Match item in matchCollection)
            {
                string str = item.Value;
                variables.Add(str);
            }
            return true;
        }

        /// <summary>
        /// Returns the first substring of the input that matches the pattern, anywhere in the
        /// input. A null input returns false rather than throwing. An empty input is still searched
        /// and normally finds no match.
        /// </summary>
        public static bool TryGetFirstMatchedValue(string inputString, string pattern, RegexOptions options, out string matchedValue)
        {
            matchedValue = null;
            if (inputString == null)
                return false;

            Match match = Regex.Match(inputString, pattern, options);

            if (match.Success)
            {
                matchedValue = match.Value;
                return true;
            }
            else
            {
                return false;
            }
        }
         
        /// <summary>
        /// Splits a range such as "(0~1.6)MPa" into "0", "1.6" and "MPa", returning the pieces as
        /// text for the caller to parse. Returns false for null, empty or unmatched text, leaving
        /// all three outputs null.
        /// </summary>
        public static bool TryParseRange(string rangeString, out string rangeLow, out string rangeHigh, out string rangeUnit)
        {
            rangeLow = null;
            rangeHigh = null;
            rangeUnit = null;
            if (string.IsNullOrEmpty(rangeString))
                return false;

            // Bounds allow a leading minus and one ',' or '.' fraction, so "-10--5" gives "-10"
            // and "-5". The captured text is parsed by the caller with the culture that caller
            // chooses.
            var lowPattern = @"(?<low>(-?\d+)([.,]\d+)?)";
            var highPattern = @"(?<high>(-?\d+)([.,]\d+)?)";
            // The unit may be empty, and it may hold letters, digits, '/', '°', the degree-sign
            // letters and middle dots, but no space. "cmHg (0°C)" therefore captures only "cmHg".
            var unitPattern = @"(?<unit>[·•/°℃℉A-Za-z0-9]*)";

            var bracketCh = "(（﹙﹝";
            var bracketEng = @")）﹚﹞";

            // Optional opening brackets (ASCII or full-width forms), low bound, a hyphen or tilde
            // (ASCII or full-width), high bound, optional closing bracket, then an optional
            // bracketed unit. The pattern is unanchored, so the first range found anywhere in the
            // text is used: "4-20mA" gives "4", "20" and "mA".
            var pattern = string.Format(@"[{3}]?\s*{0}\s*[\-－~～]\s*{1}\s*[{4}]?[{3}]?\s*{2}\s*[{4}]?", lowPattern, highPattern, unitPattern, bracketCh, bracketEng);
  
            var rangeRegex = new Regex(pattern);
            var match = rangeRegex.Match(rangeString);
            if (match.Success)
            {
                rangeLow = match.Groups["low"].Value;
                rangeHigh = match.Groups["high"].Value; ;
                rangeUnit = match.Groups["unit"].Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a unit abbreviation to its canonical pressure unit name, ignoring case, so "kpa"
        /// and "KPA" both give kPa. CMHG and the kg-per-area forms map to fixed strings. Unknown
        /// text, including an empty unit, returns null. A null argument fails on ToUpper.
        /// </summary>
        public static string StringToPressureUnitString(string inputString)
        {
            string pressureUnitString = null;
            switch (inputString.ToUpper())
            {
                case "PA":
                    pressureUnitString = PressureUnit.Pa.Name;
                    break;
                case "HPA":
                    pressureUnitString = PressureUnit.HPa.Name;
                    break;
                case "KPA":
                    pressureUnitString = PressureUnit.kPa.Name;
                    break;
                case "MPA":
                    pressureUnitString = PressureUnit.MPa.Name;
                    break;
                case "PSI":
                    pressureUnitString = PressureUnit.psi.Name;
                    break;
                case "BAR":
                    pressureUnitString = PressureUnit.bar.Name;
                    break;
                case "MBAR":
                    pressureUnitString = PressureUnit.mbar.Name;
                    break;
                case "INHG":
                    pressureUnitString = PressureUnit.inHg.Name;
                    break;
                case "MMHG":
                    pressureUnitString = PressureUnit.mmHg.Name;
                    break;
                case "CMHG":
                    pressureUnitString = "cmHg (0°C)";
                    break;
                case "INH2O":
                    pressureUnitString = PressureUnit.inH2O.Name;
                    break;
                case "MMH2O":
                    pressureUnitString = PressureUnit.mmH2O.Name;
                    break;
                case "KGF":
                    pressureUnitString = PressureUnit.kgf.Name;
                    break;
                case "KG/CM2":
                    pressureUnitString = "kg/cm2";
                    break;
                case "KG/M2":
                    pressureUnitString = "kg/m2";
                    break;
                default:
                    pressureUnitString = null;
                    break;
            }
            return pressureUnitString;
        }

        /// <summary>
        /// Maps mA, V and mV to their canonical names, ignoring case. "MA" is therefore read as
        /// milliamps and "MV" as millivolts. Anything else, including an empty unit, returns null.
        /// </summary>
        public static string StringToElectricSignalUnitString(string inputString)
        {
            string electricSignalUnitString = null;
            switch (inputString.ToUpper())
            {
                case "MA":
                    electricSignalUnitString = ElectricSignalUnit.mA.Name;
                    break;
                case "V":
                    electricSignalUnitString = ElectricSignalUnit.Volts.Name;
                    break;
                case "MV":
                    electricSignalUnitString = ElectricSignalUnit.Millvolts.Name;
                    break;
                default:
                    electricSignalUnitString = null;
                    break;
            }
            return electricSignalUnitString;
        }

        /// <summary>
        /// Splits text such as "12M" into a count and a period letter (D, W, M, Q or Y). It returns
        /// false only for null or whitespace text; every other input returns true. Input without a
        /// positive count between 1 and 255, such as "0M", "300Y" or "none", returns true with
        /// isCycleCal false and zeros in both outputs.
        /// </summary>
        public static bool TryParseCalInterval(string calIntervalString, out bool isCycleCal, out byte calInterval, out byte calIntervalDateType)
        {
            isCycleCal = false;
            calInterval = 0;
            calIntervalDateType = 0;

            if (string.IsNullOrWhiteSpace(calIntervalString))
                return false;

            // Strips all letters to leave the number; any other character (punctuation, a space
            // inside the number) stays and makes byte.TryParse fail. Example: "12M" gives "12".
            string calIntervalStr = System.Text.RegularExpressions.Regex.Replace(calIntervalString, @"[a-z]", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Strips the digits to leave the period letter, so "12M" gives "M". A space between
            // count and letter is trimmed before the switch below.
            string calIntervalDateTypeStr = System.Text.RegularExpressions.Regex.Replace(calIntervalString, @"[0-9]", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            byte calIntervalValue = 0;
            bool isParseSuccess = byte.TryParse(calIntervalStr, out calIntervalValue);
            // A count of 0 is treated as not cyclic, so "0M" returns non-cyclic with all outputs
            // zero.
            if (isParseSuccess && calIntervalValue > 0)
            {
                isCycleCal = true;
                calInterval = calIntervalValue;
                if (calIntervalDateTypeStr != null)
                {
                    // Unknown or missing letters fall back to months. "6" leaves an empty letter
                    // and becomes 6 months, and "2y" becomes 2 years.
                    switch (calIntervalDateTypeStr.Trim().ToUpper())
                    {
                        case "D":
                            calIntervalDateType = (byte)CalibrationIntervalDateType.Days.ID;
                            break;
                        case "W":
                            calIntervalDateType = (byte)CalibrationIntervalDateType.Weeks.ID;
                            break;
                        case "M":
                            calIntervalDateType = (byte)CalibrationIntervalDateType.Months.ID;
                            break;
                        case "Q":
                            calIntervalDateType = (byte)CalibrationIntervalDateType.Quarter.ID;
                            break;
                        case "Y":
                            calIntervalDateType = (byte)CalibrationIntervalDateType.Year.ID;
                            break;
                        default:
                            calIntervalDateType = (byte)CalibrationIntervalDateType.Months.ID;
                            break;
                    }
                }
                else
                {
                    calIntervalDateType = (byte)CalibrationIntervalDateType.Months.ID;
                }
                return true;
            }
            else
            {
                isCycleCal = false;
                return true;
            }
        }
    }
}
