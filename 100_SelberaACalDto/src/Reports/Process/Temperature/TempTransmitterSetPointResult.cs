/*
 * Extends the transmitter set point result, whose per-cycle type is
 * TempTransmitterSingleCycleSetPointData, with a deviation and with the display-side average and
 * worst error. All three are nullable and stored as assigned.
 */
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    public class TempTransmitterSetPointResult : ProcessSetPointResult<TempTransmitterSingleCycleSetPointData>
    {
        private double? _Deviation;
        private double? _UUTDisplayValueError;
        private double? _UUTDisplayAverageValue;

        /// <summary>
        /// Deviation is set on its own; no member here derives it from the display values.
        /// </summary>
        public double? Deviation
        {
            get { return _Deviation; }
            set { _Deviation = value; }
        }

        /// <summary>
        /// 仪表显示值误差的最大值
        /// </summary>
        public double? UUTDisplayValueError
        {
            get { return _UUTDisplayValueError; }
            set { _UUTDisplayValueError = value; }
        }

        /// <summary>
        /// 仪表示值显示平均值
        /// </summary>
        public double? UUTDisplayAverageValue
        {
            get { return _UUTDisplayAverageValue; }
            set { _UUTDisplayAverageValue = value; }
        }
    }
}
