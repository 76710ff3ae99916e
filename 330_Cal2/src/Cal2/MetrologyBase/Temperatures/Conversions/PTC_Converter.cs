using System;
using Selbera.Domain;
namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
	/// PTC Matrial Electrial Resistor Convertor
	/// rb=804,Tb=161.83,Bp=0.205, r = rb* exp(Bp* (t - tb))
	/// </summary>
    public class PTC_Converter : TSensorConverterBase 
    {
        /// <summary>
        /// Absolute zero (°C)
        /// </summary>
        public static readonly double AbsoluteZero = -273.15;
        /// <summary>
        /// Resistance Rn
        /// </summary>
        public double Rtn { get; set; }
        /// <summary>
        /// temperture for Rn
        /// </summary>
        public double Tn { get; set; }
        /// <summary>
        /// Beta value
        /// </summary>
        public double Bp { get; set; }
        /// <summary>
        /// TtoB
        /// </summary>
        public Func<double, double> TtoB = null;
        public PTC_Converter()
        {
        }

        public PTC_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
                              bool isConvertible, double precisionLimit, double Rtn, double Tn, double Bp, Func<double, double> TtoB)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)
        {
            this.Rtn = Rtn;
            this.Tn = Tn;
            this.Bp = Bp;
            this.TtoB = TtoB;
        }
        /// <summary>
        /// 温度t转换为带测电阻R
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override double TtoE(double t)
        {
            double retResult = TtoR(t, this.Rtn, this.Tn, this.Bp, this.TtoB);
            if (double.IsNaN(retResult) || double.IsNegativeInfinity(retResult) || double.IsPositiveInfinity(retResult))
                return double.NaN;
            return retResult;
        }
        /// <summary>
        /// 带测电阻R转换为温度t
        /// </summary>
        /// <param name="ohm"></param>
        /// <returns></returns>
        public override double EtoT(double ohm)
        {
            return RtoT(ohm, this.Rtn, this.Tn, this.Bp);
        }
        /// <summary>
        /// 带测电阻R的值
        /// </summary>
        /// <param name="ohm">待测电阻R</param>
        /// <param name="Rtn">tn温度下的电阻</param>
        /// <param name="Tn">电阻Rtn所在Tn的温度值</param>
        /// <param name="Bp">Beta参数值，常数参数</param>
        /// <returns></returns>
        public static double RtoT(double ohm, double Rtn, double Tn, double Bp)
        {
            // Inverse of the exponential law R = Rtn * exp(Bp * (T - Tn)), with Bp per kelvin; the
            // kelvin offsets cancel so the result is Tn + ln(R/Rtn)/Bp in °C.
            double celsius2K = (Math.Log(ohm / Rtn) / Bp) + Tn - AbsoluteZero;
            return celsius2K + AbsoluteZero;
        }
        /// <summary>
        /// Tn温度下的电阻值的计算
        /// </summary>
        /// <param name="celsius"></param>
        /// <param name="Rtn">电阻Rn</param>
        /// <param name="Tn">Rn温度值</param>
        /// <param name="Bp">beta常数，并联公式计算出来是常数</param>
        /// <param name="TtoB"></param>
        /// <returns></returns>
        public static double TtoR(double celsius, double Rtn, double Tn, double Bp, Func<double, double> TtoB)
        {
            // Despite the name this is absolute temperature in kelvin, and TtoB receives kelvin
            // here, unlike the NTC converter which passes °C.
            double deltaT = celsius - AbsoluteZero;
            double currentB = Bp;
            if (TtoB != null)
                currentB = TtoB.Invoke(deltaT);
            return Rtn * Math.Exp(currentB * (deltaT - (Tn - AbsoluteZero)));
        }

    }
}
