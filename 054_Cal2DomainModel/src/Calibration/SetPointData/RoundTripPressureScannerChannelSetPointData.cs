/*
 * Holds one pressure-scanner channel's readings at a set point, taken on an upstroke and
 * optionally a downstroke, and works out reading errors, corrected values, altitude correction,
 * hysteresis and Passed. Each numeric property has a paired display string, and most numeric
 * setters write the string first and then store the number. The string is empty for NaN and
 * otherwise rounded with the reference digits, the UUT digits or two places. AssignmentData runs
 * the other way, parsing the strings back into rounded numbers. ValidData then checks that the
 * needed readings exist, and Calculate derives the results. Every number starts as NaN, which
 * ValidData treats as missing.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel.Composition;

using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RoundTripPressureScannerChannelSetPointData : SetPointDataBase
    {
        #region 字段

        /// <summary>
        /// Readings of the reference standard on the upstroke and downstroke; they stay NaN until
        /// entered or parsed from their strings.
        /// </summary>
        private double _AscRefValue = double.NaN;
        private double _DescRefValue = double.NaN;
        private string _AscRefValueString;
        private string _DescRefValueString;

        /// <summary>
        /// Readings of the unit under test on each stroke, formatted with the UUT digits rather
        /// than the reference digits.
        /// </summary>
        private double _AscUUTValue = double.NaN;
        private double _DescUUTValue = double.NaN;
        private string _AscUUTValueString;
        private string _DescUUTValueString;

        /// <summary>
        /// Readings moved onto the set point by Calculate: the UUT reading minus the reference
        /// reading plus SetPoint.
        /// </summary>
        private double _AscUUTCorrectionValue = double.NaN;
        private double _DescUUTCorrectionValue = double.NaN;
        private string _AscUUTCorrectionValueString;
        private string _DescUUTCorrectionValueString;

        /// <summary>
        /// The two tolerances, unlike the other numbers here, do not update their strings when set.
        /// Calculate compares against the tolerances on the inner test data instead of these
        /// fields.
        /// </summary>
        private double _ToleranceOfReading = double.NaN;
        private string _ToleranceOfReadingString;

        private double _ToleranceOfHysteresisError = double.NaN;
        private string _ToleranceOfHysteresisErrorString;

        /// <summary>
        /// The error used in the pass check. It is either the upstroke error or the larger of the
        /// two stroke errors, depending on the test settings.
        /// </summary>
        private double _ReadingError = double.NaN;
        private string _ReadingErrorString;

        private double _ReadingErrorPercent = double.NaN;
        private string _ReadingErrorPercentString;

        /// <summary>
        /// Per-stroke errors: the UUT reading minus the reference reading, plus the altitude
        /// correction.
        /// </summary>
        private double _AscReadingError = double.NaN;
        private string _AscReadingErrorString;

        private double _AscReadingErrorPercent = double.NaN;
        private string _AscReadingErrorPercentString;

        private double _DescReadingError = double.NaN;
        private string _DescReadingErrorString;

        private double _DescReadingErrorPercent = double.NaN;
        private string _DescReadingErrorPercentString;

        /// <summary>
        /// The magnitude of the upstroke-to-downstroke difference of the UUT, net of the same
        /// difference of the reference.
        /// </summary>
        private double _HysteresisError = double.NaN;
        private string _HysteresisErrorString;

        private double _HysteresisErrorPercent = double.NaN;
        private string _HysteresisErrorPercentString;

        /// <summary>
        /// A pressure correction from the profile that is added to both stroke errors. It is zero
        /// when the profile has the correction turned off.
        /// </summary>
        private double _AltitudeCorrection = double.NaN;
        private string _AltitudeCorrectionString;

        #endregion 字段

        #region 构造函数

        public RoundTripPressureScannerChannelSetPointData()
            : base()
        {

        }
        #endregion 构造函数

        #region 属性
        /// <summary>
        /// 上行-标准器
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            // NaN blanks the string; any other value is rounded with ReferenceDecimalDigits. The
            // string is written before the number, so both agree when the setter returns.
            set
            {
                if (double.IsNaN(value))
                    AscRefValueString = "";
                else
                    AscRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);

                base.SetPropertyValue<double>(ref _AscRefValue, value, "AscRefValue");
            }
        }
        /// <summary>
        /// 下行-标准器
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            // Same rule as the upstroke reference: an empty string for NaN, and rounding to the
            // reference digits otherwise.
            set
            {
                if (double.IsNaN(value))
                    DescRefValueString = "";
                else
                    DescRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                base.SetPropertyValue<double>(ref _DescRefValue, value, "DescRefValue");
            }
        }
        /// <summary>
        /// 上行-标准器
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set
            {
                base.SetPropertyValue<string>(ref _AscRefValueString, value, "AscRefValueString");
            }
        }
        /// <summary>
        /// 下行-标准器
        /// </summary>
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set
            {
                base.SetPropertyValue<string>(ref _DescRefValueString, value, "DescRefValueString");
            }
        }

        /// <summary>
        /// 上行-被检表
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            // The UUT readings are rounded with UUTDecimalDigits, not the reference digits used
            // for the standard's readings.
            set
            {
                if (double.IsNaN(value))
                    AscUUTValueString = "";
                else
                    AscUUTValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                base.SetPropertyValue<double>(ref _AscUUTValue, value, "AscUUTValue");
            }
        }
        /// <summary>
        /// 下行-被检表
        /// </summary>
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTValueString = "";
                else
                    DescUUTValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                base.SetPropertyValue<double>(ref _DescUUTValue, value, "DescUUTValue");
            }
        }
        /// <summary>
        /// 上行-被检表
        /// </summary>
        public string AscUUTValueString
        {
            get { return _AscUUTValueString; }
            set
            {
                base.SetPropertyValue<string>(ref _AscUUTValueString, value, "AscUUTValueString");
            }
        }
        /// <summary>
        /// 下行-被检表
        /// </summary>
        public string DescUUTValueString
        {
            get { return _DescUUTValueString; }
            set
            {
                base.SetPropertyValue<string>(ref _DescUUTValueString, value, "DescUUTValueString");
            }
        }

        /// <summary>
        /// 上行-被检表改正值
        /// </summary>
        public double AscUUTCorrectionValue
        {
            get { return _AscUUTCorrectionValue; }
            // The corrected values use the UUT digits, matching the readings they are derived
            // from.
            set
            {
                if (double.IsNaN(value))
                    AscUUTCorrectionValueString = "";
                else
                    AscUUTCorrectionValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                base.SetPropertyValue<double>(ref _AscUUTCorrectionValue, value, "AscUUTCorrectionValue");
            }
        }
        /// <summary>
        /// 下行-被检表改正值
        /// </summary>
        public double DescUUTCorrectionValue
        {
            get { return _DescUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTCorrectionValueString = "";
                else
                    DescUUTCorrectionValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                base.SetPropertyValue<double>(ref _DescUUTCorrectionValue, value, "DescUUTCorrectionValue");
            }
        }
        /// <summary>
        /// 上行-被检表改正值
        /// </summary>
        public string AscUUTCorrectionValueString
        {
            get { return _AscUUTCorrectionValueString; }
            set
            {
                base.SetPropertyValue<string>(ref _AscUUTCorrectionValueString, value, "AscUUTCorrectionValueString");
            }
        }
        /// <summary>
        /// 下行-被检表改正值
        /// </summary>
        public string DescUUTCorrectionValueString
        {
            get { return _DescUUTCorrectionValueString; }
            set
            {
                base.SetPropertyValue<string>(ref _DescUUTCorrectionValueString, value, "DescUUTCorrectionValueString");
            }
        }

        /// <summary>
        /// 示值误差允差
        /// </summary>
        public double ToleranceOfReading
        {
            get
            {
                return _ToleranceOfReading;
            }
            // A plain store with no formatting; ToleranceOfReadingString must be set on its own to
            // display anything.
            set
            {
                base.SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }
        /// <summary>
        /// 示值误差允差
        /// </summary>
        public string ToleranceOfReadingString
        {
            get
            {
                return _ToleranceOfReadingString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString");
            }
        }
        /// <summary>
        /// 迟滞允差
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get
            {
                return _ToleranceOfHysteresisError;
            }
            set
            {
                base.SetPropertyValue<double>(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }
        /// <summary>
        /// 迟滞允差
        /// </summary>
        public string ToleranceOfHysteresisErrorString
        {
            get
            {
                return _ToleranceOfHysteresisErrorString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfHysteresisErrorString, value, "ToleranceOfHysteresisErrorString");
            }
        }
        public double ReadingError
        {
            get
            {
                return _ReadingError;
            }
            // Formatted by TestDataBase.GetBindingValueWithPlusSign with the UUT digits, unlike
            // the per-stroke errors, which use DecimalDigitsRound.Round with the reference digits.
            set
            {
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                    ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, this.TestData.UUTDecimalDigits);
                base.SetPropertyValue<double>(ref _ReadingError, value, "ReadingError");
            }
        }
        public string ReadingErrorString
        {
            get
            {
                return _ReadingErrorString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ReadingErrorString, value, "ReadingErrorString");
            }
        }
        public double ReadingErrorPercent
        {
            get
            {
                return _ReadingErrorPercent;
            }
            // Every percent value here is shown with two decimal places, whatever digits the test
            // data specifies.
            set
            {
                if (double.IsNaN(value))
                    ReadingErrorPercentString = "";
                else
                    ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);

                base.SetPropertyValue<double>(ref _ReadingErrorPercent, value, "ReadingErrorPercent");
            }
        }
        public string ReadingErrorPercentString
        {
            get
            {
                return _ReadingErrorPercentString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString");
            }
        }
        public double AscReadingError
        {
            get
            {
                return _AscReadingError;
            }
            // The per-stroke errors are rounded with the reference digits, while the combined
            // ReadingError uses the UUT digits.
            set
            {
                if (double.IsNaN(value))
                    AscReadingErrorString = "";
                else
                    AscReadingErrorString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                base.SetPropertyValue<double>(ref _AscReadingError, value, "AscReadingError");
            }
        }
        public string AscReadingErrorString
        {
            get
            {
                return _AscReadingErrorString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _AscReadingErrorString, value, "AscReadingErrorString");
            }
        }
        public double AscReadingErrorPercent
        {
            get
            {
                return _AscReadingErrorPercent;
            }
            set
            {
                if (double.IsNaN(value))
                    AscReadingErrorPercentString = "";
                else
                    AscReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);

                base.SetPropertyValue<double>(ref _AscReadingErrorPercent, value, "AscReadingErrorPercent");
            }
        }
        public string AscReadingErrorPercentString
        {
            get
            {
                return _AscReadingErrorPercentString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _AscReadingErrorPercentString, value, "AscReadingErrorPercentString");
            }
        }
        public double DescReadingError
        {
            get
            {
                return _DescReadingError;
            }
            set
            {
                if (double.IsNaN(value))
                    DescReadingErrorString = "";
                else
                    DescReadingErrorString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                base.SetPropertyValue<double>(ref _DescReadingError, value, "DescReadingError");
            }
        }
        public string DescReadingErrorString
        {
            get
            {
                return _DescReadingErrorString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _DescReadingErrorString, value, "DescReadingErrorString");
            }
        }
        public double DescReadingErrorPercent
        {
            get
            {
                return _DescReadingErrorPercent;
            }
            set
            {
                if (double.IsNaN(value))
                    DescReadingErrorPercentString = "";
                else
                    DescReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);

                base.SetPropertyValue<double>(ref _DescReadingErrorPercent, value, "DescReadingErrorPercent");
            }
        }
        public string DescReadingErrorPercentString
        {
            get
            {
                return _DescReadingErrorPercentString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _DescReadingErrorPercentString, value, "DescReadingErrorPercentString");
            }
        }
        public double HysteresisError
        {
            get
            {
                return _HysteresisError;
            }
            // Calculate already rounds this value to the UUT digits before assigning it, so the
            // display string matches the stored number.
            set
            {
                if (double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                    HysteresisErrorString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                base.SetPropertyValue<double>(ref _HysteresisError, value, "HysteresisError");
            }
        }
        public string HysteresisErrorString
        {
            get
            {
                return _HysteresisErrorString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _HysteresisErrorString, value, "HysteresisErrorString");
            }
        }
        public double HysteresisErrorPercent
        {
            get
            {
                return _HysteresisErrorPercent;
            }
            set
            {
                if (double.IsNaN(value))
                    HysteresisErrorPercentString = "";
                else
                    HysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);

                base.SetPropertyValue<double>(ref _HysteresisErrorPercent, value, "HysteresisErrorPercent");
            }
        }
        public string HysteresisErrorPercentString
        {
            get
            {
                return _HysteresisErrorPercentString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _HysteresisErrorPercentString, value, "HysteresisErrorPercentString");
            }
        }

        /// <summary>
        /// 高度差改正值
        /// </summary>
        public double AltitudeCorrection
        {
            get
            {
                return _AltitudeCorrection;
            }
            // The correction is shown with the UUT digits; a disabled correction shows as 0 rather
            // than as an empty string.
            set
            {
                if (double.IsNaN(value))
                    AltitudeCorrectionString = "";
                else
                    AltitudeCorrectionString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                base.SetPropertyValue<double>(ref _AltitudeCorrection, value, "AltitudeCorrection");
            }
        }
        /// <summary>
        /// 高度差改正值
        /// </summary>
        public string AltitudeCorrectionString
        {
            get
            {
                return _AltitudeCorrectionString;
            }
            set
            {
                base.SetPropertyValue<string>(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString");
            }
        }
        #endregion 属性

        #region 方法

        public override void ClearTestData()
        {
            // Resets the four readings and the four error results to NaN, and each setter blanks
            // its display string. The corrected values, altitude correction, percentages and
            // Passed are not touched here.
            DescUUTValue = AscUUTValue = DescRefValue = AscRefValue
                = HysteresisError = ReadingError = DescReadingError = AscReadingError = double.NaN;
        }
        public override bool Calculate()
        {
            // Returns false without changing any result when ValidData fails or the test data is
            // not a JJF329_2022_Inner_TestData. A return of true means the results were computed,
            // not that the point passed.
            if (!ValidData())
            {
                return false;
            }
            else
            {
                var innerTestData = TestData as JJF329_2022_Inner_TestData;
                if (innerTestData == null) return false;

                // When the global method is NC, the pressure-scanner setting decides; otherwise
                // the global method decides. Method N takes both reference values as the nominal
                // set point instead of the measured readings.
                bool isStandardTemperatureValue = GlobalParam.Instance.CalculationMethod == CalculationMethod.NC ? GlobalParam.Instance.PressureScanner.CalculationMethod == CalculationMethod.N : GlobalParam.Instance.CalculationMethod == CalculationMethod.N;

                // For example, with set point 100 and readings of 100.2 up and 99.8 down, method N
                // uses 100 for both strokes, and any other method uses 100.2 and 99.8.
                double ascRefValue = isStandardTemperatureValue ? CalibrationPoint.SetPoint : this.AscRefValue;
                double descRefValue = isStandardTemperatureValue ? CalibrationPoint.SetPoint : this.DescRefValue;

                // TestData.Profile must be a PressureCalibrationProfile. With the altitude
                // correction disabled the correction is 0, so it drops out of the errors below.
                var profile = TestData.Profile as PressureCalibrationProfile;
                if (!profile.IsEnableAltitudeCorrection)
                {
                    AltitudeCorrection = 0;
                }
                else
                {
                    // The correction is worked out at the mean of the two reference values, or at
                    // the upstroke reference alone when the downstroke one is missing. For
                    // example, with 100.2 up and 99.8 down it is evaluated at 100.0, in the unit
                    // of the gauge range.
                    AltitudeCorrection = profile.CalAltitudeDiffCorrectionValue(double.IsNaN(descRefValue) ? ascRefValue : (ascRefValue + descRefValue) / 2,
                        ((this.TestData.UUTInfo as PressureGaugeInfo).Range.Unit.Name));
                }
                // Example: a UUT reading of 100.5 against a reference of 100.2, with a correction
                // of 0.1, gives an upstroke error of 0.4. The corrected value at SetPoint 100 is
                // 100.5 - 100.2 + 100 = 100.3. The altitude correction is not part of the
                // corrected value.
                AscReadingError = AscUUTValue - ascRefValue + AltitudeCorrection;
                AscUUTCorrectionValue = AscUUTValue - ascRefValue + SetPoint;

                // Without downstroke readings these results come out NaN, which ValidData allows
                // when hysteresis is not checked.
                DescReadingError = DescUUTValue - descRefValue + AltitudeCorrection;
                DescUUTCorrectionValue = DescUUTValue - descRefValue + SetPoint;

                // On a round trip with hysteresis in scope, PressureDataCalculator.GetAbsMaxValue
                // picks between the two stroke errors. Otherwise only the upstroke error counts,
                // even if downstroke readings exist.
                if (innerTestData.IsRoundTrip && innerTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { AscReadingError, DescReadingError });
                }
                else
                {
                    ReadingError = AscReadingError;
                }
                // The magnitude is compared with the tolerance, and equality passes. For example,
                // an error of -0.3 fails a tolerance of 0.25, and an error of 0.25 passes it.
                bool passed1 = Math.Abs(ReadingError) <= innerTestData.ToleranceOfReading;
                // When hysteresis is not calibrated, the reading check alone decides Passed and
                // HysteresisError keeps its previous value.
                if (innerTestData.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
                {
                    Passed = passed1;
                }
                else
                {
                    // The reference readings are rounded to the reference digits before their
                    // difference is taken, and the result is rounded to the UUT digits. Example:
                    // UUT readings of 100.5 up and 100.3 down with references of 100.2 and 100.1
                    // give |0.2 - 0.1| = 0.1. Under method N the reference difference is 0.
                    HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(AscUUTValue - DescUUTValue - (DecimalDigitsRound.RoundDouble(ascRefValue, this.TestData.ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(descRefValue, this.TestData.ReferenceDecimalDigits))), this.TestData.UUTDecimalDigits);
                    bool passed2 = Math.Abs(HysteresisError) <= innerTestData.ToleranceOfHysteresisError;
                    // Both checks must hold for Passed to be true.
                    Passed = passed1 && passed2;
                }
                return true;
            }
        }

        public void ClearTestData(TestStroke stroke)
        {
            // Whatever the stroke, this clears the downstroke readings and all combined errors.
            // With TestStroke.Asc the upstroke UUT and reference readings are cleared as well, so
            // the whole point starts over. Other strokes keep the upstroke readings.
            double emptyData = double.NaN;
            DescUUTValue = DescRefValue = ReadingError = HysteresisError = DescReadingError = AscReadingError = emptyData;
            if (stroke == TestStroke.Asc)
            {
                AscUUTValue = DescUUTValue = AscRefValue = emptyData;
            }
        }
        /// <summary>
        /// 有效数据判断
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // IsCheckHysteresisError on the inner test data decides which readings are required.
            // All four readings are required when it is set, and only the upstroke pair otherwise.
            // TestData must be a JJF329_2022_Inner_TestData here.
            if ((this.TestData as JJF329_2022_Inner_TestData).IsCheckHysteresisError)
            {
                if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue) || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
                {
                    return false;
                }
            }
            else
            {
                if (double.IsNaN(AscRefValue) || double.IsNaN(AscUUTValue))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 赋值
        /// </summary>
        public override void AssignmentData()
        {
            // Parses each display string back into its number, rounded to the reference or UUT
            // digits. Text that fails to parse, including an empty string, becomes NaN. Each
            // assignment goes through the numeric setter, which rewrites the string in rounded
            // form, so entered text with extra digits is normalised.
            double result = double.NaN;
            if (double.TryParse(AscRefValueString, out result))
            {
                AscRefValue = DecimalDigitsRound.RoundDouble(result, this.TestData.ReferenceDecimalDigits);
            }
            else
            {
                AscRefValue = double.NaN;
            }
            // The downstroke strings are parsed even when hysteresis is not checked; a blank
            // string simply leaves the value NaN.
            if (double.TryParse(DescRefValueString, out result))
            {
                DescRefValue = DecimalDigitsRound.RoundDouble(result, this.TestData.ReferenceDecimalDigits);
            }
            else
            {
                DescRefValue = double.NaN;
            }
            if (double.TryParse(AscUUTValueString, out result))
            {
                AscUUTValue = DecimalDigitsRound.RoundDouble(result, this.TestData.UUTDecimalDigits);
            }
            else
            {
                AscUUTValue = double.NaN;
            }
            if (double.TryParse(DescUUTValueString, out result))
            {
                DescUUTValue = DecimalDigitsRound.RoundDouble(result, this.TestData.UUTDecimalDigits);
            }
            else
            {
                DescUUTValue = double.NaN;
            }
        }

        #endregion 方法
    }
}
