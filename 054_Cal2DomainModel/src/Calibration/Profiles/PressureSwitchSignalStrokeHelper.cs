/*
 * Works out pressure-switch test targets from doubles and Pressure values: it checks closeness and
 * overshoot, finds the stroke direction (sign 1 for a rising target, -1 for a falling one) and
 * picks the point to drive toward next. CalculateStrokeInfo derives a PressureSwitchTestStroke
 * from the stroke kind and target points. The TryGet methods then read its Sign to choose a near
 * end, a far end or a slow-approach point among range endpoints or caller-given midway points.
 * Differences below 1e-7 in magnitude count as zero through RepairZeroDouble. The only state is a
 * zero-pressure constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.Profiles
{
    [Serializable]
    public class PressureSwitchSignalStrokeHelper
    {
        /// <summary>
        /// Null or NaN inputs count as not close. The sign of tolerance is ignored and the bound is
        /// inclusive: current 99.5, target 100 and tolerance -1 give |0.5| &lt;= 1, so true.
        /// </summary>
        public bool IsCloseToTarget(Pressure currentPressure, Pressure targetPressure, double tolerance)
        {
            if (currentPressure == null || targetPressure == null || double.IsNaN(currentPressure.P) || double.IsNaN(targetPressure.P))
            {
                return false;
            }
            else
            {
                Pressure deltaPressure = targetPressure - currentPressure;
                bool isClose = Math.Abs(deltaPressure.P) <= Math.Abs(tolerance);
                return isClose;
            }
        }

        /// <summary>
        /// Same test on raw doubles; only NaN inputs are rejected.
        /// </summary>
        public bool IsCloseToTarget(double currentPressureValue, double targetPressureValue, double tolerance)
        {
            if (double.IsNaN(currentPressureValue) || double.IsNaN(targetPressureValue))
            {
                return false;
            }
            else
            {
                double deltaPressureValue = targetPressureValue - currentPressureValue;
                bool isClose = Math.Abs(deltaPressureValue) <= Math.Abs(tolerance);
                return isClose;
            }
        }

        /// <summary>
        /// 距离源压力P是否过远
        /// </summary>
        /// <param name="currentPressure"></param>
        /// <param name="sourcePressure"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsFarFromSource(Pressure currentPressure, Pressure sourcePressure, double tolerance)
        {
            // Null or NaN inputs count as not far. The bound is inclusive, so being exactly
            // tolerance away from the source already counts as far.
            if (currentPressure == null || sourcePressure == null || double.IsNaN(currentPressure.P) || double.IsNaN(sourcePressure.P))
            {
                return false;
            }
            else
            {
                Pressure deltaPressure = sourcePressure - currentPressure;
                bool isFar = Math.Abs(deltaPressure.P) >= Math.Abs(tolerance);
                return isFar;
            }
        }

        /// <summary>
        /// 是否已经超过目标P
        /// </summary>
        /// <param name="currentPressure"></param>
        /// <param name="fromPressure"></param>
        /// <param name="targetPressure"></param>
        /// <returns></returns>
        public bool IsWentThroughTarget(Pressure currentPressure, Pressure fromPressure, Pressure targetPressure)
        {
            // Null or NaN inputs count as not passed.
            if (currentPressure == null || fromPressure == null || targetPressure == null
                || double.IsNaN(currentPressure.P) || double.IsNaN(fromPressure.P) || double.IsNaN(targetPressure.P))
            {
                return false;
            }
            else
            {
                // Passing is a sign change between target minus start and target minus current.
                // From 0 toward 100, current 90 gives signs 1 and 1 (not passed) and current 101
                // gives 1 and -1 (passed). Landing within 1e-7 of the target makes the second sign
                // 0, which also counts as passed.
                Pressure deltaFirst = RepairZeroPressure(targetPressure - fromPressure);
                Pressure deltaSecond = RepairZeroPressure(targetPressure - currentPressure);
                bool passed = !(Math.Sign(deltaFirst.P) == Math.Sign(deltaSecond.P));
                return passed;
            }
        }

        /// <summary>
        /// Returns a new Pressure with the same unit name, its value zeroed when it lies within
        /// 1e-7 of zero.
        /// </summary>
        private Pressure RepairZeroPressure(Pressure nearZeroPressure)
        {
            Pressure item2 = new Pressure(RepairZeroDouble(nearZeroPressure.P), nearZeroPressure.Unit.Name);
            return item2;
        }

        private double RepairZeroDouble(double nearZeroDouble)
        {
            double resultDouble = nearZeroDouble;
            // The test is strictly below 1e-7, so 1e-7 itself is kept; noise such as 1e-12 then
            // gives sign 0 instead of 1 or -1.
            if (Math.Abs(nearZeroDouble) < 0.0000001)
            {
                resultDouble = ZERO_PRESSURE.P;
            }
            return resultDouble;
        }

        /// <summary>
        /// Only its P is read, so its kPa unit is never combined with other pressures.
        /// </summary>
        private Pressure ZERO_PRESSURE { get; set; } = new Pressure(0, PressureUnit.kPa.Name);

        /// <summary>
        /// 计算升压/降压测试是否完成
        /// </summary>
        /// <param name="testStroke">升压/降压测试</param>
        /// <param name="origin">起始压力点</param>
        /// <param name="target">结束压力点</param>
        /// <returns></returns>
        public PressureSwitchTestStroke CalculateStrokeInfo(TestStroke testStroke, double origin, double target)
        {
            PressureSwitchTestStroke result = CalculateStrokeInfo(testStroke, origin, new List<double> { target });
            return result;
        }

        public PressureSwitchTestStroke CalculateStrokeInfo(TestStroke testStroke, double origin, IEnumerable<double> targets)
        {
            PressureSwitchTestStroke strokeInfo = null;
            // NaN targets are dropped and duplicates removed, so NaN, 10, 10 and 30 leave two
            // targets.
            List<double> distincedTargets = targets.Where(t => !double.IsNaN(t)).Distinct().ToList();
            if (distincedTargets.Count < 1)
            {
                // With no usable target the direction comes from the stroke kind alone: CH_UP
                // gives 1 and any other stroke gives -1.
                if (testStroke == TestStroke.CH_UP)
                {
                    strokeInfo = new PressureSwitchTestStroke { Stroke = testStroke, Sign = 1 };
                }
                else
                {
                    strokeInfo = new PressureSwitchTestStroke { Stroke = testStroke, Sign = -1 };
                }
            }
            else
            {
                int referenceSign = 1;
                // JJG信号类型,仅包含起始压力点-int_sc,只需要判断现在是升压还是降压就行了
                if (distincedTargets.Count == 1)
                {
                    double singleTarget = distincedTargets[0];
                    // A missing origin is read as zero, so target 5 with a NaN origin counts as
                    // rising.
                    if (double.IsNaN(origin))
                    {
                        origin = ZERO_PRESSURE.P;
                    }
                    // A target equal to the origin counts as rising; origin 50 with target 20
                    // gives -1.
                    if (singleTarget >= origin)
                    {
                        referenceSign = 1;// 升压
                    }
                    else if (singleTarget < origin)
                    {
                        referenceSign = -1;// 降压
                    }
                }
                else
                {
                    // Only the first two entries decide the direction; further targets do not
                    // affect it.
                    double stroke_first = distincedTargets[0];
                    double stroke_second = distincedTargets[1];
                    //判断是打针方向是降压还是升压,默认情况是升压
                    int calculateSign = PressureSwitchTestStroke.CalculateSign(stroke_first, stroke_second);
                    // A zero result from CalculateSign leaves the default of 1.
                    if (calculateSign != 0)
                    {
                        referenceSign = calculateSign;
                    }
                }
                // The sign found so far describes a CH_UP stroke; the overload below converts it
                // to the requested stroke.
                PressureSwitchTestStroke referenceStroke = new PressureSwitchTestStroke { Stroke = TestStroke.CH_UP, Sign = referenceSign };
                strokeInfo = CalculateStrokeInfo(testStroke, referenceStroke);
            }
            return strokeInfo;
        }

        public PressureSwitchTestStroke CalculateStrokeInfo(TestStroke testStroke, PressureSwitchTestStroke referenceStroke)
        {
            PressureSwitchTestStroke result = referenceStroke;
            // When the stroke kinds match, the same reference instance is returned rather than a
            // copy; otherwise the result of the type's ~ operator is returned.
            if (referenceStroke.Stroke != testStroke)
            {
                result = ~referenceStroke;
            }
            return result;
        }

        /// <summary>
        /// 获取最接近的那个打针点
        /// </summary>
        /// <param name="from"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public double GetTheNearestOne(double from, List<double> targets)
        {
            // Ties go to the earlier item because OrderBy is stable; an empty list yields 0, the
            // default double, instead of throwing.
            double nearestOne = targets.OrderBy(p => Math.Abs(p - from)).FirstOrDefault();
            return nearestOne;
        }

        /// <summary>
        /// 尝试获取Set点附近的打针点
        /// </summary>
        /// <param name="targetPressure"></param>
        /// <param name="strokeInfo"></param>
        /// <param name="setPoint"></param>
        /// <param name="delta"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public bool TryGetSlewRateLowNearPressure(out Pressure targetPressure, PressureSwitchTestStroke strokeInfo, double setPoint, double delta, PressureRange range)
        {
            // The range's lower and upper values serve as the two midway points, in the range's
            // unit.
            List<double> midwayPoints = new List<double> { range.Down.P, range.Up.P };
            string unit = range.Unit.Name;
            return TryGetSlewRateLowNearPressure(out targetPressure, strokeInfo, setPoint, delta, midwayPoints, unit);
        }

        public bool TryGetSlewRateLowNearPressure(out Pressure targetPressure, PressureSwitchTestStroke strokeInfo, double setPoint, double delta, List<double> midwayPoints, string unit)
        {
            targetPressure = null;
            bool toggle = false;
            //  计算出来打针目标点P
            int negativeSign = (~strokeInfo).Sign;
            double signedDelta = negativeSign * Math.Abs(delta);
            double adjustedTargetValue = setPoint + signedDelta;
            // NaN entries are removed from the caller's own list; if none remain, Min throws
            // InvalidOperationException.
            midwayPoints.RemoveAll(_ => double.IsNaN(_));
            double min = midwayPoints.Min();
            double max = midwayPoints.Max();
            if (min != max)//  区分单向和双向,比较两个中间点
            {
                // Clamps into [min, max]: with points 0 and 200 the 95 stays, and with points 97
                // and 200 it becomes 97. Either way the method returns true with a pressure set.
                double adjustResult = Math.Min(Math.Max(adjustedTargetValue, min), max);
                if (adjustedTargetValue != adjustResult)
                {
                    adjustedTargetValue = adjustResult;
                    toggle = true;
                }
                else
                {
                    toggle = true;
                }
                targetPressure = new Pressure(adjustedTargetValue, unit);
            }
            return toggle;
        }

        public bool TryGetSlewRateLowFarPressure(out Pressure targetPressure, PressureSwitchTestStroke strokeInfo, double current, PressureRange range)
        {
            List<double> midwayPoints = new List<double> { range.Down.P, range.Up.P };
            string unit = range.Unit.Name;
            return TryGetSlewRateLowFarPressure(out targetPressure, strokeInfo, current, midwayPoints, unit);
        }

        public bool TryGetSlewRateLowFarPressure_FarFromCurrent(out Pressure targetPressure, PressureSwitchTestStroke strokeInfo, double current, List<double> midwayPoints, string unit, double tolerance)
        {
            // Points within tolerance of current, inclusive, are removed from the caller's list,
            // so any chosen point is farther away than that. NaN points survive this step and are
            // dropped in the overload.
            midwayPoints.RemoveAll(_ => IsCloseToTarget(current, _, tolerance));
            return TryGetSlewRateLowFarPressure(out targetPressure, strokeInfo, current, midwayPoints, unit);
        }

        public bool TryGetSlewRateLowFarPressure(out Pressure targetPressure, PressureSwitchTestStroke strokeInfo, double current, List<double> midwayPoints, string unit)
        {
            targetPressure = null;
            bool toggle = false;
            // This mutates the caller's list, and an empty list after removal makes Min throw
            // InvalidOperationException. With one point, less and great are both that point.
            midwayPoints.RemoveAll(_ => double.IsNaN(_));
            double less = midwayPoints.Min();
            double great = midwayPoints.Max();
            if (midwayPoints.Count >= 2)
            {
                List<double> orderedPoints = midwayPoints.OrderBy(_ => Math.Abs(_ - current)).ToList();
                // With two or more points, the nearest below and nearest above are chosen; a
                // missing side becomes the current pressure, so it is never chosen.
                less = orderedPoints.Where(_ => _ < current).DefaultIfEmpty(current).First();
                great = orderedPoints.Where(_ => _ > current).DefaultIfEmpty(current).First();
            }
            // The signs show which side of current each candidate lies on; a candidate within 1e-7
            // of current gets sign 0 and cannot match a stroke sign of 1 or -1.
            int lessSign = Math.Sign(RepairZeroDouble(less - current));
            int greatSign = Math.Sign(RepairZeroDouble(great - current));
            double farPoint = current;
            // The candidate on the stroke's side wins, and the lower one is checked first: current
            // 50 with points 0 and 100 gives 100 and true for sign 1, and 0 for sign -1.
            if (lessSign == strokeInfo.Sign)
            {
                farPoint = less;
                toggle = true;
            }
            else if (greatSign == strokeInfo.Sign)
            {
                farPoint = great;
                toggle = true;
            }
            else
            {
                farPoint = current;
                toggle = false;
            }
            // The pressure is set even on failure, holding current, so a non-null result does not
            // by itself mean success.
            targetPressure = new Pressure(farPoint, unit);
            return toggle;
        }

        public bool TryGetStrokeNearEndPressure(out Pressure nearEndPressure, PressureSwitchTestStroke strokeInfo, PressureRange range)
        {
            nearEndPressure = null;
            double pressureValue = 0D;
            List<double> midwayPoints = new List<double> { range.Down.P, range.Up.P };
            // Passing true asks for the end the stroke moves away from.
            bool success = TryGetStrokeDirectionPoint(out pressureValue, strokeInfo, midwayPoints, true);
            if (success)
            {
                nearEndPressure = new Pressure(pressureValue, range.Unit.Name);
            }
            return success;
        }

        public bool TryGetStrokeFarEndPressure(out Pressure farEndPressure, PressureSwitchTestStroke strokeInfo, PressureRange range)
        {
            farEndPressure = null;
            double pressureValue = 0D;
            List<double> midwayPoints = new List<double> { range.Down.P, range.Up.P };
            // Passing false asks for the end the stroke moves toward.
            bool success = TryGetStrokeDirectionPoint(out pressureValue, strokeInfo, midwayPoints, false);
            if (success)
            {
                farEndPressure = new Pressure(pressureValue, range.Unit.Name);
            }
            return success;
        }

        /// <summary>
        /// 尝试获取打针方向的点
        /// </summary>
        /// <param name="strokePoint"></param>
        /// <param name="strokeInfo"></param>
        /// <param name="points"></param>
        /// <param name="isNearOrFar"></param>
        /// <returns></returns>
        public bool TryGetStrokeDirectionPoint(out double strokePoint, PressureSwitchTestStroke strokeInfo, List<double> points, bool isNearOrFar)
        {
            strokePoint = 0D;
            bool toggle = false;
            // Filtering into a new list leaves the caller's list untouched; no usable points gives
            // false and 0.
            List<double> availablePoints = points.Where(_ => !double.IsNaN(_)).ToList();
            if (availablePoints.Count == 0)
            {
                return false;
            }
            // Sign 1 takes the minimum as near and the maximum as far, and sign -1 does the
            // reverse: range -10 to 100 with sign -1 gives near 100 and far -10. Any other sign,
            // such as 0, gives false.
            if (strokeInfo.Sign == 1)
            {
                strokePoint = isNearOrFar ? availablePoints.Min() : availablePoints.Max();
                toggle = true;
            }
            else if (strokeInfo.Sign == -1)
            {
                strokePoint = isNearOrFar ? availablePoints.Max() : availablePoints.Min();
                toggle = true;
            }
            else
            {
                toggle = false;
            }
            return toggle;
        }
    }
}
