/*
 * Reads one Profibus process value for a dut id and an integer process type, taking no options
 * dictionary, unlike the HART variant.
 */
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Transmitter
{
    /// <summary>
    /// 本接口目标是支持Profibus变送器，接口里的方法基本上与简单输出类型变送器的方法相同，
    /// 因为Profibus变送器与简单输出类型变送器的区别比较大，所以复用相关接口不是很合适，另建立Profibus变送器的修调接口
    /// </summary>
    public interface IProfibusProcessValue
    {
        PhysicalQuantity GetProfibusProcessValue(string dutId, int profibusProcessTypeID);
    }

}
