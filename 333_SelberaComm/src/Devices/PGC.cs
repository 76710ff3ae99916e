using System;
using System.IO.Ports;
using System.Net;

using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// PGC类(只保留通讯测试，没有其他功能函数)
    /// </summary>
    [Serializable()]
    public class PGC : PGCTradCalBase
    {
        /// <summary>
        /// PGC-ConST273V02
        /// </summary>
        private ConST273V02 _V02;

        /// <summary>
        /// PGC-ConST273V03
        /// </summary>
        private ConST273V02 _V03;

        // 同步锁对象
        private object _VerLock = new object();

        #region 构造函数重载

        /// <summary>
        /// 网络通讯：(TCP/IP或者UDP), 
        /// </summary>
        /// <param name="ipAddress">指定IP地址(四段组合，非单一数字)</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">是否为面向连接，True为TCP, False为UDP</param>
        public PGC(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { /* emp */ }

        /// <summary>
        /// The base class supplies the transport choice here, since this overload passes no TCP/UDP
        /// flag.
        /// </summary>
        public PGC(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port) { /* emp */ }

        /// <summary>
        /// 串口通讯
        /// </summary>
        /// <param name="serialPortName">端口名称(COM1/COM2/COM3/.../COMN)</param>
        /// <param name="baudrate">波特率(19200/9600/4800等)</param>
        /// <param name="databits">数据位(8位)</param>
        /// <param name="stopBits">停止位(1位)</param>
        /// <param name="parity">奇偶校验(无校验)</param>
        public PGC(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { /* emp */ }

        /// <summary>
        /// Only the port name is given; the base class supplies the baud rate, data bits, stop bits
        /// and parity.
        /// </summary>
        public PGC(String serialPortName)
            : base(serialPortName) { /* emp */ }

        /// <summary>
        /// By Settings
        /// </summary>
        /// <param name="settings"></param>
        public PGC(CommSettings settings) : base(settings) { /* emp */ }

        /// <summary>
        /// By Instance
        /// </summary>
        /// <param name="commInstance"></param>
        public PGC(ICommClient commInstance) : base(commInstance) { /* emp */ }

        #endregion

        /// <summary>
        /// PGC-ConST273V02
        /// </summary>
        public ConST273V02 V02
        {
            get
            {
                // The unlocked null check keeps the lock out of every read once the instance
                // exists; only the first access pays for locking.
                if(null == this._V02)
                {
                    // V02 and V03 share one lock object, so the first creation of either one
                    // briefly blocks the first creation of the other.
                    lock(this._VerLock)
                    {
                        // The second check inside the lock matters: two threads can both pass the
                        // outer check, and without it each would build its own instance over the
                        // same CommInstance.
                        if(null == this._V02) this._V02 = new ConST273V02(this.CommInstance);
                    }
                }

                return this._V02;
            }
        }

        /// <summary>
        /// PGC-ConST273V03
        /// </summary>
        public ConST273V02 V03
        {
            get
            {
                if(null == this._V03)
                {
                    // The same double-checked creation as V02, guarded by the shared lock, so this
                    // instance is built at most once.
                    lock(this._VerLock)
                    {
                        if(null == this._V03) this._V03 = new ConST273V02(this.CommInstance);
                    }
                }

                return this._V03;
            }
        }
    }
}
