/*
 * Final result for thermistor thermometer points, built from their round-trip set-point data. It
 * averages the output signal e, the real temperature and the UUT average across the contained
 * ThermistorThermometerSetPointData. Differences are taken on e. The tolerance of the difference
 * is half the largest absolute max-reading-error tolerance, scaled by the DUT's nominal value from
 * the first data item.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class ThermistorThermometerSetPointDataFinalResult : TemperatureDUTSetPointDataFinalResultBase
    {
        #region --Constructor--

        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(ThermistorThermometerRoundTripSetPointData); }
        }

        public override string MaxDifferenceUnitStr
        {
            // Requires TestData to be a TemperatureTestData; the difference is reported in the DUT
            // output signal unit.
            get { return ((this.TestData as TemperatureTestData)).DUTOutputSingalUnitString; }
        }

        public ThermistorThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        { 
        }
        #endregion

        #region --Methods--
        // 计算平均
        protected override void CalculateAverage()
        {
            // Without round-trip data, all three averages keep their previous values.
            if (RoundTripSetPointData == null) return;

            var eData = this.Select<ThermistorThermometerSetPointData, double>(spData => spData.e);
            // Each average is assigned only when its collection is non-empty.
            if (eData.Count > 0) Average = eData.Average();

            var realData = this.Select<ThermistorThermometerSetPointData, double>(spData => spData.RealTemperature);
            if (realData.Count > 0) RealTemperature = realData.Average();

            var uutAverageData = this.Select<ThermistorThermometerSetPointData, double>(spData => spData.UUTAverage);
            if (uutAverageData.Count > 0) UUTAverage = uutAverageData.Average();
        }

        // 计算平均差
        protected override void CalculateDataDifference()
        {
            base.CalculateDataDifference<ThermistorThermometerSetPointData>(spData => spData.e);
        }

        protected override double GetToleranceOfDifference()
        {
            // An empty tolerance gives NaN, which carries into the returned value.
            double halfToleranceOfMaxReadingError = ToleranceOfMaxReadingError.IsEmpty() ? Double.NaN : ToleranceOfMaxReadingError.GetABSMaxValue() * 0.5;
            // 取 ThermistorThermometer 第一笔去圆整化后的电阻标称值,
            // 热敏电阻温度计：最大差异计算时，电阻参考值在偏导灵敏度不为1时没有先正规化
            double eNom_DUT = this.RoundTripSetPointData.FirstOrDefault().Select<ThermistorThermometerSetPointData, double>(spData => spData.NominalUUTDC).FirstOrDefault();//取得去圆整化后标称值(e)
            // Example: an absolute maximum tolerance of 0.2 and a nominal value of 10000 give 0.1
            // × 10000 = 1000.
            return Math.Abs(halfToleranceOfMaxReadingError * eNom_DUT);
        }

        #endregion
    }
}
