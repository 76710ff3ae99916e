/*
 * Holds one digital barometer calibration point measured on a rising and a falling pass, storing
 * every reading, correction and error as a double alongside a rounded display string. Each numeric
 * setter rewrites its string through DecimalDigitsRound with the digit counts of TestData, so
 * TestData must be set before a non-NaN value is assigned; NaN marks a missing value and blanks
 * the string. AssignmentData runs the other way, parsing the four edited reading strings back into
 * doubles. Calculate needs ValidData to pass and TestData to be a JJG1084_2013_TestData, then
 * derives errors and corrections and sets Passed from that object's tolerances.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// The reading, reference and correction fields start as NaN, but the four error fields start
    /// at 0 until Calculate or ClearTestData assigns them.
    /// </summary>
    [Serializable]
    public class RoundTripDigitalBarometerSetPointData : SetPointDataBase   //NOTICE:记录数据就是浮点数字符串
    {
        private double _AscRefValue = double.NaN;
        private double _DescRefValue = double.NaN;
        private string _AscRefValueString;
        private string _DescRefValueString;

        private double _AscUUTValue = double.NaN;
        private double _DescUUTValue = double.NaN;
        private string _AscUUTValueString;
        private string _DescUUTValueString;

        /// <summary>
        /// When NaN, the correction strings show "/" instead of the empty string used by every
        /// other pair in this class.
        /// </summary>
        private double _AscUUTCorrectionValue = double.NaN;
        private double _DescUUTCorrectionValue = double.NaN;
        private string _AscUUTCorrectionValueString;
        private string _DescUUTCorrectionValueString;

        private double _AscReadingError;
        private double _DescReadingError;
        private double _ReadingError;
        private double _HysteresisError;

        private string _AscReadingErrorString;
        private string _DescReadingErrorString;
        private string _ReadingErrorString;
        private string _HysteresisErrorString;


        public RoundTripDigitalBarometerSetPointData() { }

        /// <summary>
        /// Copies only the four measured readings through their setters, so the strings are
        /// regenerated with this instance's TestData digit counts; corrections, errors and Passed
        /// are not copied and need Calculate.
        /// </summary>
        public RoundTripDigitalBarometerSetPointData(RoundTripDigitalBarometerSetPointData data)
        {
            AscRefValue = data.AscRefValue;
            DescRefValue = data.DescRefValue;
            AscUUTValue = data.AscUUTValue;
            DescUUTValue = data.DescUUTValue;
        }

        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // Reference values are rounded with ReferenceDecimalDigits, while UUT values,
                // corrections and errors use UUTDecimalDigits.
                if (double.IsNaN(value)) AscRefValueString = "";
                else AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
            }
        }

        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value)) DescRefValueString = "";
                else DescRefValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
            }
        }

        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set { SetPropertyValue(ref _AscRefValueString, value, "AscRefValueString"); }
        }

        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set { SetPropertyValue(ref _DescRefValueString, value, "DescRefValueString"); }
        }

        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                if (double.IsNaN(value)) AscUUTValueString = "";
                else AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
            }
        }

        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                if (double.IsNaN(value)) DescUUTValueString = "";
                else DescUUTValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");
            }
        }

        public string AscUUTValueString
        {
            get { return _AscUUTValueString; }
            set { SetPropertyValue(ref _AscUUTValueString, value, "AscUUTValueString"); }
        }

        public string DescUUTValueString
        {
            get { return _DescUUTValueString; }
            set { SetPropertyValue(ref _DescUUTValueString, value, "DescUUTValueString"); }
        }

        public double AscUUTCorrectionValue
        {
            get { return _AscUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value)) AscUUTCorrectionValueString = "/";
                else AscUUTCorrectionValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTCorrectionValue, value, "AscUUTCorrectionValue");
            }
        }

        public double DescUUTCorrectionValue
        {
            get { return _DescUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value)) DescUUTCorrectionValueString = "/";
                else DescUUTCorrectionValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTCorrectionValue, value, "DescUUTCorrectionValue");
            }
        }

        public string AscUUTCorrectionValueString
        {
            get { return _AscUUTCorrectionValueString; }
            set { SetPropertyValue(ref _AscUUTCorrectionValueString, value, "AscUUTCorrectionValueString"); }
        }

        public string DescUUTCorrectionValueString
        {
            get { return _DescUUTCorrectionValueString; }
            set { SetPropertyValue(ref _DescUUTCorrectionValueString, value, "DescUUTCorrectionValueString"); }
        }

        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                if (double.IsNaN(value)) AscReadingErrorString = "";
                else AscReadingErrorString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscReadingError, value, "AscReadingError");
            }
        }

        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                if (double.IsNaN(value)) DescReadingErrorString = "";
                else DescReadingErrorString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescReadingError, value, "DescReadingError");
            }
        }

        /// <summary>
        /// The combined error is formatted by TestDataBase.GetBindingValueWithPlusSign, while the
        /// rising, falling and hysteresis errors use plain DecimalDigitsRound.Round.
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set 
            {
                //NOTICE:被检差
                if (double.IsNaN(value)) ReadingErrorString = "";
                else ReadingErrorString = Cal2.DomainModel.Calibration.TestData.TestDataBase.GetBindingValueWithPlusSign(value, TestData.UUTDecimalDigits);
                
                SetPropertyValue(ref _ReadingError, value, "ReadingError"); 
            }
        }

        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                //NOTICE:迟滞误差
                if (double.IsNaN(value)) HysteresisErrorString = "";
                else HysteresisErrorString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);

                SetPropertyValue(ref _HysteresisError, value, "HysteresisError"); 
            }
        }

        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { SetPropertyValue(ref _AscReadingErrorString, value, "AscReadingErrorString"); }
        }

        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { SetPropertyValue(ref _DescReadingErrorString, value, "DescReadingErrorString"); }
        }

        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value, "HysteresisErrorString"); }
        }

        
        public override void ClearTestData()
        {
            base.ClearTestData();

            // The chained assignment runs right to left, so AscReadingError is set first and
            // DescUUTCorrectionValue last; each setter blanks its string, leaving the correction
            // strings at "/" and all the others empty.
            DescUUTCorrectionValue = AscUUTCorrectionValue = DescUUTValue = AscUUTValue = DescRefValue = AscRefValue = HysteresisError = ReadingError = DescReadingError = AscReadingError = double.NaN;
        }

        /// <summary>
        /// Returns false with no result changed when ValidData fails or TestData is not a
        /// JJG1084_2013_TestData; otherwise it writes the errors, corrections and Passed and
        /// returns true.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData()) return false;

            JJG1084_2013_TestData par = TestData as JJG1084_2013_TestData;
            if (par == null) return false;

            // The global CalculationMethod decides unless it is ByPointSetting, in which case the
            // digital barometer setting decides; only Continuity selects the set-point path.
            bool radicalLineDataProcess = (GlobalParam.Instance.CalculationMethod == CalculationMethod.ByPointSetting
                ? GlobalParam.Instance.DigitalBarometer.CalculationMethod
                : GlobalParam.Instance.CalculationMethod) == CalculationMethod.Continuity;

            // On the Continuity path the calibration point's nominal SetPoint stands in for both
            // measured references in every error below, while AscRefValue and DescRefValue
            // themselves are left unchanged.
            double newAscRefValue = radicalLineDataProcess ? CalibrationPoint.SetPoint : AscRefValue;
            double newDescRefValue = radicalLineDataProcess ? CalibrationPoint.SetPoint : DescRefValue;

            //象上面那样处理，为了既可以出最终的值，又可以出中间的改了的值，界面需要
            AscReadingError = AscUUTValue - newAscRefValue;
            // Example: AscUUTValue 1000.3 against a reference of 1000.0 gives AscReadingError 0.3,
            // and with SetPoint 1000 the correction value is 1000.3.
            AscUUTCorrectionValue = AscReadingError + SetPoint;
            DescReadingError = DescUUTValue - newDescRefValue;
            DescUUTCorrectionValue = DescReadingError + SetPoint;
            // The falling error only takes part for a round trip whose hysteresis item is
            // calibrated, where GetAbsMaxValue receives both errors; otherwise the rising error
            // alone becomes the reading error.
            if (par.IsRoundTrip && par.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { AscReadingError, DescReadingError });
            else
                ReadingError = AscReadingError;


            // The magnitude is compared, so an error of -0.4 passes a tolerance of 0.5 just as 0.4
            // does.
            bool readingErrorPass = Math.Abs(ReadingError) <= par.ToleranceOfReading;

            // Without hysteresis calibration HysteresisError is not recomputed and keeps its
            // previous value, and only the reading error decides Passed.
            if (par.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                Passed = readingErrorPass;
            }
            else
            {
                // Hysteresis is the UUT rising-minus-falling spread less the reference spread: UUT
                // 1000.3 and 1000.1 against references 1000.0 and 999.9 give 0.2 - 0.1 = 0.1. On
                // the Continuity path the reference spread is 0.
                HysteresisError = AscUUTValue - DescUUTValue - (newAscRefValue - newDescRefValue);
                bool hystPass = Math.Abs(HysteresisError) <= par.ToleranceOfHysteresisError;
                Passed = readingErrorPass && hystPass;
            }

            return true;
        }

        /// <summary>
        /// Clears all four errors and the falling readings whatever the stroke; the ascending
        /// stroke also clears the rising reading and reference. The correction values are left as
        /// they are in both cases.
        /// </summary>
        public void ClearTestData(TestStroke stroke)
        {
            base.ClearTestData();

            DescUUTValue = DescRefValue = ReadingError = HysteresisError = DescReadingError = AscReadingError = double.NaN;

            if (stroke == TestStroke.AscStroke)
            {
                DescUUTValue = AscUUTValue = AscRefValue = double.NaN;
            }
        }

        /// <summary>
        /// Reads IsCheckHysteresisError, not the TestItemOfHysteresisError that Calculate uses:
        /// when it is set all four readings must be non-NaN, otherwise only the rising reference
        /// and UUT reading are required.
        /// </summary>
        public override bool ValidData()
        {
            bool hysteresisCalibration = (TestData as JJG1084_2013_TestData).IsCheckHysteresisError;
            if (hysteresisCalibration)
            {
                if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue) || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue)) return false;
            }
            else
            {
                if (double.IsNaN(AscRefValue) || double.IsNaN(AscUUTValue)) return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the four reading strings back into doubles rounded by RoundDouble to the same
        /// digit counts used for display; text that double.TryParse rejects under the current
        /// culture, including empty text, becomes NaN. Each assignment runs the setter, which
        /// rewrites the string in rounded form. Corrections and errors are not parsed and are left
        /// to Calculate.
        /// </summary>
        public override void AssignmentData()
        {
            double result = double.NaN;

            if (double.TryParse(AscRefValueString, out result))
            {
                AscRefValue = Cal2.Util.DecimalDigitsRound.RoundDouble(result, TestData.ReferenceDecimalDigits);
            }
            else
            {
                AscRefValue = double.NaN;
            }


            if (double.TryParse(DescRefValueString, out result))
            {
                DescRefValue = Cal2.Util.DecimalDigitsRound.RoundDouble(result, TestData.ReferenceDecimalDigits);
            }
            else
            {
                DescRefValue = double.NaN;
            }


            if (double.TryParse(AscUUTValueString, out result))
            {
                AscUUTValue = Cal2.Util.DecimalDigitsRound.RoundDouble(result, TestData.UUTDecimalDigits);
            }
            else
            {
                AscUUTValue = double.NaN;
            }


            if (double.TryParse(DescUUTValueString, out result))
            {
                DescUUTValue = Cal2.Util.DecimalDigitsRound.RoundDouble(result, TestData.UUTDecimalDigits);
            }
            else
            {
                DescUUTValue = double.NaN;
            }
        }
    }
}
