/*
 * Reads air pressure from a barometer that answers plain-text commands. GetBarometerPressure sends
 * "SEND" with a CR/LF terminator, strips the echo and prompt characters from the reply, and turns
 * either "value unit" or a bare value into a Pressure. IsExist probes the device by taking one
 * such reading. ConstructDefaultInfo runs from every constructor; it fills the unit-text table
 * that GetUnitFromDYC1 searches and sets the default link to 9600 bps, 8 data bits, one stop bit
 * and no parity. GetModel and GetName return fixed text without talking to the device.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Collections.Generic;
using System.Linq;


using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;


namespace Selbera.Comm.Devices.ElteNoDYG1
{
    /// <summary>
    /// 华云气压计。
    /// 
    /// SN=华云DYG1，型号：DYC1
    /// <para>
    /// 通信参数：<br></br>
    /// 9600bps，数据位为8bit，1位停止位，无校验，接受缓冲区无需设置。
    /// </para>
    /// <para>
    /// 功能函数编号：<br></br>
    /// 1、							GetModel<br></br>
    /// 3、                         GetBarometerPressure<br></br>
    /// </para>
    /// </summary>
    public class DYC1 : BaseDevice
    {
        /// <summary> dic "Serial number", string </summary>
        public const string SERIALNUMBER = "Serial number";

        #region 变量定义
        /// <summary>
        /// 通信终结符字符数组。
        /// 
        /// <para>
        /// 说明：
        /// </para>
        ///		通信终结符字符数组。
        /// </summary>
        private char[] eofChars = new char[] { '\r', '\n' };

        private Dictionary<string, string> deviceInfoDicts = new Dictionary<string, string>();

        /// <summary>
        /// 单位互转字典。
        /// </summary>
        private Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();

        #endregion

        #region 构造函数与析构函数


        /// <summary>
        /// Each constructor hands its connection arguments to the base and then calls
        /// ConstructDefaultInfo exactly once; a second call on the same instance would throw,
        /// because Dictionary.Add rejects keys that are already present.
        /// </summary>
        public DYC1(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public DYC1(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DYC1(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// With only a port name, the base receives 9600 bps, 8 data bits, one stop bit and no
        /// parity, the same values ConstructDefaultInfo registers as the defaults.
        /// </summary>
        public DYC1(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DYC1(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DYC1(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        
        /// <summary>
        /// 用于为实例设置默认的通讯参数：用于不能获取通信参数时的默认参数。
        /// 在创建实例的时候，实例通过默认参数进行查找设备。
        /// 构造函数中的 target 通讯实例为空，创建通讯实例目标的时候，也使用默认参数创建。
        /// 后续查找设备期间，实例会修改默认的通讯参数。
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // 为 类 设备向量表赋值
            unitList.Add(PressureUnit.hPa, "hPa");
            unitList.Add(PressureUnit.kPa, "kPa");
            unitList.Add(PressureUnit.Pa, "Pa");
            unitList.Add(PressureUnit.mbar, "mbar");
            unitList.Add(PressureUnit.inHg, "inHg");
            unitList.Add(PressureUnit.mmHg, "mmHg");
            unitList.Add(PressureUnit.torr, "torr");
            unitList.Add(PressureUnit.mmH2O, "mmH2O");
            // psi is stored as the text "psia", so a reply ending in "psia" resolves to
            // PressureUnit.psi, while a bare "psi" matches nothing and becomes Unit.unknown.
            unitList.Add(PressureUnit.psi, "psia");

            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false,
                false, true, 9600, 8, StopBits.One, Parity.None));

            // 实例基本信息
            Name = "DYC1";
            SN = String.Empty;
            Tag = new Object();

            Policy = new iPolicy(1000, 500, 3);
        }
        #endregion

        #region 功能函数
        
        public iResponse<String> GetModel()
        {
            return new iResponse<string>(new List<iResult>(), "DYC1");
        }

        /// <summary>
        /// 获取气压值。
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetBarometerPressure()
        {
            // 开启传送
            iResult result = Execute(new iTextCommand("SEND", eofChars));

            // A failed command returns Fault0000, and a reply that came back but cannot be parsed
            // returns Fault2001; both responses carry the raw result.
            if (result.IsCorrect)
            {
                // CR/LF pairs are removed and the text trimmed before the prompt and echo are
                // deleted, so ">SEND 760.25 hPa\r\n" becomes " 760.25 hPa" with a leading space
                // left behind.
                String strData = result.GetResultString().Replace("\r\n", "").Trim();
                strData = strData.Replace(">", "").Replace("SEND", "");
                if (!string.IsNullOrEmpty(strData))
                {
                    // Splitting with RemoveEmptyEntries discards that leading space and any runs
                    // of spaces, e.g. " 760.25 hPa" gives ["760.25", "hPa"].
                    string[] arr = strData.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    //760.25 hPa
                    if (arr != null)
                    {
                        // With two tokens the unit text is looked up, and an unrecognised unit
                        // still produces a successful reading whose unit is Unit.unknown.
                        if (arr.Length == 2)
                        {
                            if (iAnalyzer.ICStringToDouble(arr[0], out double value))
                            {
                                return new iResponse<Pressure>(new List<iResult>() { result }, new Pressure(value, GetUnitFromDYC1(arr[1])));
                            }
                        }
                        else if(arr.Length==1)
                        {
                            // A lone number carries no unit and is taken to be hPa, e.g. "1013.2"
                            // becomes 1013.2 hPa.
                            if (iAnalyzer.ICStringToDouble(arr[0], out double value))
                            {
                                return new iResponse<Pressure>(new List<iResult>() { result }, new Pressure(value, PressureUnit.hPa));
                            }
                        }
                    }
                }
                // Reached on an empty reply, three or more tokens, or a first token that does not
                // parse as a number.
                return new iResponse<Pressure>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
                return new iResponse<Pressure>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        public override bool IsExist()
        {
            iResponse<Pressure> response = GetBarometerPressure();
            // Succeeds only when the command worked and the parsed pressure is not empty, so a
            // device that answers with unparsable text counts as absent.
            return response.IsCorrect && !response.Result.IsEmpty();
        }
        
        public override string GetName()
        {
            return "DYC1";
        }
        public override String ToString()
        {
            return GetName();
        }
        #endregion

        /// <summary>
        /// This is a reverse lookup from device text to Unit using case-sensitive string equality,
        /// so "hpa" gives Unit.unknown.
        /// </summary>
        public Unit GetUnitFromDYC1(string unit)
        {
            if (unitList.ContainsValue(unit))
                return unitList.FirstOrDefault(t => t.Value == unit).Key;
            else
                return Unit.unknown;
        }
    }
}
