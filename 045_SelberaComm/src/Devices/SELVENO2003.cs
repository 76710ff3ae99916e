/*
 * Drives a SELVENO2003 instrument over a serial port or a socket. It sends named text commands
 * such as OVER, MRMD or OCODE through the inherited Execute and checks the replies with the
 * inherited AnalyseResult. Every device operation runs the same loop: send, record the raw
 * exchange, validate the reply, and pause RetryTimeSpan milliseconds before the next attempt if it
 * failed. The loop returns either the parsed value or the last error code, together with every
 * attempt. Typed getters for current, voltage and switch state sit on top of one MVAL reading, and
 * the Open/Close, Lock/Unlock and Start/Stop helpers pass a fixed state to one setter. Every
 * constructor ends in ConstructDefaultInfo, and GetName and GetSN overwrite Name and SN only when
 * the device answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading;

using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
using Selbera.Comm.Core;
using Selbera.Comm.Data.SELVENO2003;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander.ConST;

using Selbera.Comm.Commander;
using Selbera.Comm.Data;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// SELVENO2003的device类
    /// </summary>
    [Serializable]
    public class SELVENO2003 : ConSTBaseDevice, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IManufactureDateModifiable, IContinuousUploadable, IKeyboardLockable, IBuzzerSettable, IBackLightingSettable, IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable, IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_Switch, IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V, IMeasureValueReadable_Switch, I24VStateChangable
    {
        /// <summary>
        /// 构造默认信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            
            //注意要对设备的默认设置做修改。默认是ConDEO格式，CST格式要作相应修改。
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.Two,System.IO.Ports.Parity.None));
            // Initial name only; GetName replaces it with the type string the device reports, and
            // only when that read succeeds.
            base.Name = "SELVENO2003";
            // Starts empty; GetSN fills it from the OCODE reply when that read succeeds.
            base.SN = string.Empty;
            base.Tag = new object();
            base.Policy = new iPolicy();
            base.Prefix = string.Empty;
            base.Address = 255;
            // Every command is terminated with a single carriage return character (0x0D).
            base.CmdPostfixs = new[] {'\x0D'};
            // With zero, each retry loop below runs exactly once, because the loops test trycount
            // <= RetryCount; a value of 2 would give three attempts.
            base.RetryCount = 0;
            // Pause between failed attempts, passed to Thread.Sleep and therefore in milliseconds;
            // no pause follows the final attempt.
            base.RetryTimeSpan = 300;

            // The cast is guarded by the type test, so socket-based clients skip this step
            // entirely.
            if (CommInstance is iSerialPortClient)
                ((iSerialPortClient)CommInstance).Client.RtsEnable = true; //为PDA打开485专用
        }
        /// <summary>
        /// 构造函数，初始化Socket
        /// </summary>
        /// <param name="ipAddress">ip地址</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">是否是面向连接的协议</param>
        public SELVENO2003(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // C# runs the base constructor before this body, so the transport and CommInstance
            // already exist when ConstructDefaultInfo inspects CommInstance for RTS.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，初始化Socket
        /// </summary>
        /// <param name="ipAddress">ip地址</param>
        /// <param name="port">端口</param>
        public SELVENO2003(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            // Same order as above: base transport first, then the device defaults.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，初始化SerialPort
        /// </summary>
        /// <param name="serialPortName">端口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public SELVENO2003(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数，初始化SerialPort
        /// </summary>
        /// <param name="serialPortName">端口名称</param>
        public SELVENO2003(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 4800, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None))
        {
            // Only the port name is given, so the base receives 4800 baud, 8 data bits, two stop
            // bits and no parity from this call.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="settings">通讯设置</param>
        public SELVENO2003(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        public SELVENO2003(ICommClient commInstance)
            : base(commInstance)
        {
            // The supplied client is used as it is; if it is an iSerialPortClient,
            // ConstructDefaultInfo still turns RTS on for it.
            ConstructDefaultInfo();
        }

        #region IDeviceInfo 接口
        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <returns>版本信息</returns>
        public iResponse<string> GetVersion()
        {
            // Collects every attempt's raw exchange, so the caller can inspect all of them whether
            // the call ends in success or failure.
            var results = new List<iResult>();
            // Holds the error of the latest attempt only; AnalyseResult overwrites it on each pass
            // through the loop.
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OVER";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // A read of OVER carries no argument; the reply content comes back as one string.
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                // The reply is checked with a word count of 4 and the status at index 3, the shape
                // every single-string command in this class uses. The initial value of result is
                // discarded, because an out parameter is always reassigned by the callee.
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                    return new iResponse<string>(results, result);

                // Sleeps only between attempts: with RetryCount set to 1 there would be two sends
                // and one 300 ms pause.
                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only after all attempts failed; the response carries the last error and
            // every recorded exchange.
            return new iResponse<string>(results, errCode);
        }
        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns>设备类型</returns>
        public iResponse<string> GetDevType()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OTYPE";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // IsExist and GetName both depend on this OTYPE read, so changing how it is parsed
                // changes device detection and naming.
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                    return new iResponse<string>(results, result);

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(results, errCode);
        }
        /// <summary>
        /// 设置设备类型
        /// </summary>
        /// <param name="type">设备类型</param>
        [Obsolete("SELVENO2003不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            // The attribute is marked as an error, so callers cannot compile a call to this
            // method; the body sends nothing and returns an empty response.
            return new iResponse();
        }
        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns>设备序列号</returns>
        public iResponse<string> GetSerialNumber()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OCODE";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // Same OCODE command as SetSerialNumber, sent as a read with no argument.
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                    return new iResponse<string>(results, result);

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(results, errCode);
        }
        /// <summary>
        /// 设置设备序列号
        /// </summary>
        /// <param name="code">设备序列号</param>
        public iResponse SetSerialNumber(string code)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OCODE";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // The code string is passed through unchanged as the command argument; nothing
                // here checks its length or characters.
                var r = this.Execute(RWMark.Write, cmdName, code);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    // For a write, a successful AnalyseResult is not enough: the reply content
                    // must also contain OK, tested as a substring. Otherwise the attempt counts as
                    // Fault3002 and is retried.
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        /// <summary>
        /// 获取出厂日期
        /// </summary>
        /// <returns>出厂日期</returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OPRDA";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    DateTime ret = DateTime.MinValue;
                    // TryParse uses the current culture, so how the reply text is read depends on
                    // the machine's regional settings. A failed parse is recorded as Fault3001 and
                    // the read is retried.
                    if (DateTime.TryParse(result, out ret))
                        return new iResponse<DateTime>(results, ret);
                    else
                        errCode = iErrorCode.Fault3001;//数据无意义或格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<DateTime>(results, errCode);
        }
        /// <summary>
        /// 设置出厂日期
        /// </summary>
        /// <param name="date">出厂日期</param>
        public iResponse SetManufactureDate(DateTime date)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OPRDA";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // The time of day is dropped, and the year, month and day are sent as four, two
                // and two digits joined by hyphens.
                var r = this.Execute(RWMark.Write, cmdName, date.Date.ToString(@"yyyy-MM-dd"));
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        #endregion

        #region IHandleInput 接口
        /// <summary>
        /// 设置连续上传状态
        /// </summary>
        /// <param name="state">设置连续上传状态</param>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OCONT";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // The enum's integer value is sent as text, so the argument is whatever number
                // OpenCloseState assigns to Open or Close.
                var r = this.Execute(RWMark.Write, cmdName, ((int)state).ToString());
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        /// <summary>
        /// 打开连续上传
        /// </summary>
        public iResponse StartContinuousUpload()
        {
            // Starting is simply the Open state of the same OCONT write.
            return this.SetContinuousUploadState(OpenCloseState.Open);
        }
        /// <summary>
        /// 关闭连续上传
        /// </summary>
        public iResponse StopContinuousUpload()
        {
            return this.SetContinuousUploadState(OpenCloseState.Close);
        }
        /// <summary>
        /// 设置锁键盘状态
        /// </summary>
        /// <param name="state">锁键盘状态</param>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OKEY";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // Unlike the OCONT, OBEEP and OBLAC setters, this one does not send the enum's
                // integer: Open maps to 0 and Close maps to 1.
                var r = this.Execute(RWMark.Write, cmdName, state == OpenCloseState.Open ? "0" : "1");
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        /// <summary>
        /// 锁键盘
        /// </summary>
        public iResponse LockKeyboard()
        {
            // Locking is expressed as the Close state, which SetKeyboardState turns into the
            // argument 1; unlocking sends 0.
            return this.SetKeyboardState(OpenCloseState.Close);
        }
        /// <summary>
        /// 解键盘
        /// </summary>
        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }
        /// <summary>
        /// 设置蜂鸣器状态
        /// </summary>
        /// <param name="state">蜂鸣器状态</param>
        public iResponse SetBuzzerState(OpenCloseState state)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OBEEP";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // Same encoding as OCONT: (int)state is sent as text, and success needs OK in the
                // reply.
                var r = this.Execute(RWMark.Write, cmdName, ((int)state).ToString());
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        /// <summary>
        /// 打开蜂鸣器
        /// </summary>
        public iResponse OpenBuzzer()
        {
            return this.SetBuzzerState(OpenCloseState.Open);
        }
        /// <summary>
        /// 关闭蜂鸣器
        /// </summary>
        public iResponse CloseBuzzer()
        {
            return this.SetBuzzerState(OpenCloseState.Close);
        }
        /// <summary>
        /// 设置背光状态
        /// </summary>
        /// <param name="state">背光状态</param>
        public iResponse SetBackLightingState(OpenCloseState state)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OBLAC";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // Same pattern as the buzzer: the integer value of the state is sent as text.
                var r = this.Execute(RWMark.Write, cmdName, ((int)state).ToString());
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        /// <summary>
        /// 打开背光灯
        /// </summary>
        public iResponse OpenBackLighting()
        {
            return this.SetBackLightingState(OpenCloseState.Open);
        }
        /// <summary>
        /// 关闭背光灯
        /// </summary>
        public iResponse CloseBackLighting()
        {
            return this.SetBackLightingState(OpenCloseState.Close);
        }

        #endregion

        #region IGaugeOperatable 接口
        /// <summary>
        /// 获取当前压力值
        /// </summary>
        /// <returns>压力值</returns>
        public iResponse<Pressure> GetPressure()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            // MRMD returns both a value and a unit; GetPressureUnit sends the same command but
            // keeps only the unit.
            string cmdName = "MRMD";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);

                //分析结果
                string[] result = new string[]{ };
                // This overload yields an array. With a word count of 5 and content starting at
                // index 2, the code reads result[0] as the number and result[1] as the unit text.
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 5, statusIndex: 3, contentStartIndex: 2))
                {
                    bool succeed = true;
                    double value = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(result[0], out value))
                        succeed = false;
                    // Both checks are made before deciding: a number that fails to parse, or unit
                    // text that PressureUnit does not recognise, each end the attempt as
                    // Fault3001.
                    if (PressureUnit.IsUnit(result[1]))
                    {
                        if (succeed)
                            return new iResponse<Pressure>(results, new Pressure(value, PressureUnit.Parse(result[1])));
                        else
                            errCode = iErrorCode.Fault3001;//数据无意义或格式不对
                    }
                    else
                        errCode = iErrorCode.Fault3001;//数据无意义或格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Pressure>(results, errCode);
        }
        /// <summary>
        /// 获取仪表量程
        /// </summary>
        /// <returns>仪表量程</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "ORAN";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);

                //分析结果
                string[] result = new string[] { };
                // Six words with content from index 3 are read as three items: minimum, maximum
                // and unit, in that order.
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 6, statusIndex: 3, contentStartIndex: 3))
                {
                    bool succeed = true;
                    double minvalue = double.NaN;
                    double maxvalue = double.NaN;
                    // The || short-circuits, so maxvalue is not parsed once minvalue has failed;
                    // either failure marks the attempt invalid.
                    if (!iAnalyzer.ICStringToDouble(result[0], out minvalue) || !iAnalyzer.ICStringToDouble(result[1], out maxvalue))
                        succeed = false;
                    var unit = PressureUnit.Parse(result[2]);
                    // A unit equal to PressureUnit.unknown fails the attempt even when both
                    // numbers parsed.
                    if (unit == PressureUnit.unknown)
                        succeed = false;

                    // Both bounds and the unit are passed as read; no check orders minimum against
                    // maximum here.
                    if (succeed)
                        return new iResponse<PressureRange>(results, new PressureRange(minvalue, maxvalue, unit));
                    else
                        errCode = iErrorCode.Fault3001;//数据无意义或格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<PressureRange>(results, errCode);
        }
        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit">压力单位</param>
        public iResponse SetPressureUnit(Unit unit)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OUNIT";

            //　转换单位信息
            string unitInfo = string.Empty;
            // The unit is translated through UnitIDConverter before anything is sent. A unit
            // missing from the dictionary returns Fault4000 at once, with an empty results list
            // and no device exchange.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                unitInfo = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(results, iErrorCode.Fault4000);//Unit错误或不支持

            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // The same translated text is resent on every attempt.
                var r = this.Execute(RWMark.Write, cmdName, unitInfo);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <returns>压力单位</returns>
        public iResponse<Unit> GetPressureUnit()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "MRMD";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                // The same MRMD reply is analysed here as a single string, with a word count of 5
                // and the status at index 4, and that string is then tested as a unit.
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 5, statusIndex: 4))
                {
                    if (PressureUnit.IsUnit(result))
                        return new iResponse<Unit>(results, PressureUnit.Parse(result));
                    else
                        errCode = iErrorCode.Fault3001;//数据无意义或格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            // Unlike the other failure returns, this one also supplies PressureUnit.unknown as the
            // result value.
            return new iResponse<Unit>(results, errCode, PressureUnit.unknown);
        }
        /// <summary>
        /// 压力清零
        /// </summary>
        public iResponse PressureZero()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "OZERO";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // Zeroing is a write with no argument; success again requires OK in the reply.
                var r = this.Execute(RWMark.Write, cmdName);
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        #endregion

        #region IMeasureItemChangable接口
        /// <summary>
        /// 切换到毫安测量
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            // MeasureItem.I is sent through SetMeasureItem, whose argument is the enum member
            // name.
            return this.SetMeasureItem(MeasureItem.I);
        }
        /// <summary>
        /// 切换到电压测量
        /// </summary>
        public iResponse ChangeToMeasure_V()
        {
            return this.SetMeasureItem(MeasureItem.V);
        }
        /// <summary>
        /// 切换到开关量测量
        /// </summary>
        public iResponse ChangeToMeasure_Switch()
        {
            return this.SetMeasureItem(MeasureItem.S);
        }
        #endregion

        #region IMeasureValueReadable接口
        /// <summary>
        /// 获取测量值
        /// </summary>
        /// <returns>测量值，2003中统一用以下单位：mA V SW</returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "MVAL";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                var r = this.Execute(RWMark.Read, cmdName);
                results.Add(r);
                // A fresh ValueAndUnit is built on each attempt, so nothing from a failed attempt
                // carries into a later success.
                ValueAndUnit vu = new ValueAndUnit();
                
                //分析结果
                string[] result = new[]{ string.Empty };
                // The content is read as two items: result[0] is the reading and result[1] is the
                // unit.
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 5, statusIndex: 3, contentStartIndex: 2))
                {
                    double value = double.NaN;
                    // Numeric readings are returned at once, with the unit text untrimmed and not
                    // checked against any list. The switch form is tried only when the number
                    // fails to parse.
                    if (iAnalyzer.ICStringToDouble(result[0], out value))
                    {
                        vu.Value = value;
                        vu.Unit = result[1];
                        return new iResponse<ValueAndUnit>(results, vu);
                    }
                    else
                    {
                        // Switch readings come back as words. With unit SW, OFF gives Value 0 and
                        // ON gives Value 1, both compared after trimming, and any other word is
                        // Fault2003. A non-numeric reading with any unit other than SW is
                        // Fault3001.
                        if (result[1].Trim() == "SW")
                        {
                            vu.Unit = "SW";
                            if (result[0].Trim() == "OFF")
                            {
                                vu.Value = 0;
                                return new iResponse<ValueAndUnit>(results, vu);
                            }
                            else if (result[0].Trim() == "ON")
                            {
                                vu.Value = 1;
                                return new iResponse<ValueAndUnit>(results, vu);
                            }
                            else
                            {
                                errCode = iErrorCode.Fault2003;//单位转换错误
                            }
                        }
                        else
                        {
                            errCode = iErrorCode.Fault3001;//数据无意义或格式不对
                        }
                    }
                }

                // Each of these failures leaves errCode set and falls through to the retry pause.
                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<ValueAndUnit>(results, errCode);
        }
        /// <summary>
        /// 获取测量值
        /// </summary>
        public iResponse<Current> GetMeasureValue_mA()
        {
            // Relies on the meter already being in current mode. If the reply unit is not a
            // current unit, the call fails with Fault3001 even though the device answered.
            var v = this.GetMeasureValue();
            if(!v.IsCorrect)
                return new iResponse<Current>(v.Content, v.ErrorCode);
            if (CurrentUnit.IsUnit(v.Result.Unit))
                return new iResponse<Current>(v.Content, new Current(v.Result.Value, CurrentUnit.Parse(v.Result.Unit)).ToUnit(CurrentUnit.mA));
            return new iResponse<Current>(v.Content, iErrorCode.Fault3001);
        }
        /// <summary>
        /// 获取测量值
        /// </summary>
        public iResponse<Voltage> GetMeasureValue_V()
        {
            // Same dependency as the mA getter: the meter must be in voltage mode, or the unit
            // check fails.
            var v = this.GetMeasureValue();
            if(!v.IsCorrect)
                return new iResponse<Voltage>(v.Content, v.ErrorCode);
            if(VoltageUnit.IsUnit(v.Result.Unit))
                return new iResponse<Voltage>(v.Content, new Voltage(v.Result.Value, VoltageUnit.Parse(v.Result.Unit)).ToUnit(VoltageUnit.V));
            return new iResponse<Voltage>(v.Content, iErrorCode.Fault3001);
        }
        /// <summary>
        /// 获取测量值
        /// </summary>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            var v = this.GetMeasureValue();
            if (!v.IsCorrect)
                return new iResponse<OpenCloseState>(v.Content, v.ErrorCode);
            // Exact, untrimmed comparison. The switch path of GetMeasureValue sets Unit to the
            // literal SW, so that case matches.
            if(v.Result.Unit != @"SW")
                return new iResponse<OpenCloseState>(v.Content, iErrorCode.Fault3001);
            // 0 maps to Close and 1 maps to Open, mirroring OFF and ON. A numeric reply such as
            // 0.5 with unit SW falls through to Fault3001.
            if (v.Result.Value == 0)
                return new iResponse<OpenCloseState>(v.Content, OpenCloseState.Close);
            if (v.Result.Value == 1)
                return new iResponse<OpenCloseState>(v.Content, OpenCloseState.Open);
            return new iResponse<OpenCloseState>(v.Content, iErrorCode.Fault3001);
        }
        #endregion

        #region I24VStateChangable接口
        /// <summary>
        /// 设置24V开关状态
        /// </summary>
        /// <param name="state">开关状态</param>
        public iResponse Set24VState(Power24VState state)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "O24V";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // Power24VState is sent as its integer value in text form.
                var r = this.Execute(RWMark.Write, cmdName, ((int)state).ToString());
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }
        /// <summary>
        /// 打开24V开关
        /// </summary>
        public iResponse Open24V()
        {
            return this.Set24VState(Power24VState.Open);
        }
        /// <summary>
        /// 关闭24V开关
        /// </summary>
        public iResponse Close24V()
        {
            return this.Set24VState(Power24VState.Close);
        }
        #endregion

        /// <summary>
        /// 设置测量项目
        /// </summary>
        /// <param name="item">测量项目</param>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            var results = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string cmdName = "MCONE";
            //尝试N次
            for (int trycount = 0; trycount <= this.RetryCount; trycount++)
            {
                // MCONE takes the enum member name via ToString, so MeasureItem.V sends V.
                // Renaming the enum members would change what is sent to the device.
                var r = this.Execute(RWMark.Write, cmdName, item.ToString());
                results.Add(r);

                //分析结果
                string result = string.Empty;
                if (AnalyseResult(out result, out errCode, r, cmdName, cmdWordsCount_ID: 4, statusIndex: 3))
                {
                    if (result.Contains("OK"))
                        return new iResponse(results);
                    else
                        errCode = iErrorCode.Fault3002;//返回格式不对
                }

                if (trycount < this.RetryCount)
                    Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(results, errCode);
        }


        /// <summary>
        /// 转换内部方法。将设备返回的错误码转换为iErrorCode格式
        /// </summary>
        /// <param name="code">错误码</param>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            // Device error codes are looked up by exact string match in FaultDictionary.
            if(FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            // An unknown code still yields an iErrorCode carrying the raw code, with an empty
            // description.
            return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// 判断有没有该设备
        /// </summary>
        public override bool IsExist()
        {
            // GetDevType runs its own retry loop, so an absent device costs RetryCount+1 attempts,
            // plus the pauses between them, before this returns false.
            var dt = GetDevType();
            // Detection relies on the device type reply. Any communication failure, or a type that
            // does not contain SELVENO2003, counts as not present.
            if (dt.IsCorrect)
                if (isSELVENO2003(dt.Result))
                    return true;
            return false;
        }

        /// <summary>
        /// 执行对应原始数据检测
        /// </summary>
        public override bool Test()
        {
            // Returns true without any device exchange.
            return true;
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        public override string GetName()
        {
            // Name is updated as a side effect only on success. On failure the previous Name stays
            // and an empty string is returned.
            var dt = GetDevType();
            if (dt.IsCorrect)
            {
                Name = dt.Result;
                return dt.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 获取设备序列号
        /// </summary>
        public override string GetSN()
        {
            // SN is updated only when the OCODE read succeeds; otherwise SN is left unchanged and
            // an empty string is returned.
            var dt = GetSerialNumber();
            if (dt.IsCorrect)
            {
                SN = dt.Result;
                return dt.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 判断版本标示前缀是否属于该设备
        /// </summary>
        /// <param name="versionPrefix">版本信息</param>
        public virtual bool isSELVENO2003(string versionPrefix)
        {
            // The match is a case-insensitive substring test, so any type string containing
            // SELVENO2003 passes. A null argument would throw.
            if(versionPrefix.ToUpper().Contains(@"SELVENO2003"))
                return true;
            // The method is virtual, so a derived device can change the match, and IsExist calls
            // whichever override applies.
            return false;
        }

    }
}
