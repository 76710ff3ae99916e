//提供新变送器多协议的操作接口
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.Device.Base.Hart;
using Selbera.Comm.Data.Common;
using Selbera.Comm.HartProtocal;
using PowerSupplyMode = Selbera.Comm.HartProtocal.PowerSupplyMode;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;


namespace Cal2.Device.Interfaces.Transmitter
{
//    所谓“短地址”，就是对无线网络通讯协议里每一个通讯节点使用独一无二的ID编号（这个编号应该是随机生成的16进制数，
//或是为了便于操作固定的16进制数），通讯时不（应该）再使用具体的物理端口、频率之类需要操作者手动分配及调度的东西，
//所有的通讯通过ID进行，这个ID就是所谓“短地址”，有点像TCP协议IP。

    /// <summary>
    /// 本接口目标是支持Hart变送器，接口里的方法基本上与简单输出类型变送器的方法相同，
    /// 因为Hart变送器与简单输出类型变送器的区别比较大，所以复用相关接口不是很合适，另建立Hart变送器的修调接口
    /// </summary>
    public interface IHartTransmitterRemoteComm
    {
        /// <summary>
        /// 是否支持外部供电的Remote模式
        /// </summary>
        bool SupplyRemoteMode { get; }

        /// <summary>
        /// 设备默认的供电模式
        /// </summary>
        PowerSupplyMode GetDefaultPowerSupplyMode { get; }

        /// <summary>
        /// 设备多通道模式下的默认供电模式
        /// </summary>
        PowerSupplyMode GetPowerSupplyModeWithMultiplex { get; }

        /// <summary>
        /// 启动Remote模式
        /// </summary>
        bool StartRemoteMode(PowerSupplyMode supplyMode);

        /// <summary>
        /// 关闭Remote模式
        /// </summary>
        bool CloseRemoteMode();

        /// <summary>
        /// 寻址
        /// </summary>
        HartIdentifier Polling();


        /// <summary>
        /// 获得HART仪表的基本信息
        /// </summary>
        HartDeviceInfo GetDeviceInfo(HartIdentifier identifier);


        /// <summary>
        /// 获取传感器工程值
        /// </summary>
        PhysicalQuantity GetHARTProcessValue(HartIdentifier identifier, HartProcessItem item);
    }
}
