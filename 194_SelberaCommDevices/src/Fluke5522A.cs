using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Fluke5500;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 福禄克5500升级版
    /// </summary>
    [Serializable]
    public class Fluke5522A : Fluke5500Base
    {
         #region 构造函数
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke5522A"/> class.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="port">The port.</param>
        /// <param name="isConnectionOriented">if set to <c>true</c> [is connection oriented].</param>
        public Fluke5522A(IPAddress ipAddress, Int32 port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke5522A"/> class.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="port">The port.</param>
        public Fluke5522A(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke5522A"/> class.
        /// </summary>
        /// <param name="serialPortName">Name of the serial port.</param>
        /// <param name="baudrate">The baudrate.</param>
        /// <param name="databits">The databits.</param>
        /// <param name="stopBits">The stop bits.</param>
        /// <param name="parity">The parity.</param>
        public Fluke5522A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke5522A"/> class.
        /// </summary>
        /// <param name="serialPortName">Name of the serial port.</param>
        public Fluke5522A(string serialPortName)
            : base(serialPortName)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke5522A"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public Fluke5522A(CommSettings settings)
            : base(settings)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke5522A"/> class.
        /// </summary>
        /// <param name="commInstance">The comm instance.</param>
        public Fluke5522A(ICommClient commInstance)
            : base(commInstance)
        {
        }
        #endregion
        #region 方法
        #region 判定方法
        /// <summary>
        /// 判定品牌 
        /// 用于创建实例，初始化
        /// </summary>
        /// <returns></returns>
        public override bool isFluke5500(string versionPrefix)
        {
            //返回型如FLUKE5522A等信息
            if (versionPrefix.ToUpper().Contains("FLUKE5522A"))
                return true;
            // Matches when the uppercased identity text contains FLUKE5522A anywhere, so
            // surrounding text and letter case do not matter. A null prefix throws a
            // NullReferenceException here rather than returning false. This override only narrows
            // which model the base class accepts; all commands and parsing are inherited
            // unchanged.
            return false;
        }
        #endregion
        #endregion
    }
}
