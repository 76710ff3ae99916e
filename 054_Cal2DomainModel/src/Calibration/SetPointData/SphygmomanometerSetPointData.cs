/*
 * Holds one sphygmomanometer setpoint's readings: the reference value, the UUT value, the
 * tolerance of reading and the reading error, each kept as a number with a display string, plus a
 * percent string for the error. It adds no logic of its own, so tolerance, validation and
 * calculation come from the SetPointDataBase methods, which delegate to the attached TestDataBase.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class SphygmomanometerSetPointData : SetPointDataBase
    {

        #region Public Properties

        double _RefValue;
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref _RefValue, value); }
        }

        string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value); }
        }

        /// <summary>
        /// Starts as NaN rather than 0, so a UUT value that was never entered differs from a real
        /// zero reading; RefValue has no such initializer and starts at 0.
        /// </summary>
        double _UUTValue = double.NaN;
        public double UUTValue
        {
            get { return _UUTValue; }
            set { SetPropertyValue(ref _UUTValue, value); }
        }

        string _UUTValueString;
        public string UUTValueString
        {
            get { return _UUTValueString; }
            set { SetPropertyValue(ref _UUTValueString, value); }
        }

        double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value); }
        }

        string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value); }
        }

        double _ReadingError;
        public double ReadingError
        {
            get { return _ReadingError; }
            set { SetPropertyValue(ref _ReadingError, value); }
        }

        string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value); }
        }

        string _ReadingErrorPercentString;
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value); }
        }

        #endregion Public Properties

        /// <summary>
        /// The only constructor, so code creating one must supply test data and a calibration
        /// point. The base constructor copies the setpoint value from calPoint.
        /// </summary>
        public SphygmomanometerSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }
    }
}
