/*
 * Builds one-way calibration points for a digital indicator profile by cutting a range into
 * round-numbered steps. GetOneWayCalibrationPoints orders the bounds and treats the negative and
 * positive parts separately. For each part it asks DetermineStep for a step size and has
 * DivideRange turn the part into a list of values that includes both of its bounds. A positive
 * value that matches an existing point's SetPoint is skipped. ToString adds a localized line to
 * the inherited description when display-value checking is on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.Wpf.CommonResx;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    [Serializable]
    public class Pro_Digital_IndicatorCalibrationProfile : Pro_SwitchCalibrationProfile, ITC_Compensate
    {
        /// <summary>
        /// Turns on the inherited IsShowConverselyCal flag for every new instance.
        /// </summary>
        public Pro_Digital_IndicatorCalibrationProfile()
        {
            this.IsShowConverselyCal = true;
        }

        private bool _IsCheckDisplayValue;

        public bool IsCheckDisplayValue
        {
            get { return _IsCheckDisplayValue; }
            set { SetPropertyValue(ref _IsCheckDisplayValue,value,() =>IsCheckDisplayValue); }
        }

        private bool _IsCalculatedWithResolution;
        /// <summary>
        /// 步距计算时与分辨率值进行比较
        /// </summary>
        public bool IsCalculatedWithResolution
        {
            get { return _IsCalculatedWithResolution; }
            set { SetPropertyValue(ref _IsCalculatedWithResolution,value,() =>IsCalculatedWithResolution); }
        }

        /// <summary>
        /// 获取单向校准点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double min, double max, string unit, int pointCount)
        {
            // Accepts reversed bounds by swapping them, so (20, -10) is handled as (-10, 20).
            if (max < min)
            {
                double temp = min;
                min = max;
                max = temp;
            }
            // True only when the bounds lie strictly on opposite sides of zero; a bound equal to 0
            // makes the product 0, and each part then gets its own step.
            bool IsZeroTurningPoint = (min*max) < 0;
            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            if (min < 0)
            {
                double negativeMax = Math.Min(max, 0);
                // A range crossing zero picks one step from its whole span for both sides.
                double stepHest = IsZeroTurningPoint ? DetermineStep(max - min) : DetermineStep(negativeMax - min);
                List<double> negativePoints = DivideRange(min, negativeMax, stepHest);
                negativePoints.ForEach(p => points.Add(new CalibrationPointInfo(p,unit)));
            }
            if (max > 0)
            {
                double positiveMin = Math.Max(min, 0);
                double stepHest = IsZeroTurningPoint ? DetermineStep(max - min) : DetermineStep(max - positiveMin);
                // For min -10 and max 20 the shared step is 5, so the negative part gives -10, -5,
                // 0 and this part gives 0, 5, 10, 15, 20. The check below compares SetPoint values
                // exactly and skips a value already listed.
                List<double> positivePoints = DivideRange(positiveMin, max, stepHest);
                foreach (double pPoint in positivePoints)
                {
                    if (points.Any(t => t.SetPoint == pPoint))
                        continue;
                    points.Add(new CalibrationPointInfo(pPoint,unit));
                }
            }
            return points;
        }
        /// <summary>
        /// Expects a positive step and returns both range bounds plus the step multiples between
        /// them. For (2, 13, 5), start is 5 and end is 10, so 5 is added and the loop adds nothing.
        /// Then 10 and 13 follow, and 2 is inserted first, giving 2, 5, 10, 13.
        /// </summary>
        private static List<double> DivideRange(double rangeMin, double rangeMax, double step)
        {
            List<double> points = new List<double>();
            //处理起点 (找到第一个大于等于rangeMin的step的整数倍)
            double startPoint = Math.Ceiling(rangeMin / step) * step;
            if (startPoint > rangeMax)
                startPoint = rangeMin; //防止rmax和rmin差值小于step造成的,起点>终点
            //处理终点 (找到最后一个小于等于rangeMax的step的整数倍)
            double endPoint = Math.Floor(rangeMax/step)*step;
            if (endPoint < rangeMin)  //同起点
                endPoint = rangeMax;
            //处理中间点
            double p = startPoint;
            //若起点与rangeMin不相等,则加入起点
            if (Math.Abs(p-rangeMin) >1e-10)
            {
                points.Add(p);
            }
            // For (1, 3, 5) no multiple lies inside, so start falls back to 1 and end to 3. p then
            // jumps to 6, and the result is 1, 3.
            p += step;
            //加入起点与终点之间step的整数倍点
            while (p < endPoint)
            {
                if (!points.Contains(p))  //不包含也加入 以防px/step产生奇异数造成的抛锚
                    points.Add(p);
                p += step;
            }
            //终点不等于rangeMin 且不等于rangeMax 且不在list中,终点add
            if (endPoint !=rangeMin && endPoint!=rangeMax && !points.Contains(endPoint))
            {
                points.Add(endPoint);
            }
            //第5步rmax不等于rmin,且不在points中,则rmax加入list
            if (rangeMax !=rangeMin && !points.Contains(rangeMax))
            {
                points.Add(rangeMax);
            }
            //若list非空,首个点与rangeMin不相近,且list中不含rangeMin, 则rangeMin加到list首位
            if (points.Count > 0 && (Math.Abs(points[0]-rangeMin) > 1e-10) && !points.Contains(rangeMin))
            {
                points.Insert(0,rangeMin);

            }
            else if (points.Count == 0) //若list为空,则只加入rangeMin
            {
                points.Add(rangeMin);
            }
            return points;
        }
        /// <summary>
        /// 根据量程自动确定校准点间的步距：
        /// 优先选取使分点数在5到8之间的步距，否则按量程大小返回10、20、50、100或200。
        /// </summary>
        public double DetermineStep(double range)
        {
            // A zero range returns 0 before the absolute value is taken, and a negative range is
            // then handled by its magnitude.
            if (range ==0)
                return 0;
            double[] steps = { 0.01, 0.1, 1, 10, 100,
                                            0.02,0.2,2,20,200,
                                        0.05,0.5,5,50,500};
            range = Math.Abs(range);
            foreach (double step in steps)
            {
                int divideCount = (int) Math.Ceiling(range/step) + 1;

                if (divideCount >= 5 && divideCount <= 8)
                {
                    return step;
                }
            }
            // Reached only when no candidate fits. Range 5000 is one such case, where even 500
            // gives 11 points, and it ends in the last branch with 200.
            if (range <= 60)
            {
                return 10;
            }
            else if (range <= 120)
            {
                return 20;
            }
            else if (range <= 300)
            {
                return 50;
            }
            else if (range < 1000)
            {
                return 100;
            }
            else
            {
                return 200;
            }
        }
        /// <summary>
        /// Builds on the inherited text, so any switch summary from the base comes first and the
        /// display-value line follows it.
        /// </summary>
        public override string ToString()
        {
            string ResultName = base.ToString();
            //数显计算步距
            if (IsCheckDisplayValue)
            {
                ResultName += "\r\n";
                ResultName += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CALCUATEDISPLAYVALUE");
            }
            return ResultName;
        }
    }
}
