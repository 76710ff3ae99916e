/*
 * Collects the final results for one setpoint: ascending and descending averages, their mean and
 * difference, the maximum reading, hysteresis, stability and tapping errors, per-check pass flags,
 * uncertainty and repeatability. Most results are kept as a double together with a display string.
 * The percent setters build their own strings, and ClearResultData resets the main results to NaN
 * and empty text. IsPass is computed from three stored flags rather than from the numbers, so
 * whatever fills the values must also set the flags. Fields marked NonSerialized hold runtime
 * progress and raw averages that are not kept in serialized copies.
 */
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class SetPointFinalResult : SetPointDataBase
    {
        #region Public Properties

        /// <summary>
        /// Numeric results start at 0.0, but ClearResultData sets them to NaN, so a cleared result
        /// is NaN rather than zero.
        /// </summary>
        double _AscAverageValue = 0.0;
        public double AscAverageValue
        {
            get { return _AscAverageValue; }
            set { SetPropertyValue(ref _AscAverageValue, value); }
        }

        string _AscAverageValueString;
        public string AscAverageValueString
        {
            get { return _AscAverageValueString; }
            set { SetPropertyValue(ref _AscAverageValueString, value); }
        }

        double _DescAverageValue = 0.0;
        public double DescAverageValue
        {
            get { return _DescAverageValue; }
            set { SetPropertyValue(ref _DescAverageValue, value); }
        }

        string _DescAverageValueString;
        public string DescAverageValueString
        {
            get { return _DescAverageValueString; }
            set { SetPropertyValue(ref _DescAverageValueString, value); }
        }

        double _AverageValueOfAscDescAverage = 0.0;
        public double AverageValueOfAscDescAverage
        {
            get { return _AverageValueOfAscDescAverage; }
            set { SetPropertyValue(ref _AverageValueOfAscDescAverage, value); }
        }

        string _AverageValueOfAscDescAverageString;
        public string AverageValueOfAscDescAverageString
        {
            get { return _AverageValueOfAscDescAverageString; }
            set { SetPropertyValue(ref _AverageValueOfAscDescAverageString, value); }
        }

        /// <summary>
        /// This setter, like the other max-error and value-at-max-error string setters, assigns its
        /// field directly instead of calling SetPropertyValue.
        /// </summary>
        string _AscUUTMaxErrorValueString;
        public string AscUUTMaxErrorValueString
        {
            get { return _AscUUTMaxErrorValueString; }
            set { _AscUUTMaxErrorValueString = value; }
        }

        double _AscUUTValueAtMaxError;
        public double AscUUTValueAtMaxError
        {
            get { return _AscUUTValueAtMaxError; }
            set { SetPropertyValue(ref _AscUUTValueAtMaxError, value); }
        }

        string _AscUUTValueAtMaxErrorString;
        public string AscUUTValueAtMaxErrorString
        {
            get { return _AscUUTValueAtMaxErrorString; }
            set { _AscUUTValueAtMaxErrorString = value; }
        }

        string _DescUUTMaxErrorValueString;
        public string DescUUTMaxErrorValueString
        {
            get { return _DescUUTMaxErrorValueString; }
            set { _DescUUTMaxErrorValueString = value; }
        }

        double _DescUUTValueAtMaxError;
        public double DescUUTValueAtMaxError
        {
            get { return _DescUUTValueAtMaxError; }
            set { SetPropertyValue(ref _DescUUTValueAtMaxError, value); }
        }

        string _DescUUTValueAtMaxErrorString;
        public string DescUUTValueAtMaxErrorString
        {
            get { return _DescUUTValueAtMaxErrorString; }
            set { _DescUUTValueAtMaxErrorString = value; }
        }

        double _UUTValueAtMaxError;
        public double UUTValueAtMaxError
        {
            get { return _UUTValueAtMaxError; }
            set { SetPropertyValue(ref _UUTValueAtMaxError, value); }
        }

        string _UUTValueAtMaxErrorString;
        public string UUTValueAtMaxErrorString
        {
            get { return _UUTValueAtMaxErrorString; }
            set { _UUTValueAtMaxErrorString = value; }
        }

        double _AscDescAverageDiffValue = 0.0;
        public double AscDescAverageDiffValue
        {
            get { return _AscDescAverageDiffValue; }
            set { SetPropertyValue(ref _AscDescAverageDiffValue, value); }
        }

        string _AscDescAverageDiffValueString;
        public string AscDescAverageDiffValueString
        {
            get { return _AscDescAverageDiffValueString; }
            set { SetPropertyValue(ref _AscDescAverageDiffValueString, value); }
        }

        double _MaxDifference = 0.0;
        public double MaxDifference
        {
            get { return _MaxDifference; }
            set { SetPropertyValue(ref _MaxDifference, value); }
        }

        string _MaxDifferenceString;
        public string MaxDifferenceString
        {
            get { return _MaxDifferenceString; }
            set { SetPropertyValue(ref _MaxDifferenceString, value); }
        }

        double _MaxReadingError = 0.0;
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set { SetPropertyValue(ref _MaxReadingError, value); }
        }

        string _MaxReadingErrorString;
        public string MaxReadingErrorString
        {
            get { return _MaxReadingErrorString; }
            set { SetPropertyValue(ref _MaxReadingErrorString, value); }
        }

        double _MaxReadingErrorPercent = 0.0;
        public double MaxReadingErrorPercent
        {
            get { return _MaxReadingErrorPercent; }
            // The display strings are rebuilt on every assignment, before SetPropertyValue runs,
            // even when the number itself has not changed.
            set
            {
                // NaN, which ClearResultData assigns, blanks both the plain and the percent-sign
                // strings.
                if (double.IsNaN(value))
                {
                    MaxReadingErrorPercentString = MaxReadingErrorPercentStringWithSymbol = "";
                }
                else
                {
                    // For example, 1.234 goes to Round with digits 2, and that text plus a
                    // trailing "%" becomes the second string.
                    MaxReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                    MaxReadingErrorPercentStringWithSymbol = MaxReadingErrorPercentString + "%";
                }
                SetPropertyValue(ref _MaxReadingErrorPercent, value);
            }
        }

        string _MaxReadingErrorPercentString;
        public string MaxReadingErrorPercentString
        {
            get { return _MaxReadingErrorPercentString; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentString, value); }
        }

        string _MaxReadingErrorPercentStringWithSymbol;
        public string MaxReadingErrorPercentStringWithSymbol
        {
            get { return _MaxReadingErrorPercentStringWithSymbol; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentStringWithSymbol, value); }
        }

        double _MaxHysteresisError = 0.0;
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { SetPropertyValue(ref _MaxHysteresisError, value); }
        }

        string _MaxHysteresisErrorString;
        public string MaxHysteresisErrorString
        {
            get { return _MaxHysteresisErrorString; }
            set { SetPropertyValue(ref _MaxHysteresisErrorString, value); }
        }

        double _MaxHysteresisErrorPercent = 0.0;
        public double MaxHysteresisErrorPercent
        {
            get { return _MaxHysteresisErrorPercent; }
            // Same pattern as MaxReadingErrorPercent: NaN blanks both strings, and any other value
            // is rounded with digits 2 and suffixed with "%".
            set
            {
                if (double.IsNaN(value))
                {
                    MaxHysteresisErrorPercentString = MaxHysteresisErrorPercentStringWithSymbol = "";
                }
                else
                {
                    MaxHysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);
                    MaxHysteresisErrorPercentStringWithSymbol = MaxHysteresisErrorPercentString + "%";
                }
                SetPropertyValue(ref _MaxHysteresisErrorPercent, value);
            }
        }

        string _MaxHysteresisErrorPercentString;
        public string MaxHysteresisErrorPercentString
        {
            get { return _MaxHysteresisErrorPercentString; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentString, value); }
        }

        string _MaxHysteresisErrorPercentStringWithSymbol;
        public string MaxHysteresisErrorPercentStringWithSymbol
        {
            get { return _MaxHysteresisErrorPercentStringWithSymbol; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStringWithSymbol, value); }
        }

        double _MaxStabilityError = 0.0;
        public double MaxStabilityError
        {
            get { return _MaxStabilityError; }
            set { SetPropertyValue(ref _MaxStabilityError, value); }
        }

        string _MaxStabilityErrorString;
        public string MaxStabilityErrorString
        {
            get { return _MaxStabilityErrorString; }
            set { SetPropertyValue(ref _MaxStabilityErrorString, value); }
        }

        double _MaxTappingError = 0.0;
        public double MaxTappingError
        {
            get { return _MaxTappingError; }
            set { SetPropertyValue(ref _MaxTappingError, value); }
        }

        string _MaxTappingErrorString;
        public string MaxTappingErrorString
        {
            get { return _MaxTappingErrorString; }
            set { SetPropertyValue(ref _MaxTappingErrorString, value); }
        }

        /// <summary>
        /// True only when the reading, hysteresis and stability flags are all true.
        /// IsTappedErrorPass is not consulted, and all three flags are false after ClearResultData.
        /// </summary>
        public virtual bool IsPass
        {
            get
            {
                if (IsReadingErrorPass &&
                    IsHysteresisErrorPass &&
                    IsStabilityErrorPass)
                    return true;
                return false;
            }
        }

        bool _IsReadingErrorPass;
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue(ref _IsReadingErrorPass, value); }
        }

        bool _IsHysteresisErrorPass;
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue(ref _IsHysteresisErrorPass, value); }
        }

        bool _IsStabilityErrorPass;
        public bool IsStabilityErrorPass
        {
            get { return _IsStabilityErrorPass; }
            set { SetPropertyValue(ref _IsStabilityErrorPass, value); }
        }

        //Tapped Error
        bool _IsTappedErrorPass;
        /// <summary>
        /// Stored separately and reset by nothing in this class, including ClearResultData.
        /// </summary>
        public bool IsTappedErrorPass
        {
            get { return _IsTappedErrorPass; }
            set { SetPropertyValue(ref _IsTappedErrorPass, value); }
        }

        SetPointUncertainty _Uncertainty;
        public SetPointUncertainty Uncertainty
        {
            get { return _Uncertainty; }
            // Uses the SetPropertyValue overload that also takes a property expression, as do the
            // remaining properties below.
            set { SetPropertyValue(ref _Uncertainty, value, () => Uncertainty); }
        }

        string _UncertaintyModelID;
        /// <summary>
        /// Gets or sets the uncertainty model ID.
        /// </summary>
        public string UncertaintyModelID
        {
            get { return _UncertaintyModelID; }
            set { SetPropertyValue(ref _UncertaintyModelID, value, () => UncertaintyModelID); }
        }

        double _DUTRepeatability;
        public double DUTRepeatability
        {
            get { return _DUTRepeatability; }
            set { SetPropertyValue(ref _DUTRepeatability, value, () => DUTRepeatability); }
        }

        string _DUTRepeatabilityString;
        public string DUTRepeatabilityString
        {
            get { return _DUTRepeatabilityString; }
            set { SetPropertyValue(ref _DUTRepeatabilityString, value, () => DUTRepeatabilityString); }
        }

        /// <summary>
        /// Not kept in formatter-based serialization, like the next three fields, so a deserialized
        /// copy holds default values for these four.
        /// </summary>
        [NonSerialized]
        double _AscOriginalValueAverage = 0.0;
        public double AscOriginalValueAverage
        {
            get { return _AscOriginalValueAverage; }
            set { SetPropertyValue(ref _AscOriginalValueAverage, value, () => AscOriginalValueAverage); }
        }

        [NonSerialized]
        double _DescOriginalValueAverage;
        public double DescOriginalValueAverage
        {
            get { return _DescOriginalValueAverage; }
            set { SetPropertyValue(ref _DescOriginalValueAverage, value, () => DescOriginalValueAverage); }
        }

        [NonSerialized]
        bool _IsCalibrating = false;
        public bool IsCalibrating
        {
            get { return _IsCalibrating; }
            set { SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating); }
        }

        [NonSerialized]
        bool _IsCompletedCalibrationInCurrentCycleAndCurrentStroke;
        /// <summary>
        /// [UUT] Gets or sets a value indicating whether this instance is completed calibration in current cycle and current stroke.<para/>
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is completed calibration in current cycle and current stroke]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompletedCalibrationInCurrentCycleAndCurrentStroke
        {
            get { return _IsCompletedCalibrationInCurrentCycleAndCurrentStroke; }
            set { SetPropertyValue(ref _IsCompletedCalibrationInCurrentCycleAndCurrentStroke, value, () => IsCompletedCalibrationInCurrentCycleAndCurrentStroke); }
        }

        #endregion Public Properties

        public SetPointFinalResult()
        { }

        /// <summary>
        /// Resets the main numeric results and their strings. MaxTappingError, the UUT values at
        /// max error, their strings, the tapped flag, uncertainty and repeatability are left as
        /// they are.
        /// </summary>
        public virtual void ClearResultData()
        {
            // All ten numbers become NaN. The two percent properties in the chain then blank their
            // own plain and percent-sign strings through their setters.
            AscAverageValue = DescAverageValue = AverageValueOfAscDescAverage = AscDescAverageDiffValue
                = MaxReadingError = MaxHysteresisError = MaxStabilityError = MaxDifference = MaxReadingErrorPercent = MaxHysteresisErrorPercent = Double.NaN;
            // Only these eight strings are cleared here; the percent strings were already blanked
            // by the NaN assignment above.
            AscAverageValueString = DescAverageValueString = AverageValueOfAscDescAverageString = AscDescAverageDiffValueString
                = MaxReadingErrorString = MaxHysteresisErrorString = MaxStabilityErrorString = MaxDifferenceString
                = string.Empty;
            // Leaves IsPass false until the three flags are set again.
            IsReadingErrorPass = IsHysteresisErrorPass = IsStabilityErrorPass = false;
        }
    }
}
