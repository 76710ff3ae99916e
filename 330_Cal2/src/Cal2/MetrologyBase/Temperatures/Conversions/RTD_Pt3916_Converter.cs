/*
 * Converts between resistance and temperature for a platinum sensor using two curves joined at 0.
 * Above 0 it uses the base helpers Pt_TtoR and Pt_RtoT with A, B and C. At or below 0 it uses a
 * degree-7 polynomial in t scaled by R0Value. TtoE evaluates the curve that t selects. EtoT
 * selects by comparing r with R0Value; for the low side it runs a bisection between -205 and 5,
 * calling TtoE repeatedly. The bisection tolerance is a static value shared by every instance.
 */
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Name: Pt 0.003916
    /// A: 0.003974973
    /// B: -5.8973E-07
    /// C: 0
    /// </summary>
    public class RTD_Pt3916_Converter : PtRTDConverterBase
    {
        /// <summary>
        /// This static field is shared by all instances. ErrorTol ignores it when it is zero or
        /// negative.
        /// </summary>
        private static double errorTol = 1E-06;
        /// <summary>
        /// Coefficients of t^0 through t^7 for t &lt;= 0. The leading 1.0 makes this curve equal
        /// R0Value at t = 0 after scaling.
        /// </summary>
        private static readonly double[] CoeTtoE_PT3916 = new double[] 
        {
		    1.0, 
            0.003971686,
            -1.157433E-06,
		    -2.051844E-08,
		    -3.629438E-10,
			-3.157615E-12,
			-1.369914E-14,
			-2.303654E-17
		};


        private const double PT3916_A = 0.003974973;
        private const double PT3916_B = -5.8973E-07;
        private const double PT3916_C = 0;

        /// <summary>
        /// A zero or negative value is stored but reads back as 1E-06. EtoT uses this as an
        /// absolute tolerance on resistance.
        /// </summary>
        public static double ErrorTol
        {
            get
            {
                return (errorTol > 0) ? errorTol : 1E-06;
            }

            set
            {
                errorTol = value;
            }
        }

        public double A
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).a;
                }
                else {
                    return PT3916_A;
                }
            }
        }

        public double B
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).b;
                }
                else {
                    return PT3916_B;
                }
            }
        }

        /// <summary>
        /// The default is the literal 0 rather than PT3916_C, but both are zero.
        /// </summary>
        public double C
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).c;
                }
                else {
                    return 0;
                }
            }
        }

        public override bool IsCustomArgs
        {
            get
            {
                return true;
            }
        }

        public RTD_Pt3916_Converter() { }

        public RTD_Pt3916_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = CPrecisionLimit) 
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

		// Tc = d0 + d1 E + d2 E2 + kd3 E3 + k d4 E4 + + kd5 E5 + + d6 E6 + d7 E7 + d8 E8 + + k d9 E9 
        public override double TtoE(double t)
        {
            // NaN and both infinities yield NaN instead of an extrapolated value.
            if (double.IsNaN(t) || double.IsNegativeInfinity(t) || double.IsPositiveInfinity(t)) {
                return double.NaN;
            }
            else if (t > 0) {
                return Pt_TtoR(t, R0Value, A, B, C);
            }
            else {
                double e = 0;
                // The sum is built term by term with Math.Pow. Pow(t, 0) is 1, so t = 0 gives
                // exactly 1 before scaling.
                for (int i = 0; i < CoeTtoE_PT3916.Length; i++) {
                    e += CoeTtoE_PT3916[i] * System.Math.Pow(t, i);
                }

                // This branch scales by R0Value, as the positive branch does, so the two meet at
                // t = 0.
                e = R0Value * e;

                return e;
            }
        }

        public override double EtoT(double r)
        {
            // NaN and infinities are returned unchanged, so +infinity stays +infinity, whereas
            // TtoE returns NaN for it.
            if (double.IsNaN(r) || double.IsNegativeInfinity(r) || double.IsPositiveInfinity(r)) {
                return r;
            }
            else if (r > R0Value) {
                return Pt_RtoT(r, R0Value, A, B, C);
            }
            else {
                // This is the resistance at -205, the lower search bound. A reading below it
                // returns negative infinity. So does an R0Value that is not above it; for example,
                // R0Value = 0 makes both values 0.
                double minRvalue = TtoE(-205);

                if (R0Value <= minRvalue || r < minRvalue) {
                    return double.NegativeInfinity;
                }
                else {
                    // Bisection on [-205, 5], starting at -100. It assumes TtoE rises with t, so
                    // it raises the lower bound when r is above the current value. The upper bound
                    // 5 lies past 0, so midpoints there are evaluated by Pt_TtoR.
                    int cycle = 0;
                    double maxT = 5;
                    double minT = -205;
                    double mid = (maxT + minT) / 2;

                    double r2 = TtoE(mid);

                    while (System.Math.Abs(r2 - r) >= ErrorTol) {
                        if (r > r2) {
                            minT = mid;
                        }
                        else {
                            maxT = mid;
                        }
                        mid = (maxT + minT) / 2;
                        r2 = TtoE(mid);
                        // Because of the post-increment, 102 halvings run before the break. mid is
                        // returned even if the tolerance was never met.
                        if (cycle++ > 100) {
                            break;
                        }
                    }
                    return mid;

                }
            }
        }

        /// <summary>
        /// Returns the built-in A and B with C fixed at 0, plus the sensor's range, unit and R0.
        /// </summary>
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs defaultArgs = new RTDConversionArgs();

            defaultArgs.TMin = this.TMin;
            defaultArgs.TMax = this.TMax;
            defaultArgs.TUnit = this.TUnit;
            defaultArgs.R0 = this.R0;
            defaultArgs.a = PT3916_A;
            defaultArgs.b = PT3916_B;
            defaultArgs.c = 0;

            return defaultArgs;
        }
    }
}
