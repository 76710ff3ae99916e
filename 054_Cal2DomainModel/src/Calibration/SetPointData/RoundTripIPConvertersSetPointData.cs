/*
 * Combines an ascending and a descending IPConvertersSetPointData at one calibration point,
 * keeping each reference, EMF, UUT reading, error and percent as a double beside a rounded display
 * string. Reference values are tied to EMF values computed by EMFToPressure on the
 * IPConvertersInfo in TestData.UUTInfo, and the setters keep EMF double and text in step whether
 * the reference double or its text changes. The main constructor copies both passes, then hands
 * the point to TestData for validation and calculation. AssignmentData parses edited strings into
 * doubles, DataToBindingStrings regenerates strings from doubles, and the pass checks compare
 * errors with tolerances stored here.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// NominalValue, the references, EMFs, tolerances, errors and percents start at 0; the UUT
    /// readings, corrections and AltitudeCorrection start as NaN.
    /// </summary>
    [Serializable]
    public class RoundTripIPConvertersSetPointData : SetPointDataBase   //NOTICE:记录数据就是浮点数字符串
    {
        /// <summary>
        /// Leaves TestData unset, so a non-NaN value can only be assigned once TestData is given,
        /// because the setters read its digit counts.
        /// </summary>
        public RoundTripIPConvertersSetPointData() { }

        /// <summary>
        /// TestData is assigned first because every non-NaN setter below reads its digit counts and
        /// UUTInfo. Only ascData supplies CalibrationPoint, so with a null ascData it stays unset
        /// even when descData is present.
        /// </summary>
        public RoundTripIPConvertersSetPointData(TestDataBase testData, IPConvertersSetPointData ascData, IPConvertersSetPointData descData)
        {
            TestData = testData;

            if (ascData != null)
            {
                CalibrationPoint = ascData.CalibrationPoint;
            }

            // A null pass leaves its three values NaN, which blanks their strings and EMF text.
            if (ascData == null)
            {
                AscRefValue = double.NaN;
                AscRefEMF = double.NaN;
                AscUUTValue = double.NaN;
            }
            else
            {
                // The AscRefValue setter already derives AscRefEMF from the reference, so the next
                // line replaces that derived value with the EMF recorded in ascData; swapping the
                // two lines would lose the recorded EMF.
                AscRefValue = ascData.RefValue;
                AscRefEMF = ascData.RefEMF;
                AscUUTValue = ascData.UUTValue;
            }

            if (descData == null)
            {
                DescRefValue = double.NaN;
                DescRefEMF = double.NaN;
                DescUUTValue = double.NaN;
            }
            else
            {
                DescRefValue = descData.RefValue;
                DescRefEMF = descData.RefEMF;
                DescUUTValue = descData.UUTValue;
            }

            // Calculation only runs when TestData.ValidSingleSetPoint accepts this point, which is
            // why it comes after all readings are set; otherwise the derived values keep their
            // defaults.
            if (TestData.ValidSingleSetPoint(this))
            {
                TestData.CalculateSingleSetPoint(this);
            }
        }

        #region Properties
        private double _NominalValue;
        /// <summary>
        /// Rounded to ReferenceDecimalDigits like a reference; the constructor does not set it, and
        /// DataToBindingStrings only re-renders its current value.
        /// </summary>
        public double NominalValue
        {
            get { return _NominalValue; }
            set
            {
                if (double.IsNaN(value)) NominalValueString = "";
                else NominalValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _NominalValue, value, "NominalValue");
            }
        }

        private string _NominalValueString;
        public string NominalValueString
        {
            get { return _NominalValueString; }
            set { SetPropertyValue(ref _NominalValueString, value, "NominalValueString"); }
        }

        /// <summary>
        /// Starts at 0 rather than NaN, so an instance from the parameterless constructor reads a
        /// reference of 0 until one is assigned.
        /// </summary>
        private double _AscRefValue;
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // NaN clears the EMF and the reference text. Otherwise TestData.UUTInfo must be an
                // IPConvertersInfo, since the as-cast result is used directly, and the EMF is
                // computed from the unrounded value.
                if (double.IsNaN(value))
                {
                    AscRefEMF = double.NaN;
                    AscRefValueString = "";
                }
                else
                {
                    IPConvertersInfo IpConverterinfo = TestData.UUTInfo as IPConvertersInfo;
                    AscRefEMF = IpConverterinfo.EMFToPressure(value);
                    // This triggers AscRefValueString's setter, which recomputes AscRefEMFStr from
                    // the rounded reference text and overwrites the string the AscRefEMF setter
                    // just wrote, so the EMF text can differ from a rounding of AscRefEMF itself.
                    AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                }

                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
            }
        }

        private double _DescRefValue;
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value))
                {
                    DescRefEMF = double.NaN;
                    DescRefValueString = "";
                }
                else
                {
                    IPConvertersInfo IpConverterinfo = TestData.UUTInfo as IPConvertersInfo;
                    DescRefEMF = IpConverterinfo.EMFToPressure(value);
                    // Same chain as the ascending side: DescRefValueString's setter rewrites
                    // DescRefEMFStr from the rounded text.
                    DescRefValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                }

                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
            }
        }

        private string _AscRefValueString;
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            // Keeps the EMF text in step when the reference text is edited: text that parses is
            // converted by EMFToPressure and rounded to ReferenceDecimalDigits, anything else
            // clears it, and UUTInfo is only used when parsing succeeds. Only strings change here;
            // AscRefValue and AscRefEMF keep their values until AssignmentData parses the strings.
            set
            {
                IPConvertersInfo IpConverterinfo = TestData.UUTInfo as IPConvertersInfo;
                double tep;
                if (double.TryParse(value, out tep))
                    AscRefEMFStr = DecimalDigitsRound.Round(IpConverterinfo.EMFToPressure(tep), TestData.ReferenceDecimalDigits);
                else
                    AscRefEMFStr = string.Empty;

                SetPropertyValue(ref _AscRefValueString, value, "AscRefValueString");
            }
        }

        private string _DescRefValueString;
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            // Mirrors the ascending setter for DescRefEMFStr.
            set
            {
                IPConvertersInfo IpConverterinfo = TestData.UUTInfo as IPConvertersInfo;
                double tep;
                if (double.TryParse(value, out tep))
                    DescRefEMFStr = DecimalDigitsRound.Round(IpConverterinfo.EMFToPressure(tep), TestData.ReferenceDecimalDigits);
                else
                    DescRefEMFStr = string.Empty;

                SetPropertyValue(ref _DescRefValueString, value, "DescRefValueString");
            }
        }

        private double _AscRefEMF;
        public double AscRefEMF
        {
            get { return _AscRefEMF; }
            // Written by the AscRefValue setter, the constructor and AssignmentData; its text is
            // rounded to ReferenceDecimalDigits, not UUTDecimalDigits.
            set
            {
                if (double.IsNaN(value)) AscRefEMFStr = "";
                else AscRefEMFStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _AscRefEMF, value, "AscRefEMF");
            }
        }

        private double _DescRefEMF;
        public double DescRefEMF
        {
            get { return _DescRefEMF; }
            set
            {
                if (double.IsNaN(value)) DescRefEMFStr = "";
                else DescRefEMFStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);

                SetPropertyValue(ref _DescRefEMF, value, "DescRefEMF");
            }
        }

        private string _AscRefEMFStr;
        public string AscRefEMFStr
        {
            get { return _AscRefEMFStr; }
            set { SetPropertyValue(ref _AscRefEMFStr, value, "AscRefEMFStr"); }
        }

        private string _DescRefEMFStr;
        public string DescRefEMFStr
        {
            get { return _DescRefEMFStr; }
            set { SetPropertyValue(ref _DescRefEMFStr, value, "DescRefEMFStr"); }
        }

        /// <summary>
        /// Unlike the references, the UUT readings start as NaN, so an instance from the
        /// parameterless constructor has no UUT reading until one is assigned.
        /// </summary>
        private double _AscUUTValue = double.NaN;
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                // UUT readings and the errors derived from them use UUTDecimalDigits rather than
                // the reference digit count.
                if (double.IsNaN(value)) AscUUTValueString = "";
                else AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
            }
        }

        private double _DescUUTValue = double.NaN;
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

        private string _AscUUTValueString;
        public string AscUUTValueString
        {
            get { return _AscUUTValueString; }
            set { SetPropertyValue(ref _AscUUTValueString, value, "AscUUTValueString"); }
        }

        private string _DescUUTValueString;
        public string DescUUTValueString
        {
            get { return _DescUUTValueString; }
            set { SetPropertyValue(ref _DescUUTValueString, value, "DescUUTValueString"); }
        }

        private double _AscUUTCorrectionValue = double.NaN;
        public double AscUUTCorrectionValue
        {
            get { return _AscUUTCorrectionValue; }
            set
            {
                // NaN gives an empty string here. This class never assigns the correction values
                // itself.
                if (double.IsNaN(value)) AscUUTCorrectionValueString = "";
                else AscUUTCorrectionValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTCorrectionValue, value, "AscUUTCorrectionValue");
            }
        }

        private double _DescUUTCorrectionValue = double.NaN;
        public double DescUUTCorrectionValue
        {
            get { return _DescUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value)) DescUUTCorrectionValueString = "";
                else DescUUTCorrectionValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTCorrectionValue, value, "DescUUTCorrectionValue");
            }
        }

        private string _AscUUTCorrectionValueString;
        public string AscUUTCorrectionValueString
        {
            get { return _AscUUTCorrectionValueString; }
            set { SetPropertyValue(ref _AscUUTCorrectionValueString, value, "AscUUTCorrectionValueString"); }
        }

        private string _DescUUTCorrectionValueString;
        public string DescUUTCorrectionValueString
        {
            get { return _DescUUTCorrectionValueString; }
            set { SetPropertyValue(ref _DescUUTCorrectionValueString, value, "DescUUTCorrectionValueString"); }
        }

        /// <summary>
        /// The tolerances and their strings are independent: setting a double does not refresh its
        /// string, so each must be assigned separately. IsReadingPass and IsHysteresisPass read the
        /// doubles.
        /// </summary>
        private double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }

        private string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        private double _ToleranceOfHysteresisError;
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError"); }
        }

        private string _ToleranceOfHysteresisErrorString;
        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value, "ToleranceOfHysteresisErrorString"); }
        }

        private double _ReadingError;
        public double ReadingError
        {
            get { return _ReadingError; }
            set 
            {
                // The combined error string comes from RoundWithSymbol, while the ascending,
                // descending and hysteresis errors use plain Round.
                if (double.IsNaN(value)) ReadingErrorString = "";
                else
                    ReadingErrorString = Cal2.Util.DecimalDigitsRound.RoundWithSymbol(value, TestData.UUTDecimalDigits);

                SetPropertyValue(ref _ReadingError, value, "ReadingError"); 
            }
        }

        private string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }
        

        private double _ReadingErrorPercent;
        /// <summary>
        /// 以百分比表示的示值误差
        /// </summary>
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set 
            {
                // Percent strings always use 2 decimals, independent of TestData's digit counts.
                if (double.IsNaN(value)) ReadingErrorPercentString = "";
                else ReadingErrorPercentString = Cal2.Util.DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _ReadingErrorPercent, value, "ReadingErrorPercent"); 
            }
        }

        private string _ReadingErrorPercentString;
        /// <summary>
        /// 以百分比表示的示值误差
        /// </summary>
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString"); }
        }
        

        private double _AscReadingError;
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

        private string _AscReadingErrorString;
        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { SetPropertyValue(ref _AscReadingErrorString, value, "AscReadingErrorString"); }
        }

        /// <summary>
        /// The ascending and descending percent errors follow the same 2-decimal rule; nothing in
        /// this class computes them.
        /// </summary>
        private double _AscReadingErrorPercent;
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                if (double.IsNaN(value)) AscReadingErrorPercentString = "";
                else AscReadingErrorPercentString = Cal2.Util.DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _AscReadingErrorPercent, value, "AscReadingErrorPercent");
            }
        }

        private string _AscReadingErrorPercentString;
        public string AscReadingErrorPercentString
        {
            get { return _AscReadingErrorPercentString; }
            set { SetPropertyValue(ref _AscReadingErrorPercentString, value, "AscReadingErrorPercentString"); }
        }
        

        private double _DescReadingError;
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

        private string _DescReadingErrorString;
        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { SetPropertyValue(ref _DescReadingErrorString, value, "DescReadingErrorString"); }
        }

        private double _DescReadingErrorPercent;
        public double DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set
            {
                if (double.IsNaN(value)) DescReadingErrorPercentString = "";
                else DescReadingErrorPercentString = Cal2.Util.DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DescReadingErrorPercent, value, "DescReadingErrorPercent");
            }
        }

        private string _DescReadingErrorPercentString;
        public string DescReadingErrorPercentString
        {
            get { return _DescReadingErrorPercentString; }
            set { SetPropertyValue(ref _DescReadingErrorPercentString, value, "DescReadingErrorPercentString"); }
        }

        private double _HysteresisError;
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                if (double.IsNaN(value)) HysteresisErrorString = "";
                else HysteresisErrorString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);

                SetPropertyValue(ref _HysteresisError, value, "HysteresisError");
            }
        }

        private string _HysteresisErrorString;
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value, "HysteresisErrorString"); }
        }

        private double _HysteresisErrorPercent;
        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set
            {
                if (double.IsNaN(value)) HysteresisErrorPercentString = "";
                else HysteresisErrorPercentString = Cal2.Util.DecimalDigitsRound.Round(value, 2);

                SetPropertyValue(ref _HysteresisErrorPercent, value, "HysteresisErrorPercent");
            }
        }

        private string _HysteresisErrorPercentString;
        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set { SetPropertyValue(ref _HysteresisErrorPercentString, value, "HysteresisErrorPercentString"); }
        }
        

        /// <summary>
        /// Setting AltitudeCorrection does not touch AltitudeCorrectionString, unlike the other
        /// numeric properties, so both need assigning.
        /// </summary>
        private double _AltitudeCorrection = double.NaN;
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { SetPropertyValue(ref _AltitudeCorrection, value, "AltitudeCorrection"); }
        }

        private string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { SetPropertyValue(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString"); }
        }
        #endregion


        /// <summary>
        /// True only when both the reading check and the hysteresis check pass; a NaN error fails
        /// its check because comparisons with NaN are false.
        /// </summary>
        public bool IsPass
        {
            get 
            {
                if (IsReadingPass && IsHysteresisPass) return true;
                else return false;
            }
        }

        public bool IsReadingPass
        {
            get
            {
                // Compares the magnitude: a ReadingError of -0.4 passes a ToleranceOfReading of
                // 0.5, and 0.6 fails it. The default tolerance of 0 passes only a zero error.
                return Math.Abs(ReadingError) <= ToleranceOfReading;
            }
        }

        public bool IsHysteresisPass
        {
            get
            {
                if (HysteresisError <= ToleranceOfHysteresisError) return true;
                else return false;
            }
        }
        
        /// <summary>
        /// Parses references, EMFs and UUT readings back into doubles with RoundDouble45 at the
        /// display digit counts; text that double.TryParse rejects under the current culture
        /// becomes NaN. Tolerances, errors, percents and NominalValue are not parsed.
        /// </summary>
        public override void AssignmentData()
        {
            double result = double.NaN;

            // Each reference assignment reruns the setter chain, which recomputes the EMF double
            // and rewrites AscRefEMFStr from the parsed reference.
            if (double.TryParse(AscRefValueString, out result))
                AscRefValue = Cal2.Util.DecimalDigitsRound.RoundDouble45(result, TestData.ReferenceDecimalDigits);
            else
                AscRefValue = double.NaN;

            if (double.TryParse(DescRefValueString, out result))
                DescRefValue = Cal2.Util.DecimalDigitsRound.RoundDouble45(result, TestData.ReferenceDecimalDigits);
            else
                DescRefValue = double.NaN;

            // By now AscRefEMFStr holds text derived from the reference just parsed, so this parse
            // yields that derived EMF rather than EMF text edited earlier; moving these lines
            // above the reference lines would change that.
            if (double.TryParse(AscRefEMFStr, out result))
                AscRefEMF = Cal2.Util.DecimalDigitsRound.RoundDouble45(result, TestData.ReferenceDecimalDigits);
            else
                AscRefEMF = double.NaN;

            if (double.TryParse(DescRefEMFStr, out result))
                DescRefEMF = Cal2.Util.DecimalDigitsRound.RoundDouble45(result, TestData.ReferenceDecimalDigits);
            else
                DescRefEMF = double.NaN;


            // The UUT readings are independent of the EMF chain, so their order relative to the
            // lines above does not matter.
            if (double.TryParse(AscUUTValueString, out result))
                AscUUTValue = Cal2.Util.DecimalDigitsRound.RoundDouble45(result, TestData.UUTDecimalDigits);
            else
                AscUUTValue = double.NaN;


            if (double.TryParse(DescUUTValueString, out result))
                DescUUTValue = Cal2.Util.DecimalDigitsRound.RoundDouble45(result, TestData.UUTDecimalDigits);
            else
                DescUUTValue = double.NaN;
        }

        /// <summary>
        /// Reassigning each property to itself reruns its setter to rebuild the display strings
        /// with the current digit counts. Each reference line also recomputes its EMF double from
        /// the reference, and the EMF lines that follow re-render the EMF strings from those
        /// recomputed doubles. Errors, percents, corrections and tolerances are not refreshed here.
        /// </summary>
        public override void DataToBindingStrings()
        {
            NominalValue = NominalValue;
            AscRefValue = AscRefValue;
            DescRefValue = DescRefValue;

            AscRefEMF = AscRefEMF;
            DescRefEMF = DescRefEMF;

            AscUUTValue = AscUUTValue;
            DescUUTValue = DescUUTValue;
        }
    }
}
