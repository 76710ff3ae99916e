using Selbera.Comm.Devices;
using Selbera.Domain.Electricity;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// Voltage source; call ChangeToSource_V before setting or reading, so the output is in voltage
    /// mode.
    /// </summary>
    public interface ISourceItem_Voltage
    {
        /// <summary>
        /// 转化到电压源输出
        /// </summary>
        iResponse ChangeToSource_V();
        /// <summary>
        /// 获取电压
        /// </summary>
        iResponse<Voltage> GetSourceValue_V();
        /// <summary>
        /// 设置电压
        /// </summary>
        iResponse SetSourceValue_V(Voltage V);
    }
}
