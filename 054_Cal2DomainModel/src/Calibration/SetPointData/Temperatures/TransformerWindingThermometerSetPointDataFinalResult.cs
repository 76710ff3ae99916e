/*
 * Final result for transformer oil and winding temperature indicators, built on the thermometer
 * final result and tied to its own round-trip data type.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    ///  温度综合校验仪-变压器油温/绕组温度指示器测量温度项点。
    /// </summary>
    [Serializable]
    public class TransformerWindingThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        #region Instance Properties

        /// <summary>
        /// Names TransformerWindingThermometerRoundTripSetPointData as the round-trip data type
        /// this result is paired with.
        /// </summary>
        public override Type SetPointDataFinalResultReflectionType
        {
            get
            {
                return typeof (TransformerWindingThermometerRoundTripSetPointData);
            }
        }

        #endregion

        #region Constructors

        public TransformerWindingThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point,
                                                                    TestDataBase testData)
            : base(point, testData)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// 获取来往值之差的公差。(针对变压器绕组、油温)
        /// 读数误差的最大公差的一半。
        /// </summary>
        /// <returns></returns>
        protected override double GetToleranceOfDifference()
        {
            // Same rule as the thermometer base: half the largest absolute reading-error
            // tolerance, so ±2.0 gives 1.0, or NaN when the tolerance is empty.
            double toleranceOfDifference = ToleranceOfMaxReadingError.IsEmpty()
                                               ? Double.NaN
                                               : ToleranceOfMaxReadingError.GetABSMaxValue()*0.5;
            return toleranceOfDifference;
        }
        #endregion
    }
}
