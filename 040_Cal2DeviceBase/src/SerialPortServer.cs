using System;
using System.Net;

namespace Cal2.Device.Base
{
    /// <summary>
    /// Describes a network serial-port server that exposes PortCount ports numbered upward from
    /// StartPortNumber, e.g. 4001 with 8 ports covers 4001 to 4008.
    /// </summary>
    [Serializable]
    public class SerialPortServer
    {
        /// <summary>
        /// 服务器类型
        /// </summary>
        public SerialPortServerType Type { get; set; }
        /// <summary>
        /// 服务器名称
        /// </summary>
        public string ServerName { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public IPAddress IPAddress { get; set; }
        /// <summary>
        /// 初始端口号
        /// </summary>
        public int StartPortNumber { get; set; }
        /// <summary>
        /// 端口数量
        /// </summary>
        public int PortCount { get; set; }
        /// <summary>
        /// MAC地址
        /// </summary>
        public string MAC { get; set; }
    }
}
