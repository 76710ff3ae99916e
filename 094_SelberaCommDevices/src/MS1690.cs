/*
 * Defines a device type on top of BaseDevice that can be built from a network endpoint, a serial
 * port, comm settings or an existing client. Each constructor then applies the same defaults.
 * IsExist checks whether the device is present by sending a fixed two-byte command through the
 * base Execute. It reports presence only for a correct reply made of the single byte 0x15.
 */
using System;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Devices;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class MS1690 : BaseDevice
    {
        #region ctors
        /// <summary>
        /// 初始化 MS1690 类的新实例，网络连接
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public MS1690(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public MS1690(IPAddress ipAddress, int port)
            : base(ipAddress, port) { ConstructDefaultInfo(); }

        public MS1690(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { ConstructDefaultInfo(); }

        /// <summary>
        /// Serial-only form that passes the same settings the defaults later apply: 9600 baud, 8
        /// data bits, two stop bits, no parity.
        /// </summary>
        public MS1690(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None)) { ConstructDefaultInfo(); }

        public MS1690(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }
        public MS1690(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }
        #endregion

        #region 默认值
        /// <summary>
        /// Runs at the end of every constructor, after the base constructor, so these assignments
        /// win over any the base made.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            /*设置默认的CommSettings*/
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            /*设置设备型号*/
            this.Name = "MS1690";
            /*设置设备序列号默认空字符*/
            this.SN = string.Empty;
            /*设置输出信息*/
            this.Tag = new object();
            /*设置默认通讯策略*/
            this.Policy = new iPolicy();
        }

        public override bool IsExist()
        {
            byte[] buff = new byte[] { 0x02, 0x03 };
            iResult result = base.Execute(new iBinaryCommand(buff));
            // A failed or incorrect execution counts as absent rather than throwing.
            if (result.IsCorrect)
            {
                // The length check comes first so that index 0 is always in range; an empty,
                // longer or different reply returns false.
                if (result.GetResultBytes().Length == 1 && result.GetResultBytes()[0] == 0x15)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        #endregion
    }
}
