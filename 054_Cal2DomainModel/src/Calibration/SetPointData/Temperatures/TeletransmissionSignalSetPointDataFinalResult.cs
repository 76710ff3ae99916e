/*
 * Holds the final teletransmission-signal results for one set point as bindable properties, each
 * numeric result paired with a display string. Every double setter first writes its string twin,
 * rounded by DecimalDigitsRound to UUTDecimalDigits_T places, and only then stores the number
 * through the base SetPropertyValue. The digit count is read at the moment of each set, so it has
 * to be in place before any result is assigned. The constructor sets it right after the ID for
 * that reason, and changing it later leaves existing strings at their old precision.
 */
using System;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TeletransmissionSignalSetPointDataFinalResult : Windows.Mvvm.SimpleViewModel
    {
        #region ID
        private string _ID;
        public string ID
        {
            get { return _ID; }
            set { base.SetPropertyValue<string>(ref _ID, value, () => ID); }
        }
        #endregion
        #region UUTDecimalDigits_T
        /// <summary>
        /// Number of decimal places used by every rounding call below. It is not applied
        /// retroactively, so results set before it changes keep strings formatted with the earlier
        /// count.
        /// </summary>
        private int _UUTDecimalDigits_T;
        public int UUTDecimalDigits_T
        {
            get { return _UUTDecimalDigits_T; }
            set { base.SetPropertyValue<int>(ref _UUTDecimalDigits_T, value, () => UUTDecimalDigits_T); }
        }
        #endregion

        #region Average_TeletransmissionSignal
        /// <summary>
        /// Defaults to 0, unlike the error results below, which start as NaN. A fresh instance
        /// therefore reports an average of zero while its string is still null.
        /// </summary>
        private double _Average_TeletransmissionSignal;
        public double Average_TeletransmissionSignal
        {
            get { return _Average_TeletransmissionSignal; }
            set
            {
                // NaN clears the text to an empty string instead of being rounded. This is the
                // only result in the class with such a guard; the other setters pass NaN on to
                // DecimalDigitsRound.Round like any other value.
                if (double.IsNaN(value))
                    AverageString_TeletransmissionSignal = "";
                else
                    AverageString_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                // The string is updated before the number, so anything reading the string on its
                // change sees the new text while this getter still returns the previous value.
                base.SetPropertyValue<double>(ref _Average_TeletransmissionSignal, value, "Average_TeletransmissionSignal");
            }
        }
        #endregion
        #region AverageString_TeletransmissionSignal
        private string _AverageString_TeletransmissionSignal;
        public string AverageString_TeletransmissionSignal
        {
            get { return _AverageString_TeletransmissionSignal; }
            set
            {
                base.SetPropertyValue<string>(ref _AverageString_TeletransmissionSignal, value, "AverageString_TeletransmissionSignal");
            }
        }
        #endregion
        #region MaxReadingError_TeletransmissionSignal
        /// <summary>
        /// Starts as NaN so an unset result can be told apart from a real zero. The string twin
        /// stays null until the first assignment, because the field initializer bypasses the
        /// setter.
        /// </summary>
        private double _MaxReadingError_TeletransmissionSignal = double.NaN;
        public double MaxReadingError_TeletransmissionSignal
        {
            get { return _MaxReadingError_TeletransmissionSignal; }
            set
            {
                // Example: with UUTDecimalDigits_T at 3, assigning 0.12345 keeps the full double
                // in the field, while the string receives whatever Round returns for 0.12345 at 3
                // places.
                MaxReadingErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                base.SetPropertyValue<double>(ref _MaxReadingError_TeletransmissionSignal, value, "MaxReadingError_TeletransmissionSignal");
            }
        }
        #endregion
        #region MaxReadingErrorStr_TeletransmissionSignal
        private string _MaxReadingErrorStr_TeletransmissionSignal;
        public string MaxReadingErrorStr_TeletransmissionSignal
        {
            get { return _MaxReadingErrorStr_TeletransmissionSignal; }
            set
            {
                base.SetPropertyValue<string>(ref _MaxReadingErrorStr_TeletransmissionSignal, value, "MaxReadingErrorStr_TeletransmissionSignal");
            }
        }
        #endregion
        #region MaxReadingErrorBetweenTwoResult
        private double _MaxReadingErrorBetweenTwoResult = double.NaN;
        public double MaxReadingErrorBetweenTwoResult
        {
            get { return _MaxReadingErrorBetweenTwoResult; }
            set
            {
                MaxReadingErrorBetweenTwoResultString = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                // Names the property through a lambda where other setters pass a string; both
                // forms identify the same property to SetPropertyValue.
                base.SetPropertyValue<double>(ref _MaxReadingErrorBetweenTwoResult, value, () => MaxReadingErrorBetweenTwoResult);
            }
        }
        #endregion
        #region MaxReadingErrorBetweenTwoResultString
        private string _MaxReadingErrorBetweenTwoResultString;
        public string MaxReadingErrorBetweenTwoResultString
        {
            get { return _MaxReadingErrorBetweenTwoResultString; }
            set
            {
                base.SetPropertyValue<string>(ref _MaxReadingErrorBetweenTwoResultString, value, () => MaxReadingErrorBetweenTwoResultString);
            }
        }
        #endregion
        #region HysteresisError_TeletransmissionSignal
        /// <summary>
        /// Starts as NaN like the reading errors, and its string stays null until the setter first
        /// runs.
        /// </summary>
        private double _HysteresisError_TeletransmissionSignal = double.NaN;
        public double HysteresisError_TeletransmissionSignal
        {
            get { return _HysteresisError_TeletransmissionSignal; }
            set
            {
                HysteresisErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                base.SetPropertyValue<double>(ref _HysteresisError_TeletransmissionSignal, value, () => HysteresisError_TeletransmissionSignal);
            }
        }
        #endregion
        #region HysteresisErrorStr_TeletransmissionSignal
        private string _HysteresisErrorStr_TeletransmissionSignal;
        public string HysteresisErrorStr_TeletransmissionSignal
        {
            get { return _HysteresisErrorStr_TeletransmissionSignal; }
            set
            {
                base.SetPropertyValue<string>(ref _HysteresisErrorStr_TeletransmissionSignal, value, "HysteresisErrorStr_TeletransmissionSignal");
            }
        }
        #endregion

        #region Difference_TeletransmissionSignal
        /// <summary>
        /// Defaults to 0 rather than NaN. Unlike the average, it has no NaN guard before rounding.
        /// </summary>
        private double _Difference_TeletransmissionSignal;
        public double Difference_TeletransmissionSignal
        {
            get { return _Difference_TeletransmissionSignal; }
            set
            {
                DifferenceString_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                base.SetPropertyValue<double>(ref _Difference_TeletransmissionSignal, value, "Difference_TeletransmissionSignal");
            }
        }
        #endregion
        #region DifferenceString_TeletransmissionSignal
        private string _DifferenceString_TeletransmissionSignal;
        public string DifferenceString_TeletransmissionSignal
        {
            get { return _DifferenceString_TeletransmissionSignal; }
            set
            {
                base.SetPropertyValue<string>(ref _DifferenceString_TeletransmissionSignal, value, "DifferenceString_TeletransmissionSignal");
            }
        }
        #endregion
        #region ToleranceOfDifference_TeletransmissionSignal
        /// <summary>
        /// Created eagerly so a new instance has a non-null tolerance. Setting the property
        /// replaces the whole ToleranceValue object rather than editing the existing one.
        /// </summary>
        private ToleranceValue _ToleranceOfDifference_TeletransmissionSignal = new ToleranceValue();
        public ToleranceValue ToleranceOfDifference_TeletransmissionSignal
        {
            get { return _ToleranceOfDifference_TeletransmissionSignal; }
            set
            {
                base.SetPropertyValue<ToleranceValue>(ref _ToleranceOfDifference_TeletransmissionSignal, value, "ToleranceOfDifference_TeletransmissionSignal");
            }
        }
        #endregion

        /// <summary>
        /// Sets the ID and then the digit count. No result is assigned here, so the string
        /// properties remain null and the NaN-initialised errors keep NaN until callers set them.
        /// </summary>
        public TeletransmissionSignalSetPointDataFinalResult(string id, int decimalDigits_T)
        {
            ID = id;
            UUTDecimalDigits_T = decimalDigits_T;
        }
    }
}
