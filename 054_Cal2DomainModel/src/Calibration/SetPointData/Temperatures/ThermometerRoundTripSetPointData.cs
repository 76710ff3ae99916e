/*
 * Provides round-trip results for two kinds of infrared thermometer on top of
 * ThermometerRoundTripSetPointDataBase. Each class names its per-direction set point class through
 * SetPointDataReflectionType. The body thermometer class also records laboratory error. After the
 * base one-way step succeeds, it copies the reading error, tolerance and pass flags from that
 * single direction. After the base round-trip step succeeds, it merges both directions: the
 * reading error largest in absolute size, the larger lab error, and a hysteresis error checked
 * against a tolerance built from the chosen reading-error tolerance. The ear thermometer class
 * adds nothing to the base behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.CommonResx;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class InfraredBodyThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
    {
        /// <summary>
        /// The casts in the calculations below assume the direction data are
        /// InfraredBodyThermometerSetPointData.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(InfraredBodyThermometerSetPointData);
            }
        }

        /// <summary>
        /// Null until a calculation sets it, and reset to null by ClearTestData.
        /// </summary>
        bool? _IsLabErrorPassed;
        public bool? IsLabErrorPassed
        {
            get { return _IsLabErrorPassed; }
            set
            {
                SetPropertyValue(ref _IsLabErrorPassed, value, "IsLabErrorPassed");
            }
        }

        double _MaxLabError = double.NaN;
        public double MaxLabError
        {
            get { return _MaxLabError; }
            set
            {
                // Rounds using the UUT temperature digits from TestData, so TestData must be
                // TemperatureTestData whenever this property is set, including the NaN set in
                // ClearTestData.
                MaxLabErrorStr = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _MaxLabError, value, "MaxLabError");
            }
        }

        string _MaxLabErrorStr;
        public string MaxLabErrorStr
        {
            get { return _MaxLabErrorStr; }
            set { SetPropertyValue(ref _MaxLabErrorStr, value, "MaxLabErrorStr"); }
        }

        public InfraredBodyThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }

        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            // The extra results are filled only when the base one-way calculation succeeds.
            if (!base.Calculate_OneWay(spData)) return false;

            InfraredBodyThermometerSetPointData data = spData as InfraredBodyThermometerSetPointData;
            MaxReadingError = data.Delta_t;
            MaxLabError = data.MaxLabError;
            ToleranceOfMaxReadingError = data.ToleranceValue;
            // A Passed value of null counts as a failure.
            IsReadingErrorPassed = (data.Passed.HasValue && data.Passed.Value);
            // Passes only if every UUT reading is a SetPointDataValueWithError whose Pass is true.
            IsLabErrorPassed = data.UUTData.All(t => (t as SetPointDataValueWithError).Pass);

            return true;
        }

        protected override bool Calculate_RoundTrip()
        {
            if (!base.Calculate_RoundTrip()) return false;

            InfraredBodyThermometerSetPointData ascData = AscSetPointData as InfraredBodyThermometerSetPointData;
            InfraredBodyThermometerSetPointData descData = DescSetPointData as InfraredBodyThermometerSetPointData;

            // Compares by absolute size but keeps the sign. For example, ascending −0.3 and
            // descending 0.2 give −0.3, together with the ascending tolerance. Equal sizes go to
            // the descending direction.
            if (Math.Abs(ascData.Delta_t) > Math.Abs(descData.Delta_t))
            {
                MaxReadingError = ascData.Delta_t;
                ToleranceOfMaxReadingError = ascData.ToleranceValue;
            }
            else
            {
                MaxReadingError = descData.Delta_t;
                ToleranceOfMaxReadingError = descData.ToleranceValue;
            }
            // Both directions must report Passed as true; null counts as false.
            IsReadingErrorPassed = ((ascData.Passed.HasValue ? ascData.Passed.Value : false) && (descData.Passed.HasValue ? descData.Passed.Value : false));
            
            // Math.Max returns NaN if either lab error is NaN.
            MaxLabError = Math.Max(ascData.MaxLabError, descData.MaxLabError);
            IsLabErrorPassed = ascData.UUTData.All(t => (t as SetPointDataValueWithError).Pass) && descData.UUTData.All(t => (t as SetPointDataValueWithError).Pass);

            // For example, UUT averages of 36.52 and 36.47 give a hysteresis error of 0.05.
            HysteresisError = Math.Abs(ascData.UUTAverage - descData.UUTAverage);
            
            // The hysteresis limit is a single value equal to the largest absolute bound of the
            // chosen reading-error tolerance, with the same decimal digits.
            ToleranceOfHysteresisError.SetSingleToleranceValue(ToleranceOfMaxReadingError.GetABSMaxValue(), ToleranceOfMaxReadingError.DecimalDigits);

            IsHysteresisErrorPassed = ToleranceOfHysteresisError.IsPassed(HysteresisError);

            return true;
        }

        public override void ClearTestData()
        {
            // The base results are cleared first, then the lab-error results added by this class.
            base.ClearTestData();            
            MaxLabError = double.NaN;
            IsLabErrorPassed = null;
        }
    }

    [Serializable]
    public class InfraredEarThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
    {
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(InfraredEarThermometerSetPointData);
            }
        }

        /// <summary>
        /// All calculation and clearing comes from the base class unchanged.
        /// </summary>
        public InfraredEarThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }
    }
}
