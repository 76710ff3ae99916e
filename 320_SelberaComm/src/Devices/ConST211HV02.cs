/*
 * Adds one device variant to the DPGTradCalBase family. Each of its six constructors passes its
 * connection parameters to the base and then sets the device name. The parameters are an IP
 * endpoint, serial port settings, a CommSettings object or an existing ICommClient. isDPG decides
 * whether a version string reported by a device belongs to this variant. All communication comes
 * from the base class.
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
    /// Const211HV02 V02.
    /// </summary>
    [Serializable]
    public class ConST211HV02 : DPGTradCalBase
    {
        #region 构造函数
        public ConST211HV02(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs after the base constructor has finished, so the name set here is the one the
            // object keeps once built.
            ConstructDefaultInfo();
        }

        public ConST211HV02(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public ConST211HV02(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public ConST211HV02(String serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public ConST211HV02(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public ConST211HV02(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion

        #region 默认设置
        private void ConstructDefaultInfo()
        {
            base.Name = "ConST211HV02";
        }

        #endregion


        #region 公共方法
        /// <summary>
        /// 判断传入的版本号字符串是否对应于当前的DPG种类。
        /// </summary>
        public override bool isDPG(string versionPrefix)
        {
            // The match ignores case and looks for a substring anywhere in the string, so
            // "ConST211HV02 1.0" returns true. A null argument throws when ToUpper is called.
            if (versionPrefix.ToUpper().Contains("CONST211HV02")) return true;
            else return false;
        }
        #endregion
    }
}
