/*
 * Suggests the next calibration point for a gauge from its lower and upper range values and its
 * accuracy. Predict asks CalScales for a full list of points and picks the point next to the
 * measured value. Only when no list can be built does Predict extrapolate from the points already
 * checked. CalScales first picks the dial or the precise table by accuracy and stores that choice
 * in a field that IsCheckedList reads afterwards. Ranges that touch zero or are symmetric about it
 * are split into equal steps chosen by ScaleStep and IsOnlyZeroOrOne. Other ranges are matched
 * against the tables after scaling by a power of ten.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Cal2.DomainModel;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// 检验点推荐辅助类，根据量程和准确度推荐检验点。
    /// </summary>
    public class UUTPointProfileHelper
    {
        #region 私有成员

        /// <summary>
        /// Point table used when accuracy is NaN or at least 0.01, keyed first by lower range value
        /// and then by upper range value; both tables hold only the -0.1 lower key with seven upper
        /// keys, and each list is ascending and ends at its upper key.
        /// </summary>
        private readonly Dictionary<double, Dictionary<double, List<double>>> rangeScaleMapDialGauge = new Dictionary<double, Dictionary<double, List<double>>>
        {
            {-0.1, new Dictionary<double, List<double>>
                {
                    {0.9,  new List<double> { -0.1, 0,0.2,0.4,0.6,0.8,0.9}},//1
                    {0.06, new List<double> { -0.1,-0.06,-0.02,0,0.02,0.06}},//2
                    {1.5,  new List<double> { -0.1,0,0.4,0.8,1.2,1.5}},//3
                    {0.15, new List<double> { -0.1,-0.05,0,0.05,0.1,0.15}},//4
                    {2.4,  new List<double> { -0.1,0,0.5,1.0,1.5,2.0,2.4}},//5
                    {0.3,  new List<double> { -0.1,0,0.1,0.2,0.3}}, //6
                    {0.5,  new List<double> { -0.1,0,0.1,0.2,0.3,0.4,0.5}}//7
                } }
        };
        
        /// <summary>
        /// Denser point table for the same range keys, used when accuracy is below 0.01.
        /// </summary>
        private readonly Dictionary<double, Dictionary<double, List<double>>> rangeScaleMapPreciseGauge = new Dictionary<double, Dictionary<double, List<double>>>
        {
            {-0.1, new Dictionary<double, List<double>>
                {
                    {0.9, new List<double> { -0.1,0,0.1,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9}},//1
                    {0.06, new List<double> { -0.09,-0.08,-0.07,-0.06,-0.05,-0.04,-0.03,-0.02,-0.01,0,0.01,0.02,0.03,0.04,0.05,0.06}},//2
                    {1.5, new List<double>{ -0.1,0,0.1,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1,1.1,1.2,1.3,1.4,1.5}},//3
                    {0.15, new List<double>{ -0.1,-0.08,-0.06,-0.04,-0.02,0,0.02,0.04,0.06,0.08,0.1,0.12,0.14,0.15}},//4
                    {2.4, new List<double>{ -0.1,0,0.2,0.4,0.6,0.8,1.0,1.2,1.4,1.6,1.8,2,2.2, 2.4}},//5
                    {0.3, new List<double>{ -0.1,-0.06,-0.02,0,0.02,0.06,0.1,0.14,0.18,0.22,0.26,0.3}},//6
                    {0.5, new List<double>{ -0.1,-0.05,0,0.05,0.1,0.15,0.2,0.25,0.3,0.35,0.4,0.45,0.5}}//7
                } }
        };

        /// <summary>
        /// Points at one of the two tables and is reassigned on every CalScales call; since Entity
        /// hands one instance to all callers, this field is shared between them.
        /// </summary>
        private Dictionary<double, Dictionary<double, List<double>>> rangeScaleMap = null;

        private static readonly object syncObject = new object();

        private static volatile UUTPointProfileHelper entity = null;
        #endregion

        #region 构造函数

        public UUTPointProfileHelper()
        {

        }

        #endregion

        #region 内部属性

        /// <summary>
        /// Lazily creates one shared instance using double-checked locking on syncObject; the
        /// public constructor still allows separate instances.
        /// </summary>
        public static UUTPointProfileHelper Entity
        {
            get
            {
                if (UUTPointProfileHelper.entity == null)
                {
                    lock (syncObject)
                    {
                        if (UUTPointProfileHelper.entity == null)
                        {
                            UUTPointProfileHelper.entity = new UUTPointProfileHelper();
                        }
                    }
                }

                return UUTPointProfileHelper.entity;
            }
        }

        #endregion
        
        #region 公共方法

        /// <summary>
        /// Returns true with prePoint rounded to 5 decimals when a point could be suggested,
        /// otherwise false with prePoint 0; checkedPoints is only read when CalScales returns null.
        /// </summary>
        public bool Predict(double lrv, double urv, double accuracy, double realValue, List<double> checkedPoints, out double prePoint)
        {
            prePoint = 0;
            //第一步，推荐点
            List<double> preScale = CalScales(lrv, urv, accuracy);
            if (preScale != null)
            {
                // The measured value is inserted temporarily so that sorting places it between its
                // two neighbouring scale points.
                preScale.Add(realValue);
                preScale.Sort();
                int idx = preScale.IndexOf(realValue);
                // A value below every scale point gets the first point above it, and a value above
                // every point gets the last point below it.
                if (idx == 0)
                {
                    prePoint = (preScale[idx + 1]);
                }
                else if (idx == preScale.Count - 1)
                {
                    prePoint = (preScale[idx - 1]);
                }
                else
                {
                    // The nearer neighbour wins and a tie goes to the lower one; for example scale
                    // 0, 1, 2 and value 0.6 give distances 0.4 and 0.6, so 1 is suggested.
                    if (Math.Abs(preScale[idx + 1] - realValue) < Math.Abs(preScale[idx - 1] - realValue))
                    {
                        prePoint = (preScale[idx + 1]);
                    }
                    else
                    {
                        prePoint = preScale[idx - 1];
                    }
                }
                // Takes out the temporary value again so the returned list from CalScales is not
                // left holding it.
                preScale.Remove(realValue);
                prePoint = Math.Round(prePoint, 5);
                return true;
            }

            //第二步，检验点列表>1，将检验点列表增加一个
            if (checkedPoints.Count > 1)
            {
                // 求出检验点列表数值的增量
                double delta = Math.Round(checkedPoints[checkedPoints.Count - 1] - checkedPoints[checkedPoints.Count - 2], 5);
                // 增加一个检验点，不超过URV
                prePoint = Math.Min(Math.Round(checkedPoints[checkedPoints.Count - 1] + delta, 5), urv);
                // The last step between checked points is repeated but capped at urv, for example
                // points 0, 2.5, 5 with urv 6 give 5 + 2.5 = 7.5, capped to 6.
                return true;
            }

            // Reached when no scale exists and fewer than two points have been checked.
            return false;
        }

        /// <summary>
        /// Returns the recommended points for the range, or null when neither the equal-step rule
        /// nor any table entry fits.
        /// </summary>
        public List<double> CalScales(double lrv, double urv, double accuracy)
        {
            // NaN accuracy falls to the dial table, the same as any accuracy of 0.01 or more.
            if (!double.IsNaN(accuracy) && accuracy < 0.01)
            {
                rangeScaleMap = rangeScaleMapPreciseGauge;
            }
            else
            {
                rangeScaleMap = rangeScaleMapDialGauge;
            }

            if (IsLinearScale(lrv, urv))
            {
                return GetLinearScale(lrv, urv, accuracy);
            }
            else
            {
                double zoom = 1;
                // IsCheckedList finds a power-of-ten factor relating lrv and urv to a table key
                // pair; it must run after rangeScaleMap is chosen above.
                if (IsCheckedList(lrv, urv, out zoom))
                {
                    List<double> preScale = new List<double>();
                    // Divides by the factor to recover the table keys, rounding so values such as
                    // -10 / 100 match the key -0.1 exactly.
                    double oldUrv = Math.Round(urv / zoom, 5);
                    double oldLrv = Math.Round(lrv / zoom, 5);
                    for (int i = 0; i < rangeScaleMap[oldLrv][oldUrv].Count; i++)
                    {
                        // Table points are scaled back up without rounding; for example lrv -10,
                        // urv 90 on the dial table give zoom 100 and points -10, 0, 20, 40, 60,
                        // 80, 90.
                        preScale.Add(rangeScaleMap[oldLrv][oldUrv][i] * zoom);
                    }
                    return preScale;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 是否是0值到N值的线性区间
        /// </summary>
        /// <param name="lrv"></param>
        /// <param name="urv"></param>
        /// <returns></returns>
        private bool IsLinearScale(double lrv, double urv)
        {
            // True when either end is zero or the ends are opposites such as -0.5 and 0.5; such
            // ranges are split into equal steps instead of using the tables.
            if (lrv == 0 || urv == 0)
                return true;
            else if (lrv + urv == 0)
                return true;
            else
                return false;
        }

        #region 与0成线性比例的区间处理

        /// <summary>
        /// Builds count evenly spaced points from lrv and then appends urv; for example 0 to 1.6
        /// with the dial table gives step 0.4 and points 0, 0.4, 0.8, 1.2, 1.6.
        /// </summary>
        private List<double> GetLinearScale(double lrv, double urv, double accuracy)
        {
            lrv = Math.Round(lrv, 5);
            urv = Math.Round(urv, 5);
            double step;
            int count;
            step = ScaleStep(urv - lrv, accuracy, out count);
            // A range that matches none of the divisor patterns in ScaleStep yields no scale, for
            // example -1 to 1 with a span of 2.
            if (count == 0)
                return null;
            List<double> preScale = new List<double>();
            for (int i = 0; i < count; i++)
            {
                preScale.Add(Math.Round(lrv + step * i, 5));
            }

            // urv is appended rather than computed so the last point equals it exactly despite
            // rounding.
            preScale.Add(urv);

            return IsExistZero(preScale);
        }

        /// <summary>
        /// 如果0点不存在添加0点，存在则无需添加
        /// </summary>
        /// <param name="preScale"></param>
        /// <returns></returns>
        private List<double> IsExistZero(List<double> preScale)
        {
            // Inserts 0 once, at the first pair of neighbours whose signs differ; -0.5 to 0.5 in
            // steps of 0.2 gives -0.5, -0.3, -0.1, 0.1, 0.3, 0.5, so 0 goes between -0.1 and 0.1.
            if (preScale.IndexOf(0) != -1)
            {
                return preScale;
            }
            else
            {
                for (int i = 0; i < preScale.Count - 1; i++)
                {
                    if (preScale[i] * preScale[i + 1] < 0)
                    {
                        preScale.Insert(i + 1, 0);
                        break;
                    }
                }
                return preScale;
            }
        }

        /// <summary>
        /// Returns the step size and reports the number of intervals through the out parameter; the
        /// divisors are tried in the order 6, 10, 16, 4, 25, 24 and the first match wins.
        /// </summary>
        private double ScaleStep(double range, double accuracy, out int step)
        {
            step = 0;
            // For example a span of 0.6 divided by 6 is 0.1, so the dial table uses 6 intervals of
            // 0.1 and the precise table uses 12 intervals of 0.05.
            if (IsOnlyZeroOrOne(range, 6))
            {
                step = (double.IsNaN(accuracy) || accuracy >= 0.01) ? 6 : 12;
                return range / step;
            }
            else if (IsOnlyZeroOrOne(range, 10))
            {
                step = (double.IsNaN(accuracy) || accuracy >= 0.01) ? 5 : 10;
                return range / step;
            }
            else if (IsOnlyZeroOrOne(range, 16))
            {
                step = (double.IsNaN(accuracy) || accuracy >= 0.01) ? 4 : 16;
                return range / step;
            }
            else if (IsOnlyZeroOrOne(range, 4))
            {
                step = (double.IsNaN(accuracy) || accuracy >= 0.01) ? 4 : 10;
                return range / step;
            }
            else if (IsOnlyZeroOrOne(range, 25))
            {
                if (double.IsNaN(accuracy) || accuracy >= 0.01)
                {
                    step = 5;
                    return range / step;
                }
                else
                {
                    step = 12;
                    // The precise case divides a changed span instead: each digit 5 in the text of
                    // the span becomes 4, so 2.5 becomes 2.4 and the step is 0.2, while urv stays
                    // 2.5 as the last point.
                    return double.Parse(range.ToString().Replace('5', '4')) / 12;
                }
            }
            else if (IsOnlyZeroOrOne(range, 24))
            {
                step = (double.IsNaN(accuracy) || accuracy >= 0.01) ? 6 : 12;
                return range / step;
            }
            // Zero intervals tells GetLinearScale that no equal-step scale applies.
            return 0;
        }

        /// <summary>
        /// 检查range/presetScaleNum的数字是否只由一个1和若干个0组成
        /// </summary>
        /// <param name="range"></param>
        /// <param name="presetScaleNum"></param>
        /// <returns></returns>
        private bool IsOnlyZeroOrOne(double range, double presetScaleNum)
        {
            // True when range divided by presetScaleNum prints as a 1 followed only by zeros, such
            // as 10 or 100, or as zeros ending in 1, such as 0.1 or 0.001; a negative quotient is
            // rejected because its minus sign is not a zero.
            if (range == 0)
                return false;

            range = Math.Round(range, 4);
            double result = range / presetScaleNum;
            // The check works on the decimal text of the quotient, with the first decimal point
            // removed, so 0.16 becomes the characters 0, 1, 6 and fails both patterns.
            List<char> reslist = result.ToString().ToCharArray().ToList();
            if (reslist.IndexOf('.') > 0)
            {
                reslist.Remove('.');
            }

            if (reslist[0] == '1')
            {
                for (int i = 0; i < reslist.Count; i++)
                {
                    if (i == 0)
                        continue;
                    if (reslist[i] != '0')
                        return false;
                }
                return true;
            }
            else if (reslist[reslist.Count - 1] == '1')
            {
                // Walks back from the trailing 1, so 0.01 (characters 0, 0, 1) passes while 0.11
                // fails.
                for (int i = reslist.Count - 1; i >= 0; i--)
                {
                    if (i == reslist.Count - 1)
                        continue;
                    if (reslist[i] != '0')
                        return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 与非0成线性比例且正负量程相等的区间处理

        /// <summary>
        /// Reports whether lrv and urv, either as given or divided by a power-of-ten factor, match
        /// a key pair in rangeScaleMap; zoom stays 1 on an exact match.
        /// </summary>
        private bool IsCheckedList(double lrv, double urv, out double zoom)
        {
            zoom = 1;
            Dictionary<double, List<double>> lowList=new Dictionary<double, List<double>>();
            List<double> checkedList = new List<double>();
            if (rangeScaleMap.TryGetValue(lrv, out lowList))
            {
                if (lowList.TryGetValue(urv, out checkedList))
                {
                    return true;
                }
            }

            // For each outer key, a quotient lrv / key that is a power of ten becomes the zoom
            // factor; -10 against key -0.1 gives 100, then the lookup tries -0.1 and urv / 100.
            foreach (var key in rangeScaleMap.Keys)
            {
                if (IsOnlyZeroOrOne(lrv, key))
                {
                    zoom = Math.Round(lrv / key, 5);
                    if (rangeScaleMap.TryGetValue(Math.Round(lrv / zoom, 5), out lowList))
                    {
                        if (lowList.TryGetValue(Math.Round(urv / zoom, 5), out checkedList))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion
        #endregion
    }
}
