/*
 * Converts between resistance and Celsius temperature for a nickel RTD by treating R/R0 as a
 * piecewise cubic in t. Each row of the coefficient table covers one temperature segment between
 * −80 and 260 °C; the rows are in ascending order, and each segment starts where the previous one
 * ends. TtoE finds the row with FindCoefficientRow and evaluates that cubic. EtoT delegates to the
 * base-class overload with bounds −81 and 261.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;


namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    public class RTD_Ni672_Converter : RTDConverterBase
    {
        /// <summary>
        /// 分段系数: c0, c1, c2, c3, 段起点温度, 段终点温度
        /// </summary>
        private static readonly double[,] NI672_COEFFS = new double[,]
        {
            { 0.9980384367, 0.005779005438, 4.519218356e-06, 1.883007648e-08, -80, -60 },
            { 0.9995545058, 0.005854808892, 5.782609262e-06, 2.584891485e-08, -60, -30 },
            { 1, 0.005899358312, 7.267589932e-06, 4.234870007e-08, -30, 0 },
            { 1, 0.005899358312, 7.267589932e-06, 1.154640832e-08, 0, 30 },
            { 1.000118847, 0.005887473643, 7.663745572e-06, 7.144678985e-09, 30, 60 },
            { 1.002329124, 0.005776959768, 9.50564349e-06, -3.088087226e-09, 60, 90 },
            { 0.9940315172, 0.006053466667, 6.432455728e-06, 8.294089672e-09, 90, 120 },
            { 1.007022904, 0.005728761999, 9.138994624e-06, 7.7592607e-10, 120, 150 },
            { 0.891859209, 0.008032035898, -6.216164699e-06, 3.489850234e-08, 150, 180 },
            { 0.9060247382, 0.007795943744, -4.904541625e-06, 3.246957072e-08, 180, 210 },
            { 1.103473241, 0.004975250849, 8.527329303e-06, 1.114941068e-08, 210, 240 },
            { 1.437355995, 0.0008017164189, 2.59170561e-05, -1.300325764e-08, 240, 260 }
        };

        public RTD_Ni672_Converter()
        {
        }
        public RTD_Ni672_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
            double r0, bool isConvertible, double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
        {

        }

        /// <summary>
        /// 电阻值转温度,默认测量范围是-81 ~ 261 度
        /// </summary>
        /// <param name="r">输入的电阻值</param>
        /// <returns>输出的摄氏温度</returns>
        public override double EtoT(double r)
        {
            return EtoT(r, -81, 261);
        }

        /// <summary>
        /// 温度转电阻值
        /// </summary>
        /// <param name="t">输入的摄氏温度</param>
        /// <returns>输出的电阻值, 单位为Ω</returns>
        public override double TtoE(double t)
        {
            double c0 = 0;
            double c1 = 0;
            double c2 = 0;
            double c3 = 0;

            // For any finite t, the clamping and the contiguous segments guarantee a row. Only NaN
            // matches nothing and returns −1, which leaves the coefficients at zero.
            int row = FindCoefficientRow(t);
            if (row >= 0)
            {
                c0 = NI672_COEFFS[row, 0];
                c1 = NI672_COEFFS[row, 1];
                c2 = NI672_COEFFS[row, 2];
                c3 = NI672_COEFFS[row, 3];
            }

            // Example with R0 = 120 and t = 20 (the 0 to 30 row): 1 + 0.117987 + 0.002907 +
            // 0.000092 gives about 1.120987, so 134.52 Ω.
            double rt = R0 * (c0 + c1 * t + c2 * Math.Pow(t, 2) + c3 * Math.Pow(t, 3));
            return rt;
        }

        /// <summary>
        /// 查找温度所在的系数段, 超出范围时使用首段或末段
        /// </summary>
        private static int FindCoefficientRow(double t)
        {
            // Temperatures outside −80 to 260 are clamped to the first or last segment, so the end
            // cubics are extrapolated. The loop returns the lowest matching row, so a shared
            // boundary such as t = 0 uses the −30 to 0 row rather than the 0 to 30 one.
            int lastRow = NI672_COEFFS.GetLength(0) - 1;

            if (t < NI672_COEFFS[0, 4]) return 0;
            if (t > NI672_COEFFS[lastRow, 5]) return lastRow;

            for (int row = 0; row <= lastRow; row++)
            {
                if (t >= NI672_COEFFS[row, 4] && t <= NI672_COEFFS[row, 5])
                    return row;
            }
            return -1;
        }
    }
}
