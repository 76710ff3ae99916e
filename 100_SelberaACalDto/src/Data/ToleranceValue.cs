/*
 * Holds an error band as Lower and Upper bounds, where NaN means a bound is absent and both NaN
 * means no band at all. SetToleranceValue builds a symmetric band, and IsPassed tests a value
 * against whichever bounds are set.
 */
using System;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 误差范围
    /// </summary>
    public class ToleranceValue
    {
        /// <summary>
        /// 误差下限
        /// </summary>
        public double Lower { get; set; } = double.NaN;
        /// <summary>
        /// 误差上限
        /// </summary>
        public double Upper { get; set; } = double.NaN;


        /// <summary>
        /// 设置误差范围
        /// </summary>
        /// <param name="value">正负误差范围值</param>
        public void SetToleranceValue(double value)
        {
            if (double.IsNaN(value)) ClearValue();
            else
            {
                // The sign of the input is ignored, so -0.3 and 0.3 both give the band [-0.3,
                // 0.3].
                Upper = Math.Abs(value);
                Lower = -Upper;
            }
        }

        /// <summary>
        /// 清除误差范围
        /// </summary>
        public void ClearValue()
        {
            Lower = Upper = double.NaN;
        }

        /// <summary>
        /// 取绝对值
        /// </summary>
        /// <returns></returns>
        public double GetABSMaxValue()
        {
            // With one bound missing, the other is returned with its sign. A band with only Lower
            // -0.5 gives -0.5, not 0.5.
            if (IsEmpty()) return double.NaN;
            else if (double.IsNaN(Upper)) return Lower;
            else if (double.IsNaN(Lower)) return Upper;
            else return (Math.Abs(Upper) >= Math.Abs(Lower)) ? Math.Abs(Upper) : Math.Abs(Lower);
        }

        /// <summary>
        /// 是否达到误差要求，如果设定值为空，则返回false
        /// </summary>
        /// <param name="value">判定值</param>
        /// <returns>达到误差要求返回true，否则返回false</returns>
        public bool IsPassed(double value)
        {
            // An empty band never passes, and a NaN value fails every comparison. When the bounds
            // lie within 1e-7 of each other, the test becomes |value| <= |Upper|, so Lower = Upper
            // = 0.5 passes -0.5.
            if (IsEmpty()) return false;
            else if (double.IsNaN(Upper)) return Lower <= value;
            else if (double.IsNaN(Lower)) return Upper >= value;
            else
            {
                //误差范围小于1E-7，与上下限相同相比较
                if (Math.Abs(Lower - Upper) < 0.0000001) return Math.Abs(value) <= Math.Abs(Upper);
                else
                {
                    // Orders the bounds, so a band stored as Lower 1, Upper -1 still passes values
                    // between -1 and 1.
                    double first = Lower > Upper ? Upper : Lower;
                    double second = Lower > Upper ? Lower : Upper;
                    return first <= value && second >= value;
                }
            }
        }

        /// <summary>
        /// 误差范围是否为空
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            return double.IsNaN(Lower) && double.IsNaN(Upper);
        }
    }
}
