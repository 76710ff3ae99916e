/*
 * Wraps the controller connection for a device that may carry an oil-bath module. The constructors
 * only forward network, serial-port, vendor and product ID, settings or existing-client parameters
 * to TCBBase_P. IsExistOil detects the module from the controller's hardware version string.
 */
using System;
using System.Linq;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// 油伴模块
    /// </summary>
    public class TCPOil_P:TCBBase_P
    {
        public TCPOil_P(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public TCPOil_P(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public TCPOil_P(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public TCPOil_P(string serialPortName)
            : base(serialPortName)
        {
        }

        public TCPOil_P(UInt16 vid, UInt16 pid, string location)
            : base(vid, pid, location)
        {
        }

        public TCPOil_P(CommSettings settings)
            : base(settings)
        {
        }

        public TCPOil_P(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// 判断当前设备是否含有油伴
        /// </summary>
        /// <returns></returns>
        public bool IsExistOil()
        {
            // Spaces are removed before the search, so a reply such as "TCB - OIL" also matches. A
            // reply that is not correct gives false without looking at Result.
            iResponse<string> response = GetHardVersion_Controller();
            if (response.IsCorrect && response.Result.Replace(" ","").Contains("TCB-OIL"))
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
