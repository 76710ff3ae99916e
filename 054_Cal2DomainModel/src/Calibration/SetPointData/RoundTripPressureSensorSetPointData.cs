/*
 * Holds one calibration point of a pressure sensor, read on a rising stroke (Asc) and a falling
 * stroke (Desc). For each stroke it keeps the reference pressure, that pressure converted to EMF
 * through the UUT info's PressureToEMF, and the UUT reading, each as a double with a display
 * string. Setting a reference pressure cascades: the EMF and the rounded pressure text are filled
 * in, and the text setter then re-derives the EMF text from that rounded pressure. AssignmentData
 * runs the other way, parsing the edited strings back into doubles. The constructor merges
 * separate rising and falling PressureSensorSetPointData, ValidData requires both references and
 * both readings, and ClearTestData resets one or both strokes.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System;
namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Every double field declared in this class starts as NaN. The setters turn NaN into an empty
    /// display string, and ValidData treats NaN as a missing measurement.
    /// </summary>
    [Serializable]
    public class RoundTripPressureSensorSetPointData : SetPointDataBase
    {
        private double _AscRefValue = double.NaN;
        /// <summary>
        /// 增压标准值
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            // Order matters here. AscRefEMF is set first and writes AscRefEMFStr from the exact
            // pressure. AscRefValueString is then set to the rounded pressure, and its setter
            // overwrites AscRefEMFStr with the EMF of that rounded text. So AscRefEMF holds the
            // unrounded conversion while AscRefEMFStr follows the displayed pressure. The backing
            // field is stored last.
            set
            {
                // NaN clears the EMF and the pressure text. The empty text fails to parse, so
                // AscRefEMFStr ends up empty too. TestData is still read on this path, through the
                // AscRefValueString setter.
                if (double.IsNaN(value))
                {
                    AscRefEMF = double.NaN;
                    AscRefValueString = "";
                }
                else
                {
                    // The as-cast gives null for any other UUT info type. A numeric value
                    // therefore needs TestData.UUTInfo to be a PressureSensorInfo, or the
                    // PressureToEMF call throws NullReferenceException.
                    PressureSensorInfo info = TestData.UUTInfo as PressureSensorInfo;
                    AscRefEMF = info.PressureToEMF(value);
                    // Pressure text is rounded to ReferenceDecimalDigits, while every EMF text
                    // uses UUTDecimalDigits.
                    AscRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                }
                SetPropertyValue<double>(ref _AscRefValue, value, "AscRefValue");
            }
        }

        private double _DescRefValue = double.NaN;
        /// <summary>
        /// 减压标准值
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            // This is the same cascade as AscRefValue, applied to the falling stroke: DescRefEMF
            // first, then the rounded string, whose setter recomputes DescRefEMFStr from the
            // rounded text.
            set
            {
                if (double.IsNaN(value))
                {
                    DescRefEMF = double.NaN;
                    DescRefValueString = "";
                }
                else
                {
                    PressureSensorInfo info = TestData.UUTInfo as PressureSensorInfo;
                    DescRefEMF = info.PressureToEMF(value);
                    DescRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                }
                SetPropertyValue<double>(ref _DescRefValue, value, "DescRefValue");
            }
        }

        private string _AscRefValueString;
        /// <summary>
        /// 增压标准值
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            // Keeps AscRefEMFStr in step with whatever pressure text is shown, including text
            // typed by hand. Text that parses in the current culture is converted to EMF and
            // rounded to UUTDecimalDigits. Empty, null or non-numeric text blanks AscRefEMFStr.
            // The AscRefEMF double is left alone; AssignmentData later parses it back from
            // AscRefEMFStr.
            set
            {
                // TestData.UUTInfo is read before parsing, so TestData must be assigned even for
                // empty text. The info object itself is dereferenced only when the text parses.
                PressureSensorInfo info = TestData.UUTInfo as PressureSensorInfo;
                double tempValue;
                if (double.TryParse(value, out tempValue))
                    AscRefEMFStr = DecimalDigitsRound.Round(info.PressureToEMF(tempValue), TestData.UUTDecimalDigits);
                else
                    AscRefEMFStr = string.Empty;
                SetPropertyValue<string>(ref _AscRefValueString, value, "AscRefValueString");
            }
        }
        private string _DescRefValueString;
        /// <summary>
        /// 减压标准值
        /// </summary>
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set
            {
                // Mirrors AscRefValueString for the falling stroke, with the same TestData
                // requirement.
                PressureSensorInfo info = TestData.UUTInfo as PressureSensorInfo;
                double tempValue;
                if (double.TryParse(value, out tempValue))
                    DescRefEMFStr = DecimalDigitsRound.Round(info.PressureToEMF(tempValue), TestData.UUTDecimalDigits);
                else
                    DescRefEMFStr = string.Empty;
                SetPropertyValue<string>(ref _DescRefValueString, value, "DescRefValueString");
            }
        }

        private double _AscRefEMF = double.NaN;
        /// <summary>
        /// 增压标准值
        /// </summary>
        public double AscRefEMF
        {
            get { return _AscRefEMF; }
            set
            {
                // Setting an EMF directly refreshes only its display string and leaves the
                // reference pressure unchanged.
                if (double.IsNaN(value)) AscRefEMFStr = "";
                else AscRefEMFStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _AscRefEMF, value, "AscRefEMF");
            }
        }

        private double _DescRefEMF = double.NaN;
        /// <summary>
        /// 减压标准值
        /// </summary>
        public double DescRefEMF
        {
            get { return _DescRefEMF; }
            set
            {
                if (double.IsNaN(value)) DescRefEMFStr = "";
                else DescRefEMFStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _DescRefEMF, value, "DescRefEMF");
            }
        }

        /// <summary>
        /// EMF display strings are written by both the EMF setters and the reference-string
        /// setters, whichever runs last. AssignmentData parses them back into AscRefEMF and
        /// DescRefEMF.
        /// </summary>
        private string _AscRefEMFStr;
        public string AscRefEMFStr
        {
            get { return _AscRefEMFStr; }
            set { SetPropertyValue<string>(ref _AscRefEMFStr, value, "AscRefEMFStr"); }
        }
        private string _DescRefEMFStr;
        public string DescRefEMFStr
        {
            get { return _DescRefEMFStr; }
            set { SetPropertyValue<string>(ref _DescRefEMFStr, value, "DescRefEMFStr"); }
        }

        private double _NominalValue = double.NaN;
        /// <summary>
        /// 标称值
        /// </summary>
        public double NominalValue
        {
            get { return _NominalValue; }
            set
            {
                // The nominal value is rounded with UUTDecimalDigits, not with the reference
                // precision.
                if (double.IsNaN(value)) NominalValueString = "";
                else NominalValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _NominalValue, value, "NominalValue");
            }
        }

        private string _NominalValueString;
        /// <summary>
        /// 增压标称值
        /// </summary>
        public string NominalValueString
        {
            get { return _NominalValueString; }
            set { SetPropertyValue<string>(ref _NominalValueString, value, "NominalValueString"); }
        }

        /// <summary>
        /// Unlike the reference values, the UUT readings and their strings do not update each
        /// other. AssignmentData is what copies the parsed string into the double.
        /// </summary>
        private double _AscUUTValue = double.NaN;
        /// <summary>
        /// 增压被检值
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set { SetPropertyValue<double>(ref _AscUUTValue, value, "AscUUTValue"); }
        }

        private double _DescUUTValue = double.NaN;
        /// <summary>
        /// 减压被检值
        /// </summary>
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set { SetPropertyValue<double>(ref _DescUUTValue, value, "DescUUTValue"); }
        }

        private string _AscUUTValueString;
        /// <summary>
        /// 增压被检表值
        /// </summary>
        public string AscUUTValueString
        {
            get { return _AscUUTValueString; }
            set { SetPropertyValue<string>(ref _AscUUTValueString, value, "AscUUTValueString"); }
        }

        private string _DescUUTValueString;
        /// <summary>
        /// 减压被检表值
        /// </summary>
        public string DescUUTValueString
        {
            get { return _DescUUTValueString; }
            set { SetPropertyValue<string>(ref _DescUUTValueString, value, "DescUUTValueString"); }
        }

        private double _ReadingError = double.NaN;
        /// <summary>
        /// 示值误差
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                // Error text uses the UUT precision, and NaN shows as empty.
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                    ReadingErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _ReadingError, value, "ReadingError");
            }
        }

        private string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue<string>(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        private double _ReadingErrorPercent = double.NaN;
        /// <summary>
        /// 相对误差
        /// </summary>
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set
            {
                PressureGaugeInfo gaugeInfo = TestData.UUTInfo as PressureGaugeInfo;
                // Percent errors are always shown with 2 decimal places, independent of
                // UUTDecimalDigits.
                if (double.IsNaN(value))
                    ReadingErrorPercentString = "";
                else
                    ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue<double>(ref _ReadingErrorPercent, value, "ReadingErrorPercent");
            }
        }

        private string _ReadingErrorPercentString;
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue<string>(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString"); }
        }

        private double _AscReadingError = double.NaN;
        /// <summary>
        /// 增压示值误差
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                if (double.IsNaN(value))
                    AscReadingErrorString = "";
                else
                    AscReadingErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _AscReadingError, value, "AscReadingError");
            }
        }

        private string _AscReadingErrorString;
        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { SetPropertyValue<string>(ref _AscReadingErrorString, value, "AscReadingErrorString"); }
        }

        private double _AscReadingErrorPercent = double.NaN;
        /// <summary>
        /// 相对误差(增压)
        /// </summary>
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                PressureGaugeInfo gaugeInfo = TestData.UUTInfo as PressureGaugeInfo;
                // The rising-stroke percent error follows the same fixed 2-place rule.
                if (double.IsNaN(value))
                    AscReadingErrorPercentString = "";
                else
                    AscReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue<double>(ref _AscReadingErrorPercent, value, "AscReadingErrorPercent");
            }
        }

        private string _AscReadingErrorPercentString;
        public string AscReadingErrorPercentString
        {
            get { return _AscReadingErrorPercentString; }
            set { SetPropertyValue<string>(ref _AscReadingErrorPercentString, value, "AscReadingErrorPercentString"); }
        }

        private double _DescReadingError = double.NaN;
        /// <summary>
        /// 减压示值误差
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                if (double.IsNaN(value))
                    DescReadingErrorString = "";
                else
                    DescReadingErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _DescReadingError, value, "DescReadingError");
            }
        }

        private string _DescReadingErrorString;
        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { SetPropertyValue<string>(ref _DescReadingErrorString, value, "DescReadingErrorString"); }
        }

        private double _DescReadingErrorPercent = double.NaN;
        /// <summary>
        /// 相对误差(减压)
        /// </summary>
        public double DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set
            {
                PressureGaugeInfo gaugeInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value))
                    DescReadingErrorPercentString = "";
                else
                    DescReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue<double>(ref _DescReadingErrorPercent, value, "DescReadingErrorPercent");
            }
        }

        private string _DescReadingErrorPercentString;
        public string DescReadingErrorPercentString
        {
            get { return _DescReadingErrorPercentString; }
            set { SetPropertyValue<string>(ref _DescReadingErrorPercentString, value, "DescReadingErrorPercentString"); }
        }

        private double _HysteresisError = double.NaN;
        /// <summary>
        /// 回程误差
        /// </summary>
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                // The hysteresis error follows the same NaN-to-empty rule, rounded to
                // UUTDecimalDigits.
                if (double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                    HysteresisErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _HysteresisError, value, "HysteresisError");
            }
        }

        private string _HysteresisErrorString;
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue<string>(ref _HysteresisErrorString, value, "HysteresisErrorString"); }
        }

        private double _HysteresisErrorPercent = double.NaN;
        /// <summary>
        /// 相对误差(回程)
        /// </summary>
        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set
            {
                PressureGaugeInfo gaugeInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value))
                    HysteresisErrorPercentString = "";
                else
                    HysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue<double>(ref _HysteresisErrorPercent, value, "HysteresisErrorPercent");
            }
        }

        private string _HysteresisErrorPercentString;
        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set { SetPropertyValue<string>(ref _HysteresisErrorPercentString, value, "HysteresisErrorPercentString"); }
        }

        private double _ToleranceOfReading = double.NaN;
        /// <summary>
        /// 示值误差最大允许差
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                // Unlike the other setters, this one stores the field before building the text.
                // The text uses value.ToString in the current culture with no rounding, so 0.25
                // gives "±0.25".
                SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading");
                if (double.IsNaN(value)) ToleranceOfReadingString = "";
                else ToleranceOfReadingString = string.Format("±{0}", value);
            }
        }

        private string _ToleranceOfReadingString;
        /// <summary>
        /// 示值误差最大允许差
        /// </summary>
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue<string>(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        #region Constructor

        public RoundTripPressureSensorSetPointData() { }

        /// <summary>
        /// Merges a rising-stroke point and a falling-stroke point for one calibration point;
        /// either may be null. TestData is assigned first because the setters below read it.
        /// </summary>
        public RoundTripPressureSensorSetPointData(TestDataBase testData, PressureSensorSetPointData ascData, PressureSensorSetPointData descData)
        {
            TestData = testData;
            PressureSensorInfo utInfo = testData.UUTInfo as PressureSensorInfo;
            // When both strokes are null, only TestData is assigned.
            if (ascData != null)
            {
                this.CalibrationPoint = ascData.CalibrationPoint;
                // The AscRefValue setter derives AscRefEMF from the measured reference pressure.
                // The next line replaces it with the EMF of the nominal set point, so after
                // construction AscRefEMF and AscRefEMFStr reflect CalibrationPoint.SetPoint while
                // AscRefValueString still shows the measured pressure.
                this.AscRefValue = ascData.RefValue;
                this.AscRefEMF = utInfo.PressureToEMF(this.CalibrationPoint.SetPoint);
                // Only the double is copied; AscUUTValueString keeps its previous text.
                this.AscUUTValue = ascData.UUTValue;
            }

            if (descData != null)
            {
                if (ascData == null) this.CalibrationPoint = descData.CalibrationPoint;
                this.DescRefValue = descData.RefValue;
                // CalibrationPoint is taken from the rising stroke, or from the falling stroke
                // when the rising stroke is missing.
                this.DescRefEMF = utInfo.PressureToEMF(this.CalibrationPoint.SetPoint);
                // As on the rising stroke, the reading string is not filled from descData.
                this.DescUUTValue = descData.UUTValue;
            }
        }
        #endregion

        #region Validate

        /// <summary>
        /// A point is complete only when both strokes have a reference pressure and a UUT reading;
        /// EMF values and error fields are not checked. For example, a NaN DescUUTValue alone makes
        /// this false.
        /// </summary>
        public override bool ValidData()
        {
            if (double.IsNaN(AscRefValue) || double.IsNaN(DescRefValue) || double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Clear

        /// <summary>
        /// The falling stroke is cleared on every call. Passing TestStroke.Pressure clears the
        /// rising stroke as well, while any other stroke value keeps the rising data. Setting a
        /// reference double to NaN also blanks its EMF and EMF text through the setter cascade.
        /// </summary>
        public void ClearTestData(TestStroke stroke)
        {
            base.ClearTestData();
            DescUUTValue = DescRefValue = double.NaN;
            // The reading strings are blanked separately because the UUT setters do not touch
            // them.
            DescUUTValueString = DescRefValueString = "";
            if (stroke == TestStroke.Pressure)
            {
                AscUUTValue = DescUUTValue = AscRefValue = double.NaN;
                AscUUTValueString = AscRefValueString = "";
            }
        }

        #endregion

        /// <summary>
        /// Reverses the setter cascade by parsing each display string back into its double.
        /// Pressures are rounded to ReferenceDecimalDigits; EMF values and readings to
        /// UUTDecimalDigits. Text that fails to parse in the current culture, including empty or
        /// null, becomes NaN. Each reference assignment also rewrites its own text in rounded form,
        /// so typed text with more places than ReferenceDecimalDigits is replaced.
        /// </summary>
        public override void AssignmentData()
        {
            double value = double.NaN;
            // The reference steps must run before the EMF steps. Assigning AscRefValue rewrites
            // AscRefEMFStr from the reference text, so the EMF parsed further down is the one
            // derived from AscRefValueString, and a NaN reference leaves the EMF NaN.
            if (double.TryParse(AscRefValueString, out value)) AscRefValue = DecimalDigitsRound.RoundDouble(value, TestData.ReferenceDecimalDigits);
            else AscRefValue = double.NaN;

            if (double.TryParse(DescRefValueString, out value)) DescRefValue = DecimalDigitsRound.RoundDouble(value, TestData.ReferenceDecimalDigits);
            else DescRefValue = double.NaN;

            //增压 
            if (double.TryParse(AscRefEMFStr, out value)) AscRefEMF = DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits);
            else AscRefEMF = double.NaN;
            //减压
            if (double.TryParse(DescRefEMFStr, out value)) DescRefEMF = DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits);
            else DescRefEMF = double.NaN;

            //增压 
            if (double.TryParse(AscUUTValueString, out value)) AscUUTValue = DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits);
            else AscUUTValue = double.NaN;
            //减压
            if (double.TryParse(DescUUTValueString, out value)) DescUUTValue = DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits);
            else DescUUTValue = double.NaN;
        }
    }
}
