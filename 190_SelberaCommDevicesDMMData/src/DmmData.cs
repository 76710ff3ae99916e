using System;
using ProtoBuf;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// 仪表测试功能项
    /// </summary>
    public enum ProgramFunction
    {
        /// <summary>
        /// 坏点
        /// </summary>
        BadPixel,
        /// <summary>
        /// 触摸屏
        /// </summary>
        Touch,
        /// <summary>
        /// 喇叭
        /// </summary>
        Speaker,
        /// <summary>
        /// LAN
        /// </summary>
        LAN,
        /// <summary>
        /// WIFi
        /// </summary>
        Wifi,
        /// <summary>
        /// 面板按键
        /// </summary>
        ABButton,
        /// <summary>
        /// USB和主机通讯
        /// </summary>
        USBPrincipal,
        /// <summary>
        /// 蓝牙
        /// </summary>
        BLE
    }

    /// <summary>
    /// 仪表类型
    /// </summary>
    [Serializable]
    public enum ProjectType
    {
        /// <summary>
        /// 全部
        /// </summary>
        ALL,
        /// <summary>
        /// WLAN
        /// </summary>
        WLAN = 4,
        /// <summary>
        /// 蓝牙
        /// </summary>
        BLE,
    }

}
