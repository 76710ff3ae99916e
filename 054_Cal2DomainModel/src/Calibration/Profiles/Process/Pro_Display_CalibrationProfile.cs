/*
 * Display calibration profile whose one-way points come from a step size chosen for the range,
 * ignoring the requested point count. GetOneWayCalibrationPoints splits the range at zero and
 * picks a step with DetermineStep. It fills each side with DivideRange, which places points on
 * multiples of the step between the exact ends. The positive side skips values the negative side
 * already added, so zero appears once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Mvvm;

using Cal2.Device.Interfaces;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    [Serializable]
    public class Pro_Display_CalibrationProfile : ProcessCalibrationProfile , ITC_Compensate
    {
        public Pro_Display_CalibrationProfile()
            : base()
        {
        }

        #region 属性
        /// <summary>
        /// A plain stored value here; changing it triggers no other work in this class.
        /// </summary>
        private int _ChannelsCount = 1;
        public int ChannelsCount
        {
            get { return _ChannelsCount; }
            set { base.SetPropertyValue(ref _ChannelsCount, value, () => ChannelsCount); }
        }


        private Visibility _CalModeVisibility;
        public Visibility CalModeVisibility
        {
            get { return _CalModeVisibility; }
            set { base.SetPropertyValue(ref _CalModeVisibility, value, () => CalModeVisibility); }
        }

        #endregion

        #region 自动计算点

        /// <summary>
        /// 根据最小值，最大值和步长计算校准点，具有以下特点：
        /// 点个数不超过8个，但不小于5个
        /// 全部点的步长一致
        /// 当范围的最小值与最大值异号时有零点，否则没有
        /// </summary>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        /// <param name="unit">单位</param>
        /// <param name="pointCount">校准点的个数,无效</param>
        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double min, double max, string unit, int pointCount)
        {


            // Orders the ends so a range given high-to-low is handled like low-to-high. isCross is
            // false when either end is exactly zero.
            if (max < min)
            {
                double temp = min;
                min = max;
                max = temp;
            }
            //跨零点
            bool isCross = (min * max < 0);

            ObservableCollection<CalibrationPointInfo> list = new ObservableCollection<CalibrationPointInfo>();
            if (min < 0)
            {
                // The negative side ends at zero when the range crosses zero, otherwise at max.
                double range2 = Math.Min(max, 0);
                // A range that crosses zero picks one step from its whole span for both sides; a
                // wholly negative range picks its step from its span.
                var step = isCross ? DetermineStep(max - min) : DetermineStep(range2 - min);
                var points = DivideRange(min, range2, step);
                points.ForEach(p => list.Add(new CalibrationPointInfo(p, unit)));
            }
            // Worked case -50..100: span 150 gets step 50 from the fallback in DetermineStep. The
            // negative side gives -50,0, the positive side gives 0,50,100, and the merged result
            // is -50,0,50,100.
            if (max > 0)
            {
                // The positive side starts at zero when the range crosses zero, otherwise at min.
                var range1 = Math.Max(min, 0);
                var step = isCross ? DetermineStep(max - min) : DetermineStep(max - range1);
                var points = DivideRange(range1, max, step);
                foreach (var pPoint in points)
                {
                    // Zero closes the negative side and opens the positive one, so this exact
                    // comparison keeps it once.
                    if (list.Any(t => t.SetPoint == pPoint))
                    {
                        continue;
                    }
                    list.Add(new CalibrationPointInfo(pPoint, unit));
                }
            }
            return list;

        }

        /// <summary>
        /// 依步长划分一个范围以获得校准点
        /// </summary>
        private static List<double> DivideRange(double rangeMin, double rangeMax, double step)
        {
            // Returns ascending points: rangeMin, each multiple of step strictly inside the range,
            // then rangeMax. For 3..97 with step 20, the bounds are 20 and 80, giving
            // 3,20,40,60,80,97.
            List<double> dest = new List<double>();

            double firstPointBound = Math.Ceiling(rangeMin / step) * step;
            // If no multiple of step lies in the range, each bound falls back to a range end.
            if (firstPointBound > rangeMax) firstPointBound = rangeMin;
            double lastPointBound = Math.Floor(rangeMax / step) * step;
            if (lastPointBound < rangeMin) lastPointBound = rangeMax;

            double tmp = firstPointBound;
            // A first multiple equal to rangeMin is skipped here, because rangeMin is inserted at
            // the front later.
            if (Math.Abs(tmp - rangeMin) > 1e-10)
            {
                dest.Add(tmp);
            }
            tmp += step;
            // Adds the multiples lying strictly between the first and last bounds.
            while (tmp < lastPointBound)
            {
                if (!dest.Contains(tmp)) dest.Add(tmp);
                tmp += step;
            }

            // The last multiple is added unless it equals an end, since the following checks
            // supply the ends.
            if (lastPointBound != rangeMin && lastPointBound != rangeMax && !dest.Contains(lastPointBound))
            {
                dest.Add(lastPointBound);
            }
            if (rangeMax != rangeMin && !dest.Contains(rangeMax))
            {
                dest.Add(rangeMax);
            }
            // rangeMin goes in front unless the first point already matches it within 1e-10. A
            // list that is still empty, as when rangeMin equals rangeMax, gets rangeMin alone.
            if (dest.Count > 0 && Math.Abs(dest[0] - rangeMin) > 1e-10 && !dest.Contains(rangeMin))
            {
                dest.Insert(0, rangeMin);
            }
            else if (dest.Count == 0)
            {
                dest.Add(rangeMin);
            }
            return dest;
        }
        #region
        /// <summary>
        /// Tries the candidates as 1-, 2- and 5-series, smallest decade first, and returns the
        /// first whose count ceil(range/step)+1 lies from 5 to 8. For 100, it rejects 1 (101), 10
        /// (11), 100 (2), 0.02, 0.2 and 2 (51), then takes 20 (6 points). The sign of range is
        /// ignored, and 0 returns 0.
        /// </summary>
        public double DetermineStep(double range)
        {
            if (range == 0) return 0;

            range = Math.Abs(range);
            double[] steps = new double[] { 0.01, 0.1, 1, 10, 100, 0.02, 0.2, 2, 20, 200, 0.05, 0.5, 5, 50, 500 };
            foreach (var step in steps)
            {
                var pointCount = (int)(Math.Ceiling(range / step)) + 1;
                if (pointCount >= 5 && pointCount <= 8) return step;
            }

            // Reached when no candidate gives 5 to 8 points. For example, 150 gets 9 points from
            // step 20 and 4 from step 50, and returns 50 here.
            if (range <= 60) return 10;
            else if (range <= 120) return 20;
            else if (range <= 300) return 50;
            else if (range < 1000) return 100;
            else return 200;
        }



        #endregion



        #endregion
    }

}
