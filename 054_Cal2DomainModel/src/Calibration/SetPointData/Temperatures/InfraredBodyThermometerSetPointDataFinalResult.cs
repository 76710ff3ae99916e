/*
 * Combines the round-trip results of an infrared body thermometer point into a final result.
 * Calculate defers to the base class. The AfterCalculateIndicatorResult hook copies the largest
 * absolute MaxLabError of the round trips and passes the point only if every round trip has a true
 * IsLabErrorPassed. Each round-trip item is cast to InfraredBodyThermometerRoundTripSetPointData,
 * the type this class reports as its reflection type. ClearResult resets the error to NaN and both
 * pass flags to null.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 红外体温计校准结果
    /// </summary>
    [Serializable]
    public class InfraredBodyThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        private bool? _IsLabErrorPassed;
        public bool? IsLabErrorPassed
        {
            get { return _IsLabErrorPassed; }
            set
            {
                SetPropertyValue(ref _IsLabErrorPassed, value);
            }
        }

        private double _MaxLabError = Double.NaN;
        public double MaxLabError
        {
            get { return _MaxLabError; }
            set
            {
                MaxLabErrorStr = value.Round(((TemperatureTestData)TestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _MaxLabError, value);
            }
        }

        private string _MaxLabErrorStr;

        public string MaxLabErrorStr
        {
            get { return _MaxLabErrorStr; }
            set { SetPropertyValue(ref _MaxLabErrorStr, value); }
        }

        public override Type SetPointDataFinalResultReflectionType
        {
            get
            {
                // Names the round-trip type that AfterCalculateIndicatorResult casts every item
                // to.
                return (typeof(InfraredBodyThermometerRoundTripSetPointData));
            }
        }

        public InfraredBodyThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
        }

        public override bool Calculate()
        {
            return base.Calculate();
        }

        protected override void AfterCalculateIndicatorResult()
        {
            // The trips are ordered by absolute error, and OrderByDescending is stable, so ties
            // keep the earlier trip. NaN sorts below every number, so it only wins when all trips
            // are NaN. For errors -0.3 and 0.2 the first trip is picked, and its signed -0.3 is
            // copied.
            TemperatureDUTRoundTripSetPointDataBase SetPointDataFinalConvexSurvey = RoundTripSetPointData.OrderByDescending(t => Math.Abs((t as InfraredBodyThermometerRoundTripSetPointData).MaxLabError)).FirstOrDefault();

            // With no round trips MaxLabError keeps its previous value.
            if (SetPointDataFinalConvexSurvey != null)
            {
                MaxLabError = (SetPointDataFinalConvexSurvey as InfraredBodyThermometerRoundTripSetPointData).MaxLabError;
            }

            // An undetermined result counts as a failure. With no round trips, the result is
            // undetermined, so the point fails.
            IsLabErrorPassed = RoundTripSetPointData.Any() && RoundTripSetPointData.All(t => (t as InfraredBodyThermometerRoundTripSetPointData).IsLabErrorPassed.HasValue && (t as InfraredBodyThermometerRoundTripSetPointData).IsLabErrorPassed.Value);

            // Passed mirrors IsLabErrorPassed, so after this hook it is true or false, never null.
            Passed = IsLabErrorPassed;
        }

        protected override void ClearResult()
        {
            base.ClearResult();
            MaxLabError = Double.NaN;
            // The chained assignment sets both nullable flags to null.
            Passed = IsLabErrorPassed = null;
        }
    }
}
