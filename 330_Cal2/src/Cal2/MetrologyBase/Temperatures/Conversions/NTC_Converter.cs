/*
 * Converts between °C and NTC thermistor resistance with the Beta model R = Rn·exp(B·(1/T −
 * 1/Tn)), where T and Tn are in kelvin, and derives model coefficients from measured points. TtoE
 * and EtoT pass the instance's Rtn, Tn, Bp and TtoB to the static TtoR and RtoT, and report any
 * NaN or infinite result as NaN. GetCoefficients fills an NTCCoefficientParams with one of three
 * things: a polynomial in ln R fitted to 1/T (optionally in Steinhart-Hart form), a fitted Beta,
 * or a Beta taken from two points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures.Conversions.NTC;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermistor Types:NTC
    /// </summary>
    public class NTC_Converter : TSensorConverterBase
    {
        /// <summary>
        /// Absolute zero (°C)
        /// </summary>
        public static readonly double AbsoluteZero = -273.15;
        /// <summary>
        /// Resistance Rn
        /// </summary>
        public double Rtn{get;set;}
        /// <summary>
        /// temperture for Rn
        /// </summary>
        public double Tn{get;set;}
        /// <summary>
        /// Beta value
        /// </summary>
        public double Bp{get;set;}
        /// <summary>
        /// TtoB
        /// </summary>
        public Func<double,double> TtoB = null;
        public NTC_Converter()
        {
        }

        /// <summary>
        /// TtoB may be null, and TtoR then uses the constant Bp; otherwise TtoR calls TtoB with the
        /// Celsius temperature to get the Beta for that temperature.
        /// </summary>
        public NTC_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
                              bool isConvertible, double precisionLimit,double Rtn, double Tn, double Bp, Func<double,double> TtoB)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)
        {
            this.Rtn = Rtn;
            this.Tn = Tn;
            this.Bp = Bp;
            this.TtoB = TtoB;
        }
        /// <summary>
        /// T to R
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override double TtoE(double t)
        {
            // An infinite resistance comes back as NaN, for example at celsius = -273.15, where
            // 1/T divides by zero.
            double retResult = TtoR(t, this.Rtn, this.Tn, this.Bp,this.TtoB);
            if (double.IsNaN(retResult) || double.IsNegativeInfinity(retResult) || double.IsPositiveInfinity(retResult))
                return double.NaN;
            return retResult;
        }
        /// <summary>
        /// R to T
        /// </summary>
        /// <param name="ohm"></param>
        /// <returns></returns>
        public override double EtoT(double ohm)
        {
            double retResult = RtoT(ohm, this.Rtn, this.Tn, this.Bp);
            if (double.IsNaN(retResult) || double.IsNegativeInfinity(retResult) || double.IsPositiveInfinity(retResult))
                return double.NaN;
            return retResult;
        }

        /// <summary>
        /// Inverts the Beta model as 1/T = ln(ohm/Rn)/B + 1/(Tn + 273.15) and returns °C. With Tn =
        /// 25, B = 3950 and ohm = Rn/2, 1/T = −0.693/3950 + 1/298.15 ≈ 0.0031785, so T ≈ 314.6 K ≈
        /// 41.5 °C; with ohm = Rn the result is exactly Tn.
        /// </summary>
        public static double RtoT(double ohm,double Rn,double Tn,double B)
        {
            double celsius2K =  1.0 / (Math.Log(ohm / Rn) / B + 1.0 / (Tn - AbsoluteZero));
            return celsius2K + AbsoluteZero;
        }
        /// <summary>
        /// At celsius = Tn the exponent is 0 and the result is Rn; for positive B, higher
        /// temperatures give lower resistances.
        /// </summary>
        public static double TtoR(double celsius ,double Rn, double Tn, double B, Func<double,double> TtoB)
        {
            double T = celsius - AbsoluteZero;
            double currentB = B;
            if (TtoB != null)
                currentB = TtoB.Invoke(celsius);
            return   Rn * Math.Exp(currentB * (1 / (T) - 1.0 / (Tn - AbsoluteZero)));
        }
       
        /// <summary>
        /// Each point has its temperature in °C as Key and its resistance as Value. coefficient is
        /// created before any branch, so it is non-null even when the method returns false, which
        /// happens only when OverdeterminedEquation.ITest reports failure.
        /// </summary>
        public static bool GetCoefficients(CoefficientCalculator calculator, List<KeyValuePair<double, double>> points, out NTCCoefficientParams coefficient,bool IsCallaTix)
        {
            coefficient = new NTCCoefficientParams(calculator.IsPolynomial, calculator.IsSteinhartHart);
            if (calculator.IsPolynomial)
            {
                // Steinhart-Hart leaves out the ln²R term, so PolynomialOrder itself is the column
                // count. For order 3, Steinhart-Hart fits 1, ln R and ln³R, while the plain
                // polynomial fits 1, ln R, ln²R and ln³R; from column 2 on, the Steinhart-Hart
                // power is i + 1.
                int parametersCount = calculator.IsSteinhartHart ? calculator.PolynomialOrder : calculator.PolynomialOrder + 1;
                double[,] A = new double[points.Count, parametersCount];
                double[] Y = new double[points.Count];
                for (int k = 0; k < points.Count; k++)
                {
                    for (int i = 0; i < parametersCount; i++)
                    {
                        if (calculator.IsSteinhartHart && i >= 2)
                        {
                            A[k, i] = Math.Pow(Math.Log(points[k].Value), i + 1);
                        }
                        else
                        {
                            A[k, i] = Math.Pow(Math.Log(points[k].Value), i);
                        }
                    }
                    // The fitted target is the reciprocal absolute temperature, so the polynomial
                    // models 1/T in 1/K as a function of ln R.
                    Y[k] = 1.0 / (points[k].Key - AbsoluteZero);
                }
                double[] rFactors = new double[parametersCount];
                if (OverdeterminedEquation.ITest(A, Y, out rFactors))
                {
                    for (int i = 0; i < rFactors.Length; i++)
                    {
                        // Parameter keys are powers of ln R. For Steinhart-Hart, solved index i ≥
                        // 2 goes to key i + 1, and a zero is inserted at key 2 first, so order 3
                        // yields keys 0, 1, 2 (= 0) and 3.
                        if (calculator.IsSteinhartHart && i >= 2)
                        {
                            if (i==2)
                                coefficient.Parameters.Add(new KeyValuePair<int, double>(2, 0));//Steinhart-Hart中缺少平方项，置0
                            coefficient.Parameters.Add(new KeyValuePair<int, double>(i + 1, rFactors[i]));
                        }
                        else
                            coefficient.Parameters.Add(new KeyValuePair<int, double>(i, rFactors[i]));
                    }
                }
                else
                    return false;
            }
            else
            {
                double[,] A = new double[points.Count, 1];
                double[] B = new double[points.Count];
                for (int k = 0; k < points.Count; k++)
                {
                    // Each row solves ln(R/Rn) = B·(1/T − 1/Tn) for the single unknown B, using
                    // the calculator's Rn and Tn rather than a point.
                    A[k, 0] = 1.0 / (points[k].Key - AbsoluteZero) - 1.0 / (calculator.Tn - AbsoluteZero);
                    B[k] = Math.Log(points[k].Value) - Math.Log(calculator.Rn);
                }
                double[] rB = new double[1];
                coefficient.Rn = calculator.Rn;
                coefficient.Tn = calculator.Tn;
                // Uses only the first two points: B = ln(R0/R1)·T0·T1/(T1 − T0), with temperatures
                // in kelvin. With fewer than two points Beta is NaN, and the method still returns
                // true.
                if (IsCallaTix)
                {
                    if (points.Count > 1)
                        coefficient.Beta = (Math.Log(points[0].Value) - Math.Log(points[1].Value)) *
                            (points[0].Key - AbsoluteZero) * (points[1].Key - AbsoluteZero) / ((points[1].Key - AbsoluteZero) - (points[0].Key - AbsoluteZero));
                    else
                        coefficient.Beta = double.NaN;
                    return true;
                }
                else if (OverdeterminedEquation.ITest(A, B, out rB))
                {
                    coefficient.Beta = rB[0];
                    return true;
                }
                else
                    return false;
            }
            // Polynomial path reaches here only when the fit succeeds.
            return true;
        }
        
    }
}
