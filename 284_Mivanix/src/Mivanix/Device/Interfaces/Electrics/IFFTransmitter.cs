using Cal2.DomainModel;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// FFHSE2 transmitter
    /// </summary>
    public interface IFFTransmitter : IFieldbusTransmitter
    {
        /// <summary>
        /// 是否已启用
        /// </summary>
        /// <returns></returns>
        bool IsFFEnabled();

        /// <summary>
        /// 获取FF工艺值
        /// </summary>
        /// <param name="ffProcessTypeID"></param>
        /// <returns></returns>
        PhysicalQuantity GetFFProcessValue(int ffProcessTypeID);

        /// <summary>
        /// 设置 Device Measurement 用于获取具体物理量
        /// </summary>
        /// <param name="ffProcessTypeID"></param>
        /// <returns></returns>
        bool SetFFProcessDisplay(int ffProcessTypeID);
    }
}
