/*
 * Adds a probe emissivity to the thermometer data that the base class maps to and from a UUT
 * record, and supplies a fixed default tolerance table. ParseUUT lets the base fill the shared
 * fields and then reads the emissivity from the record's TCDiameter field. ConvertToUUT writes the
 * emissivity back to that same field. GetJJF1107DefaultTolerances returns three Celsius ranges
 * that together span 0 to 100.
 */
using System;
using System.Collections.Generic;

using Cal2.DomainModel.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;


namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 红外测温仪信息
    /// </summary>
    [Serializable]
    public class InfraredThermometerInfo : ThermometerInfo
    {
        #region PropertyDefine

        private double _ProbeEmissivity;
        /// <summary>
        /// 探头辐射系数
        /// </summary>
        public double ProbeEmissivity
        {
            get { return this._ProbeEmissivity; }
            set
            {
                // The setter passes the backing field by reference to the base class's
                // SetPropertyValue, together with an expression that names this property.
                SetPropertyValue(ref this._ProbeEmissivity, value, () => this.ProbeEmissivity);
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// constructor
        /// </summary>
        public InfraredThermometerInfo()
            : base()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public InfraredThermometerInfo(UUT uut)
            : base(uut)
        {

        }
        #endregion

        #region Method

        /// <summary>
        /// 从uut对象解析本对象
        /// </summary>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // Runs after base.ParseUUT, so this assignment comes last. A record without TCDiameter
            // gets an emissivity of 0.8, and a TCDiameter of 0.95 gives 0.95.
            this.ProbeEmissivity = uut.TCDiameter.HasValue ? uut.TCDiameter.Value : 0.8;
        }

        /// <summary>
        /// 转换为UUT
        /// </summary>
        public override UUT ConvertToUUT()
        {
            UUT uut = base.ConvertToUUT();

            // Writes to the same field that ParseUUT reads, so a parse followed by a convert keeps
            // the value. A record parsed without TCDiameter comes back holding 0.8.
            uut.TCDiameter = this.ProbeEmissivity;

            return uut;
        }


        /// <summary>
        /// 获得JJF1107规定的默认的温度允差
        /// </summary>
        public static List<TemperatureTolerance> GetJJF1107DefaultTolerances()
        {
            // Each call builds a new list with new tolerance objects, so a caller may edit the
            // result without affecting later calls.
            List<TemperatureTolerance> list = new List<TemperatureTolerance>();

            //第1个范围
            var tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            // The ranges are 0–36, 36–39 and 39–100 °C, so neighbouring entries share a boundary
            // value.
            tolerance.Range = new TemperatureRange(0, 36, TemperatureUnit.C);

            tolerance.DownToleranceFormula = "0.3";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            //第2个范围
            tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            tolerance.Range = new TemperatureRange(36, 39, TemperatureUnit.C);

            // The middle band gets 0.2 and both outer bands get 0.3. Every up formula is "0".
            tolerance.DownToleranceFormula = "0.2";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            //第3个范围
            tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            tolerance.Range = new TemperatureRange(39, 100, TemperatureUnit.C);

            tolerance.DownToleranceFormula = "0.3";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            return list;
        }



        #endregion
    }
}
