using System;
using System.IO.Ports;
using System.Net;

using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Data.PGC;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// ConST273V02
    /// </summary>
    [Serializable()]
    public class ConST273V02 : PGCTradCalBase
    {
        #region 构造函数重载

        /// <summary>
        /// 网络通讯：(TCP/IP或者UDP), 
        /// </summary>
        /// <param name="ipAddress">指定IP地址(四段组合，非单一数字)</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">是否为面向连接，True为TCP, False为UDP</param>
        public ConST273V02(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { this.ConstructDefaultInfo(); }

        /// <summary>
        /// Every constructor ends in ConstructDefaultInfo, so Name is set however the object is
        /// built.
        /// </summary>
        public ConST273V02(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port) { this.ConstructDefaultInfo(); }

        /// <summary>
        /// 串口通讯
        /// </summary>
        /// <param name="serialPortName">端口名称(COM1/COM2/COM3/.../COMN)</param>
        /// <param name="baudrate">波特率(19200/9600/4800等)</param>
        /// <param name="databits">数据位(8位)</param>
        /// <param name="stopBits">停止位(1位)</param>
        /// <param name="parity">奇偶校验(无校验)</param>
        public ConST273V02(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { this.ConstructDefaultInfo(); }

        public ConST273V02(String serialPortName)
            : base(serialPortName) { this.ConstructDefaultInfo(); }

        /// <summary>
        /// By Settings
        /// </summary>
        /// <param name="settings"></param>
        public ConST273V02(CommSettings settings) : base(settings) { this.ConstructDefaultInfo(); }

        /// <summary>
        /// By Instance
        /// </summary>
        /// <param name="commInstance"></param>
        public ConST273V02(ICommClient commInstance) : base(commInstance) { this.ConstructDefaultInfo(); }

        #endregion

        /// <summary>
        /// 初始化默认配置信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Name is assigned after the base constructor runs, so it replaces any name the base
            // class sets.
            this.Name = "ConST273V02";
        }

        /// <summary>
        /// 返回指示PGC的版本型号
        /// </summary>
        /// <param name="versionPrefix">要匹配的PGC型号</param>
        /// <returns></returns>
        public override Boolean isPGC(String versionPrefix)
        {
            // The match is case-insensitive and may sit anywhere in the string, so
            // "xx-const273v02-yy" matches. A null argument throws NullReferenceException rather
            // than returning false.
            if(versionPrefix.ToUpper().Contains("CONST273V02")) return true;
            else return false;
        }
    }
}
