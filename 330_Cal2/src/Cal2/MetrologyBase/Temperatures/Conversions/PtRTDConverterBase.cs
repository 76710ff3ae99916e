/*
 * Implements Callendar–Van Dusen resistance thermometry for platinum sensors: R = R0(1 + At + Bt²)
 * at or above 0 °C, with C(t − 100)t³ added below. Pt_TtoR and Pt_RtoT convert between the two
 * with given coefficients. GetCoefficients first fixes R0 by shifting a nominal converter's curve
 * onto a measured reading near 0 °C. It then fits A and B from the points above that region and,
 * when requested, C from the points below it, all through OverdeterminedEquation.ITest.
 */
using System;
using Cal2.Core;
using Cal2.MetrologyBase.Temperatures.Conversions.RTD;
using Selbera.Domain;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    public abstract class PtRTDConverterBase : RTDConverterBase
    {
        public PtRTDConverterBase()
        {
        }
        public PtRTDConverterBase(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
                              double r0, bool isConvertible, double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
        {
        }

        #region Static Methods,Cvd and Iec converter
        /// <summary>
        /// Above 0 °C, t is clamped to the parabola's vertex −A/(2B), so the result never falls
        /// past the peak. With the Pt3911 constants the vertex is about 3393 °C.
        /// </summary>
        public static double Pt_TtoR(double t, double R0, double A, double B, double C)
        {
            double result = 0;
            if (t >= 0)
            {
                double temp1 = -A / (2 * B);
                t = t < temp1 ? t : temp1;
                result = R0 * (1 + A * t + B * Math.Pow(t, 2));
            }
            else
            {
                result = R0 * (1 + A * t + B * Math.Pow(t, 2) + C * (t - 100) * Math.Pow(t, 3));
            }
            return result;
        }

        /// <summary>
        /// Inverts the same curve in two ways: a quadratic root when r ≥ R0, and a numeric search
        /// below R0.
        /// </summary>
        public static double Pt_RtoT(double r, double R0, double A, double B, double C)
        {
            if (r >= R0)
            {
                double result;
                // This is the discriminant of B·t² + A·t + (1 − r/R0) = 0, and the root taken is
                // the one that gives t = 0 at r = R0. A negative discriminant returns 0 °C.
                double tempFlag = A * A - 4 * B * (1 - r / R0);
                if (tempFlag >= 0)
                {
                    result = (Math.Sqrt(tempFlag) - A) / (2 * B);
                }
                else
                {
                    result = 0;
                }
                return result;
            }
            else
            {
                // Bisects t over [-205, 5] °C until the modelled resistance is within 0.0005 Ω of
                // r, stopping after about 100 halvings. A resistance below the curve's value at
                // -205 °C ends near -205.
                int listCount = 0;
                double high = 5;
                double low = -205;
                double mid = (high + low) / 2, midR; ;
                midR = R0 * (1 + A * mid + B * mid * mid + C * (mid - 100) * mid * mid * mid);
                while (Math.Abs(midR - r) >= 0.0005)
                {
                    if (r > midR)
                        low = mid;
                    else
                        high = mid;
                    mid = (high + low) / 2; ;
                    midR = R0 * (1 + A * mid + B * mid * mid + C * (mid - 100) * mid * mid * mid);
                    if ((listCount++) > 100)
                    {
                        break;
                    }
                }
                return mid;
            }
        }
        #endregion

        #region CVD CoefficientParams
        /// <summary>
        /// Returns false if no nominal converter exists for subUUTTypeID or the A/B fit fails; in
        /// that case ParamA and ParamB are 0. A failed C fit sets ParamC to 0 and also returns
        /// false, although A and B are kept.
        /// </summary>
        public static bool GetCoefficients(List<KeyValuePair<double, double>> points, KeyValuePair<double, double> r0KeyValue, int subUUTTypeID, out CVDCoefficientParams coefficients)
        {
            coefficients = new CVDCoefficientParams();
            double A, B, C;
            List<KeyValuePair<double, double>> pointsOver0 = new List<KeyValuePair<double, double>>();
            List<KeyValuePair<double, double>> pointsLessThan0 = new List<KeyValuePair<double, double>>();
            if (!double.IsNaN(r0KeyValue.Key) && !double.IsNaN(r0KeyValue.Value))
            {
                var converter = TSensorConverterHelper.GetRTDConversion(subUUTTypeID);
                if (converter == null)
                    return false;
                // The measured offset from the nominal curve is added to the nominal R0. For
                // example, if the nominal curve gives 100.004 Ω at the reference temperature and
                // 100.050 Ω was measured, a nominal R0 of 100 becomes 100.046.
                var currentR0 = r0KeyValue.Value - converter.TtoE(r0KeyValue.Key) + converter.R0;
                coefficients.R0 = currentR0;
                pointsOver0 = points.Where(t => t.Key > 0).ToList();
                pointsLessThan0 = points.Where(t => t.Key < 0).ToList();
            }
            else
            {
                // Without an explicit R0 reading, points within ±10 °C are averaged into one
                // reading. If none lie there, Average throws InvalidOperationException. Points
                // inside this window are left out of both fits.
                List<KeyValuePair<double, double>> t0s = points.Where(t => t.Key <= 10 && t.Key >= -10).ToList();
                double tAverage = t0s.Select(t => t.Key).Average();
                double rAverage = t0s.Select(t => t.Value).Average();
                var converter = TSensorConverterHelper.GetRTDConversion(subUUTTypeID);
                if (converter == null)
                    return false;
                var currentR0 = rAverage - converter.TtoE(tAverage) + converter.R0;
                coefficients.R0 = currentR0;
                pointsOver0 = points.Where(t => t.Key > t0s.Select(x => x.Key).Max()).ToList();
                pointsLessThan0 = points.Where(t => t.Key < t0s.Select(x => x.Key).Min()).ToList();
            }
            if (GetPosPointsCoefficients(pointsOver0, coefficients.R0, out A, out B))
            {
                coefficients.ParamA = A;
                coefficients.ParamB = B;
            }
            else
            {
                coefficients.ParamA = coefficients.ParamB = 0;
                return false;
            }
            bool _tmpResult = true;
            // C is fitted only when the result asks for the negative range and there are points
            // below the reference. On the other path only the local C is set, and ParamC is not
            // assigned.
            if (coefficients.IsWithNegative && pointsLessThan0.Count > 0)
            {
                if (GetNegPointCoefficient(pointsLessThan0, coefficients.R0, A, B, out C))
                {
                    coefficients.ParamC = C;
                }
                else
                {
                    coefficients.ParamC = 0;
                    _tmpResult = false;
                }
            }
            else
            {
                C = 0;
            }
            return _tmpResult;
        }
        private static bool GetNegPointCoefficient(List<KeyValuePair<double, double>> points, double r0, double A, double B,
                out double C)
        {
            C = 0;
            List<KeyValuePair<double, double>> _TempPoints = new List<KeyValuePair<double, double>>();
            foreach (var point in points)
            {
                if (double.IsNaN(point.Key) || double.IsNaN(point.Value))
                    return false;
                _TempPoints.Add(point);
            }
            if (_TempPoints.Count < 1)
                return false;
            double[,] matrix_A = new double[_TempPoints.Count, 1];
            double[] matrix_B = new double[_TempPoints.Count];

            for (int i = 0; i < _TempPoints.Count; i++)
            {
                double currentT = _TempPoints[i].Key;
                double currentR = _TempPoints[i].Value;
                matrix_A[i, 0] = (currentT - 100) * Math.Pow(currentT, 3);
                // With A and B fixed, the residual R/R0 − 1 − At − Bt² is fitted by C·(t − 100)t³,
                // leaving one unknown. Any NaN point rejects the whole set.
                matrix_B[i] = ((currentR) / r0) - 1 - (A * currentT) - B * Math.Pow(currentT, 2);
            }
            var results = new double[1];
            if (OverdeterminedEquation.ITest(matrix_A, matrix_B, out results))
            {
                C = results[0];
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Fits R/R0 − 1 = A·t + B·t². Points are taken only up to the first NaN, and at least two
        /// must remain.
        /// </summary>
        private static bool GetPosPointsCoefficients(List<KeyValuePair<double, double>> points, double r0, out double A, out double B)
        {
            A = 0;
            B = 0;
            List<KeyValuePair<double, double>> _TempPoints = new List<KeyValuePair<double, double>>();
            foreach (var point in points)
            {
                if (double.IsNaN(point.Key) || double.IsNaN(point.Value))
                {
                    break;
                }
                _TempPoints.Add(point);
            }
            if (_TempPoints.Count < 2)
            {
                return false;
            }
            double[,] A_matrix = new double[_TempPoints.Count, 2];
            double[] B_matrix = new double[_TempPoints.Count];
            for (int i = 0; i < _TempPoints.Count; i++)
            {
                A_matrix[i, 0] = _TempPoints[i].Key;
                A_matrix[i, 1] = Math.Pow(_TempPoints[i].Key, 2);
                B_matrix[i] = _TempPoints[i].Value / r0 - 1;
            }
            double[] results = new double[2];
            if (OverdeterminedEquation.ITest(A_matrix, B_matrix, out results))
            {
                A = results[0];
                B = results[1];
                return true;
            }
            return false;
        }
        #endregion

    }
}
