using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermistor Types:NTC, Steinhart-Hart equation: 1/T = A + B·ln(R) + C·ln(R)³, T in kelvin,
    /// R in Ω, optionally extended by the terms A2·ln(R)² and A4·ln(R)⁴ ... A9·ln(R)⁹.
    /// </summary>
    public class NTC_ConverterBySteinhartHart : TSensorConverterBase
    {
        /// <summary>
        /// Steinhart-Hart coefficient A
        /// </summary>
        public double ParameterA { get; set; }

        /// <summary>
        /// Steinhart-Hart coefficient B
        /// </summary>
        public double ParameterB { get; set; }

        /// <summary>
        /// Steinhart-Hart coefficient C
        /// </summary>
        public double ParameterC { get; set; }

        /// <summary>
        /// Coefficients of ln(R)^0 .. ln(R)^9; index 0, 1 and 3 are A, B and C.
        /// </summary>
        private double[] Coefficients
        {
            get { return new double[] { ParameterA, ParameterB, _A2, ParameterC, _A4, _A5, _A6, _A7, _A8, _A9 }; }
        }

        private double _A2, _A4, _A5, _A6, _A7, _A8, _A9;

        public NTC_ConverterBySteinhartHart()
        {
        }

        public NTC_ConverterBySteinhartHart(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
                              bool isConvertible, double precisionLimit, double parameterA, double parameterB, double parameterC)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)
        {
            this.ParameterA = parameterA;
            this.ParameterB = parameterB;
            this.ParameterC = parameterC;
        }

        /// <summary>
        /// Sets the coefficients of the extended terms ln(R)² and ln(R)⁴ ... ln(R)⁹ (0 leaves a term out).
        /// </summary>
        public void SetParameters(double a2, double a4, double a5, double a6, double a7, double a8, double a9)
        {
            _A2 = a2;
            _A4 = a4;
            _A5 = a5;
            _A6 = a6;
            _A7 = a7;
            _A8 = a8;
            _A9 = a9;
        }

        /// <summary>
        /// 1/T (T in kelvin) for ln(R) = x, and its derivative with respect to x.
        /// </summary>
        private double InverseKelvin(double x, out double derivative)
        {
            double[] c = Coefficients;
            double result = 0;
            derivative = 0;
            for (int i = c.Length - 1; i >= 0; i--)
            {
                derivative = derivative * x + result;
                result = result * x + c[i];
            }
            return result;
        }

        /// <summary>
        /// R to T (℃); NaN for a resistance the equation cannot take.
        /// </summary>
        public override double EtoT(double ohm)
        {
            double derivative;
            double kelvin = 1.0 / InverseKelvin(Math.Log(ohm), out derivative);
            double result = kelvin + NTC_Converter.AbsoluteZero;
            if (double.IsNaN(result) || double.IsInfinity(result))
                return double.NaN;
            return result;
        }

        /// <summary>
        /// T (℃) to R: the closed-form inverse of the three-term equation, refined by Newton steps
        /// when extended terms are set.
        /// </summary>
        public override double TtoE(double t)
        {
            double x = 1.0 / (t - NTC_Converter.AbsoluteZero);
            double result;
            if (ParameterC == 0)
            {
                result = Math.Exp((x - ParameterA) / ParameterB);
            }
            else
            {
                double y = (ParameterA - x) / (2 * ParameterC);
                double z = Math.Sqrt(Math.Pow(ParameterB / (3 * ParameterC), 3) + y * y);
                result = Math.Exp(Cbrt(z - y) - Cbrt(z + y));
            }
            if (_A2 != 0 || _A4 != 0 || _A5 != 0 || _A6 != 0 || _A7 != 0 || _A8 != 0 || _A9 != 0)
            {
                double lnR = double.IsNaN(result) || result <= 0 ? Math.Log(10000) : Math.Log(result);
                for (int i = 0; i < 50; i++)
                {
                    double derivative;
                    double f = InverseKelvin(lnR, out derivative) - x;
                    if (derivative == 0)
                        break;
                    double step = f / derivative;
                    lnR -= step;
                    if (Math.Abs(step) < 1E-12)
                        break;
                }
                result = Math.Exp(lnR);
            }
            if (double.IsNaN(result) || double.IsInfinity(result))
                return double.NaN;
            return result;
        }

        private static double Cbrt(double v)
        {
            return v < 0 ? -Math.Pow(-v, 1.0 / 3) : Math.Pow(v, 1.0 / 3);
        }
    }
}
