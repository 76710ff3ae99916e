//提供新变送器多协议的操作接口
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Hart;
using Selbera.Comm.HartProtocal;


namespace Cal2.Device.Interfaces.Transmitter
{
#region 背景知识
/*现场总线的发展十分迅速，目前市场上有44种总线协议，但PROFIBUS和基金会现场总线协议占了市场的90%，两种协议
 * 的简要说明如下：
 * PROFIBUS
 * Profibus-PA是一种数字化的通信协议，所有的设备均采用并联接法，连接在同一条电缆上，这样整个系统就非常简单，
 * 而且抗干扰能力强,以Profibus PA协议记性通信的传感器可以在带电转换的同时保证不影响正在运行的现场设备。用户
 * 可以在不影响其它设备的情况下实现更换PROFIBUS DP从站（通讯适配器、放大器、转换阀等）。在PROFIBUS DP上，PROFIBUS
 * PA设备的完整性通过主站和耦合器的监控功能实现。
 * 
 * FFBUS
 * FFBUS由于FIELDBUS的各种通讯特点与工业控制的需要，它需要使用复杂的专用通讯芯片（在PC上使用需要相应的通讯板卡）与
 * 通讯协议，价格比较昂贵，这也是FIELDBUS没有得到广泛应用的重要原因。FFBUS供电需要电缆，
 * 
 * 基于现场总线的变送器一般供电电源为9--32V，低功耗电流（LC）Fieldbus变送器仅需4.8mA电流，这样的低电流允许几种
 * 变送器共同使用单一主干线机型，从一个DCS的单个系列输出卡或者一个远程I/O(输入／输出)终端运送电力，从而减少了设备
 * 成本和筏架空间。
*/
#endregion





    /// <summary>
    /// 新一代变送器的通讯接口
    /// 包含了HART、PROFIBUS、FOUNDATION FIELDBUS 3种协议
    /// 适用于MC7000
    /// </summary>
    public interface IFieldbusTransmitterWithTransmission
    {
        /// <summary>
        /// 是否支持多协议传输变送能力
        /// </summary>
        bool SupplyTransmission { get; }

        /// <summary>
        /// 是否包含HART协议
        /// </summary>
        bool IsSupplyHart { get; }

        /// <summary>
        /// 是否包含PROFIBUS协议
        /// </summary>
        bool IsSupplyPA { get; }

        /// <summary>
        /// 是否包含FOUNDATION FIELDBUS协议
        /// </summary>
        bool IsSupplyFF { get; }

        /// <summary>
        /// Every call takes transmitterTypeID to pick the protocol; search returns the addresses
        /// found.
        /// </summary>
        System.Collections.Generic.List<string> SearchTransmitter(int transmitterTypeID);

        /// <summary>
        /// Connect before reading values; disconnect per address, or all addresses of that type at
        /// once.
        /// </summary>
        bool ConnectTransmitter(int transmitterTypeID, string transmitterAddress);
        bool DisconnectTransmitter(int transmitterTypeID, string transmitterAddress);
        bool DisconnectAllTransmitter(int transmitterTypeID);

        /// <summary>
        /// 是否在线
        /// </summary>
        bool IsTransmitterOnline(int transmitterTypeID, string transmitterAddress);

        /// <summary>
        /// Device info for one address.
        /// </summary>
        TransmitterDeviceInfo GetTransmitterDeviceInfo(int transmitterTypeID, string transmitterAddress);

        /// <summary>
        /// 获取传感器（变送器）工程值
        /// </summary>
        /// <param name="transmitterTypeID">变送器类型</param>
        /// <param name="transmitterAddress">变送器地址（HART变送器使用短地址）</param>
        /// <param name="processTypeID">过程量类型（如: PV, SV, AO等）</param>
        PhysicalQuantity GetProcessValue(int transmitterTypeID, string transmitterAddress, int processTypeID);

        /// <summary>
        /// 设置当前正在校准的过程量
        /// </summary>
        /// <param name="transmitterTypeID">变送器类型</param>
        /// <param name="transmitterAddress">变送器地址（HART变送器使用短地址）</param>
        /// <param name="processTypeID">过程量类型（如: PV, SV, AO等）</param>
        bool SetCurrentProcess(int transmitterTypeID, string transmitterAddress, int processTypeID);
    }
}
