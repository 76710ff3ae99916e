/*
 * Holds calibration data for a standard platinum resistance thermometer whose signal is in ohms.
 * The data are the resistance Rtp, the a, b, c, d, a4 and b4 coefficients, W100 and W660_323, the
 * wiring, and the formula variants chosen for the high and low ranges. Setting Rtp re-derives
 * GraduationType, so GraduationTypeID follows the entered resistance. GetConverter hands the
 * indicator to an SPRTConverter. CreateTemperatureSensorConversionArguments writes the formula
 * choices and coefficients as space-separated tokens after the base arguments.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;

using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Cal2.Core;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;

namespace Cal2.MetrologyBase.Temperatures
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 标准铂电阻温度计技术指标
    /// </summary>
    [Serializable]
    public class SPRTTechnicalIndicator : TSensorTechnicalIndicator
    {
        #region 私有字段
        public const string XmlNodeID = "IPlatinumThermalResistanceQ";

        //私有变量
        private SPRTGraduationType _GraduationType = SPRTGraduationType.Pt25;
        /// <summary>
        /// Four-wire connection by default.
        /// </summary>
        private RTDWireType _WireType = RTDWireType.Wire4;
        public double _Rtp = 25.4022, _a = -0.000124, _b = -0.000027, _c, _d, _a4 = -0.000119, _b4 = -0.000004;
        /// <summary>
        /// Nullable so that W100 can stay unset; it is not among the values written by
        /// CreateTemperatureSensorConversionArguments.
        /// </summary>
        private double? _W100;
        private double _W660_323;
        /// <summary>
        /// The defaults A8B8 and A4B4 are written as their integer values in the argument string.
        /// </summary>
        private SPRT_HR_Type _HRType = SPRT_HR_Type.A8B8;
        private SPRT_LR_Type _LRType = SPRT_LR_Type.A4B4;
        #endregion

        #region Public Properties

        /// <summary>
        /// 电信号单位
        /// </summary>
        public override Unit ElectricySignalUnit
        {
            get { return ResistanceUnit.Ohm; }
        }

        /// <summary>
        /// 分度号类型
        /// </summary>
        public SPRTGraduationType GraduationType
        {
            get { return this._GraduationType; }
            set { this.SetPropertyValue<SPRTGraduationType>(ref this._GraduationType, value, "GraduationType"); }
        }

        /// <summary>
        /// 接线制
        /// </summary>
        public RTDWireType WireType
        {
            get { return this._WireType; }
            set { this.SetPropertyValue<RTDWireType>(ref this._WireType, value, "WireType"); }
        }

        /// <summary>
        /// 分度号
        /// </summary>
        public override string GraduationTypeID
        {
            // Follows GraduationType, so it changes whenever SetGraduationTypeByRtp switches
            // between Pt25 and Pt100.
            get { return this.GraduationType.TypeName; }
        }

        /// <summary>
        /// 水三相点电阻值
        /// </summary>
        /// <value>The Rtp.</value>
        public double Rtp
        {
            get { return _Rtp; }
            set
            {
                // Re-derives the graduation type only when SetPropertyValue returns true, so a
                // GraduationType chosen by hand survives until Rtp is set to a different value.
                if (this.SetPropertyValue<double>(ref this._Rtp, value, "Rtp"))
                    this.SetGraduationTypeByRtp(value);
            }
        }

        /// <summary>
        /// 1.a系数
        /// </summary>
        /// <value>The a.</value>
        public double a
        {
            get { return _a; }
            set { this.SetPropertyValue<double>(ref this._a, value, "a"); }
        }

        /// <summary>
        /// 2.b系数
        /// </summary>
        /// <value>The b.</value>
        public double b
        {
            get { return _b; }
            set { this.SetPropertyValue<double>(ref this._b, value, "b"); }
        }

        /// <summary>
        /// c系数
        /// </summary>
        public double c
        {
            get { return this._c; }
            set { this.SetPropertyValue<double>(ref this._c, value, "c"); }
        }

        /// <summary>
        /// d系数
        /// </summary>
        public double d
        {
            get { return this._d; }
            set { this.SetPropertyValue<double>(ref this._d, value, "d"); }
        }

        /// <summary>
        /// 3.-200~0高温区系数a
        /// </summary>
        /// <value>The a4.</value>
        public double a4
        {
            get { return _a4; }
            set { this.SetPropertyValue<double>(ref this._a4, value, "a4"); }
        }

        /// <summary>
        /// 4.-200~0高温区系数b
        /// </summary>
        /// <value>The b4.</value>
        public double b4
        {
            get { return _b4; }
            set { this.SetPropertyValue<double>(ref this._b4, value, "b4"); }
        }

        /// <summary>
        /// 百度电阻比
        /// </summary>
        /// <value>The W100.</value>
        public double? W100
        {
            get { return _W100; }
            set { this.SetPropertyValue<double?>(ref this._W100, value, "W100"); }
        }

        /// <summary>
        /// 铝三相点电阻值
        /// </summary>
        public double W660_323
        {
            get { return this._W660_323; }
            set { this.SetPropertyValue<double>(ref this._W660_323, value, "W660_323"); }
        }

        /// <summary>
        /// 选择高温段（20 ~ 419℃）拟合曲线计算公式的方法
        /// </summary>
        public SPRT_HR_Type HRType
        {
            get { return this._HRType; }
            set { this.SetPropertyValue<SPRT_HR_Type>(ref this._HRType, value, "HRType"); }
        }

        /// <summary>
        /// 选择低温段（-30 ～ 20℃）拟合曲线计算公式的方法
        /// </summary>
        public SPRT_LR_Type LRType
        {
            get { return this._LRType; }
            set { this.SetPropertyValue<SPRT_LR_Type>(ref this._LRType, value, "LRType"); }
        }
        #endregion

        #region Public Methods
        public override Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase GetConverter()
        {
            return new SPRTConverter(this, 1e-07);
        }

        public override string CreateTemperatureSensorConversionArguments()
        {
            string args = base.CreateTemperatureSensorConversionArguments();
            // The token order is SPRT, HRType and LRType as integers, then Rtp, a, b, c, d, a4, b4
            // and W660_323; whatever reads this string depends on that order.
            args += " SPRT " + ((int)this.HRType).ToString() + " " + ((int)this.LRType).ToString() + " " + this.Rtp.ToString()
                        + " " + this.a.ToString() + " " + this.b.ToString() + " " + this.c.ToString() + " " + this.d.ToString()
                        + " " + this.a4.ToString() + " " + this.b4.ToString()
                        + " " + this.W660_323.ToString();
            return args;
        }

        public void SetGraduationTypeByRtp(double rtp)
        {
            // NaN leaves the current graduation type unchanged.
            if (double.IsNaN(rtp))
                return;

            // Rounds Rtp in hundreds: 25.4022 gives 0 and Pt25, while 100.1 gives 1 and Pt100.
            // Math.Round rounds halves to even here, so 50 gives 0 and 150 gives 2, both Pt25;
            // only values strictly between 50 and 150 select Pt100.
            int zero = (int)Math.Round(rtp / 100, 0);
            this.GraduationType = zero == 1 ? SPRTGraduationType.Pt100 : SPRTGraduationType.Pt25;
        }
        #endregion
    }
}
