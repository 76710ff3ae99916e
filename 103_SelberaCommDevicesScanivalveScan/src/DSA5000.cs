/*
 * Drives another pressure scanner model through SCPIBaseDevice, using a NUL byte as the command
 * terminator instead of CR LF. Its constructors match DSA3217's and all finish in
 * ConstructDefaultInfo, which also fills a table from PressureUnit values to the device's spelling
 * of each unit. The public methods build a command string and pass it to OnExecute together with a
 * handler that receives the reply; PushCalValvePressureRange returns a fixed range without sending
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.ScanivalveScanner
{
    /// <summary>
    /// 电子扫描阀
    /// </summary>
    public class DSA5000 : SCPIBaseDevice
    {

        #region DSA5000自有属性

        //压力单位对应关系
        private Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数：主机地址、端口、TCP/UDP
        /// </summary>
        public DSA5000(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数：IP地址、端口
        /// </summary>
        public DSA5000(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数：COM口、波特率、数据位长度、停止位数目、校验方式
        /// </summary>
        public DSA5000(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数 ： COM口
        /// </summary>
        public DSA5000(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数：通讯参数
        /// </summary>
        public DSA5000(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Wraps a client that already exists and then applies the same defaults as the other
        /// constructors.
        /// </summary>
        public DSA5000(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this must run only once per instance; each
        /// constructor calls it exactly once.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            //压力单位对应关系
            unitList.Add(Domain.Mechanics.PressureUnit.psi, "PSI");
            unitList.Add(Domain.Mechanics.PressureUnit.atm, "ATM");
            unitList.Add(Domain.Mechanics.PressureUnit.bar, "BAR");
            unitList.Add(Domain.Mechanics.PressureUnit.ftH2O, "FTH2O");
            unitList.Add(Domain.Mechanics.PressureUnit.g_cm2, "GCM2");
            unitList.Add(Domain.Mechanics.PressureUnit.inHg, "INHG");
            unitList.Add(Domain.Mechanics.PressureUnit.inH2O, "INH2O");
            unitList.Add(Domain.Mechanics.PressureUnit.kg_m2, "KGM2");
            unitList.Add(Domain.Mechanics.PressureUnit.kg_cm2, "KGCM2");
            unitList.Add(Domain.Mechanics.PressureUnit.kPa, "KPA");
            unitList.Add(Domain.Mechanics.PressureUnit.MPa, "MPA");
            unitList.Add(Domain.Mechanics.PressureUnit.mbar, "MBAR");
            unitList.Add(Domain.Mechanics.PressureUnit.mH2O_20C, "MH2O");
            unitList.Add(Domain.Mechanics.PressureUnit.mmHg, "MMHG");
            unitList.Add(Domain.Mechanics.PressureUnit.oz_in2, "OZIN2");
            unitList.Add(Domain.Mechanics.PressureUnit.Pa, "PA");
            unitList.Add(Domain.Mechanics.PressureUnit.torr, "TORR");
          
            // The NUL postfix and this policy replace whatever the base constructor set up, the
            // same way DSA3217 sets its own values.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "DSA5000";
            SN = String.Empty;
            Tag = new object();


            CmdPostfixs = new char[] { (char)0x00 };
            Policy = new iPolicy(1000, 500, 3);
        }
        #endregion
        #region DSA5000公共方法
     
     
    
        /// <summary>
        /// Sends the bare UNIT command; the handler's out value starts as Unit.unknown and is not
        /// changed by the handler.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            string cmd = "UNIT";
            AnalyseReturnValueHandler<Unit> retValue = (String[] returnValue, out Unit result) => {
                result = Unit.unknown;
                return false; };

            return OnExecute<Unit>(retValue, cmd);
        }
        public iResponse SetPressureUnit(Unit unit)
        {
            // The command text comes from unit.Display, not from unitList, so a unit whose Display
            // is "X" sends "UNIT X".
            string unitString = unit.Display;
            string cmd = "UNIT " + unitString;

            AnalyseReturnValueHandler retValue;
            retValue = returnValue =>
            {
                return false;
            };
            return OnExecute(retValue, cmd);
        }

        /// <summary>
        /// Returns the same fixed range of 90 to 120 psi as DSA3217.GetPushCalValvePressureRange
        /// with an empty result list; no command is sent.
        /// </summary>
        public iResponse<PressureRange> PushCalValvePressureRange()
        {
            return new iResponse<PressureRange>(new List<iResult>(), new PressureRange(90, 120, PressureUnit.psi));
        }


        public iResponse SetCalValveState(CalValveState state)
        {
            // Starts as PX so that a value outside the three named members, such as
            // default(CalValveState), which is 0, still sends "VALVE PX".
            String param = "PX";
            switch (state)
            {
                case CalValveState.PX:
                    param = "PX";
                    break;
                case CalValveState.CAL:
                    param = "CAL";
                    break;
                case CalValveState.PRG:
                    param = "PRG";
                    break;
                default:
                    break;
            }
            // Each member maps to its own name, e.g. CalValveState.CAL sends "VALVE CAL".
            string cmd = "VALVE " + param;

            AnalyseReturnValueHandler retValue;
            retValue = returnValue =>
            {
                return false;
            };
            return OnExecute(retValue, cmd);
        }
        #endregion
    }
}
