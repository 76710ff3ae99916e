/*
 * Extends the switch set-point result with two nullable averages of the UUT switching temperature,
 * one for the rising run and one for the falling run, over per-cycle rows of
 * SingleCycleSwitchSetPointData. Both properties only read and write their backing fields, so
 * nothing derives the averages here; they stay null until the code that fills the per-cycle rows
 * sets them.
 */
using Newtonsoft.Json;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 动作温度校准点数据
    /// </summary>
    public class DigitalTempIndicatorSwitchSetPointResult : ProcessSwitchSetPointResult<SingleCycleSwitchSetPointData>
    {
        /// <summary>
        /// 升温UUT动作温度平均值
        /// </summary>
        private double? _AscUUTAverageValue;

        /// <summary>
        /// 降温UUT动作温度平均值
        /// </summary>
        private double? _DescUUTAverageValue;
        /// <summary>
        /// 升温UUT动作温度平均值
        /// </summary>
        public double? AscUUTAverageValue
        {
            get
            {
                return _AscUUTAverageValue;
            }
            set
            {
                _AscUUTAverageValue = value;
            }
        }
        /// <summary>
        /// 降温UUT动作温度平均值
        /// </summary>
        public double? DescUUTAverageValue
        {
            get
            {
                return _DescUUTAverageValue;
            }
            set
            {
                _DescUUTAverageValue = value;
            }
        }
    }
}
