/*
 * Holds one pressure transmitter calibration point measured on the ascending and the descending
 * pass, with each number paired to a display string. Setting a numeric property also rewrites its
 * string, formatted to the test data's digit counts, and empties the string for NaN. Reference
 * pressures also derive an EMF through the transmitter info, and UUT readings derive a pressure
 * when the output signal is electric. The constructor copies raw readings from two
 * single-direction points and then hands the pair to the test data for calculation. AssignmentData
 * parses the strings back into numbers, DataToBindingStrings reruns the setters to rebuild the
 * strings, and the pass flags compare errors against tolerances.
 */
using System;
using System.Runtime.Serialization;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Every double starts as NaN, meaning "no value". Its paired string stays null until the
    /// numeric setter or a caller writes it.
    /// </summary>
    [Serializable]
    public class RoundTripPressureTransmitterSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Each numeric field below is paired with a string field that the numeric setter keeps in
        /// step; NaN maps to an empty string.
        /// </summary>
        private string _NominalValueString;
        private double _NominalValue = Double.NaN;

        private string _AscUUTCorrectionValueString;
        private double _AscUUTCorrectionValue = Double.NaN;

        private string _DescUUTCorrectionValueString;
        private double _DescUUTCorrectionValue = Double.NaN;

        private string _AscRefValueString;
        private double _AscRefValue = Double.NaN;

        private string _DescRefValueString;
        private double _DescRefValue = Double.NaN;

        private string _AscRefEMFStr;
        private double _AscRefEMF = Double.NaN;

        private string _DescRefEMFStr;
        private double _DescRefEMF = Double.NaN;

        private string _AscUUTValueString;
        private double _AscUUTValue = Double.NaN;

        private string _DescUUTValueString;
        private double _DescUUTValue = Double.NaN;

        /// <summary>
        /// These fields are optional, so serialized data written without them still loads. Such
        /// loads do not run field initializers, so missing doubles come back as 0 and missing
        /// strings as null, not NaN and empty.
        /// </summary>
        [OptionalField]
        private double _AscUUTPressureValue = Double.NaN;

        [OptionalField]
        private double _DescUUTPressureValue = Double.NaN;

        [OptionalField]
        private string _AscUUTPressureValueString = String.Empty;

        [OptionalField]
        private string _DescUUTPressureValueString = String.Empty;

        private string _ToleranceOfReadingString;
        private double _ToleranceOfReading = Double.NaN;

        private string _ToleranceOfHysteresisErrorString;
        private double _ToleranceOfHysteresisError = Double.NaN;

        /// <summary>
        /// Optional as above, so objects loaded from data that lacks these fields hold 0 and null
        /// here.
        /// </summary>
        [OptionalField]
        private double _PressureToleranceOfReading = Double.NaN;
        [OptionalField]
        private string _PressureToleranceOfReadingString = String.Empty;
        [OptionalField]
        private double _PressureToleranceOfHysteresisError = Double.NaN;
        [OptionalField]
        private string _PressureToleranceOfHysteresisErrorString = String.Empty;

        private string _ReadingErrorString;
        private double _ReadingError = Double.NaN;

        private string _ReadingErrorPercentString;
        private double _ReadingErrorPercent = Double.NaN;

        private string _AscReadingErrorString;
        private double _AscReadingError = Double.NaN;

        private string _AscReadingErrorPercentString;
        private double _AscReadingErrorPercent = Double.NaN;

        private string _DescReadingErrorString;
        private double _DescReadingError = Double.NaN;

        private string _DescReadingErrorPercentString;
        private double _DescReadingErrorPercent = Double.NaN;

        private string _HysteresisErrorString;
        private double _HysteresisError = Double.NaN;

        private string _HysteresisErrorPercentString;
        private double _HysteresisErrorPercent = Double.NaN;

        private string _AltitudeCorrectionString;
        private double _AltitudeCorrection = Double.NaN;


        /// <summary>
        /// Optional as above; the same defaults of 0 and null apply when the data lacks these
        /// fields.
        /// </summary>
        [OptionalField]
        private double _PressureReadingError = Double.NaN;
        [OptionalField]
        private string _PressureReadingErrorString = String.Empty;
        [OptionalField]
        private double _PressureHysteresisError = Double.NaN;
        [OptionalField]
        private string _PressureHysteresisErrorString = String.Empty;

        /// <summary>
        /// Leaves every value at its initializer. TestData must be assigned before any formatting
        /// setter runs, because each of those setters reads digit counts or UUTInfo from it.
        /// </summary>
        public RoundTripPressureTransmitterSetPointData()
        {
        }

        /// <summary>
        /// Builds a round-trip point from an ascending point and an optional descending point;
        /// ascData must not be null, since its values are read unconditionally.
        /// </summary>
        public RoundTripPressureTransmitterSetPointData(
            TestDataBase testData,
            PressureTransmitterSetPointData ascData,
            PressureTransmitterSetPointData descData)
        {
            // Assigned first because the setters called below read digit counts and UUTInfo from
            // TestData.
            this.TestData = testData;
            this.CalibrationPoint = ascData.CalibrationPoint;
            // Each assignment goes through a setter, which also fills the strings and the derived
            // EMF and pressure values. AscRefEMF is set after AscRefValue, so the copied EMF
            // replaces the one converted from the pressure, both in the number and in its string.
            NominalValue = ascData.NominalValue;
            AscRefValue = ascData.RefValue;
            AscRefEMF = ascData.RefEMF;
            AscUUTValue = ascData.UUTValue;

            // Without a descending point, the whole descending side is set to NaN. This also
            // empties its strings and derived values instead of leaving nulls.
            if (descData != null)
            {
                DescRefValue = descData.RefValue;
                DescRefEMF = descData.RefEMF;
                DescUUTValue = descData.UUTValue;
            }
            else
            {
                DescRefValue = Double.NaN;
                DescRefEMF = Double.NaN;
                DescUUTValue = Double.NaN;
            }

            // Calculation runs only when the test data accepts the filled point; otherwise only
            // the copied readings and their derived values are set.
            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }

        /// <summary>
        /// Formatted to TestData.UUTDecimalDigits; NaN gives an empty string.
        /// </summary>
        public double NominalValue
        {
            get { return _NominalValue; }
            set
            {
                if (double.IsNaN(value))
                    NominalValueString = "";
                else
                    NominalValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _NominalValue, value, "NominalValue");

            }
        }
        public string NominalValueString
        {
            get { return _NominalValueString; }
            set { SetPropertyValue(ref _NominalValueString, value, "NominalValueString"); }
        }


        /// <summary>
        /// Correction values format like NominalValue, using UUT digits, with NaN giving an empty
        /// string.
        /// </summary>
        public double AscUUTCorrectionValue
        {
            get { return _AscUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value))
                    AscUUTCorrectionValueString = "";
                else
                    AscUUTCorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTCorrectionValue, value, "AscUUTCorrectionValue");

            }
        }
        public double DescUUTCorrectionValue
        {
            get { return _DescUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTCorrectionValueString = "";
                else
                    DescUUTCorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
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
        /// <summary>
        /// Setting a reference pressure also converts it to EMF, so UUTInfo must be a
        /// PressureTransmitterInfo; otherwise the as-cast yields null and the conversion call
        /// throws. The string is rounded to ReferenceDecimalDigits. Assigning that string
        /// recomputes AscRefEMFStr from the rounded text, so the shown EMF follows the rounded
        /// pressure, while AscRefEMF keeps the conversion of the unrounded value.
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                if (double.IsNaN(value))
                {
                    // NaN clears the EMF as well, so a missing reference never leaves an earlier
                    // EMF behind.
                    AscRefEMF = Double.NaN;
                    AscRefValueString = "";
                }
                else
                {
                    var pressureTransmitter = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                    AscRefEMF = pressureTransmitter.PressureToEMF(value);

                    AscRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                }
                SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
            }
        }
        /// <summary>
        /// Descending counterpart of AscRefValue, with the same UUTInfo requirement and the same
        /// order: EMF first, then the string.
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value))
                {
                    DescRefEMF = Double.NaN;
                    DescRefValueString = "";
                }
                else
                {
                    var pressureTransmitter = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                    DescRefEMF = pressureTransmitter.PressureToEMF(value);

                    DescRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                }
                SetPropertyValue(ref _DescRefValue, value, "DescRefValue");
            }
        }
        /// <summary>
        /// Takes typed text. A parsable pressure rewrites AscRefEMFStr as PressureToEMF of that
        /// number, rounded to UUT digits; for example, "10.5" shows the EMF for 10.5. Unparsable or
        /// empty text empties the EMF string. AscRefValue itself is not changed until
        /// AssignmentData parses this string, and parsing uses the current culture.
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set
            {
                var pressureTransmitter = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                // TryParse sets driveout to 0 on failure; the else branch ignores it and clears
                // the EMF text instead.
                double driveout = 0.0;
                if (Double.TryParse(value, out driveout))
                    AscRefEMFStr = DecimalDigitsRound.Round(pressureTransmitter.PressureToEMF(driveout), TestData.UUTDecimalDigits);
                else
                    AscRefEMFStr = String.Empty;
                SetPropertyValue(ref _AscRefValueString, value, "AscRefValueString");
            }
        }
        /// <summary>
        /// Descending counterpart of AscRefValueString: it rewrites DescRefEMFStr from parsable
        /// text and empties it otherwise.
        /// </summary>
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set
            {
                var pressureTransmitter = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                double driveout = 0.0;
                if (Double.TryParse(value, out driveout))
                    DescRefEMFStr = DecimalDigitsRound.Round(
                        pressureTransmitter.PressureToEMF(driveout), TestData.UUTDecimalDigits);
                else
                    DescRefEMFStr = String.Empty;
                SetPropertyValue(ref _DescRefValueString, value, "DescRefValueString");
            }
        }

        /// <summary>
        /// Only formats the EMF string. It does not convert back to pressure, so setting the EMF
        /// directly can leave it out of step with AscRefValue.
        /// </summary>
        public double AscRefEMF
        {
            get { return _AscRefEMF; }
            set
            {
                if (Double.IsNaN(value))
                    AscRefEMFStr = "";
                else
                    AscRefEMFStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscRefEMF, value, "AscRefEMF");

            }
        }

        public double DescRefEMF
        {
            get { return _DescRefEMF; }
            set
            {
                if (Double.IsNaN(value))
                    DescRefEMFStr = "";
                else
                    DescRefEMFStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescRefEMF, value, "DescRefEMF");

            }
        }

        /// <summary>
        /// Written both by AscRefEMF and by AscRefValueString; whichever runs last decides the
        /// text.
        /// </summary>
        public string AscRefEMFStr
        {
            get { return _AscRefEMFStr; }
            set { SetPropertyValue(ref _AscRefEMFStr, value, "AscRefEMFStr"); }
        }

        public string DescRefEMFStr
        {
            get { return _DescRefEMFStr; }
            set { SetPropertyValue(ref _DescRefEMFStr, value, "DescRefEMFStr"); }
        }

        /// <summary>
        /// The UUT reading is formatted to UUTDecimalDigits. For an electric output it is also
        /// converted with EMFToPressure, rounded by RoundDouble45 to UUTDecimalDigits2, and stored
        /// in AscUUTPressureValue, which formats its own string. A NaN reading, a NaN conversion or
        /// a non-electric output leaves the pressure NaN.
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                if (Double.IsNaN(value))
                {
                    AscUUTValueString = "";
                    AscUUTPressureValue = Double.NaN;
                }
                else
                {
                    AscUUTValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);

                    var pressureTransmitter = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                    // Other output types get no conversion here, so the pressure is cleared rather
                    // than kept from an earlier reading.
                    if (pressureTransmitter.OutputSignal.Type == SignalType.ElectricSignal)
                    {
                        var driveout = pressureTransmitter.EMFToPressure(value);
                        AscUUTPressureValue = Double.IsNaN(driveout) ? Double.NaN : DecimalDigitsRound.RoundDouble45(driveout, this.TestData.UUTDecimalDigits2);
                    }
                    else
                    {
                        AscUUTPressureValue = Double.NaN;
                    }
                }
                SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
            }
        }

        /// <summary>
        /// Descending counterpart of AscUUTValue, with the same electric-output rule and the same
        /// rounding.
        /// </summary>
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                if (Double.IsNaN(value))
                {
                    DescUUTValueString = "";
                    DescUUTPressureValue = Double.NaN;
                }
                else
                {
                    DescUUTValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                    var pressureTransmitter = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                    if (pressureTransmitter.OutputSignal.Type == SignalType.ElectricSignal)
                    {
                        var driveout = pressureTransmitter.EMFToPressure(value);
                        DescUUTPressureValue = Double.IsNaN(driveout) ? Double.NaN : DecimalDigitsRound.RoundDouble45(driveout, this.TestData.UUTDecimalDigits2);
                    }
                    else
                    {
                        DescUUTPressureValue = Double.NaN;
                    }
                }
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

        /// <summary>
        /// Formatted with TestData.UUTDecimalDigits2 rather than UUTDecimalDigits, matching the
        /// rounding used when AscUUTValue derives this value.
        /// </summary>
        public double AscUUTPressureValue
        {
            get { return _AscUUTPressureValue; }
            set
            {
                if (Double.IsNaN(value))
                    AscUUTPressureValueString = "";
                else
                    AscUUTPressureValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits2);
                SetPropertyValue(ref _AscUUTPressureValue, value, "AscUUTPressureValue");

            }
        }

        /// <summary>
        /// Descending counterpart of AscUUTPressureValue, also formatted with UUTDecimalDigits2.
        /// </summary>
        public double DescUUTPressureValue
        {
            get { return _DescUUTPressureValue; }
            set
            {
                if (Double.IsNaN(value))
                    DescUUTPressureValueString = "";
                else
                    DescUUTPressureValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits2);
                SetPropertyValue(ref _DescUUTPressureValue, value, "DescUUTPressureValue");

            }
        }

        public string AscUUTPressureValueString
        {
            get { return _AscUUTPressureValueString; }
            set { SetPropertyValue(ref _AscUUTPressureValueString, value, "AscUUTPressureValueString"); }
        }

        public string DescUUTPressureValueString
        {
            get { return _DescUUTPressureValueString; }
            set { SetPropertyValue(ref _DescUUTPressureValueString, value, "DescUUTPressureValueString"); }
        }

        /// <summary>
        /// Tolerances store only the number; their strings are set separately and never derived
        /// here. The NaN default makes the matching pass check false.
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString");
            }
        }

        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }
        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value, "ToleranceOfHysteresisErrorString");
            }
        }

        /// <summary>
        /// These pressure tolerances pass the changed property to SetPropertyValue as an expression
        /// rather than a string literal. Like the plain tolerances, they derive no string.
        /// </summary>
        public double PressureToleranceOfReading
        {
            get { return _PressureToleranceOfReading; }
            set { SetPropertyValue(ref _PressureToleranceOfReading, value, () => this.PressureToleranceOfReading); }
        }
        public string PressureToleranceOfReadingString
        {
            get { return _PressureToleranceOfReadingString; }
            set { SetPropertyValue(ref _PressureToleranceOfReadingString, value, () => this.PressureToleranceOfReadingString); }
        }
        public double PressureToleranceOfHysteresisError
        {
            get { return _PressureToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _PressureToleranceOfHysteresisError, value, () => this.PressureToleranceOfHysteresisError); }
        }
        public string PressureToleranceOfHysteresisErrorString
        {
            get { return _PressureToleranceOfHysteresisErrorString; }
            set { SetPropertyValue(ref _PressureToleranceOfHysteresisErrorString, value, () => this.PressureToleranceOfHysteresisErrorString); }
        }


        /// <summary>
        /// Formatted through TestDataBase.GetBindingValueWithPlusSign with UUT digits, whereas the
        /// directional errors below use plain rounding.
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                    ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, TestData.UUTDecimalDigits, "");
                SetPropertyValue(ref _ReadingError, value, "ReadingError");
            }
        }
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set
            {
                SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString");
            }
        }

        /// <summary>
        /// All percent strings use two decimals, whatever the test data's digit settings; NaN
        /// empties them.
        /// </summary>
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set
            {
                Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo pressureGauge = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo;
                if (double.IsNaN(value))
                    ReadingErrorPercentString = "";
                else
                    ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _ReadingErrorPercent, value, "ReadingErrorPercent");
            }
        }
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set
            {
                SetPropertyValue(ref _ReadingErrorPercentString, value, "ReadingErrorPercentString");
            }
        }


        /// <summary>
        /// Directional errors use plain rounding to UUTDecimalDigits; NaN empties the string.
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
                SetPropertyValue(ref _AscReadingError, value, "AscReadingError");

            }
        }

        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorString, value, "AscReadingErrorString");
            }
        }

        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo pressureGauge = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo;
                if (double.IsNaN(value))
                    AscReadingErrorPercentString = "";
                else
                    AscReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _AscReadingErrorPercent, value, "AscReadingErrorPercent");

            }
        }
        public string AscReadingErrorPercentString
        {
            get { return _AscReadingErrorPercentString; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorPercentString, value, "AscReadingErrorPercentString");
            }
        }

        /// <summary>
        /// Descending counterpart of AscReadingError, with the same rounding.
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
                SetPropertyValue(ref _DescReadingError, value, "DescReadingError");

            }
        }
        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorString, value, "DescReadingErrorString");
            }
        }

        public double DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set
            {
                Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo pressureGauge = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo;
                if (double.IsNaN(value))
                    DescReadingErrorPercentString = "";
                else
                    DescReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DescReadingErrorPercent, value, "DescReadingErrorPercent");

            }
        }
        public string DescReadingErrorPercentString
        {
            get { return _DescReadingErrorPercentString; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorPercentString, value, "DescReadingErrorPercentString");
            }
        }

        /// <summary>
        /// Plain rounding to UUT digits, like the directional errors; this value is what
        /// IsHysteresisPass compares.
        /// </summary>
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                if (double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                    HysteresisErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _HysteresisError, value, "HysteresisError");
            }
        }
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorString, value, "HysteresisErrorString");
            }
        }

        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set
            {
                Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo pressureGauge = TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo;
                if (double.IsNaN(value))
                    HysteresisErrorPercentString = "";
                else
                    HysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _HysteresisErrorPercent, value, "HysteresisErrorPercent");

            }
        }
        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorPercentString, value, "HysteresisErrorPercentString");
            }
        }

        /// <summary>
        /// Stored as given; its string is set separately and not derived from the number.
        /// </summary>
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set
            {
                SetPropertyValue(ref _AltitudeCorrection, value, "AltitudeCorrection");
            }

        }
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set
            {
                SetPropertyValue(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString");
            }
        }

        /// <summary>
        /// Pressure-side errors format with UUTDecimalDigits2. This one uses the same formatter as
        /// ReadingError, while PressureHysteresisError uses plain rounding.
        /// </summary>
        public double PressureReadingError
        {
            get { return _PressureReadingError; }
            set
            {
                if (double.IsNaN(value))
                    PressureReadingErrorString = "";
                else
                    PressureReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, TestData.UUTDecimalDigits2, "");
                SetPropertyValue(ref _PressureReadingError, value, "PressureReadingError");
            }
        }
        public string PressureReadingErrorString
        {
            get { return _PressureReadingErrorString; }
            set
            {
                SetPropertyValue(ref _PressureReadingErrorString, value, "PressureReadingErrorString");
            }
        }


        public double PressureHysteresisError
        {
            get { return _PressureHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                    PressureHysteresisErrorString = "";
                else
                    PressureHysteresisErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits2);
                SetPropertyValue(ref _PressureHysteresisError, value, "PressureHysteresisError");
            }
        }
        public string PressureHysteresisErrorString
        {
            get { return _PressureHysteresisErrorString; }
            set
            {
                SetPropertyValue(ref _PressureHysteresisErrorString, value, "PressureHysteresisErrorString");
            }
        }

        /// <summary>
        /// True only when both the reading and the hysteresis checks pass, so any NaN on either
        /// side fails the point.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (this.IsReadingPass && this.IsHysteresisPass)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Uses the absolute error: -0.03 against a tolerance of 0.05 passes (0.03 &lt;= 0.05),
        /// while -0.06 fails. Any comparison with NaN is false, so a missing error or tolerance
        /// counts as a fail.
        /// </summary>
        public bool IsReadingPass
        {
            get
            {
                return Math.Abs(ReadingError) <= ToleranceOfReading;
            }
        }
        /// <summary>
        /// Compares the signed value with no Math.Abs, so -0.2 against a tolerance of 0.1 passes.
        /// NaN on either side gives false.
        /// </summary>
        public bool IsHysteresisPass
        {
            get
            {
                return HysteresisError <= ToleranceOfHysteresisError;
            }
        }

        /// <summary>
        /// Turns the bound strings back into numbers. Reference pressures are rounded to
        /// ReferenceDecimalDigits, and EMFs and UUT readings to UUTDecimalDigits. Unparsable text
        /// becomes NaN, which empties the related strings through the setters.
        /// </summary>
        public override void AssignmentData()
        {
            double driveout = Double.NaN;
            // Setting the reference pressure first recomputes both its EMF and the EMF text from
            // the rounded pressure. The EMF parse below then reads that refreshed text, so the
            // final EMF follows the pressure, not any EMF text typed earlier.
            if (double.TryParse(AscRefValueString, out driveout))
                AscRefValue = DecimalDigitsRound.RoundDouble(driveout, TestData.ReferenceDecimalDigits);
            else
                AscRefValue = Double.NaN;

            if (double.TryParse(DescRefValueString, out driveout))
                DescRefValue = DecimalDigitsRound.RoundDouble(driveout, TestData.ReferenceDecimalDigits);
            else
                DescRefValue = Double.NaN;

            // A failed parse assigns NaN, so the EMF string is rewritten as empty by the setter.
            if (double.TryParse(AscRefEMFStr, out driveout))
                AscRefEMF = DecimalDigitsRound.RoundDouble(driveout, TestData.UUTDecimalDigits);
            else
                AscRefEMF = Double.NaN;

            if (double.TryParse(DescRefEMFStr, out driveout))
                DescRefEMF = DecimalDigitsRound.RoundDouble(driveout, TestData.UUTDecimalDigits);
            else
                DescRefEMF = Double.NaN;

            // UUT readings come last, so their pressure conversions run on the parsed, rounded
            // values.
            if (double.TryParse(AscUUTValueString, out driveout))
                AscUUTValue = DecimalDigitsRound.RoundDouble(driveout, TestData.UUTDecimalDigits);
            else
                AscUUTValue = Double.NaN;

            if (double.TryParse(DescUUTValueString, out driveout))
                DescUUTValue = DecimalDigitsRound.RoundDouble(driveout, TestData.UUTDecimalDigits);
            else
                DescUUTValue = Double.NaN;
        }

        /// <summary>
        /// Reassigning each property to itself reruns its setter, which rebuilds the strings and
        /// derived values. AscRefValue recomputes AscRefEMF before the next lines read it back, so
        /// the stored EMF ends up as the conversion of the reference pressure. Nominal, correction,
        /// error and tolerance strings are not rebuilt here.
        /// </summary>
        public override void DataToBindingStrings()
        {

            AscRefValue = this.AscRefValue;
            DescRefValue = this.DescRefValue;
            AscRefEMF = this.AscRefEMF;
            DescRefEMF = this.DescRefEMF;
            AscUUTValue = this.AscUUTValue;
            DescUUTValue = this.DescUUTValue;
        }


        /// <summary>
        /// The image file identifiers for each direction are stored as given, with no derived
        /// values.
        /// </summary>
        private string _AscImageFileID;
        public string AscImageFileID
        {
            get { return this._AscImageFileID; }
            set { SetPropertyValue(ref _AscImageFileID, value, "AscImageFileID"); }
        }

        private string _DescImageFileID;
        public string DescImageFileID
        {
            get { return this._DescImageFileID; }
            set { SetPropertyValue(ref _DescImageFileID, value, "DescImageFileID"); }
        }
    }
}
