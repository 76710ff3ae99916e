using System;
using System.Linq;
using System.Management.Instrumentation;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;

using Cal2.MetrologyBase.Temperatures;
using Cal2.ExpressionCal;
using Cal2.Util;
using Cal2.MetrologyBase.Accuracy;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class BimetalThermometerSetPointData : ThermometerSetPointDataBase
    {
        public BimetalThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType) :
            base(point, testData, tripType)
        {
        }

        /// <summary>
        /// The base assignment runs first, then each entered string is parsed and rounded to the
        /// UUT resolution so later averages use the same precision the instrument shows.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();

            //将数据赋值给各个数据点，使其具有适当的小数位数，以便进行数据计算
            Double nullDouble = Double.NaN;
            if (UUTData != null)
            {
                foreach (SetPointDataValue item in UUTData)
                {
                    // Text that does not parse becomes NaN instead of zero, so a blank entry can't
                    // pass as a real 0 reading.
                    if (Double.TryParse(item.BindingString, out nullDouble))
                        item.Value = DecimalDigitsRound.RoundDoubleDataByResolution(nullDouble, (this.TestData.UUTInfo as TemperatureUUTInfo).Resolution, 0.1);
                    else
                        item.Value = Double.NaN;
                }
            }
        }

        /// <summary>
        /// 例TestData中设置准确度精度等级为1级，指示值修约时小数点后保留2位，UUT偏差修约时保留3位
        /// 而标准器温度修约时可能存在小数点后保留1位的情况，那么用标准器温度（4位）
        /// 和UUT平均值（2位）计算2值偏差后修约结果为0.250，这时判定结果可能为不合格（合格区间很可能以0.249结尾）
        /// </summary>
        /// <returns></returns>
        public override Boolean Calculate()
        {
            // Even when the readings are invalid, the reference temperature is still computed so
            // it can be shown, but no pass or fail is set.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }
            TemperatureUUTInfo uutInfo = this.TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temp = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(temp);

            // The tolerance is set before the readings are averaged, so it shows even when the
            // reference data fails below.
            ToleranceValue.SetToleranceValue(tolerance, TestData.UUTDecimalDigits);

            //获取当前置点误差
            CalculateAverage();
            if (CalculateRefData() == false)
            {
                return false;
            }
            // Example: an average of 50.2 against a reference of 50.05 gives 0.15 as the error and
            // -0.15 as the correction.
            Delta_t = UUTAverage - RealTemperature;
            Corrected_t = -Delta_t;

            Temperature temp1 = new Temperature(Delta_t, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            //5.6.2 置点偏差：当被检温度计在额定工作范围内的任一温度点置点时，置点偏差不应大于表9规定的值。
            //判断状态
            Passed = tolerance.Contains_Span(temp1);
            return true;
        }

        /// <summary>
        /// 计算平均值
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();

            if (UUTData != null && UUTData.Count > 0)
            {
                // Any NaN reading makes the average NaN, which then fails the tolerance check.
                UUTAverage = DecimalDigitsRound.RoundDoubleDataByResolution(UUTData.Average(t => t.Value), (this.TestData.UUTInfo as TemperatureUUTInfo).Resolution, 0.1);
            }
        }
    }
}
