/*
 * Extends the thermometer final result with figures for the digital thermometer's analog output:
 * an average, the largest reading error, the largest hysteresis error and the spread between
 * repeated readings. Each double setter also writes a display string rounded to UUTDecimalDigits_T
 * of the TemperatureTestData. A NaN value writes an empty string instead, or "/" for the maximum
 * reading error. Each overridden step runs its base step first and then stops when the UUT's
 * IsDigitalThermometerOutputEnable is false. Otherwise it reads the RoundTripSetPointData entries
 * as DigitalThermometerRoundTripSetPointData and keeps the worst entry's value and tolerance plus
 * a nullable pass flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class DigitalThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {

        /// <summary>
        /// Starts at 0 rather than NaN, so AverageString_AnalogOutput stays null until the setter
        /// first runs, for example through ClearResult.
        /// </summary>
        private double _Average_AnalogOutput;
        public double Average_AnalogOutput
        {
            get { return _Average_AnalogOutput; }
            // The string is written before the backing field. A non-NaN value needs TestData to be
            // a TemperatureTestData, because the as-cast otherwise gives null and reading
            // UUTDecimalDigits_T throws.
            set
            {
                if (Double.IsNaN(value))
                    AverageString_AnalogOutput = "";
                else AverageString_AnalogOutput = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);

                SetPropertyValue(ref _Average_AnalogOutput, value, "Average_AnalogOutput");
            }
        }

        private string _AverageString_AnalogOutput;
        public string AverageString_AnalogOutput
        {
            get { return _AverageString_AnalogOutput; }
            set { SetPropertyValue(ref _AverageString_AnalogOutput, value, "AverageString_AnalogOutput"); }
        }

        private Nullable<bool> _IsReadingErrorPassed_AnalogOutput;
        public Nullable<bool> IsReadingErrorPassed_AnalogOutput
        {
            get { return _IsReadingErrorPassed_AnalogOutput; }
            set { SetPropertyValue(ref _IsReadingErrorPassed_AnalogOutput, value, "IsReadingErrorPassed_AnalogOutput"); }
        }

        /// <summary>
        /// Starts as NaN so that no maximum has been taken yet; the matching string field still
        /// stays null until this setter runs.
        /// </summary>
        private double _MaxReadingError_AnalogOutput = double.NaN;
        public double MaxReadingError_AnalogOutput
        {
            get { return _MaxReadingError_AnalogOutput; }
            set
            {
                // NaN is shown as "/" here, while the average, hysteresis and difference strings
                // show an empty string for NaN.
                if (Double.IsNaN(value))
                {
                    MaxReadingErrorStr_AnalogOutput = "/";
                }
                else
                {
                    MaxReadingErrorStr_AnalogOutput = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                }

                SetPropertyValue(ref _MaxReadingError_AnalogOutput, value, "MaxReadingError_AnalogOutput");
            }
        }

        private string _MaxReadingErrorStr_AnalogOutput;
        public string MaxReadingErrorStr_AnalogOutput
        {
            get { return _MaxReadingErrorStr_AnalogOutput; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr_AnalogOutput, value, "MaxReadingErrorStr_AnalogOutput");
            }
        }

        private ToleranceValue _ToleranceOfMaxReadingError_AnalogOutput = new ToleranceValue();
        public ToleranceValue ToleranceOfMaxReadingError_AnalogOutput
        {
            get { return _ToleranceOfMaxReadingError_AnalogOutput; }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingError_AnalogOutput, value, "ToleranceOfMaxReadingError_AnalogOutput"); }
        }

        private string _ToleranceOfMaxReadingErrorStr_AnalogOutput;
        public string ToleranceOfMaxReadingErrorStr_AnalogOutput
        {
            get { return _ToleranceOfMaxReadingErrorStr_AnalogOutput; }
            set
            {
                SetPropertyValue(ref _ToleranceOfMaxReadingErrorStr_AnalogOutput, value, "ToleranceOfMaxReadingErrorStr_AnalogOutput");
            }
        }

        /// <summary>
        /// The unit comes from the UUT's output signal and falls back to an empty string when there
        /// is no UUT info or no output signal.
        /// </summary>
        public virtual string MaxReadingErrorUnitStr_AnalogOutput
        {
            get
            {
                if (this.TestData.UUTInfo != null && (this.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal != null)
                    return (this.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit;
                else return "";
            }
        }

        private Nullable<bool> _IsHysteresisErrorPassed_AnalogOutput;
        public Nullable<bool> IsHysteresisErrorPassed_AnalogOutput
        {
            get { return _IsHysteresisErrorPassed_AnalogOutput; }
            set { SetPropertyValue(ref _IsHysteresisErrorPassed_AnalogOutput, value, "IsHysteresisErrorPassed_AnalogOutput"); }
        }

        /// <summary>
        /// Starts as NaN and stays NaN when hysteresis is not evaluated, as in a one-way run or
        /// when down-trip points are excluded.
        /// </summary>
        private double _HysteresisError_AnalogOutput = double.NaN;
        public double HysteresisError_AnalogOutput
        {
            get { return _HysteresisError_AnalogOutput; }
            set
            {
                if (Double.IsNaN(value))
                {
                    HysteresisErrorStr_AnalogOutput = "";
                }
                else
                {
                    HysteresisErrorStr_AnalogOutput = DecimalDigitsRound.Round(value, (this.TestData as TemperatureTestData).UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _HysteresisError_AnalogOutput, value, "HysteresisError_AnalogOutput");
            }
        }

        private string _HysteresisErrorStr_AnalogOutput;
        public string HysteresisErrorStr_AnalogOutput
        {
            get { return _HysteresisErrorStr_AnalogOutput; }
            set { SetPropertyValue(ref _HysteresisErrorStr_AnalogOutput, value, "HysteresisErrorStr_AnalogOutput"); }
        }

        private ToleranceValue _ToleranceOfHysteresisError_AnalogOutput = new ToleranceValue();
        public ToleranceValue ToleranceOfHysteresisError_AnalogOutput
        {
            get { return _ToleranceOfHysteresisError_AnalogOutput; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError_AnalogOutput, value, "ToleranceOfHysteresisError_AnalogOutput"); }
        }


        private Nullable<bool> _IsDifferencePassed_AnalogOutput;
        public Nullable<bool> IsDifferencePassed_AnalogOutput
        {
            get { return _IsDifferencePassed_AnalogOutput; }
            set { SetPropertyValue(ref _IsDifferencePassed_AnalogOutput, value, "IsDifferencePassed_AnalogOutput"); }
        }


        /// <summary>
        /// Starts at 0 and is written only by CalculateOutputDataDifference or reset to NaN by
        /// ClearResult.
        /// </summary>
        private double _Difference_AnalogOutput;
        public double Difference_AnalogOutput
        {
            get
            {
                return _Difference_AnalogOutput;
            }
            set
            {
                if (Double.IsNaN(value))
                    DifferenceString_AnalogOutput = "";
                else DifferenceString_AnalogOutput = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);

                SetPropertyValue(ref _Difference_AnalogOutput, value, "Difference_AnalogOutput");
            }
        }

        private string _DifferenceString_AnalogOutput;
        public string DifferenceString_AnalogOutput
        {
            get { return _DifferenceString_AnalogOutput; }
            set { SetPropertyValue(ref _DifferenceString_AnalogOutput, value, "DifferenceString_AnalogOutput"); }
        }

        private ToleranceValue _ToleranceOfDifference_AnalogOutput = new ToleranceValue();
        public ToleranceValue ToleranceOfDifference_AnalogOutput
        {
            get { return _ToleranceOfDifference_AnalogOutput; }
            set { SetPropertyValue(ref _ToleranceOfDifference_AnalogOutput, value, "ToleranceOfDifference_AnalogOutput"); }
        }


        /// <summary>
        /// Returns the same round-trip type that the calculation methods cast each
        /// RoundTripSetPointData entry to.
        /// </summary>
        override public System.Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(DigitalThermometerRoundTripSetPointData); }
        }

        public DigitalThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {

        }

        protected override void ClearResult()
        {
            base.ClearResult();
            // When analog output is disabled, the analog fields keep whatever they held before;
            // only the base result is cleared.
            if ((this.TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable == false)
                return;

            // The chained assignment runs every setter with NaN, so the strings become empty,
            // except MaxReadingErrorStr_AnalogOutput, which becomes "/".
            MaxReadingError_AnalogOutput =
            HysteresisError_AnalogOutput =
            Average_AnalogOutput =
            Difference_AnalogOutput = double.NaN;
            // The tolerance objects are cleared in place rather than replaced, so any reference to
            // them sees the cleared values.
            ToleranceOfMaxReadingError_AnalogOutput.ClearValue();
            ToleranceOfHysteresisError_AnalogOutput.ClearValue();
            ToleranceOfDifference_AnalogOutput.ClearValue();
            // null means "not evaluated", as distinct from a failed (false) result.
            IsReadingErrorPassed_AnalogOutput =
            IsHysteresisErrorPassed_AnalogOutput =
            IsDifferencePassed_AnalogOutput = null;
        }

        protected override void CalculateAverage()
        {
            base.CalculateAverage();
            if ((this.TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable == false)
                return;

            // Without round-trip data, the average keeps its cleared value.
            if (RoundTripSetPointData == null)
                return;

            // Averages the AnalogOutputAverage of each DigitalThermometerSetPointData. For
            // example, 4.00 and 4.20 give 4.10. One NaN entry makes the result NaN, and an empty
            // list leaves the previous value.
            List<double> averages = this.Select<DigitalThermometerSetPointData, double>(spData => spData.AnalogOutputAverage);
            if (averages.Count > 0)
                Average_AnalogOutput = averages.Average();

        }

        protected override void CalculateReadingError()
        {
            base.CalculateReadingError();
            if ((this.TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable == false)
                return;

            // Picks the entry with the largest absolute error but keeps its sign: entries of -0.3
            // and 0.2 yield -0.3. Ties go to the first entry, because OrderByDescending is stable.
            // NaN errors sort last. RoundTripSetPointData is read here without a null check, so it
            // must be set.
            DigitalThermometerRoundTripSetPointData MaxReadingErrorSetPointData = (RoundTripSetPointData.OrderByDescending(t =>
                Math.Abs((t as DigitalThermometerRoundTripSetPointData).MaxReadingError_AnalogOutput)).FirstOrDefault() as DigitalThermometerRoundTripSetPointData);
            // An empty list gives null, so the previous maximum and tolerance remain.
            if (MaxReadingErrorSetPointData != null)
            {
                MaxReadingError_AnalogOutput = MaxReadingErrorSetPointData.MaxReadingError_AnalogOutput;
                ToleranceOfMaxReadingError_AnalogOutput = MaxReadingErrorSetPointData.ToleranceOfMaxReadingError_AnalogOutput;
            }
            // Passes only when every entry has a value of true; an entry with a null flag counts
            // as a failure. With no entries, All returns true.
            IsReadingErrorPassed_AnalogOutput = RoundTripSetPointData.All(t =>
                (t as DigitalThermometerRoundTripSetPointData).IsReadingErrorPassed_AnalogOutput.HasValue
                && (t as DigitalThermometerRoundTripSetPointData).IsReadingErrorPassed_AnalogOutput.Value);
        }
        
        protected override void CalculateHysteresisError()
        {
            base.CalculateHysteresisError();
            if ((this.TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable == false)
                return;

            TemperatureTestData testdata = this.TestData as TemperatureTestData;
            // Hysteresis needs data from both directions, so it is skipped for a one-way test or
            // when this result excludes down-trip points. In that case the fields keep their
            // cleared values.
            if (testdata != null && testdata.IsRoundTrip == true
                && this.IsExcludeDownTripPoint == false)
            {
                // Selected the same way as the reading error: by largest absolute value, with the
                // sign kept and the first entry winning a tie.
                DigitalThermometerRoundTripSetPointData HysteresisMaxErrorSetPointData = (RoundTripSetPointData.OrderByDescending(t =>
                Math.Abs((t as DigitalThermometerRoundTripSetPointData).HysteresisError_AnalogOutput)).FirstOrDefault() as DigitalThermometerRoundTripSetPointData);

                if (HysteresisMaxErrorSetPointData != null)
                {
                    HysteresisError_AnalogOutput = HysteresisMaxErrorSetPointData.HysteresisError_AnalogOutput;
                    ToleranceOfHysteresisError_AnalogOutput = HysteresisMaxErrorSetPointData.ToleranceOfHysteresisError_AnalogOutput;
                }
                // An entry that excludes its own down-trip point counts as passing; any other
                // entry needs a value of true.
                IsHysteresisErrorPassed_AnalogOutput = RoundTripSetPointData.All(t =>
                    t.IsExcludeDownTripPoint
                    || ((t as DigitalThermometerRoundTripSetPointData).IsHysteresisErrorPassed_AnalogOutput.HasValue
                    && (t as DigitalThermometerRoundTripSetPointData).IsHysteresisErrorPassed_AnalogOutput.Value));

            }
        }


        protected override void CalculateDataDifference()
        {
            base.CalculateDataDifference();
            if ((this.TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable == false)
                return;

            // The spread is measured on each set point's AnalogOutputAverage.
            CalculateOutputDataDifference<DigitalThermometerSetPointData>(
                spData => { return spData.AnalogOutputAverage; });
        }

        protected void CalculateOutputDataDifference<SetPointDataType>(Func<SetPointDataType, double> func)
            where SetPointDataType : SetPointDataBase
        {
            // A spread needs at least two round-trip entries. With fewer, the difference, its
            // tolerance and the pass flag keep their previous values.
            if (RoundTripSetPointData == null || RoundTripSetPointData.Count < 2)
                return;

            // A direction with fewer than two values, or a NaN from Max or Min, leaves that
            // direction's spread at 0.
            Double ascDiff = 0;
            Double desDiff = 0;
            // The ascending and descending readings are measured separately, so the gap between
            // the two directions, which is hysteresis, does not enter the spread.
            List<double> ascList = SelectASCData<SetPointDataType, double>(func);
            if (ascList.Count > 1)
            {
                Double max = ascList.Max();
                Double min = ascList.Min();
                if (!Double.IsNaN(max)
                    && !Double.IsNaN(min))
                {
                    ascDiff = Math.Abs(max - min);
                }
            }
            List<double> desList = SelectDESCData<SetPointDataType, double>(func);
            if (desList.Count > 1)
            {
                Double max = desList.Max();
                Double min = desList.Min();
                if (!Double.IsNaN(max)
                    && !Double.IsNaN(min))
                {
                    desDiff = Math.Abs(max - min);
                }
            }
            // The worse direction decides. For example, ascending values of 4.00, 4.02 and 4.05
            // give 0.05, and descending values of 4.03 and 4.01 give 0.02, so the result is 0.05.
            Difference_AnalogOutput = Math.Max(ascDiff, desDiff);
            // The allowed spread is half of the UUT output tolerance, with the UUT decimal digits
            // passed along. For example, an output tolerance of 0.1 gives a limit of 0.05.
            ToleranceOfDifference_AnalogOutput.SetSingleToleranceValue(0.5 * (this.TestData.UUTInfo as DigitalThermometerInfo).GetOutputTolerance(), (this.TestData as TemperatureTestData).UUTDecimalDigits_T);
            // Uses the setter's stored value, so the pass flag is judged on the same number that
            // Difference_AnalogOutput now holds.
            IsDifferencePassed_AnalogOutput = ToleranceOfDifference_AnalogOutput.IsPassed(Difference_AnalogOutput);
        }
    }
}
