using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.ToleranceAndRange;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TemperatureIndicationControllerSetPointData : ThermometerSetPointDataBase
    {
        #region --Methods--
        public TemperatureIndicationControllerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
        }

        /// <summary>
        /// The base assignment runs first. For analog gauges, each reading is then re-parsed from
        /// its bound text and snapped to the UUT resolution.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();

            TemperatureIndicationController uutInfo = this.TestData.UUTInfo as TemperatureIndicationController;

            
            // Starts as NaN so that text that cannot be parsed is never treated as a reading.
            double numeric = double.NaN;
            if (!uutInfo.IsDigitalGuage)
            {
                if (UUTData != null)
                {
                    foreach (var item in UUTData)
                    {
                        // Text that cannot be parsed becomes NaN rather than being skipped, so it
                        // still counts toward the average in CalculateAverage.
                        if (double.TryParse(item.BindingString, out numeric))
                            item.Value = numeric.RoundDoubleDataByResolution(((TemperatureUUTInfo)this.TestData.UUTInfo).Resolution, 0.1);
                        else
                            item.Value = double.NaN;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the data is invalid or the reference cannot be computed. Even with
        /// invalid data, the reference temperature is still calculated so it can be displayed.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }

            TemperatureUUTInfo uutInfo = this.TestData.UUTInfo as TemperatureUUTInfo;

            // 误差
            Temperature setPoint = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            // The tolerance is taken at the set point itself, not at the measured value, and it is
            // stored with the UUT's number of decimal digits.
            TemperatureRange tolerance = uutInfo.GetTolerance(setPoint);
            ToleranceValue.SetToleranceValue(tolerance, this.TestData.UUTDecimalDigits);


            // The average must be computed before the error, because Delta_t reads UUTAverage.
            CalculateAverage();

            if (!CalculateRefData()) 
                return false;// 计算参考温度及感测器输出讯号

            // Error is the indicated value minus the reference. For example, 100.3 - 100.0 gives
            // 0.3, so the correction is -0.3.
            this.Delta_t
                = this.UUTAverage
                - this.RealTemperature;

            this.Corrected_t
                = - this.Delta_t;

            Temperature delta_t = new Temperature(this.Delta_t, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            // The pass/fail check compares the error, as a span in the set point's unit, against
            // the tolerance range.
            this.Passed
                = tolerance.Contains_Span(delta_t);

            return true;
        }

        /// <summary>
        /// The base average applies to every gauge type. For analog gauges it is then replaced by a
        /// mean snapped to the UUT resolution.
        /// </summary>
        public override void CalculateAverage()
        {
            TemperatureIndicationController uutInfo = this.TestData.UUTInfo as TemperatureIndicationController;

            base.CalculateAverage();

            if (!uutInfo.IsDigitalGuage)
            {
                if (UUTData != null && UUTData.Count > 0)
                {
                    // A NaN reading makes the whole average NaN.
                    UUTAverage = UUTData.Average(t => t.Value).RoundDoubleDataByResolution(((TemperatureUUTInfo)this.TestData.UUTInfo).Resolution, 0.1);
                }
            }
        }
        #endregion
    }
}
