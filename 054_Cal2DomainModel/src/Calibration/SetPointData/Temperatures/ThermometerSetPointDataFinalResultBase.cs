/*
 * Rolls the round-trip measurements of a temperature-indicating thermometer point into one final
 * result: the averages, the difference between directions and the allowed size of that difference.
 * The base class drives these overrides, and this class names which values of each
 * ThermometerSetPointDataBase entry are used.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    ///  温度指示仪表测量温度项点来往数据对象。
    /// </summary>
    [Serializable]
    public abstract class ThermometerSetPointDataFinalResultBase : TemperatureDUTSetPointDataFinalResultBase
    {
        #region Constructors

        public ThermometerSetPointDataFinalResultBase(GeneralTemperatureTaskCalPointInfo point,
                                                      TestDataBase testData)
            : base(point, testData)
        {
        }

        #endregion

        #region Methods

        protected override void CalculateAverage()
        {
            // Without round-trip data the averages keep their previous values.
            if (RoundTripSetPointData == null)
                return;

            var uutAverages =
                Select<ThermometerSetPointDataBase, double>(spData => spData.UUTAverage);
            var realtemperatures =
                Select<ThermometerSetPointDataBase, double>(spData => spData.RealTemperature);

            // Each average is set only when values exist, since Average on an empty sequence
            // throws.
            if (uutAverages.Count > 0)
                Average = uutAverages.Average();
            if (realtemperatures.Count > 0)
                RealTemperature = realtemperatures.Average();
        }

        protected override void CalculateDataDifference()
        {
            CalculateDataDifference<ThermometerSetPointDataBase>(spData => spData.UUTAverage);
        }

        /// <summary>
        /// 获取来往值之差的公差。
        /// 读数误差的最大公差的一半。
        /// </summary>
        /// <returns></returns>
        protected override double GetToleranceOfDifference()
        {
            // Half of the largest absolute reading-error tolerance: a tolerance of ±1.0 gives 0.5,
            // and an empty tolerance gives NaN.
            double toleranceOfDifference = ToleranceOfMaxReadingError.IsEmpty()
                                               ? Double.NaN
                                               : ToleranceOfMaxReadingError.GetABSMaxValue()*0.5;
            return toleranceOfDifference;
        }

        #endregion
    }
}
