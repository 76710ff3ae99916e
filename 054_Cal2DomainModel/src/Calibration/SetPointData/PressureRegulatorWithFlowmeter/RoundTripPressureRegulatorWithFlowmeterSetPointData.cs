/*
 * Holds the Asc and Desc readings, corrections, errors and tolerances for one set point of a
 * pressure regulator with flowmeter test, and keeps each number paired with display text. Most
 * numeric setters first write a formatted string into the matching ...String property, or "" for
 * NaN, and then store the number. Reference values are formatted to
 * TestData.ReferenceDecimalDigits, while the other values go through ValueToString, which rounds
 * by the resolution of the pressure gauge or flowmeter. AssignmentData runs the other way: it
 * parses the strings, rounds them and writes them back through the setters, which rewrites the
 * text in its rounded form. The pass properties compare error magnitudes against tolerances.
 */
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter
{
    /// <summary>
    /// Serializable, so every field, including the cached strings and the NaN defaults, is saved
    /// with the object and comes back as stored, without the setters running again.
    /// </summary>
    [Serializable]
    public class RoundTripPressureRegulatorWithFlowmeterSetPointData : SetPointDataBase
    {
        /// <summary>
        /// isPressure decides which instrument ValueToString formats for, so it must agree with the
        /// runtime type of TestData: true for pressure gauge test data, false for flowmeter test
        /// data.
        /// </summary>
        public RoundTripPressureRegulatorWithFlowmeterSetPointData(bool isPressure)
        {
            IsPressure = isPressure;
        }

        /// <summary>
        /// AssignmentData only ever clears this flag, on the first string that parses; the "---"
        /// placeholder there appears only when the flag was already true on entry and no
        /// pressure-side string parsed.
        /// </summary>
        private bool _IsInvalidData = false;
        public bool IsInvalidData
        {
            get { return _IsInvalidData; }
            set { this.SetPropertyValue(ref _IsInvalidData, value, "IsInvalidData"); }
        }

        /// <summary>
        /// Stored as is, with no paired text and no use within this class; NaN means not yet set.
        /// </summary>
        private double _FlowmeterCorrectionFactor = double.NaN;
        public double FlowmeterCorrectionFactor
        {
            get { return _FlowmeterCorrectionFactor; }
            set { this.SetPropertyValue(ref _FlowmeterCorrectionFactor, value, "FlowmeterCorrectionFactor"); }
        }

        /// <summary>
        /// Like the other reference values, this one is formatted with
        /// TestData.ReferenceDecimalDigits rather than by instrument resolution, so its text does
        /// not depend on IsPressure.
        /// </summary>
        private double _AscNotCorrectRefValue = double.NaN;
        public double AscNotCorrectRefValue
        {
            get { return _AscNotCorrectRefValue; }
            set
            {
                // The text is written before the number, and only a non-NaN value reads TestData,
                // so assigning NaN works even before TestData is set.
                if (double.IsNaN(value))
                    AscNotCorrectRefValueString = "";
                else
                    AscNotCorrectRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _AscNotCorrectRefValue, value, "AscNotCorrectRefValue");
            }
        }

        /// <summary>
        /// Mirror of AscNotCorrectRefValue for Desc; AssignmentData fills the pair only on the
        /// flowmeter path.
        /// </summary>
        private double _DescNotCorrectRefValue = double.NaN;
        public double DescNotCorrectRefValue
        {
            get { return _DescNotCorrectRefValue; }
            set
            {
                if (double.IsNaN(value))
                    DescNotCorrectRefValueString = "";
                else
                    DescNotCorrectRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _DescNotCorrectRefValue, value, "DescNotCorrectRefValue");
            }
        }

        /// <summary>
        /// Holds whatever text was last assigned, either by the numeric setter or directly by a
        /// caller; AssignmentData parses it back into the number.
        /// </summary>
        private string _AscNotCorrectRefValueString;
        public string AscNotCorrectRefValueString
        {
            get { return _AscNotCorrectRefValueString; }
            set { this.SetPropertyValue(ref _AscNotCorrectRefValueString, value, "AscNotCorrectRefValueString"); }
        }

        private string _DescNotCorrectRefValueString;
        public string DescNotCorrectRefValueString
        {
            get { return _DescNotCorrectRefValueString; }
            set { this.SetPropertyValue(ref _DescNotCorrectRefValueString, value, "DescNotCorrectRefValueString"); }
        }

        /// <summary>
        /// A value of 12.3456 is stored unchanged, while its text is rounded to
        /// TestData.ReferenceDecimalDigits places, so the number and the text can differ in
        /// precision.
        /// </summary>
        private double _AscRefValue = double.NaN;
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                if (double.IsNaN(value))
                    AscRefValueString = "";
                else
                    AscRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
            }
        }

        /// <summary>
        /// Same pairing as AscRefValue for the Desc reading; both flowmeter and pressure paths of
        /// AssignmentData parse it.
        /// </summary>
        private double _DescRefValue = double.NaN;
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value))
                    DescRefValueString = "";
                else
                    DescRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                this.SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
            }
        }

        /// <summary>
        /// Starts as null rather than "" because the field initialiser for AscRefValue sets the
        /// field directly and never runs the setter.
        /// </summary>
        private string _AscRefValueString;
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set { this.SetPropertyValue(ref _AscRefValueString, value, "AscRefValueString"); }
        }

        private string _DescRefValueString;
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set { this.SetPropertyValue(ref _DescRefValueString, value, "DescRefValueString"); }
        }

        /// <summary>
        /// Read by ValueToString on every non-NaN assignment, so changing it later changes how all
        /// resolution-based values are formatted from then on.
        /// </summary>
        private bool _IsPressure;
        public bool IsPressure
        {
            get { return _IsPressure; }
            set { this.SetPropertyValue(ref _IsPressure, value, "IsPressure"); }
        }

        /// <summary>
        /// Resolution-based values: the non-NaN branch calls ValueToString, which needs TestData,
        /// its UUTInfo and a TestData type that matches IsPressure, or a NullReferenceException
        /// follows.
        /// </summary>
        private double _AscNotTappedValue = double.NaN;
        public double AscNotTappedValue
        {
            get { return _AscNotTappedValue; }
            set {
                if (double.IsNaN(value))
                    AscNotTappedValueString = "";
                else
                {
                    // For a pressure point the text is rounded by the gauge resolution and
                    // EstimatedAccuracy; for a flowmeter point it uses the flowmeter resolution
                    // and FlowmeterEstimatedAccuracy.
                    AscNotTappedValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscNotTappedValue, value, "AscNotTappedValue"); 
            }
        }

        /// <summary>
        /// Filled from text by AssignmentData on both paths, whereas the NotTapped pair is parsed
        /// only on the pressure path.
        /// </summary>
        private double _AscTappedValue = double.NaN;
        public double AscTappedValue
        {
            get { return _AscTappedValue; }
            set {
                if (double.IsNaN(value))
                    AscTappedValueString = "";
                else
                {
                    AscTappedValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscTappedValue, value, "AscTappedValue");
            }
        }

        /// <summary>
        /// Same NaN and ValueToString pairing as AscNotTappedValue, for the Desc reading.
        /// </summary>
        private double _DescNotTappedValue = double.NaN;
        public double DescNotTappedValue
        {
            get { return _DescNotTappedValue; }
            set {
                if (double.IsNaN(value))
                    DescNotTappedValueString = "";
                else
                {
                    DescNotTappedValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescNotTappedValue, value, "DescNotTappedValue"); 
            }
        }

        /// <summary>
        /// Desc counterpart of AscTappedValue; its text is parsed on both the pressure and
        /// flowmeter paths of AssignmentData.
        /// </summary>
        private double _DescTappedValue = double.NaN;
        public double DescTappedValue
        {
            get { return _DescTappedValue; }
            set {
                if (double.IsNaN(value))
                    DescTappedValueString = "";
                else
                {
                    DescTappedValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescTappedValue, value, "DescTappedValue"); 
            }
        }

        /// <summary>
        /// Written by the AscNotTappedValue setter, and replaced with "---" by AssignmentData when
        /// every pressure-side string fails to parse while IsInvalidData is set.
        /// </summary>
        private string _AscNotTappedValueString;
        public string AscNotTappedValueString
        {
            get { return _AscNotTappedValueString; }
            set { this.SetPropertyValue(ref _AscNotTappedValueString, value, "AscNotTappedValueString"); }
        }

        private string _AscTappedValueString;
        public string AscTappedValueString
        {
            get { return _AscTappedValueString; }
            set { this.SetPropertyValue(ref _AscTappedValueString, value, "AscTappedValueString"); }
        }

        private string _DescNotTappedValueString;
        public string DescNotTappedValueString
        {
            get { return _DescNotTappedValueString; }
            set { this.SetPropertyValue(ref _DescNotTappedValueString, value, "DescNotTappedValueString"); }
        }

        private string _DescTappedValueString;
        public string DescTappedValueString
        {
            get { return _DescTappedValueString; }
            set { this.SetPropertyValue(ref _DescTappedValueString, value, "DescTappedValueString"); }
        }

        /// <summary>
        /// The four correction values follow the same rule: NaN clears the text, and any other
        /// value is formatted by instrument resolution. AssignmentData never parses them back, so
        /// their text changes only through these setters or direct assignment.
        /// </summary>
        private double _AscNotTappedCorrectionValue = double.NaN;
        public double AscNotTappedCorrectionValue
        {
            get { return _AscNotTappedCorrectionValue; }
            set {
                if (double.IsNaN(value))
                    AscNotTappedCorrectionValueString = "";
                else
                {
                    AscNotTappedCorrectionValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscNotTappedCorrectionValue, value, "AscNotTappedCorrectionValue"); 
            }
        }

        private double _AscTappedCorrectionValue = double.NaN;
        public double AscTappedCorrectionValue
        {
            get { return _AscTappedCorrectionValue; }
            set {
                if (double.IsNaN(value))
                    AscTappedCorrectionValueString = "";
                else
                {
                    AscTappedCorrectionValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscTappedCorrectionValue, value, "AscTappedCorrectionValue"); 
            }
        }

        private double _DescNotTappedCorrectionValue = double.NaN;
        public double DescNotTappedCorrectionValue
        {
            get { return _DescNotTappedCorrectionValue; }
            set {
                if (double.IsNaN(value))
                    DescNotTappedCorrectionValueString = "";
                else
                {
                    DescNotTappedCorrectionValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescNotTappedCorrectionValue, value, "DescNotTappedCorrectionValue"); 
            }
        }

        private double _DescTappedCorrectionValue = double.NaN;
        public double DescTappedCorrectionValue
        {
            get { return _DescTappedCorrectionValue; }
            set {
                if (double.IsNaN(value))
                    DescTappedCorrectionValueString = "";
                else
                {
                    DescTappedCorrectionValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescTappedCorrectionValue, value, "DescTappedCorrectionValue"); 
            }
        }

        private string _AscNotTappedCorrectionValueString;
        public string AscNotTappedCorrectionValueString
        {
            get { return _AscNotTappedCorrectionValueString; }
            set { this.SetPropertyValue(ref _AscNotTappedCorrectionValueString, value, "AscNotTappedCorrectionValueString"); }
        }

        private string _AscTappedCorrectionValueString;
        public string AscTappedCorrectionValueString
        {
            get { return _AscTappedCorrectionValueString; }
            set { this.SetPropertyValue(ref _AscTappedCorrectionValueString, value, "AscTappedCorrectionValueString"); }
        }

        private string _DescNotTappedCorrectionValueString;
        public string DescNotTappedCorrectionValueString
        {
            get { return _DescNotTappedCorrectionValueString; }
            set { this.SetPropertyValue(ref _DescNotTappedCorrectionValueString, value, "DescNotTappedCorrectionValueString"); }
        }

        private string _DescTappedCorrectionValueString;
        public string DescTappedCorrectionValueString
        {
            get { return _DescTappedCorrectionValueString; }
            set { this.SetPropertyValue(ref _DescTappedCorrectionValueString, value, "DescTappedCorrectionValueString"); }
        }

        /// <summary>
        /// Upper bound for the magnitude of ReadingError in IsReadingPass; while it stays NaN, that
        /// check is false for any error.
        /// </summary>
        private double _ToleranceOfReading = double.NaN;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { this.SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }

        /// <summary>
        /// Independent of ToleranceOfReading: no setter fills it, so callers must keep the two in
        /// step themselves.
        /// </summary>
        private string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { this.SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        /// <summary>
        /// Bound for the magnitude of TappedChanges in IsTappedChangePass; NaN makes that check
        /// fail.
        /// </summary>
        private double _ToleranceOfTappedChanges = double.NaN;
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { this.SetPropertyValue(ref _ToleranceOfTappedChanges, value, "ToleranceOfTappedChanges"); }
        }

        /// <summary>
        /// Bound for the magnitude of HysteresisError in IsHysteresisPass; it starts as NaN, so
        /// that check fails until a tolerance is set.
        /// </summary>
        private double _ToleranceOfHysteresisError = double.NaN;
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { this.SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError"); }
        }

        /// <summary>
        /// The error properties from here on share the same pairing. None of them is computed in
        /// this class; callers assign them, and the setter formats the text.
        /// </summary>
        private double _AscReadingError = double.NaN;
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set {
                if (double.IsNaN(value))
                    AscReadingErrorString = "";
                else
                {
                    AscReadingErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscReadingError, value, "AscReadingError"); 
            }
        }

        private double _DescReadingError = double.NaN;
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set {
                if (double.IsNaN(value))
                    DescReadingErrorString = "";
                else
                {
                    DescReadingErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescReadingError, value, "DescReadingError"); 
            }
        }

        private double _AscNotTappedReadingError = double.NaN;
        public double AscNotTappedReadingError
        {
            get { return _AscNotTappedReadingError; }
            set {
                if (double.IsNaN(value))
                    AscNotTappedReadingErrorString = "";
                else
                {
                    AscNotTappedReadingErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscNotTappedReadingError, value, "AscNotTappedReadingError");
            }
        }

        private double _DescNotTappedReadingError = double.NaN;
        public double DescNotTappedReadingError
        {
            get { return _DescNotTappedReadingError; }
            set {
                if (double.IsNaN(value))
                    DescNotTappedReadingErrorString = "";
                else
                {
                    DescNotTappedReadingErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescNotTappedReadingError, value, "DescNotTappedReadingError"); 
            }
        }

        private double _AscTappedReadingError = double.NaN;
        public double AscTappedReadingError
        {
            get { return _AscTappedReadingError; }
            set {
                if (double.IsNaN(value))
                    AscTappedReadingErrorString = "";
                else
                {
                    AscTappedReadingErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscTappedReadingError, value, "AscTappedReadingError"); 
            }
        }

        private double _DescTappedReadingError = double.NaN;
        public double DescTappedReadingError
        {
            get { return _DescTappedReadingError; }
            set {
                if (double.IsNaN(value))
                    DescTappedReadingErrorString = "";
                else
                {
                    DescTappedReadingErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescTappedReadingError, value, "DescTappedReadingError"); 
            }
        }

        /// <summary>
        /// The only error that IsReadingPass checks; the Asc, Desc, Tapped and NotTapped errors
        /// above carry text only and do not affect IsPass.
        /// </summary>
        private double _ReadingError = double.NaN;
        public double ReadingError
        {
            get { return _ReadingError; }
            set {
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                {
                    ReadingErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _ReadingError, value, "ReadingError"); 
            }
        }

        /// <summary>
        /// Stored and formatted only; IsTappedChangePass looks at TappedChanges, not at this
        /// per-direction value.
        /// </summary>
        private double _AscTappedChangeValue = double.NaN;
        public double AscTappedChangeValue
        {
            get { return _AscTappedChangeValue; }
            set {
                if (double.IsNaN(value))
                    AscTappedChangeValueString = "";
                else
                {
                    AscTappedChangeValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _AscTappedChangeValue, value, "AscTappedChangeValue");
            }
        }

        private double _DescTappedChangeValue = double.NaN;
        public double DescTappedChangeValue
        {
            get { return _DescTappedChangeValue; }
            set
            {
                if (double.IsNaN(value))
                    DescTappedChangeValueString = "";
                else
                {
                    DescTappedChangeValueString = ValueToString(value);
                }
                this.SetPropertyValue(ref _DescTappedChangeValue, value, "DescTappedChangeValue");
            }
        }

        /// <summary>
        /// Starts at 0, not NaN, so IsTappedChangePass passes by default once a non-negative
        /// tolerance is set. TappedChangesString stays null until the setter runs.
        /// </summary>
        private double _TappedChanges = 0;
        public double TappedChanges
        {
            get { return _TappedChanges; }
            set {
                if (double.IsNaN(value))
                    TappedChangesString = "";
                else
                {
                    TappedChangesString = ValueToString(value);
                }
                this.SetPropertyValue(ref _TappedChanges, value, "TappedChanges");
            }
        }

        /// <summary>
        /// Also defaults to 0 rather than NaN. With a tolerance of 0.2, the default 0 passes
        /// because 0 &lt;= 0.2.
        /// </summary>
        private double _HysteresisError = 0;
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set {
                if (double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                {
                    HysteresisErrorString = ValueToString(value);
                }
                this.SetPropertyValue(ref _HysteresisError, value, "HysteresisError");
            }
        }

        private string _AscReadingErrorString;
        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { this.SetPropertyValue(ref _AscReadingErrorString, value, "AscReadingErrorString"); }
        }

        private string _DescReadingErrorString;
        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { this.SetPropertyValue(ref _DescReadingErrorString, value, "DescReadingErrorString"); }
        }

        private string _AscNotTappedReadingErrorString;
        public string AscNotTappedReadingErrorString
        {
            get { return _AscNotTappedReadingErrorString; }
            set { this.SetPropertyValue(ref _AscNotTappedReadingErrorString, value, "AscNotTappedReadingErrorString"); }
        }

        private string _DescNotTappedReadingErrorString;
        public string DescNotTappedReadingErrorString
        {
            get { return _DescNotTappedReadingErrorString; }
            set { this.SetPropertyValue(ref _DescNotTappedReadingErrorString, value, "DescNotTappedReadingErrorString"); }
        }

        private string _AscTappedReadingErrorString;
        public string AscTappedReadingErrorString
        {
            get { return _AscTappedReadingErrorString; }
            set { this.SetPropertyValue(ref _AscTappedReadingErrorString, value, "AscTappedReadingErrorString"); }
        }

        private string _DescTappedReadingErrorString;
        public string DescTappedReadingErrorString
        {
            get { return _DescTappedReadingErrorString; }
            set { this.SetPropertyValue(ref _DescTappedReadingErrorString, value, "DescTappedReadingErrorString"); }
        }

        private string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { this.SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        private string _AscTappedChangeValueString;
        public string AscTappedChangeValueString
        {
            get { return _AscTappedChangeValueString; }
            set { this.SetPropertyValue(ref _AscTappedChangeValueString, value, "AscTappedChangeValueString"); }
        }

        private string _DescTappedChangeValueString;
        public string DescTappedChangeValueString
        {
            get { return _DescTappedChangeValueString; }
            set { this.SetPropertyValue(ref _DescTappedChangeValueString, value, "DescTappedChangeValueString"); }
        }

        private string _TappedChangesString;
        public string TappedChangesString
        {
            get { return _TappedChangesString; }
            set { this.SetPropertyValue(ref _TappedChangesString, value, "TappedChangesString"); }
        }

        private string _HysteresisErrorString;
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { this.SetPropertyValue(ref _HysteresisErrorString, value, "HysteresisErrorString"); }
        }

        /// <summary>
        /// Stored with no formatting; AltitudeCorrectionString is a separate value that callers
        /// keep up to date.
        /// </summary>
        private double _AltitudeCorrection = double.NaN;
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { this.SetPropertyValue(ref _AltitudeCorrection, value, "AltitudeCorrection"); }
        }

        private string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { this.SetPropertyValue(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString"); }
        }

        /// <summary>
        /// True only when all three checks pass. For example, a reading error of 0.1 against 0.2,
        /// hysteresis of 0 against 0.2 and tapped changes of 0.3 against 0.2 give false, from the
        /// last check alone.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (IsReadingPass && IsHysteresisPass && IsTappedChangePass)
                    return true;
                else
                    return false;
            }
        }

        public bool IsReadingPass
        {
            get
            {
                // A NaN on either side makes the comparison false, so a missing error or tolerance
                // counts as a failure. For example, ReadingError of -0.15 against 0.2 passes,
                // since 0.15 <= 0.2.
                return Math.Abs(ReadingError) <= ToleranceOfReading;
            }
        }

        public bool IsHysteresisPass
        {
            get
            {
                // Compares the magnitude, so -0.5 against a tolerance of 0.2 fails.
                return Math.Abs(HysteresisError) <= ToleranceOfHysteresisError;
            }
        }

        /// <summary>
        /// Uses the magnitude, so -0.3 against a tolerance of 0.3 passes, because 0.3 &lt;= 0.3.
        /// </summary>
        public bool IsTappedChangePass
        {
            get
            {
                return Math.Abs(TappedChanges) <= ToleranceOfTappedChanges;
            }
        }

        /// <summary>
        /// Converts entered text into numbers. The path is chosen by the runtime type of TestData:
        /// pressure gauge data parses reference, NotTapped and Tapped values; flowmeter data parses
        /// reference, NotCorrectRef and Tapped values. Any other type leaves everything unchanged.
        /// Each assignment goes back through a setter, so the strings are rewritten in rounded
        /// form, and unparseable text becomes "".
        /// </summary>
        public override void AssignmentData()
        {
            // A plain as cast: the branches below dereference it without checking, so UUTInfo must
            // be a PressureRegulatorWithFlowmeterInfo whenever either branch runs.
            PressureRegulatorWithFlowmeterInfo _UUTInfo = TestData.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            InnerDevice_PressureGauge_TestData _pgTestData = TestData as InnerDevice_PressureGauge_TestData;
            // Because the branch follows the type and not IsPressure, a mismatch between the two
            // makes these setters call ValueToString with the wrong cast, which then yields null.
            if (_pgTestData != null)
            {
                //读数精度
                double _pgResolution =
                    _pgTestData.IsHigh ? _UUTInfo.Resolution : _UUTInfo.Resolution2;

                // Reused for each parse; its value matters only when TryParse returns true.
                // TryParse follows the current culture, so the decimal separator expected in the
                // strings depends on it.
                double _value;
                if (double.TryParse(AscRefValueString, out _value))
                {
                    IsInvalidData = false;
                    // The setter formats the rounded number again and overwrites
                    // AscRefValueString, so text such as "5.000001" comes back in the configured
                    // number of decimals.
                    AscRefValue = DecimalDigitsRound.RoundDouble(_value, TestData.ReferenceDecimalDigits);
                }
                else
                    AscRefValue = double.NaN;

                if (double.TryParse(DescRefValueString, out _value))
                {
                    IsInvalidData = false;
                    DescRefValue = DecimalDigitsRound.RoundDouble(_value, TestData.ReferenceDecimalDigits);
                }
                else
                    DescRefValue = double.NaN;

                if (double.TryParse(AscNotTappedValueString, out _value))
                {
                    IsInvalidData = false;
                    // Rounded by the gauge resolution that IsHigh selects, and then formatted
                    // again by ValueToString through the setter, which must pick the same
                    // resolution because TestData is the same pressure gauge data.
                    AscNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(_value, _pgResolution, _UUTInfo.EstimatedAccuracy);
                }
                else
                    AscNotTappedValue = double.NaN;

                if (double.TryParse(DescNotTappedValueString, out _value))
                {
                    IsInvalidData = false;
                    DescNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(_value, _pgResolution, _UUTInfo.EstimatedAccuracy);
                }
                else
                    DescNotTappedValue = double.NaN;

                if (double.TryParse(AscTappedValueString, out _value))
                {
                    IsInvalidData = false;
                    AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(_value, _pgResolution, _UUTInfo.EstimatedAccuracy);
                }
                else
                    AscTappedValue = double.NaN;

                if (double.TryParse(DescTappedValueString, out _value))
                {
                    IsInvalidData = false;
                    DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(_value, _pgResolution, _UUTInfo.EstimatedAccuracy);
                }
                else
                    DescTappedValue = double.NaN;

                //直升压数据全部无效时, 显示"---"占位
                if (IsInvalidData)
                {
                    // By this point every failed parse has already set its string to ""; this
                    // overwrites those six strings with the placeholder.
                    AscNotTappedValueString = AscRefValueString = AscTappedValueString =
                        DescNotTappedValueString = DescRefValueString = DescTappedValueString = "---";
                }
            }
            else
            {
                // Reached only when TestData is not pressure gauge data; if it is not flowmeter
                // data either, the method returns without changing anything.
                InnerDevice_Flowmeter_TestData _flowmeterTestData = TestData as InnerDevice_Flowmeter_TestData;
                if (_flowmeterTestData != null)
                {
                    //读数精度
                    double _fmResolution =
                        _flowmeterTestData.Is1 ? _UUTInfo.ExtendInfo.Flowmeter1Info.Resolution : _UUTInfo.ExtendInfo.Flowmeter2Info.Resolution;

                    // The flowmeter path sets no "---" placeholder and does not touch the
                    // NotTapped pair, so their current values and text are left as they are.
                    double _value;
                    if (double.TryParse(AscRefValueString, out _value))
                    {
                        IsInvalidData = false;
                        AscRefValue = DecimalDigitsRound.RoundDouble(_value, TestData.ReferenceDecimalDigits);
                    }
                    else
                        AscRefValue = double.NaN;

                    if (double.TryParse(DescRefValueString, out _value))
                    {
                        IsInvalidData = false;
                        DescRefValue = DecimalDigitsRound.RoundDouble(_value, TestData.ReferenceDecimalDigits);
                    }
                    else
                        DescRefValue = double.NaN;

                    // The NotCorrectRef pair is parsed only on this path, rounded to
                    // ReferenceDecimalDigits like the other reference values.
                    if (double.TryParse(AscNotCorrectRefValueString, out _value))
                    {
                        IsInvalidData = false;
                        AscNotCorrectRefValue = DecimalDigitsRound.RoundDouble(_value, TestData.ReferenceDecimalDigits);
                    }
                    else
                        AscNotCorrectRefValue = double.NaN;

                    if (double.TryParse(DescNotCorrectRefValueString, out _value))
                    {
                        IsInvalidData = false;
                        DescNotCorrectRefValue = DecimalDigitsRound.RoundDouble(_value, TestData.ReferenceDecimalDigits);
                    }
                    else
                        DescNotCorrectRefValue = double.NaN;

                    // Is1 chooses between the resolutions of flowmeter 1 and flowmeter 2 in
                    // ExtendInfo, and rounding uses FlowmeterEstimatedAccuracy rather than the
                    // gauge's EstimatedAccuracy.
                    if (double.TryParse(AscTappedValueString, out _value))
                    {
                        IsInvalidData = false;
                        AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(_value, _fmResolution, _UUTInfo.FlowmeterEstimatedAccuracy);
                    }
                    else
                        AscTappedValue = double.NaN;

                    if (double.TryParse(DescTappedValueString, out _value))
                    {
                        IsInvalidData = false;
                        DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(_value, _fmResolution, _UUTInfo.FlowmeterEstimatedAccuracy);
                    }
                    else
                        DescTappedValue = double.NaN;
                }
            }
        }

        /// <summary>
        /// Formats one non-NaN value for display by the resolution of the active instrument. The
        /// branch follows IsPressure, and the matching TestData cast is dereferenced without a null
        /// check, so IsPressure must match the runtime type of TestData. Every resolution-based
        /// setter calls this method, so assigning them requires TestData to be set.
        /// </summary>
        private string ValueToString(double value)
        {
            PressureRegulatorWithFlowmeterInfo _UUTInfo = TestData.UUTInfo as PressureRegulatorWithFlowmeterInfo;

            double _resolution;
            if (IsPressure)
            {
                InnerDevice_PressureGauge_TestData _pgTestData = TestData as InnerDevice_PressureGauge_TestData;
                // IsHigh true picks Resolution and false picks Resolution2, the same choice
                // AssignmentData makes, so parsed and displayed values are rounded alike.
                _resolution = _pgTestData.IsHigh ?
                    _UUTInfo.Resolution : _UUTInfo.Resolution2;

                return DecimalDigitsRound.RoundDataByResolution(value, _resolution, _UUTInfo.EstimatedAccuracy);
            }
            else
            {
                InnerDevice_Flowmeter_TestData _flowmeterTestData = TestData as InnerDevice_Flowmeter_TestData;
                _resolution = _flowmeterTestData.Is1 ?
                    _UUTInfo.ExtendInfo.Flowmeter1Info.Resolution : _UUTInfo.ExtendInfo.Flowmeter2Info.Resolution;

                // Rounds with the same flowmeter resolution and accuracy that AssignmentData uses
                // on the flowmeter path.
                return DecimalDigitsRound.RoundDataByResolution(value, _resolution, _UUTInfo.FlowmeterEstimatedAccuracy);
            }
        }
    }
}
