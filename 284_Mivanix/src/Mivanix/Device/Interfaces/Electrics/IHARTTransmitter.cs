using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// HART communicator
    /// </summary>
    public interface IHARTTransmitter : IFieldbusTransmitter
    {
        /// <summary>
        /// 获取HART工艺值 palsma用 例如rossmount
        /// </summary>
        /// <param name="hartProcessTypeID"></param>
        /// <returns></returns>
        PhysicalQuantity GetHARTProcessValue(int hartProcessTypeID);

        /// <summary>
        /// 设置HART Parameter
        /// </summary>
        /// <param name="parameterID"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        bool SetHARTParameter(string parameterID,string parameterValue);

        /// <summary>
        /// 设置 Device Variables
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool SetHartProcessDisplay(HartProcessItem item);
    }
}
