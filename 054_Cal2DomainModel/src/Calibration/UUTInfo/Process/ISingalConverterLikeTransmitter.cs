/*
 * Contracts for a pressure signal converter that acts like a transmitter: converting a pressure to
 * an EMF value through a selectable transfer function from a list, and reading the upper and lower
 * limits of an output range.
 */
using System.Collections.Generic;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 压力信号转换器接口.
    /// </summary>
    public interface ISingalConverterLikeTransmitter
    {
        #region 成员
        /// <summary>
        /// 单位压力转换成毫伏值
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        double PressureToEMF(double pressure);

        /// <summary>
        /// 传输函数
        /// </summary>
        TransferFunction TransferFunctionSeletedItem { get; set; }

        List<TransferFunction> TransferFunctionList { get; set; }

        #endregion

    }
    interface IOutputRange
    {
        double OutputRangeUp { get; }
        double OutputRangeDown { get; }
    }
}
