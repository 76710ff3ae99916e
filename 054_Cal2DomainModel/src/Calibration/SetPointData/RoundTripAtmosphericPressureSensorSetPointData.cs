/*
 * Holds one atmospheric pressure sensor calibration point measured on the way up and on the way
 * down, and pairs every numeric reading with a display string. Each numeric setter formats its own
 * string with a digit count read from TestData. Setting a reference pressure also derives its EMF
 * through the UUT info's PressureToEMF, so TestData and its UUTInfo must be in place before any
 * number is set. AssignmentData parses the strings back into rounded numbers, and
 * DataToBindingStrings rebuilds the strings from the numbers. The pass properties compare the
 * computed errors with their tolerances.
 */
using System;

using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// [Serializable] lets formatters that honour it write every backing field, the strings
    /// included, so a restored point carries its display text as well as its numbers.
    /// </summary>
    [Serializable]
    public class RoundTripAtmosphericPressureSensorSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Assigns no TestData here. It has to be set before any setter below gets a non-NaN value,
        /// because those setters read digit counts and UUTInfo from it.
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData()
            : base()
        {
        }
        
        /// <summary>
        /// Merges two one-way points into one round trip. The calibration point and nominal value
        /// come from ascData, which must not be null. descData may be null, which leaves every
        /// descending field NaN with empty strings.
        /// </summary>
        public RoundTripAtmosphericPressureSensorSetPointData(TestDataBase testData, 
            AtmosphericPressureSensorSetPointData ascData, 
            AtmosphericPressureSensorSetPointData descData)
        {
            // Assigned first because the setters called below format through TestData. While it is
            // still unset, the first non-NaN value would fail.
            this.TestData = testData;

            this.CalibrationPoint = ascData.CalibrationPoint;
            this.NominalValue = ascData.NominalValue;

            // Setting AscRefValue derives AscRefEMF from the pressure, but the next line replaces
            // it with ascData.RefEMF, so the stored EMF is the one that came with the point. If
            // that is NaN, AscRefEMF ends NaN and its text empty.
            this.AscRefValue = ascData.RefValue;
            this.AscRefEMF = ascData.RefEMF;
            this.AscUUTValue = ascData.UUTValue;
            this.AscUUTActualValue = ascData.UUTActualValue;

            if (descData != null)
            {
                this.DescRefValue = descData.RefValue;
                this.DescRefEMF = descData.RefEMF;
                this.DescUUTValue = descData.UUTValue;
                this.DescUUTActualValue = descData.UUTActualValue;
            }
            else
            {
                // A NaN reference value also clears DescRefEMF and empties DescRefValueString.
                // That string's setter then blanks DescRefEMFStr, because empty text does not
                // parse.
                this.DescRefValue = double.NaN;
                this.DescRefEMF = double.NaN;
                this.DescUUTValue = double.NaN;
                this.DescUUTActualValue = double.NaN;
            }

            // The calculation runs only when TestData accepts the point. Otherwise the error and
            // tolerance properties keep their NaN defaults, and IsPass reads false.
            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }

        /// <summary>
        /// Here NaN means no value. Every numeric field below starts at NaN, and its setter maps
        /// NaN to an empty string.
        /// </summary>
        private double _NominalValue = double.NaN;
        public double NominalValue
        {
            get { return _NominalValue; }
            set
            {
                // Formatted with the EMF digit count, not the pressure one. TestData must be a
                // JJG001_2015_TestData here, since the cast result is used directly.
                if (double.IsNaN(value))
                    NominalValueString = "";
                else
                    NominalValueString = DecimalDigitsRound.Round(value, (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
                
                this.SetPropertyValue(ref _NominalValue, value, () => NominalValue);
            }
        }

        private string _NominalValueString;
        public string NominalValueString
        {
            get { return _NominalValueString; }
            set { this.SetPropertyValue(ref _NominalValueString, value, () => NominalValueString); }
        }

        /// <summary>
        /// Correction values are formatted with the UUT pressure digit count, UUTDecimalDigits.
        /// </summary>
        private double _AscUUTCorrectionValue = double.NaN;
        public double AscUUTCorrectionValue
        {
            get { return _AscUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value))
                    AscUUTCorrectionValueString = "";
                else
                    AscUUTCorrectionValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _AscUUTCorrectionValue, value, () => AscUUTCorrectionValue);
            }
        }

        /// <summary>
        /// Descending counterpart of AscUUTCorrectionValue, formatted the same way.
        /// </summary>
        private double _DescUUTCorrectionValue = double.NaN;
        public double DescUUTCorrectionValue
        {
            get { return _DescUUTCorrectionValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTCorrectionValueString = "";
                else
                    DescUUTCorrectionValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _DescUUTCorrectionValue, value, () => DescUUTCorrectionValue);
            }
        }

        /// <summary>
        /// Set by the AscUUTCorrectionValue setter, and can also be assigned directly; it is not
        /// parsed back by AssignmentData.
        /// </summary>
        private string _AscUUTCorrectionValueString;
        public string AscUUTCorrectionValueString
        {
            get { return _AscUUTCorrectionValueString; }
            set { this.SetPropertyValue(ref _AscUUTCorrectionValueString, value, () => this.AscUUTCorrectionValueString); }
        }

        private string _DescUUTCorrectionValueString;
        public string DescUUTCorrectionValueString
        {
            get { return _DescUUTCorrectionValueString; }
            set { this.SetPropertyValue(ref _DescUUTCorrectionValueString, value, () => this.DescUUTCorrectionValueString); }
        }

        /// <summary>
        /// A reference pressure drives three other members: the EMF number, the EMF text and the
        /// pressure text.
        /// </summary>
        private double _AscRefValue = double.NaN;
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // NaN clears the EMF as well, so a blanked reference pressure does not leave an
                // EMF from an earlier value behind.
                if (double.IsNaN(value))
                {
                    this.AscRefEMF = double.NaN;
                    this.AscRefValueString = "";
                }
                else
                {
                    // UUTInfo must be an AtmosphericPressureSensorInfo, because the cast result is
                    // dereferenced without a check.
                    var info = this.TestData.UUTInfo as AtmosphericPressureSensorInfo;
                    this.AscRefEMF = info.PressureToEMF(value);
                    
                    // This runs after AscRefEMF is set, and the string setter rewrites
                    // AscRefEMFStr from the rounded text using UUTEMFDecimalDigits. That string
                    // therefore overrides the one formatted just above.
                    this.AscRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                }

                this.SetPropertyValue(ref _AscRefValue, value, () => this.AscRefValue);
            }
        }

        /// <summary>
        /// Mirrors AscRefValue for the descending reading, including the later overwrite of
        /// DescRefEMFStr by the pressure-text setter.
        /// </summary>
        private double _DescRefValue = double.NaN;
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value))
                {
                    this.DescRefEMF = double.NaN;
                    this.DescRefValueString = "";
                }
                else
                {
                    var info = this.TestData.UUTInfo as AtmosphericPressureSensorInfo;
                    this.DescRefEMF = info.PressureToEMF(value);
                    
                    this.DescRefValueString = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                }

                this.SetPropertyValue(ref _DescRefValue, value, () => this.DescRefValue);
            }
        }

        /// <summary>
        /// Editing the pressure text alone keeps the EMF text in step. Parsable text is converted
        /// through PressureToEMF and rounded to UUTEMFDecimalDigits; anything else, an empty string
        /// included, empties AscRefEMFStr. The AscRefEMF number is not touched here, because
        /// AssignmentData later parses it from that text.
        /// </summary>
        private string _AscRefValueString;
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set
            {
                // The cast runs even for text that does not parse, but info is only used once
                // parsing succeeds.
                var info = this.TestData.UUTInfo as AtmosphericPressureSensorInfo;
                double dPressure;
                if (double.TryParse(value, out dPressure))
                    this.AscRefEMFStr = DecimalDigitsRound.Round(info.PressureToEMF(dPressure), (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
                else
                    this.AscRefEMFStr = string.Empty;

                this.SetPropertyValue(ref _AscRefValueString, value, () => this.AscRefValueString);
            }
        }

        /// <summary>
        /// Mirrors AscRefValueString for the descending side, writing DescRefEMFStr.
        /// </summary>
        private string _DescRefValueString;
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set
            {
                var info = this.TestData.UUTInfo as AtmosphericPressureSensorInfo;
                double dPressure;
                if (double.TryParse(value, out dPressure))
                    this.DescRefEMFStr = DecimalDigitsRound.Round(info.PressureToEMF(dPressure), (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
                else
                    this.DescRefEMFStr = string.Empty;

                this.SetPropertyValue(ref _DescRefValueString, value, () => this.DescRefValueString);
            }
        }

        /// <summary>
        /// The reference EMF is formatted with UUTEMFDecimalDigits, the same count the
        /// pressure-text setter uses for the derived EMF text.
        /// </summary>
        private double _AscRefEMF = double.NaN;
        public double AscRefEMF
        {
            get { return _AscRefEMF; }
            set
            {
                if (double.IsNaN(value))
                    AscRefEMFStr = "";
                else
                    AscRefEMFStr = DecimalDigitsRound.Round(value, (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
                
                this.SetPropertyValue(ref _AscRefEMF, value, () => AscRefEMF);
            }
        }

        private double _DescRefEMF = double.NaN;
        public double DescRefEMF
        {
            get { return _DescRefEMF; }
            set
            {
                if (double.IsNaN(value))
                    DescRefEMFStr = "";
                else
                    DescRefEMFStr = DecimalDigitsRound.Round(value, (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
                
                this.SetPropertyValue(ref _DescRefEMF, value, () => DescRefEMF);
            }
        }
        
        /// <summary>
        /// Written by the AscRefEMF setter, by the AscRefValueString setter and by direct
        /// assignment; whichever of these runs last decides the text.
        /// </summary>
        private string _AscRefEMFStr;
        public string AscRefEMFStr
        {
            get { return _AscRefEMFStr; }
            set { this.SetPropertyValue(ref _AscRefEMFStr, value, () => this.AscRefEMFStr); }
        }

        private string _DescRefEMFStr;
        public string DescRefEMFStr
        {
            get { return _DescRefEMFStr; }
            set { this.SetPropertyValue(ref _DescRefEMFStr, value, () => this.DescRefEMFStr); }
        }

        /// <summary>
        /// The UUT reading is in the unit of its output signal, so the digit count follows
        /// OutputSignal.Type. A pressure output uses UUTDecimalDigits and any other type uses
        /// UUTEMFDecimalDigits. AssignmentData picks the same count when parsing the text back.
        /// </summary>
        private double _AscUUTValue = double.NaN;
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                if (double.IsNaN(value))
                    AscUUTValueString = "";
                else
                {
                    var info = this.TestData.UUTInfo as AtmosphericPressureSensorInfo;
                    if (info.OutputSignal.Type == SignalType.Pressure)
                    {
                        AscUUTValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                    }
                    else
                    {
                        AscUUTValueString = DecimalDigitsRound.Round(value, (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
                    }
                }
                    

                this.SetPropertyValue(ref _AscUUTValue, value, () => AscUUTValue);
            }
        }

        /// <summary>
        /// Same digit choice as AscUUTValue, applied to the descending reading.
        /// </summary>
        private double _DescUUTValue = double.NaN;
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTValueString = "";
                else
                {
                    var info = this.TestData.UUTInfo as AtmosphericPressureSensorInfo;
                    if (info.OutputSignal.Type == SignalType.Pressure)
                    {
                        DescUUTValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                    }
                    else
                    {
                        DescUUTValueString = DecimalDigitsRound.Round(value, (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
                    }
                }
                    

                this.SetPropertyValue(ref _DescUUTValue, value, () => DescUUTValue);
            }
        }

        /// <summary>
        /// Unlike AscUUTValue, the actual value is formatted with UUTDecimalDigits whatever the
        /// output signal type is.
        /// </summary>
        private double _AscUUTActualValue = double.NaN;
        public double AscUUTActualValue
        {
            get { return _AscUUTActualValue; }
            set
            {
                if (double.IsNaN(value))
                    AscUUTActualValueString = "";
                else
                    AscUUTActualValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _AscUUTActualValue, value, () => this.AscUUTActualValue);
            }
        }

        private double _DescUUTActualValue = double.NaN;
        public double DescUUTActualValue
        {
            get { return _DescUUTActualValue; }
            set
            {
                if (double.IsNaN(value))
                    DescUUTActualValueString = "";
                else
                    DescUUTActualValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _DescUUTActualValue, value, () => this.DescUUTActualValue);
            }
        }

        private string _AscUUTValueString;
        public string AscUUTValueString
        {
            get { return _AscUUTValueString; }
            set { this.SetPropertyValue(ref _AscUUTValueString, value, () => AscUUTValueString); }
        }

        private string _DescUUTValueString;
        public string DescUUTValueString
        {
            get { return _DescUUTValueString; }
            set { this.SetPropertyValue(ref _DescUUTValueString, value, () => DescUUTValueString); }
        }

        private string _AscUUTActualValueString;
        public string AscUUTActualValueString
        {
            get { return _AscUUTActualValueString; }
            set { this.SetPropertyValue(ref _AscUUTActualValueString, value, () => this.AscUUTActualValueString); }
        }

        private string _DescUUTActualValueString;
        public string DescUUTActualValueString
        {
            get { return _DescUUTActualValueString; }
            set { this.SetPropertyValue(ref _DescUUTActualValueString, value, () => this.DescUUTActualValueString); }
        }

        /// <summary>
        /// The tolerance setters do no formatting, so ToleranceOfReadingString is set on its own
        /// and is not derived from this number here.
        /// </summary>
        private double _ToleranceOfReading = double.NaN;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { this.SetPropertyValue(ref _ToleranceOfReading, value, () => ToleranceOfReading); }
        }

        private string _ToleranceOfReadingString;
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { this.SetPropertyValue(ref _ToleranceOfReadingString, value, () => ToleranceOfReadingString); }
        }

        /// <summary>
        /// As with ToleranceOfReading, the matching string has to be assigned separately.
        /// </summary>
        private double _ToleranceOfHysteresisError = double.NaN;
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { this.SetPropertyValue(ref _ToleranceOfHysteresisError, value, () => ToleranceOfHysteresisError); }
        }

        private string _ToleranceOfHysteresisErrorString;
        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set { this.SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value, () => ToleranceOfHysteresisErrorString); }
        }

        /// <summary>
        /// Formatted through TestDataBase.GetBindingValueWithPlusSign, unlike the ascending and
        /// descending reading errors, which use DecimalDigitsRound.Round.
        /// </summary>
        private double _ReadingError = double.NaN;
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                if (double.IsNaN(value))
                    ReadingErrorString = "";
                else
                    ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _ReadingError, value, () => ReadingError);
            }
        }

        private string _ReadingErrorString;
        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { this.SetPropertyValue(ref _ReadingErrorString, value, () => ReadingErrorString); }
        }

        /// <summary>
        /// Percentages are shown with a fixed two decimals, whatever the TestData digit settings
        /// are.
        /// </summary>
        private double _ReadingErrorPercent = double.NaN;
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set
            {
                var info = this.TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value))
                    ReadingErrorPercentString = "";
                else
                    ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);

                this.SetPropertyValue(ref _ReadingErrorPercent, value, () => ReadingErrorPercent);
            }
        }

        private string _ReadingErrorPercentString;
        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { this.SetPropertyValue(ref _ReadingErrorPercentString, value, () => this.ReadingErrorPercentString); }
        }

        /// <summary>
        /// The ascending and descending reading errors use the UUT pressure digit count.
        /// </summary>
        private double _AscReadingError = double.NaN;
        public double AscReadingError
        {
            get{ return _AscReadingError;}
            set
            {
                if (double.IsNaN(value))
                    this.AscReadingErrorString = "";
                else
                    AscReadingErrorString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _AscReadingError, value, () => AscReadingError);
            }
        }

        private string _AscReadingErrorString;
        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { this.SetPropertyValue(ref _AscReadingErrorString, value, () => this.AscReadingErrorString); }
        }

        private double _AscReadingErrorPercent = double.NaN;
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                var info = this.TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value))
                    AscReadingErrorPercentString = "";
                else
                    AscReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);

                this.SetPropertyValue(ref _AscReadingErrorPercent, value, () => AscReadingErrorPercent);
            }
        }

        private string _AscReadingErrorPercentString;
        public string AscReadingErrorPercentString
        {
            get { return _AscReadingErrorPercentString; }
            set { this.SetPropertyValue(ref _AscReadingErrorPercentString, value, () => this.AscReadingErrorPercentString); }
        }

        private double _DescReadingError = double.NaN;
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                if (double.IsNaN(value))
                    DescReadingErrorString = "";
                else
                    DescReadingErrorString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _DescReadingError, value, () => DescReadingError);
            }
        }

        private string _DescReadingErrorString;
        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { this.SetPropertyValue(ref _DescReadingErrorString, value, () => this.DescReadingErrorString); }
        }

        private double _DescReadingErrorPercent = double.NaN;
        public double DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set
            {
                var info = this.TestData.UUTInfo as PressureGaugeInfo;

                if (double.IsNaN(value))
                    DescReadingErrorPercentString = "";
                else
                    DescReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);

                this.SetPropertyValue(ref _DescReadingErrorPercent, value, () => DescReadingErrorPercent);
            }
        }

        private string _DescReadingErrorPercentString;
        public string DescReadingErrorPercentString
        {
            get { return _DescReadingErrorPercentString; }
            set { this.SetPropertyValue(ref _DescReadingErrorPercentString, value, () => this.DescReadingErrorPercentString); }
        }

        /// <summary>
        /// The hysteresis error is formatted with UUTDecimalDigits, like the reading errors.
        /// </summary>
        private double _HysteresisError = double.NaN;
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                if (double.IsNaN(value))
                    HysteresisErrorString = "";
                else
                    HysteresisErrorString = DecimalDigitsRound.Round(value,  this.TestData.UUTDecimalDigits);

                this.SetPropertyValue(ref _HysteresisError, value, () => HysteresisError);
            }
        }

        private string _HysteresisErrorString;
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { this.SetPropertyValue(ref _HysteresisErrorString, value, () => this.HysteresisErrorString); }
        }

        /// <summary>
        /// A fixed two decimals, like the other percent values.
        /// </summary>
        private double _HysteresisErrorPercent = double.NaN;
        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set
            {
                var info = this.TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value))
                    HysteresisErrorPercentString = "";
                else
                    HysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);

                this.SetPropertyValue(ref _HysteresisErrorPercent, value, () => HysteresisErrorPercent);
            }
        }

        private string _HysteresisErrorPercentString;
        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set { this.SetPropertyValue(ref _HysteresisErrorPercentString, value, () => this.HysteresisErrorPercentString); }
        }

        /// <summary>
        /// No formatting in the setter; AltitudeCorrectionString is kept separately.
        /// </summary>
        private double _AltitudeCorrection = double.NaN;
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { this.SetPropertyValue(ref _AltitudeCorrection, value, () => AltitudeCorrection); }
        }

        private string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { this.SetPropertyValue(ref _AltitudeCorrectionString, value, () => this.AltitudeCorrectionString); }
        }

        /// <summary>
        /// True only when both the reading check and the hysteresis check pass.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (IsReadingPass && IsHysteresisPass)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Compares the magnitude of the error, so a negative error counts as much as a positive
        /// one. With ToleranceOfReading 0.5, a ReadingError of -0.4 passes and -0.6 fails. A NaN
        /// operand makes the comparison false.
        /// </summary>
        public bool IsReadingPass
        {
            get
            {
                return Math.Abs(ReadingError) <= ToleranceOfReading;
            }
        }

        /// <summary>
        /// Compares the signed value, without Math.Abs. An error equal to the tolerance passes, and
        /// a NaN error or tolerance makes the result false.
        /// </summary>
        public bool IsHysteresisPass
        {
            get
            {
                return HysteresisError <= ToleranceOfHysteresisError;
            }
        }

        /// <summary>
        /// Turns the edited strings back into numbers. Each number is rounded to the digit count
        /// its string was formatted with, so the stored number matches what was displayed. Text
        /// that does not parse becomes NaN, and through the setters that NaN also empties the text.
        /// </summary>
        public override void AssignmentData()
        {
            double dValue = double.NaN;
            var info = this.TestData.UUTInfo as AtmosphericPressureSensorInfo;

            // digital follows the UUT output signal, the same choice the UUT value setters make
            // when formatting.
            int digital = 0;
            if (info.OutputSignal.Type == SignalType.Pressure)
                digital = this.TestData.UUTDecimalDigits;
            else
               digital = (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits;

            // Order matters here. Assigning AscRefValue rewrites AscRefEMFStr from the pressure,
            // so the EMF parse below reads that pressure-derived text, not any EMF text entered
            // before this call.
            if (double.TryParse(AscRefValueString, out dValue))
                AscRefValue = DecimalDigitsRound.RoundDouble(dValue, this.TestData.ReferenceDecimalDigits);
            else
                AscRefValue = double.NaN;

            if (double.TryParse(DescRefValueString, out dValue))
                DescRefValue = DecimalDigitsRound.RoundDouble(dValue, this.TestData.ReferenceDecimalDigits);
            else
                DescRefValue = double.NaN;

            // Rounded with the EMF digit count. When the pressure was NaN this text is already
            // empty, so AscRefEMF becomes NaN.
            if (double.TryParse(AscRefEMFStr, out dValue))
                AscRefEMF = DecimalDigitsRound.RoundDouble(dValue, (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
            else
                AscRefEMF = double.NaN;

            if (double.TryParse(DescRefEMFStr, out dValue))
                DescRefEMF = DecimalDigitsRound.RoundDouble(dValue, (this.TestData as JJG001_2015_TestData).UUTEMFDecimalDigits);
            else
                DescRefEMF = double.NaN;

            // The UUT values are independent of the reference fields above, so they can be parsed
            // last.
            if (double.TryParse(AscUUTValueString, out dValue))
                AscUUTValue = DecimalDigitsRound.RoundDouble(dValue, digital);
            else
                AscUUTValue = double.NaN;

            if (double.TryParse(DescUUTValueString, out dValue))
                DescUUTValue = DecimalDigitsRound.RoundDouble(dValue, digital);
            else
                DescUUTValue = double.NaN;
        }

        /// <summary>
        /// Reassigns each numeric property to itself, so its setter rebuilds the display strings
        /// with the current digit settings. Only these six are refreshed; the nominal, actual,
        /// error and percent strings stay as they are.
        /// </summary>
        public override void DataToBindingStrings()
        {
            // Assigning AscRefValue first recomputes AscRefEMF from the pressure. The AscRefEMF
            // self-assignment that follows therefore keeps that derived EMF, not whatever value
            // was held before the call, and a NaN pressure leaves AscRefEMF NaN.
            AscRefValue = AscRefValue;
            DescRefValue = DescRefValue;
            AscRefEMF = AscRefEMF;
            DescRefEMF = DescRefEMF;
            AscUUTValue = AscUUTValue;
            DescUUTValue = DescUUTValue;
        }
    }
}
