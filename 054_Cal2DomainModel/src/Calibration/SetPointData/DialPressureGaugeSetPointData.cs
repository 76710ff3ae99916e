/*
 * Holds the readings and results for one set point of a dial pressure gauge: the reference value,
 * the gauge reading before and after tapping, the reading errors, the tapped change and the
 * tolerances, each with a display string beside it. The class computes nothing; other code fills
 * and reads these values, and only ReadingErrorPercent rewrites its own string when set. Every
 * setter goes through SetPropertyValue from SetPointDataBase, and the constructor only forwards
 * the test data and calibration point to that base.
 */
using System;
using System.Runtime.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class DialPressureGaugeSetPointData : SetPointDataBase
    {
        public DialPressureGaugeSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {

        }

        /// <summary>
        /// Runs before stored fields are restored, so a stream lacking the optional
        /// _NotTappedRefValue leaves it NaN; field initialisers do not run during deserialisation,
        /// which would otherwise leave 0.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _NotTappedRefValue = double.NaN;
        }

        /// <summary>
        /// Unlike the not-tapped reference value and the UUT readings, this starts at 0, not NaN.
        /// </summary>
        private double _RefValue;
        /// <summary>
        /// 标准值
        /// </summary>
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue<double>(ref _RefValue, value, () => RefValue); }
        }

        /// <summary>
        /// OptionalField lets streams that lack this field still deserialise; the hook above gives
        /// it NaN in that case.
        /// </summary>
        [OptionalField]
        private double _NotTappedRefValue=double.NaN;

        /// <summary>
        /// 不点校准点的标准值
        /// </summary>
        public double NotTappedRefValue
        {
            get { return _NotTappedRefValue; }
            set { SetPropertyValue<double>(ref _NotTappedRefValue, value, () => NotTappedRefValue); }
        }


        private string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue<string>(ref _RefValueString, value, () => RefValueString); }
        }

        /// <summary>
        /// Optional like its numeric partner; when absent from the stream it stays null.
        /// </summary>
        [OptionalField]
        private string _NotTappedRefValueString;
        public string NotTappedRefValueString
        {
            get { return _NotTappedRefValueString; }
            set { SetPropertyValue<string>(ref _NotTappedRefValueString, value, () => NotTappedRefValueString); }
        }

        /// <summary>
        /// NaN marks a reading not yet taken, so it can be told apart from a real reading of 0.
        /// </summary>
        private double _NotTappedUUTValue = double.NaN;
        /// <summary>
        /// 不点校准点的UUT测量值
        /// </summary>
        public double NotTappedUUTValue
        {
            get { return _NotTappedUUTValue; }
            set
            {
                // From here on the property name is passed as a string literal, so renaming a
                // property means updating its literal too.
                SetPropertyValue<double>(ref _NotTappedUUTValue, value, "NotTappedUUTValue");
            }
        }

        private double _TappedUUTValue = double.NaN;
        /// <summary>
        /// 点后点的UUT值
        /// </summary>
        public double TappedUUTValue
        {
            get { return _TappedUUTValue; }
            set { SetPropertyValue<double>(ref _TappedUUTValue, value, "TappedUUTValue"); }
        }

        /// <summary>
        /// The string forms are not derived from the numbers in this class; whoever sets a value
        /// must set its string as well.
        /// </summary>
        private string _NotTappedUUTValueString;
        public string NotTappedUUTValueString
        {
            get { return _NotTappedUUTValueString; }
            set { SetPropertyValue<string>(ref _NotTappedUUTValueString, value, "NotTappedUUTValueString"); }
        }

        private string _TappedUUTValueString;
        /// <summary>
        /// 点击后的UUT测量值
        /// </summary>
        public string TappedUUTValueString
        {
            get { return _TappedUUTValueString; }
            set { SetPropertyValue<string>(ref _TappedUUTValueString, value, "TappedUUTValueString"); }
        }
        private double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }
        private string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue<string>(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        private double _ToleranceOfTappedChanges;
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue<double>(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges"); }
        }

        private string _ToleranceOfTappedChangesString;
        public string ToleranceOfTappedChangesString
        {
            get { return _ToleranceOfTappedChangesString; }
            set { SetPropertyValue<string>(ref _ToleranceOfTappedChangesString, value, "ToleranceOfTappedChangesString"); }
        }

        /// <summary>
        /// ReadingError is stored separately from the not-tapped and tapped errors below; nothing
        /// here ties it to either of them.
        /// </summary>
        private double _ReadingError;
        public double ReadingError
        {
            get { return _ReadingError; }
            set { SetPropertyValue<double>(ref _ReadingError, value,"ReadingError"); }
        }

        private double _NotTappedReadingError;
        /// <summary>
        /// 不点校准点的示值误差
        /// </summary>
        public double NotTappedReadingError
        {
            get { return _NotTappedReadingError; }
            set { SetPropertyValue<double>(ref _NotTappedReadingError, value, "NotTappedReadingError"); }
        }

        private double _TappedReadingError;
        /// <summary>
        /// 点后点检定点的示值误差
        /// </summary>
        public double TappedReadingError
        {
            get { return _TappedReadingError; }
            set { SetPropertyValue<double>(ref _TappedReadingError, value, "TappedReadingError"); }
        }

        private string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue<string>(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }
        

        private double _ReadingErrorPercent;
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set {
                // NaN clears the string; any other value is rounded to two decimal places through
                // DecimalDigitsRound.Round before the number itself is stored.
                if (double.IsNaN(value))
                    ReadingErrorPercentString = "";
                else ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue<double>(ref _ReadingErrorPercent, value, "ReadingErrorPercent"); }
        }

        private string _ReadingErrorPercentString;
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue<string>(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString"); }
        }

        private string _NotTappedReadingErrorString;
        public string NotTappedReadingErrorString
        {
            get { return _NotTappedReadingErrorString; }
            set { SetPropertyValue<string>(ref _NotTappedReadingErrorString, value, "NotTappedReadingErrorString"); }
        }

        private string _TappedReadingErrorString;
        public string TappedReadingErrorString
        {
            get { return _TappedReadingErrorString; }
            set { SetPropertyValue<string>(ref _TappedReadingErrorString, value, "TappedReadingErrorString"); }
        }

        private double _TappedChanges;
        /// <summary>
        /// 示值变动性，点击变化
        /// </summary>
        public double TappedChanges
        {
            get { return _TappedChanges; }
            set
            {
                SetPropertyValue<double>(ref _TappedChanges, value, "TappedChanges");
            }
        }

        private string _TappedChangesString;
        public string TappedChangesString
        {
            get { return _TappedChangesString; }
            set { SetPropertyValue<string>(ref _TappedChangesString, value, "TappedChangesString"); }
        }
    }
}
