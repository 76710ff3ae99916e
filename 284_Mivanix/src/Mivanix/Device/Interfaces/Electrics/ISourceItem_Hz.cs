/*
 * A frequency-source item that switches the output to frequency mode, reads the source Frequency,
 * and sets a frequency together with a Voltage amplitude. Each call returns an iResponse.
 */
using Selbera.Comm.Devices;
using Selbera.Domain.Electricity;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface ISourceItem_Hz
    {
        /// <summary>
        /// 转化到频率源输出
        /// </summary>
        iResponse ChangeToSource_Hz();
        /// <summary>
        /// 获取频率
        /// </summary>
        iResponse<Frequency> GetSourceValue_Hz();
        /// <summary>
        /// 设置频率
        /// </summary>
        iResponse SetSourceValue_Hz(Voltage amplitude,Frequency value);
    }
}
