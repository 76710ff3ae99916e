/*
 * Reads one HART process value for a device identified by a dut id string. The process type is
 * given as an integer, and extra options are passed as a string-to-string dictionary.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Hart;
using Selbera.Comm.HartProtocal;


namespace Cal2.Device.Interfaces.Transmitter
{
    /// <summary>
    /// 本接口目标是支持Hart变送器，接口里的方法基本上与简单输出类型变送器的方法相同，
    /// 因为Hart变送器与简单输出类型变送器的区别比较大，所以复用相关接口不是很合适，另建立Hart变送器的修调接口。
    /// 该接口适用于带有主从模式的H600B手操器（低带宽经SCOPE1转接盒接SCOPE2修调）。
    /// </summary>
    public interface IHartProcessValue
    {
        PhysicalQuantity GetHARTProcessValue(string dutId, int hartProcessTypeID, Dictionary<string, string> parameters);
    }

}
