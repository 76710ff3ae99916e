/*
 * Merges an ascending and a descending reading at one pressure set point into one record of
 * reference, unit-under-test, correction, error, hysteresis and stability values, most numbers
 * paired with a display string. Most numeric setters first rebuild their string, rounded to a
 * digit count read from TestData, and then store the number through SetPropertyValue; NaN means no
 * value and shows as an empty string. AssignmentData parses edited strings back into rounded
 * numbers, and DataToBindingStrings re-runs setters to refresh strings. The constructor loads the
 * raw readings and lets TestData calculate the rest.
 */
using System;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Instances can be written by the .NET runtime serializers; only the two original-value fields
    /// are excluded.
    /// </summary>
    [Serializable]
    public class RoundTripDigitalPressureGaugeSetPointData : SetPointDataBase
    {
        #region private variables

        /// <summary>
        /// Reference readings for the ascending and descending passes. NaN marks a pass without a
        /// reading, and the setters show it as an empty string.
        /// </summary>
        private double _AscRefValue = Double.NaN;
        private double _DescRefValue = Double.NaN;
        
        /// <summary>
        /// Display forms of the reference readings. The numeric setters keep them in step, and
        /// AssignmentData parses them back.
        /// </summary>
        private string _AscRefValueString;
        private string _DescRefValueString;

        /// <summary>
        /// Readings of the unit under test on each pass, formatted with UUTDecimalDigits.
        /// </summary>
        private double _AscUUTValue = Double.NaN;
        private double _DescUUTValue = Double.NaN;

        private string _AscUUTValueString;
        private string _DescUUTValueString;

        /// <summary>
        /// The LastTime readings for each pass are formatted and parsed with the same UUT digit
        /// count as the current readings.
        /// </summary>
        private double _AscUUTValueLastTime = Double.NaN;
        private double _DescUUTValueLastTime = Double.NaN;

        private string _AscUUTValueLastTimeString;
        private string _DescUUTValueLastTimeString;

        /// <summary>
        /// Image file identifiers per pass, stored as given with no formatting or parsing.
        /// </summary>
        private string _AscImageFileID;
        private string _DescImageFileID;

        /// <summary>
        /// These are not written during serialization, so a deserialized record holds 0 in both
        /// original-value fields until they are set again. Their setters keep no display string.
        /// </summary>
        [NonSerialized()]
        private double _AscUUTOriginalValue;
        [NonSerialized()]
        private double _DescUUTOriginalValue;

        /// <summary>
        /// Correction values per pass are shown with UUTDecimalDigits, but AssignmentData does not
        /// parse them back from their strings.
        /// </summary>
        private double _AscUUTCorrectionValue = Double.NaN;
        private double _DescUUTCorrectionValue = Double.NaN;

        private string _AscUUTCorrectionValueString;
        private string _DescUUTCorrectionValueString;

        /// <summary>
        /// The IsPass family compares errors against these tolerances. Their setters do not touch
        /// the paired strings, which are set on their own.
        /// </summary>
        private double _ToleranceOfReading = Double.NaN;
        private string _ToleranceOfReadingString;

        /// <summary>
        /// Compared with HysteresisError as a signed value by IsHysteresisPass.
        /// </summary>
        private double _ToleranceOfHysteresisError = Double.NaN;
        private string _ToleranceOfHysteresisErrorString;

        /// <summary>
        /// Has no display string, and only IsStabilityPass reads it.
        /// </summary>
        private double _ToleranceOfStabilityError = Double.NaN;
        
        /// <summary>
        /// Combined reading error. Its string is built by GetBindingValueWithPlusSign with
        /// ErrorDecimalDigits rather than by DecimalDigitsRound.
        /// </summary>
        private double _ReadingError = Double.NaN;
        private string _ReadingErrorString;

        /// <summary>
        /// Every percent form of an error is shown with exactly two decimal places, whatever the
        /// digit settings in TestData.
        /// </summary>
        private double _ReadingErrorPercent = Double.NaN;
        private string _ReadingErrorPercentString;

        /// <summary>
        /// Per-pass reading errors. Their strings use ReferenceDecimalDigits, while the combined
        /// ReadingError uses ErrorDecimalDigits.
        /// </summary>
        private double _AscReadingError = Double.NaN;
        private string _AscReadingErrorString;

        private double _AscReadingErrorPercent = Double.NaN;
        private string _AscReadingErrorPercentString;

        private double _DescReadingError = Double.NaN;
        private string _DescReadingErrorString;

        private double _DescReadingErrorPercent = Double.NaN;
        private string _DescReadingErrorPercentString;

        /// <summary>
        /// Hysteresis error, shown with ErrorDecimalDigits.
        /// </summary>
        private double _HysteresisError = Double.NaN;
        private string _HysteresisErrorString;

        private double _HysteresisErrorPercent = Double.NaN;
        private string _HysteresisErrorPercentString;

        private double _StabilityError = Double.NaN;
        private string _StabilityErrorString;

        /// <summary>
        /// These two start at 0 rather than NaN, and no pass check in this class reads them.
        /// </summary>
        private double _AscStabilityError;
        private string _AscStabilityErrorString;

        private double _DescStabilityError;
        private string _DescStabilityErrorString;

        /// <summary>
        /// LastTime errors. The combined value is formatted with RoundWithSymbol, and the per-pass
        /// values with plain Round.
        /// </summary>
        private double _ReadingErrorLastTime = Double.NaN;
        private string _ReadingErrorLastTimeString;

        private double _AscReadingErrorLastTime = Double.NaN;
        private string _AscReadingErrorLastTimeString;

        private double _DescReadingErrorLastTime = Double.NaN;
        private string _DescReadingErrorLastTimeString;

        /// <summary>
        /// The altitude correction and its string are set independently, because the numeric setter
        /// does no formatting.
        /// </summary>
        private double _AltitudeCorrection = Double.NaN;
        private string _AltitudeCorrectionString;
        #endregion

        #region Constructor

        /// <summary>
        /// Leaves TestData unassigned. Most value setters read digit counts from TestData, so it
        /// must be assigned before any of them is called.
        /// </summary>
        public RoundTripDigitalPressureGaugeSetPointData()
        { }

        /// <summary>
        /// Builds the record from a required ascending reading and an optional descending one.
        /// ascData is used without a null check, and the calibration point comes from the ascending
        /// side only.
        /// </summary>
        public RoundTripDigitalPressureGaugeSetPointData(TestDataBase testData, DigitalPressureGaugeSetPointData ascData, DigitalPressureGaugeSetPointData descData)
        {
            // TestData must be set first, because the value setters below read
            // ReferenceDecimalDigits and UUTDecimalDigits from it to build their strings.
            this.TestData = testData;
            this.CalibrationPoint = ascData.CalibrationPoint;
            AscRefValue = ascData.RefValue;
            AscUUTValue = ascData.UUTValue;

            // With no descending data, both descending values become NaN and their strings become
            // empty.
            if (descData != null)
            {
                DescRefValue = descData.RefValue;
                DescUUTValue = descData.UUTValue;
            }
            else
            {
                DescRefValue = Double.NaN;
                DescUUTValue = Double.NaN;
            }

            // Validation and calculation run only after all four readings are stored, so TestData
            // sees the complete record. If TestData rejects the point, the error and tolerance
            // fields keep their NaN defaults.
            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }
        #endregion

        #region properties

        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // The string is rebuilt before the number is stored, and this happens on every
                // assignment even when the number is unchanged, which DataToBindingStrings relies
                // on. NaN gives "", and any other value is rounded to ReferenceDecimalDigits.
                if (Double.IsNaN(value)) AscRefValueString = ""; else AscRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefValue, value, () => AscRefValue);
            }
        }

        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                // Uses the same ReferenceDecimalDigits as the ascending reference, so both passes
                // show the same precision.
                if (Double.IsNaN(value)) DescRefValueString = ""; else DescRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefValue, value, () => DescRefValue);
            }
        }

        /// <summary>
        /// Setting the string directly does not change AscRefValue. The number follows only when
        /// AssignmentData parses the string.
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set { SetPropertyValue(ref _AscRefValueString, value, () => AscRefValueString); }
        }

        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set { SetPropertyValue(ref _DescRefValueString, value, () => DescRefValueString); }
        }

        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                // UUT readings use UUTDecimalDigits, which can differ from the reference digit
                // count.
                if (Double.IsNaN(value)) AscUUTValueString = "";
                else AscUUTValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTValue, value, () => AscUUTValue);
            }
        }

        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                if (Double.IsNaN(value)) DescUUTValueString = "";
                else DescUUTValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTValue, value, () => DescUUTValue);
            }
        }

        public string AscUUTValueString
        {
            get { return _AscUUTValueString; }
            set { SetPropertyValue(ref _AscUUTValueString, value, () => AscUUTValueString); }
        }

        public string DescUUTValueString
        {
            get { return _DescUUTValueString; }
            set { SetPropertyValue(ref _DescUUTValueString, value, () => DescUUTValueString); }
        }

        public double AscUUTValueLastTime
        {
            get { return _AscUUTValueLastTime; }
            set
            {
                // LastTime readings are rounded with UUTDecimalDigits like the current readings,
                // and NaN clears the string.
                if (Double.IsNaN(value)) AscUUTValueLastTimeString = "";
                else AscUUTValueLastTimeString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTValueLastTime, value, () => AscUUTValueLastTime);
            }
        }

        public double DescUUTValueLastTime
        {
            get { return _DescUUTValueLastTime; }
            set
            {
                if (Double.IsNaN(value)) DescUUTValueLastTimeString = "";
                else DescUUTValueLastTimeString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTValueLastTime, value, () => DescUUTValueLastTime);
            }
        }

        public string AscUUTValueLastTimeString
        {
            get { return _AscUUTValueLastTimeString; }
            set { SetPropertyValue(ref _AscUUTValueLastTimeString, value, () => AscUUTValueLastTimeString); }
        }

        public string DescUUTValueLastTimeString
        {
            get { return _DescUUTValueLastTimeString; }
            set { SetPropertyValue(ref _DescUUTValueLastTimeString, value, () => DescUUTValueLastTimeString); }
        }

        public string AscImageFileID
        {
            get { return _AscImageFileID; }
            set { SetPropertyValue(ref _AscImageFileID, value, () => AscImageFileID); }
        }

        public string DescImageFileID
        {
            get { return _DescImageFileID; }
            set { SetPropertyValue(ref _DescImageFileID, value, () => DescImageFileID); }
        }

        /// <summary>
        /// No string is kept for the original values, so the setter stores the number only.
        /// </summary>
        public double AscUUTOriginalValue
        {
            get
            {
                return _AscUUTOriginalValue;
            }
            set
            {
                SetPropertyValue(ref _AscUUTOriginalValue, value, () => AscUUTOriginalValue);
            }
        }

        public double DescUUTOriginalValue
        {
            get
            {
                return _DescUUTOriginalValue;
            }
            set
            {
                SetPropertyValue(ref _DescUUTOriginalValue, value, () => DescUUTOriginalValue);
            }
        }

        public double AscUUTCorrectionValue
        {
            get { return _AscUUTCorrectionValue; }
            set
            {
                // Rounded with UUTDecimalDigits, and NaN clears the string. The string is not read
                // back by AssignmentData.
                if (Double.IsNaN(value)) AscUUTCorrectionValueString = "";
                else AscUUTCorrectionValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTCorrectionValue, value, () => AscUUTCorrectionValue);
            }
        }

        public double DescUUTCorrectionValue
        {
            get { return _DescUUTCorrectionValue; }
            set
            {
                if (Double.IsNaN(value)) DescUUTCorrectionValueString = "";
                else DescUUTCorrectionValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTCorrectionValue, value, () => DescUUTCorrectionValue);
            }
        }

        public string AscUUTCorrectionValueString
        {
            get { return _AscUUTCorrectionValueString; }
            set { SetPropertyValue(ref _AscUUTCorrectionValueString, value, () => AscUUTCorrectionValueString); }
        }

        public string DescUUTCorrectionValueString
        {
            get { return _DescUUTCorrectionValueString; }
            set { SetPropertyValue(ref _DescUUTCorrectionValueString, value, () => DescUUTCorrectionValueString); }
        }

        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, () => ToleranceOfReading); }
        }

        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, () => ToleranceOfReadingString); }
        }

        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value, () => ToleranceOfHysteresisError); }
        }

        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value, () => ToleranceOfHysteresisErrorString); }
        }

        public double ToleranceOfStabilityError
        {
            get { return _ToleranceOfStabilityError; }
            set { SetPropertyValue(ref _ToleranceOfStabilityError, value, () => ToleranceOfStabilityError); }
        }
        
        public double ReadingError
        {
            get
            {
                return _ReadingError;
            }
            set
            {
                // NaN gives an empty string. Any other value goes through
                // GetBindingValueWithPlusSign with ErrorDecimalDigits and an empty string
                // argument.
                if (Double.IsNaN(value)) ReadingErrorString = ""; else ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, this.TestData.ErrorDecimalDigits, "");
                SetPropertyValue(ref _ReadingError, value, () => ReadingError);
            }
        }

        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, () => ReadingErrorString); }
        }

        public double ReadingErrorPercent
        {
            get
            {
                return _ReadingErrorPercent;
            }
            set
            {
                PressureGaugeInfo uutInfo = this.TestData.UUTInfo as PressureGaugeInfo;
                // Fixed two decimal places, independent of TestData.
                if (Double.IsNaN(value)) ReadingErrorPercentString = ""; else ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _ReadingErrorPercent, value, () => ReadingErrorPercent);
            }
        }

        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value, () => ReadingErrorPercentString); }
        }

        public double AscReadingError
        {
            get
            {
                return _AscReadingError;
            }
            set
            {
                PressureGaugeInfo uutInfo = this.TestData.UUTInfo as PressureGaugeInfo;
                // Formatted with ReferenceDecimalDigits, not ErrorDecimalDigits as ReadingError
                // is.
                if (Double.IsNaN(value)) AscReadingErrorString = ""; else AscReadingErrorString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscReadingError, value, () => AscReadingError);
            }
        }

        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { SetPropertyValue(ref _AscReadingErrorString, value, () => AscReadingErrorString); }
        }

        public double AscReadingErrorPercent
        {
            get
            {
                return _AscReadingErrorPercent;
            }
            set
            {
                PressureGaugeInfo uutInfo = this.TestData.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value)) AscReadingErrorPercentString = "";
                else AscReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _AscReadingErrorPercent, value, () => AscReadingErrorPercent);
            }
        }

        public string AscReadingErrorPercentString
        {
            get { return _AscReadingErrorPercentString; }
            set { SetPropertyValue(ref _AscReadingErrorPercentString, value, () => AscReadingErrorPercentString); }
        }

        public double DescReadingError
        {
            get
            {
                return _DescReadingError;
            }
            set
            {
                PressureGaugeInfo uutInfo = this.TestData.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value)) DescReadingErrorString = ""; else DescReadingErrorString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescReadingError, value, () => DescReadingError);
            }
        }

        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { SetPropertyValue(ref _DescReadingErrorString, value, () => DescReadingErrorString); }
        }

        public double DescReadingErrorPercent
        {
            get
            {
                return _DescReadingErrorPercent;
            }
            set
            {
                PressureGaugeInfo uutInfo = this.TestData.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value)) DescReadingErrorPercentString = ""; else DescReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DescReadingErrorPercent, value, () => DescReadingErrorPercent);
            }
        }

        public string DescReadingErrorPercentString
        {
            get { return _DescReadingErrorPercentString; }
            set { SetPropertyValue(ref _DescReadingErrorPercentString, value, () => DescReadingErrorPercentString); }
        }

        public double HysteresisError
        {
            get
            {
                return _HysteresisError;
            }
            set
            {
                // Uses ErrorDecimalDigits, and NaN clears the string.
                if (Double.IsNaN(value)) HysteresisErrorString = ""; else HysteresisErrorString = DecimalDigitsRound.Round(value, this.TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _HysteresisError, value, () => HysteresisError);
            }
        }

        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value, () => HysteresisErrorString); }
        }

        public double HysteresisErrorPercent
        {
            get
            {
                return _HysteresisErrorPercent;
            }
            set
            {
                PressureGaugeInfo uutInfo = this.TestData.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value)) HysteresisErrorPercentString = ""; else HysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _HysteresisErrorPercent, value, () => HysteresisErrorPercent);
            }
        }

        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set { SetPropertyValue(ref _HysteresisErrorPercentString, value, () => HysteresisErrorPercentString); }
        }

        public double StabilityError
        {
            get
            {
                return _StabilityError;
            }
            set
            {
                if (Double.IsNaN(value)) StabilityErrorString = ""; else StabilityErrorString = DecimalDigitsRound.Round(value, this.TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _StabilityError, value, () => StabilityError);
            }
        }

        public string StabilityErrorString
        {
            get { return _StabilityErrorString; }
            set { SetPropertyValue(ref _StabilityErrorString, value, () => StabilityErrorString); }
        }

        public double AscStabilityError
        {
            get { return _AscStabilityError; }
            set
            {
                // String.Empty equals the "" used by the other setters, so NaN clears the string
                // here in the same way.
                if (Double.IsNaN(value)) AscStabilityErrorString = String.Empty; else AscStabilityErrorString = DecimalDigitsRound.Round(value, this.TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _AscStabilityError, value, () => AscStabilityError);
            }
        }

        public string AscStabilityErrorString
        {
            get { return _AscStabilityErrorString; }
            set { SetPropertyValue(ref _AscStabilityErrorString, value, () => AscStabilityErrorString); }
        }

        public double DescStabilityError
        {
            get { return _DescStabilityError; }
            set
            {
                if (Double.IsNaN(value)) DescStabilityErrorString = String.Empty; else DescStabilityErrorString = DecimalDigitsRound.Round(value, this.TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _DescStabilityError, value, () => DescStabilityError);
            }
        }

        public string DescStabilityErrorString
        {
            get { return _DescStabilityErrorString; }
            set { SetPropertyValue(ref _DescStabilityErrorString, value, () => DescStabilityErrorString); }
        }
        public double ReadingErrorLastTime
        {
            get
            {
                return _ReadingErrorLastTime;
            }
            set
            {
                // RoundWithSymbol is used only for this combined LastTime error.
                if (Double.IsNaN(value)) ReadingErrorLastTimeString = ""; else ReadingErrorLastTimeString = DecimalDigitsRound.RoundWithSymbol(value, this.TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _ReadingErrorLastTime, value, () => ReadingErrorLastTime);
            }
        }

        public string ReadingErrorLastTimeString
        {
            get { return _ReadingErrorLastTimeString; }
            set { SetPropertyValue(ref _ReadingErrorLastTimeString, value, () => ReadingErrorLastTimeString); }
        }

        public double AscReadingErrorLastTime
        {
            get
            {
                return _AscReadingErrorLastTime;
            }
            set
            {
                // The per-pass LastTime errors use plain Round with ErrorDecimalDigits.
                if (Double.IsNaN(value)) AscReadingErrorLastTimeString = ""; else AscReadingErrorLastTimeString = DecimalDigitsRound.Round(value, this.TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _AscReadingErrorLastTime, value, () => AscReadingErrorLastTime);
            }
        }

        public string AscReadingErrorLastTimeString
        {
            get { return _AscReadingErrorLastTimeString; }
            set { SetPropertyValue(ref _AscReadingErrorLastTimeString, value, () => AscReadingErrorLastTimeString); }
        }

        public double DescReadingErrorLastTime
        {
            get
            {
                return _DescReadingErrorLastTime;
            }
            set
            {
                if (Double.IsNaN(value)) DescReadingErrorLastTimeString = ""; else DescReadingErrorLastTimeString = DecimalDigitsRound.Round(value, this.TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _DescReadingErrorLastTime, value, () => DescReadingErrorLastTime);
            }
        }

        public string DescReadingErrorLastTimeString
        {
            get { return _DescReadingErrorLastTimeString; }
            set { SetPropertyValue(ref _DescReadingErrorLastTimeString, value, () => DescReadingErrorLastTimeString); }
        }

        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { SetPropertyValue(ref _AltitudeCorrection, value, () => AltitudeCorrection); }
        }

        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { SetPropertyValue(ref _AltitudeCorrectionString, value, () => AltitudeCorrectionString); }
        }

        /// <summary>
        /// A set point passes only when both the reading check and the hysteresis check pass. The
        /// stability check is not part of this result.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (IsReadingPass && IsHysteresisPass) return true;
                else return false;
            }
        }

        public bool IsReadingPass
        {
            get
            {
                // Compares the magnitude of the error. An error of -0.3 against a tolerance of
                // 0.25 fails because 0.3 > 0.25, and +0.2 passes. Any comparison with NaN is
                // false, so a missing error or tolerance makes this false.
                return (Math.Abs(ReadingError) <= ToleranceOfReading);
            }
        }

        public bool IsHysteresisPass
        {
            get
            {
                // Compared without Math.Abs. NaN on either side gives false.
                return (HysteresisError <= ToleranceOfHysteresisError);
            }
        }

        public bool IsStabilityPass
        {
            get
            {
                // The same NaN rule applies. This reads StabilityError, not the per-pass stability
                // values.
                return (StabilityError <= ToleranceOfStabilityError);
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Parses the six editable strings back into numbers. Each parsable string is rounded to
        /// its digit count and assigned through its setter, which rewrites the string in rounded
        /// form. An empty or unparsable string yields NaN and therefore an empty string.
        /// Corrections, errors and tolerances are left untouched.
        /// </summary>
        public override void AssignmentData()
        {
            double tmp = Double.NaN;
            // Double.TryParse uses the current culture, so the strings must use its decimal
            // separator. For input "abc" it returns false, AscRefValue becomes NaN, and the string
            // is cleared.
            if (Double.TryParse(AscRefValueString, out tmp))
                AscRefValue = DecimalDigitsRound.RoundDouble(tmp, this.TestData.ReferenceDecimalDigits);
            else
                AscRefValue = Double.NaN;

            if (Double.TryParse(DescRefValueString, out tmp))
                DescRefValue = DecimalDigitsRound.RoundDouble(tmp, this.TestData.ReferenceDecimalDigits);
            else
                DescRefValue = Double.NaN;

            // LastTime and current UUT values are rounded with UUTDecimalDigits, while the
            // reference values above use ReferenceDecimalDigits.
            if (Double.TryParse(AscUUTValueLastTimeString, out tmp))
                AscUUTValueLastTime = DecimalDigitsRound.RoundDouble(tmp, this.TestData.UUTDecimalDigits);
            else
                AscUUTValueLastTime = Double.NaN;

            if (Double.TryParse(DescUUTValueLastTimeString, out tmp))
                DescUUTValueLastTime = DecimalDigitsRound.RoundDouble(tmp, this.TestData.UUTDecimalDigits);
            else
                DescUUTValueLastTime = Double.NaN;

            if (Double.TryParse(AscUUTValueString, out tmp))
                AscUUTValue = DecimalDigitsRound.RoundDouble(tmp, this.TestData.UUTDecimalDigits);
            else
                AscUUTValue = Double.NaN;

            if (Double.TryParse(DescUUTValueString, out tmp))
                DescUUTValue = DecimalDigitsRound.RoundDouble(tmp, this.TestData.UUTDecimalDigits);
            else
                DescUUTValue = Double.NaN;
        }

        /// <summary>
        /// Refreshes display strings from the stored numbers without changing the numbers. It
        /// covers the same six properties that AssignmentData parses, and the other strings are
        /// left as they are.
        /// </summary>
        public override void DataToBindingStrings()
        {
            // Assigning a property to itself re-runs its setter, so the string is rebuilt with the
            // current digit counts in TestData.
            AscRefValue = AscRefValue;
            DescRefValue = DescRefValue;

            AscUUTValueLastTime = AscUUTValueLastTime;
            DescUUTValueLastTime = DescUUTValueLastTime;

            AscUUTValue = AscUUTValue;
            DescUUTValue = DescUUTValue;
        }
        #endregion
    }
}
