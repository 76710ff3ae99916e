/*
 * Holds the readings for one calibration point taken in an ascending and a descending pass, and
 * keeps the derived errors current as values arrive. Each reference value becomes an expected
 * signal through PressureToEMF on TestData.UUTInfo, which must implement
 * ISingalConverterLikeTransmitter. The reading error of a pass is the unit reading minus that
 * expected signal. Setting a reference or a unit reading recomputes that pass's error, which then
 * picks the overall ReadingError and, once both passes have an error, the hysteresis error as
 * their absolute difference. The text properties carry rounded values for display, so TestData
 * must be assigned before any computing setter runs.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [System.Serializable]
    public class FLOWDeltaPressureFlowmeters_SingleCyclePointData : SetPointDataBase
    {
        double _AscRefValue = 0;
        double _DescRefValue = 0;
        double _AscRefEMFValue = 0;
        double _DescRefEMFValue = 0;
        double _ReadingError = 0;
        /// <summary>
        /// Unlike the other text fields this starts as null, and it stays null until a non-NaN
        /// ReadingError arrives or ReadingErrorStr is assigned.
        /// </summary>
        string _ReadingErrorStr = null;
        /// <summary>
        /// Passes the calibration point to the base and also assigns TestData, which the setters
        /// read for PressureToEMF and the rounding digits.
        /// </summary>
        public FLOWDeltaPressureFlowmeters_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            :base(testData, calPoint)
        {
            TestData = testData;
        }

        /// <summary>
        /// Calls the base's parameterless constructor, so no calibration point is passed on; only
        /// TestData is set.
        /// </summary>
        public FLOWDeltaPressureFlowmeters_SingleCyclePointData(TestDataBase testData)
        {
            TestData = testData;
        }

        /// <summary>
        /// Leaves TestData unassigned, so it must be set before any setter that reads it, such as
        /// AscRefValue or the error text setters.
        /// </summary>
        public FLOWDeltaPressureFlowmeters_SingleCyclePointData()
        {
            
        }

        string _AscRefValueStr = string.Empty;
        /// <summary>
        /// Converts the ascending reference to its expected signal and stores it, then sets
        /// AscReadingError once AscUUTValue is known. For example, if the reference converts to
        /// 12.00 and the unit reads 12.05, AscReadingError becomes 0.05.
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
                // If UUTInfo does not implement the interface, the cast yields null and the
                // PressureToEMF call below throws NullReferenceException.
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;
                // This writes the field directly, so the AscRefEMFValue setter does not run;
                // the errors are updated below.
                SetPropertyValue(ref _AscRefEMFValue, e.PressureToEMF(value), "AscRefEMFValue");
                if (!double.IsNaN(_AscUUTValue) && !double.IsNaN(_AscRefEMFValue))
                    AscReadingError = _AscUUTValue - _AscRefEMFValue;
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
            }
        }
        /// <summary>
        /// Stores the text as entered and derives only the expected-signal text from it; the
        /// numeric AscRefValue and the errors are not touched. Text that TryParse rejects under the
        /// current culture, including empty text, clears AscRefEMFValueStr. A parsed value is
        /// converted and rounded to ReferenceDecimalDigits.
        /// </summary>
        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefValueStr, value, "AscRefValueStr");
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;

                double d;
                if (double.TryParse(value, out d))
                    AscRefEMFValueStr = Util.DecimalDigitsRound.Round(e.PressureToEMF(d), TestData.ReferenceDecimalDigits);
                else
                    AscRefEMFValueStr = string.Empty;
            }
        }
        string _DescRefValueStr = string.Empty;
        /// <summary>
        /// Descending counterpart of AscRefValue: it stores PressureToEMF of the reference, then
        /// sets DescReadingError to DescUUTValue minus that signal once the unit reading is set,
        /// and updates hysteresis when both errors exist.
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;
                // Like the ascending case, this bypasses the DescRefEMFValue setter; the errors
                // are updated below.
                SetPropertyValue(ref _DescRefEMFValue, e.PressureToEMF(value), "DescRefEMFValue");
                if (!double.IsNaN(_DescUUTValue) && !double.IsNaN(_DescRefEMFValue))
                    DescReadingError = _DescUUTValue - _DescRefEMFValue;
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
            }
        }
        /// <summary>
        /// Same parse, convert and round to ReferenceDecimalDigits as AscRefValueStr, but for the
        /// descending text; unparsable text empties DescRefEMFValueStr.
        /// </summary>
        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                SetPropertyValue(ref _DescRefValueStr, value, "DescRefValueStr");
                ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;

                double d;
                if (double.TryParse(value, out d))
                    DescRefEMFValueStr = Util.DecimalDigitsRound.Round(e.PressureToEMF(d), TestData.ReferenceDecimalDigits);
                else
                    DescRefEMFValueStr = string.Empty;
            }
        }
        string _AscRefEMFValueStr = string.Empty;
        /// <summary>
        /// Lets the expected signal be entered directly, leaving AscRefValue unchanged. The error
        /// is recomputed only when AscUUTValue is already a number, and hysteresis only when
        /// DescReadingError is one as well.
        /// </summary>
        public double AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set
            {
                SetPropertyValue(ref _AscRefEMFValue, value, "AscRefEMFValue");
                if (double.IsNaN(_AscRefEMFValue))
                {
                    ISingalConverterLikeTransmitter e = TestData.UUTInfo as ISingalConverterLikeTransmitter;
                    AscRefEMFValueStr = Util.DecimalDigitsRound.Round(e.PressureToEMF(_AscRefEMFValue), TestData.ReferenceDecimalDigits);
                }
                if (!double.IsNaN(AscUUTValue) && !double.IsNaN(AscRefEMFValue))
                {
                    // This stores the signed difference through the AscReadingError setter, so
                    // ReadingError is refreshed from this path too.
                    AscReadingError = AscUUTValue - AscRefEMFValue;
                    if (!double.IsNaN(DescReadingError))
                        HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set { SetPropertyValue(ref _AscRefEMFValueStr, value, "AscRefEMFValueStr"); }
        }
        string _DescRefEMFValueStr = string.Empty;
        /// <summary>
        /// Direct entry of the descending expected signal. A NaN value puts NaN's ToString text
        /// into DescRefEMFValueStr without rounding; a number recomputes DescReadingError when
        /// DescUUTValue is set.
        /// </summary>
        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                SetPropertyValue(ref _DescRefEMFValue, value, "DescRefEMFValue");
                if (double.IsNaN(_DescRefEMFValue))
                {
                    DescRefEMFValueStr = _DescRefEMFValue.ToString();
                }
                if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                {
                    // This is the signed difference, set through DescReadingError so ReadingError
                    // is updated, as on the DescUUTValue path.
                    DescReadingError = _DescUUTValue - _DescRefEMFValue;
                    if (!double.IsNaN(AscReadingError))
                        HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set { SetPropertyValue(ref _DescRefEMFValueStr, value, "DescRefEMFValueStr"); }
        }
        double _AscUUTValue = double.NaN;
        /// <summary>
        /// Recomputes AscReadingError against the stored expected signal. Because that signal
        /// starts at 0, its NaN check only fails if NaN was assigned. Setting NaN here keeps the
        /// previous AscReadingError.
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
                if (!double.IsNaN(_AscUUTValue) && !double.IsNaN(_AscRefEMFValue))
                {
                    AscReadingError = AscUUTValue - AscRefEMFValue;
                }
                // Runs even when the error step above was skipped, so hysteresis is refreshed from
                // whatever errors are stored.
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _AscUUTValueStr = string.Empty;
        /// <summary>
        /// Stored as given; it is not parsed into AscUUTValue and triggers no error update.
        /// </summary>
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set
            {
                SetPropertyValue(ref _AscUUTValueStr, value, "AscUUTValueStr");
            }
        }
        double _DescUUTValue = double.NaN;
        /// <summary>
        /// Descending counterpart of AscUUTValue; a NaN reading leaves DescReadingError at its
        /// previous value.
        /// </summary>
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");
                if (!double.IsNaN(_DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                {
                    DescReadingError = _DescUUTValue - _DescRefEMFValue;
                }
                if (!double.IsNaN(DescReadingError) && !double.IsNaN(AscReadingError))
                {
                    HysterisisError = System.Math.Abs(DescReadingError - AscReadingError);
                }
            }
        }
        string _DescUUTValueStr = string.Empty;
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set
            {
                SetPropertyValue(ref _DescUUTValueStr, value, "DescUUTValueStr");
            }
        }
        double _AscReadingError = double.NaN;
        /// <summary>
        /// After storing the ascending error, ReadingError takes whichever pass error has the
        /// larger magnitude and keeps its sign; on a tie the descending one wins. For example,
        /// ascending -0.03 and descending 0.02 give -0.03. A comparison with NaN is false, so while
        /// the descending error is still NaN, ReadingError is set to NaN.
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                _AscReadingError = value;

                SetPropertyValue(ref _AscReadingError, value, "AscReadingError");
                ReadingError = System.Math.Abs(_AscReadingError) > System.Math.Abs(_DescReadingError) ? _AscReadingError : _DescReadingError;
            }
        }

        double _AscReadingErrorPercent = double.NaN;
        /// <summary>
        /// Stores the percent value and writes its text, rounded to 2 places, into the backing
        /// field of the read-only AscReadingErrorPercentStr under that name. Nothing in this class
        /// computes the percent; it is only assigned from outside.
        /// </summary>
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                _AscReadingErrorPercent = value;

                SetPropertyValue(ref _AscReadingErrorPercentStr, Util.DecimalDigitsRound.Round(value, 2), "AscReadingErrorPercentStr");
            }
        }

        string _AscReadingErrorStr = string.Empty;
        /// <summary>
        /// Incoming text is rounded to ReferenceDecimalDigits, whereas ReadingErrorStr and
        /// HysterisisErrorStr use UUTDecimalDigits. No setter in this class writes it from
        /// AscReadingError.
        /// </summary>
        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorStr, Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), "AscReadingErrorStr");
            }
        }

        string _AscReadingErrorPercentStr = "";
        /// <summary>
        /// Read-only; only the AscReadingErrorPercent setter fills it.
        /// </summary>
        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
        }

        string _DescReadingErrorPercentStr = "";
        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
        }

        double _DescReadingError = double.NaN;
        /// <summary>
        /// Uses the same magnitude selection as AscReadingError. While the ascending error is NaN
        /// the comparison is false, so the descending error alone becomes ReadingError.
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                _DescReadingError = value;

                SetPropertyValue(ref _DescReadingError, value, "DescReadingError");
                ReadingError = System.Math.Abs(_AscReadingError) > System.Math.Abs(_DescReadingError) ? _AscReadingError : _DescReadingError;
            }
        }

        double _DescReadingErrorPencent = double.NaN;
        /// <summary>
        /// Descending counterpart of AscReadingErrorPercent; its text goes to
        /// DescReadingErrorPercentStr, rounded to 2 places.
        /// </summary>
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                _DescReadingErrorPencent = value;

                SetPropertyValue(ref _DescReadingErrorPercentStr, Util.DecimalDigitsRound.Round(value, 2), "DescReadingErrorPercentStr");
            }
        }

        string _DescReadingErrorStr = string.Empty;
        /// <summary>
        /// Rounds the incoming text to ReferenceDecimalDigits; nothing in this class sets it from
        /// DescReadingError.
        /// </summary>
        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorStr, Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), "DescReadingErrorStr");
            }
        }
        /// <summary>
        /// The text is regenerated, rounded to UUTDecimalDigits, only for a non-NaN value, so a NaN
        /// ReadingError leaves the previous text in place.
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                SetPropertyValue(ref _ReadingError, value, () => ReadingError);
                //Set value depend on the Reading Error Value
                if (!double.IsNaN(_ReadingError)) SetPropertyValue(ref _ReadingErrorStr, Util.DecimalDigitsRound.Round(_ReadingError.ToString(), TestData.UUTDecimalDigits), "ReadingErrorStr");
            }
        }
        /// <summary>
        /// Allows the text to be overridden directly; the next non-NaN ReadingError replaces it.
        /// </summary>
        public string ReadingErrorStr
        {
            get { return _ReadingErrorStr; }
            set
            {
                _ReadingErrorStr = value;
                SetPropertyValue(ref _ReadingErrorStr, value, () => ReadingErrorStr);
            }
        }
        double _HysterisisError = double.NaN;
        /// <summary>
        /// The setters above always assign it as an absolute difference, so from that path it is
        /// never negative; errors of 0.05 and 0.02 give 0.03. Its text, rounded to
        /// UUTDecimalDigits, is refreshed only for non-NaN values.
        /// </summary>
        public double HysterisisError
        {
            get { return _HysterisisError; }
            set
            {
                SetPropertyValue(ref _HysterisisError, value, "HysterisisError");
                if (!double.IsNaN(_HysterisisError)) SetPropertyValue(ref _HysterisisErrorStr, Util.DecimalDigitsRound.Round(_HysterisisError.ToString(), TestData.UUTDecimalDigits), "HysterisisErrorStr");
            }
        }
        string _HysterisisErrorStr = string.Empty;
        /// <summary>
        /// Direct override of the hysteresis text; the next non-NaN HysterisisError replaces it.
        /// </summary>
        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _HysterisisErrorStr, value, "HysterisisErrorStr");
            }
        }
        bool _IsAscCollecting = false;
        bool _IsAscCollected = false;
        /// <summary>
        /// Setting this to true latches IsAscCollected to true. Clearing it later does not reset
        /// that flag, and no code in this class sets the flag back to false.
        /// </summary>
        public bool IsAscCollecting
        {
            get { return _IsAscCollecting; }
            set
            {
                SetPropertyValue(ref _IsAscCollecting, value, "IsAscCollecting");
                if (value) IsAscCollected = true;
            }
        }
        public bool IsAscCollected
        {
            get { return _IsAscCollected; }
            private set
            {
                SetPropertyValue(ref _IsAscCollected, value, "IsAscCollected");
            }
        }
        bool _IsDescCollecting = false;
        bool _IsDescCollected = false;
        /// <summary>
        /// Same latch for the descending pass: true sets IsDescCollected, and false leaves it as it
        /// was.
        /// </summary>
        public bool IsDescCollecting
        {
            get { return _IsDescCollecting; }
            set
            {
                SetPropertyValue(ref _IsDescCollecting, value, "IsDescCollecting");
                if (value) IsDescCollected = true;
            }
        }
        public bool IsDescCollected
        {
            get { return _IsDescCollected; }
            private set
            {
                SetPropertyValue(ref _IsDescCollected, value, "IsDescCollected");
            }
        }

        /// <summary>
        /// Unit readings start as NaN, so this returns false until both AscUUTValue and
        /// DescUUTValue hold numbers. It does not look at the errors or the collected flags.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue) || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
                return false;

            return true;
        }
    }   
}
