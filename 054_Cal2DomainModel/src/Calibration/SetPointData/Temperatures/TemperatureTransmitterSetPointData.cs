/*
 * Holds one trip's data for a temperature transmitter at one calibration point and turns the raw
 * output-signal readings into errors. The readings are parsed by AssignmentData, checked by
 * ValidData and averaged by CalculateAverage. Calculate drives the whole sequence: it builds the
 * temperature tolerance and scales it into a signal tolerance, converts each reading to a
 * temperature, then compares the averages with the reference data. An optional electrical
 * correction changes how the deltas are formed. Each numeric setter also writes a rounded display
 * string, using UUTDecimalDigits for signal values and UUTDecimalDigits_T for temperature values.
 * Because of this, TestData must be set, and a TemperatureTestData for the _T values, before those
 * setters run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// The round-trip class reads Delta, Delta_t, the two tolerances and Passed from instances of
    /// this type.
    /// </summary>
    [Serializable]
    public class TemperatureTransmitterSetPointData : TemperatureIndicatorSetPointDataBase
    {
        public override bool IsUseTemperatureShowRefValue
        {
            get { return false; }
        }

        /// <summary>
        /// Raw transmitter output readings, one entry per cycle, filled from each entry's
        /// BindingString by AssignmentData.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _UUTData;
        public ObservableCollection<SetPointDataValue> UUTData
        {
            get { return _UUTData; }
            set { SetPropertyValue(ref _UUTData, value, "UUTData"); }
        }

        /// <summary>
        /// Setting the average also rewrites UUTAverageString, which reads
        /// TestData.UUTDecimalDigits; TestData must be non-null.
        /// </summary>
        private double _UUTAverage;
        public double UUTAverage
        {
            get { return _UUTAverage; }
            set
            {
                UUTAverageString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _UUTAverage, value, "UUTAverage");
            }
        }
        private string _UUTAverageString;
        public string UUTAverageString
        {
            get { return _UUTAverageString; }
            set { SetPropertyValue(ref _UUTAverageString, value, "UUTAverageString"); }
        }

        /// <summary>
        /// The output signal the transmitter should give at the measured reference temperature
        /// average, as set by Calculate.
        /// </summary>
        private double _NominalUUTValue;
        public double NominalUUTValue
        {
            get { return _NominalUUTValue; }
            set
            {
                NominalUUTValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _NominalUUTValue, value, "NominalUUTValue");
            }
        }
        private string _NominalUUTValueString;
        public string NominalUUTValueString
        {
            get { return _NominalUUTValueString; }
            set { SetPropertyValue(ref _NominalUUTValueString, value, "NominalUUTValueString"); }
        }

        /// <summary>
        /// The UUT average shifted from the measured reference temperature back to the nominal
        /// setpoint; see Calculate.
        /// </summary>
        private double _UUTCorrectedValue;
        public double UUTCorrectedValue
        {
            get { return _UUTCorrectedValue; }
            set
            {
                UUTCorrectedValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _UUTCorrectedValue, value, "UUTCorrectedValue");
            }
        }
        private string _UUTCorrectedValueString;
        public string UUTCorrectedValueString
        {
            get { return _UUTCorrectedValueString; }
            set { SetPropertyValue(ref _UUTCorrectedValueString, value, "UUTCorrectedValueString"); }
        }

        /// <summary>
        /// Temperatures converted from UUTData. Calculate rebuilds this collection on every run, so
        /// the entries made in the constructor are placeholders.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _UUTTemperatureData;
        public ObservableCollection<SetPointDataValue> UUTTemperatureData
        {
            get { return _UUTTemperatureData; }
            set { SetPropertyValue(ref _UUTTemperatureData, value, () => UUTTemperatureData); }
        }

        private double _UUTTemperatureAverage;
        public double UUTTemperatureAverage
        {
            get { return _UUTTemperatureAverage; }
            set
            {
                UUTTemperatureAverageString = Cal2.Util.DecimalDigitsRound.Round(value, ((Calibration.TestData.Temperatures.TemperatureTestData)this.TestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _UUTTemperatureAverage, value, () => UUTTemperatureAverage);
            }
        }
        private string _UUTTemperatureAverageString;
        public string UUTTemperatureAverageString
        {
            get { return _UUTTemperatureAverageString; }
            set { SetPropertyValue(ref _UUTTemperatureAverageString, value, () => UUTTemperatureAverageString); }
        }

        /// <summary>
        /// Signal-domain error of the averaged reading against NominalUUTValue; Passed is judged on
        /// this value.
        /// </summary>
        private double _Delta;
        public double Delta
        {
            get { return _Delta; }
            set
            {
                DeltaString = Cal2.Util.DecimalDigitsRound.Round(value, ((Calibration.TestData.Temperatures.TemperatureTestData)this.TestData).UUTDecimalDigits);
                SetPropertyValue(ref _Delta, value, "Delta");
            }
        }
        private string _DeltaString;
        public string DeltaString
        {
            get { return _DeltaString; }
            set { SetPropertyValue(ref _DeltaString, value, "DeltaString"); }
        }

        /// <summary>
        /// Temperature-domain error, rounded to UUTDecimalDigits_T through its display string.
        /// </summary>
        private double _Delta_t;
        public double Delta_t
        {
            get { return _Delta_t; }
            set
            {
                Delta_tString = Cal2.Util.DecimalDigitsRound.Round(value, ((Calibration.TestData.Temperatures.TemperatureTestData)this.TestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _Delta_t, value, "Delta_t");
            }
        }
        private string _Delta_tString;
        public string Delta_tString
        {
            get { return _Delta_tString; }
            set { SetPropertyValue(ref _Delta_tString, value, "Delta_tString"); }
        }

        /// <summary>
        /// Signal-domain tolerance, derived in Calculate by scaling ToleranceValue_t from the
        /// measuring span to the output span.
        /// </summary>
        private Cal2.MetrologyBase.Accuracy.ToleranceValue _ToleranceValue = new Cal2.MetrologyBase.Accuracy.ToleranceValue();
        public Cal2.MetrologyBase.Accuracy.ToleranceValue ToleranceValue
        {
            get { return _ToleranceValue; }
            set { SetPropertyValue(ref _ToleranceValue, value, "ToleranceValue"); }
        }

        private Cal2.MetrologyBase.Accuracy.ToleranceValue _ToleranceValue_t = new Cal2.MetrologyBase.Accuracy.ToleranceValue();
        public Cal2.MetrologyBase.Accuracy.ToleranceValue ToleranceValue_t
        {
            get { return _ToleranceValue_t; }
            set { SetPropertyValue(ref _ToleranceValue_t, value, "ToleranceValue_t"); }
        }

        /// <summary>
        /// Sample standard deviation of the UUT readings, using n - 1 in the denominator.
        /// </summary>
        private double _StandardDeviation;
        public double StandardDeviation
        {
            get { return _StandardDeviation; }
            set
            {
                StandardDeviationString = Cal2.Util.DecimalDigitsRound.Round(value, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits);
                SetPropertyValue(ref _StandardDeviation, value, "StandardDeviation");
            }
        }
        private string _StandardDeviationString;
        public string StandardDeviationString
        {
            get { return _StandardDeviationString; }
            set { SetPropertyValue(ref _StandardDeviationString, value, "StandardDeviationString"); }
        }

        private double _StandardError;
        public double StandardError
        {
            get { return _StandardError; }
            set
            {
                StandardErrorString = Cal2.Util.DecimalDigitsRound.Round(value, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits);
                SetPropertyValue(ref _StandardError, value, "StandardError");
            }
        }
        private string _StandardErrorString;
        public string StandardErrorString
        {
            get { return _StandardErrorString; }
            set { SetPropertyValue(ref _StandardErrorString, value, "StandardErrorString"); }
        }

        /// <summary>
        /// Reset to 0 rather than NaN, so the check in Calculate relies on EUUTValueCorrectionID
        /// being empty to pick the uncorrected path.
        /// </summary>
        private double _EUUTCorrectionValue;
        public double EUUTCorrectionValue
        {
            get { return _EUUTCorrectionValue; }
            set { SetPropertyValue(ref _EUUTCorrectionValue, value, () => EUUTCorrectionValue); }
        }

        /// <summary>
        /// Set only when Calculate finds a usable correction. Calculate never resets it, so a value
        /// from an earlier run stays until ClearResultData.
        /// </summary>
        private string _EUUTValueCorrectionID;
        public string EUUTValueCorrectionID
        {
            get { return _EUUTValueCorrectionID; }
            set { SetPropertyValue(ref _EUUTValueCorrectionID, value, () => EUUTValueCorrectionID); }
        }

        /// <summary>
        /// Creates CalibrationItemProfile.Cycles empty entries in each collection, one per
        /// measuring cycle.
        /// </summary>
        public TemperatureTransmitterSetPointData(GeneralTemperatureTaskCalPointInfo point,
            Calibration.TestData.TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            UUTData = new ObservableCollection<SetPointDataValue>();
            UUTTemperatureData = new ObservableCollection<SetPointDataValue>();

            for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
            {
                UUTData.Add(new SetPointDataValue());
                UUTTemperatureData.Add(new SetPointDataValue());
            }
        }

        /// <summary>
        /// Empties the raw UUT readings and then every result. UUTTemperatureData is left alone
        /// here because Calculate regenerates it.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            SetPointDataValue.ClearSetPointDataValue(UUTData);
            ClearResultData();
        }

        /// <summary>
        /// Sets every derived number to NaN and clears the correction and both tolerances. The
        /// Delta, Delta_t, StandardDeviation and StandardError setters cast TestData to
        /// TemperatureTestData even for NaN, so that type is required here.
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            double nan = double.NaN;
            UUTAverage = NominalUUTValue = Delta = Delta_t = StandardDeviation = StandardError = nan;
            EUUTCorrectionValue = 0;
            EUUTValueCorrectionID = string.Empty;
            ToleranceValue_t.ClearValue();
            ToleranceValue.ClearValue();
        }

        /// <summary>
        /// Adds this trip's electrical correction ID to the base list, but only when one was
        /// applied.
        /// </summary>
        public override List<string> GetECorrectionIDList()
        {
            List<string> result = base.GetECorrectionIDList();
            if (!string.IsNullOrEmpty(EUUTValueCorrectionID))
                result.Add(EUUTValueCorrectionID);

            return result;
        }

        /// <summary>
        /// Valid only when the base data is valid and PressureDataCalculator.ContainNaN does not
        /// flag the UUT readings. A reading that failed to parse is stored as NaN by
        /// AssignmentData, so it makes the data invalid.
        /// </summary>
        public override bool ValidData()
        {
            if (!base.ValidData())
                return false;

            List<double> lst = new List<double>();

            foreach (SetPointDataValue dp in UUTData)
            {
                lst.Add(dp.Value);
            }

            return (!PressureDataCalculator.ContainNaN(lst));
        }

        /// <summary>
        /// Parses each UUT BindingString into Value with double.TryParse under the current culture.
        /// Text that cannot be parsed becomes NaN rather than keeping an old value.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            double d = double.NaN;

            if (UUTData != null)
            {
                foreach (SetPointDataValue dp in UUTData)
                {
                    if (double.TryParse(dp.BindingString, out d))
                        dp.Value = d;
                    else
                        dp.Value = double.NaN;
                }
            }
        }

        /// <summary>
        /// Averages over all entries, so a single NaN reading makes the average NaN. The Count
        /// checks avoid Average throwing on an empty collection.
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();
            if (UUTData != null && UUTData.Count > 0)
            {
                this.UUTAverage = Cal2.Util.DecimalDigitsRound.RoundDouble(UUTData.Average(t => t.Value), TestData.UUTDecimalDigits);
            }

            if (UUTTemperatureData != null && UUTTemperatureData.Count > 0)
            {
                // The temperature average is rounded to UUTDecimalDigits_T, while the signal
                // average above uses UUTDecimalDigits.
                this.UUTTemperatureAverage = CalculatorWithDigitsRound.RoundDouble(UUTTemperatureData.Average(t => t.Value), ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);
            }
        }

        /// <summary>
        /// Only the signal readings take the current UUT decimal digits; the temperature entries
        /// get theirs when Calculate creates them.
        /// </summary>
        public override void SetUUTDataDecimalDigits()
        {
            if (TestData == null) return;

            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (SetPointDataValue dp in UUTData)
                {
                    dp.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }
        }

        /// <summary>
        /// Returns false when the data is invalid or the reference data cannot be calculated, and
        /// true once Delta, Delta_t, the statistics and Passed are set.
        /// </summary>
        public override bool Calculate()
        {
            RefElectricityDataCompatible(this);
            // Even with invalid UUT data, the reference temperature side is still calculated
            // before returning false.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }

            // UUTInfo must be a TemperatureTransmitterInfo; otherwise uutInfo is null and the span
            // calculation below throws.
            TemperatureTransmitterInfo uutInfo = this.TestData.UUTInfo as TemperatureTransmitterInfo;
            Temperature temp = new Temperature(CalibrationPoint.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(CalibrationPoint.Unit));

            // These spans link the two domains. For example, an output of 4 to 20 and a range of 0
            // to 100 give spans of 16 and 100.
            double uutOutputRange = (uutInfo.OutputSignal.URV - uutInfo.OutputSignal.LRV);
            double uutMeasureRange = (uutInfo.MeasureRange.Upper.Value - uutInfo.MeasureRange.Lower.Value);

            // When no tolerance is found for the setpoint, ToleranceValue_t keeps whatever it held
            // before this call.
            TemperatureRange trange = uutInfo.GetTolerance(temp);
            if (trange != null)
                ToleranceValue_t.SetSingleToleranceValue(trange.Lower.Value, trange.Upper.Value, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);

            // For a transmitter sold with its sensor, the sensor tolerance at the setpoint is
            // added bound by bound. For example, a transmitter tolerance of ±0.2 and a sensor
            // tolerance of ±0.3 give ±0.5 after rounding to UUTDecimalDigits_T.
            if (uutInfo.IsTransmitterWithSensorInfo && uutInfo.TransmitterSensorLevel != null)
            {
                DomainModel.Temperatures.TemperatureTolerance tTol = uutInfo.TransmitterSensorLevel.GetTemperatureTolerance(temp);
                if (tTol != null && ToleranceValue_t != null)
                {
                    DomainModel.Temperatures.TemperatureToleranceExpressionParameter p = new DomainModel.Temperatures.TemperatureToleranceExpressionParameter();
                    p.SetPoint = temp;
                    p.Range = uutInfo.MeasureRange;
                    p.ToleranceUnit = temp.Unit;

                    TemperatureRange tRange = tTol.GetTemperatureToleranceRange(p);
                    double trU = Cal2.Util.DecimalDigitsRound.RoundDouble(tRange.Upper.Value + ToleranceValue_t.Upper, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);
                    double trL = Cal2.Util.DecimalDigitsRound.RoundDouble(tRange.Lower.Value + ToleranceValue_t.Lower, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);

                    ToleranceValue_t.SetSingleToleranceValue(trL, trU, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);
                }
            }

            // Scales the temperature tolerance by output span over measuring span. With the spans
            // above, ±0.5 becomes ±0.08. A zero measuring span gives infinite or NaN bounds.
            if (ToleranceValue_t != null)
                ToleranceValue.SetSingleToleranceValue(ToleranceValue_t.Lower * uutOutputRange / uutMeasureRange, ToleranceValue_t.Upper * uutOutputRange / uutMeasureRange,
                    ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits);

            // Converts each reading to a temperature in order, so UUTTemperatureData ends with the
            // same count as UUTData.
            if (UUTData != null)
            {
                if (UUTTemperatureData == null)
                    UUTTemperatureData = new ObservableCollection<SetPointDataValue>();
                else
                    UUTTemperatureData.Clear();

                UUTData.ForEach(t => UUTTemperatureData.Add(new SetPointDataValue() { DecimalDigits = ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T, Value = uutInfo.OutputSignalToTemperature(t.Value) }));
            }
            // Must run after the conversion above so that UUTTemperatureAverage reflects this
            // run's readings.
            CalculateAverage();

            // When this fails, the tolerances and averages are already updated but the deltas,
            // statistics and Passed keep their earlier values.
            if (!CalculateRefData())
                return false;

            // NominalUUTValue is the signal expected at the measured reference temperature, and
            // the local nominalUUTValue is the signal expected at the exact setpoint. Their
            // difference moves the reading onto the setpoint in UUTCorrectedValue.
            this.NominalUUTValue = Cal2.Util.DecimalDigitsRound.RoundDouble(uutInfo.TemperatureToOutputSignal(RefTemperatureAverage), TestData.UUTDecimalDigits);
            double nominalUUTValue = Cal2.Util.DecimalDigitsRound.RoundDouble(uutInfo.TemperatureToOutputSignal(temp.Value), TestData.UUTDecimalDigits);

            // A correction is looked up at the average reading in the DUT output-signal unit. It
            // is accepted only when it exists and is not NaN.
            if (uutInfo.IsElectricSignalData && EReference != null)
            {
                Cal2.MetrologyBase.CorrectionBase cb = this.EReference.GetECorrection(UUTAverage, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).DUTOutputSingalUnit);
                if (cb != null && cb.CorrectionValue != null && !double.IsNaN(cb.CorrectionValue.Value))
                {
                    this.EUUTValueCorrectionID = cb.CorrectionID;
                    this.EUUTCorrectionValue = cb.CorrectionValue.Value;
                }
            }

            // Uncorrected path. For example, with a setpoint signal of 12.000, a reference signal
            // of 12.016 and a UUT average of 12.030, Delta is 0.014 and UUTCorrectedValue is
            // 12.030 - 0.016 = 12.014.
            if (string.IsNullOrEmpty(EUUTValueCorrectionID) || double.IsNaN(EUUTCorrectionValue))
            {
                Delta = CalculatorWithDigitsRound.RoundDouble(UUTAverage - NominalUUTValue, TestData.UUTDecimalDigits);
                UUTCorrectedValue = CalculatorWithDigitsRound.RoundDouble(UUTAverage - (NominalUUTValue - nominalUUTValue), TestData.UUTDecimalDigits);

                // Here the temperature error comes straight from the converted-temperature average
                // against the reference average.
                Delta_t = CalculatorWithDigitsRound.RoundDouble(UUTTemperatureAverage - RefTemperatureAverage, ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);
            }
            else
            {
                // The correction is added to the average before comparing, so Delta and
                // UUTCorrectedValue both include it.
                Delta = CalculatorWithDigitsRound.RoundDouble(UUTAverage + EUUTCorrectionValue - NominalUUTValue, TestData.UUTDecimalDigits);
                UUTCorrectedValue = CalculatorWithDigitsRound.RoundDouble((UUTAverage + EUUTCorrectionValue) - (NominalUUTValue - nominalUUTValue), TestData.UUTDecimalDigits);

                // With a correction, the temperature error is the signal Delta rescaled into
                // temperature. For example, 0.016 × (100 / 16) = 0.1.
                Delta_t = CalculatorWithDigitsRound.RoundDouble(Delta * (uutMeasureRange / uutOutputRange), ((Calibration.TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits_T);
            }

            #region
            // Sample statistics over the raw signal readings. With a single reading the sum is 0
            // and the division 0 / 0 gives NaN.
            double sum = 0;
            foreach (SetPointDataValue dp in UUTData)
            {
                sum += Math.Pow(dp.Value - UUTAverage, 2);
            }
            StandardDeviation = Math.Sqrt(sum / (UUTData.Count - 1));
            StandardError = StandardDeviation / Math.Sqrt(UUTData.Count);
            #endregion

            // The pass flag uses the signal-domain Delta against the signal tolerance only.
            Passed = ToleranceValue.IsPassed(Delta);
            return true;
        }
    }

}
