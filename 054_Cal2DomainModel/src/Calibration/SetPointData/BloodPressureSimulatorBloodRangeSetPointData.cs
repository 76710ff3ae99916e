using Cal2.MetrologyBase.Pressure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 血压计模拟器 血压幅值点数据类
    /// </summary>
    [Serializable]
    public class BloodPressureSimulatorBloodRangeSetPointData : SetPointDataBase
    {
        public bool IsResultManuallyDetermined
        {
            get { return _IsResultManuallyDetermined; }
            set { SetPropertyValue(ref _IsResultManuallyDetermined, value, () => IsResultManuallyDetermined); }
        }
        private bool _IsResultManuallyDetermined=false;

        public List<System.Windows.Point> AmplitudePoints
        {
            get { return _AmplitudePoints; }
            set { SetPropertyValue(ref _AmplitudePoints, value); }
        }
        private List<System.Windows.Point> _AmplitudePoints;

        #region Override

        /// <summary>
        /// A manual result skips the calculation entirely and keeps the existing Passed value.
        /// Otherwise fewer than three points return false without setting Passed.
        /// </summary>
        public override bool Calculate()
        {
            if (!IsResultManuallyDetermined)
            {
                if (!ValidData() || AmplitudePoints.Count < 3)
                    return false;
                Passed = IsMonotonicUpDown();
            }
            return true;
        }

        public override bool ValidData()
        {
            return AmplitudePoints != null && AmplitudePoints.Count > 0;
        }

        /// <summary>
        /// Sets the pass and validity states to null, meaning not yet determined.
        /// </summary>
        public override void ClearTestData()
        {
            AmplitudePoints?.Clear();
            Passed = IsValidData = null;
            IsResultManuallyDetermined = false;
        }

        #endregion

        #region Public

        public void ClearTestResult()
        {
            Passed = IsValidData = null;
            IsResultManuallyDetermined = false;
        }

        /// <summary>
        /// Requires a single interior peak: rising before it and falling after it, checked by
        /// regression slope rather than point by point. A peak at either end fails.
        /// </summary>
        public bool IsMonotonicUpDown()
        {
            if (AmplitudePoints == null || AmplitudePoints.Count < 3)
                return false;

            // 1. 按横坐标排序
            var sortedPoints = AmplitudePoints.OrderBy(p => p.X).ToList();

            // 2. 找到纵坐标最高的点（顶点）
            int peakIndex = 0;
            double peakValue = sortedPoints[0].Y;
            for (int i = 1; i < sortedPoints.Count; i++)
            {
                // The strict comparison means the first of several equal maxima is taken as the
                // peak.
                if (sortedPoints[i].Y > peakValue)
                {
                    peakValue = sortedPoints[i].Y;
                    peakIndex = i;
                }
            }

            // 如果顶点在两端，直接判定失败
            if (peakIndex == 0 || peakIndex == sortedPoints.Count - 1)
                return false;

            // 3. 检查左侧段是否单调递增
            if (!CheckMonotonic(sortedPoints, 0, peakIndex, peakValue, true))
                return false;

            // 4. 检查右侧段是否单调递减
            if (!CheckMonotonic(sortedPoints, peakIndex, sortedPoints.Count - 1, peakValue, false))
                return false;

            // 5. 所有条件满足
            return true;
        }

        #endregion

        #region Private

        private bool CheckMonotonic(List<System.Windows.Point> points, int start, int end, double peakValue, bool increasing)
        {
            // Each side needs at least three points, including the peak, so the curve needs at
            // least five points overall.
            if (end - start < 2)
            {
                return false;
            }

            double width = points[end].X - points[start].X;
            var window = points.GetRange(start, end - start + 1);
            double slope = CalculateSlope(window);
            // The slope times the width gives the fitted rise over the segment, relative to the
            // peak. For example, slope 2 over width 10 with peak 100 gives 0.2, which passes;
            // under 0.1 counts as flat and fails. A peak of 0 divides by zero.
            double ratio = Math.Abs(width * slope) / peakValue;
            if (ratio < 0.1)
            {
                return false;
            }
            if (increasing)
            {
                if (slope < 0)
                    return false;
            }
            else
            {
                if (slope > 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Least-squares slope. It returns 0 for fewer than two points or when all X are equal, and
        /// the caller then treats that segment as flat.
        /// </summary>
        private double CalculateSlope(List<System.Windows.Point> window)
        {
            int n = window.Count;
            if (n < 2) return 0;

            double sumX = 0, sumY = 0, sumXY = 0, sumX2 = 0;
            for (int i = 0; i < n; i++)
            {
                double x = window[i].X;
                double y = window[i].Y;

                sumX += x;
                sumY += y;
                sumXY += x * y;
                sumX2 += x * x;
            }

            double denominator = n * sumX2 - sumX * sumX;
            if (denominator == 0) return 0;

            double slope = (n * sumXY - sumX * sumY) / denominator;
            return slope;
        }

        #endregion
    }
}
