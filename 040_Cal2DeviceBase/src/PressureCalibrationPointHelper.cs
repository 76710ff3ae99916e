/*
 * Builds the default list of calibration pressures, in kPa, from a set of pressure ranges, and
 * supplies the tolerance-based comparison used to sort that list and remove near-duplicate points.
 * Each range adds its lower and upper ends, adjusted by pressure type, and adds zero when a
 * non-gauge range spans it. The combined list is then sorted and collapsed. Compare and IsEqual
 * treat two numbers as equal when AlmostEqual finds them within an absolute or relative tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Cal2.Device.Base
{
    public class PressureCalibrationPointHelper
    {   
        /// <summary>
        /// Example for gauge ranges 0–100 kPa and 100–700 kPa: the first lower end becomes 60,
        /// giving points 60, 100, 100 and 700, and after sorting and merging the result is 60, 100,
        /// 700. An empty rangeList gives an empty list.
        /// </summary>
        public static List<double> GetDefaultCalibrationPointsWithkPa(List<PressureRange> rangeList, PressureType pressureType)
        {
            List<double> points = new List<double>();
           foreach (PressureRange range in rangeList)
            {
                if (pressureType == PressureType.Gauge)
                {
                    var pressure = range.Lower;
                    pressure = pressure.ToUnit(PressureUnit.kPa);
                    double LowValue = pressure.Value;
                    // A gauge lower end below 10 kPa is raised to 60 kPa, but only when the upper
                    // end is above 60 kPa, so a 0–50 kPa range keeps 0 and 50.
                    if (LowValue < 10 && range.Upper.ToUnit(PressureUnit.kPa).Value > 60)
                    {
                        LowValue = 60;
                    }
                    points.Add(LowValue);
                    pressure = range.Upper;
                    pressure = pressure.ToUnit(PressureUnit.kPa);
                    points.Add(pressure.Value);
                }
                else
                { 
                    var pressure = range.Lower;
                    pressure = pressure.ToUnit(PressureUnit.kPa);
                    double LowValue = pressure.Value;
                    // Other pressure types clamp the lower end to no less than -90 kPa, e.g. -100
                    // becomes -90.
                    if (LowValue < -90)
                    {
                        LowValue = -90;
                    }
                    points.Add(LowValue);
                    // Tests LowerValue and UpperValue rather than the kPa-converted values; only
                    // their signs decide whether 0 is added for a range that crosses zero.
                    if (range.LowerValue < 0 && range.UpperValue > 0)
                    {
                      points.Add(0);
                    }
                    pressure = range.Upper;
                    pressure = pressure.ToUnit(PressureUnit.kPa);
                    points.Add(pressure.Value);
                }
            }

            if (points.Count > 0)
            {
                // Sorting uses the tolerant Compare, so values within tolerance compare as equal.
                // The loop below then keeps only the first of each run of near-equal neighbours.
                points.Sort(delegate(double x, double y) { return Compare(x, y); });

                List<double> temp = new List<double>();
                foreach (double p in points)
                {
                    if (temp.Count == 0 || !IsEqual(temp.Last(), p))
                    {
                        temp.Add(p);
                    }
                }

                return temp;
            }
            else
               return new List<double>();           
        }

        public static int Compare(float fValue1, float fValue2)
        {
            return Compare(fValue1, fValue2, 1.1116208e-13f, 1.1920929e-07f);
        }

        /// <summary>
        /// Returns 0 within tolerance, otherwise 1 or -1 by ordinary comparison. The float
        /// arguments are widened to double for AlmostEqual.
        /// </summary>
        public static int Compare(float value1, float value2, float absEpsilon, float relativeEpsilon)
        {
            if (PressureCalibrationPointHelper.AlmostEqual(value1, value2, absEpsilon, relativeEpsilon))
            {
                return 0;
            }
            if (value1 > value2)
            {
                return 1;
            }
            return -1;            
        }

        public static int Compare(double value1, double value2)
        {
            // Applies fixed default tolerances, the same pair AlmostEqual(double, double) uses.
            return Compare(value1, value2, 2.117582368135751e-22, 2.220446049250313e-16);
        }

        public static int Compare(double value1, double value2, double absEpsilon, double relativeEpsilon)
        {
            if (PressureCalibrationPointHelper.AlmostEqual(value1, value2, absEpsilon, relativeEpsilon))
            {
                return 0;
            }
            if (value1 > value2)
            {
                return 1;
            }
            return -1;            
        }

        public static bool IsEqual(float a, float b)
        {
            return PressureCalibrationPointHelper.Compare(a, b) == 0;
        }
        
        public static bool IsEqual(double a, double b)
        {
            return PressureCalibrationPointHelper.Compare(a, b) == 0;
        }

        private static bool AlmostEqual(float value1, float value2)
        {
            return PressureCalibrationPointHelper.AlmostEqual((double)value1, (double)value2, 1.1116208322760335e-13, 1.1920928955078125e-07);
        }

        private static bool AlmostEqual(double dValue1, double dValue2)
        {
            return PressureCalibrationPointHelper.AlmostEqual(dValue1, dValue2, 2.117582368135751e-22, 2.220446049250313e-16);
        }

        /// <summary>
        /// Exact equality returns true first. If either value is exactly zero, or the gap is within
        /// absEpsilon, only the absolute test applies; otherwise the gap must be below the larger
        /// magnitude times relativeEpsilon. With the double defaults, two values about 1e-14 apart
        /// near 100 are equal, since the limit is 100 × 2.22e-16, about 2.2e-14. By contrast, 0 and
        /// 1e-20 are not equal, because 1e-20 exceeds the absolute tolerance of about 2.1e-22.
        /// </summary>
        private static bool AlmostEqual(double value1, double value2, double absEpsilon, double relativeEpsilon)
        {
            if (value1 == value2)
            {
                return true;
            }
            double absValue1 = Math.Abs(value1);
            double absValue2 = Math.Abs(value2);
            double difference = Math.Abs(value1 - value2);
            if (value1 == 0.0 || value2 == 0.0 || difference <= absEpsilon)
            {
                return difference <= absEpsilon;
            }
            return difference < (absValue1 > absValue2 ? absValue1 : absValue2) * relativeEpsilon;           
        }
    }
}
