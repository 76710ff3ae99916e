/*
 * A resistance-source item that switches the output to resistance mode, reads the source
 * Resistance, and sets a new one. Each call returns an iResponse, and the read call's response
 * carries the value.
 */
using Selbera.Comm.Devices;
using Selbera.Domain.Electricity;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface ISourceItem_Resistance
    {
        /// <summary>
        /// 转化到电阻源输出
        /// </summary>
        iResponse ChangeToSource_OHM();
        /// <summary>
        /// 获取电阻值
        /// </summary>
        iResponse<Resistance> GetSourceValue_OHM();
        /// <summary>
        /// 设置电阻值
        /// </summary>
        iResponse SetSourceValue_OHM(Resistance OHM);
    }
}
