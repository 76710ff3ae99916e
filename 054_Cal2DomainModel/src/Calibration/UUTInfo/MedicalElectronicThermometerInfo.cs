/*
 * Inherits all UUT mapping from ThermometerInfo unchanged and adds only a static
 * GetJJG1162DefaultTolerances. That method returns five Celsius tolerance ranges that together
 * span 0 to 100. Every range has an up formula of "0". The down formulas narrow towards the middle
 * band and widen again: 0.3, 0.2, 0.1, 0.2, 0.3.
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
    /// 医用电子体温计
    /// </summary>
    [Serializable]
    public class MedicalElectronicThermometerInfo : ThermometerInfo
    {
        #region 构造函数
        /// <summary>
        /// constructor
        /// </summary>
        public MedicalElectronicThermometerInfo()
            : base()
        {
        }


        /// <summary>
        /// constructor
        /// </summary>
        public MedicalElectronicThermometerInfo(UUT uut)
            : base(uut)
        {
        }
        #endregion


        #region Method
        /// <summary>
        /// 获得JJG1162规定的默认的温度允差
        /// </summary>
        public static List<TemperatureTolerance> GetJJG1162DefaultTolerances()
        {
            // Each call builds a new list with new tolerance objects, so a caller may change the
            // result freely.
            List<TemperatureTolerance> list = new List<TemperatureTolerance>();

            //第1个范围
            var tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            // The boundaries are 0, 35.3, 37, 39, 41 and 100 °C, and each range starts where the
            // previous one ends. For example, 35.3 closes this range and opens the next.
            tolerance.Range = new TemperatureRange(0, 35.3, TemperatureUnit.C);

            tolerance.DownToleranceFormula = "0.3";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            //第2个范围
            tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            // The second band, 35.3–37, tightens the down tolerance from 0.3 to 0.2.
            tolerance.Range = new TemperatureRange(35.3, 37, TemperatureUnit.C);

            tolerance.DownToleranceFormula = "0.2";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            //第3个范围
            tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            tolerance.Range = new TemperatureRange(37, 39, TemperatureUnit.C);

            // This is the tightest entry in the table: 0.1 for the 37–39 band, half the width of
            // its neighbours.
            tolerance.DownToleranceFormula = "0.1";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            //第4个范围
            tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            tolerance.Range = new TemperatureRange(39, 41, TemperatureUnit.C);

            // The 39–41 band mirrors the 35.3–37 band with 0.2.
            tolerance.DownToleranceFormula = "0.2";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            //第5个范围
            tolerance = new TemperatureTolerance();
            tolerance.Type = TemperatureToleranceType.Temperature;
            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
            tolerance.ToleranceUnit = TemperatureUnit.C;

            // The last band reaches 100 and uses 0.3, the same as the first band.
            tolerance.Range = new TemperatureRange(41, 100, TemperatureUnit.C);

            tolerance.DownToleranceFormula = "0.3";
            tolerance.UpToleranceFormula = "0";

            list.Add(tolerance);

            // The entries are added in ascending temperature order, so index 0 holds the lowest
            // range and index 4 the highest.
            return list;
        }
        #endregion
    }
}
