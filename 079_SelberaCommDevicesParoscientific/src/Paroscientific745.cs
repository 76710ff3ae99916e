/*
 * Talks to a pressure-reading device over a serial or IP link, using a text protocol where every
 * command starts with a fixed send prefix and every reply starts with a fixed response prefix.
 * Each query builds a command string and sends it through Execute. It then strips CR/LF, checks
 * that the reply starts with the expected echo, and turns the remainder into a typed iResponse. A
 * failed exchange maps to Fault0000 and an unparseable reply to Fault2001. A unit table, filled by
 * every constructor, translates between Unit values and the device's unit codes in both
 * directions, and range and pressure reads query the current unit first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Threading;
using System.Linq.Expressions;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.ParoscientificBarometer
{
    /// <summary>
    /// PROSERIES 700-A 系列高精度数字气压计。
    /// </summary>
    public class Paroscientific745 : SCPIBaseDevice
    {
        /// <summary>
        /// Prefix placed in front of every outgoing command, and repeated after "EW" in the write
        /// commands.
        /// </summary>
        const string SEND_CMD_START = "*0100";
        /// <summary>
        /// Prefix every accepted reply must begin with; parsers compare against it plus the command
        /// mnemonic before extracting a value.
        /// </summary>
        const string RESPONSE_CMD_START = "*0001";

        /// <summary>
        /// Maps each supported Unit to the device's one-character unit code; used for both
        /// directions of translation, so codes must stay unique for the reverse lookup to be
        /// unambiguous.
        /// </summary>
        Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();

        #region construct

        /// <summary>
        /// see <see cref="IPCommSettings"/>
        /// </summary>
        /// <param name="isConnectionOriented"></param>
        public Paroscientific745(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends with this call, so the unit table and default settings exist
            // before any query runs.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// see <see cref="IPCommSettings"/>
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public Paroscientific745(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            // Same setup as the other constructors; the base class decides the transport from the
            // arguments.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Construct choose <see cref="SerialPortCommSettings"/> as settings.
        /// 冗余构造,如果之后还有继续构造，还可使用
        /// </summary>
        public Paroscientific745(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // Explicit serial parameters are passed to the base, but ConstructDefaultInfo still
            // registers the 9600/8/One/None defaults separately.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Construct choose <see cref="SerialPortCommSettings"/> as settings.
        /// </summary>
        public Paroscientific745(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(
             false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Accepts a ready-made settings object and then applies the same default setup as the
        /// other constructors.
        /// </summary>
        public Paroscientific745(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用于 1：只有单个通讯实例并 2：测试环境下。
        /// </summary>
        /// <param name="settings"></param>
        public Paroscientific745(ICommClient commInstance)
            : base(commInstance)
        {
            // Wraps an existing communication client instead of creating one, then applies the
            // same default setup.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs once per instance; calling it a second time would throw, because Dictionary.Add
        /// rejects keys that are already present.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            //可用的测量单位列表
            unitList.Add(PressureUnit.psi, "1");    //Note:Default unit
            unitList.Add(PressureUnit.hPa, "2");
            unitList.Add(PressureUnit.bar, "3");
            unitList.Add(PressureUnit.kPa, "4");
            unitList.Add(PressureUnit.MPa, "5");
            unitList.Add(PressureUnit.inHg, "6");
            unitList.Add(PressureUnit.mmHg, "7");
            unitList.Add(PressureUnit.mH2O_20C, "8");


            //Default DeviceCommSettings for False connection-oriented devices
            SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(
             false, false, true, 9600, 8, StopBits.One, Parity.None));

            // SN starts empty; GetSN reads the real value from the device on demand.
            Name = "Paroscientific745";
            SN = string.Empty;
            Tag = new object();
            // Command terminator characters; replies are later parsed after removing "\r\n", so
            // this pair and the parsing stay consistent.
            CmdPostfixs = new char[] { '\r', '\n' };
            Policy = new iPolicy(1000, 500, 3);
        }

        #endregion

        #region functions
        /// <summary>
        /// 读取串行号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            // Sends the prefix plus "SN"; a matching reply begins with the response prefix plus
            // "SN".
            string sendCmd = SEND_CMD_START + "SN";
            string resCmdStr = RESPONSE_CMD_START + "SN";
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                // Removes every CR/LF pair and surrounding whitespace before the prefix check, so
                // a trailing line ending does not affect StartsWith or the extracted value.
                string str = result.GetResultString().Replace("\r\n", "").Trim();

                if (!string.IsNullOrEmpty(str) && str.StartsWith(resCmdStr))
                {
                    // Skips the echoed prefix plus one more character; for a reply "*0001SN=12345"
                    // the index is 8 and the result is "12345". A reply no longer than the echo
                    // would make Substring throw.
                    string _r = str.Substring(resCmdStr.Length + 1);
                    if (!string.IsNullOrEmpty(_r))
                    {
                        return new iResponse<string>(
                          new List<iResult>() { result }, _r);
                    }
                }
                // Reached when the reply is empty, lacks the echo, or carries no value after it.
                return new iResponse<string>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
            {
                // The exchange itself failed, so the raw result is wrapped with Fault0000 and no
                // parsing is attempted.
                return new iResponse<string>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
            }
        }

        /// <summary>
        /// 读取设备型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetModel()
        {
            string sendCmd = SEND_CMD_START + "MN";
            string resCmdStr = RESPONSE_CMD_START + "MN";
            // Same request and parse pattern as GetSerialNumber with mnemonic "MN"; IsExist
            // depends on the text this returns.
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();

                if (!string.IsNullOrEmpty(str) && str.StartsWith(resCmdStr))
                {
                    string _r = str.Substring(resCmdStr.Length + 1);
                    if (!string.IsNullOrEmpty(_r))
                    {
                        return new iResponse<string>(
                          new List<iResult>() { result }, _r);
                    }
                }
                return new iResponse<string>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
            {
                return new iResponse<string>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
            }
        }

        /// <summary>
        /// 读取设备传感器内部算法版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            string sendCmd = SEND_CMD_START + "VR";
            string resCmdStr = RESPONSE_CMD_START + "VR";
            // Same request and parse pattern with mnemonic "VR"; SetContinuousUploadState also
            // calls this before acting.
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();

                if (!string.IsNullOrEmpty(str) && str.StartsWith(resCmdStr))
                {
                    string _r = str.Substring(resCmdStr.Length + 1);
                    if (!string.IsNullOrEmpty(_r))
                    {
                        return new iResponse<string>(
                          new List<iResult>() { result }, _r);
                    }
                }
                return new iResponse<string>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
            {
                return new iResponse<string>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
            }
        }

        /// <summary>
        /// 获取设备量程
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetRange()
        {
            // The device reports the range as a bare number, so the current unit is queried first
            // to label it; this costs an extra round trip.
            Unit unit = this.GetPressureUnit().Result;                      //获取操作单位

            // A failed unit query returns Fault0000 with a new empty iResult, so the caller does
            // not see the failed unit exchange.
            if (unit.IsEmpty())
                return new iResponse<PressureRange>(
                           new List<iResult>() { new iResult() }, iErrorCode.Fault0000);

            string sendCmd = SEND_CMD_START + "PF";
            string resCmdStr = RESPONSE_CMD_START + "PF";
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();
                double range;

                if (!string.IsNullOrEmpty(str) && str.StartsWith(resCmdStr))
                {
                    string _r = str.Substring(resCmdStr.Length + 1);
                    // The value must both be present and parse as a double through iAnalyzer;
                    // otherwise the method falls through to Fault2001.
                    if (!string.IsNullOrEmpty(_r) && iAnalyzer.ICStringToDouble(_r, out range))
                    {
                        // The range always starts at zero; only the upper bound comes from the
                        // device, in the unit read above.
                        PressureRange p = new PressureRange(0, range, unit);
                        return new iResponse<PressureRange>(
                          new List<iResult>() { result }, p);
                    }
                }
                return new iResponse<PressureRange>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else
            {
                return new iResponse<PressureRange>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
            }
        }

        /// <summary>
        /// 获取设备压力计量单位
        /// 不指定设备通道
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            string sendCmd = SEND_CMD_START + "UN";
            string resCmdStr = RESPONSE_CMD_START + "UN";
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();
                if (!string.IsNullOrEmpty(str) && str.StartsWith(resCmdStr))
                {
                    string _r = str.Substring(resCmdStr.Length + 1);
                    if (!string.IsNullOrEmpty(_r))
                    {
                        // Converts the device code back to a Unit; a code missing from the table
                        // gives Unit.unknown, which is then checked with IsEmpty before being
                        // returned.
                        Unit _u = this.GetUnitFromXmasUnit(_r);
                        if (!_u.IsEmpty())
                        {
                            return new iResponse<Unit>(
                              new List<iResult>() { result }, _u);
                        }

                    }
                }
                return new iResponse<Unit>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else return new iResponse<Unit>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 设置压力计量单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse<bool> SetPressureUnit(Unit unit)
        {
            // Units not in the table yield an empty code, which is rejected before anything is
            // sent.
            string unitStr = this.GetUnitFromXmasUnit(unit);
            if (string.IsNullOrEmpty(unitStr))
                return new iResponse<bool>(
                           new List<iResult>() { new iResult() }, iErrorCode.Fault0000);

            // The write command nests the prefix twice; for hPa the string is "*0100EW*0100UN=2".
            string sendCmd = "*0100" + "EW" + SEND_CMD_START + "UN=" + unitStr;
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();

                if (!string.IsNullOrEmpty(str) && str.StartsWith("*0001" + "UN="))
                {
                    // Unlike the read methods, this takes everything after "UN=" with no extra
                    // skip, so a reply "*0001UN=2" leaves "2".
                    string _r = str.Substring(("*0001" + "UN=").Length);
                    // Success requires the device to echo exactly the requested code, which
                    // confirms the unit was applied rather than only that the command was
                    // received.
                    if (_r.Equals(unitStr))
                    {
                        return new iResponse<bool>(
                          new List<iResult>() { result }, true);
                    }
                }
                return new iResponse<bool>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else return new iResponse<bool>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 获取气压大小
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetBarometerPressure()
        {
            // Every reading first queries the unit, so each pressure value costs two exchanges,
            // and the reading fails if the unit cannot be read.
            Unit unit = this.GetPressureUnit().Result;                      //获取操作单位

            if (unit.IsEmpty())
                return new iResponse<Pressure>(
                           new List<iResult>() { new iResult() }, iErrorCode.Fault0000);


            string sendCmd = SEND_CMD_START + "P3";
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();
                if (!string.IsNullOrEmpty(str) && str.StartsWith(RESPONSE_CMD_START))
                {
                    // Only the response prefix is removed here, with no mnemonic; for
                    // "*000114.6960" the text parsed is "14.6960".
                    string _r = str.Substring(RESPONSE_CMD_START.Length);
                    double value;
                    if (iAnalyzer.ICStringToDouble(_r, out value))
                    {
                        return new iResponse<Pressure>(new List<iResult>() { result }, new Pressure(value, unit));
                    }
                }
                return new iResponse<Pressure>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else return new iResponse<Pressure>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 获取设备对单位对应的编码字符串
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public string GetUnitFromXmasUnit(Unit unit)
        {
            // Returns "" for units the device does not support; SetPressureUnit treats that as
            // invalid input.
            if (unitList.ContainsKey(unit))
                return unitList[unit];
            else
                return "";
        }

        /// <summary>
        /// 获取设备编码字符串对应的压力值单位
        /// </summary>
        /// <returns></returns>
        public Unit GetUnitFromXmasUnit(string unit)
        {
            // ContainsValue is checked first, so FirstOrDefault always finds a match here; with
            // unique codes the first match is the only one.
            if (unitList.ContainsValue(unit))
                return unitList.FirstOrDefault(t => t.Value == unit).Key;
            else
                return Unit.unknown;
        }

        /// <summary>
        /// 设置设备的采集频率
        /// </summary>
        /// <param name="rate"></param>
        /// <returns></returns>
        public iResponse<bool> SetPI(int rate)
        {
            // With rate 10 the command is "*0100EW*0100PI=10"; rate is formatted by string.Format,
            // and the echo check below uses rate.ToString().
            string sendCmd = string.Format("{0}{1}{2}{3}{4}",
                SEND_CMD_START, "EW",
                SEND_CMD_START, "PI=", rate);
            iResult result = Execute(sendCmd);

            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();

                if (!string.IsNullOrEmpty(str) && str.StartsWith(RESPONSE_CMD_START + "PI="))
                {
                    string _r = str.Substring((RESPONSE_CMD_START + "PI=").Length);
                    // The echoed text must equal the requested rate exactly; any other value,
                    // including extra characters, gives Fault2001.
                    if (_r.Equals(rate.ToString()))
                    {
                        return new iResponse<bool>(
                          new List<iResult>() { result }, true);
                    }
                }
                return new iResponse<bool>(
                           new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else return new iResponse<bool>(
                           new List<iResult>() { result }, iErrorCode.Fault0000);
        }


        /// <summary>
        /// 控制仪器是否将测量数据连续上传。
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            // The version query runs for both states and its response is discarded.
            GetVersion();

            // Any state other than 打开 counts as closing.
            if (state != OpenCloseState.打开)
            {
                // Closing sends no further command and returns a response with an empty result list.
                return new iResponse(new List<iResult>());
            }
            else                                             //如果为打开状态，再发连续采样指令
            {
                // Short pause between the version query and the start command.
                Thread.Sleep(50);
                string sendCmd = SEND_CMD_START + "P4";
                // Sent through ExetuteNonQuery rather than Execute, so no reply is parsed here and
                // the response only wraps the send result.
                iResult result = ExetuteNonQuery(sendCmd);
                return new iResponse(new List<iResult>() { result });
            }
        }

        #endregion

        /// <summary>
        /// The device counts as present only when the model query succeeds and the model text
        /// contains "745"; the IsCorrect check comes first so Result is read only after a good
        /// reply.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> res = this.GetModel();

            return res.IsCorrect && res.Result.Contains("745");
        }

        /// <summary>
        /// Any failure to read the serial number, whether from communication or parsing, returns an
        /// empty string instead of an error code.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> res = this.GetSerialNumber();
            return res.IsCorrect ? res.Result : string.Empty;
        }
    }
}
