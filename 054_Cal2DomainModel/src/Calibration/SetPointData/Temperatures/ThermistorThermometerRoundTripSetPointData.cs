/*
 * Round-trip record for thermistor thermometers that derives straight from
 * TemperatureDUTRoundTripSetPointDataBase and carries its own per-trip logic, typed to
 * ThermistorThermometerSetPointData. The trip accessors expose Delta_t, and Calculate_OneWay
 * adopts a single trip's result. Calculate_RoundTrip picks the larger error and derives hysteresis
 * from the two Delta_t values, and each method runs only after its base method succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 热敏电阻温度计往返行程测量数据
    /// </summary>
    [Serializable]
    public class ThermistorThermometerRoundTripSetPointData
        : TemperatureDUTRoundTripSetPointDataBase
    {
        //指示数据单点数据的反射对象类型
        public override Type SetPointDataReflectionType
        {
            // Names ThermistorThermometerSetPointData as the per-trip data type.
            get { return typeof(ThermistorThermometerSetPointData); }
        }

        /// <summary>
        /// 升行程读数误差最大值
        /// </summary>
        public override double MaxAscReadingError
        {
            get
            {
                // Returns NaN unless the rising trip is a ThermistorThermometerSetPointData with
                // at least one reading that is not NaN.
                var spData = AscSetPointData as ThermistorThermometerSetPointData;
                if (spData != null
                    && spData.UUTData.Where(t => !double.IsNaN(t.Value)).ToList().Count > 0)
                    return spData.Delta_t;
                return double.NaN;
            }
        }

        /// <summary>
        /// 降行程读数误差最大值
        /// </summary>
        public override double MaxDesReadingError
        {
            get
            {
                // Same test for the falling trip.
                var spData = DescSetPointData as ThermistorThermometerSetPointData;
                if (spData != null
                    && spData.UUTData.Where(t => !double.IsNaN(t.Value)).ToList().Count > 0)
                    return spData.Delta_t;
                return double.NaN;
            }
        }

        public ThermistorThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }

        /// <summary>
        /// 测量数据计算，单向
        /// </summary>
        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            // A false base result returns before any field is set; otherwise the single trip's
            // Delta_t, tolerance and Passed, with null treated as a fail, become the point's
            // result.
            if (!base.Calculate_OneWay(spData)) return false;

            //读数示值误差
            MaxReadingError = ((ThermistorThermometerSetPointData)spData).Delta_t;

            //读数示值误差的允许值
            ToleranceOfMaxReadingError = ((ThermistorThermometerSetPointData)spData).ToleranceValue;

            //读数示值误差量程的判断
            IsReadingErrorPassed = spData.Passed.HasValue && spData.Passed.Value;

            return true;
        }

        /// <summary>
        /// 测量数据计算，往返
        /// </summary>
        protected override bool Calculate_RoundTrip()
        {
            // Rising Delta_t 0.15 and falling -0.25 give MaxReadingError -0.25 with the falling
            // tolerance (ties also go to the falling trip), and hysteresis |0.15 - (-0.25)| =
            // 0.40. The hysteresis tolerance reuses the chosen reading-error tolerance through
            // GetABSMaxValue and its DecimalDigits, so it is set only after that choice. Both
            // trips must have Passed true for the reading error to pass.
            if (!base.Calculate_RoundTrip()) return false;

            var ascSPData = AscSetPointData as ThermistorThermometerSetPointData;
            var descSPData = DescSetPointData as ThermistorThermometerSetPointData;

            //读数示值最大误差
            if (Math.Abs(ascSPData.Delta_t) > Math.Abs(descSPData.Delta_t))
            {
                MaxReadingError = ascSPData.Delta_t;
                ToleranceOfMaxReadingError = ascSPData.ToleranceValue;
            }
            else
            {
                MaxReadingError = descSPData.Delta_t;
                ToleranceOfMaxReadingError = descSPData.ToleranceValue;
            }

            //读数示值最大误差的判断
            IsReadingErrorPassed =
                AscSetPointData.Passed.HasValue && AscSetPointData.Passed.Value
                && DescSetPointData.Passed.HasValue && DescSetPointData.Passed.Value;

            //回差值
            HysteresisError = Math.Abs(ascSPData.Delta_t - descSPData.Delta_t);

            //读数示值回差的允差
            ToleranceOfHysteresisError.SetSingleToleranceValue(ToleranceOfMaxReadingError.GetABSMaxValue(),
                ToleranceOfMaxReadingError.DecimalDigits);

            //读数示值回差的判断
            IsHysteresisErrorPassed = ToleranceOfHysteresisError.IsPassed(HysteresisError);

            return true;
        }
    }
}
