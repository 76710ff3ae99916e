/*
 * Describes a thermocouple with graduation ID "S" and a millivolt signal. It holds EMFs measured
 * at the zinc, aluminium, antimony and copper points, and three coefficient sets for the
 * temperature-to-EMF polynomial, split at 1064.18 and 1664.5. GetTArgs and GetEArgs apply the same
 * test on Aluminum, so their three-element arrays stay paired index by index. The static Is…Point
 * helpers compare a Temperature with each fixed point expressed in °C. GetConverter passes the
 * indicator to an STC_S_Converter, and CreateTemperatureSensorConversionArguments appends all four
 * EMFs to the base arguments.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using Cal2.Core;

namespace Cal2.MetrologyBase.Temperatures
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 铂铑10-铂热电偶技术指标
    /// </summary>
    [Serializable]
    public class STCTechnicalIndicator : TSensorTechnicalIndicator
    {
        #region 私有字段
        /// <summary>
        /// Hides the base class XmlNodeID with this sensor's own node name.
        /// </summary>
        public new const string XmlNodeID = "ISThermocoupleQ";
        /// <summary>
        /// Fixed-point temperatures in °C, shared by GetTArgs and the Is…Point checks.
        /// </summary>
        public const double ZINC_POINT = 419.527;
        public const double ALUMINUM_POINT = 660.323;
        public const double ANTIMONY_POINT = 630.63;
        public const double COPPER_POINT = 1084.62;

        //私有变量
        public double _Zinc = 3.4469, _Aluminum = 5.8601,_Antimony, _Copper = 10.5748;
        /// <summary>
        /// Backs IsPolynomial, which starts off false.
        /// </summary>
        private bool _IsPolynomial = false;

        /// <summary>
        /// Null until first read; each zone property then fills in its own defaults.
        /// </summary>
        PolynomialCoefficient _LowTemperatureZone;
        PolynomialCoefficient _MiddleTemperatureZone;
        PolynomialCoefficient _HighTemperatureZone;
        #endregion

        /// <summary>
        /// 判断是否为锌凝固点
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsZincPoint(Temperature t)
        {
            // The result comes from Temperature's == operator, applied against the zinc point
            // built in °C; the other three checks work the same way.
            Temperature zinc = new Temperature(ZINC_POINT, TemperatureUnit.C);
            return t == zinc;
        }

        /// <summary>
        /// 判断是否为铝凝固点
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsAluminumPoint(Temperature t)
        {
            Temperature aluminum = new Temperature(ALUMINUM_POINT, TemperatureUnit.C);
            return t == aluminum;
        }

        /// <summary>
        /// 判断是否为锑凝固点
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsAntimonyPoint(Temperature t)
        {
            Temperature antimony = new Temperature(ANTIMONY_POINT, TemperatureUnit.C);
            return t == antimony;
        }

        /// <summary>
        /// 判断是否为铜凝固点
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsCopperPoint(Temperature t)
        {
            Temperature copper = new Temperature(COPPER_POINT, TemperatureUnit.C);
            return t == copper;
        }

        #region Public Properties
        /// <summary>
        /// 电信号单位
        /// </summary>
        public override Unit ElectricySignalUnit
        {
            get { return VoltageUnit.mV; }
        }

        /// <summary>
        /// 分度号
        /// </summary>
        public override string GraduationTypeID
        {
            get { return "S"; }
        }

        /// <summary>
        /// 锌冰点电势值
        /// </summary>
        public double Zinc
        {
            get { return this._Zinc; }
            set { this.SetPropertyValue<double>(ref this._Zinc, value, "Zinc"); }
        }

        /// <summary>
        /// 铝点电势值
        /// </summary>
        public double Aluminum
        {
            get { return this._Aluminum; }
            set { this.SetPropertyValue<double>(ref this._Aluminum, value, "Aluminum"); }
        }

        /// <summary>
        /// 锑点电势值
        /// </summary>
        public double Antimony
        {
            get { return this._Antimony; }
            set { this.SetPropertyValue<double>(ref this._Antimony, value, "Antimony"); }
        }

        /// <summary>
        /// 铜点电势值
        /// </summary>
        public double Copper
        {
            get { return this._Copper; }
            set { this.SetPropertyValue<double>(ref this._Copper, value, "Copper"); }
        }

        /// <summary>
        /// 是否使用全量程多项式
        /// </summary>
        public bool IsPolynomial
        {
            get { return this._IsPolynomial; }
            set { this.SetPropertyValue<bool>(ref this._IsPolynomial, value, () => this.IsPolynomial); }
        }

        /// <summary>
        /// 低温段（0～1064℃）温度-热电势变量赋值参数
        /// </summary>
        public PolynomialCoefficient LowTemperatureZone
        {
            get
            {
                // Built lazily, so assigning null through the setter makes the next read rebuild
                // these defaults.
                if (this._LowTemperatureZone == null)
                {
                    this._LowTemperatureZone = new PolynomialCoefficient()
                    {
                        A0 = 0,
                        A1 = 5.40313308631e-03,
                        A2 = 1.2593428974e-05,
                        A3 = -2.32477968689e-08,
                        A4 = 3.22028823036e-11,
                        A5 = -3.31465196389e-14,
                        A6 = 2.55744251786e-17,
                        A7 = -1.25068871393e-20,
                        A8 = 2.71443176145e-24
                    };
                }
                return this._LowTemperatureZone;
            }
            set { this.SetPropertyValue<PolynomialCoefficient>(ref this._LowTemperatureZone, value, () => this.LowTemperatureZone); }
        }

        /// <summary>
        /// 中温段（1064-1664℃）温度-热电势变量赋值参数
        /// </summary>
        public PolynomialCoefficient MiddleTemperatureZone
        {
            get
            {
                // Same lazy default as the low zone, with five coefficients.
                if (this._MiddleTemperatureZone == null)
                {
                    this._MiddleTemperatureZone = new PolynomialCoefficient()
                    {
                        A0 = 1.32900444085,
                        A1 = 3.34509311344e-03,
                        A2 = 6.54805192818e-06,
                        A3 = -1.64856259209e-09,
                        A4 = 1.29989605174e-14
                    };
                }
                return this._MiddleTemperatureZone;
            }
            set { this.SetPropertyValue<PolynomialCoefficient>(ref this._MiddleTemperatureZone, value, () => this.MiddleTemperatureZone); }
        }

        /// <summary>
        /// 高温段（1664-1768℃）温度-热电势变量赋值参数
        /// </summary>
        public PolynomialCoefficient HighTemperatureZone
        {
            get
            {
                // Same lazy default as the other zones, with five coefficients.
                if (this._HighTemperatureZone == null)
                {
                    this._HighTemperatureZone = new PolynomialCoefficient()
                    {
                        A0 = 146.628232636,
                        A1 = -0.258430516752,
                        A2 = 1.63693574641e-04,
                        A3 = -3.30439046987e-08,
                        A4 = -9.43223690612e-15
                    };
                }
                return this._HighTemperatureZone;
            }
            set { this.SetPropertyValue<PolynomialCoefficient>(ref this._HighTemperatureZone, value, () => this.HighTemperatureZone); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 通过温度获得多项式系数
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public double[] GetTArgs2(double t)
        {
            // Worked example: 1000 uses the low set from GetA8, 1064.18 and 1500 use the middle
            // set, and 1664.5 and 1700 use the high set. Only NaN fails every comparison and
            // reaches the final null.
            if (t < 1064.18)
                return this.LowTemperatureZone.GetA8();
            else if (t >= 1064.18 && t < 1664.5)
                return this.MiddleTemperatureZone.GetA4();
            else if (t >= 1664.5)
                return this.HighTemperatureZone.GetA4();
            else
                return null;
        }

        /// <summary>
        /// 获得三个固定点电势值
        /// </summary>
        /// <returns></returns>
        public double[] GetEArgs()
        {
            // Aluminum starts at 5.8601, so the aluminium point is used by default, giving
            // {3.4469, 5.8601, 10.5748}. An Aluminum that is NaN, zero or negative switches to
            // antimony, whose EMF starts at 0.
            if (!double.IsNaN(this.Aluminum) && this.Aluminum > 0)
                return new double[] { this.Zinc, this.Aluminum, this.Copper };
            else
                return new double[] { this.Zinc, this.Antimony, this.Copper };
        }

        /// <summary>
        /// 获得三个固定温度
        /// </summary>
        /// <returns></returns>
        public double[] GetTArgs()
        {
            // Keeps the same test as GetEArgs so that each temperature lines up with its EMF; the
            // default gives {419.527, 660.323, 1084.62}.
            if (!double.IsNaN(this.Aluminum) && this.Aluminum > 0)
                return new double[] { STCTechnicalIndicator.ZINC_POINT, STCTechnicalIndicator.ALUMINUM_POINT, STCTechnicalIndicator.COPPER_POINT };
            else
                return new double[] { STCTechnicalIndicator.ZINC_POINT, STCTechnicalIndicator.ANTIMONY_POINT, STCTechnicalIndicator.COPPER_POINT };
        }

        public override Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase GetConverter()
        {
            // Passes the indicator itself and a fixed 1e-07 argument, so the converter sees the
            // current EMFs and coefficient sets.
            return new Cal2.MetrologyBase.Temperatures.Conversions.STC_S_Converter(this, 1e-07);
        }

        public override string CreateTemperatureSensorConversionArguments()
        {
            string args = base.CreateTemperatureSensorConversionArguments();
            // Writes all four EMFs in the order Zinc, Aluminum, Antimony, Copper, whichever of
            // aluminium or antimony GetEArgs would pick.
            args += " S " + this.Zinc.ToString() + " " + this.Aluminum.ToString() + " " + this.Antimony.ToString() + " " + this.Copper.ToString();
            return args;
        }
        #endregion
    }
}
