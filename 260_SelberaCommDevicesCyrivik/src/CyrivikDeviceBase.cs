using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Net;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Cyrivik
{
    /// <summary>
    /// Ametek设备（RTC）
    /// </summary>
    public class CyrivikDeviceBase : BaseDevice
    {
        #region 型号和版本
         
        /// <summary>
        /// 型号 示例：Jofra RTC-150
        /// </summary>
        public string model { get; set; }

        /// <summary>
        /// 软件版本号
        /// </summary>
        public string softversion { get; set; }
        #endregion

        /// <summary>
        /// 是否已经登录
        /// </summary>
        protected bool isLogon = false;

        #region 构造函数
         
        /// <summary>
        /// 创建串口通讯实例
        /// </summary>
        /// <param name="serialPortName"></param>
        public CyrivikDeviceBase(string serialPortName)
            : base(serialPortName, new Selbera.Comm.Devices.DefaultDeviceCommSettings(true, true, true,9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        { 
        }
     
        /// <summary>
        /// 使用TCP | UDP方式连接
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public CyrivikDeviceBase(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        { 
        }
       
        /// <summary>
        /// 使用TCP方式连接
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public CyrivikDeviceBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { 
        }
        /// <summary>
        /// 使用设备通讯配置连接
        /// </summary>
        /// <param name="settings"></param>
        public CyrivikDeviceBase(CommSettings settings)
            : base(settings) 
        { 
        }
        #endregion
         
        /// <summary>
        /// 登录
        /// </summary>
        /// <returns></returns>
        public virtual iResponse SetLogOn()
        {
            // The base implementation returns null. Derived devices must override this, because
            // CheckLogon reads result.IsCorrect.
            return null;
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public virtual iResponse SetLogOff()
        {
            return null;
        }

        /// <summary>
        /// 设置实验室的温度
        /// </summary>
        /// <param name="celsius"></param>
        /// <returns></returns>
        public virtual iResponse SetTargetTemperature(Temperature celsius)
        {
            return null;
        } 
         
        /// <summary>
        /// 获取实验室的设定温度
        /// </summary>
        /// <returns></returns>
        public virtual iResponse<Temperature> GetTargetTemperature()
        {
            return null;
        }
         
        /// <summary>
        /// 获取当前实验室温度
        /// </summary>
        public virtual iResponse<Temperature> GetCurrentTemperature()
        {
            return null;
        }
       
        /// <summary>
        /// 获取设备的量程
        /// </summary>
        public virtual iResponse<TemperatureRange> GetTemperatureRange() {
            return null;
        }

        /// <summary>
        /// The base implementation returns null, the same as the other virtual device operations.
        /// </summary>
        public virtual iResponse GetDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// 判断是否已经登录
        /// </summary>
        /// <param name="forceLogon"></param>
        protected bool CheckLogon(bool forceLogon)
        {
            // The non-short-circuit | evaluates both sides. The effect is the same as ||: log on
            // when not logged on, or when forced.
            if (!isLogon | forceLogon)
            {
                //进行登录
                var result = SetLogOn();
                // A failed log-on clears isLogon, so the next call retries even without
                // forceLogon.
                isLogon = result.IsCorrect;
            }

            return isLogon;
        } 
         
    }
}
