using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.Device.Interfaces.Environment
{
    /// <summary>
    /// Environment data taken from a network platform rather than a local link; token, URL, keys
    /// and point select the source.
    /// </summary>
    public interface INetworkEnvironmentDevice
    {
        /// <summary>
        /// token
        /// </summary>
        string PlatformToken { get; }

        /// <summary>
        /// url
        /// </summary>
        string PlatformUrl { get; set; }

        /// <summary>
        /// 平台key
        /// </summary>
        string PlatformKey { get; set; }

        /// <summary>
        /// 环境箱设备key
        /// </summary>
        string UsingDevice { get; set; }

        /// <summary>
        /// 监测点key
        /// </summary>
        string UsingPoint { get; set; }

        /// <summary>
        /// 数据的UTC DateTime
        /// </summary>
        DateTime? DataUtcDateTime { get; }

        /// <summary>
        /// 平台数据获取间隔（单位：分钟）
        /// </summary>
        int? CollectionInterval { get; }

        /// <summary>
        /// 是否支持监测点切换
        /// </summary>
        bool IsSupportMeasurementPoint { get; }

        /// <summary>
        /// Interval to wait before the next platform request; it is distinct from
        /// CollectionInterval, which is in minutes.
        /// </summary>
        int GetDelayInterval();

        /// <summary>
        /// Text of the last platform response or error, for showing why a read failed.
        /// </summary>
        string GetLastMessage();
    }
}
