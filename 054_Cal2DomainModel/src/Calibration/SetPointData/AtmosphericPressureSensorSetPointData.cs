/*
 * Holds the results for one calibration point of an atmospheric pressure sensor. The constructor
 * derives the expected (nominal) reading from the set point and the type of the unit's output
 * signal. The remaining properties carry the reference, unit-under-test, tolerance and deviation
 * values, each paired with a display string. Every property writes through SetPropertyValue of the
 * base class. DeviationPercent is the only pair that keeps its string in step by itself; callers
 * set both members of every other pair.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain.Thermology;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class AtmosphericPressureSensorSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Requires testData.UUTInfo to be an AtmosphericPressureSensorInfo: the as-cast yields
        /// null for any other type, and reading info.OutputSignal then throws a
        /// NullReferenceException.
        /// </summary>
        public AtmosphericPressureSensorSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            var info = testData.UUTInfo as AtmosphericPressureSensorInfo;

            // For an electric output the nominal value is the EMF the sensor should give at
            // SetPoint; for a pressure output it is SetPoint itself. Any other signal type leaves
            // NominalValue at NaN and NominalValueString null.
            if (info.OutputSignal.Type == SignalType.ElectricSignal)
            {
                NominalValue = info.PressureToEMF(SetPoint);
                // The display string uses the test's reference decimal digits rather than a fixed
                // count, so it follows the precision configured for the test data.
                NominalValueString = DecimalDigitsRound.Round(NominalValue, testData.ReferenceDecimalDigits);
            }
            else if (info.OutputSignal.Type == SignalType.Pressure)
            {
                NominalValue = SetPoint;
                NominalValueString = DecimalDigitsRound.Round(NominalValue, testData.ReferenceDecimalDigits);
            }
        }

        private double _RefValue;
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref _RefValue, value, "RefValue"); }
        }

        private string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, "RefValueString"); }
        }

        private double _RefEMF;
        public double RefEMF
        {
            get { return _RefEMF; }
            set { SetPropertyValue(ref _RefEMF, value, "RefEMF"); }
        }

        private string _RefEMFString;
        public string RefEMFString
        {
            get { return _RefEMFString; }
            set { SetPropertyValue(ref _RefEMFString, value, "RefEMFString"); }
        }

        /// <summary>
        /// NaN marks a nominal value that has not been derived, which is what remains when the
        /// constructor matches neither signal type; the reference, tolerance and deviation fields
        /// start at 0 instead.
        /// </summary>
        private double _NominalValue = double.NaN;
        public double NominalValue
        {
            get { return _NominalValue; }
            set { SetPropertyValue(ref _NominalValue, value, "NominalValue"); }
        }

        private string _NominalValueString;
        public string NominalValueString
        {
            get { return _NominalValueString; }
            set { SetPropertyValue(ref _NominalValueString, value, "NominalValueString"); }
        }

        /// <summary>
        /// Starts as NaN until a reading of the unit under test is stored, so an unread point can
        /// be told apart from a real zero reading.
        /// </summary>
        private double _UUTValue = double.NaN;
        public double UUTValue
        {
            get { return _UUTValue; }
            set { SetPropertyValue(ref _UUTValue, value, "UUTValue"); }
        }

        private string _UUTValueString;
        public string UUTValueString
        {
            get { return _UUTValueString; }
            set { SetPropertyValue(ref _UUTValueString, value, "UUTValueString"); }
        }

        /// <summary>
        /// Uses the expression-based SetPropertyValue overload, so the property name is taken from
        /// the code rather than from a literal string as in the other setters.
        /// </summary>
        private double _UUTActualValue;
        public double UUTActualValue
        {
            get { return _UUTActualValue; }
            set { SetPropertyValue(ref _UUTActualValue, value, () => UUTActualValue); }
        }

        private string _UUTActualValueString;
        public string UUTActualValueString
        {
            get { return _UUTActualValueString; }
            set { SetPropertyValue(ref _UUTActualValueString, value, () => UUTActualValueString); }
        }

        private double _Tolerance;
        public double Tolerance
        {
            get { return _Tolerance; }
            set { SetPropertyValue(ref _Tolerance, value, "Tolerance"); }
        }
        
        private string _ToleranceString;
        public string ToleranceString
        {
            get { return _ToleranceString; }
            set { SetPropertyValue(ref _ToleranceString, value, "ToleranceString"); }
        }

        private double _Deviation;
        public double Deviation
        {
            get { return _Deviation; }
            set { SetPropertyValue(ref _Deviation, value, "Deviation"); }
        }

        private string _DeviationString;
        public string DeviationString
        {
            get { return _DeviationString; }
            set { SetPropertyValue(ref _DeviationString, value, "DeviationString"); }
        }

        /// <summary>
        /// Also refreshes DeviationPercentString: NaN clears it to an empty string, and any other
        /// value becomes a string rounded to 2 decimal digits. The string is written before the
        /// numeric field.
        /// </summary>
        private double _DeviationPercent;
        public double DeviationPercent
        {
            get { return _DeviationPercent; }
            set
            {
                if (double.IsNaN(value))
                    DeviationPercentString = "";
                else
                    DeviationPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DeviationPercent, value, "DeviationPercent");
            }
        }

        private string _DeviationPercentString;
        public string DeviationPercentString
        {
            get { return _DeviationPercentString; }
            set { SetPropertyValue(ref _DeviationPercentString, value, "DeviationPercentString"); }
        }
    }
}
