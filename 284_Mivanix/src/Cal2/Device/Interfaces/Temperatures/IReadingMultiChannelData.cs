/*
 * Describes the basic per-channel read cycle of a thermocouple or resistance reading instrument: a
 * scan, a rescan, a wait for data readiness, and two kinds of read. The scan calls report a
 * CommResponse rather than a bool.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// 该接口抽象出了热电偶热电阻测量仪表上一些公共的操作指令
    /// 而且该接口的方法并不会被其他的代码调用(V2.7.5把该方法放在IParallelReadingMultiChannelData中)，
    /// 而是描述了一些最基本，最常用的功能(比如扫描通道，得到通道的响应值等功能，都必须具备)
    /// </summary>
    public interface IReadingMultiChannelData
    {
        /// <summary>
        /// 读数板不必具备扫描通道的命令，它的扫描通道是开关板来具备的，但是7760的12开关通道必须具备通气通电等扫描通道的命令，
        /// 如果7760的12开关通道仍然具备扫描通道那么，不管是卡接口，还是软件部分，都必须考虑到存在7760不必发出扫描通道的命令
        /// 因为对7760的12开关通道另外一个支持A23又是自动完成扫描的。宁愿把扫描通道的接口不进行抽象
        /// 也不愿把这个方法定义为产品的开关通道都必须具备的方法，暂且先这样。
        /// </summary>
        CommResponse ScanChannel(DataAcquisitionChannelInfoBase channel);

        /// <summary>
        /// Same signature and CommResponse result as ScanChannel.
        /// </summary>
        CommResponse ReScanChannel(DataAcquisitionChannelInfoBase channel);

        /// <summary>
        /// 等待A23通过接口通知A11，扫描完成，数据可以拿取
        /// </summary>
        void WaitingForDataReady(DataAcquisitionChannelInfoBase channel);

        /// <summary>
        /// Unlike GetSwitchChannelData, this read also returns a DataAcquistionChannelDataAnalysis
        /// through an out parameter.
        /// </summary>
        DataAcquisitionChannelData GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis);

        DataAcquisitionChannelData GetSwitchChannelData(DataAcquisitionChannelInfoBase channel);

    }

}
