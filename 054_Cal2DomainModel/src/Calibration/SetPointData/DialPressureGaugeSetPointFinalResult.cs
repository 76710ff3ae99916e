/*
 * Holds the summarised result of one dial pressure gauge set point, built from a list of
 * round-trip cycle records. For each figure it keeps a number and a display string: maximum
 * reading, hysteresis and tapping errors with their percentages, average values, the UUT value at
 * the largest error, and three pass flags. The cycle accessors and the indexer all read through
 * GetSetPointData, so an out-of-range cycle gives null rather than an exception. The three percent
 * setters write their own string before storing the number. ClearTestData puts every string,
 * number and flag back to an empty, NaN or failing state.
 */
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Every field is serialized except the two flags marked NonSerialized, which come back false
    /// after deserialization.
    /// </summary>
    [Serializable]
    public class DialPressureGaugeSetPointFinalResult : SetPointDataBase
    {
        /// <summary>
        /// Per-cycle round-trip records with a zero-based cycle index: index 0 is the first cycle,
        /// 1 the second, and so on.
        /// </summary>
        ObservableCollection<RoundTripDialPressureGaugeSetPointData> _SetPointDataList;
        double _AscUUTValueAtMaxError;
        string _AscUUTValueAtMaxErrorString;
        double _DescUUTValueAtMaxError;
        string _DescUUTValueAtMaxErrorString;
        double _UUTValueAtMaxError;
        string _UUTValueAtMaxErrorString;

        /// <summary>
        /// Each double below has a string twin for display. Only the three percent setters fill
        /// their twin automatically; every other string is set separately by the caller.
        /// </summary>
        double _AscAverageValue;
        string _AscAcerageValueString;
        double _DescAverageValue;
        string _DescAverageValueString;
        double _AverageValue;
        string _AverageValueString;
        double _MaxDifference;
        string _MaxDifferenceString;
        double _MaxReadingError;
        string _MaxReadingErrorString;
        double _MaxReadingErrorPercent;
        string _MaxReadingErrorPercentString;
        double _MaxHysteresisError;
        string _MaxHysteresisErrorString;
        double _MaxHysteresisErrorPercent;
        string _MaxHysteresisErrorPercentString;
        double _MaxTappingError;
        string _MaxTappingErrorString;
        double _MaxTappedChangesPercent;
        string _MaxTappedChangesPercentString;
        bool _IsReadingErrorPass;
        bool _IsHysteresisErrorPass;
        bool _IsTappingErrorPass;

        /// <summary>
        /// Progress flags for a calibration that is running. They are left out of serialization so
        /// a saved result never reloads as still calibrating.
        /// </summary>
        [NonSerialized]
        bool _IsCalibrating = false;
        [NonSerialized]
        bool _IsCompletedCalibrationInCurrentCycleAndCurrentStroke;

        /// <summary>
        /// The uncertainty object and the ID of its model are only stored here; nothing in this
        /// class reads them.
        /// </summary>
        SetPointUncertainty _Uncertainty;
        string _UncertaintyModelID;

        /// <summary>
        /// Starting with an empty list means GetSetPointData returns null for every index instead
        /// of dereferencing a null list.
        /// </summary>
        public DialPressureGaugeSetPointFinalResult()
        {
            SetPointDataList = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
        }

        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> SetPointDataList
        {
            get
            {
                return _SetPointDataList;
            }
            set
            {
                // Replacing the whole list goes through SetPropertyValue. The cycle accessors read
                // the current list on every call, so they follow the new list at once.
                SetPropertyValue<ObservableCollection<RoundTripDialPressureGaugeSetPointData>>(ref _SetPointDataList, value, "SetPointDataList");
            }
        }

        /// <summary>
        /// CycleData1 to CycleData3 are fixed shortcuts to indexes 0, 1 and 2. With only two cycles
        /// recorded, CycleData3 returns null.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData CycleData1
        {
            get
            {
                return GetSetPointData(0);
            }
        }

        public RoundTripDialPressureGaugeSetPointData CycleData2
        {
            get
            {
                return GetSetPointData(1);
            }
        }

        public RoundTripDialPressureGaugeSetPointData CycleData3
        {
            get
            {
                return GetSetPointData(2);
            }
        }

        /// <summary>
        /// Same lookup as GetSetPointData, so an index at or past Count also yields null here.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData this[int cycleIndex]
        {
            get
            {
                return GetSetPointData(cycleIndex);
            }
        }

        /// <summary>
        /// Returns the cycle record at the given index, or null when there is no list or the index
        /// is at or beyond Count. For example, with Count 3, index 3 gives null.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData GetSetPointData(int cycleIndex)
        {
            // A negative index is not caught by this check. It reaches the collection indexer,
            // which throws ArgumentOutOfRangeException.
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;

            return SetPointDataList[cycleIndex];
        }

        public double AscUUTValueAtMaxError
        {
            get
            {
                return _AscUUTValueAtMaxError;
            }
            set
            {
                SetPropertyValue<double>(ref _AscUUTValueAtMaxError, value, "AscUUTValueAtMaxError");
            }
        }

        /// <summary>
        /// Unlike the numeric setters, the first five string setters assign their field directly
        /// and do not call SetPropertyValue.
        /// </summary>
        public string AscUUTValueAtMaxErrorString
        {
            get
            {
                return _AscUUTValueAtMaxErrorString;
            }
            set
            {
                _AscUUTValueAtMaxErrorString = value;
            }
        }

        public double DescUUTValueAtMaxError
        {
            get
            {
                return _DescUUTValueAtMaxError;
            }
            set
            {
                SetPropertyValue<double>(ref _DescUUTValueAtMaxError, value, "DescUUTValueAtMaxError");
            }
        }

        public string DescUUTValueAtMaxErrorString
        {
            get
            {
                return _DescUUTValueAtMaxErrorString;
            }
            set
            {
                _DescUUTValueAtMaxErrorString = value;
            }
        }

        public double UUTValueAtMaxError
        {
            get
            {
                return _UUTValueAtMaxError;
            }
            set
            {
                SetPropertyValue<double>(ref _UUTValueAtMaxError, value, "UUTValueAtMaxError");
            }
        }

        public string UUTValueAtMaxErrorString
        {
            get
            {
                return _UUTValueAtMaxErrorString;
            }
            set
            {
                _UUTValueAtMaxErrorString = value;
            }
        }

        public double AscAverageValue
        {
            get
            {
                return _AscAverageValue;
            }
            set
            {
                SetPropertyValue<double>(ref _AscAverageValue, value, "AscAverageValue");
            }
        }

        public string AscAcerageValueString
        {
            get
            {
                return _AscAcerageValueString;
            }
            set
            {
                _AscAcerageValueString = value;
            }
        }

        public double DescAverageValue
        {
            get
            {
                return _DescAverageValue;
            }
            set
            {
                SetPropertyValue<double>(ref _DescAverageValue, value, "DescAverageValue");
            }
        }

        public string DescAverageValueString
        {
            get
            {
                return _DescAverageValueString;
            }
            set
            {
                _DescAverageValueString = value;
            }
        }

        public double AverageValue
        {
            get
            {
                return _AverageValue;
            }
            set
            {
                SetPropertyValue<double>(ref _AverageValue, value, "AverageValue");
            }
        }

        public string AverageValueString
        {
            get
            {
                return _AverageValueString;
            }
            set
            {
                // From AverageValueString onward, the string setters go through SetPropertyValue
                // like the numbers do.
                SetPropertyValue<string>(ref _AverageValueString, value, "AverageValueString");
            }
        }

        public double MaxDifference
        {
            get
            {
                return _MaxDifference;
            }
            set
            {
                SetPropertyValue<double>(ref _MaxDifference, value, "MaxDifference");
            }
        }

        public string MaxDifferenceString
        {
            get
            {
                return _MaxDifferenceString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxDifferenceString, value, "MaxDifferenceString");
            }
        }

        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                SetPropertyValue<double>(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        public string MaxReadingErrorString
        {
            get
            {
                return _MaxReadingErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorString, value, "MaxReadingErrorString");
            }
        }

        public double MaxReadingErrorPercent
        {
            get
            {
                return _MaxReadingErrorPercent;
            }
            set
            {
                // The display string is written before the number, so both change in one
                // assignment. NaN gives an empty string; any other value goes to
                // DecimalDigitsRound.Round with 2 as the digit count.
                if (double.IsNaN(value))
                    MaxReadingErrorPercentString = "";
                else
                    MaxReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);

                SetPropertyValue<double>(ref _MaxReadingErrorPercent, value, "MaxReadingErrorPercent");
            }
        }

        public string MaxReadingErrorPercentString
        {
            get
            {
                return _MaxReadingErrorPercentString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorPercentString, value, "MaxReadingErrorPercentString");
            }
        }

        public double MaxHysteresisError
        {
            get
            {
                return _MaxHysteresisError;
            }
            set
            {
                SetPropertyValue<double>(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        public string MaxHysteresisErrorString
        {
            get
            {
                return _MaxHysteresisErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorString, value, "MaxHysteresisErrorString");
            }
        }

        public double MaxHysteresisErrorPercent
        {
            get
            {
                return _MaxHysteresisErrorPercent;
            }
            set
            {
                // Same pattern as MaxReadingErrorPercent: NaN clears the string, otherwise Round
                // with 2 digits, then the number is stored.
                if (double.IsNaN(value))
                    MaxHysteresisErrorPercentString = "";
                else
                    MaxHysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);

                SetPropertyValue<double>(ref _MaxHysteresisErrorPercent, value, "MaxHysteresisErrorPercent");
            }
        }

        public string MaxHysteresisErrorPercentString
        {
            get
            {
                return _MaxHysteresisErrorPercentString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorPercentString, value, "MaxHysteresisErrorPercentString");
            }
        }

        public double MaxTappingError
        {
            get
            {
                return _MaxTappingError;
            }
            set
            {
                SetPropertyValue<double>(ref _MaxTappingError, value, "MaxTappingError");
            }
        }

        public string MaxTappingErrorString
        {
            get
            {
                return _MaxTappingErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxTappingErrorString, value, "MaxTappingErrorString");
            }
        }

        public double MaxTappedChangesPercent
        {
            get
            {
                return _MaxTappedChangesPercent;
            }
            set
            {
                // Same pattern again for the tapped-changes percentage, with 2 digits.
                if (double.IsNaN(value))
                    MaxTappedChangesPercentString = "";
                else
                    MaxTappedChangesPercentString = DecimalDigitsRound.Round(value, 2);

                SetPropertyValue<double>(ref _MaxTappedChangesPercent, value, "MaxTappedChangesPercent");
            }
        }

        public string MaxTappedChangesPercentString
        {
            get
            {
                return _MaxTappedChangesPercentString;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxTappedChangesPercentString, value, "MaxTappedChangesPercentString");
            }
        }

        /// <summary>
        /// Computed on every read from the three stored flags; there is no backing field. The
        /// result is true only when the reading, hysteresis and tapping checks have all passed.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (IsReadingErrorPass && IsHysteresisErrorPass && IsTappingErrorPass)
                    return true;

                return false;
            }
        }

        public bool IsReadingErrorPass
        {
            get
            {
                return _IsReadingErrorPass;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
            }
        }

        public bool IsHysteresisErrorPass
        {
            get
            {
                return _IsHysteresisErrorPass;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
            }
        }

        public bool IsTappingErrorPass
        {
            get
            {
                return _IsTappingErrorPass;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsTappingErrorPass, value, "IsTappingErrorPass");
            }
        }

        public bool IsCalibrating
        {
            get
            {
                return _IsCalibrating;
            }
            set
            {
                // This setter and the three below pass a lambda naming the property, instead of
                // the string name used elsewhere in the class.
                SetPropertyValue<bool>(ref _IsCalibrating, value, () => IsCalibrating);
            }
        }

        public bool IsCompletedCalibrationInCurrentCycleAndCurrentStroke
        {
            get
            {
                return _IsCompletedCalibrationInCurrentCycleAndCurrentStroke;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsCompletedCalibrationInCurrentCycleAndCurrentStroke, value, () => IsCompletedCalibrationInCurrentCycleAndCurrentStroke);
            }
        }

        public SetPointUncertainty Uncertainty
        {
            get
            {
                return _Uncertainty;
            }
            set
            {
                SetPropertyValue<SetPointUncertainty>(ref _Uncertainty, value, () => this.Uncertainty);
            }
        }

        public string UncertaintyModelID
        {
            get
            {
                return _UncertaintyModelID;
            }
            set
            {
                SetPropertyValue<string>(ref _UncertaintyModelID, value, () => UncertaintyModelID);
            }
        }

        /// <summary>
        /// Resets the result before a new calculation: strings become empty, numbers become NaN and
        /// the flags become false. It does not touch SetPointDataList, Uncertainty or
        /// UncertaintyModelID.
        /// </summary>
        public override void ClearTestData()
        {
            // Chained assignment evaluates right to left, and each property setter runs with
            // string.Empty.
            AscUUTValueAtMaxErrorString = DescUUTValueAtMaxErrorString = UUTValueAtMaxErrorString = string.Empty;
            AscAcerageValueString = DescAverageValueString = AverageValueString = MaxDifferenceString = string.Empty;
            MaxReadingErrorString = MaxHysteresisErrorString = MaxTappingErrorString = string.Empty;

            // Each setter in this chain runs with NaN. The three percent setters therefore also
            // empty MaxTappedChangesPercentString, MaxHysteresisErrorPercentString and
            // MaxReadingErrorPercentString, which the string lines above do not list.
            MaxTappedChangesPercent = MaxHysteresisErrorPercent = MaxReadingErrorPercent =
            MaxTappingError = MaxHysteresisError = MaxReadingError = MaxDifference = AverageValue =
            DescAverageValue = AscAverageValue = UUTValueAtMaxError = DescUUTValueAtMaxError =
            AscUUTValueAtMaxError = double.NaN;

            // With all three flags false, IsPass reads false until new verdicts are set.
            IsTappingErrorPass = IsHysteresisErrorPass = IsReadingErrorPass = false;

        }
    }
}
