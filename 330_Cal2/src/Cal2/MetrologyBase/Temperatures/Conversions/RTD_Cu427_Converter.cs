/*
 * Converts between resistance and temperature for a copper sensor using a three-piece curve scaled
 * by the base class's R0: a quadratic in (t + 200) below -50, a straight line from -50 to 150, and
 * a quadratic in (t - 150) above 150. TtoE evaluates the piece that t selects. EtoT picks the
 * piece by comparing r with the line's values at -50 and 150, then inverts that piece, so both
 * methods must keep the same breakpoints and coefficients.
 */
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Name: Cu427
    /// </summary>
    public class RTD_Cu427_Converter : RTDConverterBase
    {
        /// <summary>
        /// Row 0 holds the linear and square coefficients of the low piece. Row 1 holds the slope
        /// of the middle line, and its second entry is never read. Row 2 holds the coefficients of
        /// the high piece.
        /// </summary>
        private static readonly double[,] RTD_CA = { { 0.0392313, -7.45044E-06 }, { 0.0042743, 0 }, { 0.00262628, 2.43732E-08 } };

        public RTD_Cu427_Converter() { }

        public RTD_Cu427_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

        #region RTDConverterBase Members

        public override double EtoT(double r)
        {
            double t = 0;
            double a = 0.117058;
            double A = RTD_CA[0, 0];
            double B = RTD_CA[0, 1];
            double C = RTD_CA[1, 0];
            double a1 = 1.641145;
            double A1 = RTD_CA[2, 0];
            double B1 = RTD_CA[2, 1];
            // The boundaries are the middle line's resistances at -50 and 150. The outer pieces
            // reach the same values there through a and a1, so the curve has no jumps. Example
            // with R0 = 100: split1 ≈ 78.63 and split2 ≈ 164.11.
            double split1 = R0 * (1 + C * -50);
            double split2 = R0 * (1 + C * 150);

            if (r < split1)
            {
                double a2 = B;
                double b = (400 * B + A);
                // Expanding a*R0*(1 + A(t+200) + B(t+200)^2) = r gives B t^2 + (400B + A) t + (1 +
                // 200A + 40000B - r/(a*R0)) = 0. The next line takes the root with the positive
                // square root.
                double c = (1 + 200 * A + 40000 * B - r / (a * R0));
                t = (System.Math.Sqrt(b * b - 4 * a2 * c) - b) / (2 * a2);
            }
            else if (r >= split1 && r <= split2)
            {
                // Example with R0 = 100: r = 142.743 gives (1.42743 - 1) / 0.0042743 = 100.
                t = (r / R0 - 1) / C;
            }
            else
            {
                double a3 = B1;
                double b1 = (A1 - 300 * B1);
                // This is the same expansion as the low piece, with t - 150 in place of t + 200.
                double c1 = (1 - 150 * A1 + 22500 * B1 - r / (a1 * R0));
                t = (System.Math.Sqrt(b1 * b1 - 4 * a3 * c1) - b1) / (2 * a3);
            }

            return t;
        }

        public override double TtoE(double t)
        {
            double r = 0;

            double a = 0.117058;
            double A = RTD_CA[0, 0];
            double B = RTD_CA[0, 1];
            double C = RTD_CA[1, 0];
            double a1 = 1.641145;
            double A1 = RTD_CA[2, 0];
            double B1 = RTD_CA[2, 1];

            // Exactly -50 and 150 fall on the middle line, matching the inclusive range that EtoT
            // uses for r.
            if (t < -50)
            {
                r = a * R0 * (1 + A * (t + 200) + B * System.Math.Pow(t + 200, 2));
            }
            else if (t >= -50 && t <= 150)
            {
                r = R0 * (1 + C * t);
            }
            else
            {
                r = a1 * R0 * (1 + A1 * (t - 150) + B1 * System.Math.Pow(t - 150, 2));
            }

            return r;
        }

        #endregion RTDConverterBase Members
    }
}
