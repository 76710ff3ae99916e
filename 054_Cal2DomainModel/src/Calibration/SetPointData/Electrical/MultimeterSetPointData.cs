/*
 * Holds one multimeter test point: the entered reading, the reference value, the computed error,
 * percent error, tolerance and uncertainty, plus links to its range and accuracy. Several numbers
 * have a display string beside them. The setters of UUTValue, Tolerance and ReadingError format
 * that string from DataDigits and only then store the number. MultimeterRangeFinalResult creates
 * these points and fills the computed values in Calculate and CalculateUncertainty.
 */
using System;
using Cal2.DomainModel.Multimeter.Accuracy;
using Cal2.DomainModel.Multimeter;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Electrical
{
    [Serializable]
    public class MultimeterSetPointData : SetPointDataBase
    {
        double _RefValue = Double.NaN;
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref _RefValue, value, () => RefValue); }
        }

        string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, () => RefValueString); }
        }

        /// <summary>
        /// NaN here means no reading, which IsValidRangeData and Calculate both check for. The
        /// initialiser skips the setter, so UUTValueString starts null.
        /// </summary>
        double _UUTValue = Double.NaN;
        public double UUTValue
        {
            get { return _UUTValue; }
            set
            {
                // The text is formatted from DataDigits as it is now, so DataDigits must be set
                // before the value. Changing DataDigits later does not reformat it.
                UUTValueString = DecimalDigitsRound.GetBindingValue(value, this.DataDigits);
                SetPropertyValue(ref _UUTValue, value, () => UUTValue);
            }
        }

        string _UUTValueImageID = string.Empty;
        public string UUTValueImageID
        {
            get { return _UUTValueImageID; }
            set { SetPropertyValue(ref _UUTValueImageID, value, () => UUTValueImageID); }
        }

        string _UUTValueString;
        public string UUTValueString
        {
            get { return _UUTValueString; }
            set { SetPropertyValue(ref _UUTValueString, value, () => UUTValueString); }
        }

        double _Tolerance = Double.NaN;
        public double Tolerance
        {
            get { return _Tolerance; }
            set
            {
                // The display form is ± followed by the value formatted to DataDigits.
                ToleranceString = "±" + DecimalDigitsRound.GetBindingValue(value, this.DataDigits);
                SetPropertyValue(ref _Tolerance, value, () => Tolerance);
            }
        }

        string _ToleranceString;
        public string ToleranceString
        {
            get { return _ToleranceString; }
            set { SetPropertyValue(ref _ToleranceString, value, () => ToleranceString); }
        }

        double _ReadingError = Double.NaN;
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                // Calculate overwrites this string with its own rounded form straight after
                // setting ReadingError.
                ReadingErrorString = DecimalDigitsRound.GetBindingValue(value, this.DataDigits);
                SetPropertyValue(ref _ReadingError, value, () => ReadingError);
            }
        }

        string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, () => ReadingErrorString); }
        }

        /// <summary>
        /// Stored unformatted; Calculate writes the text form to ReadingErrorPercentString
        /// separately.
        /// </summary>
        double _ReadingErrorPercent = Double.NaN;
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set { SetPropertyValue(ref _ReadingErrorPercent, value, () => ReadingErrorPercent); }
        }

        string _ReadingErrorPercentString;
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value, () => ReadingErrorPercentString); }
        }

        SetPointUncertainty _Uncertainty;
        /// <summary>
        /// 不確定度數值
        /// </summary>
        public SetPointUncertainty Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value, () => this.Uncertainty); }
        }

        /// <summary>
        /// RangeString, Range, IsCurrentPoint and TestItemType are NonSerialized, so they come back
        /// as null or false after deserialization, while Accuracy is kept.
        /// </summary>
        [field: NonSerialized]
        string _RangeString;
        public string RangeString
        {
            get { return _RangeString; }
            set { SetPropertyValue(ref _RangeString, value, () => RangeString); }
        }

        [field: NonSerialized]
        MultimeterGearRange _Range;
        public MultimeterGearRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }

        /// <summary>
        /// Holds the range result's own Accuracy instance. Calculate skips the tolerance and pass
        /// checks when it is null.
        /// </summary>
        MultimeterAccuracy _Accuracy;
        public MultimeterAccuracy Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, () => Accuracy); }
        }

        [field: NonSerialized]
        bool _IsCurrentPoint;
        public bool IsCurrentPoint
        {
            get { return _IsCurrentPoint; }
            set { SetPropertyValue(ref _IsCurrentPoint, value, () => IsCurrentPoint); }
        }

        [field: NonSerialized]
        MultimeterTestItem _TestItemType;
        public MultimeterTestItem TestItemType
        {
            get { return _TestItemType; }
            set { SetPropertyValue(ref _TestItemType, value, () => TestItemType); }
        }

        /// <summary>
        /// An empty override, so calling AssignmentData on this type does nothing.
        /// </summary>
        public override void AssignmentData()
        {
        }

    }
}
