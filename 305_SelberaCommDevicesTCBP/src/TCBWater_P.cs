/*
 * Wraps the controller connection for a device that may carry a water-bath module. The
 * constructors only forward network, serial-port, vendor and product ID, settings or
 * existing-client parameters to TCBBase_P. IsExistWater detects the module from the controller's
 * hardware version string.
 */
using System;
using System.Linq;
using System.Net;
using Selbera.Comm.Core;
using System.IO.Ports;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// 水伴模块
    /// </summary>
    public class TCBWater_P:TCBBase_P
    {
        public TCBWater_P(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public TCBWater_P(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public TCBWater_P(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public TCBWater_P(string serialPortName)
            : base(serialPortName)
        {
        }

        public TCBWater_P(UInt16 vid, UInt16 pid, string location)
            : base(vid, pid, location)
        {
        }

        public TCBWater_P(CommSettings settings)
            : base(settings)
        {
        }

        public TCBWater_P(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// 判断当前设备是否存在水伴模块
        /// </summary>
        /// <returns></returns>
        public bool IsExistWater()
        {
            // Spaces are removed before the search, so a reply such as "TCB - WATER" also matches.
            // A reply that is not correct gives false without looking at Result.
            iResponse<string> response = GetHardVersion_Controller();
            if (response.IsCorrect && response.Result.Replace(" ","").Contains("TCB-WATER"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
   }
}
