/*
 * Adds the DPGMV03 device variant on top of DPGTradCalBase. Its six constructors cover TCP or UDP
 * endpoints, serial ports, a CommSettings object or an existing ICommClient. Each passes its
 * arguments to the base and then names the device. DPG exposes an instance of this class built on
 * its own CommInstance, so both objects use one connection. isDPG lets callers test a reported
 * version string against this variant.
 */
using System;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Data.DPG;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// DPGMV03 vxxx
    /// </summary>
    [Serializable]
    public class DPGMV03 : DPGTradCalBase
    {
        #region 构造函数
        public DPGMV03(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPGMV03(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DPGMV03(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DPGMV03(String serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public DPGMV03(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DPGMV03(ICommClient commInstance)
            : base(commInstance)
        {
            // Used by DPG.Version03, which passes the shared ICommClient through this constructor.
            ConstructDefaultInfo();
        }

        #endregion
      
        #region 默认设置
        private void ConstructDefaultInfo()
        {
            // Set after base construction, so this value is the final Name on every construction
            // path.
            base.Name = "DPGMV03";
        }

        #endregion

        #region 公共方法
        /// <summary>
        /// 判断传入的版本号字符串是否对应于当前的DPG种类。
        /// </summary>
        public override bool isDPG(string versionPrefix)
        {
            // Upper-cases the whole string and looks for the token anywhere inside it, so "dpgmv03
            // x" matches; null input throws from ToUpper.
            if (versionPrefix.ToUpper().Contains("DPGMV03")) return true;
            else return false;
        }
        #endregion
      
    }
}
