/*
 * Static helpers for SPRT calibration on the ITS-90 scale. GetWr_Lr and GetWr_Hr give the
 * reference ratio Wr at a Celsius temperature in the low and high ranges, and EToT_Lr and EToT_Hr
 * invert them, all as polynomials over the coefficient arrays A–D. The Geta* methods solve exactly
 * for deviation coefficients from measured ratios W at fixed points against the Wr_* reference
 * ratios, and GetIndexingParameter chooses which to call. SetOverdeterminedEquationsAndSolve fits
 * the same coefficients to any number of (temperature, W) points instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Util;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// SPRT如下11种常规不确定度转换拟合计算方程
    /// </summary>
    public class SPRTConverterV3
    {
        //绝对零度
        public static readonly Double AbsoluteZero = -273.15;

        /// <summary>
        /// 固定点，铝  铝凝固点至660.323
        /// </summary>
        public static readonly Double Al = 660.323;

        /// <summary>
        /// 固定点，锌 [419.527,660.323]
        /// </summary>
        public static readonly Double Zn = 419.527;

        /// <summary>
        /// 固定点，锡 [231.928,419.527]
        /// </summary>
        public static readonly Double Sn = 231.928;

        /// <summary>
        /// 固定点，铟 [156.599,231.928]
        /// </summary>
        public static readonly Double In = 156.599;

        /// <summary>
        /// 固定点，镓 [29.765,156.599] [-38.834,-18.834]
        /// </summary>
        public static readonly Double Ga = 29.765;

        /// <summary>
        ///固定点，汞 [-29.765,-18.834]
        /// </summary>
        public static readonly Double Hg = -38.834;

        /// <summary>
        /// 固定点 [-259.347,-38.834]
        /// </summary>
        public static readonly Double Ar = -189.344;

        /// <summary>
        /// Reference ratios Wr at the fixed points above; the deviation solvers subtract them from
        /// the measured W at the same points.
        /// </summary>
        public static readonly Double Wr_Al = 3.376008599409339;
        public static readonly Double Wr_Zn = 2.568917297742211;
        public static readonly Double Wr_Sn = 1.892797680729688;
        public static readonly Double Wr_In = 1.6098037486244752;
        public static readonly Double Wr_Ga = 1.1181404734722027;
        public static readonly Double Wr_Hg = 0.8441421051498703;
        public static readonly Double Wr_Ar = 0.215859751997642;


        /// <summary>
        /// A holds 13 coefficients of the low-range reference polynomial in ln Wr (GetWr_Lr) and B
        /// 16 of its inverse (EToT_Lr); C holds 10 for the high-range function (GetWr_Hr) and D 10
        /// for its inverse (EToT_Hr).
        /// </summary>
        protected static readonly Double[] A = { -2.13534729, 3.1832472, -1.80143597, 0.71727204, 0.50344027, -0.61899395, -0.05332322, 0.28021362, 0.10715224, -0.29302865, 0.04459872, 0.11868632, -0.05248134 };
        protected static readonly Double[] B = { 0.183324722, 0.240975303, 0.209108771, 0.190439972, 0.142648498, 0.077993465, 0.012475611, -0.032267127, -0.075291522, -0.05647067, 0.076201285, 0.123893204, -0.029201193, -0.091173542, 0.001317696, 0.026025526 };
        protected static readonly Double[] C = { 2.78157254, 1.64650916, -0.1371439, -0.00649767, -0.00234444, 0.00511868, 0.00187982, -0.00204472, -0.00046122, 0.00045724 };
        protected static readonly Double[] D = { 439.932854, 472.41802, 37.684494, 7.472018, 2.920828, 0.005184, -0.963864, -0.188732, 0.191203, 0.049025 };

        /// <summary>
        /// 高温温区使用: E转换温度
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public static double EToT_Hr(double w)
        {
            // Sums D0 + Σ Di·((w − 2.64)/1.64)^i for i = 1..9 and returns Celsius directly; at w =
            // 1 the variable is −1 and the alternating sum comes to about 0.01.
            double temp = 0;
            temp = D[0];
            for (int i = 1; i <= 9; i++)
            {
                temp = temp + D[i] * Math.Pow((w - 2.64) / 1.64, i);
            }
            return temp;
        }


        /// <summary>
        /// 低温E转T
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public static double EToT_Lr(double w)
        {
            // Sums B0 + Σ Bi·((w^(1/6) − 0.65)/0.35)^i for i = 1..15, which gives T/273.16, then
            // converts kelvin to Celsius; at w = 1 the variable is 1, the coefficients add to
            // about 1 and the result is about 0.01.
            double temp = B[0];
            for (int i = 1; i < 16; i++)
            {
                temp = temp + B[i] * Math.Pow((Math.Pow(w, (1.0/ 6.0)) - 0.65) / 0.35, i);
            }
            return temp * 273.16 + AbsoluteZero;
        }


        /// <summary>
        ///  温区＊＊＊＊使用: t 转 Ei
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double GetWr_Hr(double t)
        {
            // (t − 481)/481 is the Celsius form of (T − 754.15)/481 with T in kelvin, since T −
            // 754.15 = t + 273.15 − 754.15.
            double temp = C[0];
            for (int i = 1; i < 10; i++)
            {
                temp = temp + C[i] * Math.Pow((t - 481) / 481, i);
            }
            return temp;

        }

        /// <summary>
        /// 低温温区:t -> Ei
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static double GetWr_Lr(double t)
        {
            // Converts t to kelvin, sums A over (ln(T/273.16) + 1.5)/1.5 and exponentiates,
            // because the polynomial gives ln Wr; at t = 0.01 the variable is 1, the coefficients
            // sum to about 0 and Wr is about 1.
            double temp = A[0];
            double t_tempe = t - AbsoluteZero;
            for (int i = 1; i < 13; i++)
            {
                temp = temp + A[i] * Math.Pow(((Math.Log(t_tempe / 273.16) + 1.5) / 1.5), i);
            }
            return Math.Pow(Math.E, temp);

        }

        /// <summary>
        /// 使用所有注入数据点计算高温温区的AL-Zn-Sn 三个参数
        /// </summary>
        /// <param name="Wsn"></param>
        /// <param name="Wzn"></param>
        /// <param name="Wal"></param>
        /// <param name="a7"></param>
        /// <param name="b7"></param>
        /// <param name="c7"></param>
        public static void Geta7b7c7(double Wsn, double Wzn, double Wal, out double? a7, out double? b7, out double? c7)
        {
            //公共分母
            double denominator = Math.Pow((Wal - 1), 3) * (Wsn - 1) * (Wzn - 1) * (Wzn - Wsn) + Math.Pow((Wzn - 1), 3) * (Wsn - 1) * (Wal - 1) * (Wsn - Wal) + Math.Pow((Wsn - 1), 3) * (Wzn - 1) * (Wal - 1) * (Wal - Wzn);
            // Solves W − Wr = a(W − 1) + b(W − 1)² + c(W − 1)³ at the Sn, Zn and Al points by
            // Cramer's rule; the shared denominator is the system determinant, which is zero when
            // two ratios coincide or any ratio equals 1.
            a7 = ((Wsn - Wr_Sn) * Math.Pow((Wzn - 1) * (Wal - 1), 2) * (Wal - Wzn) + (Wzn - Wr_Zn) * Math.Pow((Wsn - 1) * (Wal - 1), 2) * (Wsn - Wal) + (Wal - Wr_Al) * Math.Pow((Wzn - 1) * (Wsn - 1), 2) * (Wzn - Wsn)) / denominator;
            b7 = ((Wsn - Wr_Sn) * (Wzn - 1) * (Wal - 1) * (Wzn - Wal) * (Wal + Wzn - 2) + (Wzn - Wr_Zn) * (Wsn - 1) * (Wal - 1) * (Wal - Wsn) * (Wal + Wsn - 2) + (Wal - Wr_Al) * (Wzn - 1) * (Wsn - 1) * (Wsn - Wzn) * (Wsn + Wzn - 2)) / denominator;
            c7 = ((Wsn - Wr_Sn) * (Wzn - 1) * (Wal - 1) * (Wal - Wzn) + (Wzn - Wr_Zn) * (Wal - 1) * (Wsn - 1) * (Wsn - Wal) + (Wal - Wr_Al) * (Wsn - 1) * (Wzn - 1) * (Wzn - Wsn)) / denominator;
        }


        /// <summary>
        /// 使用所有注入数据点计算高温温区的 Zn -Sn 二个参数
        /// </summary>
        /// <param name="Wsn"></param>
        /// <param name="Wzn"></param>
        /// <param name="a8"></param>
        /// <param name="b8"></param>
        public static void Geta8b8(double Wsn, double Wzn, out double? a8, out double? b8)
        {
            //公共分母
            double denominator = (Wsn - 1) * (Wzn - 1) * (Wzn - Wsn);
            // Two-term form a(W − 1) + b(W − 1)² = W − Wr, solved at Sn and Zn by Cramer's rule.
            a8 = ((Wsn - Wr_Sn) * Math.Pow((Wzn - 1), 2) - (Wzn - Wr_Zn) * Math.Pow((Wsn - 1), 2)) / denominator;
            b8 = ((Wsn - 1) * (Wzn - Wr_Zn) - (Wzn - 1) * (Wsn - Wr_Sn)) / denominator;
        }

        /// <summary>
        /// 使用所有注入数据点计算高温温区的  In-Sn   二个参数
        /// </summary>
        /// <param name="Win"></param>
        /// <param name="Wsn"></param>
        /// <param name="a9"></param>
        /// <param name="b9"></param>
        public static void Geta9b9(double Win, double Wsn, out double? a9, out double? b9)
        {
            //公共分母
            double denominator = (Wsn - 1) * (Win - 1) * (Win - Wsn);
            // Equivalent to Geta8b8 with the In ratio and Wr_In in place of Zn.
            a9 = ((Wsn - Wr_Sn) * Math.Pow((Win - 1), 2) - (Win - Wr_In) * Math.Pow((Wsn - 1), 2)) / denominator;
            b9 = ((Win - Wr_In) * (Wsn - 1) - (Wsn - Wr_Sn) * (Win - 1)) / denominator;

        }

        /// <summary>
        /// 使用所有注入数据点计算高温温区的  In   一个参数
        /// </summary>
        /// <param name="Win"></param>
        /// <param name="a10"></param>
        public static void Geta10(double Win, out double? a10)
        {
            double denominator = (Win - 1);
            // One-term form a(W − 1) = W − Wr at In; a measured W equal to Wr gives a = 0, and W =
            // 1 makes the denominator zero.
            a10 = (Win - Wr_In) / denominator;
        }

        /// <summary>
        /// 使用所有注入数据点计算高温温区的   Ga  一个参数
        /// </summary>
        /// <param name="Wga"></param>
        /// <param name="a11"></param>
        public static void Geta11(double Wga, out double? a11)
        {

            double denominator = (Wga - 1);
            // Same one-term form at Ga.
            a11 = (Wga - Wr_Ga) / denominator;
        }

        /// <summary>
        /// 使用所有注入数据点计算高温温区的  Hg-Ga  二个参数
        /// </summary>
        /// <param name="Whg"></param>
        /// <param name="Wga"></param>
        /// <param name="a5"></param>
        /// <param name="b5"></param>
        public static void Geta5b5(double Whg, double Wga, out double? a5, out double? b5)
        {
            //公共分母
            double denominator = (Whg - 1) * (Wga - 1) * (Wga - Whg);
            // Built like Geta8b8 with Hg in the Sn slot and Ga in the Zn slot.
            a5 = ((Whg - Wr_Hg) * Math.Pow((Wga - 1), 2) - (Wga - Wr_Ga) * Math.Pow((Whg - 1), 2)) / denominator;
            b5 = ((Whg - 1) * (Wga - Wr_Ga) - (Wga - 1) * (Whg - Wr_Hg)) / denominator;
        }

        /// <summary>
        ///  使用所有注入数据点计算低温温区的  Ar-Hg  二个参数
        /// </summary>
        /// <param name="War"></param>
        /// <param name="Whg"></param>
        /// <param name="a4"></param>
        /// <param name="b4"></param>
        public static void Geta4b4(double War, double Whg, out double? a4, out double? b4)
        {
            //6.4.2公式（25）有问题，改为即公共分母
            double denominator = (Whg - 1) * (War - 1) * (Math.Log(War) - Math.Log(Whg));
            // Low-range form W − Wr = a(W − 1) + b(W − 1)·ln W at Ar and Hg, solved by Cramer's
            // rule; the denominator is the determinant with its sign reversed, and both numerators
            // carry the same reversal.
            a4 = ((Whg - Wr_Hg) * (War - 1) * Math.Log(War) - (War - Wr_Ar) * (Whg - 1) * Math.Log(Whg)) / denominator;
            b4 = ((War - Wr_Ar) * (Whg - 1) - (Whg - Wr_Hg) * (War - 1)) / denominator;
        }

        /// <summary>
        /// 获取指定公式解出来的参数A，B，C
        /// </summary>
        /// <param name="hrtype"></param>
        /// <param name="lrtype"></param>
        /// <param name="digits"></param>
        /// <param name="Wal"></param>
        /// <param name="Wzn"></param>
        /// <param name="Wsn"></param>
        /// <param name="Win"></param>
        /// <param name="Wga"></param>
        /// <param name="Whg"></param>
        /// <param name="War"></param>
        /// <param name="a_hr"></param> 
        /// <param name="b_hr"></param>
        /// <param name="c_hr"></param>
        /// <param name="a_lr"></param>
        /// <param name="b_lr"></param>
        public static Dictionary<string, double> GetIndexingParameter(SPRT_HR_Type hrtype, SPRT_LR_Type lrtype, int digits, double? Wal, double? Wzn, double? Wsn, double? Win, double? Wga, double? Whg, double? War, out double? a_hr, out double? b_hr, out double? c_hr, out double? a_lr, out double? b_lr)
        {
            Dictionary<string, double> itt = new Dictionary<string, double>();

            // All five outputs start null and only those of the chosen forms are set; HR types
            // without a case here, such as A6B6C6D6W660_323, and LR types other than A4B4 and A5B5
            // leave theirs null and add nothing.
            a_hr = b_hr = c_hr = a_lr = b_lr = null;
            switch (hrtype)
            {
                case SPRT_HR_Type.A7B7C7:
                    // The ratios a chosen form needs must have values or .Value throws; dictionary
                    // entries are rounded to digits, while the out values keep full precision.
                    Geta7b7c7(Wsn.Value, Wzn.Value, Wal.Value, out a_hr, out b_hr, out c_hr);
                    itt.Add("a7", DecimalDigitsRound.RoundDouble(a_hr.Value, digits));
                    itt.Add("b7", DecimalDigitsRound.RoundDouble(b_hr.Value, digits));
                    itt.Add("c7", DecimalDigitsRound.RoundDouble(c_hr.Value, digits));

                    break;
                case SPRT_HR_Type.A8B8:
                    Geta8b8(Wsn.Value, Wzn.Value, out a_hr, out b_hr);
                    itt.Add("a8", DecimalDigitsRound.RoundDouble(a_hr.Value, digits));
                    itt.Add("b8", DecimalDigitsRound.RoundDouble(b_hr.Value, digits));

                    break;
                case SPRT_HR_Type.A9B9:
                    Geta9b9(Win.Value, Wsn.Value, out a_hr, out b_hr);
                    itt.Add("a9", DecimalDigitsRound.RoundDouble(a_hr.Value, digits));
                    itt.Add("b9", DecimalDigitsRound.RoundDouble(b_hr.Value, digits));

                    break;
                case SPRT_HR_Type.A10:
                    Geta10(Win.Value, out a_hr);
                    itt.Add("a10", DecimalDigitsRound.RoundDouble(a_hr.Value, digits));

                    break;
                case SPRT_HR_Type.A11:
                    Geta11(Wga.Value, out a_hr);
                    itt.Add("a11", DecimalDigitsRound.RoundDouble(a_hr.Value, digits));

                    break;
            }

            // Low-range keys never clash with high-range ones, so both switches can add to one
            // dictionary.
            switch (lrtype)
            {
                case SPRT_LR_Type.A4B4:
                    Geta4b4(War.Value, Whg.Value, out a_lr, out b_lr);
                    itt.Add("a4", DecimalDigitsRound.RoundDouble(a_lr.Value, digits));
                    itt.Add("b4", DecimalDigitsRound.RoundDouble(b_lr.Value, digits));

                    break;
                case SPRT_LR_Type.A5B5:
                    Geta5b5(Whg.Value, Wga.Value, out a_lr, out b_lr);
                    itt.Add("a5", DecimalDigitsRound.RoundDouble(a_lr.Value, digits));
                    itt.Add("b5", DecimalDigitsRound.RoundDouble(b_lr.Value, digits));

                    break;
            }

            return itt;
        }

        /// <summary> 
        /// 最小二乘法获取指定公式解出来的参数A，B，C
        /// </summary> 
        /// <param name="hrtype"></param>
        /// <param name="lrtype"></param>
        /// <param name="rtp"></param>
        /// <param name="tw"></param>
        public static ObservableCollection<KeyValuePair<string, double>> SetOverdeterminedEquationsAndSolve(SPRT_HR_Type hrtype, SPRT_LR_Type lrtype, double? rtp, Dictionary<double, double> tw)
        {
            // tw maps a Celsius temperature to its measured W; results are an ordered list of
            // named coefficients that can also hold a6/b6/c6, d and W660_323.
            ObservableCollection<KeyValuePair<string, double>> itt = new ObservableCollection<KeyValuePair<string, double>>();

            //如果是高温刻度
            List<KeyValuePair<double, double>> listh = tw.Where(t => t.Key >= Ga - 5 && t.Key <= Al + 5).ToList();
            // High-range points are those from Ga − 5 to Al + 5, that is 24.765 to 665.323.
            if (listh != null)
            {
                int n, p;
                // n is the number of coefficients: 3 for the cubic forms, 2 for A8B8 and A9B9, and
                // 1 for anything else, including A10 and A11.
                if (hrtype == SPRT_HR_Type.A7B7C7 || hrtype == SPRT_HR_Type.A6B6C6D6W660_323)
                    n = p = 3;
                else if (hrtype == SPRT_HR_Type.A8B8 || hrtype == SPRT_HR_Type.A9B9)
                    n = p = 2;
                else
                    n = p = 1;

                //过采数据点数量不得少于拟合系数个数
                if (listh.Count < n)
                    listh = tw.Where(t => t.Key >= 0).ToList();

                // Each row holds (W − 1)^1..n with target W − Wr_Hr(t), the same equation the
                // exact Geta* solvers use; for a cubic, W = 1.5 gives the row 0.5, 0.25, 0.125.
                int i, k;
                i = k = listh.Count;
                // The local A and B hide the class coefficient arrays inside this block, while
                // GetWr_Hr still reads the static fields.
                double[,] A = new double[i, n];
                double[] y = new double[k];
                double[] B = new double[p];
                for (int x = 0; x < i; x++)
                {
                    for (int z = 0; z < n; z++)
                    {
                        A[x, z] = Math.Pow(listh[x].Value - 1, z + 1);
                    }

                    y[x] = listh[x].Value - GetWr_Hr(listh[x].Key);
                }

                // OverdeterminedEquation.ITest fills B, which is read below as the coefficients in
                // column order.
                OverdeterminedEquation.ITest(A, y, out B);

                if (hrtype == SPRT_HR_Type.A7B7C7)
                {
                    itt.Add(new KeyValuePair<string, double>("a7", B[0]));
                    itt.Add(new KeyValuePair<string, double>("b7", B[1]));
                    itt.Add(new KeyValuePair<string, double>("c7", B[2]));
                }
                else if (hrtype == SPRT_HR_Type.A8B8)
                {
                    itt.Add(new KeyValuePair<string, double>("a8", B[0]));
                    itt.Add(new KeyValuePair<string, double>("b8", B[1]));
                }
                else if (hrtype == SPRT_HR_Type.A9B9)
                {
                    itt.Add(new KeyValuePair<string, double>("a9", B[0]));
                    itt.Add(new KeyValuePair<string, double>("b9", B[1]));
                }
                else if (hrtype == SPRT_HR_Type.A10)
                {
                    itt.Add(new KeyValuePair<string, double>("a10", B[0]));
                }
                else if (hrtype == SPRT_HR_Type.A11)
                {
                    itt.Add(new KeyValuePair<string, double>("a11", B[0]));
                }
                // When some point lies above the highest fitted temperature, the cubic is also
                // reported as a6, b6 and c6, with d taken at that highest point and the ratio at
                // 660.323.
                if (hrtype == SPRT_HR_Type.A7B7C7 && tw.Any(t => t.Key > listh.Select(x => x.Key).Max()) && B.Count() == 3)
                {
                    itt.Add(new KeyValuePair<string, double>("a6", B[0]));
                    itt.Add(new KeyValuePair<string, double>("b6", B[1]));
                    itt.Add(new KeyValuePair<string, double>("c6", B[2]));

                    // Wjb is the measured W at the highest temperature in tw and Wjb_input the
                    // reference Wr there.
                    double Wjb = tw[tw.Keys.Max()];
                    double Wjb_input = GetWr_Hr(tw.Keys.Max());
                    // d is the residual at the highest temperature, divided by (W - Wr_Al) squared; it is
                    // singular if that W equals the Al reference value.
                    double d = (Wjb - Wjb_input - B[0] * (Wjb - 1) - B[1] * Math.Pow(Wjb - 1, 2) - B[2] * Math.Pow(Wjb - 1, 3)) / Math.Pow(Wjb - Wr_Al, 2);

                    itt.Add(new KeyValuePair<string, double>("d", d));

                    // Skipped when any coefficient is NaN or rtp is missing or NaN; the converter
                    // gets only Rtp, both range types and a, b, c, and W660_323 is its resistance
                    // at Al divided by Rtp.
                    if (!Double.IsNaN(B[0]) && !Double.IsNaN(B[1]) && !Double.IsNaN(B[2]) && rtp.HasValue && !Double.IsNaN(rtp.Value))
                    {
                        SPRTTechnicalIndicator tindicator =new SPRTTechnicalIndicator();
                        tindicator.Rtp= rtp.Value;
                        tindicator.HRType= SPRT_HR_Type.A6B6C6D6W660_323;
                        tindicator.LRType= SPRT_LR_Type.None;
                        tindicator.a = B[0];
                        tindicator.b = B[1];
                        tindicator.c = B[2];

                        SPRTConverter converter =new SPRTConverter(tindicator);
                        double tempAl = converter.TtoE(Al);
                        double w660_323 = tempAl / converter.SensorParameter.Rtp;

                       itt.Add(new KeyValuePair<string, double>("W660_323", w660_323));
                   }



                }
            }


            // Without a low range the high-range results are the final list.
            if (lrtype == SPRT_LR_Type.None)
                return itt;


            //如果是低温刻度
            if (lrtype == SPRT_LR_Type.A5B5)
            {
                // A5B5 takes points from −45 to 35, which straddle 0, so each target uses the
                // reference function for its own side of 0.
                List<KeyValuePair<double, double>> listl = tw.Where(t => t.Key >= -45 && t.Key <= 35).ToList();
                if (listl != null && listl.Count > 0)
                {
                    int i, k, n, p;
                    i = k = listl.Count;
                    n = p = 2;
                    double[,] A = new double[i, n];
                    double[] y = new double[k];
                    double[] B = new double[p];
                    for (int x = 0; x < i; x++)
                    {
                        for (int z = 0; z < n; z++)
                        {
                            // Same (W − 1) and (W − 1)² columns as the high range.
                            A[x, z] = Math.Pow(listl[x].Value - 1, z + 1);
                        }
                        if (listl[x].Key >= 0)
                            y[x] = listl[x].Value - GetWr_Hr(listl[x].Key);
                        else
                            y[x] = listl[x].Value - GetWr_Lr(listl[x].Key);
                    }

                    OverdeterminedEquation.ITest(A, y, out B);

                    itt.Add(new KeyValuePair<string, double>("a5", B[0]));
                    itt.Add(new KeyValuePair<string, double>("b5", B[1]));
                }
            }

            //如果是低温刻度
            if (lrtype == SPRT_LR_Type.A4B4)
            {
                // A4B4 takes every point below 0.
                List<KeyValuePair<double, double>> listl = tw.Where(t => t.Key < 0).ToList();
                if (listl != null && listl.Count > 0)
                {
                    int i, k, n, p;
                    i = k = listl.Count;
                    n = p = 2;
                    double[,] A = new double[i, n];
                    double[] y = new double[k];
                    double[] B = new double[p];
                    for (int x = 0; x < i; x++)
                    {
                        // Columns follow Geta4b4's form, (W − 1) and (W − 1)·ln W, with the
                        // low-range reference in the target.
                        A[x, 0] = listl[x].Value - 1;
                        A[x, 1] = (listl[x].Value - 1) * Math.Log(listl[x].Value);

                        y[x] = listl[x].Value - GetWr_Lr(listl[x].Key);
                    }

                    OverdeterminedEquation.ITest(A, y, out B);

                    itt.Add(new KeyValuePair<string, double>("a4", B[0]));
                    itt.Add(new KeyValuePair<string, double>("b4", B[1]));
                }
            }

            return itt;
        }
    }
}
