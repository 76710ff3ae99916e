using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces
{
    /// <summary>
    /// 所有压力扫描模块校准需实现该接口
    /// </summary>
    public interface IPressureScannerCalibration
    {
        /// <summary>
        /// 是否支持零点调整
        /// </summary>
        bool IsSupportZeroCal { get; }

        /// <summary>
        /// 是否支持满量程调整
        /// </summary>
        bool IsSupportFullSpanCal { get; }

        /// <summary>
        /// 是否支持多点校准调整
        /// </summary>
        bool IsSupportMultiPointCal { get; }

        /// <summary>
        /// 是否支持校准系数写入
        /// </summary>
        bool IsSupportWirteCalCoefficient { get; }

        /// <summary>
        /// 是否需要显示调用 Save函数 用户设置当前命令 永久生效
        /// </summary>
        bool RequiresExplicitSave { get; }

        /// <summary>
        /// 零点调整
        /// </summary>
        /// <param name="channelNumber">需要校准的通道列表,为空时校准所有通道</param>
        /// <param name="pressure">零点压力值</param>
        /// <param name="isWriteToNoVolatileMemory">是否写入非易失性存储器</param>
        /// <returns>零点调整</returns>
        bool ZeroCal(List<int> channelNumber, Cal2.MetrologyBase.Pressure pressure, bool isWriteToNoVolatileMemory);

        /// <summary>
        /// 满量程调整
        /// </summary>
        /// <param name="channelNumber">需要校准的通道列表,为空时校准所有通道</param>
        /// <param name="pressure">满量程压力值</param>
        /// <param name="isWriteToNoVolatileMemory">是否写入非易失性存储器</param> 
        /// <returns>满量程调整</returns>
        bool FullSpanCal(List<int> channelNumber, Cal2.MetrologyBase.Pressure pressure, bool isWriteToNoVolatileMemory);

        /// <summary>
        /// 开始多点校准 所有响应的寄存器复位为零
        /// </summary>
        /// <param name="channelNumber">需要校准的通道列表,为空时校准所有通道</param>
        /// <param name="pointCount">多点校准校准点数</param>
        /// <returns>多点校准</returns>
        bool StartMultiPointCal(List<int> channelNumber, int pointCount);

        /// <summary>
        /// 执行多点校准
        /// </summary>
        /// <param name="pointIndex">多点校准点序号</param>
        /// <param name="pressure">当前施加的压力值</param>
        /// <returns>执行多点校准</returns>
        bool ExecuteMultiPointCal(int pointIndex, Cal2.MetrologyBase.Pressure pressure);

        /// <summary>
        /// 保存多点校准
        /// </summary>
        /// <param name="isWriteToNoVolatileMemory">是否写入非易失性存储器</param>
        /// <returns></returns>
        bool SaveMultiPointCal(bool isWriteToNoVolatileMemory);

        /// <summary>
        /// 取消多点校准
        /// </summary>
        /// <returns></returns>
        bool CancelMultiPointCal();

        /// <summary>
        /// 写入通道校准系数
        /// </summary>
        /// <param name="channelAdjustmentCoefficients">通道校准系数</param>
        /// <returns></returns>
        bool SaveCalCoefficient(PressureScannerChannelAdjustmentCoefficients channelAdjustmentCoefficients);

        /// <summary>
        /// 获取校准系数
        /// </summary>
        /// <param name="channelNumber">需要获取的通道</param>
        /// <returns>通道的校准系数</returns>
        PressureScannerChannelAdjustmentCoefficients GetCalCoefficient(int channelNumber);

        /// <summary>
        /// 获取实际的压力数值
        /// </summary>
        /// <param name="displayValue">显示的压力值</param>
        /// <returns>记录的压力值</returns>
        double GetChannelOriginalValue(double slope, double offset, double displayValue);

        /// <summary>
        /// 计算通道校准系数
        /// </summary>
        /// <param name="calData">校准数据</param>
        /// <returns>通道校准系数</returns>
        PressureScannerChannelAdjustmentCoefficients CalculateCalCoefficient(PressureScannerChannelAdjustmentData calData);
    }
}
