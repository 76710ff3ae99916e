using Selbera.Comm.Devices;
using Selbera.Domain.Electricity;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// Current source; call ChangeToSource_A before setting or reading, so the output is in current
    /// mode.
    /// </summary>
    public interface ISourceItem_Current
    {
        /// <summary>
        /// 转化到电流源输出
        /// </summary>
        iResponse ChangeToSource_A();
        /// <summary>
        /// 获取电流
        /// </summary>
        iResponse<Current> GetSourceValue_A();
        /// <summary>
        /// 设置电流
        /// </summary>
        iResponse SetSourceValue_A(Current mA);
    }
}
