using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Util
{
    /// <summary>
    /// Neighbour search and straight-line interpolation over measured points.
    /// </summary>
    public static class MathematicalHelper
    {
        /// <summary>
        /// The two neighbouring numbers that enclose value (lower, upper); a value equal to the
        /// smallest or largest number takes the pair at that end. A value outside the numbers'
        /// span, or fewer than two distinct numbers, gives (NaN, NaN).
        /// </summary>
        public static Tuple<double, double> FindAdjacentNumbers(IEnumerable<double> numbers, double value)
        {
            var sorted = numbers.Distinct().OrderBy(n => n).ToList();
            for (int i = 0; i < sorted.Count - 1; i++)
            {
                if (sorted[i] <= value && value <= sorted[i + 1])
                {
                    return Tuple.Create(sorted[i], sorted[i + 1]);
                }
            }
            return Tuple.Create(double.NaN, double.NaN);
        }

        /// <summary>
        /// The y at x on the straight line through (x1, y1) and (x2, y2).
        /// </summary>
        public static double LinearInterpolation(double x1, double y1, double x2, double y2, double x)
        {
            return y1 + (y2 - y1) * (x - x1) / (x2 - x1);
        }
    }
}
