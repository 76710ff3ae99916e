/*
 * Inverts and evaluates a platinum RTD resistance curve with Callendar–Van Dusen coefficients A, B
 * and C. The coefficients come from UserArgs when it is set and from the CVD_A/CVD_B/CVD_C
 * defaults otherwise. TtoE passes them to the base Pt_TtoR. EtoT solves R0·(1 + A·T + B·T² + C·(T
 * − 100)·T³) = r for T: in closed form at or above R0, and by Newton iteration from T = 0 between
 * the resistance at −205 and R0.
 */
using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// R0=100以上， 计算因子依据1990IST   三区域 Pt RTD 计算公式
    /// </summary>
    public class CVDEquation : PtRTDConverterBase
    {
        /// <summary>
        /// A因子
        /// </summary>
        public double CVD_A { get; set; }

        /// <summary>
        /// B因子
        /// </summary>
        public double CVD_B { get; set; }

        /// <summary>
        /// C因子
        /// </summary>
        public double CVD_C { get; set; }

        /// <summary>
        /// A因子
        /// </summary>
        public double A
        {
            get
            {
                // IsCustomArgs is fixed to true below, so only whether UserArgs is set decides
                // between the user value and CVD_A; B and C follow the same rule.
                if (this.IsCustomArgs && this.UserArgs != null)
                {
                    return (this.UserArgs as RTDConversionArgs).a;
                }
                else
                {
                    return CVD_A;
                }
            }
        }

        /// <summary>
        /// B因子
        /// </summary>
        public double B
        {
            get
            {
                if (this.IsCustomArgs && this.UserArgs != null)
                {
                    return (this.UserArgs as RTDConversionArgs).b;
                }
                else
                {
                    return CVD_B;
                }
            }
        }

        /// <summary>
        /// C因子
        /// </summary>
        public double C
        {
            get
            {
                if (this.IsCustomArgs && this.UserArgs != null)
                {
                    return (this.UserArgs as RTDConversionArgs).c;
                }
                else
                {
                    return CVD_C;
                }
            }
        }
        /// <summary>
        /// Returning true makes every instance use UserArgs when present; clearing UserArgs falls
        /// back to the CVD_A/B/C defaults.
        /// </summary>
        public override bool IsCustomArgs
        {
            get
            {
                return true;
            }
        }

        public CVDEquation() { }


        /// <summary>
        /// eMin, eMax and r0 reach the base as NaN; R0 is then set to 100 and the default
        /// coefficients filled in, which GetSensorDefaultArgs reports.
        /// </summary>
        public CVDEquation(int sensorTypeID, String name, String officalName, Selbera.Domain.Unit electricalUnit, Double tMin, Double tMax, Selbera.Domain.Unit temperatureUnit, Boolean isConvertible, Double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, Double.NaN, Double.NaN, electricalUnit, tMin, tMax, temperatureUnit, Double.NaN, isConvertible, precisionLimit)
        {
            this.R0 = 100;
            this.CVD_A = 0.0039083;
            this.CVD_B = -0.000000577500;
            this.CVD_C = -0.00000000000418300;
        }

        public override double TtoE(double t)
        {
            // Uses the effective A, B and C, so user arguments affect this direction as well as
            // EtoT.
            return PtRTDConverterBase.Pt_TtoR(t, this.R0Value, this.A, this.B, this.C);
        }

        public override double EtoT(double r)
        {
            return Pt_RtoTemp(r);
        }

        /// <summary>
        /// 计算因子依据1990IST   三区域 Pt RTD 计算公式
        /// </summary>
        /// <param name="r"></param>
        private double Pt_RtoTemp(double r)
        {
            // NaN and ±infinity are handed back unchanged.
            if (Double.IsNaN(r) || Double.IsNegativeInfinity(r) || Double.IsPositiveInfinity(r))
            {
                //无效值，直接返回
                return r;
            }

            // At or above R0 the C term is dropped and R0·(1 + A·T + B·T²) = r is solved directly.
            // Example with the defaults, R0 = 100 and r = 138.5: d = A² − 4B(1 − 1.385) ≈
            // 1.4385e-5, √d ≈ 0.0037928, T ≈ (0.0037928 − 0.0039083)/(−1.155e-6) ≈ 100. At r = R0,
            // d = A² and T = 0.
            if (r >= this.R0Value)
            {
                double T;
                double d = (this.A * this.A - 4 * this.B * (1 - r / this.R0Value));
                // A negative discriminant means r lies above the top of the quadratic; this is
                // reported as +infinity.
                if (d >= 0.0)
                {
                    T = (Math.Sqrt(d) - this.A) / (2 * this.B);
                }
                else
                {
                    T = Double.PositiveInfinity;
                }
                return T;
            }

            //用牛顿-拉弗森迭代法求方程根
            //使用-205度做试点，计算根的区间
            double r_205 = PtRTDConverterBase.Pt_TtoR(-205, this.R0Value, this.A, this.B, this.C);
            // Between R(−205) and R0 the full polynomial is solved by Newton's method from T = 0,
            // with up to 5000 steps and a 1e-11 step tolerance.
            if (this.R0Value > r_205 && r >= r_205)
            {
                int max = 0;
                Func<double, double, double> funA = this.GetCVDFunRaw;
                Double t = GetRoot(funA, r, this.GetCVDRDerivativeFun, 0, 5000, 0.00000000001, out max);
                return t;
            }

            // Resistances below R(−205), or any r below R0 when R0 does not exceed R(−205), give
            // −infinity.
            return Double.NegativeInfinity;
        }

        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            // Built from the CVD_* fields rather than the A/B/C properties, so user values never
            // appear in the defaults.
            return new RTDConversionArgs() { TMin = this.TMin, TMax = this.TMax, TUnit = this.TUnit, R0 = this.R0, a = this.CVD_A, b = this.CVD_B, c = this.CVD_C };
        }

        /// <summary>
        /// 获取方程根（二分法）
        /// </summary>
        /// <param name="fun">方程</param>
        /// <param name="a">ϵͳ左</param>
        /// <param name="b">右</param>
        /// <param name="n">迭代次数</param>
        /// <param name="tol">绝对误差限</param>
        /// <returns></returns>
        public static double GetRoot(Func<double, double> fun, double a, double b, int n, double tol, out int k)
        {
            // Bisection needs opposite signs at a and b, otherwise NaN with k = 0. Each pass
            // halves the bracket and prints it, stopping on an exact zero, a half-width below tol
            // or after n passes. Example: x − 1 on [0, 4] tries 2, moves b to 2, then hits 1
            // exactly, returning 1 with k = 2.
            k = 0;
            double fa = fun(a);
            double fb = fun(b);
            if (fa * fb < 0)
            {
                Double x = Double.NaN;
                k = 1;
                while (k <= n)
                {
                    x = (a + b) / 2;
                    double fx = fun(x);
                    if (fx == 0 || (b - a) / 2 < tol)
                    {
                        break;
                    }

                    if (fa * fx < 0)
                        b = x;
                    else
                        a = x;
                    Console.WriteLine(String.Format("k = {0}, a = {1}, b = {2}", k, a, b));

                    k = k + 1;
                }
                return x;
            }

            return Double.NaN;
        }

        /// <summary>
        /// 牛顿迭代法获取方程根（CVD，求反函数时用）
        /// </summary>
        /// <param name="fun">二元方程</param>
        /// <param name="r">待查值</param>
        /// <param name="derivativeFun">求caiFun的一阶导数)</param>
        /// <param name="p0">寻根开始于x0</param>
        /// <param name="n">迭代次数</param>
        /// <param name="tol">允许容差(tolerance) </param>
        /// <param name="k">迭代次数</param>
        /// <returns></returns>
        public static double GetRoot(Func<double, double, double> fun, double r, Func<double, double> derivativeFun, double p0, int n, double tol, out int k)
        {
            // Each step subtracts fun(p0, r)/derivativeFun(p0) and stops once a step is below tol;
            // if n steps pass without that, the last estimate is returned and k ends at n + 1.
            k = 0;
            Double p = p0;
            k = 1;
            while (k <= n)
            {
                p = p0 - fun(p0, r) / derivativeFun(p0);
                if (Math.Abs(p0 - p) < tol)
                {
                    break;
                }
                p0 = p;
                k = k + 1;
            }
            return p;
        }

        #region CVD ResistanceToTemperature
        private double GetCVDFunRaw(double T, double r)
        {
            // Residual R(T) − r of the full polynomial, C term included at every T, which the
            // Newton step drives to zero.
            return -r + this.R0Value * (1 + this.A * T + this.B * T * T + this.C * (T - 100) * T * T * T);
        }

        private double GetCVDRDerivativeFun(double T)
        {
            return GetCVDRDerivativeFunRaw(T, this.R0Value, this.A, this.B, this.C);
        }

        private static double GetCVDRDerivativeFunRaw(double T, double R0, double A, double B, double C)
        {
            // Derivative of the polynomial above: the C·(T − 100)·T³ term differentiates to C·(4T³
            // − 300T²).
            return R0 * (A + 2 * B * T - 300 * C * T * T + 4 * C * T * T * T);
        }
        #endregion

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            CVDEquation arg = obj as CVDEquation;
            if (obj == this)
                return true;

            // Matches on a case-insensitive Name, on R0Value scaled by 10^6 and truncated to int
            // (100.0000004 and 100.0000001 both give 100000000), and on exact equality of the
            // effective A, B and C.
            if (arg != null)
                return String.Equals(arg.Name, this.Name, StringComparison.OrdinalIgnoreCase)
                    && (int)(this.R0Value * (Math.Pow(10, 6))) == (int)(arg.R0Value * (Math.Pow(10, 6)))
                    && Object.Equals(this.A, arg.A)
                    && Object.Equals(this.B, arg.B)
                    && Object.Equals(this.C, arg.C);

            return false;
        }
    }
}
