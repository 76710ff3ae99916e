/*
 * Builds the final result of one temperature-transmitter calibration point from its round-trip
 * records in RoundTripSetPointData. The override steps take the record with the largest absolute
 * reading error and the one with the largest hysteresis, and require every record to pass. They
 * also average the trips' UUTAverage values and derive a standard uncertainty from every reading
 * of every trip. Each numeric setter writes a display string rounded to digits read from TestData,
 * which most setters cast to TemperatureTestData. Calculate runs the base calculation and then
 * converts the set point into the nominal output value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 温度变送器最终结果记录
    /// </summary>
    [Serializable]
    public class TemperatureTransmitterSetPointDataFinalResult
        : TemperatureDUTSetPointDataFinalResultBase
    {
        //读数误差   
        private double _MaxReadingError = double.NaN;

        //读数误差
        private double _MaxReadingError_t = double.NaN;

        //读数误差字符串
        private string _MaxReadingErrorStr_t;

        //读数误差允差
        private ToleranceValue _ToleranceOfMaxReadingError_t = new ToleranceValue();

        //读数回差
        private double _HysteresisError_t = double.NaN;

        //读数回差字符串
        private string _HysteresisErrorStr_t;

        //读数回差允差
        private ToleranceValue _ToleranceOfHysteresisError_t = new ToleranceValue();

        //测量结果不确定度
        private double _StandardError_t;

        //测量结果不确定度字符串
        private string _StandardErrorStr_t;

        //标称值
        private double _NominalValue;

        //标称值字符串
        private string _NominalValueString;

        //输出值的读数误差单位符号
        public override string MaxReadingErrorUnitStr
        {
            // Reading error, difference and hysteresis all use the transmitter's output-signal
            // unit from the test data, not a temperature unit.
            get { return ((TemperatureTestData)TestData).DUTOutputSingalUnitString; }
        }

        /// <summary>
        /// 温度指示数据单点数据的反射对象类型
        /// </summary>
        public override Type SetPointDataFinalResultReflectionType
        {
            // Names the round-trip record type this final result is built from.
            get { return typeof(TemperatureTransmitterRoundTripSetPointData); }
        }

        //指示值的误差值（量值差）符号
        public override string MaxDifferenceUnitStr
        {
            get { return ((TemperatureTestData)TestData).DUTOutputSingalUnitString; }
        }

        //指示值的回差值的单位符号
        public override string MaxHysteresisErrorUnitStr
        {
            get { return ((TemperatureTestData)TestData).DUTOutputSingalUnitString; }
        }

        /// <summary>
        /// 读数误差
        /// 在调用这个语句的时候其实就已经计算过了
        /// </summary>
        public override double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // Both display strings are refreshed before the number is stored, each rounded to
                // UUTDecimalDigits; the correction is the negated error, so an error of 0.05 gives
                // a correction string for -0.05.
                MaxReadingErrorStr = DecimalDigitsRound
                    .Round(value, ((TemperatureTestData)TestData).UUTDecimalDigits);

                MaxCorrectionValueStr = DecimalDigitsRound
                    .Round(-value, ((TemperatureTestData)TestData).UUTDecimalDigits);

                SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError);
            }
        }

        /// <summary>
        /// 读数误差（转换为温度值相当于的误差）
        /// </summary>
        public double MaxReadingError_t
        {
            get { return _MaxReadingError_t; }
            set
            {
                // NaN means there is no temperature-equivalent error and is shown as "/"; other
                // values are rounded to UUTDecimalDigits_T.
                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr_t = "/";
                }
                else
                {
                    MaxReadingErrorStr_t = DecimalDigitsRound
                        .Round(value, ((TemperatureTestData)TestData).UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _MaxReadingError_t, value, () => MaxReadingError_t);
            }
        }

        /// <summary>
        /// 读数误差（转换为温度值相当于的误差）字符串
        /// </summary>
        public string MaxReadingErrorStr_t
        {
            // Written by the MaxReadingError_t setter, which keeps it in step with the number.
            get { return _MaxReadingErrorStr_t; }
            set
            {
                //只能方法赋值，不能直接赋值_MaxReadingErrorStr_t
                SetPropertyValue(ref _MaxReadingErrorStr_t, value, () => MaxReadingErrorStr_t);
            }
        }

        /// <summary>
        /// 读数误差（转换为温度值相当于的误差）允差
        /// </summary>
        public ToleranceValue ToleranceOfMaxReadingError_t
        {
            get { return _ToleranceOfMaxReadingError_t; }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingError_t, value); }
        }

        /// <summary>
        /// 读数回差（转换为温度值相当于的误差）
        /// </summary>
        public double HysteresisError_t
        {
            get { return _HysteresisError_t; }
            set
            {
                // Unlike MaxReadingError_t, a NaN here leaves an empty string rather than "/".
                if (double.IsNaN(value))
                {
                    HysteresisErrorStr_t = "";
                }
                else
                {
                    HysteresisErrorStr_t = DecimalDigitsRound
                        .Round(value, ((TemperatureTestData)TestData).UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _HysteresisError_t, value, () => HysteresisError_t);
            }
        }

        /// <summary>
        /// 读数回差（转换为温度值相当于的误差）字符串
        /// </summary>
        public string HysteresisErrorStr_t
        {
            // Written by the HysteresisError_t setter.
            get { return _HysteresisErrorStr_t; }
            set
            {
                //只能方法赋值，不能直接赋值_HysteresisError_t
                SetPropertyValue(ref _HysteresisErrorStr_t, value, () => HysteresisErrorStr_t);
            }
        }

        /// <summary>
        /// 读数回差（转换为温度值相当于的误差）允差
        /// </summary>
        public ToleranceValue ToleranceOfHysteresisError_t
        {
            get { return _ToleranceOfHysteresisError_t; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError_t, value, () => ToleranceOfHysteresisError_t); }
        }

        /// <summary>
        /// 测量结果不确定度（为了兼容以前的表格）
        /// 与温度计不同，温度变送器的标准差是通过所有的点的所有正反行程的测量数据得到的，
        /// 而不通过计算每个定点的标准差独立得到的
        /// </summary>
        public double StandardError_t
        {
            get { return _StandardError_t; }
            set
            {
                // Rounded with UUTDecimalDigits, the same digits as MaxReadingError and not
                // UUTDecimalDigits_T; NaN shows as "/".
                StandardErrorStr_t = double.IsNaN(value) ? "/" :
                    DecimalDigitsRound.Round(value, ((TemperatureTestData)TestData).UUTDecimalDigits);

                SetPropertyValue(ref _StandardError_t, value);
            }
        }

        /// <summary>
        /// 测量结果不确定度字符串
        /// </summary>
        public string StandardErrorStr_t
        {
            get { return _StandardErrorStr_t; }
            set
            {
                SetPropertyValue(ref _StandardErrorStr_t, value);
            }
        }

        /// <summary>
        /// 标称值
        /// </summary>
        public double NominalValue
        {
            get { return _NominalValue; }
            set
            {
                // The digits come from TestData directly, without the TemperatureTestData cast the
                // other setters use.
                NominalValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);                
                SetPropertyValue(ref _NominalValue, value, () => NominalValue);
            }
        }

        /// <summary>
        /// 标称值 字符串
        /// </summary>
        public string NominalValueString
        {
            get { return _NominalValueString; }
            set
            {
                SetPropertyValue(ref _NominalValueString, value, () => NominalValueString);
            }
        }

        /// <summary>
        /// 温度变送器最终结果记录
        /// </summary>
        public TemperatureTransmitterSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData)
            : base(point, testData)
        {
        }

        /// <summary>
        /// 清除计算结果
        /// </summary>
        protected override void ClearResult()
        {
            // The chained assignment runs right to left, so MaxReadingError_t, HysteresisError_t,
            // NominalValue and StandardError_t each pass NaN through their setters, which
            // refreshes their strings too. The two temperature tolerances are cleared in place
            // rather than replaced.
            base.ClearResult();

            //标准不确定度、标称值清空
            StandardError_t = NominalValue = HysteresisError_t = MaxReadingError_t = double.NaN;
            ToleranceOfMaxReadingError_t.ClearValue();
            ToleranceOfHysteresisError_t.ClearValue();
        }

        /// <summary>
        /// 计算读数误差
        /// </summary>
        protected override void CalculateReadingError()
        {
            //取绝对值的最大值            
            var maxError = RoundTripSetPointData.OrderByDescending(t => Math.Abs(t.MaxReadingError)).FirstOrDefault() as TemperatureTransmitterRoundTripSetPointData;

            // Records are ordered by absolute MaxReadingError, largest first. NaN sorts below
            // every number, so a record without a result is chosen only when no record has one,
            // and equal magnitudes keep list order. For example, -0.08, 0.05 and NaN pick -0.08
            // with its sign. An empty list or a record of another type gives null and leaves the
            // previous values. Afterwards, a null or false IsReadingErrorPassed in any record
            // fails the point, while an empty list passes.
            if (maxError != null)
            {
                MaxReadingError = maxError.MaxReadingError;
                ToleranceOfMaxReadingError = maxError.ToleranceOfMaxReadingError;
                MaxReadingError_t = maxError.MaxReadingError_t;
                ToleranceOfMaxReadingError_t = maxError.ToleranceOfMaxReadingError_t;              
            }

            //所有点均合格才合格
            IsReadingErrorPassed = RoundTripSetPointData.All(
                t => t.IsReadingErrorPassed.HasValue && t.IsReadingErrorPassed.Value);
        }

        /// <summary>
        /// 计算读数回差误差
        /// </summary>
        protected override void CalculateHysteresisError()
        {
            // Hysteresis is left untouched unless TestData is TemperatureTestData, the test is
            // round-trip, and this point does not exclude its down trip.
            var mt = TestData as TemperatureTestData;
            //如果不是往返行程的数据或跳过下行数据的点，不需要计算回差
            if (mt == null || !mt.IsRoundTrip || IsExcludeDownTripPoint) return;

            //取绝对值的最大值            
            var maxError = RoundTripSetPointData.OrderByDescending(t => Math.Abs(t.HysteresisError)).FirstOrDefault() as TemperatureTransmitterRoundTripSetPointData;

            // Selection uses the same ordering as the reading error, applied to absolute
            // HysteresisError. In the verdict that follows, records that exclude their down trip
            // count as passing, and every other record needs IsHysteresisErrorPassed to be true.
            if (maxError != null)
            {
                HysteresisError = maxError.HysteresisError;
                ToleranceOfHysteresisError = maxError.ToleranceOfHysteresisError;
                HysteresisError_t = maxError.HysteresisError_t;
                ToleranceOfHysteresisError_t = maxError.ToleranceOfHysteresisError_t;
            }

            //所有点均合格才合格
            IsHysteresisErrorPassed = RoundTripSetPointData.All(
                t => t.IsExcludeDownTripPoint || t.IsHysteresisErrorPassed.HasValue && t.IsHysteresisErrorPassed.Value);
        }

        //计算指示值的平均值
        protected override void CalculateAverage()
        {
            // Returns without touching Average when the record list is null.
            if (RoundTripSetPointData == null) return;

            //准备所有的指示值平均值的集合
            var uutAverage = Select<TemperatureTransmitterSetPointData, double>(spData => spData.UUTAverage);

            // Enumerable.Average throws on an empty sequence, so Average is assigned only when
            // some UUTAverage was gathered; a single NaN among them makes the result NaN.
            if (uutAverage.Count > 0)
                Average = uutAverage.Average();
        }

        //计算实际的差值
        protected override void CalculateDataDifference()
        {
            // The base helper is given UUTAverage as the value to read from each
            // TemperatureTransmitterSetPointData.
            CalculateDataDifference<TemperatureTransmitterSetPointData>(spData => spData.UUTAverage);
        }

        //计算点的指示值最小差值
        protected override double GetToleranceOfDifference()
        {
            // Half the value GetABSMaxValue returns for the reading-error tolerance, so 0.16 gives
            // 0.08; an empty tolerance gives NaN. It reads the tolerance copied in by
            // CalculateReadingError, so it reflects that step only when called after it.
            double result = ToleranceOfMaxReadingError.IsEmpty() ? double.NaN : ToleranceOfMaxReadingError.GetABSMaxValue() * 0.5;

            return result;
        }

        //计算标准不确定度
        protected override void CalculateStandardError()
        {
            if (RoundTripSetPointData == null) return;

            // Pools every UUT reading from both trips of every record, NaN values included, into
            // one sample.
            List<double> values = new List<double>();

            //获得指示值
            for (int i = 0; i < RoundTripSetPointData.Count; i++)
            {
                // A direct cast, so a record of another type throws InvalidCastException instead
                // of being skipped.
                var ascData = ((TemperatureTransmitterRoundTripSetPointData)RoundTripSetPointData[i]).AscSetPointData;

                if (ascData != null)
                {
                    //获得升行程指示值
                    ((TemperatureTransmitterSetPointData)ascData).UUTData.All(t =>
                    {
                        // All with a lambda that always returns true visits every reading, and
                        // serves here as a loop.
                        values.Add(t.Value);
                        return true;
                    });
                }


                var descData = ((TemperatureTransmitterRoundTripSetPointData)RoundTripSetPointData[i]).DescSetPointData;

                if (descData != null)
                {
                    //获得降行程指示值
                    ((TemperatureTransmitterSetPointData)descData).UUTData.All(t =>
                    {
                        values.Add(t.Value);
                        return true;
                    });
                }
            }

            // The uncertainty is the sample's standard deviation divided by the square root of its
            // size: 16 readings with a deviation of 0.04 give 0.04 / 4 = 0.01.
            if (values != null)
            {
                //标准偏差
                var standardDeviation = CalculateStandardDeviation(values);


                //测量结果不确定度
                StandardError_t = standardDeviation / Math.Sqrt(values.Count);
            }
        }

        /// <summary>
        /// 计算最终结果
        /// </summary>
        public override bool Calculate()
        {
            // Returns true whatever base.Calculate reports, and computes the nominal value after
            // it.
            base.Calculate();

            //标称值的计算、判定
            CalculateNominalValue();

            return true;
        }

        /// <summary>
        /// 标称值的计算、判定
        /// </summary>
        public void CalculateNominalValue()
        {

            //计算标称值
            var temp = TestData.UUTInfo as TemperatureTransmitterInfo;
            // Requires UUTInfo to be a TemperatureTransmitterInfo. The set-point temperature is
            // converted to its expected output signal, and the NominalValue setter also formats
            // NominalValueString.
            NominalValue = temp.TemperatureToOutputSignal(CalibrationPoint.SetPoint);
        }
    }
}
