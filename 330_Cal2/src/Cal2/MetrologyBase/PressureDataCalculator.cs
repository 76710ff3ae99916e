/*
 * Collects helpers that pick extreme values from lists of readings, mostly as List<double>
 * extension methods. Most first copy the input without NaN entries, so NaN readings are ignored
 * and the caller's list is untouched; an all-NaN or empty list then yields NaN. The ref overloads
 * also report when the positive and negative extremes cancel each other out.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Cal2.MetrologyBase
{
    public static class PressureDataCalculator
    {
        /// <summary>
        /// Returns the signed deviation with the largest magnitude, keeping the first on ties; e.g.
        /// reference 10 with indicators 10.2, 9.7 and NaN gives deviations 0.2 and -0.3, so the
        /// result is -0.3.
        /// </summary>
        public static double GetMaxIndicatedError(double reference, List<double> indicators)
        {
            indicators = RemoveNaNValue(indicators);
            double returnValue = double.NaN;
            for (int i = 0; i < indicators.Count; i++)
            {
                if (i == 0 || Math.Abs(returnValue) < Math.Abs(indicators[i] - reference))
                    returnValue = indicators[i] - reference;
            }
            return returnValue;
        }

        public static double GetAbsMaxValue(this List<double> values)
        {
            values = RemoveNaNValue(values);
            double returnValue = double.NaN;
            for (int i = 0; i < values.Count; i++)
            {
                if (i == 0 || Math.Abs(returnValue) < Math.Abs(values[i]))
                    returnValue = values[i];
            }
            return returnValue;
        }


        /// <summary>
        /// The flag is only ever set to true, so the caller must start it false; e.g. -2, 1, 2 sets
        /// it and returns 2, because the positive side wins a tie.
        /// </summary>
        public static double GetAbsMaxValue(this List<double> values, ref bool isMinAndMaxEqual)
        {
            values = RemoveNaNValue(values);
            if (values == null || values.Count == 0)
                return double.NaN;

            double maxValue = values.Max();
            double minValue = values.Min();
            if (maxValue * minValue < 0 && maxValue + minValue == 0)
                isMinAndMaxEqual = true;

            if (Math.Abs(maxValue) >= Math.Abs(minValue))
                return maxValue;
            else
                return minValue;
        }

        public static double GetAbsMinValue(this List<double> values)
        {
            values = RemoveNaNValue(values);
            double returnValue = double.NaN;
            for (int i = 0; i < values.Count; i++)
            {
                if (i == 0 || Math.Abs(returnValue) > Math.Abs(values[i]))
                    returnValue = values[i];
            }
            return returnValue;
        }

        /// <summary>
        /// Zero goes to the positive group; e.g. -1, 1, 3 gives -1 and 1, sets the flag and returns
        /// -1. If only one sign is present, that side's extreme is returned and the flag is left
        /// alone.
        /// </summary>
        public static double GetAbsMinValue(List<double> values, ref bool isMinAndMaxEqual)
        {
            values = RemoveNaNValue(values);
            if (values == null || values.Count == 0)
                return double.NaN;

            IEnumerable<double> positiveList = values.Where(t => t >= 0);
            IEnumerable<double> negativeList = values.Where(t => t < 0);
            double positiveMinValue = double.NaN;
            double negativeMaxValue = double.NaN;
            if (positiveList != null && positiveList.Any())
                positiveMinValue = positiveList.Min();
            if (negativeList != null && negativeList.Any())
                negativeMaxValue = negativeList.Max();

            if (double.IsNaN(negativeMaxValue))
                return positiveMinValue;

            if (double.IsNaN(positiveMinValue))
                return negativeMaxValue;

            // On an equal-magnitude tie of opposite signs the flag is set and the negative value
            // is returned.
            if (negativeMaxValue + positiveMinValue == 0)
                isMinAndMaxEqual = true;

            if (Math.Abs(negativeMaxValue) <= Math.Abs(positiveMinValue))
                return negativeMaxValue;
            else
                return positiveMinValue;
        }

        /// <summary>
        /// Unlike GetAbsMaxValue, this returns the magnitude itself, e.g. -5 and 3 give 5, not -5.
        /// </summary>
        public static double GetMaxAbsValue(this List<double> values)
        {
            values = RemoveNaNValue(values);
            double result = double.NaN; double tmpValue;
            foreach (double value in values)
            {
                tmpValue = Math.Abs(value);
                result = result < tmpValue || double.IsNaN(result) ? tmpValue : result;
            }
            return result;
        }


        public static bool ContainNaN(this List<double> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                if (double.IsNaN(values[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Always builds a new list; a null argument makes the foreach throw
        /// NullReferenceException.
        /// </summary>
        public static List<double> RemoveNaNValue(List<double> _values)
        {
            List<double> list = new List<double>();
            foreach (var item in _values)
            {
                if (!double.IsNaN(item))
                {
                    list.Add(item);
                }
            }
            return list;
        }


    }
}
