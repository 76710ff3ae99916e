/*
 * Finds extreme values in lists of readings: the signed value with the largest or smallest
 * magnitude, the largest magnitude itself, and the largest signed deviation from a reference. Each
 * extreme-value method first copies its input through RemoveNaNValue or RemoveNaNAndNullValue, so
 * NaN and null entries are ignored and the caller's list is left unchanged. A list with nothing
 * left after filtering yields NaN, and a null list throws inside the filter. The two overloads
 * taking a ref bool also report when the chosen extreme has an opposite-signed partner of equal
 * magnitude.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.ACal.Dto.Base.Rounds
{
    /// <summary>
    /// 数据计算器
    /// </summary>
    public static class DataCalculator
    {
        /// <summary>
        /// 获得最大示值误差
        /// </summary>
        /// <param name="reference">参考值</param>
        /// <param name="indicators">示值列表</param>
        /// <returns>最大示值误差</returns>
        public static double GetMaxIndicatedError(double reference, List<double> indicators)
        {
            indicators = RemoveNaNValue(indicators);//去掉NaN值
            double maxValue = double.NaN;
            for (int i = 0; i < indicators.Count; i++)
            {
                // Keeps the signed deviation with the greatest magnitude. The i == 0 test seeds
                // it, because any comparison with the NaN seed is false. Ties keep the earlier
                // reading. Example: reference 100 and readings [100.2, 99.7] give deviations 0.2
                // and -0.3, so about -0.3 is returned.
                if (i == 0 || Math.Abs(maxValue) < Math.Abs(indicators[i] - reference))
                    maxValue = indicators[i] - reference;
            }
            return maxValue;
        }

        #region 绝对最值计算

        /// <summary>
        /// 求绝对值最大数
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最大数</returns>
        public static double GetAbsMaxValue(this List<double> values)
        {
            values = RemoveNaNValue(values);//去掉NaN值
            double maxValue = double.NaN;
            for (int i = 0; i < values.Count; i++)
            {
                // Strict < keeps the first of equal magnitudes: [2, -2] returns 2, while [-2, 2]
                // returns -2.
                if (i == 0 || Math.Abs(maxValue) < Math.Abs(values[i]))
                    maxValue = values[i];
            }
            return maxValue;
        }

        /// <summary>
        /// 求绝对值最大数
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最大数</returns>
        public static double GetAbsMaxValue(this List<double?> values)
        {
            // Nulls and NaN are dropped together, so [null, -4, 3] is searched as [-4, 3] and
            // returns -4.
            List<double> list = RemoveNaNAndNullValue(values);//去掉NaN值
            double maxValue = double.NaN;
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0 || Math.Abs(maxValue) < Math.Abs(list[i]))
                    maxValue = list[i];
            }
            return maxValue;
        }

        /// <summary>
        /// 获取绝对值最大误差
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最大误差，如果最大值与最小值和为0，则返回正数，isMinAndMaxEqual返回true</returns>
        public static double GetAbsMaxValue(List<double> values, ref bool isMinAndMaxEqual)
        {
            //获取有效数据范围
            values = RemoveNaNValue(values);//去掉NaN值
            // An empty list after filtering returns NaN and leaves the flag untouched.
            if (values == null || values.Count == 0) return double.NaN;
            //找出最大数和最小数
            double max = values.Max();
            double min = values.Min();
            // The product test requires opposite signs, so [0, 0] does not set the flag. The flag
            // is only ever set to true here, so the caller must start it at false. Example: [-2,
            // 1, 2] sets it, and the tie rule below then returns 2.
            if ((max * min) < 0 && (max + min) == 0d) isMinAndMaxEqual = true;
            //获得绝对值最大数，如果绝对值相同取最大值
            if (Math.Abs(max) >= Math.Abs(min)) return max;
            return min;
        }

        #endregion

        #region 绝对最小值计算

        /// <summary>
        /// 求绝对值最小数
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最小数</returns>
        public static double GetAbsMinValue(List<double> values)
        {
            values = RemoveNaNValue(values);//去掉NaN值
            double minValue = double.NaN;
            for (int i = 0; i < values.Count; i++)
            {
                // Strict > keeps the first of equal magnitudes, so [0.5, -0.5] returns 0.5. A zero
                // anywhere wins, since no magnitude is smaller.
                if (i == 0 || Math.Abs(minValue) > Math.Abs(values[i]))
                    minValue = values[i];
            }
            return minValue;
        }

        /// <summary>
        /// 求绝对值最小数
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最小数</returns>
        public static double GetAbsMinValue(List<double?> values)
        {
            List<double> list = RemoveNaNAndNullValue(values);//去掉NaN值
            double minValue = double.NaN;
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0 || Math.Abs(minValue) > Math.Abs(list[i]))
                    minValue = list[i];
            }
            return minValue;
        }

        /// <summary>
        /// 获取绝对最小误差
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最小误差，如果最小值与最大值和为0，则返回负数，isMinAndMaxEqual返回true</returns>
        public static double GetAbsMinValue(List<double> values, ref bool isMinAndMaxEqual)
        {
            //获取有效数据范围
            values = RemoveNaNValue(values);//去掉NaN值
            if (values == null || values.Count == 0) return double.NaN;
            //找出最大数和最小数
            IEnumerable<double> positiveValues = values.Where(t => t >= 0);
            IEnumerable<double> negativeValues = values.Where(t => t < 0);
            double min = double.NaN;
            double max = double.NaN;
            // Either side may be empty, leaving its candidate NaN. The checks below then return
            // the other candidate without touching the flag; the list is non-empty, so at least
            // one candidate is set.
            if (positiveValues.Any()) min = positiveValues.Min();
            if (negativeValues.Any()) max = negativeValues.Max();
            //获得绝对值最小数，如果绝对值相同，取负数，这样是不合格的数据最多的情况
            if (double.IsNaN(max)) return min;
            else if (double.IsNaN(min)) return max;
            // With [-0.2, 0.2, 0.5], both magnitudes are 0.2, so the flag is set and -0.2 (the
            // negative one) is returned.
            if ((max + min) == 0d) isMinAndMaxEqual = true;
            if (Math.Abs(max) <= Math.Abs(min)) return max;
            return min;
        }

        /// <summary>
        /// 求绝对值最大数
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最大数</returns>
        public static double GetMaxAbsValue(List<double> values)
        {
            values = RemoveNaNValue(values);//去掉NaN值
            double maxabs = double.NaN;
            double tmp;
            foreach (var item in values)
            {
                tmp = Math.Abs(item);
                // Returns the magnitude itself, never negative: [-3, 2] gives 3, where
                // GetAbsMaxValue gives -3. The IsNaN test replaces the NaN seed on the first item.
                maxabs = maxabs < tmp || double.IsNaN(maxabs) ? tmp : maxabs;
            }
            return maxabs;
        }

        /// <summary>
        /// 求绝对值最大数
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>绝对值最大数</returns>
        public static double GetMaxAbsValue(List<double?> values)
        {
            List<double> list = RemoveNaNAndNullValue(values);//去掉NaN值
            double maxabs = double.NaN;
            double tmp;
            foreach (var item in list)
            {
                tmp = Math.Abs(item);
                maxabs = maxabs < tmp || double.IsNaN(maxabs) ? tmp : maxabs;
            }
            return maxabs;
        }

        #endregion

        /// <summary>
        /// 数组中是否包含NaN
        /// </summary>
        /// <param name="values">有效数据</param>
        /// <returns>包含NaN返回true</returns>
        public static bool ContainNaN(List<double> values)
        {
            // Stops at the first NaN. An empty list returns false.
            for (int i = 0; i < values.Count; i++)
            {
                if (double.IsNaN(values[i])) return true;
            }
            return false;
        }

        /// <summary>
        /// 去掉NaN值
        /// </summary>
        /// <param name="values">数据</param>
        /// <returns>去掉NaN值后的数据列表</returns>
        public static List<double> RemoveNaNValue(List<double> _values)
        {
            // Builds a new list, so the argument is not modified and order is kept. Infinities
            // pass through, because only NaN is tested.
            List<double> list = new List<double>();
            foreach (var item in _values)
            {
                if (!double.IsNaN(item))//判断是否为NaN
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// 去掉可以转换成Double的无效数据，包括Null值
        /// </summary>
        /// <param name="_values">Double数据</param>
        /// <returns>去掉空数据后的Double数据</returns>
        public static List<double> RemoveNaNAndNullValue(List<double?> _values)
        {
            List<double> list = new List<double>();
            foreach (var item in _values)
            {
                // Drops both null and NaN entries, so [1, null, NaN, 2] becomes [1, 2].
                if (item.HasValue && !double.IsNaN(item.Value))//判断是否为NaN
                {
                    list.Add(item.Value);
                }
            }
            return list;
        }
    }
}
