/*
 * Holds one pressure regulator reading at a calibration point. It carries the reference value, the
 * UUT reading before and after tapping, the allowed reading error and tapping change, and the
 * computed errors: overall, untapped and tapped reading error, plus the change caused by tapping.
 * Each numeric value is paired with a display string. The class does no calculation of its own;
 * all values are written from outside through setters that go through SetPropertyValue.
 */
using System;
using Cal2.Core;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PressureRegulatorSetPointData:SetPointDataBase
    {
        #region constructors
        /// <summary>
        /// Passes the test data and calibration point straight to the base. Every value below
        /// starts unset and is filled in by code outside this class.
        /// </summary>
        public PressureRegulatorSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }
        #endregion

        #region properties
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref _RefValue, value, () => RefValue); }
        }

        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, () => RefValueString); }
        }



        /// <summary>
        /// The two UUT readings, before and after tapping, have fields that start at NaN. Until a
        /// reading is assigned it shows as NaN and not as a zero reading, unlike the other numbers
        /// here, which start at 0.
        /// </summary>
        public double NotTappedUUTValue
        {
            get { return _NotTappedUUTValue; }
            set
            {
                SetPropertyValue(ref _NotTappedUUTValue, value, () => NotTappedUUTValue);
            }
        }

        public double TappedUUTValue
        {
            get { return _TappedUUTValue; }
            set
            {
                SetPropertyValue(ref _TappedUUTValue, value, () => TappedUUTValue);
            }
        }

        public string NotTappedUUTValueString
        {
            get { return _NotTappedUUTValueString; }
            set { SetPropertyValue(ref _NotTappedUUTValueString, value, () => NotTappedUUTValueString); }
        }

        public string TappedUUTValueString
        {
            get { return _TappedUUTValueString; }
            set { SetPropertyValue(ref _TappedUUTValueString, value, () => TappedUUTValueString); }
        }

        /// <summary>
        /// Limits for this point: the allowed reading error and the allowed change caused by
        /// tapping, each kept next to its display form.
        /// </summary>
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

        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue(ref _ToleranceOfTappedChanges, value, () => ToleranceOfTappedChanges); }
        }

        public string ToleranceOfTappedChangesString
        {
            get { return _ToleranceOfTappedChangesString; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesString, value, () => ToleranceOfTappedChangesString); }
        }

        /// <summary>
        /// 示值误差
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set { SetPropertyValue(ref _ReadingError, value, () => ReadingError); }
        }

        /// <summary>
        /// 未轻敲条件下示值误差
        /// </summary>
        public double NotTappedReadingError
        {
            get { return _NotTappedReadingError; }
            set { SetPropertyValue(ref _NotTappedReadingError, value, () => NotTappedReadingError); }
        }

        /// <summary>
        /// 轻敲后条件下示值误差
        /// </summary>
        public double TappedReadingError
        {
            get { return _TappedReadingError; }
            set { SetPropertyValue(ref _TappedReadingError, value, () => TappedReadingError); }
        }

        /// <summary>
        /// Display forms of the errors. ReadingError has both an absolute string and a percent
        /// string, while the untapped and tapped errors have one string each.
        /// </summary>
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, () => ReadingErrorString); }
        }

        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value, () => ReadingErrorPercentString); }
        }

        public string NotTappedReadingErrorString
        {
            get { return _NotTappedReadingErrorString; }
            set { SetPropertyValue(ref _NotTappedReadingErrorString, value, () => NotTappedReadingErrorString); }
        }

        public string TappedReadingErrorString
        {
            get { return _TappedReadingErrorString; }
            set { SetPropertyValue(ref _TappedReadingErrorString, value, () => TappedReadingErrorString); }
        }

        /// <summary>
        /// 轻敲引起的指示值变化
        /// </summary>
        public double TappedChanges
        {
            get { return _TappedChanges; }
            set { SetPropertyValue(ref _TappedChanges, value, () => TappedChanges); }
        }

        /// <summary>
        /// Display form of TappedChanges, set separately from the number, so the two can differ
        /// until both are assigned.
        /// </summary>
        public string TappedChangesString
        {
            get { return _TappedChangesString; }
            set { SetPropertyValue(ref _TappedChangesString, value, () => TappedChangesString); }
        }

        #endregion

        #region private fields
        /// <summary>
        /// Apart from the two UUT readings, the doubles start at 0 and all strings at null until
        /// assigned.
        /// </summary>
        private double _RefValue;
        private string _RefValueString;
        private double _NotTappedUUTValue = double.NaN;
        private double _TappedUUTValue = double.NaN;
        private string _NotTappedUUTValueString;
        private string _TappedUUTValueString;
        private double _ToleranceOfReading;
        private string _ToleranceOfReadingString;
        private double _ToleranceOfTappedChanges;
        private string _ToleranceOfTappedChangesString;
        private double _ReadingError;
        private double _NotTappedReadingError;
        private double _TappedReadingError;
        private string _ReadingErrorString;
        private string _ReadingErrorPercentString;
        private string _NotTappedReadingErrorString;
        private string _TappedReadingErrorString;
        private double _TappedChanges;
        private string _TappedChangesString;
        #endregion
    }
}
