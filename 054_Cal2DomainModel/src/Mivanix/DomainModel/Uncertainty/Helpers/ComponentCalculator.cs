/*
 * Computes standard deviations by the Bessel formula or, for samples of fewer than 10 values, by
 * the range method. It also pools several groups into one combined deviation. Each method reports
 * success as a bool and the value through an out parameter, turning any exception into false with
 * NaN.
 */
using Cal2.DomainModel.Uncertainty.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.Uncertainty.Helpers
{
    /// <summary>
    /// 分量计算器
    /// </summary>
    public class ComponentCalculator
    {
        /// <summary>
        /// Range divisors for 2 to 9 values: a sample of n values uses RangeCoefficient[n - 2], so
        /// 3 values divide the range by 1.69.
        /// </summary>
        public static readonly double[] RangeCoefficient = new double[] { 1.13, 1.69, 2.06, 2.33, 2.53, 2.7, 2.85, 2.97 };
        /// <summary>
        /// Degrees of freedom credited to a range-method sample of n values, read at
        /// DegreeOfFreedom[n - 2], so 3 values count as 1.8.
        /// </summary>
        public static readonly double[] DegreeOfFreedom = new double[] { 0.9, 1.8, 2.7, 3.6, 4.5, 5.3, 6, 6.8 };
        /// <summary>
        /// 计算A类分量
        /// </summary>
        /// <param name="component"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TypeAComponentCalculate(TypeAComponentData component, out double result)
        {
            result = Double.NaN;

            return true;
        }
        /// <summary>
        /// 计算B类分量
        /// </summary>
        /// <param name="component"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TypeBComponentCalculate(TypeBComponentData component, out double result)
        {
            result = Double.NaN;
            return true;
        }

        /// <summary>
        /// 计算合并标准差
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="CalculateType"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool CalculateConsolidatedStandardDeviation(List<List<double>> datas, StandardDeviationCalculateType CalculateType, out double result)
        {
            try
            {
                result = Double.NaN;

                List<double> totalDatas = new List<double>();
                List<double> totalDegreeOfFreedoms = new List<double>();

                double singleResult = Double.NaN;
                foreach (List<double> item in datas)
                {
                    if (CalculateStandardDeviation(item, CalculateType, out singleResult))
                    {
                        // Each group's variance is weighted by its degrees of freedom. This is n -
                        // 1 for Bessel and for range samples of 10 or more, otherwise the table
                        // value, matching the branch CalculateStandardDeviation took.
                        if (CalculateType == StandardDeviationCalculateType.RangeMethod && item.Count < 10)
                        {
                            totalDatas.Add((Math.Pow(singleResult, 2)) * DegreeOfFreedom[item.Count - 2]);
                            totalDegreeOfFreedoms.Add(DegreeOfFreedom[item.Count - 2]);
                        }
                        else
                        {
                            totalDatas.Add((Math.Pow(singleResult, 2)) * (item.Count - 1));
                            totalDegreeOfFreedoms.Add((item.Count - 1));
                        }
                    }
                    else
                    {
                        // One failing group stops the pooling, leaving result at NaN.
                        return false;
                    }
                }

                // Bessel example: groups of 3 values with deviations 1 and 2 give sqrt((1·2 + 4·2)
                // / (2 + 2)) = sqrt(2.5) ≈ 1.581. An empty list gives 0/0, which is NaN without an
                // exception.
                result = Math.Sqrt(totalDatas.Sum() / totalDegreeOfFreedoms.Sum());
                
            }
            catch
            {
                result = Double.NaN;
                return false;
            }
            return true;
        }
        /// <summary>
        /// 计算标准差
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="CalculateType"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool CalculateStandardDeviation(List<double> datas, StandardDeviationCalculateType CalculateType, out double result)
        {
            try
            {
                result = Double.NaN;
                // An empty list makes Average throw, which lands in the catch and returns false.
                Double average = datas.Average();
                if (CalculateType == StandardDeviationCalculateType.RangeMethod && datas.Count < 10)
                {
                    // Range example: {1, 2, 3} gives (3 - 1) / 1.69 ≈ 1.183; a single value
                    // indexes -1 and fails through the catch.
                    result = (datas.Max() - datas.Min()) / RangeCoefficient[datas.Count - 2];
                }
                else
                {
                    // Bessel example: {1, 2, 3} has mean 2 and squared deviations summing to 2, so
                    // sqrt(2 / 2) = 1. A single value gives 0/0, which is NaN, and the method
                    // still returns true.
                    result = Math.Sqrt(datas.Sum(t => (Math.Pow(t - average, 2))) / (datas.Count - 1));
                }

            }
            catch
            {
                result = Double.NaN;
                return false;
            }
            return true;
        }

    }
}
