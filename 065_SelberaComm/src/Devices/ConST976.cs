using System;
using System.Net;
using System.IO.Ports;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Data;
using Selbera.Comm.Data.ConST976;
using Selbera.Comm.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Thin subclass that only forwards every constructor to ConST976Base, so all commands,
    /// defaults and parsing live in the base class and any change there applies here too.
    /// </summary>
    [Serializable]
    public class ConST976 : ConST976Base
    {
        #region 构造函数

        /// <summary>
        /// 设置以太网仪器连接的参数
        /// </summary>
        /// <param name="ipAddress">IP</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">是否为面向连接的套接字类型（默认为true）</param>
        public ConST976(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        /// <summary>
        /// 设置以太网仪器连接的参数
        /// </summary>
        /// <param name="ipAddress">IP</param>
        /// <param name="port">端口</param>
        public ConST976(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port) { }

        /// <summary>
        /// 设置串口通信仪器连接的参数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率（默认为9600bps）</param>
        /// <param name="databits">数据位（默认为8位）</param>
        /// <param name="stopBits">停止位（默认为OneStopBit一位停止位）</param>
        /// <param name="parity">校验位（默认为None不使用校验）</param>
        public ConST976(String serialPortName, Int32 baudrate, Int32 databits,
            StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        /// <summary>
        /// 使用默认参数初始化一个串口通信仪器连接配置
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public ConST976(String serialPortName)
            : base(serialPortName) { }

        /// <summary>
        /// 设置操纵指定设备器连接的参数
        /// </summary>
        /// <param name="settings">设备连接配置</param>
        public ConST976(CommSettings settings)
            : base(settings) { }

        /// <summary>
        /// 使用已创建的仪器通讯实例访问仪器
        /// </summary>
        /// <param name="commInstance">仪器通讯对象实例</param>
        public ConST976(ICommClient commInstance)
            : base(commInstance) { }

        #endregion

    }
}
