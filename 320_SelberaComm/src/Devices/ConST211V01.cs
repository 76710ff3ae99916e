/*
 * Adds another DPGTradCalBase device variant. Every constructor hands its connection parameters to
 * the base unchanged and then sets the device name. Those parameters are an IP endpoint, serial
 * port settings, a CommSettings object or an already built ICommClient. isDPG tests whether a
 * reported version string names this variant. Reading and writing come from the base; this class
 * adds only the name and the version check.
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
    /// Const211 V0.1
    /// </summary>
    [Serializable]
    public class ConST211V01 : DPGTradCalBase
    {
        #region 构造函数
        public ConST211V01(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Called last, after the base constructor, so Name ends up as "ConST211V01" whichever
            // constructor is used.
            ConstructDefaultInfo();
        }

        public ConST211V01(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public ConST211V01(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public ConST211V01(String serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public ConST211V01(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public ConST211V01(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion
      
        #region 默认设置
        private void ConstructDefaultInfo()
        {
            base.Name = "ConST211V01";
        }
      
        #endregion
      
        #region 公共方法
        /// <summary>
        /// 判断传入的版本号字符串是否对应于当前的DPG种类。
        /// </summary>
        public override bool isDPG(string versionPrefix)
        {
            // Upper-cases the input and searches for the token anywhere in it, so "const211v01
            // rev" matches. A string that names another variant, such as CONST211HV02, does not
            // contain this token and returns false. Null input throws from ToUpper.
            if (versionPrefix.ToUpper().Contains("CONST211V01")) return true;
            else return false;
        }
        #endregion
      

    }
}
