/*
 * Shared round-trip calculation for records whose per-trip data are RTDSetPointData. The trip
 * accessors expose each trip's Delta_t. Calculate_OneWay adopts one trip's error, tolerance and
 * verdict, and Calculate_RoundTrip compares both trips to pick the worst error and derive
 * hysteresis. Both run the base-class method first and stop when it reports false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 铂电阻温度计往返行程测量数据
    /// </summary>
    [Serializable]
    public abstract class RTDRoundTripSetPointData
        : TemperatureDUTRoundTripSetPointDataBase
    {
        /// <summary>
        /// 升行程读数误差最大值
        /// </summary>
        public override double MaxAscReadingError
        {
            get
            {
                // Yields Delta_t only when the rising trip is an RTDSetPointData with at least one
                // non-NaN reading; a missing trip or one with only NaN readings gives NaN.
                var spData = AscSetPointData as RTDSetPointData;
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
                // Same rule for the falling trip.
                var spData = DescSetPointData as RTDSetPointData;
                if (spData != null
                    && spData.UUTData.Where(t => !double.IsNaN(t.Value)).ToList().Count > 0)
                    return spData.Delta_t;
                return double.NaN;
            }
        }

        public RTDRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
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
            // Delta_t and tolerance become the point's result, and a null Passed counts as failed.
            if (!base.Calculate_OneWay(spData)) return false;

            //读数示值误差
            MaxReadingError = ((RTDSetPointData)spData).Delta_t;

            //读数示值误差的允许值
            ToleranceOfMaxReadingError = ((RTDSetPointData)spData).ToleranceValue;

            //读数示值误差量程的判断
            IsReadingErrorPassed = spData.Passed.HasValue && spData.Passed.Value;

            return true;
        }

        /// <summary>
        /// 测量数据计算，往返
        /// </summary>
        protected override bool Calculate_RoundTrip()
        {
            // The larger absolute Delta_t wins and keeps its sign, and ties go to the falling
            // trip. For example, rising -0.30 and falling 0.20 give MaxReadingError -0.30 and
            // hysteresis |-0.30 - 0.20| = 0.50. That hysteresis is checked against a single
            // tolerance built from the chosen reading-error tolerance, so that tolerance must be
            // assigned first. The reading error passes only if both trips' Passed are true.
            if (!base.Calculate_RoundTrip()) return false; 

            var ascSPData = AscSetPointData as RTDSetPointData;
            var descSPData = DescSetPointData as RTDSetPointData;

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
