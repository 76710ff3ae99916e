/*
 * Summarizes a digital thermometer set point measured upward and downward, adding analog-output
 * results to what ThermometerRoundTripSetPointDataBase computes. Calculate_OneWay copies one
 * direction's analog-output error, tolerances and pass flag from a DigitalThermometerSetPointData.
 * Calculate_RoundTrip compares the ascending and descending records, keeps the larger error,
 * requires both directions to pass, and derives hysteresis from the two output averages. Each
 * error is held three ways: the raw double, a string rounded by its setter, and a ToleranceValue;
 * the _t members are the same quantities converted into temperature. Both overrides run the base
 * calculation first and skip the analog part when the UUT has output calibration disabled.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Temperatures;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class DigitalThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
    {
        /// <summary>
        /// Names DigitalThermometerSetPointData as the per-direction data type, which matches the
        /// casts applied to spData, AscSetPointData and DescSetPointData below.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(DigitalThermometerSetPointData);
            }
        }
        #region 回程误差
        /// <summary>
        /// Null until a calculation sets it; both calculations fold a missing per-direction result
        /// into false rather than leaving it null.
        /// </summary>
        private bool? _IsReadingErrorPassed_AnalogOutput;
        public bool? IsReadingErrorPassed_AnalogOutput
        {
            get
            {
                return _IsReadingErrorPassed_AnalogOutput;
            }
            set
            {
                SetPropertyValue(ref _IsReadingErrorPassed_AnalogOutput, value, "IsReadingErrorPassed_AnalogOutput");
            }
        }

        #region 双程的最大误差
        /// <summary>
        /// NaN marks a value not yet calculated; the string twin stays null until the setter first
        /// runs.
        /// </summary>
        private double _MaxReadingError_AnalogOutput = Double.NaN;
        public double MaxReadingError_AnalogOutput
        {
            get
            {
                return _MaxReadingError_AnalogOutput;
            }
            set
            {
                // The display string is refreshed before the value is stored, rounded to the UUT's
                // decimal digits, so every write keeps both in step; this dereferences TestData,
                // so TestData must be set before any assignment.
                MaxReadingErrorStr_AnalogOutput = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _MaxReadingError_AnalogOutput, value, "MaxReadingError_AnalogOutput");
            }
        }

        private string _MaxReadingErrorStr_AnalogOutput;
        public string MaxReadingErrorStr_AnalogOutput
        {
            get
            {
                return _MaxReadingErrorStr_AnalogOutput;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr_AnalogOutput, value, "MaxReadingErrorStr_AnalogOutput");
            }
        }

        /// <summary>
        /// Created lazily by the getter, so Calculate_RoundTrip can call methods on it without a
        /// null check even before one is assigned.
        /// </summary>
        ToleranceValue _ToleranceOfMaxReadingError_AnalogOutput;
        public ToleranceValue ToleranceOfMaxReadingError_AnalogOutput
        {
            get
            {
                if (_ToleranceOfMaxReadingError_AnalogOutput == null)
                    _ToleranceOfMaxReadingError_AnalogOutput = new ToleranceValue();

                return _ToleranceOfMaxReadingError_AnalogOutput;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfMaxReadingError_AnalogOutput, value, "ToleranceOfMaxReadingError_AnalogOutput");
            }
        }

        /// <summary>
        /// The same error expressed in temperature; its string is rounded to UUTDecimalDigits_T
        /// from the TemperatureTestData instead of UUTDecimalDigits.
        /// </summary>
        private double _MaxReadingError_AnalogOutput_t = Double.NaN;
        public double MaxReadingError_AnalogOutput_t
        {
            get
            {
                return _MaxReadingError_AnalogOutput_t;
            }
            set
            {
                MaxReadingErrorStr_AnalogOutput_t = DecimalDigitsRound.Round(
                    value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _MaxReadingError_AnalogOutput_t, value, "MaxReadingError_AnalogOutput_t");
            }
        }

        private string _MaxReadingErrorStr_AnalogOutput_t;
        public string MaxReadingErrorStr_AnalogOutput_t
        {
            get
            {
                return _MaxReadingErrorStr_AnalogOutput_t;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr_AnalogOutput_t, value, "MaxReadingErrorStr_AnalogOutput_t");
            }
        }

        private ToleranceValue _ToleranceOfMaxReadingError_AnalogOutput_t;
        public ToleranceValue ToleranceOfMaxReadingError_AnalogOutput_t
        {
            get
            {
                if (_ToleranceOfMaxReadingError_AnalogOutput_t == null)
                    _ToleranceOfMaxReadingError_AnalogOutput_t = new ToleranceValue();
                return _ToleranceOfMaxReadingError_AnalogOutput_t;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfMaxReadingError_AnalogOutput_t, value, "ToleranceOfMaxReadingError_AnalogOutput_t");
            }
        }

        #endregion
        #endregion

        #region 回差
        #region UUT
        /// <summary>
        /// Set only by Calculate_RoundTrip, and judged in output units only.
        /// </summary>
        private bool? _IsHysteresisErrorPassed_AnalogOutput;
        public bool? IsHysteresisErrorPassed_AnalogOutput
        {
            get
            {
                return _IsHysteresisErrorPassed_AnalogOutput;
            }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPassed_AnalogOutput, value, "IsHysteresisErrorPassed_AnalogOutput");
            }
        }

        /// <summary>
        /// Absolute difference of the ascending and descending analog-output averages, so once
        /// calculated it is never negative.
        /// </summary>
        private double _HysteresisError_AnalogOutput = Double.NaN;
        public double HysteresisError_AnalogOutput
        {
            get
            {
                return _HysteresisError_AnalogOutput;
            }
            set
            {
                HysteresisErrorStr_AnalogOutput = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _HysteresisError_AnalogOutput, value, "HysteresisError_AnalogOutput");
            }
        }

        private string _HysteresisErrorStr_AnalogOutput;
        public string HysteresisErrorStr_AnalogOutput
        {
            get
            {
                return _HysteresisErrorStr_AnalogOutput;
            }
            set
            {
                SetPropertyValue(ref _HysteresisErrorStr_AnalogOutput, value, "HysteresisErrorStr_AnalogOutput");
            }
        }

        ToleranceValue _ToleranceOfHysteresisError_AnalogOutput;
        public ToleranceValue ToleranceOfHysteresisError_AnalogOutput
        {
            get
            {
                if (_ToleranceOfHysteresisError_AnalogOutput == null)
                    _ToleranceOfHysteresisError_AnalogOutput = new ToleranceValue();

                return _ToleranceOfHysteresisError_AnalogOutput;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisError_AnalogOutput, value, "ToleranceOfHysteresisError_AnalogOutput");
            }
        }

        /// <summary>
        /// Hysteresis scaled into temperature by the input/output span ratio; no pass flag is
        /// derived from this value.
        /// </summary>
        private double _HysteresisError_AnalogOutput_t = Double.NaN;
        public double HysteresisError_AnalogOutput_t
        {
            get
            {
                return _HysteresisError_AnalogOutput_t;
            }
            set
            {
                HysteresisErrorStr_AnalogOutput_t = DecimalDigitsRound.Round(
                    value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _HysteresisError_AnalogOutput_t, value, "HysteresisError_AnalogOutput_t");
            }
        }

        private string _HysteresisErrorStr_AnalogOutput_t;
        public string HysteresisErrorStr_AnalogOutput_t
        {
            get
            {
                return _HysteresisErrorStr_AnalogOutput_t;
            }
            set
            {
                SetPropertyValue(ref _HysteresisErrorStr_AnalogOutput_t, value, "HysteresisErrorStr_AnalogOutput_t");
            }
        }

        private ToleranceValue _ToleranceOfHysteresisError_AnalogOutput_t;
        public ToleranceValue ToleranceOfHysteresisError_AnalogOutput_t
        {
            get
            {
                if (_ToleranceOfHysteresisError_AnalogOutput_t == null)
                    _ToleranceOfHysteresisError_AnalogOutput_t = new ToleranceValue();
                return _ToleranceOfHysteresisError_AnalogOutput_t;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisError_AnalogOutput_t, value, "ToleranceOfHysteresisError_AnalogOutput_t");
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Adds nothing to the base constructor; the analog fields start as NaN or null, and the
        /// tolerances are built on first read.
        /// </summary>
        public DigitalThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        { }

        /// <summary>
        /// Handles a single-direction result: after the base succeeds, copies the analog-output
        /// figures straight from spData with no comparison.
        /// </summary>
        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            if (!base.Calculate_OneWay(spData))
                return false;

            // The cast assumes a DigitalThermometerInfo; with output calibration disabled the
            // analog fields keep whatever values they had.
            if (!(TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable)
                return true;

            MaxReadingError_AnalogOutput = (spData as DigitalThermometerSetPointData).AnalogOutputError;
            ToleranceOfMaxReadingError_AnalogOutput = (spData as DigitalThermometerSetPointData).AnalogOutputToleranceValue;
            // A null isAnalogOutputPassed counts as failed, so this flag is never null after the
            // copy.
            IsReadingErrorPassed_AnalogOutput = (spData as DigitalThermometerSetPointData).isAnalogOutputPassed.HasValue &&
                (spData as DigitalThermometerSetPointData).isAnalogOutputPassed.Value;

            // The temperature-unit error and tolerance are copied too; there is no separate pass
            // flag for the _t pair.
            MaxReadingError_AnalogOutput_t = (spData as DigitalThermometerSetPointData).AnalogOutputError_t;
            ToleranceOfMaxReadingError_AnalogOutput_t = (spData as DigitalThermometerSetPointData).AnalogOutputToleranceValue_t;

            return true;
        }

        /// <summary>
        /// Merges both directions; returns false if the base fails or the UUT info is not a
        /// DigitalThermometerInfo, and true early when output calibration is disabled.
        /// </summary>
        protected override bool Calculate_RoundTrip()
        {
            if (!base.Calculate_RoundTrip())
                return false;

            var uutInfo = TestData.UUTInfo as DigitalThermometerInfo;
            if (uutInfo == null)
                return false;


            if (!uutInfo.IsDigitalThermometerOutputEnable)
                return true;

            // Spans used to convert output-unit hysteresis into temperature, e.g. a 0..100 measure
            // range and a 4..20 output signal give 100 and 16.
            var inputRange = uutInfo.MeasureRange.Upper.Value - uutInfo.MeasureRange.Lower.Value;
            var outputRange = uutInfo.OutputSignal.URV - uutInfo.OutputSignal.LRV;

            var ascDItSpData = AscSetPointData as DigitalThermometerSetPointData;
            var descDItSpData = DescSetPointData as DigitalThermometerSetPointData;

            // Keeps whichever direction has the larger absolute error, sign included: ascending
            // -0.2 against descending 0.15 keeps -0.2; on a tie the descending record wins. Its
            // tolerances travel with the chosen error so value and limit stay paired.
            if (Math.Abs(ascDItSpData.AnalogOutputError) > Math.Abs(descDItSpData.AnalogOutputError))
            {
                MaxReadingError_AnalogOutput = ascDItSpData.AnalogOutputError;
                ToleranceOfMaxReadingError_AnalogOutput = ascDItSpData.AnalogOutputToleranceValue;
                MaxReadingError_AnalogOutput_t = ascDItSpData.AnalogOutputError_t;
                ToleranceOfMaxReadingError_AnalogOutput_t = ascDItSpData.AnalogOutputToleranceValue_t;
            }
            else
            {
                MaxReadingError_AnalogOutput = descDItSpData.AnalogOutputError;
                ToleranceOfMaxReadingError_AnalogOutput = descDItSpData.AnalogOutputToleranceValue;
                MaxReadingError_AnalogOutput_t = descDItSpData.AnalogOutputError_t;
                ToleranceOfMaxReadingError_AnalogOutput_t = descDItSpData.AnalogOutputToleranceValue_t;
            }

            // Passes only when both directions report true; null in either direction counts as
            // failure.
            IsReadingErrorPassed_AnalogOutput =
                (AscSetPointData as DigitalThermometerSetPointData).isAnalogOutputPassed.HasValue &&
                (AscSetPointData as DigitalThermometerSetPointData).isAnalogOutputPassed.Value &&
                (DescSetPointData as DigitalThermometerSetPointData).isAnalogOutputPassed.HasValue &&
                (DescSetPointData as DigitalThermometerSetPointData).isAnalogOutputPassed.Value;


            // E.g. an ascending average of 8.1 and a descending average of 8.0 give 0.1.
            HysteresisError_AnalogOutput = Math.Abs(ascDItSpData.AnalogOutputAverage - descDItSpData.AnalogOutputAverage);
            // Must follow the max-error assignment above: the hysteresis limit is a single value
            // built from the largest absolute limit of the chosen reading-error tolerance, at that
            // tolerance's decimal digits.
            ToleranceOfHysteresisError_AnalogOutput.SetSingleToleranceValue(ToleranceOfMaxReadingError_AnalogOutput.GetABSMaxValue(),
                ToleranceOfMaxReadingError_AnalogOutput.DecimalDigits);

            // With the spans above, 0.1 * 100 / 16 = 0.625 in temperature.
            HysteresisError_AnalogOutput_t = HysteresisError_AnalogOutput * inputRange / outputRange;
            ToleranceOfHysteresisError_AnalogOutput_t.SetSingleToleranceValue(ToleranceOfMaxReadingError_AnalogOutput_t.GetABSMaxValue(),
                ToleranceOfMaxReadingError_AnalogOutput_t.DecimalDigits);

            // The verdict uses the output-unit hysteresis and tolerance only.
            IsHysteresisErrorPassed_AnalogOutput = ToleranceOfHysteresisError_AnalogOutput.IsPassed(HysteresisError_AnalogOutput);

            return true;
        }
    }
}
