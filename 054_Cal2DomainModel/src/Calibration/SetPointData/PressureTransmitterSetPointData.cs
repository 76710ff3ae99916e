/*
 * Holds one test point of a pressure transmitter: the nominal value expected at the set point,
 * reference and UUT readings, tolerances and deviations, each number paired with a display string.
 * The constructor derives the nominal value from the set point according to the transmitter's
 * output signal type. For an electric-output transmitter, assigning UUTValue also converts the
 * reading back to pressure and fills UUTPressureValue and its string. DeviationPercent likewise
 * fills its own string. The remaining properties store what they are given.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable()]
    public class PressureTransmitterSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Requires testData.UUTInfo to be a PressureTransmitterInfo. The as-cast yields null for
        /// any other type, and the next line reads OutputSignal from the result.
        /// </summary>
        public PressureTransmitterSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            var uutInfo = testData.UUTInfo as PressureTransmitterInfo;
            // For electric output, the nominal value is the signal the transmitter should give at
            // SetPoint, taken from PressureToEMF. For pressure output, it is SetPoint itself. Any
            // other signal type leaves NominalValue NaN and NominalValueString unset.
            if (uutInfo.OutputSignal.Type == SignalType.ElectricSignal)
            {
                NominalValue = uutInfo.PressureToEMF(SetPoint);
                // Only the string is rounded to ReferenceDecimalDigits; NominalValue keeps full
                // precision.
                NominalValueString = DecimalDigitsRound.Round(NominalValue, testData.ReferenceDecimalDigits);
            }
            else if (uutInfo.OutputSignal.Type == SignalType.Pressure)
            {
                NominalValue = SetPoint;
                NominalValueString = DecimalDigitsRound.Round(NominalValue, testData.ReferenceDecimalDigits);
            }
           
        }

        #region inner data
        private double _RefValue;
        private string _RefValueString;
        private double _RefEMF;
        private string _RefEMFString;

        /// <summary>
        /// NaN marks that there is no nominal value, the state kept when the output signal type is
        /// neither electric nor pressure.
        /// </summary>
        private double _NominalValue = double.NaN;
        private string _NominalValueString;

        private double _UUTValue = double.NaN;
        private string _UUTValueString;

        private double _Tolerance;
        private string _ToleranceString;
        /// <summary>
        /// OptionalField lets formatter deserialization accept data that lacks the field. Objects
        /// restored this way skip field initializers, so a missing _UUTPressureValue or
        /// _PressureDeviation reads as 0 rather than NaN, and its string reads as null rather than
        /// empty.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private double _PressureTolerance;
        private string _PressureToleranceString;

        private double _Deviation;
        private string _DeviationString;
        private double _DeviationPercent;
        private string _DeviationPercentString;

        [System.Runtime.Serialization.OptionalField]
        private double _UUTPressureValue = double.NaN;
        [System.Runtime.Serialization.OptionalField]
        private string _UUTPressureValueString = string.Empty;
        #endregion

        #region properties

        public double RefValue
        {
            get
            {
                return _RefValue;
            }
            set
            {
                SetPropertyValue<double>(ref _RefValue, value, "RefValue");
            }
        }
        public string RefValueString
        {
            get
            {
                return _RefValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _RefValueString, value, "RefValueString");
            }
        }

        public double RefEMF
        {
            get
            {
                return _RefEMF;
            }
            set
            {
                SetPropertyValue<double>(ref _RefEMF, value, "RefEMF");
            }
        }
        public string RefEMFString
        {
            get
            {
                return _RefEMFString;
            }
            set
            {
                SetPropertyValue<string>(ref _RefEMFString, value, "RefEMFString");
            }
        }

        public double NominalValue
        {
            get
            {
                return _NominalValue;
            }
            set
            {
                SetPropertyValue<double>(ref _NominalValue, value, "NominalValue");
            }
        }
        public string NominalValueString
        {
            get
            {
                return _NominalValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _NominalValueString, value, "NominalValueString");
            }
        }

        public double UUTValue
        {
            get
            {
                return _UUTValue;
            }
            set
            {
                // Repeats the constructor's cast on every assignment. The pressure value is
                // derived before the UUT value itself is stored.
                var mUUTInfo = this.TestData.UUTInfo as PressureTransmitterInfo;
                // Only a number on an electric-output transmitter is converted back to pressure,
                // through EMFToPressure and then rounded by RoundDouble45 to UUTDecimalDigits2; a
                // NaN conversion stays NaN. A NaN input or a pressure-output transmitter sets
                // UUTPressureValue to NaN, which also empties its string.
                if (! double.IsNaN(value)  &&  mUUTInfo.OutputSignal.Type == SignalType.ElectricSignal)
                {
                    double vUUTPressureValue = mUUTInfo.EMFToPressure(value);
                    
                    //计算UUT压力示值
                    UUTPressureValue = double.IsNaN(vUUTPressureValue) ? double.NaN : 
                        DecimalDigitsRound.RoundDouble45(vUUTPressureValue, this.TestData.UUTDecimalDigits2);
                   
                }
                else
                {
                    UUTPressureValue = double.NaN;
                }
                //计算UUT示值
                SetPropertyValue<double>(ref _UUTValue, value, "UUTValue");
            }
        }
        /// <summary>
        /// Stored exactly as assigned; it is never derived from UUTValue.
        /// </summary>
        public string UUTValueString
        {
            get
            {
                return _UUTValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _UUTValueString, value, "UUTValueString");
            }
        }

        public double UUTPressureValue
        {
            get
            { 
                return _UUTPressureValue; 
            }
            set
            {
                // Stores the number and then writes the string: empty for NaN, otherwise rounded
                // to UUTDecimalDigits2, the same digit count UUTValue uses when deriving the
                // number.
                SetPropertyValue<double>(ref _UUTPressureValue, value, "UUTPressureValue"); 
                if (double.IsNaN(value))
                    UUTPressureValueString = "";  
                else
                    UUTPressureValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits2);
            }
        }

        public string UUTPressureValueString
        {
            get
            {
                return _UUTPressureValueString;
            }
            set
            {
                SetPropertyValue<string>(ref _UUTPressureValueString, value, "UUTPressureValueString");
            }
        }
        
        public double Tolerance
        {
            get
            {
                return _Tolerance;
            }
            set
            {
                SetPropertyValue<double>(ref _Tolerance, value, "Tolerance");
            }
        }
        public string ToleranceString
        {
            get
            {
                return _ToleranceString;
            }
            set
            {
                SetPropertyValue<string>(ref _ToleranceString, value, "ToleranceString");
            }
        }

        /// <summary>
        /// Optional in serialized data, and named to SetPropertyValue by lambda instead of by
        /// string.
        /// </summary>
        public double PressureTolerance
        {
            get
            {
                return _PressureTolerance;
            }
            set
            {
                SetPropertyValue<double>(ref _PressureTolerance, value, () => PressureTolerance);
            }
        }
        public string PressureToleranceString
        {
            get
            {
                return _PressureToleranceString;
            }
            set
            {
                SetPropertyValue<string>(ref _PressureToleranceString, value, () => PressureToleranceString);
            }
        }

        public double Deviation
        {
            get
            {
                return _Deviation;
            }
            set
            {
                SetPropertyValue<double>(ref _Deviation, value, "Deviation");
            }
        }
        public string DeviationString
        {
            get
            {
                return _DeviationString;
            }
            set
            {
                SetPropertyValue<string>(ref _DeviationString, value, "DeviationString");
            }
        }
        public double DeviationPercent
        {
            get
            {
                return _DeviationPercent;
            }
            set
            {
                // Writes the string before the number: empty for NaN, otherwise rounded to two
                // digits regardless of the test's decimal settings.
                if (double.IsNaN(value))
                    DeviationPercentString = ""; 
                else
                    DeviationPercentString = DecimalDigitsRound.Round(value,2);
                SetPropertyValue<double>(ref _DeviationPercent, value, "DeviationPercent");
            }
        }
        public string DeviationPercentString
        {
            get
            {
                return _DeviationPercentString;
            }
            set
            {
                SetPropertyValue<string>(ref _DeviationPercentString, value, "DeviationPercentString");
            }
        }
        #endregion

      
        [System.Runtime.Serialization.OptionalField]
        private double _PressureDeviation = double.NaN;
        [System.Runtime.Serialization.OptionalField]
        private string _PressureDeviationString = string.Empty;

        /// <summary>
        /// Stored as given with no derived string; PressureDeviationString is assigned separately.
        /// </summary>
        public double PressureDeviation
        {
            get { return _PressureDeviation; }
            set
            {
                SetPropertyValue<double>(ref _PressureDeviation, value, () => PressureDeviation);

            }
        }

        public string PressureDeviationString
        {
            get { return _PressureDeviationString; }
            set { SetPropertyValue<string>(ref _PressureDeviationString, value, () => PressureDeviationString); }
        }

    }
}
