/*
 * Computes the final result of a thermocouple temperature calibration point from its round-trip
 * set-point records. The e values of those records feed the average, round-trip difference and
 * repeatability. Nominal UUT values turn the average into a reading error. The temperature and
 * electrical tolerances in the calibration item profile set the pass limits.
 * GetToleranceOfDifference reads ToleranceOfMaxReadingError, so the difference check depends on
 * what the reading-error step left there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Accuracy;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// T電偶溫度校正點試驗數據之最終校正結果。
    /// </summary>
    [Serializable]
    public abstract class TCSetPointDataFinalResultBase : TemperatureDUTSetPointDataFinalResultBase
    { 
        /// <summary>
        /// 最大誤差單位。
        /// </summary>
        public override string MaxDifferenceUnitStr
        {
            get
            {
                // The unit is the DUT output signal unit of the test data, not a temperature unit.
                return (TestData as TemperatureTestData).DUTOutputSingalUnitString;
            }
        }

        /// <summary>
        /// 最大不確定度試驗單位。
        /// </summary>
        public override string MaxUncertaintyTestUnitStr
        {
            get
            {
                TemperatureIndicatorCalibrationItem calItemProfile = CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
                // An absent profile, or a missing or empty electrical tolerance, gives an empty
                // unit string instead of failing.
                if (calItemProfile != null && calItemProfile.ElectricalTolerance != null && !calItemProfile.ElectricalTolerance.IsEmpty())
                    return calItemProfile.ElectricalTolerance.Unit.Display;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 建構式。
        /// </summary>
        public TCSetPointDataFinalResultBase(GeneralTemperatureTaskCalPointInfo cpInfo, TestDataBase testData)
            : base(cpInfo, testData)
        {
        }

        /// <summary>
        /// 計算平均值。
        /// </summary>
        protected override void CalculateAverage()
        {
            // Without round-trip data there is nothing to average, so Average keeps its current
            // value.
            if (RoundTripSetPointData == null)
                return;

            List<double> values = Select<TCSetPointDataBase, double>(spData => spData.e);
            // An empty list also leaves Average unchanged, since Average() would throw on no
            // elements.
            if (values.Count > 0)
                Average = values.Average();
        }

        /// <summary>
        /// 計算最大校正點誤差。
        /// </summary>
        protected override void CalculateReadingError()
        {
            // The default UUT configuration uses the inherited reading-error calculation; only
            // other configurations use the nominal-value formula below.
            if ((TestData as TemperatureTestData).IsDefaultUUTConfiguration)
            {
                base.CalculateReadingError();
                return;
            }

            // Tolerance, nominal E and nominal DC are taken from the first set-point record that
            // the Select helper returns.
            ToleranceValue tolerance = Select<TCSetPointDataBase, ToleranceValue>(spData => spData.ToleranceValue).FirstOrDefault();
            double uutE = Select<TCSetPointDataBase, double>(spData => spData.NominalUUTEValue).FirstOrDefault();
            double uutDC = Select<TCSetPointDataBase, double>(spData => spData.NominalUUTDC).FirstOrDefault();
            // A missing or empty tolerance, or a NaN nominal value, skips the step and leaves the
            // earlier reading-error fields as they were.
            if (tolerance != null && !tolerance.IsEmpty() && !double.IsNaN(uutE) && !double.IsNaN(uutDC))
            {
                // Example: Average 4.10, uutE 4.00, uutDC 0.04 gives (0.10 / 0.04) = 2.5, rounded
                // to seven decimals.
                MaxReadingError = Math.Round((Average - uutE) / uutDC, 7);
                ToleranceOfMaxReadingError = tolerance;
                IsReadingErrorPassed = ToleranceOfMaxReadingError.IsPassed(MaxReadingError);
            }
        }

        /// <summary>
        /// 計算U往返差值。
        /// </summary>
        protected override void CalculateDataDifference()
        {
            CalculateDataDifference<TCSetPointDataBase>(spData => spData.e);
        }

        /// <summary>
        /// 取得差值容差。
        /// </summary>
        protected override double GetToleranceOfDifference()
        {
            // Half the largest absolute tolerance is allowed; an empty tolerance makes max NaN,
            // and the NaN carries through to the result.
            double max = ToleranceOfMaxReadingError.IsEmpty() ? double.NaN : ToleranceOfMaxReadingError.GetABSMaxValue() * 0.5;
            double unitDC = RoundTripSetPointData.FirstOrDefault().Select<TCSetPointDataBase, double>(spData => spData.NominalUUTDC).FirstOrDefault();

            // Example: tolerance ±1.0 gives max 0.5; with unitDC 0.04 the allowed difference is
            // 0.02 in e units.
            return Math.Abs(max * unitDC);
        }

        /// <summary>
        /// 計算再生能力試驗。
        /// </summary>
        public override bool CalculateRepeatability()
        {
            // At least two round trips are needed for a standard deviation, so fewer returns false
            // and nothing is set.
            if (RoundTripSetPointData == null || RoundTripSetPointData.Count < 2)
                return false;

            TemperatureIndicatorCalibrationItem calItemProfile = CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (calItemProfile == null || calItemProfile.TemperatureTolerance == null || calItemProfile.TemperatureTolerance.IsEmpty())
                return false;

            // The repeatability limit is the profile's temperature tolerance, rounded to the UUT's
            // decimal digits.
            ToleranceOfRepeatability.SetSingleToleranceValue(calItemProfile.TemperatureTolerance.Value, TestData.UUTDecimalDigits);
            double unitDC = Select<TCSetPointDataBase, double>(spData => spData.NominalUUTDC).FirstOrDefault();
            // The worse of the ascending and descending series sets the result.
            double stdDiff = Math.Max(
                CalculateStandardDeviation(SelectASCData<TCSetPointDataBase, double>(spData => spData.e)),
                CalculateStandardDeviation(SelectDESCData<TCSetPointDataBase, double>(spData => spData.e)));
            // Dividing by the nominal DC puts the spread in the calibration point's temperature
            // unit.
            double diffPercent = stdDiff / unitDC ;
            // The value is treated as a temperature span and converted to the tolerance unit
            // before the pass check.
            Repeatability = new Temperature(
                diffPercent,
                TemperatureUnit.Parse(CalibrationPoint.Unit)).ToUnit_Span(calItemProfile.TemperatureTolerance.Unit).Value;
            IsRepeatabilityPassed = ToleranceOfRepeatability.IsPassed(Repeatability);

            // True means a number was produced; the pass or fail verdict is in
            // IsRepeatabilityPassed.
            return !double.IsNaN(diffPercent);
        }

        /// <summary>
        /// 計算最大不確定度試驗。
        /// </summary>
        public override bool CalculateUncertaintyTest()
        {
            TemperatureIndicatorCalibrationItem calItemProfile = CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (calItemProfile == null || calItemProfile.ElectricalTolerance == null || calItemProfile.ElectricalTolerance.IsEmpty())
                return false;            

            // The electrical tolerance, rounded to the UUT's decimal digits, is the limit for this
            // test.
            ToleranceOfUncertaintyTest.SetSingleToleranceValue(calItemProfile.ElectricalTolerance.Value, TestData.UUTDecimalDigits);
            TemperatureDUTCalibrationProfile uutProfile = TestData.UUTInfo.DUTProfile as TemperatureDUTCalibrationProfile;
            if (uutProfile == null || uutProfile.CertData == null || uutProfile.CertData.Points == null)
                return false;

                // The certificate point is the first whose set point, read in the certificate's
                // set-point unit, equals this point's TemperatureSetPoint.
                TemperatureCertificateSetPointData certPoint = uutProfile.CertData.Points.FirstOrDefault(t
                    => TemperatureSetPoint == new Temperature(
                        t.SetPoint,
                        uutProfile.CertData.SetPointUnit));
            // A matching point with no value fails the test the same way as no match at all.
            if (certPoint == null || !certPoint.Value.HasValue)
                return false;

            CertificateValue = certPoint.Value.Value;
            // The distance of the average from the certificate value, in the DUT output unit, is
            // converted as a span into the electrical tolerance unit.
            UncertaintyTestError = PhysicalQuantity.CreateRightInstance(
                Math.Abs(Average - CertificateValue),
                (TestData as TemperatureTestData).DUTOutputSingalUnit).ToOtherUnit_Span(calItemProfile.ElectricalTolerance.Unit).Value;
            IsUncertaintyTestPassed = ToleranceOfUncertaintyTest.IsPassed(UncertaintyTestError);

            // Returns true when a number was produced; the verdict itself is in
            // IsUncertaintyTestPassed.
            return !double.IsNaN(UncertaintyTestError);
        }
    }
}
