/*
 * Works out the calibration result of a winding thermometer at one set point. AssignmentData turns
 * each UUT reading's text into a number rounded to the UUT resolution. Calculate checks the data,
 * sets the tolerance for the set point, averages the readings with the same rounding and compares
 * that average with the reference temperature. Both steps cast TestData.UUTInfo to
 * TemperatureUUTInfo and use the result directly.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 绕组温度计校准第二打印数据设置点向导-数据计算类
    /// </summary>
    [Serializable]
    public class TransformerWindingThermometerSetPointData : ThermometerSetPointDataBase
    {
        /// <summary>
        /// 绕组温度计校准第二打印设置点向导-初始化
        /// </summary>
        /// <param name="point">校准点对象</param>
        /// <param name="testData">测试数据集对象</param>
        /// <param name="tripType">跳闸类型</param>
        public TransformerWindingThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
        }

        /// <summary>
        /// 准备并赋值UUT数据对象集合
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            double temp = Double.NaN;
            if (UUTData != null)
            {
                foreach (SetPointDataValue data in UUTData)
                {
                    // A reading that fails to parse is set to NaN rather than keeping its old
                    // value, so one bad entry makes the later average NaN.
                    if (Double.TryParse(data.BindingString, out temp))
                        data.Value = DecimalDigitsRound.RoundDoubleDataByResolution(temp, (TestData.UUTInfo as TemperatureUUTInfo).Resolution,
                            0.1);
                    else
                        data.Value = Double.NaN;
                }
            }
        }


        /// <summary>
        /// 计算数据
        /// </summary>
        public override bool Calculate()
        {
            // On invalid data the reference temperature is still calculated, but tolerance,
            // average and the pass result are skipped and false is returned.
            if (ValidData() == false)
            {
                CalculateRefTemperatureData();
                return false;
            }
            TemperatureUUTInfo uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature t = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange tr = uutInfo.GetTolerance(t);
            // The tolerance is set before the reference step, so it is already filled in even when
            // CalculateRefData fails.
            ToleranceValue.SetToleranceValue(tr, TestData.UUTDecimalDigits);
            CalculateAverage();
            if (CalculateRefData() == false)
            {
                return false;
            }
            // The deviation is the UUT average minus the reference, and the correction is its
            // negation: with an average of 75.2 and a reference of 75.0, Delta_t is 0.2 and
            // Corrected_t is -0.2.
            Delta_t = UUTAverage - RealTemperature;
            Corrected_t = -Delta_t;
            Temperature temp = new Temperature(Delta_t, TemperatureUnit.Parse(CalibrationPoint.Unit));
            Passed = tr.Contains_Span(temp);
            return true;
        }


        /// <summary>
        /// 计算平均值
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();
            // With no readings, the value set by the base class is kept.
            if (UUTData != null && UUTData.Count > 0)
            {
                UUTAverage = DecimalDigitsRound.RoundDoubleDataByResolution
                    (UUTData.Average(t => t.Value),
                     (TestData.UUTInfo as TemperatureUUTInfo).Resolution,
                        0.1);
            }
        }
    }
}
