/*
 * Describes a thermocouple whose graduation ID is "B" and whose signal is in millivolts. It holds
 * five editable EMF values for the fixed temperatures 1100 to 1500, and two coefficient sets for
 * the temperature-to-EMF polynomial, split at 630.615. GetEArgs and GetTArgs return parallel
 * arrays, so element i of one pairs with element i of the other. GetTArgs2 picks a coefficient set
 * by temperature, and GetConverter hands the whole indicator to an STC_B_Converter.
 * CreateTemperatureSensorConversionArguments appends the five EMFs to the base argument string.
 * Setters go through SetPropertyValue so that bound views see the changes.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Temperatures
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 铂铑30-铂铑6热电偶技术指标
    /// </summary>
    [Serializable]
    public class BTCTechnicalIndicator : TSensorTechnicalIndicator
    {
        #region 私有字段
        /// <summary>
        /// Hides the base class XmlNodeID with this sensor's own node name.
        /// </summary>
        public new const string XmlNodeID = "IBThermocoupleQ";

        //私有变量
        public double _C1100 = 5.78, _C1200 = 6.786, _C1300 = 7.848, _C1400 = 8.956, _C1500 = 10.099;
        /// <summary>
        /// Backs IsPolynomial, which starts off false.
        /// </summary>
        private bool _IsPolynomial = false;

        /// <summary>
        /// Stays null until LowTemperatureZone is first read, and that read fills it with default
        /// coefficients.
        /// </summary>
        PolynomialCoefficient _LowTemperatureZone;
        PolynomialCoefficient _HighTemperatureZone;
        #endregion

        #region Public Properties
        /// <summary>
        /// 电信号单位
        /// </summary>
        public override Unit ElectricySignalUnit
        {
            get { return VoltageUnit.mV; }
        }

        public override string GraduationTypeID
        {
            get { return "B"; }
        }

        /// <summary>
        /// 1100温度点电势
        /// </summary>
        public double C1100
        {
            get { return this._C1100; }
            set { this.SetPropertyValue<double>(ref this._C1100, value, "C1100"); }
        }

        /// <summary>
        /// 1200温度点电势
        /// </summary>
        public double C1200
        {
            get { return this._C1200; }
            set { this.SetPropertyValue<double>(ref this._C1200, value, "C1200"); }
        }

        /// <summary>
        /// 1300温度点电势
        /// </summary>
        public double C1300
        {
            get { return this._C1300; }
            set { this.SetPropertyValue<double>(ref this._C1300, value, "C1300"); }
        }

        /// <summary>
        /// 1400温度点电势
        /// </summary>
        public double C1400
        {
            get { return this._C1400; }
            set { this.SetPropertyValue<double>(ref this._C1400, value, "C1400"); }
        }

        /// <summary>
        /// 1500温度点电势
        /// </summary>
        public double C1500
        {
            get { return this._C1500; }
            set { this.SetPropertyValue<double>(ref this._C1500, value, "C1500"); }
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
        /// 低温段（0～630.615℃）温度-热电势变量赋值参数
        /// </summary>
        public PolynomialCoefficient LowTemperatureZone
        {
            get
            {
                // Built lazily, so assigning null through the setter makes the next read rebuild
                // these same defaults.
                if (this._LowTemperatureZone == null)
                {
                    this._LowTemperatureZone = new PolynomialCoefficient()
                    {
                        A0 = 0,
                        A1 = -2.4650818346e-04,
                        A2 = 5.90404211710e-06,
                        A3 = -1.32579316360e-09,
                        A4 = 1.56682919010e-12,
                        A5 = -1.69445292400e-15,
                        A6 = 6.29903470940e-19
                    };
                }
                return this._LowTemperatureZone;
            }
            set { this.SetPropertyValue<PolynomialCoefficient>(ref this._LowTemperatureZone, value, () => this.LowTemperatureZone); }
        }

        /// <summary>
        /// 高温段（630.615℃以上）温度-热电势变量赋值参数
        /// </summary>
        public PolynomialCoefficient HighTemperatureZone
        {
            get
            {
                // Same lazy default as the low zone, with nine coefficients instead of seven.
                if (this._HighTemperatureZone == null)
                {
                    this._HighTemperatureZone = new PolynomialCoefficient()
                    {
                        A0 = -3.89381686210,
                        A1 = 2.85717474700e-02,
                        A2 = -8.48851047850e-05,
                        A3 = 1.57852801640e-07,
                        A4 = -1.68353448640e-10,
                        A5 = 1.11097940130e-13,
                        A6 = -4.45154310330e-17,
                        A7 = 9.89756408210e-21,
                        A8 = -9.37913302890e-25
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
            // Worked example: t = 600 takes the low-zone set from GetA6, while t = 630.615 itself
            // and anything above take the high-zone set from GetA8.
            if (t < 630.615)
                return this.LowTemperatureZone.GetA6();
            else
                return this.HighTemperatureZone.GetA8();
        }

        /// <summary>
        /// 获得5个固定温度点电势值
        /// </summary>
        /// <returns></returns>
        public double[] GetEArgs()
        {
            // The order matches GetTArgs, so element 0 is the EMF at 1100 and element 4 the EMF at
            // 1500.
            return new double[] { this.C1100, this.C1200, this.C1300, this.C1400, this.C1500 };
        }

        /// <summary>
        /// 获得5个固定温度
        /// </summary>
        /// <returns></returns>
        public double[] GetTArgs()
        {
            return new double[] { 1100, 1200, 1300, 1400, 1500 };
        }

        public override Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase GetConverter()
        {
            // Passes the indicator itself, so the converter reads the current property values,
            // together with a fixed 1e-07 argument.
            return new Cal2.MetrologyBase.Temperatures.Conversions.STC_B_Converter(this, 1e-07);
        }

        public override string CreateTemperatureSensorConversionArguments()
        {
            string args = base.CreateTemperatureSensorConversionArguments();
            // Appends the letter B and then the five EMFs, separated by spaces, in the same
            // 1100-to-1500 order as GetEArgs.
            args += " B " + this.C1100.ToString() + " " + this.C1200.ToString() + " " + this.C1300.ToString() + " " + this.C1400.ToString() + " " + this.C1500.ToString();
            return args;
        }
        #endregion
    }
}
