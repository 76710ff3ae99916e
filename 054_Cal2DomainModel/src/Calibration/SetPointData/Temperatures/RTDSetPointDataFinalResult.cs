/*
 * Shared final-result logic for RTD set points. It pools the RTDSetPointData of every round trip
 * to average e, the real temperature and the UUT indexing value. It also measures the spread of e
 * and its distance from a certificate value. These results in e are divided by the first
 * NominalUUTDC to become temperatures in the calibration point's unit, then converted to the unit
 * of the profile's TemperatureTolerance before they are judged. CalculateUncertaintyTest reads
 * Average, so CalculateAverage has to have filled it first.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Newtonsoft.Json;
using System;
using System.Linq;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public abstract class RTDSetPointDataFinalResult : TemperatureDUTSetPointDataFinalResultBase
    {

        /// <summary>
        /// Differences in e are expressed in the DUT output signal unit of the test data, so
        /// TestData must be a TemperatureTestData.
        /// </summary>
        public override string MaxDifferenceUnitStr
        {
            get { return (TestData as TemperatureTestData).DUTOutputSingalUnitString; }
        }
        public RTDSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        { }

        #region calculate
        /// <summary>
        /// Each average is only overwritten when its sequence is non-empty. With no RTD data, the
        /// previous Average, RealTemperature and UUTAverage stay as they were.
        /// </summary>
        protected override void CalculateAverage()
        {
            if (RoundTripSetPointData == null)
            {
                return;
            }
            var eData = this.Select<RTDSetPointData, double>(spData => spData.e);
            if (eData.Count > 0)
                Average = eData.Average();
            var realTemp = this.Select<RTDSetPointData, double>(spData => spData.RealTemperature);
            var uutData = this.Select<RTDSetPointData, double>(spData => spData.UUTAverageForIndexing);
            if (realTemp.Count > 0)
                RealTemperature = realTemp.Average();
            if (uutData.Count > 0)
                UUTAverage = uutData.Average();
        }
        protected override void CalculateDataDifference()
        {
            this.CalculateDataDifference<RTDSetPointData>((spData) => spData.e);
        }

        protected override double GetToleranceOfDifference()
        {
            // Half of the largest absolute reading-error tolerance, scaled by the first
            // NominalUUTDC; for example, ±0.4 and 0.5 give 0.2 × 0.5 = 0.1. An empty tolerance
            // gives NaN.
            double toleranceValue = ToleranceOfMaxReadingError.IsEmpty() ? double.NaN : Math.Abs(ToleranceOfMaxReadingError.GetABSMaxValue() * 0.5);
            var firstNominalUUTDC = RoundTripSetPointData.FirstOrDefault().Select<RTDSetPointData, double>(spData => spData.NominalUUTDC).FirstOrDefault();
            return Math.Abs(toleranceValue * firstNominalUUTDC);
        }
        /// <summary>
        /// 计算重复性 反映仪表指示值的离散性，通过5.3中算得的一个温度点正反行程各3次读数的算术平均值，对其值进行标准偏差分析。
        /// </summary>
        public override bool CalculateRepeatability()
        {
            // At least two round trips are needed. The method also returns false, without touching
            // any result, when the profile's TemperatureTolerance is missing or empty.
            if (RoundTripSetPointData == null || RoundTripSetPointData.Count < 2) return false;
            TemperatureIndicatorCalibrationItem tic = CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (tic == null || tic.TemperatureTolerance == null || tic.TemperatureTolerance.IsEmpty())
            {
                return false;
            }
            ToleranceOfRepeatability.SetSingleToleranceValue(tic.TemperatureTolerance.Value, TestData.UUTDecimalDigits);

            var firstNomialUUTDC = this.Select<RTDSetPointData, double>(spData => spData.NominalUUTDC).FirstOrDefault();

            // The standard deviations of the ascending and descending e values are computed
            // separately, and the larger is divided by the first NominalUUTDC. For example, 0.002
            // and 0.003 with a NominalUUTDC of 0.1 give 0.03.
            double standardDeviation = Math.Max(CalculateStandardDeviation(this.SelectASCData<RTDSetPointData, double>(spData => spData.e)),
                CalculateStandardDeviation(this.SelectDESCData<RTDSetPointData, double>(spData => spData.e))) / firstNomialUUTDC;

            Repeatability = new Temperature(standardDeviation, Selbera.Domain.Thermology.TemperatureUnit.Parse(CalibrationPoint.Unit))
                .ToUnit_Span(tic.TemperatureTolerance.Unit).Value;
            IsRepeatabilityPassed = ToleranceOfRepeatability.IsPassed(Repeatability);
            // IsRepeatabilityPassed is assigned before this check, so a NaN deviation still
            // updates the flag while the method reports failure.
            return !double.IsNaN(standardDeviation);
        }

        /// <summary>
        /// 计算不确定度测试误差 * 通过5.3中算得的某温度点正反行程算术平均值，与(证书)规格文件中给出的标准值进行比对得到的标准偏差。
        /// 用户需要录入os证书上的值
        /// </summary>
        public override bool CalculateUncertaintyTest()
        {
            TemperatureIndicatorCalibrationItem tic = CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (tic == null || tic.TemperatureTolerance == null || tic.TemperatureTolerance.IsEmpty())
            {
                return false;
            }
            ToleranceOfUncertaintyTest.SetSingleToleranceValue(tic.TemperatureTolerance.Value, TestData.UUTDecimalDigits);

            TemperatureDUTCalibrationProfile profile = TestData.UUTInfo.DUTProfile as TemperatureDUTCalibrationProfile;
            if (profile == null || profile.CertData == null || profile.CertData.Points == null)
            {
                return false;
            }
            //校准证书中的值
            TemperatureCertificateSetPointData true_dataBase = profile.CertData.Points.FirstOrDefault(t => this.TemperatureSetPoint == new Temperature(t.SetPoint, profile.CertData.SetPointUnit));
            if (true_dataBase == null || !true_dataBase.Value.HasValue)
            {
                return false;
            }
            CertificateValue = true_dataBase.Value.Value;

            var firstNomialUUTDC = this.Select<RTDSetPointData, double>(spData => spData.NominalUUTDC).FirstOrDefault();
            // For example, an Average of 100.12, a certificate value of 100.10 and a NominalUUTDC
            // of 0.4 give 0.02 / 0.4 = 0.05, before conversion to the tolerance unit.
            double tempError = Math.Abs(Average - CertificateValue) / firstNomialUUTDC;
            UncertaintyTestError = new Temperature(tempError, Selbera.Domain.Thermology.TemperatureUnit.Parse(CalibrationPoint.Unit))
                .ToUnit_Span(tic.TemperatureTolerance.Unit).Value;
            IsUncertaintyTestPassed = ToleranceOfUncertaintyTest.IsPassed(UncertaintyTestError);
            return !double.IsNaN(UncertaintyTestError);
        }
        #endregion
    }
}
