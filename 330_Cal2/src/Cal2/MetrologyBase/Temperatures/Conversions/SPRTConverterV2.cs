/*
 * Converts between resistance and temperature for a standard platinum resistance thermometer using
 * the ITS-90 reference functions and a sensor's deviation coefficients. EtoT forms W = R/Rtp,
 * subtracts the deviation to get Wr and maps Wr to °C through an inverse reference function. TtoE
 * maps °C to Wr, then uses Newton_sMethod to solve W − ΔW(W) = Wr for W and returns Rtp·W. The
 * branch depends on whether resistance is below Rtp or temperature is above 0, and the low-range
 * LRType selects the deviation form. The two helper classes map range-type enums to range limits
 * in °C.
 */
using System;
using Cal2.Core;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// 牛顿迭代法
    /// </summary>
    class Newton_sMethod
    {
        /// <summary>
        /// Wr值
        /// </summary>
        public double Wr { get; set; }
        /// <summary>
        /// W660.323
        /// </summary>
        public double W660_323 { get; set; }
        /// <summary>
        /// a b c d
        /// </summary>
        public double a { get; set; }
        public double b { get; set; }
        public double c { get; set; }
        public double d { get; set; }
        /// <summary>
        /// 负范围的计算参数
        /// </summary>
        public double a4 { get; set; }
        public double b4 { get; set; }
        /// <summary>
        /// The short constructors zero the coefficients of the other range, so each instance is
        /// meant for one deviation form only.
        /// </summary>
        public Newton_sMethod(double Wr, double W660_323, double a, double b, double c, double d)
             : this(Wr, W660_323, a, b, c, d, 0, 0)
        {
        }
        public Newton_sMethod(double Wr, double a4, double b4)
             : this(Wr, 0, 0, 0, 0, 0, a4, b4)
        { }
        public Newton_sMethod(double Wr, double W660_323, double a, double b, double c, double d, double a4, double b4)
        {
            this.Wr = Wr;
            this.W660_323 = W660_323;
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
            this.a4 = a4;
            this.b4 = b4;
        }
        /// <summary>
        /// A positive e selects the damped (downhill) Newton method, and any other value selects
        /// the plain one. W0 is the starting guess.
        /// </summary>
        public double WrToWAboveZero(double W0, int N, double tol, double e, out int iterations)
        {
            if (e > 0)
                return NewtonDownhillMethod(W0, N, tol, e, out iterations, FunctionWAboveZero, DerivedFuncWAboveZero);
            else
                return NewtonIterativeMethod(W0, N, tol, out iterations, FunctionWAboveZero, DerivedFuncWAboveZero);
        }
        public double WrToWMinus(double W0, int N, double tol, double e, out int iterations)
        {
            if (e > 0)
                return NewtonDownhillMethod(W0, N, tol, e, out iterations, FunctionWMinus, DerivedFuncWMinus);
            else
                return NewtonIterativeMethod(W0, N, tol, out iterations, FunctionWMinus, DerivedFuncWMinus);
        }
        /// <summary>
        /// 函数f（X） 零度以上
        /// </summary>
        /// <param name="W"></param>
        /// <returns></returns>
        private double FunctionWAboveZero(double W)
        {
            // f(W) = Wr − W + ΔW(W) is zero exactly when W − ΔW(W) = Wr, which is the inverse of
            // the subtraction in RToTemperatureAboveZero.
            return Wr - W + a * (W - 1) + b * Math.Pow(W - 1, 2) + c * Math.Pow(W - 1, 3) + d * Math.Pow(W - W660_323, 2);
        }
        /// <summary>
        /// 函数f（X）一阶导数
        /// </summary>
        /// <param name="W"></param>
        /// <returns></returns>
        private double DerivedFuncWAboveZero(double W)
        {
            return a - 1 + 2 * b * (W - 1) + 3 * c * Math.Pow(W - 1, 2) + 2 * d * (W - W660_323);
        }
        /// <summary>
        /// 函数f（X）零度以下
        /// </summary>
        /// <param name="W"></param>
        /// <returns></returns>
        private double FunctionWMinus(double W)
        {
            // Below-zero deviation a4(W − 1) + b4(W − 1)ln W; Math.Log requires W > 0, and W ≤ 0
            // produces NaN.
            return Wr - W + a4 * (W - 1) + b4 * (W - 1) * Math.Log(W);
        }
        /// <summary>
        /// 函数f（X）一阶导数
        /// </summary>
        /// <param name="W"></param>
        /// <returns></returns>
        private double DerivedFuncWMinus(double W) 
        {
            return -1 + a4 + b4 * Math.Log(W) + b4 * (W - 1) / W;
        }
        /// <summary>
        /// 牛顿迭代法
        /// </summary>
        /// <param name="W0">迭代初值</param>
        /// <param name="N">最大迭代步数</param>
        /// <param name="tol">精度</param>
        /// <param name="FunctionW">fX</param>
        /// <param name="DerivedFuncW">F’X</param>
        /// <returns></returns>
        public static double NewtonIterativeMethod(double W0, int N, double tol,out int iterations, Func<double, double> FunctionW, Func<double, double> DerivedFuncW)
        {
            double result = 0;
            // iterations stays N if there is no convergence and is then the index of the
            // converging step. With N = 0 the loop does not run and 0 is returned; after N steps
            // without convergence the last iterate is returned.
            iterations = N;
            for (int currentIndex = 0; currentIndex < N; currentIndex++)
            {
                var temp = result = W0 - FunctionW.Invoke(W0) / DerivedFuncW.Invoke(W0);
                if (Math.Abs(temp - W0) < tol)
                {
                    iterations = currentIndex;
                    break;
                }
                W0 = temp;
                //如果迭代中出现了无穷小或者无穷大则退出
                if (double.IsNaN(temp) || double.IsInfinity(temp))
                    return double.NaN;
            }
            return result;
        }
        /// <summary>
        /// 牛顿下山法
        /// </summary>
        /// <param name="W0">初值</param>
        /// <param name="N">最大迭代次数</param>
        /// <param name="tol">精度</param>
        /// <param name="e">下山因子</param>
        /// <param name="FunctionW">原函数</param>
        /// <param name="DerivedFuncW">导数</param>
        /// <returns></returns>
        public static double NewtonDownhillMethod(double W0, int N, double tol,double e,out int iterations, Func<double, double> FunctionW, Func<double, double> DerivedFuncW)
        {
            double result = 0;
            iterations = N;
            for (int currentIndex = 0; currentIndex < N; currentIndex++)
            {
                double factor = 1;  //下坡因子
                // The step is halved while it fails to reduce |f| and factor is still above e.
                // With e = 1e-11 that allows up to 37 halvings, since 2⁻³⁷ ≈ 7.3e-12 is the first
                // value not above 1e-11.
                var temp = result = W0 - factor * (FunctionW.Invoke(W0) / DerivedFuncW.Invoke(W0));
                while (Math.Abs(FunctionW.Invoke(result)) >= Math.Abs(FunctionW.Invoke(W0)) && factor > e )
                {
                    factor /= 2;
                    temp = result = W0 - factor * (FunctionW.Invoke(W0) / DerivedFuncW.Invoke(W0));
                }
                if (Math.Abs(result - W0) < tol)
                {
                    iterations = currentIndex;
                    break;
                }
                W0 = temp; 
                //如果迭代中出现了无穷小或者无穷大则退出
                if (double.IsNaN(result) || double.IsInfinity(result))
                    return double.NaN;
            }
            return result;
        }
    }
    public class SPRTConverterV2 : RTDConverterBase
    {
        /// <summary>
        /// SPRT参数
        /// </summary>
        public SPRTTechnicalIndicator SensorParameter
        {
            get 
            { 
                return _SensorParameter; 
            }
            set 
            { 
                _SensorParameter = value; 
            }
        }
        private SPRTTechnicalIndicator _SensorParameter = null;
        /// <summary>
        /// 构造一个转化器实例
        /// </summary>
        /// <param name="parameter">技术参数</param>
        /// <param name="precisionLimit">精度</param>
        public SPRTConverterV2(TSensorTechnicalIndicator parameter, double precisionLimit)
            : base(25, precisionLimit)
        {
            // parameter must be an SPRTTechnicalIndicator; otherwise the field is null and every
            // conversion throws NullReferenceException.
            _SensorParameter = parameter as SPRTTechnicalIndicator;
        }
        public override double EtoT(double ohm)
        {
            double t = double.NaN;
            // Resistance below the triple-point resistance Rtp means W < 1, the low range. A4B4
            // uses the logarithmic deviation, and any unlisted LRType yields NaN.
            if (ohm < SensorParameter.Rtp)
            {
                switch (SensorParameter.LRType)
                {
                    case SPRT_LR_Type.A4B4:
                        t = RToTemperatureMinus(ohm, SensorParameter.Rtp, SensorParameter.a4, SensorParameter.b4);
                        break;
                    case SPRT_LR_Type.A5B5:
                        // A5B5 reuses the above-zero form with a = a4, b = b4 and c = d = 0.
                        // W660_323 = 0 is harmless because d is 0, and the above-zero inverse
                        // reference function is used for the result.
                        t = RToTemperatureAboveZero(ohm, SensorParameter.Rtp, 0, SensorParameter.a4, SensorParameter.b4, 0, 0);
                        break;
                    default:
                        t = double.NaN;
                        break;
                }
            }
            else 
                t = RToTemperatureAboveZero(ohm, SensorParameter.Rtp, SensorParameter.W660_323, SensorParameter.a, SensorParameter.b, SensorParameter.c, SensorParameter.d);
            if (double.IsNaN(t) || double.IsNegativeInfinity(t) || double.IsPositiveInfinity(t))
                return double.NaN;
            return t;
        }
        public override double TtoE(double tempCelsius)
        {
            double ohm = double.NaN;
            // The temperature branch splits at exactly 0 °C, while the resistance branch splits at
            // Rtp, which corresponds to 0.01 °C.
            if (tempCelsius > 0d)
            {
                ohm = TemperatureAboveZeroToR(tempCelsius, SensorParameter.Rtp, SensorParameter.W660_323, SensorParameter.a, SensorParameter.b, SensorParameter.c, SensorParameter.d);
            }
            else
            {
                switch (SensorParameter.LRType)
                {
                    case SPRT_LR_Type.A4B4:
                        ohm = TemperatureMinusToR(tempCelsius, SensorParameter.Rtp, SensorParameter.a4, SensorParameter.b4);
                        break;
                    case SPRT_LR_Type.A5B5:
                        ohm = TemperatureAboveZeroToR(tempCelsius, SensorParameter.Rtp, 0, SensorParameter.a4, SensorParameter.b4, 0, 0);
                        break;
                    default:
                        ohm = double.NaN;
                        break;
                }
            }
            if (double.IsNaN(ohm) || double.IsNegativeInfinity(ohm) || double.IsPositiveInfinity(ohm))
                return double.NaN;
            return ohm;
        }
        #region Constants
        /// <summary>
        /// 绝对零度
        /// </summary>
        public static readonly double AbsoluteZero = -273.15;
        /// <summary>
        /// 参考函数Wr(T)系数（0.01 °C以下）
        /// </summary>
        protected static readonly double[] A = new double[] { -2.13534729, 3.1832472, -1.80143597, 0.71727204, 0.50344027, -0.61899395, -0.05332322, 0.28021362, 0.10715224, -0.29302865, 0.04459872, 0.11868632, -0.05248134 };
        /// <summary>
        /// 参考函数逆函数系数（0.01 °C以下）
        /// </summary>
        protected static readonly double[] B = new double[] { 0.183324722, 0.240975303, 0.209108771, 0.190439972, 0.142648498, 0.077993465, 0.012475611, -0.032267127, -0.075291522, -0.05647067, 0.076201285, 0.123893204, -0.029201193, -0.091173542, 0.001317696, 0.026025526 };
        /// <summary>
        /// 参考函数Wr(t)系数（0 °C以上）
        /// </summary>
        protected static readonly double[] C = new double[] { 2.78157254, 1.64650916, -0.1371439, -0.00649767, -0.00234444, 0.00511868, 0.00187982, -0.00204472, -0.00046122, 0.00045724 };
        /// <summary>
        /// 参考函数逆函数系数（0 °C以上）
        /// </summary>
        protected static readonly double[] D = new double[] { 439.932854, 472.41802, 37.684494, 7.472018, 2.920828, 0.005184, -0.963864, -0.188732, 0.191203, 0.049025 };
        #endregion

        #region Static Methods

        public static double RToTemperatureAboveZero(double Rt, double Rtp, double w660_323, double a, double b, double c, double d)
        {
            double w = Rt / Rtp;
            double deviation = a * (w - 1) + b * Math.Pow(w - 1, 2) + c * Math.Pow(w - 1, 3) + d * Math.Pow(w - w660_323, 2);
            // Wr = W − ΔW(W); the deviation is evaluated at the measured W, so no iteration is
            // needed in this direction.
            return WrToTemperatureAboveZero(w - deviation);
        }

        public static double RToTemperatureMinus(double Rt, double Rtp, double a4, double b4)
        {
            double w = Rt / Rtp;
            double deviation = a4 * (w - 1) + b4 * (w - 1) * Math.Log(w);
            return WrToTemperatureMinus(w - deviation);
        }

        public static double TemperatureAboveZeroToR(double temperatrue, double Rtp, double w660_323, double a, double b, double c, double d)
        {
            double wr = TemperatureAboveZeroToWr(temperatrue);
            Newton_sMethod method = new Newton_sMethod(wr, w660_323, a, b, c, d);
            int iterations;
            // Wr serves as the starting guess because the deviation is small. With e = 1e-11 > 0,
            // the damped method always runs, for up to 10000 steps with tolerance 1e-9.
            double W = method.WrToWAboveZero(wr, 10000, 0.000000001, 0.00000000001, out iterations);
            return Rtp * W;
        }

        public static double TemperatureMinusToR(double celsius, double Rtp, double a4, double b4)
        {
            double wr = TemperatureMinusToWr(celsius);
            Newton_sMethod method = new Newton_sMethod(wr, a4, b4);
            int iterations;
            double W = method.WrToWMinus(wr, 10000, 0.000000001, 0.00000000001, out iterations);
            return Rtp * W;
        }
        protected static double TemperatureMinusToWr(double t90)
        {
            // ln Wr = A0 + Σ Ai·((ln(T/273.16) + 1.5)/1.5)^i, with T in kelvin. At T = 273.16 K
            // the base is 1, so ln Wr is the sum of A, which is ≈ 0, giving Wr ≈ 1.
            double result = A[0];
            double ln_TemperatureValue = t90 - AbsoluteZero;
            for (int order = 1; order < 13; order++)
            {
                result += A[order] * Math.Pow((Math.Log(ln_TemperatureValue / 273.16) + 1.5) / 1.5, order);
            }
            return Math.Pow(Math.E, result);
        }

        protected static double WrToTemperatureMinus(double Wr)
        {
            // T/273.16 = B0 + Σ Bi·((Wr^(1/6) − 0.65)/0.35)^i, converted back to °C. At Wr = 1 the
            // base is 1, the B sum is ≈ 1 and the result is ≈ 0.01 °C.
            double result = B[0];
            for (int order = 1; order < 16; order++)
            {
                result += B[order] * Math.Pow((Math.Pow(Wr, 1.0 / 6) - 0.65) / 0.35, order);
            }
            return result * 273.16 + AbsoluteZero;
        }

        protected static double TemperatureAboveZeroToWr(double t90)
        {
            // Wr = C0 + Σ Ci·((t − 481)/481)^i, with t in °C. At t = 0 the base is −1 and the
            // alternating sum comes to ≈ 1.
            double result = C[0];
            for (int order = 1; order < 10; order++)
            {
                result += C[order] * Math.Pow((t90 - 481) / 481, order);
            }
            return result;
        }

        protected static double WrToTemperatureAboveZero(double wr)
        {
            // t = D0 + Σ Di·((Wr − 2.64)/1.64)^i, already in °C. At Wr = 1 the base is −1 and the
            // alternating sum comes to ≈ 0.01 °C.
            double result = D[0];
            for (int order = 1; order < 10; order++)
            {
                result += D[order] * Math.Pow((wr - 2.64) / 1.64, order);
            }
            return result;
        }
        #endregion

    }
    /// <summary>
    /// SPRT低温区转换Range工具类
    /// </summary>
    public class ConverterSPRT_LR_TypeToRangeHelper
    {
        /// <summary>
        /// 转换下限
        /// </summary>
        /// <param name="lrtype"></param>
        /// <returns></returns>
        public static double ConverterLRTypeToRangLower(SPRT_LR_Type lrtype)
        {
            // Enum values not listed in the switch keep the default lower limit of -200 °C, and
            // None gives 0.
            double result = -200;
            switch (lrtype)
            {
                case SPRT_LR_Type.A4B4:
                    result = -200;
                    break;
                case SPRT_LR_Type.A5B5:
                    result = -40;
                    break;
                case SPRT_LR_Type.None:
                    result = 0;
                    break;
            }
            return result;
        }
    }
    /// <summary>
    /// SPRT高温区转换Range工具类
    /// </summary>
    public class ConverterSPRT_HR_TypeToRangeHelper
    {
        /// <summary>
        /// 转换上限
        /// </summary>
        /// <param name="hrtype"></param>
        /// <returns></returns>
        public static double ConverterHRTypeToRangUpper(SPRT_HR_Type hrtype)
        {
            // Enum values not listed in the switch keep the default upper limit of 960 °C, and
            // None gives 0.
            double Result = 960;
            switch (hrtype)
            {
                case SPRT_HR_Type.A6B6C6D6W660_323:
                    Result = 960;
                    break;
                case SPRT_HR_Type.A7B7C7:
                    Result = 660;
                    break;
                case SPRT_HR_Type.A8B8:
                    Result = 420;
                    break;
                case SPRT_HR_Type.A9B9:
                    Result = 232;
                    break;
                case SPRT_HR_Type.A10:
                    Result = 157;
                    break;
                case SPRT_HR_Type.A11:
                    Result = 30;
                    break;
                case SPRT_HR_Type.None:
                    Result = 0;
                    break;
            }
            return Result;
        }
    }
}
