/*
 * Turns computed maximum errors and tolerances for a locomotive pressure gauge into display
 * strings on the JJG193_2007_TestData object. Each numeric setter first writes its matching string
 * property, using "/" for NaN. Otherwise it uses one of three formatters:
 * GetBindingValueWithPlusSign at UUTDecimalDigits for the plain reading errors,
 * DecimalDigitsRound.RoundDataByResolution with the gauge's Resolution and EstimatedAccuracy for
 * the tapped-change, hysteresis and two-pointer errors, and
 * DecimalDigitsRound.TailComplementZeroToCertainDigits at UUTDecimalDigits for the tolerances.
 * Only after the strings does the setter store the number. The combined and Common values append
 * the unit text of UUTInfo.Range, none of the 0 and 90 variants do, and every store goes through
 * SetPropertyValue. Two lazily built NumericWithSymbolHandler instances are tied to the
 * reading-error strings.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Utils.TestData;
using Cal2.Util;
using System;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJG193.2007规范数据对象
    /// </summary>
    public partial class JJG193_2007_TestData : TestDataBase
    {
        //最大读数误差
        public string MaxReadingError0Str
        {
            get
            {
                return _MaxReadingError0Str;
            }
            // No setter below writes this string, so its value is whatever callers assign to it.
            set
            {
                // SetPropertyValue receives the backing field by reference and the property by
                // expression; every property in this file stores its value this way.
                this.SetPropertyValue(ref _MaxReadingError0Str, value, () => MaxReadingError0Str);
            }
        }

        /// <summary>
        /// The 90 reading error gets the plus-sign text from GetBindingValueWithPlusSign at
        /// UUTDecimalDigits, with an empty suffix, so no unit is appended. This setter never reads
        /// UUTInfo.
        /// </summary>
        public double MaxReadingError90
        {
            get { return _MaxReadingError90; }
            set
            {
                // NaN marks a value with no result. The column shows "/" instead of a number, but
                // NaN is still stored in the backing field below, so the getter returns NaN.
                if (double.IsNaN(value))
                    MaxReadingError90Str = "/";
                else {
                    MaxReadingError90Str = GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, "");
                }
                // The display string is written before the number, so code that reads
                // MaxReadingError90 while MaxReadingError90Str is changing still gets the previous
                // number.
                this.SetPropertyValue(ref _MaxReadingError90, value, () => MaxReadingError90);
            }
        }

        public string MaxReadingError90Str
        {
            get
            {
                return _MaxReadingError90Str;
            }
            // Overwritten on every MaxReadingError90 assignment, so a value written straight here
            // lasts only until the next numeric update.
            set
            {
                this.SetPropertyValue(ref _MaxReadingError90Str, value, () => MaxReadingError90Str);
            }
        }

        /// <summary>
        /// The combined reading error is shown with its unit and no separator, because the format
        /// is {0}{1}. For example, if the plus-sign helper returns +0.012 and the unit prints as
        /// MPa, MaxReadingErrorStr becomes +0.012MPa.
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // IsAvailable is cleared on every assignment, NaN included, before the string
                // changes. Reading MaxReadingErrorSymbolHandler here also creates the handler and
                // registers MaxReadingErrorStr with it if that has not yet happened.
                this.MaxReadingErrorSymbolHandler.IsAvailable = false;
                if (double.IsNaN(value))
                    MaxReadingErrorStr = "/";
                else {
                    // The as cast gives null when UUTInfo is another type, and info.Range is
                    // dereferenced just below, so a non-NaN value requires UUTInfo to be a
                    // LocomotivePressureGaugeInfo.
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    //加+符号
                    string valueWithPlus = GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, "");
                    MaxReadingErrorStr = string.Format("{0}{1}", valueWithPlus, info.Range.Unit.ToString());
                }
                // Stored after both the handler flag and the string, so the number is the last
                // thing to change.
                this.SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError);
            }
        }

        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr);
            }
        }

        /// <summary>
        /// Built lazily: the getter creates the handler on first use. Whenever the handler's Source
        /// is null, the getter points it at this object and registers MaxReadingErrorStr. Because
        /// Source is set at that moment, registration happens once per handler instance.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                if (this._MaxReadingErrorSymbolHandler == null)
                {
                    this._MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }
                // This branch also adopts a handler that was assigned through the setter without a
                // Source. A handler that arrives with Source already set gets no property
                // registered here.
                if (this._MaxReadingErrorSymbolHandler.Source == null)
                {
                    this._MaxReadingErrorSymbolHandler.Source = this;
                    this._MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStr);
                }
                return this._MaxReadingErrorSymbolHandler;
            }
            set
            {
                // A replacement handler is wired to this object only if its Source is still null
                // the next time the getter runs.
                this.SetPropertyValue(ref this._MaxReadingErrorSymbolHandler, value, () => this.MaxReadingErrorSymbolHandler);
            }
        }

        /// <summary>
        /// The Common reading error feeds two strings from one formatting call.
        /// MaxReadingErrorCommonWithoutUnitStr holds the plus-sign text, and
        /// MaxReadingErrorCommonStr appends the unit to that same text, so both show the same
        /// digits.
        /// </summary>
        public double MaxReadingErrorCommon
        {
            get { return _MaxReadingErrorCommon; }
            set
            {
                // As in MaxReadingError, the handler's IsAvailable is cleared first. The first
                // access also registers both Common strings with the handler.
                this.MaxReadingErrorCommonSymbolHandler.IsAvailable = false;
                if (double.IsNaN(value))
                {
                    // Both strings get "/", so neither keeps text from an earlier number.
                    MaxReadingErrorCommonWithoutUnitStr = "/";
                    MaxReadingErrorCommonStr = "/";
                }
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    //加+符号
                    MaxReadingErrorCommonWithoutUnitStr = GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, "");
                    // Formats from the WithoutUnit string assigned on the line above, so the two
                    // assignments must stay in this order. Swapped, the unit would be appended to
                    // the previous value's text.
                    MaxReadingErrorCommonStr = string.Format("{0}{1}", MaxReadingErrorCommonWithoutUnitStr, info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _MaxReadingErrorCommon, value, () => MaxReadingErrorCommon);
            }
        }
        /// <summary>
        /// 不使用单例时的值显示
        /// </summary>
        public string MaxReadingErrorCommonWithoutUnitStr
        {
            get
            {
                return _MaxReadingErrorCommonWithoutUnitStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxReadingErrorCommonWithoutUnitStr, value, () => MaxReadingErrorCommonWithoutUnitStr);
            }
        }
        /// <summary>
        /// 使用单例时的值显示
        /// </summary>
        public string MaxReadingErrorCommonStr
        {
            get
            {
                return _MaxReadingErrorCommonStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxReadingErrorCommonStr, value, () => MaxReadingErrorCommonStr);
            }
        }

        /// <summary>
        /// Same lazy pattern as MaxReadingErrorSymbolHandler, but it registers two properties: the
        /// unitless Common string first, then the one with the unit.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingErrorCommonSymbolHandler
        {
            get
            {
                if (this._MaxReadingErrorCommonSymbolHandler == null)
                {
                    this._MaxReadingErrorCommonSymbolHandler = new NumericWithSymbolHandler();
                }
                if (this._MaxReadingErrorCommonSymbolHandler.Source == null)
                {
                    this._MaxReadingErrorCommonSymbolHandler.Source = this;
                    this._MaxReadingErrorCommonSymbolHandler.AddProperty(() => MaxReadingErrorCommonWithoutUnitStr);
                    this._MaxReadingErrorCommonSymbolHandler.AddProperty(() => MaxReadingErrorCommonStr);
                }
                return this._MaxReadingErrorCommonSymbolHandler;
            }
            set
            {
                // As with the other handler, a handler assigned here is wired to this object only
                // if its Source is null when the getter next runs.
                this.SetPropertyValue(ref this._MaxReadingErrorCommonSymbolHandler, value, () => this.MaxReadingErrorCommonSymbolHandler);
            }
        }

        /// <summary>
        /// The 0 tapped change is rounded by RoundDataByResolution from the gauge's Resolution and
        /// EstimatedAccuracy, not by UUTDecimalDigits, and is shown with no plus sign and no unit.
        /// </summary>
        public double MaxTappedChanges0
        {
            get { return _MaxTappedChanges0; }
            set
            {
                if (double.IsNaN(value))
                    MaxTappedChanges0Str = "/";
                else
                {
                    // Resolution and EstimatedAccuracy come from the gauge info, so any non-NaN
                    // value needs UUTInfo to be a LocomotivePressureGaugeInfo.
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    MaxTappedChanges0Str = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                }
                this.SetPropertyValue(ref _MaxTappedChanges0, value, () => MaxTappedChanges0);
            }
        }

        public string MaxTappedChanges0Str
        {
            get
            {
                return _MaxTappedChanges0Str;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTappedChanges0Str, value, () => MaxTappedChanges0Str);
            }
        }

        /// <summary>
        /// Same rounding rule as the 0 variant, written to MaxTappedChanges90Str.
        /// </summary>
        public double MaxTappedChanges90
        {
            get { return _MaxTappedChanges90; }
            set
            {
                if (double.IsNaN(value))
                    MaxTappedChanges90Str = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    MaxTappedChanges90Str = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                }
                this.SetPropertyValue(ref _MaxTappedChanges90, value, () => MaxTappedChanges90);
            }
        }

        public string MaxTappedChanges90Str
        {
            get
            {
                return _MaxTappedChanges90Str;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTappedChanges90Str, value, () => MaxTappedChanges90Str);
            }
        }

        /// <summary>
        /// The combined tapped change puts the unit directly after the rounded digits. For example,
        /// a rounded 0.02 with a unit printing as MPa gives 0.02MPa.
        /// </summary>
        public double MaxTappedChanges
        {
            get { return _MaxTappedChanges; }
            set
            {
                if (double.IsNaN(value))
                    MaxTappedChangesStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    string dataStr = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                    //加单位
                    MaxTappedChangesStr = string.Format("{0}{1}", dataStr, info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _MaxTappedChanges, value, () => MaxTappedChanges);
            }
        }

        public string MaxTappedChangesStr
        {
            get
            {
                return _MaxTappedChangesStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTappedChangesStr, value, () => MaxTappedChangesStr);
            }
        }

        /// <summary>
        /// The Common tapped change rounds once into the unitless string and then appends the unit
        /// to that text, so both strings carry identical digits. Unlike the Common reading error,
        /// it touches no symbol handler.
        /// </summary>
        public double MaxTappedChangesCommon
        {
            get { return _MaxTappedChangesCommon; }
            set
            {
                if (double.IsNaN(value))
                {
                    // In this branch the order of the two "/" assignments does not matter, since
                    // neither reads the other.
                    MaxTappedChangesCommonStr = "/";
                    MaxTappedChangesCommonWithoutUnitStr = "/";
                }
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Must be computed first, because the next line builds
                    // MaxTappedChangesCommonStr from it.
                    MaxTappedChangesCommonWithoutUnitStr = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                    //加单位
                    MaxTappedChangesCommonStr = string.Format("{0}{1}", MaxTappedChangesCommonWithoutUnitStr, info.Range.Unit.ToString());
                }
                // Stored last, after both strings, like every numeric setter in this class.
                this.SetPropertyValue(ref _MaxTappedChangesCommon, value, () => MaxTappedChangesCommon);
            }
        }
        /// <summary>
        /// 不使用单例时的值显示
        /// </summary>
        public string MaxTappedChangesCommonWithoutUnitStr
        {
            get
            {
                return _MaxTappedChangesCommonWithoutUnitStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTappedChangesCommonWithoutUnitStr, value, () => MaxTappedChangesCommonWithoutUnitStr);
            }
        }
        /// <summary>
        /// 使用单例时的值显示
        /// </summary>
        public string MaxTappedChangesCommonStr
        {
            get
            {
                return _MaxTappedChangesCommonStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTappedChangesCommonStr, value, () => MaxTappedChangesCommonStr);
            }
        }

        public double MaxHysteresisError0
        {
            get { return _MaxHysteresisError0; }
            set
            {
                // NaN gives "/" and never touches UUTInfo, so the gauge-info requirement applies
                // only to real numbers.
                if (double.IsNaN(value))
                    MaxHysteresisError0Str = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // The 0 position hysteresis is rounded by Resolution and EstimatedAccuracy,
                    // with no plus sign, like the 90 position and combined hysteresis values
                    // below, so the same number shows the same digits in every column.
                    MaxHysteresisError0Str = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                }
                this.SetPropertyValue(ref _MaxHysteresisError0, value, () => MaxHysteresisError0);
            }
        }

        public string MaxHysteresisError0Str
        {
            get
            {
                return _MaxHysteresisError0Str;
            }
            set
            {
                this.SetPropertyValue(ref _MaxHysteresisError0Str, value, () => MaxHysteresisError0Str);
            }
        }

        /// <summary>
        /// Mirrors MaxHysteresisError0 for the 90 variant, writing MaxHysteresisError90Str.
        /// </summary>
        public double MaxHysteresisError90
        {
            get { return _MaxHysteresisError90; }
            set
            {
                if (double.IsNaN(value))
                    MaxHysteresisError90Str = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    MaxHysteresisError90Str = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                }
                this.SetPropertyValue(ref _MaxHysteresisError90, value, () => MaxHysteresisError90);
            }
        }

        public string MaxHysteresisError90Str
        {
            get
            {
                return _MaxHysteresisError90Str;
            }
            set
            {
                this.SetPropertyValue(ref _MaxHysteresisError90Str, value, () => MaxHysteresisError90Str);
            }
        }

        /// <summary>
        /// The combined hysteresis error adds the Range unit after the rounded digits, with no
        /// separator.
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                    MaxHysteresisErrorStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    string dataStr = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                    //加单位
                    MaxHysteresisErrorStr = string.Format("{0}{1}", dataStr, info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _MaxHysteresisError, value, () => MaxHysteresisError);
            }
        }

        public string MaxHysteresisErrorStr
        {
            get
            {
                return _MaxHysteresisErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxHysteresisErrorStr, value, () => MaxHysteresisErrorStr);
            }
        }

        /// <summary>
        /// The Common hysteresis error fills the unitless string from the rounding and then builds
        /// the unit-bearing string from it. A NaN sets both to "/".
        /// </summary>
        public double MaxHysteresisErrorCommon
        {
            get { return _MaxHysteresisErrorCommon; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxHysteresisErrorCommonWithoutUnitStr = "/";
                    MaxHysteresisErrorCommonStr = "/";
                }
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    MaxHysteresisErrorCommonWithoutUnitStr = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                    //加单位
                    MaxHysteresisErrorCommonStr = string.Format("{0}{1}", MaxHysteresisErrorCommonWithoutUnitStr, info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _MaxHysteresisErrorCommon, value, () => MaxHysteresisErrorCommon);
            }
        }
        /// <summary>
        /// 不使用单例时的值显示
        /// </summary>
        public string MaxHysteresisErrorCommonWithoutUnitStr
        {
            get
            {
                return _MaxHysteresisErrorCommonWithoutUnitStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxHysteresisErrorCommonWithoutUnitStr, value, () => MaxHysteresisErrorCommonWithoutUnitStr);
            }
        }
        /// <summary>
        /// 使用单例时的值显示
        /// </summary>
        public string MaxHysteresisErrorCommonStr
        {
            get
            {
                return _MaxHysteresisErrorCommonStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxHysteresisErrorCommonStr, value, () => MaxHysteresisErrorCommonStr);
            }
        }

        //以下为双指针压力表独有属性
        //双指针压力表最大读数误差
        public double MaxTwoPointerReadingError0
        {
            get { return _MaxTwoPointerReadingError0; }
            set
            {
                // Two-pointer reading errors are rounded like the tapped changes and hysteresis
                // errors, by Resolution and EstimatedAccuracy. They do not use the plus-sign
                // helper of the ordinary reading errors, so no plus sign is added.
                if (double.IsNaN(value))
                    MaxTwoPointerReadingError0Str = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    MaxTwoPointerReadingError0Str = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                }
                this.SetPropertyValue(ref _MaxTwoPointerReadingError0, value, () => MaxTwoPointerReadingError0);
            }
        }

        public string MaxTwoPointerReadingError0Str
        {
            get
            {
                return _MaxTwoPointerReadingError0Str;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTwoPointerReadingError0Str, value, () => MaxTwoPointerReadingError0Str);
            }
        }

        /// <summary>
        /// Same formatting as the 0 variant, into MaxTwoPointerReadingError90Str.
        /// </summary>
        public double MaxTwoPointerReadingError90
        {
            get { return _MaxTwoPointerReadingError90; }
            set
            {
                if (double.IsNaN(value))
                    MaxTwoPointerReadingError90Str = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    MaxTwoPointerReadingError90Str = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                }
                this.SetPropertyValue(ref _MaxTwoPointerReadingError90, value, () => MaxTwoPointerReadingError90);
            }
        }

        public string MaxTwoPointerReadingError90Str
        {
            get
            {
                return _MaxTwoPointerReadingError90Str;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTwoPointerReadingError90Str, value, () => MaxTwoPointerReadingError90Str);
            }
        }

        /// <summary>
        /// The combined two-pointer error is the rounded text plus the unit. For example, a rounded
        /// 0.1 with a unit printing as MPa becomes 0.1MPa.
        /// </summary>
        public double MaxTwoPointerReadingError
        {
            get { return _MaxTwoPointerReadingError; }
            set
            {
                if (double.IsNaN(value))
                    MaxTwoPointerReadingErrorStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    string dataStr = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                    //加单位
                    MaxTwoPointerReadingErrorStr = string.Format("{0}{1}", dataStr, info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _MaxTwoPointerReadingError, value, () => MaxTwoPointerReadingError);
            }
        }

        public string MaxTwoPointerReadingErrorStr
        {
            get
            {
                return _MaxTwoPointerReadingErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTwoPointerReadingErrorStr, value, () => MaxTwoPointerReadingErrorStr);
            }
        }

        /// <summary>
        /// The Common two-pointer error keeps a unitless string and a unit-bearing string in step,
        /// with the second built from the first.
        /// </summary>
        public double MaxTwoPointerReadingErrorCommon
        {
            get { return _MaxTwoPointerReadingErrorCommon; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxTwoPointerReadingErrorCommonWithoutUnitStr = "/";
                    MaxTwoPointerReadingErrorCommonStr = "/";
                }
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    MaxTwoPointerReadingErrorCommonWithoutUnitStr = DecimalDigitsRound.RoundDataByResolution(value, info.Resolution, info.EstimatedAccuracy);
                    //加单位
                    MaxTwoPointerReadingErrorCommonStr = string.Format("{0}{1}", MaxTwoPointerReadingErrorCommonWithoutUnitStr, info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _MaxTwoPointerReadingErrorCommon, value, () => MaxTwoPointerReadingErrorCommon);
            }
        }
        /// <summary>
        /// 不使用单例时的值显示
        /// </summary>
        public string MaxTwoPointerReadingErrorCommonWithoutUnitStr
        {
            get
            {
                return _MaxTwoPointerReadingErrorCommonWithoutUnitStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTwoPointerReadingErrorCommonWithoutUnitStr, value, () => MaxTwoPointerReadingErrorCommonWithoutUnitStr);
            }
        }
        /// <summary>
        /// 使用单例时的值显示
        /// </summary>
        public string MaxTwoPointerReadingErrorCommonStr
        {
            get
            {
                return _MaxTwoPointerReadingErrorCommonStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxTwoPointerReadingErrorCommonStr, value, () => MaxTwoPointerReadingErrorCommonStr);
            }
        }

        /// <summary>
        /// 读数允许误差
        /// </summary>
        public double ToleranceOfReading0
        {
            get { return _ToleranceOfReading0; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfReadingStr0 = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Puts ± in front of the text that TailComplementZeroToCertainDigits returns
                    // for UUTDecimalDigits, with no unit. For example, a helper result of 0.016
                    // shows as ±0.016.
                    ToleranceOfReadingStr0 = string.Format("±{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), string.Empty);
                }
                this.SetPropertyValue(ref _ToleranceOfReading0, value, () => ToleranceOfReading0);
            }
        }
        /// <summary>
        /// 读数允许误差
        /// </summary>
        public string ToleranceOfReadingStr0
        {
            get
            {
                return _ToleranceOfReadingStr0;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfReadingStr0, value, () => ToleranceOfReadingStr0);
            }
        }

        public double ToleranceOfReading90
        {
            get { return _ToleranceOfReading90; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfReadingStr90 = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Same ± form as the 0 variant, written to ToleranceOfReadingStr90.
                    ToleranceOfReadingStr90 = string.Format("±{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), string.Empty);
                }
                this.SetPropertyValue(ref _ToleranceOfReading90, value, () => ToleranceOfReading90);
            }
        }
        /// <summary>
        /// 读数允许误差
        /// </summary>
        public string ToleranceOfReadingStr90
        {
            get
            {
                return _ToleranceOfReadingStr90;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfReadingStr90, value, () => ToleranceOfReadingStr90);
            }
        }
        /// <summary>
        /// 读数允许误差
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfReadingStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Adds the unit after the ± value. With a helper result of 0.016 and a unit
                    // printing as MPa, this gives ±0.016MPa.
                    ToleranceOfReadingStr = string.Format("±{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfReading, value, () => ToleranceOfReading);
            }
        }
        /// <summary>
        /// 读数允许误差
        /// </summary>
        public string ToleranceOfReadingStr
        {
            get
            {
                return _ToleranceOfReadingStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfReadingStr, value, () => ToleranceOfReadingStr);
            }
        }
        /// <summary>
        /// 读数允许误差
        /// </summary>
        public double ToleranceOfReadingCommon
        {
            get { return _ToleranceOfReadingCommon; }
            set
            {
                // This tolerance has only one string, unlike the Common error values, so NaN sets
                // just ToleranceOfReadingCommonStr to "/".
                if (double.IsNaN(value))
                    ToleranceOfReadingCommonStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Same ± and unit form as ToleranceOfReading, so the combined and Common
                    // tolerances read alike for the same number.
                    ToleranceOfReadingCommonStr = string.Format("±{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfReadingCommon, value, () => ToleranceOfReadingCommon);
            }
        }
        /// <summary>
        /// 读数允许误差
        /// </summary>
        public string ToleranceOfReadingCommonStr
        {
            get
            {
                return _ToleranceOfReadingCommonStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfReadingCommonStr, value, () => ToleranceOfReadingCommonStr);
            }
        }

        /// <summary>
        /// 最大分度变化允许误差
        /// </summary>
        public double ToleranceOfTappedChanges0
        {
            get { return _ToleranceOfTappedChanges0; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfTappedChangesStr0 = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Tapped-change tolerances use the same digit helper as the reading tolerances
                    // but have no ± prefix. The 0 variant also omits the unit.
                    ToleranceOfTappedChangesStr0 = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), string.Empty);
                }
                this.SetPropertyValue(ref _ToleranceOfTappedChanges0, value, () => ToleranceOfTappedChanges0);
            }
        }
        /// <summary>
        /// 最大分度变化允许误差
        /// </summary>
        public string ToleranceOfTappedChangesStr0
        {
            get
            {
                return _ToleranceOfTappedChangesStr0;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfTappedChangesStr0, value, () => ToleranceOfTappedChangesStr0);
            }
        }

        public double ToleranceOfTappedChanges90
        {
            get { return _ToleranceOfTappedChanges90; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfTappedChangesStr90 = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Same unsigned, unitless text as the 0 variant.
                    ToleranceOfTappedChangesStr90 = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), string.Empty);
                }
                this.SetPropertyValue(ref _ToleranceOfTappedChanges90, value, () => ToleranceOfTappedChanges90);
            }
        }
        /// <summary>
        /// 最大分度变化允许误差
        /// </summary>
        public string ToleranceOfTappedChangesStr90
        {
            get
            {
                return _ToleranceOfTappedChangesStr90;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfTappedChangesStr90, value, () => ToleranceOfTappedChangesStr90);
            }
        }
        /// <summary>
        /// 最大分度变化允许误差
        /// </summary>
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfTappedChangesStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // An unsigned value followed by the unit. For example, a helper result of
                    // 0.016 with a unit printing as MPa gives 0.016MPa.
                    ToleranceOfTappedChangesStr = string.Format("{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfTappedChanges, value, () => ToleranceOfTappedChanges);
            }
        }
        /// <summary>
        /// 最大分度变化允许误差
        /// </summary>
        public string ToleranceOfTappedChangesStr
        {
            get
            {
                return _ToleranceOfTappedChangesStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfTappedChangesStr, value, () => ToleranceOfTappedChangesStr);
            }
        }

        /// <summary>
        /// 最大分度变化允许误差
        /// </summary>
        public double ToleranceOfTappedChangesCommon
        {
            get { return _ToleranceOfTappedChangesCommon; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfTappedChangesCommonStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    // Yields the same text as ToleranceOfTappedChanges for the same number.
                    ToleranceOfTappedChangesCommonStr = string.Format("{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfTappedChangesCommon, value, () => ToleranceOfTappedChangesCommon);
            }
        }
        /// <summary>
        /// 最大分度变化允许误差
        /// </summary>
        public string ToleranceOfTappedChangesCommonStr
        {
            get
            {
                return _ToleranceOfTappedChangesCommonStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfTappedChangesCommonStr, value, () => ToleranceOfTappedChangesCommonStr);
            }
        }

        /// <summary>
        /// 最大回程误差采用的精度是规范中指定使用的精度
        /// </summary>
        public double ToleranceOfHysteresisError0
        {
            get { return _ToleranceOfHysteresisError0; }
            set
            {
                // Hysteresis tolerances follow the tapped-change tolerance format: digits at
                // UUTDecimalDigits with no ± sign, and for the 0 and 90 variants no unit.
                if (double.IsNaN(value))
                    ToleranceOfHysteresisErrorStr0 = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    //显示到精度相同的小数点位数
                    ToleranceOfHysteresisErrorStr0 = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfHysteresisError0, value, () => ToleranceOfHysteresisError0);
            }
        }
        /// <summary>
        /// 最大回程误差：采用规范中指定使用的精度
        /// </summary>
        public string ToleranceOfHysteresisErrorStr0
        {
            get
            {
                return _ToleranceOfHysteresisErrorStr0;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfHysteresisErrorStr0, value, () => ToleranceOfHysteresisErrorStr0);
            }
        }

        /// <summary>
        /// 最大回程误差采用的精度是规范中指定使用的精度
        /// </summary>
        public double ToleranceOfHysteresisError90
        {
            get { return _ToleranceOfHysteresisError90; }
            set
            {
                // Same unitless text as the 0 variant, into ToleranceOfHysteresisErrorStr90.
                if (double.IsNaN(value))
                    ToleranceOfHysteresisErrorStr90 = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    //显示到精度相同的小数点位数
                    ToleranceOfHysteresisErrorStr90 = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfHysteresisError90, value, () => ToleranceOfHysteresisError90);
            }
        }
        /// <summary>
        /// 最大回程误差：采用规范中指定使用的精度
        /// </summary>
        public string ToleranceOfHysteresisErrorStr90
        {
            get
            {
                return _ToleranceOfHysteresisErrorStr90;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfHysteresisErrorStr90, value, () => ToleranceOfHysteresisErrorStr90);
            }
        }

        /// <summary>
        /// 最大回程误差采用的精度是规范中指定使用的精度
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfHysteresisErrorStr = "/";
                else
                {
                    LocomotivePressureGaugeInfo info = this.UUTInfo as LocomotivePressureGaugeInfo;
                    //显示到精度相同的小数点位数
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), info.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfHysteresisError, value, () => ToleranceOfHysteresisError);
            }
        }
        /// <summary>
        /// 最大回程误差：采用规范中指定使用的精度
        /// </summary>
        public string ToleranceOfHysteresisErrorStr
        {
            get
            {
                return _ToleranceOfHysteresisErrorStr;
            }
            // Rewritten on every ToleranceOfHysteresisError assignment, so text written here
            // directly lasts only until the next numeric update.
            set
            {
                this.SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, () => ToleranceOfHysteresisErrorStr);
            }
        }

    }
}
