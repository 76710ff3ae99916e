/*
 * Shared calculation for thermometer round-trip records whose per-trip data are
 * ThermometerSetPointDataBase. The trip accessors expose each trip's Delta_t, and Calculate_OneWay
 * adopts one trip's error, tolerance and verdict. Calculate_RoundTrip combines both trips after
 * the base class has accepted them. The bimetal, clinical, glass-liquid, pressure-filled and
 * indication-controller records derive from it and only name their per-trip data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 温度计往返行程测量数据
    /// </summary>
    [Serializable]
    public abstract class ThermometerRoundTripSetPointDataBase
        : TemperatureDUTRoundTripSetPointDataBase
    {
        /// <summary>
        /// 升行程读数误差最大值
        /// </summary>
        public override double MaxAscReadingError
        {
            get
            {
                // A rising trip that is absent, of another type, or has only NaN readings reports
                // NaN rather than its Delta_t.
                var spData = AscSetPointData as ThermometerSetPointDataBase;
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
                // Same rule applied to the falling trip.
                var spData = DescSetPointData as ThermometerSetPointDataBase;
                if (spData != null
                    && spData.UUTData.Where(t => !double.IsNaN(t.Value)).ToList().Count > 0)
                    return spData.Delta_t;
                return double.NaN;
            }
        }

        public ThermometerRoundTripSetPointDataBase(GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
        }

        /// <summary>
        /// 测量数据计算，单向
        /// </summary>
        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            // Nothing is assigned when the base check fails; otherwise the lone trip's Delta_t and
            // tolerance are the point's result, and a null Passed counts as a fail.
            if (!base.Calculate_OneWay(spData)) return false;

            //读数示值误差
            MaxReadingError = ((ThermometerSetPointDataBase)spData).Delta_t;

            //读数示值误差的允许值
            ToleranceOfMaxReadingError = ((ThermometerSetPointDataBase)spData).ToleranceValue;

            //读数示值误差量程的判断
            IsReadingErrorPassed = spData.Passed.HasValue && spData.Passed.Value;

            return true;
        }

        /// <summary>
        /// 测量数据计算，往返
        /// </summary>
        protected override bool Calculate_RoundTrip()
        {
            // The hysteresis tolerance is one value taken from whichever reading-error tolerance
            // wins below, so that choice must come first.
            if (!base.Calculate_RoundTrip()) return false;

            // Hysteresis here is the difference of the two trip averages, not of their errors. It
            // is rounded to the temperature digits the averages keep. For example, a rising
            // average of 100.32 and a falling average of 100.11 with 2 digits give 0.21.
            var ascSPData = AscSetPointData as ThermometerSetPointDataBase;
            var descSPData = DescSetPointData as ThermometerSetPointDataBase;

            //读数示值最大误差
            if (Math.Abs(ascSPData.Delta_t) > Math.Abs(descSPData.Delta_t))
            {
                // A strictly larger absolute error on the rising trip wins with its sign kept:
                // rising 0.4 against falling -0.3 gives 0.4.
                MaxReadingError = ascSPData.Delta_t;
                ToleranceOfMaxReadingError = ascSPData.ToleranceValue;
            }
            else
            {
                // Equal magnitudes land here, so rising -0.2 against falling 0.2 reports the
                // falling 0.2 and its tolerance.
                MaxReadingError = descSPData.Delta_t;
                ToleranceOfMaxReadingError = descSPData.ToleranceValue;
            }

            //读数示值最大误差的判断
            IsReadingErrorPassed =
                AscSetPointData.Passed.HasValue && AscSetPointData.Passed.Value
                && DescSetPointData.Passed.HasValue && DescSetPointData.Passed.Value;

            //回差值
            HysteresisError = CalculatorWithDigitsRound.RoundDouble(
                Math.Abs(ascSPData.UUTAverage - descSPData.UUTAverage), (TestData as TemperatureTestData).UUTDecimalDigits_T);

            //读数示值回差的允差
            ToleranceOfHysteresisError.SetSingleToleranceValue(ToleranceOfMaxReadingError.GetABSMaxValue(),
                ToleranceOfMaxReadingError.DecimalDigits);

            //读数示值回差的判断
            IsHysteresisErrorPassed = ToleranceOfHysteresisError.IsPassed(HysteresisError);

            // The reading error passed only when both trips' Passed were true; a null on either
            // side fails it.
            return true;
        }
    }
}
