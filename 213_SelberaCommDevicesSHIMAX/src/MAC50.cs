using System.IO.Ports;
using System.Net;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Device.Interface;

namespace Selbera.Comm.Devices.SHIMAX
{
    /// <summary>
    /// 温度控制器，型号为：MAC50_SHIMAX
    /// </summary>
    public class MAC50 : ShimaxCommonController, ITemperatureController
    {
        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">传输协议类型</param>
        public MAC50(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        public MAC50(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">效验位</param>
        public MAC50(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public MAC50(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="settings">通讯设置</param>
        public MAC50(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        public MAC50(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化器件通讯方式
        /// </summary>
        /// <returns></returns>
        private void ConstructDefaultInfo()
        {
            // This runs after the ShimaxCommonController constructor has already applied the same
            // defaults; only Name differs.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            // The later assignment wins, so this name replaces the one set by the base class.
            this.Name = "MAC50_SHIMAX";
            CommInstance.Settings.Encoding = Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
        }
    }
}
