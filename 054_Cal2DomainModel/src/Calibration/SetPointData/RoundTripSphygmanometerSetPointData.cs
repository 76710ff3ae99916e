/*
 * Holds one sphygmomanometer set point: a reference value, the reading of the unit under test, a
 * correction, a reading error and a tolerance, most with a display string. The reference string is
 * rounded to ReferenceDecimalDigits, while UUT readings and corrections are rounded by Resolution
 * and EstimatedAccuracy from a SphygmomanometerInfo. The constructor copies the reference from a
 * SphygmomanometerSetPointData and lets TestData calculate when it accepts the point.
 * AssignmentData parses the two editable strings back, and IsPass depends on the reading error
 * alone.
 */
using System;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RoundTripSphygmanometerSetPointData : SetPointDataBase
    {
        #region private variables

        /// <summary>
        /// _RefValue starts at 0, unlike the UUT, correction and altitude values below, which start
        /// at NaN.
        /// </summary>
        private double _RefValue;
        private string _RefValueString;
        private string _UUTValueString;
        private string _UUTCorrectionValueString;
        /// <summary>
        /// Starts at 0, so until it is set, only a reading error of exactly 0 passes IsReadingPass.
        /// </summary>
        private double _ToleranceOfReading;
        private string _ToleranceOfReadingString;
        private double _ReadingError;
        private string _ReadingErrorString;
        private string _AltitudeCorrectionString;
        private double _UUTValue = Double.NaN;
        private double _UUTCorrectionValue = Double.NaN;
        private double _AltitudeCorrection = Double.NaN;
        #endregion

        #region Constructor

        public RoundTripSphygmanometerSetPointData()
        { }

        /// <summary>
        /// Only the calibration point and the reference are copied. UUTValue stays NaN until it is
        /// set or parsed, and TestData decides whether to calculate.
        /// </summary>
        public RoundTripSphygmanometerSetPointData(TestDataBase testData, SphygmomanometerSetPointData spData)
        {
            // Assigned first because the RefValue setter reads ReferenceDecimalDigits from
            // TestData.
            this.TestData = testData;
            this.CalibrationPoint = spData.CalibrationPoint;
            RefValue = spData.RefValue;

            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }
        #endregion

        #region properties

        public double RefValue
        {
            get { return _RefValue; }
            set
            {
                if (Double.IsNaN(value)) RefValueString = ""; else RefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _RefValue, value, () => RefValue);
            }
        }

        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, () => RefValueString); }
        }

        public double UUTValue
        {
            get
            {
                return _UUTValue;
            }
            set
            {
                // The as cast yields null when UUTInfo is not a SphygmomanometerInfo, so any
                // non-NaN value then throws when Resolution is read. NaN clears the string without
                // touching uutInfo.
                SphygmomanometerInfo uutInfo = this.TestData.UUTInfo as SphygmomanometerInfo;
                if (Double.IsNaN(value)) UUTValueString = ""; else
                    UUTValueString = DecimalDigitsRound.RoundDataByResolution(value, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                SetPropertyValue(ref _UUTValue, value, () => UUTValue);
            }
        }

        public string UUTValueString
        {
            get { return _UUTValueString; }
            set { SetPropertyValue(ref _UUTValueString, value, () => UUTValueString); }
        }

        public double UUTCorrectionValue
        {
            get { return _UUTCorrectionValue; }
            set
            {
                SphygmomanometerInfo uutInfo = this.TestData.UUTInfo as SphygmomanometerInfo;
                // Same precondition: rounding by Resolution and EstimatedAccuracy needs UUTInfo to
                // be a SphygmomanometerInfo.
                if (Double.IsNaN(value)) UUTCorrectionValueString = ""; else
                    UUTCorrectionValueString = DecimalDigitsRound.RoundDataByResolution(value, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                SetPropertyValue(ref _UUTCorrectionValue, value, () => UUTCorrectionValue);
            }
        }

        public string UUTCorrectionValueString
        {
            get { return _UUTCorrectionValueString; }
            set { SetPropertyValue(ref _UUTCorrectionValueString, value, () => UUTCorrectionValueString); }
        }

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
        
        public double ReadingError
        {
            get
            {
                return _ReadingError;
            }
            set
            {
                PressureGaugeInfo uutInfo = this.TestData.UUTInfo as PressureGaugeInfo;
               
                // NaN gives an empty string. Other values go through GetBindingValueWithPlusSign
                // with UUTDecimalDigits.
                if (Double.IsNaN(value)) ReadingErrorString = ""; 
                else ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, this.TestData.UUTDecimalDigits, "");
                SetPropertyValue(ref _ReadingError, value, () => ReadingError);
            }
        }

        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, () => ReadingErrorString); }
        }

        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { SetPropertyValue(ref _AltitudeCorrection, value, () => AltitudeCorrection); }
        }

        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { SetPropertyValue(ref _AltitudeCorrectionString, value, () => AltitudeCorrectionString); }
        }

        /// <summary>
        /// There is no hysteresis check here, so IsPass equals IsReadingPass.
        /// </summary>
        public bool IsPass
        {
            get
            {
                return IsReadingPass;
            }
        }

        public bool IsReadingPass
        {
            get
            {
                // Compares the magnitude of the error. With a tolerance of 3, an error of -2
                // passes and 4 fails. NaN on either side gives false.
                return (Math.Abs(ReadingError) <= ToleranceOfReading);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Parses RefValueString and UUTValueString back into numbers, and an empty or unparsable
        /// string gives NaN. The SphygmomanometerInfo cast happens first, but uutInfo is
        /// dereferenced only when UUTValueString parses.
        /// </summary>
        public override void AssignmentData()
        {
            SphygmomanometerInfo uutInfo = this.TestData.UUTInfo as SphygmomanometerInfo;
            double tmp = Double.NaN;
            // A parsed reference is rounded to ReferenceDecimalDigits, and the setter then
            // rewrites the string in that rounded form.
            if (Double.TryParse(RefValueString, out tmp))
            {
                RefValue = DecimalDigitsRound.RoundDouble(tmp, this.TestData.ReferenceDecimalDigits);
            }
            else
            {
                RefValue = Double.NaN;
            }

            if (Double.TryParse(UUTValueString, out tmp))
            {
                // Rounded by the instrument's resolution rather than by a digit count, matching
                // how the UUTValue setter formats the string.
                UUTValue = DecimalDigitsRound.RoundDoubleDataByResolution(tmp, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
            }
            else
            {
                UUTValue = Double.NaN;
            }
        }

        #endregion
    }
}
