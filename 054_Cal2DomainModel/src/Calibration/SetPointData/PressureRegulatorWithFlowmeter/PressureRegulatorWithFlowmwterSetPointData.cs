/*
 * Holds the values of one set point for a pressure regulator with flowmeter: the reference
 * instrument value, the readings taken without and with tapping, their tolerances, the errors and
 * the tapped change. Each value is paired with a display string. No member computes anything.
 * Every setter stores its value through SetPropertyValue with its own property name, and other
 * code fills and reads the values.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter
{
    [Serializable]
    public class PressureRegulatorWithFlowmwterSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Passes the test data and calibration point straight to the base class; every value here
        /// keeps its field default until a setter runs.
        /// </summary>
        public PressureRegulatorWithFlowmwterSetPointData(TestDataBase testData, CalibrationPointInfo calPoint) : base(testData, calPoint) { }

        #region 属性字段

        /// <summary>
        /// Starts at 0, unlike the two readings, which start as NaN.
        /// </summary>
        private double _RefValue;

        /// <summary>
        /// 基准仪器值
        /// </summary>
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref _RefValue, value, "RefValue"); }
        }

        /// <summary>
        /// Null until set; nothing in this class keeps it in step with RefValue.
        /// </summary>
        private string _RefValueString;

        /// <summary>
        /// 基准值格式化文本
        /// </summary>
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, "RefValueString"); }
        }

        /// <summary>
        /// Starts as NaN, not 0, so a fresh instance holds no numeric reading and double.IsNaN
        /// tells an unset reading apart from a reading of zero.
        /// </summary>
        private double _NotTappedUUTValue = double.NaN;

        /// <summary>
        /// 无开闭读数
        /// </summary>
        public double NotTappedUUTValue
        {
            get { return _NotTappedUUTValue; }
            set { SetPropertyValue(ref _NotTappedUUTValue, value, "NotTappedUUTValue"); }
        }

        /// <summary>
        /// Starts as NaN, like the reading without tapping.
        /// </summary>
        private double _TappedUUTValue = double.NaN;

        /// <summary>
        /// 有开闭读数
        /// </summary>
        public double TappedUUTValue
        {
            get { return _TappedUUTValue; }
            set { SetPropertyValue(ref _TappedUUTValue, value, "TappedUUTValue"); }
        }

        /// <summary>
        /// Text form of the reading without tapping; null until set, and nothing here derives it
        /// from the number.
        /// </summary>
        private string _NotTappedUUTValueString;

        /// <summary>
        /// 无开闭读数格式化文本
        /// </summary>
        public string NotTappedUUTValueString
        {
            get { return _NotTappedUUTValueString; }
            set { SetPropertyValue(ref _NotTappedUUTValueString, value, "NotTappedUUTValueString"); }
        }

        private string _TappedUUTValueString;

        /// <summary>
        /// 有开闭读数
        /// </summary>
        public string TappedUUTValueString
        {
            get { return _TappedUUTValueString; }
            set { SetPropertyValue(ref _TappedUUTValueString, value, "TappedUUTValueString"); }
        }

        /// <summary>
        /// The tolerance is stored per set point both as a number and as text; nothing in this
        /// class compares any error against it.
        /// </summary>
        private double _ToleranceOfReading;

        /// <summary>
        /// 读数公差
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }

        /// <summary>
        /// A separate text value; setting ToleranceOfReading leaves this string unchanged.
        /// </summary>
        private string _ToleranceOfReadingString;

        /// <summary>
        /// 读数公差字符串
        /// </summary>
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        /// <summary>
        /// Stored alongside the reading tolerance, with its own text form below; nothing here works
        /// it out from the other values.
        /// </summary>
        private double _ToleranceOfTappedChanges;

        /// <summary>
        /// 开闭变化公差
        /// </summary>
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges"); }
        }

        private string _ToleranceOfTappedChangesString;

        /// <summary>
        /// 开闭变化公差字符串
        /// </summary>
        public string ToleranceOfTappedChangesString
        {
            get { return _ToleranceOfTappedChangesString; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesString, value, "ToleranceOfTappedChangesString"); }
        }

        /// <summary>
        /// The overall error is kept apart from the errors without and with tapping below; nothing
        /// in this class derives one from the others.
        /// </summary>
        private double _ReadingError;

        /// <summary>
        /// 总体示值误差
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set { SetPropertyValue(ref _ReadingError, value, "ReadingError"); }
        }

        private double _NotTappedReadingError;

        /// <summary>
        /// 无开闭示值误差
        /// </summary>
        public double NotTappedReadingError
        {
            get { return _NotTappedReadingError; }
            set { SetPropertyValue(ref _NotTappedReadingError, value, "NotTappedReadingError"); }
        }

        private double _TappedReadingError;

        /// <summary>
        /// 有开闭示值误差
        /// </summary>
        public double TappedReadingError
        {
            get { return _TappedReadingError; }
            set { SetPropertyValue(ref _TappedReadingError, value, "TappedReadingError"); }
        }

        private string _ReadingErrorString;

        /// <summary>
        /// 误差格式化文本
        /// </summary>
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        /// <summary>
        /// A percent form of the overall error, stored only as text, with no numeric counterpart in
        /// this class.
        /// </summary>
        private string _ReadingErrorPercentString;

        /// <summary>
        /// 总体示值误差百分比形式字符串
        /// </summary>
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString"); }
        }

        private string _NotTappedReadingErrorString;

        /// <summary>
        /// 无开闭误差
        /// </summary>
        public string NotTappedReadingErrorString
        {
            get { return _NotTappedReadingErrorString; }
            set { SetPropertyValue(ref _NotTappedReadingErrorString, value, "NotTappedReadingErrorString"); }
        }

        private string _TappedReadingErrorString;

        /// <summary>
        /// 有开闭误差
        /// </summary>
        public string TappedReadingErrorString
        {
            get { return _TappedReadingErrorString; }
            set { SetPropertyValue(ref _TappedReadingErrorString, value, "TappedReadingErrorString"); }
        }

        /// <summary>
        /// Starts at 0 like the errors, so a zero here may mean either not yet set or no change
        /// measured.
        /// </summary>
        private double _TappedChanges;

        /// <summary>
        /// 开闭变化
        /// </summary>
        public double TappedChanges
        {
            get { return _TappedChanges; }
            set { SetPropertyValue(ref _TappedChanges, value, "TappedChanges"); }
        }

        private string _TappedChangesString;

        /// <summary>
        /// 开闭变化字符串
        /// </summary>
        public string TappedChangesString
        {
            get { return _TappedChangesString; }
            set { SetPropertyValue(ref _TappedChangesString, value, "TappedChangesString"); }
        }

        #endregion
    }
}
