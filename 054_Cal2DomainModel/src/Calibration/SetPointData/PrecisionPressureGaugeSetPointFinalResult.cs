/*
 * Holds the final result at one set point of a precision pressure gauge calibration. The
 * round-trip cycles of readings sit in SetPointDataList, next to summary values: ascending,
 * descending and combined averages, the largest reading, hysteresis, tapping and non-linear
 * errors, and the UUT readings at the largest error. Each summary is kept both as a number and as
 * a display string. This class computes none of them; they are assigned from outside, and
 * ClearTestData resets them. Four pass flags combine into IsPass. IsCalibrating and the per-stroke
 * completion flag hold run state that is left out of serialization.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Marked Serializable, so binary serialization stores every field except those tagged
    /// NonSerialized, including the cycle list and all summary values.
    /// </summary>
    [Serializable]
    public class PrecisionPressureGaugeSetPointFinalResult : SetPointDataBase
    {
        #region fields
        /// <summary>
        /// Excluded from serialization, so a deserialized result always comes back with
        /// IsCalibrating false whatever it was when saved. The initializer does not run on
        /// deserialization, but false is also the default.
        /// </summary>
        [NonSerialized]
        private bool _IsCalibrating=false;
        #endregion

        #region Constructors
        public PrecisionPressureGaugeSetPointFinalResult():base()
        {
            // Starts with an empty cycle list, so CycleData1, CycleData2, CycleData3 and the
            // indexer all return null until cycles are added.
            SetPointDataList = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
        }      

        #endregion

        #region  properties

        private ObservableCollection<RoundTripDialPressureGaugeSetPointData> _SetPointDataList;
        public ObservableCollection<RoundTripDialPressureGaugeSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set
            {
                SetPropertyValue(ref _SetPointDataList, value, () => SetPointDataList);
            }
        }

        /// <summary>
        /// Fixed shortcuts to the first three cycles, going through GetSetPointData, so each gives
        /// null instead of throwing when that cycle does not exist.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        public RoundTripDialPressureGaugeSetPointData CycleData2
        {
            get { return GetSetPointData(1); }
        }

        public RoundTripDialPressureGaugeSetPointData CycleData3
        {
            get { return GetSetPointData(2); }
        }

        /// <summary>
        /// Same lookup as GetSetPointData, so an index past the last cycle yields null.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData this[int cycleIndex]
        {
            get { return GetSetPointData(cycleIndex); }
        }

        /// <summary>
        /// Returns null for a null list or an index at or past the count; for example, index 2 with
        /// two cycles gives null. A negative index is not caught here and reaches the collection
        /// indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;
            return SetPointDataList[cycleIndex];
        }



        public double UUTValueAtMaxError
        {
            get { return _UUTValueAtMaxError; }
            set { SetPropertyValue(ref _UUTValueAtMaxError, value, () => UUTValueAtMaxError); }
        }

        /// <summary>
        /// The setter stores the value directly instead of going through SetPropertyValue like the
        /// numeric properties. The Asc and Desc UUT value strings and the Asc and Desc average
        /// strings below do the same.
        /// </summary>
        public string UUTValueAtMaxErrorString
        {
            get { return _UUTValueAtMaxErrorString; }
            set
            {
                _UUTValueAtMaxErrorString = value;
            }
        }

        public double AscUUTValueAtMaxError
        {
            get { return _AscUUTValueAtMaxError; }
            set { SetPropertyValue(ref _AscUUTValueAtMaxError, value, () => AscUUTValueAtMaxError); }
        }

        public string AscUUTValueAtMaxErrorString
        {
            get { return _AscUUTValueAtMaxErrorString; }
            set
            {
                _AscUUTValueAtMaxErrorString = value;
            }
        }

        public double DescUUTValueAtMaxError
        {
            get { return _DescUUTValueAtMaxError; }
            set { SetPropertyValue(ref _DescUUTValueAtMaxError, value, () => DescUUTValueAtMaxError); }
        }

        public string DescUUTValueAtMaxErrorString
        {
            get { return _DescUUTValueAtMaxErrorString; }
            set
            {
                _DescUUTValueAtMaxErrorString = value;
            }
        }

        public double AscAverageValue
        {
            get { return _AscAverageValue; }
            set { SetPropertyValue(ref _AscAverageValue, value, () => AscAverageValue); }
        }

        public string AscAcerageValueString
        {
            get { return _AscAcerageValueString; }
            set { _AscAcerageValueString = value; }
        }


        public double DescAverageValue
        {
            get { return _DescAverageValue; }
            set { SetPropertyValue(ref _DescAverageValue, value, () => DescAverageValue); }
        }

        public string DescAverageValueString
        {
            get { return _DescAverageValueString; }
            set { _DescAverageValueString = value; }
        }

        public double AverageValue
        {
            get { return _AverageValue; }
            set { SetPropertyValue(ref _AverageValue, value, () => AverageValue); }
        }

        public string AverageValueString
        {
            get { return _AverageValueString; }
            set
            {
                SetPropertyValue(ref _AverageValueString, value, () => AverageValueString);
            }
        }

        public double MaxDifference
        {
            get { return _MaxDifference; }
            set { SetPropertyValue(ref _MaxDifference, value, () => MaxDifference); }
        }

        public string MaxDifferenceString
        {
            get { return _MaxDifferenceString; }
            set { SetPropertyValue(ref _MaxDifferenceString, value, () => MaxDifferenceString); }
        }

        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set { SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError); }
        }

        public string MaxReadingErrorString
        {
            get { return _MaxReadingErrorString; }
            set { SetPropertyValue(ref _MaxReadingErrorString, value, () => MaxReadingErrorString); }
        }

        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { SetPropertyValue(ref _MaxHysteresisError, value, () => MaxHysteresisError); }
        }

        public string MaxHysteresisErrorString
        {
            get { return _MaxHysteresisErrorString; }
            set { SetPropertyValue(ref _MaxHysteresisErrorString, value, () => MaxHysteresisErrorString); }
        }

        public double MaxTappingError
        {
            get { return _MaxTappingError; }
            set { SetPropertyValue(ref _MaxTappingError, value, () => MaxTappingError); }
        }

        public string MaxTappingErrorString
        {
            get { return _MaxTappingErrorString; }
            set { SetPropertyValue(ref _MaxTappingErrorString, value, () => MaxTappingErrorString); }
        }

        public double MaxNonLinear
        {
            get { return _MaxNonLinear; }
            set { SetPropertyValue(ref _MaxNonLinear, value, () => MaxNonLinear); }
        }

        public string MaxNonLinearString
        {
            get { return _MaxNonLinearString; }
            set { SetPropertyValue(ref _MaxNonLinearString, value, () => MaxNonLinearString); }
        }

        public SetPointUncertainty Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value, () => Uncertainty); }
        }

        public string UncertaintyModelID
        {
            get { return _UncertaintyModelID; }
            set { SetPropertyValue(ref _UncertaintyModelID, value, () => UncertaintyModelID); }
        }

        /// <summary>
        /// Derived, not stored: true only when all four flags below are true. Since ClearTestData
        /// sets each flag to false, this reads false after a clear, and it has no setter to force
        /// it.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (IsReadingErrorPass && IsHysteresisErrorPass && IsTappingErrorPass && IsNonLinearErrorPass)
                    return true;
                else
                    return false;
            }
        }

        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue(ref _IsReadingErrorPass, value, () => IsReadingErrorPass); }
        }
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue(ref _IsHysteresisErrorPass, value, () => IsHysteresisErrorPass); }
        }
        public bool IsTappingErrorPass
        {
            get { return _IsTappingErrorPass; }
            set { SetPropertyValue(ref _IsTappingErrorPass, value, () => IsTappingErrorPass); }
        }
        public bool IsNonLinearErrorPass
        {
            get { return _IsNonLinearErrorPass; }
            set { SetPropertyValue(ref _IsNonLinearErrorPass, value, () => IsNonLinearErrorPass); }
        }
        #endregion

        /// <summary>
        /// Resets the summaries to a blank state. The listed numbers become NaN, so they read as
        /// not measured rather than as zero. The strings become empty and the four pass flags
        /// false, which makes IsPass false. Each chained assignment runs right to left through the
        /// property setters. The cycle list, Uncertainty, UncertaintyModelID and the two transient
        /// flags are left unchanged.
        /// </summary>
        public override void ClearTestData ()
        {
            MaxReadingError = MaxHysteresisError = MaxTappingError = UUTValueAtMaxError = double.NaN;
            AscUUTValueAtMaxError=DescUUTValueAtMaxError =AscAverageValue = DescAverageValue = AverageValue = MaxDifference = double.NaN;
            MaxReadingErrorString = MaxHysteresisErrorString = MaxTappingErrorString = UUTValueAtMaxErrorString =AscUUTValueAtMaxErrorString=DescUUTValueAtMaxErrorString= AscAcerageValueString=DescAverageValueString= AverageValueString=MaxDifferenceString= string.Empty;
            IsReadingErrorPass = IsHysteresisErrorPass = IsTappingErrorPass = IsNonLinearErrorPass = false;
        }
        #region fields
        /// <summary>
        /// Backing fields for the summaries: doubles default to 0 and strings to null until they
        /// are assigned or cleared, so before the first ClearTestData the strings are null, not
        /// empty.
        /// </summary>
        private double _AscUUTValueAtMaxError, 
            _DescUUTValueAtMaxError, 
            _UUTValueAtMaxError,
            _AscAverageValue,
            _DescAverageValue,
            _AverageValue,
            _MaxDifference,
            _MaxReadingError,
             _MaxHysteresisError,
             _MaxTappingError,
             _MaxNonLinear;
        private string _AscUUTValueAtMaxErrorString, 
            _DescUUTValueAtMaxErrorString, 
            _UUTValueAtMaxErrorString,
            _AscAcerageValueString,
            _DescAverageValueString,
            _AverageValueString,
            _MaxDifferenceString,
        _MaxReadingErrorString,
            _MaxHysteresisErrorString,
            _MaxTappingErrorString,
            _MaxNonLinearString;
        private SetPointUncertainty _Uncertainty;
        private string _UncertaintyModelID;
        /// <summary>
        /// These default to false, so a newly built result reports IsPass as false until the flags
        /// are set.
        /// </summary>
        private bool _IsReadingErrorPass, _IsHysteresisErrorPass, _IsTappingErrorPass, _IsNonLinearErrorPass;
        #endregion


        #region properties
        /// <summary>
        /// Backed by the NonSerialized _IsCalibrating field, so this only reflects the current run
        /// and is false after deserialization.
        /// </summary>
        public bool IsCalibrating
        {
            get { return _IsCalibrating; }
            set
            {
                SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating);
            }
        }

        /// <summary>
        /// Transient like _IsCalibrating: skipped by serialization and false after deserialization,
        /// so it only describes the cycle and stroke in progress.
        /// </summary>
        [NonSerialized]
        private bool _IsCompletedCalibrationInCurrentCycleAndCurrentStroke;
        public bool IsCompletedCalibrationInCurrentCycleAndCurrentStroke
        {
            get { return _IsCompletedCalibrationInCurrentCycleAndCurrentStroke; }
            set
            {
                SetPropertyValue(ref _IsCompletedCalibrationInCurrentCycleAndCurrentStroke, value, () => IsCompletedCalibrationInCurrentCycleAndCurrentStroke);
            }
        }
        #endregion
    }
}
