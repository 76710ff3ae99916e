/*
 * Computes permitted errors for pressure instruments, mostly as a percentage of a span, with every
 * result rounded to MAX_DOUBLE_DIGITS decimal places. An instance keeps the Range and Accuracy
 * given to its constructor, and its methods read both again on each call, so changing either
 * property changes later results. GetDialPressureGaugeTolerance looks up caller-supplied accuracy
 * tables when the accuracy type is NumericLevel and otherwise hands off to GetTolerance.
 * GetTolerance sends ASME grades A, B and C on to GetASMEGreadTolerance.
 * GetTransmitterPressureTolerance is static and reads everything from the transmitter it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Base.Rounds;

namespace Selbera.ACal.Calculators.Pressures
{
    public class PressureToleranceCalculator
    {
        /// <summary>
        /// Decimal places passed to every Math.Round call here; Math.Round's default midpoint mode
        /// rounds halves to even, so 0.1234567850 becomes 0.12345678.
        /// </summary>
        public const int MAX_DOUBLE_DIGITS = 8;

        #region Properties

        #region Range
        /// <summary>
        /// Gets or sets the value of Range
        /// </summary>
        public PhysicalQuantityRange Range { get; set; }
        #endregion Range

        #region Accuracy
        /// <summary>
        /// Gets or sets the value of Accuracy
        /// </summary>
        public Accuracy Accuracy { get; set; }
        #endregion Accuracy

        #endregion Properties


        /// <summary>
        /// 构造calculator
        /// </summary>
        /// <param name="range"></param>
        /// <param name="accuracy"></param>
        public PressureToleranceCalculator(PhysicalQuantityRange range, Accuracy accuracy)
        {
            // Both are stored as given with no null check; each tolerance method dereferences
            // them, so a null here only fails when a tolerance is requested.
            Range = range;
            Accuracy = accuracy;
        }





        /// <summary>
        /// 获取圆盘压力表的允许误差
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="refValue"></param>
        /// <param name="SystemAccuracyList"></param>
        /// <param name="SystemAccuracyTolerance0_90List"></param>
        /// <param name="SystemAccuracyTolerance90_100List"></param>
        /// <returns></returns>
        public double GetDialPressureGaugeTolerance(Double? setPoint, Double? refValue, List<double> SystemAccuracyList, List<double> SystemAccuracyTolerance0_90List, List<double> SystemAccuracyTolerance90_100List)
        {
            // Only NumericLevel accuracy uses the lookup tables; for that type, GetTolerance's own
            // NumericLevel branch is not reached from this method.
            if (this.Accuracy.Type == AccuracyType.NumericLevel)
            {
                var IsIn0_90 = false;

                // The set point decides the table: inside the first 90% of the range uses the 0-90
                // value, otherwise the 90-100 value.
                IsIn0_90 = this.Range.IsWithin90(setPoint.ToDoubleOrNaN());
                // Both lookups run even though only one result is used, so both tolerance lists
                // must be at least as long as SystemAccuracyList whenever the accuracy value is
                // found in it; otherwise the index lookup throws.
                var tolerance0_90 = GetAccuracyTolerance0_90(SystemAccuracyList, SystemAccuracyTolerance0_90List, Convert.ToDouble(this.Accuracy.Value));
                var tolerance90_100 = GetAccuracyTolerance90_100(SystemAccuracyList, SystemAccuracyTolerance90_100List, Convert.ToDouble(this.Accuracy.Value));
                var tolerance = IsIn0_90 ? tolerance0_90 : tolerance90_100;

                // The table value is a percentage of span; with span 10 and a table value of 1.6
                // this gives 10 × 1.6 × 0.01 = 0.16.
                var value = tolerance * Range.GetSpan() * 0.01;
                return Math.Round(value, MAX_DOUBLE_DIGITS);
            }
            //其他精度类型
            else
                return Math.Round(GetTolerance(setPoint.ToDoubleOrNaN(), refValue.ToDoubleOrNaN()), MAX_DOUBLE_DIGITS);

        }

        /// <summary>
        /// 根据输入的指示值和设定值，获取允许误差
        /// </summary>
        /// <param name="setPoint">设定值</param>
        /// <param name="refValue">指示值</param>
        /// <returns></returns>
        public virtual double GetTolerance(double setPoint, double refValue)
        {
            double tolerance = double.NaN;

            //支持按量程满度百分数
            if (Accuracy.Type == AccuracyType.NumericLevel)
            {
                // Range 0 to 1.6 with accuracy 1.0 gives 1.6 × 1.0 × 0.01 = 0.016; Math.Abs keeps
                // the result positive when LowerValue exceeds UpperValue.
                return Math.Round(Math.Abs(Range.UpperValue - Range.LowerValue) * Convert.ToDouble(Accuracy.Value) * 0.01, MAX_DOUBLE_DIGITS);
            }
            //按量程满度及读数值
            else if (Accuracy.Type == AccuracyType.FullSpan)
            {
                return Math.Round(Math.Abs(Range.UpperValue - Range.LowerValue) * Convert.ToDouble(Accuracy.Value) * 0.01, MAX_DOUBLE_DIGITS);
            }
            //使用美国ASME B40.100标准
            else if (Accuracy.Type == AccuracyType.ASME)
            {
                // A null grade skips the switch and falls through to the final return, which
                // yields NaN.
                if (Accuracy.Value != null)
                {
                    var currentValue = (ASMEGrade)Accuracy.Value;
                    switch (currentValue)
                    {
                        case ASMEGrade.A4:
                            // Grades A4 to A1 and D apply one percentage of span across the whole
                            // range; a grade not listed in the switch leaves tolerance as NaN.
                            tolerance = Math.Abs(Range.UpperValue - Range.LowerValue) * 0.1 * 0.01;
                            break;
                        case ASMEGrade.A3:
                            tolerance = Math.Abs(Range.UpperValue - Range.LowerValue) * 0.25 * 0.01;
                            break;

                        case ASMEGrade.A2:
                            tolerance = Math.Abs(Range.UpperValue - Range.LowerValue) * 0.5 * 0.01;
                            break;

                        case ASMEGrade.A1:
                            tolerance = Math.Abs(Range.UpperValue - Range.LowerValue) * 1.0 * 0.01;
                            break;

                        case ASMEGrade.A:
                            // Grades A, B and C use a tighter middle band: grade A allows 2% of
                            // span in the outer quarters and 1% between 25% and 75%.
                            tolerance = GetASMEGreadTolerance(refValue, 2.0, 1.0, 2.0);
                            break;

                        case ASMEGrade.B:
                            tolerance = GetASMEGreadTolerance(refValue, 3.0, 2.0, 3.0);
                            break;

                        case ASMEGrade.C:
                            tolerance = GetASMEGreadTolerance(refValue, 4.0, 3.0, 4.0);
                            break;
                        case ASMEGrade.D:
                            tolerance = Math.Abs(Range.UpperValue - Range.LowerValue) * 5.0 * 0.01;
                            break;

                    }
                    return Math.Round(tolerance, MAX_DOUBLE_DIGITS);
                }

            }
            //自定按量程满度及读数值
            else if (Accuracy.Type == AccuracyType.SegmentFullSpanAndReadingAndConstant)
            {
                // The cast with as gives null unless Accuracy is a
                // SegmentFullSpanAndReadingAccuracy, in which case reading Items throws.
                var list = (Accuracy as SegmentFullSpanAndReadingAccuracy).Items;
                // Every segment is tested and a later match overwrites an earlier one, so list
                // order decides which segment applies where they overlap.
                for (var i = 0; i < list.Count; i++)
                {
                    //不考虑负值情况下的指示值区间
                    if (refValue >= list[i].Range.LowerValue && (refValue < list[i].Range.UpperValue || refValue == list[list.Count - 1].Range.UpperValue))
                    {
                        // Combines a reading part and a span part: reading 50, Reading 0.5,
                        // FullSpan 0.1 and span 100 give 0.25 + 0.1 = 0.35.
                        tolerance = refValue * list[i].Reading * 0.01 + Range.GetSpan() * list[i].FullSpan * 0.01;
                    }
                }
                // Fallback for readings no segment contains; a reading below the lowest lower
                // bound uses that lowest segment's factors, and one above the highest upper bound
                // uses that segment's factors.
                if (double.IsNaN(tolerance) && list.Count > 0)
                {
                    //如果指示值小于列表中指定的最小值，则取最小及列表中的最小值
                    if (refValue < list.OrderBy(t => t.Range.LowerValue).FirstOrDefault().Range.LowerValue)
                    {
                        var lastValue = list.OrderBy(t => t.Range.LowerValue).FirstOrDefault();
                        if (lastValue != null)
                            tolerance = refValue * lastValue.Reading * 0.01 + Range.GetSpan() * lastValue.FullSpan * 0.01;

                    }
                    //如果指示值大于列表中指定的最大值，则取最大及列表中的最大值
                    else if (refValue > list.OrderByDescending(t => t.Range.UpperValue).FirstOrDefault().Range.UpperValue)
                    {
                        var lastValue = list.OrderByDescending(t => t.Range.UpperValue).FirstOrDefault();
                        if (lastValue != null)
                            tolerance = refValue * lastValue.Reading * 0.01 + Range.GetSpan() * lastValue.FullSpan * 0.01;
                    }
                }
                // A reading in a gap between segments, or an empty Items list, returns NaN.
                return Math.Round(tolerance, MAX_DOUBLE_DIGITS);
            }

            return Math.Round(tolerance, MAX_DOUBLE_DIGITS);

        }

        /// <summary>
        /// 根据精度等级计算 0-90% 位置的精度值
        /// </summary>
        /// <param name="SystemAccuracyList">系统配置的精度列表</param>
        /// <param name="SystemAccuracyTolerance0_90List">系统配置的 0-90% 位置的精度值列表</param>
        /// <param name="value">精度等级(%)</param>
        /// <returns>计算得到的 0-90% 位置的精度值</returns>
        double GetAccuracyTolerance0_90(List<double> SystemAccuracyList, List<double> SystemAccuracyTolerance0_90List, double value)
        {
            // Contains and IndexOf compare doubles exactly, so 1.50000001 is not found and is
            // returned unchanged as the percentage.
            if (SystemAccuracyList.Contains(value))
                if (value == 1.5)
                {
                    // Accuracy 1.5 maps to 1.6 for the 0-90 zone whatever the configured list
                    // holds, but only when 1.5 is present in SystemAccuracyList.
                    return 1.6;
                }
                else
                {
                    // The accuracy list and the tolerance list are parallel: the position of the
                    // accuracy value selects its tolerance.
                    return SystemAccuracyTolerance0_90List[SystemAccuracyList.IndexOf(value)];
                }
            else
                return value;
        }

        /// <summary>
        /// 根据精度等级计算 90-100% 位置的精度值
        /// </summary>
        /// <param name="SystemAccuracyList">系统配置的精度列表</param>
        /// <param name="SystemAccuracyTolerance90_100List">系统配置的 90-100% 位置的精度值列表</param>
        /// <param name="value">精度等级(%)</param>
        /// <returns>计算得到的 90-100% 位置的精度值</returns>
        double GetAccuracyTolerance90_100(List<double> SystemAccuracyList, List<double> SystemAccuracyTolerance90_100List, double value)
        {
            if (SystemAccuracyList.Contains(value))
                return SystemAccuracyTolerance90_100List[SystemAccuracyList.IndexOf(value)];
            else return value;

        }

        /// <summary>
        /// 根据ASME精度等级计算允许误差
        /// </summary>
        /// <param name="refValue">指示值</param>
        /// <param name="value25">0到25%的允许误差</param>
        /// <param name="value50">25到75%的允许误差</param>
        /// <param name="value75">75到100%的允许误差</param>
        /// <returns></returns>
        private double GetASMEGreadTolerance(double refValue, double value25, double value50, double value75)
        {
            double tolerance = double.NaN;
            // Zones are measured from the reading start; on range 0 to 100, grade B gives 3 at a
            // reading of 10, 2 at 50 and 3 at 90.
            var span = Math.Abs(Range.UpperValue - Range.LowerValue);
            var lowerOfReadRange = Range.LowerValue;
            //注意正负
            if (Range.LowerValue <= 0 && Range.UpperValue <= 0)
            {
                //较小负数为满
                if (Range.LowerValue < Range.UpperValue)
                {
                    // For all-negative ranges the end nearer zero is the start and zones count
                    // downward; range -100 to 0 puts a reading of -10 in the first quarter.
                    lowerOfReadRange = Range.UpperValue;
                }
                //0到25%
                if (refValue <= lowerOfReadRange && refValue > lowerOfReadRange - span * 0.25)
                {
                    tolerance = span * value25 * 0.01;
                }
                //25到75%
                else if (refValue <= lowerOfReadRange - span * 0.25 && refValue >= lowerOfReadRange - span * 0.75)
                {
                    tolerance = span * value50 * 0.01;
                }
                //75到100%
                else
                {
                    // Readings outside the range, and NaN, match neither earlier test and land
                    // here with the last-quarter percentage.
                    tolerance = span * value75 * 0.01;
                }
            }
            else
            {
                //0到25%
                if (refValue >= lowerOfReadRange && refValue < lowerOfReadRange + span * 0.25)
                {
                    // Here the 25% boundary belongs to the middle zone, and readings below
                    // LowerValue fall to the last branch.
                    tolerance = span * value25 * 0.01;
                }
                //25到75%
                else if (refValue >= lowerOfReadRange + span * 0.25 && refValue <= lowerOfReadRange + span * 0.75)
                {
                    tolerance = span * value50 * 0.01;
                }
                //75到100%
                else
                {
                    tolerance = span * value75 * 0.01;
                }
            }
            return Math.Round(tolerance, MAX_DOUBLE_DIGITS);

        }

        /// <summary>
        /// 获取变送器压力的允许误差
        /// </summary>
        /// <param name="transmitterIns"></param>
        /// <returns></returns>
        public static double GetTransmitterPressureTolerance(PressureTransmitter transmitterIns)
        {
            double tolerance;

            var value = Convert.ToDouble(transmitterIns.Accuracy.Value);
            //电动远传压力变送器
            if (transmitterIns.IsElectricSignalData)
                tolerance = transmitterIns.OutputSignalRange.GetSpan();
            //非电动远传压力变送器
            else
                tolerance = transmitterIns.Range.GetSpan();
            // Electric-signal transmitters scale by the output signal span and others by the
            // measuring range span; for HART types, PV rescales by the range span, AO and Loop by
            // a fixed span of 16, and Percent returns the accuracy value unscaled.
            var result = tolerance * value * 0.01;
            //混合智能压力变送器
            if(transmitterIns.TransmitterType == Dto.Data.Enum.TransmitterType.HART)
            {
                //温度液位智能压力变送器
                if(transmitterIns.HARTType == Dto.Data.Enum.HARTProcessType.PV)
                    result = Math.Round(transmitterIns.Range.GetSpan() * value * 0.01, MAX_DOUBLE_DIGITS);
                //智能电动压力变送器
                else if(transmitterIns.HARTType == Dto.Data.Enum.HARTProcessType.AO ||
                    transmitterIns.HARTType == Dto.Data.Enum.HARTProcessType.Loop)
                    result = Math.Round(16.0 * value * 0.01, MAX_DOUBLE_DIGITS);
                //智能气动压力变送器
                else if(transmitterIns.HARTType == Dto.Data.Enum.HARTProcessType.Percent)
                    result = value;
            }
            // With accuracy 0.5, an AO or Loop transmitter gets 16 × 0.5 × 0.01 = 0.08, while
            // other HART process types keep the span-based result.
            return Math.Round(result, MAX_DOUBLE_DIGITS);

        }

        /// <summary>
        /// Ignores Range and scales the accuracy percentage by a fixed 300; accuracy 1.6 gives 300
        /// × 1.6 × 0.01 = 4.8.
        /// </summary>
        public double Get300BoxDialPressureGaugeTolerance()
        {
            return Math.Round(300 * Convert.ToDouble(Accuracy.Value) * 0.01, MAX_DOUBLE_DIGITS);
        }
    }
}
