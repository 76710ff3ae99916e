/*
 * Fits a least-squares straight line y = a + b·x to a set of points, with array and list overloads
 * that run identical sums. Each method makes one pass collecting Σx, Σy, Σxy and Σx², then applies
 * the closed-form formula; the methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    public static class Arithmetic
    {
        /// <summary>
        /// Returns the intercept a = (Σx²·Σy − Σx·Σxy) / (n·Σx² − (Σx)²); for (0,1), (1,3), (2,5)
        /// that is (5·9 − 3·13) / (3·5 − 9) = 6 / 6 = 1. An empty input, or points that all share
        /// one X, makes the denominator zero, so the float result is NaN or infinity rather than an
        /// exception.
        /// </summary>
        public static float Distance(PointF[] ptf)
        {
            float summm = 0, sumNum = 0, sumT = 0, sumNT = 0;

            for (int i = 0; i < ptf.Length; i++)
            {
                summm = summm + ptf[i].X * ptf[i].X;
                sumNum = sumNum + ptf[i].Y;
                sumT = sumT + ptf[i].X;
                sumNT = sumNT + ptf[i].X * ptf[i].Y;
            }

            return (summm * sumNum - sumT * sumNT) / (ptf.Length * summm - sumT * sumT);
        }

        /// <summary>
        /// Same sums and formula as the array overload.
        /// </summary>
        public static float Distance(List<PointF> ptf)
        {
            float summm = 0, sumNum = 0, sumT = 0, sumNT = 0;

            for (int i = 0; i < ptf.Count; i++)
            {
                summm = summm + ptf[i].X * ptf[i].X;
                sumNum = sumNum + ptf[i].Y;
                sumT = sumT + ptf[i].X;
                sumNT = sumNT + ptf[i].X * ptf[i].Y;
            }

            return (summm * sumNum - sumT * sumNT) / (ptf.Count * summm - sumT * sumT);
        }

        /// <summary>
        /// Returns the least-squares slope (n·Σxy − Σx·Σy) / (n·Σx² − (Σx)²); for (0,1), (1,3),
        /// (2,5) that is (39 − 27) / 6 = 2.
        /// </summary>
        public static float Slope(PointF[] ptf) //斜率
        {
            float sumCB = 0, sumY = 0, sumX = 0, sumMM = 0;

            for (int i = 0; i < ptf.Length; i++)
            {
                sumCB = sumCB + ptf[i].X * ptf[i].Y;
                sumY = sumY + ptf[i].Y;
                sumX = sumX + ptf[i].X;
                sumMM = sumMM + ptf[i].X * ptf[i].X;
            }

            return (ptf.Length * sumCB - sumY * sumX) / (ptf.Length * sumMM - sumX * sumX);
        }

        public static float Slope(List<PointF> ptf) //斜率
        {
            float sumCB = 0, sumY = 0, sumX = 0, sumMM = 0;

            for (int i = 0; i < ptf.Count; i++)
            {
                sumCB = sumCB + ptf[i].X * ptf[i].Y;
                sumY = sumY + ptf[i].Y;
                sumX = sumX + ptf[i].X;
                sumMM = sumMM + ptf[i].X * ptf[i].X;
            }

            return (ptf.Count * sumCB - sumY * sumX) / (ptf.Count * sumMM - sumX * sumX);
        }
    }
}
