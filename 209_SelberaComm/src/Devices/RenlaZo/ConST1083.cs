/*
 * Drives a fluid pressure controller over a serial or network link with a text command protocol:
 * each public method sends one command and parses the reply into a pressure, range, unit, state or
 * plain string. Almost every method runs the same loop: send through Execute, keep the raw
 * iResult, parse with AnalyseResult, return on success, or else sleep RetryTimeSpan and try again
 * until the count passes RetryCount. After the last try it returns every collected result with the
 * last error. Several readers share the OCONT:3 reply and pick different fields from it, so each
 * of them costs its own round trip. Some commands are sent as hand-built ISO-8859-1 byte frames
 * instead of through Execute with a read or write mark, and IsExist, GetName and GetSN reuse the
 * version, type and serial readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Device.RenlaZo.Data;
using HartFunctionValue = Selbera.Comm.Data.ValsaRel.HartFunctionValue;
using SwitchTriggerValue = Selbera.Comm.Data.ValsaRel.SwitchTriggerValue;
using UnitIDConverter = Selbera.Comm.Data.ValsaRel.UnitIDConverter;

namespace Selbera.Comm.Devices.RenlaZo
{
    /// <summary>
    /// ConST1083流体压力控制器
    /// </summary>
    public class ConST1083 : ConSTBaseDevice,
        IVersionReadable, IVersionStringReadable, 
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IResettable,
        IPressureMeasurementReadable,
        IPressureRangeReadable, IPressureUnitModifiable,
        IPressureZeroable, IPressureSetValueModifiable,
        IPressureStableStateReadable,
        IPressureControlModeModifiable,
        IMeasureValueReadable_mV,
        IKeyboardLockable,
        IPressureControllerDataReadable_AllData,
        IMeasureValueReadable,
        I24VStateChangable,
        IMeasureValueReadable_Switch,
        IStepPressureController
    {
        #region 构造函数

        /// <summary>
        /// Each constructor ends with ConstructDefaultInfo, so the default settings, Name, address
        /// mode and encoding are applied after the base class has set up the link; a new overload
        /// should call it too, or it will not get the same setup.
        /// </summary>
        public ConST1083(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public ConST1083(System.Net.IPAddress ipAddress,int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        public ConST1083(string serialPortName, int baudrate, int databits, 
            System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Hands the base 38400 baud, 8 data bits, one stop bit and no parity. ConstructDefaultInfo
        /// then registers a different default, 4800 baud with two stop bits, on the same instance.
        /// </summary>
        public ConST1083(string serialPortName)
            : base(serialPortName, 
            new DefaultDeviceCommSettings(false, false, true, 38400, 8, 
                System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        public ConST1083(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        public ConST1083(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造基本信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            //默认样式
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                false, false, true, 4800, 
                8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None));
            //基本属性
            this.Name = "ConST1083";
            // Name is set to a fixed text here; GetName later replaces it with whatever the device
            // reports for OTYPE, if that read succeeds.
            this.IsOneCharAddress = true;
            //设置编码格式
            this.CommInstance.Settings.Encoding = 
                System.Text.Encoding.GetEncoding("iso-8859-1");
            // The Encoding is changed on the existing Settings object, and that object is then
            // passed back to SetCommSettings. ISO-8859-1 maps every char from 0 to 255 to one byte
            // of the same value, and it is also the encoding the hand-built frames further down
            // use for their bytes.
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }

        #endregion

        #region 版本型号编号

        /// <summary>
        /// Sends the OVER read and turns the parsed text into an iVersion with
        /// iAnalyzer.SELVENOVersionToiVersion, then checks its Prefix for "1083". A reply that
        /// parses but names another device returns at once with Fault3001 and is not retried; only
        /// replies that fail to parse go round the loop again.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            const string startStr = "OVER";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                // count starts at 0 and the loop breaks only once count exceeds RetryCount, so the
                // command is sent at most RetryCount + 2 times. With RetryCount = 2, the attempts
                // run at count 0, 1, 2 and 3, with a RetryTimeSpan sleep between them but none
                // after the last. Every method below uses this same loop shape.
                iResult response = Execute(RWMark.read_mark, startStr);
                // Every attempt's raw result is kept, including the failed ones, so the returned
                // iResponse carries the whole exchange and not just the last reply.
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                {
                    //并且确定为正确设备
                    iVersion version = iAnalyzer.SELVENOVersionToiVersion(parseStr);
                    if (isConST1083(version.Prefix))
                        return new iResponse<iVersion>(result, version);
                    else//不是正确设备
                        return new iResponse<iVersion>(
                            result, iErrorCode.Fault3001, version);
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Reached only when no attempt parsed. err holds whatever the last AnalyseResult call
            // reported, and the value is iVersion.Empty.
            return new iResponse<iVersion>(result, err, iVersion.Empty);
        }

        /// <summary>
        /// Same OVER exchange as GetiVersion, but the parsed text is returned as is, with no check
        /// of which device answered; IsExist builds on this method.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            const string startStr = "OVER";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.read_mark, startStr);
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    return new iResponse<string>(result, parseStr);

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // On failure parseStr holds whatever the last AnalyseResult call wrote to its out
            // parameter, so callers should judge by the error code and not by the text.
            return new iResponse<string>(result, err, parseStr);
        }

        /// <summary>
        /// Reads the device type with OTYPE through the marked Execute path; GetName stores a
        /// successful result in Name.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            const string startStr = "OTYPE";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.read_mark, startStr);
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    return new iResponse<string>(result, parseStr);

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(result, err, parseStr);
        }

        /// <summary>
        /// Marked Obsolete with error set to true, so a direct call through a ConST1083 reference
        /// does not compile. A call through the IDevTypeModifiable interface still reaches it and
        /// gets a plain iResponse without any device traffic.
        /// </summary>
        [Obsolete("ConST1083不可设置设备类型", true)]
        public iResponse SetDevType(String type)
        {
            return new iResponse();
        }

        /// <summary>
        /// Reads the serial number with OCODE; GetCode forwards here, and GetSN stores the result
        /// in SN.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            const string startStr = "OCODE";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.read_mark, startStr);
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    return new iResponse<string>(result, parseStr);

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(result, err, parseStr);
        }

        /// <summary>
        /// Same pattern as SetDevType: a direct call fails to compile, while an
        /// ISerialNumberModifiable call returns a plain iResponse and sends nothing.
        /// </summary>
        [Obsolete("ConST1083不可设置设备编号", true)]
        public iResponse SetSerialNumber(String code)
        {
            return new iResponse();
        }

        #endregion

        #region 复位&启动

        /// <summary>
        /// Sends CPINIT as a write. A reply that parses but lacks OK sets Fault3002 and is still
        /// retried, so the returned error reflects only the last attempt.
        /// </summary>
        public iResponse Reset()
        {
            const string startStr = "CPINIT";
            List<iResult> result = new List<iResult>();
            //尝试指定次数
            iErrorCode err = new iErrorCode();
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark, startStr);
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                //并且解析后含有OK字符串
                //就直接满足条件了
                {
                    // Contains is a substring test, so a reply with OK anywhere in its parsed text
                    // counts as success. The write methods below check their replies the same way.
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    //不含有满足的内容就报错退出
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        #endregion

        #region 压力获取设置

        /// <summary>
        /// Reads MPV, which must yield two fields: parseStr[0], the number, parsed with
        /// iAnalyzer.ICStringToDouble, and parseStr[1], the unit, checked with PressureUnit.IsUnit
        /// before PressureUnit.Parse. A bad number or an unknown unit sets Fault3001 and triggers
        /// another attempt.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            const string startStr = "MPV";
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.read_mark, startStr);
                result.Add(response);

                //解析字符串成功
                string[] parseStr = new string[0];
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 5, 3, 2))
                {
                    //压力数值解析成功
                    double value = double.NaN;
                    // Each dangling else binds to the nearest if: the inner else handles a bad
                    // unit and the outer else a bad number, and both give Fault3001.
                    if (iAnalyzer.ICStringToDouble(parseStr[0],out value))
                        //压力单位解析成功
                        if (PressureUnit.IsUnit(parseStr[1]))
                            return new iResponse<Pressure>(
                                result, new Pressure(value, 
                                    PressureUnit.Parse(parseStr[1])));
                        //压力单位解析失败
                        else
                            err = iErrorCode.Fault3001;
                    //压力数值解析失败
                    else
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // On total failure no value is passed, only the results and err.
            return new iResponse<Pressure>(result, err);
        }

        #endregion

        #region 压力量程&单位&清零&设定值

        /// <summary>
        /// Builds the ORAN read as a raw frame: the lead character (char)0xFF, ":R:ORAN" and a
        /// trailing '\0'. ISO-8859-1 turns each char into a single byte, and the frame goes out
        /// through base.Execute. The reply must give three fields, two numbers and a unit. The
        /// PressureRange property fills its cache from this method.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            const string startStr = "ORAN";
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:R:ORAN\0", (char)0xFF));

                // Called as base.Execute, while several other raw frames in this class go through
                // this.Execute.
                iResult response = base.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                string[] parseStr = new string[0];
                // All three checks run even after one has failed, so isAllSucceed covers every
                // field. The unit is parsed only after IsUnit has accepted it, and any failure
                // becomes Fault3001 followed by another try.
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 6, 3, 3))
                {
                    //判断流程是否成功
                    bool isAllSucceed = true;

                    //上限解析
                    double upper = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(parseStr[0], out upper))
                        isAllSucceed = false;

                    //下限解析
                    double downer = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(parseStr[1], out downer))
                        isAllSucceed = false;

                    //单位解析
                    if (!PressureUnit.IsUnit(parseStr[2]))
                        isAllSucceed = false;

                    //如果流程都顺利执行，那么就返回结果
                    if (isAllSucceed)
                        return new iResponse<PressureRange>(result, 
                            new PressureRange(upper, downer,
                                PressureUnit.Parse(parseStr[2])));
                    else//解析失败报错
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureRange>(result, err);
        }

        /// <summary>
        /// Sends the same ORAN read through the marked Execute path instead of a raw frame. It
        /// parses the reply with exactly the same field rules as GetPressureRange.
        /// </summary>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            const string startStr = "ORAN";
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.read_mark, startStr);
                result.Add(response);

                //解析字符串成功
                string[] parseStr = new string[0];
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 6, 3, 3))
                {
                    //判断流程是否成功
                    bool isAllSucceed = true;

                    //上限解析
                    double upper = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(parseStr[0], out upper))
                        isAllSucceed = false;

                    //下限解析
                    double downer = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(parseStr[1], out downer))
                        isAllSucceed = false;

                    //单位解析
                    if (!PressureUnit.IsUnit(parseStr[2]))
                        isAllSucceed = false;

                    //如果流程都顺利执行，那么就返回结果
                    if (isAllSucceed)
                        return new iResponse<PressureRange>(result,
                            new PressureRange(upper, downer,
                                PressureUnit.Parse(parseStr[2])));
                    else//解析失败报错
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureRange>(result, err);
        }

        /// <summary>
        /// Backing store for the cached range; only the getter below writes it.
        /// </summary>
        private PressureRange _PressureRange;
        /// <summary>
        /// Queries the device lazily. While the cached value tests empty by PressureRange.IsEmpty,
        /// each get calls GetPressureRange and stores its Result as returned, so a single get can
        /// block through the whole retry loop.
        /// </summary>
        public PressureRange PressureRange
        {
            get 
            {
                if(PressureRange.IsEmpty(_PressureRange))
                {
                    _PressureRange = this.GetPressureRange().Result;
                }
                return _PressureRange;
            }
        }

        /// <summary>
        /// Reads the unit from the OCONT:3 reply, sent with the write mark even though it only
        /// reads. GetTargetPressure, GetPressureStableState, GetPressureControlMode,
        /// GetMeasureValue and the all-data read send exactly the same command and ask
        /// AnalyseResult for other positions. Position 4 here is the one the all-data call, which
        /// starts at 3, reads as parseStr[1], the current pressure unit.
        /// </summary>
        public iResponse<Domain.Unit> GetPressureUnit()
        {
            const string startStr = "OCONT";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark, startStr + ":3");
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 13, 4))
                {
                    if (PressureUnit.IsUnit(parseStr))
                    {
                        return new iResponse<Domain.Unit>(result,
                            PressureUnit.Parse(parseStr));
                    }
                    else
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // Total failure returns PressureUnit.unknown as the value alongside err.
            return new iResponse<Domain.Unit>(result, err, PressureUnit.unknown);
        }

        /// <summary>
        /// Looks the unit up in UnitIDConverter.UnitStringDictionary first. A unit with no entry
        /// returns Fault4000 at once, with an empty result list and nothing sent. Otherwise it
        /// writes a raw frame of lead character 0x81, ":W:OUNIT:", the mapped text and '\0', and
        /// expects OK back.
        /// </summary>
        public iResponse SetPressureUnit(Domain.Unit unit)
        {
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            string unitStr = string.Empty;
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                unitStr = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(result, iErrorCode.Fault4000);

            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:W:OUNIT:{1}\0", (char)0x81,unitStr));

                // The reply is parsed under the key OUNIT alone; the unit text in the frame plays
                // no part in matching it.
                iResult response = this.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    "OUNIT", 4, 3))
                {
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// Writes OZERO as a raw 0x81 frame with no argument. The reply, parsed under the key
        /// OZERO, must contain OK; otherwise Fault3002 is set and the frame is sent again.
        /// </summary>
        public iResponse PressureZero()
        {
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:W:OZERO\0", (char)0x81));

                // Sent through this.Execute as an iBinaryCommand, like the other raw write frames
                // in this class.
                iResult response = this.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    "OZERO", 4, 3))
                {
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// Reads the set value from the OCONT:3 reply: two fields starting at position 7. These
        /// match parseStr[4] and parseStr[5] of the all-data call, the target number and its unit.
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()
        {
            const string startStr = "OCONT";
            List<iResult> result = new List<iResult>();
            string[] parseStr = new string[0];
            iErrorCode err = new iErrorCode();
            // Declared outside the loop so the failure return has a value to pass. It is assigned
            // only right before a successful return, so a failed call always gets the default
            // Pressure.
            Pressure retPressure = new Pressure();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark, startStr + ":3");
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 13, 7, 2))
                {
                    //压力数值解析成功
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(parseStr[0], out value))
                        //压力单位解析成功
                        if (PressureUnit.IsUnit(parseStr[1]))
                        {
                            retPressure = new Pressure(value, 
                                PressureUnit.Parse(parseStr[1]));
                            return new iResponse<Pressure>(result, 
                                retPressure);
                        }
                        //压力单位解析失败
                        else
                            err = iErrorCode.Fault3001;
                    //压力数值解析失败
                    else
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(result, err, retPressure);
        }

        /// <summary>
        /// Requires p.Unit to have an entry in UnitIDConverter.UnitStringDictionary, or it returns
        /// Fault4000 with nothing sent. The command joins CSV, the value formatted by
        /// DataConverter.DoubleToICString, and the mapped unit text with colons, and it succeeds
        /// only on an OK reply.
        /// </summary>
        public iResponse SetTargetPressure(Pressure p)
        {
            const string startStr = "CSV";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            string unitStr = string.Empty;
            if (UnitIDConverter.UnitStringDictionary.
                ContainsKey(p.Unit))
                unitStr = UnitIDConverter.
                    UnitStringDictionary[p.Unit];
            else
                return new iResponse(result, iErrorCode.Fault4000);

            //尝试指定次数
            for (int count = 0; ; count++)
            {
                // Goes through the marked Execute path with the whole argument folded into the
                // command text, unlike SetPressureUnit, which builds its own frame.
                iResult response = Execute(RWMark.write_mark, startStr +
                    ":" + Domain.DataProcessing.DataConverter.
                        DoubleToICString(p.Value) +
                    ":" + unitStr
                );
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// Reads the single field at position 10 of OCONT:3, the one the all-data call reads as
        /// parseStr[7]. "0" gives Unstable and "1" gives Stable; any other text sets Fault3001 and
        /// retries.
        /// </summary>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            const string startStr = "OCONT";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark, startStr + ":3");
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 13, 10))
                {
                    switch (parseStr)
                    {
                        case "0":
                            return new iResponse<PressureStableState>(result,
                                PressureStableState.Unstable);
                        case "1":
                            return new iResponse<PressureStableState>(result,
                                PressureStableState.Stable);
                        default:
                            break;
                    }
                    //都没有满足，那么就是报错了
                    err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // On total failure, -1 cast to the enum is returned with err, so callers should go by
            // the error code and not by this value.
            return new iResponse<PressureStableState>(
                result, err, (PressureStableState)(-1));
        }

        /// <summary>
        /// Turns the state read into pass or fail. Stable passes, Unstable gives Fault3003, and a
        /// failed read passes its own error code on; every branch keeps the original Content.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> response = this.GetPressureStableState();
            if (response.IsCorrect)
                if (response.Result == PressureStableState.Stable)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content,
                        iErrorCode.Fault3003);
            else
                return new iResponse(
                        response.Content, response.ErrorCode);
        }

        /// <summary>
        /// Reads position 11 of OCONT:3, parseStr[8] in the all-data call. "0" maps to Measure and
        /// "1" to Control; anything else sets Fault3001 and retries.
        /// </summary>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            const string startStr = "OCONT";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark, startStr + ":3");
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 13, 11))
                {
                    switch (parseStr)
                    {
                        case "0":
                            return new iResponse<PressureControlMode>(result,
                                PressureControlMode.Measure);
                        case "1":
                            return new iResponse<PressureControlMode>(result,
                                PressureControlMode.Control);
                        default:
                            break;
                    }
                    //都没有满足，那么就是报错了
                    err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // As with the stable state, -1 cast to the enum comes back with err after the last
            // failed attempt.
            return new iResponse<PressureControlMode>(result, err,
                (PressureControlMode)(-1));
        }

        /// <summary>
        /// Sends CSTDY with the enum's integer value as its argument. GetPressureControlMode maps
        /// "0" to Measure and "1" to Control, so a set followed by a read agrees only if the enum's
        /// numbers are those same codes.
        /// </summary>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            const string startStr = "CSTDY";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark,
                    startStr + ":" + ((int)mode).ToString()
                );
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// Only picks the mode for SetPressureControlMode, inheriting its retries and error codes;
        /// ChangeToPressureMeasure below does the same for Measure.
        /// </summary>
        public iResponse ChangeToPressureControl()
        {
            return this.SetPressureControlMode(
                PressureControlMode.Control);
        }

        public iResponse ChangeToPressureMeasure()
        {
            return this.SetPressureControlMode(
                PressureControlMode.Measure);
        }

        /// <summary>
        /// Reads the electrical measurement, two fields starting at position 5, which are
        /// parseStr[2] and parseStr[3] of the all-data call. The unit must pass VoltageUnit.IsUnit,
        /// and the Voltage is converted with ToUnit to mV before it is returned.
        /// </summary>
        public iResponse<Domain.Electricity.Voltage> GetMeasureValue_mV()
        {
            const string startStr = "OCONT";
            List<iResult> result = new List<iResult>();
            string[] parseStr = new string[0];
            iErrorCode err = new iErrorCode();
            // The success path returns right after assigning this variable, so on total failure
            // the default Voltage built here is what comes back.
            Domain.Electricity.Voltage retVoltage = new Voltage();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark, startStr + ":3");
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 13, 5, 2))
                {
                    //电压数值解析成功
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(parseStr[0], out value))
                        //电压单位解析成功
                        if (Domain.Electricity.VoltageUnit.IsUnit(parseStr[1]))
                        {
                            retVoltage = new Voltage(value,
                                Domain.Electricity.VoltageUnit.Parse(parseStr[1]));
                            return new iResponse<Voltage>(result,
                                retVoltage.ToUnit(Domain.Electricity.VoltageUnit.mV));
                        }
                        //电压单位解析失败
                        else
                            err = iErrorCode.Fault3001;
                    //电压数值解析失败
                    else
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Voltage>(result, err, retVoltage);
        }

        /// <summary>
        /// Reads the same two fields as GetMeasureValue_mV, but keeps the unit text exactly as
        /// received, with no check; only the number must parse. GetMeasureValue_Switch builds on
        /// this.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            const string startStr = "OCONT";
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark, startStr + ":3");
                result.Add(response);

                //解析字符串成功
                string[] parseStr = new string[0];
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 13, 5, 2))
                {
                    //数值解析成功
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(parseStr[0], out value))
                        return new iResponse<ValueAndUnit>(result,
                            new ValueAndUnit(value, parseStr[1]));
                    else
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<ValueAndUnit>(result, err);
        }

        /// <summary>
        /// Reads the measured value as a switch. The unit must be exactly "SW" (string != is
        /// ordinal and case-sensitive), then 0 means Close and 1 means Open. Any other unit or
        /// value, such as 0.5 with SW, gives Fault3001, and a failed read passes its own error on.
        /// </summary>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            iResponse<ValueAndUnit> response = this.GetMeasureValue();
            //问询失败
            if (!response.IsCorrect)
                return new iResponse<OpenCloseState>(
                    response.Content, response.ErrorCode);
            //问询到了非开关值
            if (response.Result.Unit != "SW")
                return new iResponse<OpenCloseState>(
                    response.Content, iErrorCode.Fault3001);
            //问询到了开关值
            if (response.Result.Value == 0)
                return new iResponse<OpenCloseState>(
                    response.Content, OpenCloseState.Close);
            // These are exact double comparisons, so the parsed number has to be exactly 0 or 1.
            if (response.Result.Value == 1)
                return new iResponse<OpenCloseState>(
                    response.Content, OpenCloseState.Open);
            //开关之外的非常有可能是报错
            return new iResponse<OpenCloseState>(
                    response.Content, iErrorCode.Fault3001);
        }

        #endregion

        #region 键盘

        /// <summary>
        /// Sends OLOCK with "0" for Open and "1" for any other state, passed as a separate Execute
        /// argument rather than appended to the command text. The reply must contain OK.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();

            const string startStr = "OLOCK";
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark,
                    startStr,
                    (state == OpenCloseState.Open ? "0" : "1")
                );
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// LockKeyboard maps to Close and so sends "1"; UnlockKeyboard maps to Open and sends "0".
        /// </summary>
        public iResponse LockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }

        #endregion

        #region 压力控制器相关
        /// <summary>
        /// Reads the whole OCONT:3 reply in one exchange, asking AnalyseResult for ten fields from
        /// position 3, and uses its own iPolicy for this call only. The fields map as follows: 0
        /// current number, 1 its unit, 2 electrical number, 3 electrical unit, 4 target number, 5
        /// its unit, 7 stable state, 8 control mode, 9 busy flag.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            const string startStr = "OCONT";
            List<iResult> result = new List<iResult>();
            string[] parseStr = new string[0];
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //延长等待时间
                iResult response = Execute(new iPolicy(1000, 200, 1, new char[1]),
                    RWMark.write_mark, startStr + ":3");
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 13, 3, 10))
                {
                    //流程判断
                    bool isAllSucceed = true;
                    // data starts from PressureControllerData_AllData.Empty on every attempt, so
                    // nothing from an earlier failed attempt carries into a later result.
                    PressureControllerData_AllData data = PressureControllerData_AllData.Empty;

                    //压力数值
                    double currentPV_Value = double.NaN;
                    // isAllSucceed depends only on the two pressure numbers, the two pressure
                    // units and the electrical number. Parsing continues after a failure, so every
                    // field is tried before the verdict.
                    if (!iAnalyzer.ICStringToDouble(parseStr[0], out currentPV_Value))
                        isAllSucceed = false;
                    //压力单位
                    Domain.Unit currentPV_Unit = Domain.Unit.unknown;
                    if (!PressureUnit.TryParse(parseStr[1], out currentPV_Unit))
                        isAllSucceed = false;

                    //组合压力数值
                    data.CurrentPressure = new Pressure(currentPV_Value, currentPV_Unit);

                    //电力单位
                    data.ElectricalUnit = parseStr[3];

                    //电力数值
                    double electricalValue = double.NaN;
                    // ElectricalValue is set only when its text parses, while ElectricalUnit above
                    // is copied from parseStr[3] with no check.
                    if (!iAnalyzer.ICStringToDouble(parseStr[2], out electricalValue))
                        isAllSucceed = false;
                    else
                        data.ElectricalValue = electricalValue;

                    //获取目标压力
                    double targetPV_Value = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(parseStr[4], out targetPV_Value))
                        isAllSucceed = false;

                    Domain.Unit targetPV_Unit = Domain.Unit.unknown;
                    if (!PressureUnit.TryParse(parseStr[5], out targetPV_Unit))
                        isAllSucceed = false;


                    //组合目标压力
                    data.TargetPressure = new Pressure(targetPV_Value, targetPV_Unit);

                    //获取压力稳定状态
                    if (parseStr[7] == "0")
                        data.StableState = PressureStableState.Unstable;
                    else if (parseStr[7] == "1")
                        data.StableState = PressureStableState.Stable;
                    else
                        data.StableState = (PressureStableState)(-1);

                    //获取压力控制模式
                    if (parseStr[8] == "0")
                        data.ControlMode = PressureControlMode.Measure;
                    else if (parseStr[8] == "1")
                        data.ControlMode = PressureControlMode.Control;
                    else
                        data.ControlMode = (PressureControlMode)(-1);

                    //IsError At Last
                    data.IsError = false;
                    // Any busy text other than "0" counts as busy, so unexpected text reads as
                    // busy rather than failing the parse. Unknown stable or mode texts likewise
                    // become -1 casts instead of errors.
                    if (parseStr[9] == "0")
                        data.IsBusy = false;
                    else if (parseStr[9] == "1")
                        data.IsBusy = true;
                    else
                        data.IsBusy = true;

                    //判断是否成功
                    if (isAllSucceed)
                        return new iResponse<PressureControllerData_AllData>(result, data);
                    else//无法解析
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            //完全无法解析那就报错
            return new iResponse<PressureControllerData_AllData>(result, err);
        }



        #endregion

        #region IStepPressureController 成员

        /// <summary>
        /// Sends CPSTEP with the step formatted by DataConverter.DoubleToICString as a separate
        /// Execute argument, and expects OK back.
        /// </summary>
        public iResponse SetStepValue(double stepValue)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();

            const string startStr = "CPSTEP";
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                iResult response = Execute(RWMark.write_mark,
                    startStr,
                    Domain.DataProcessing.DataConverter.DoubleToICString(stepValue)
                );
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// Sends CPADD with no argument and expects OK. Only after every attempt has failed does
        /// the final error go through Data.InchingErrorCode.ParseOnePiston; successful returns
        /// leave the loop before that step.
        /// </summary>
        public iResponse StepAddPressure()
        {
            string startStr = string.Empty;
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                // The same text is reassigned on every attempt, so startStr does not vary between
                // tries.
                startStr = "CPADD";

                iResult response = Execute(RWMark.write_mark,
                    startStr
                );
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            //修正一下错误码
            err = Data.InchingErrorCode.ParseOnePiston(err);
            return new iResponse(result, err);
        }

        /// <summary>
        /// Mirrors StepAddPressure with CPDEC, including the ParseOnePiston remapping of the error
        /// after the last failed attempt.
        /// </summary>
        public iResponse StepLessPressure()
        {
            string startStr = string.Empty;
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                startStr = "CPDEC";

                iResult response = Execute(RWMark.write_mark,
                    startStr
                );
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            //修正一下错误码
            err = Data.InchingErrorCode.ParseOnePiston(err);
            return new iResponse(result, err);
        }

        #endregion

        #region 编号相关
        /// <summary>
        /// Forwards to GetSerialNumber; GetSN uses this path.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return this.GetSerialNumber();
        }
        #endregion

        #region 测量功能

        /// <summary>
        /// Writes MCONE as a raw 0x81 frame whose argument is item.ToString() rather than a numeric
        /// cast, as in Set24VState or SetSwitchWorkType. The text sent is whatever ToString yields,
        /// which for an enum value is its member name.
        /// </summary>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:W:MCONE:{1}\0",
                        (char)0x81,
                        item.ToString()));

                iResult response = this.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    "MCONE", 4, 3))
                {
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        #endregion

        #region 24V供电开关
        /// <summary>
        /// Writes O24V with the state's integer value in a raw 0x81 frame and expects OK; Open24V
        /// and Close24V only choose the state.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:W:O24V:{1}\0",
                        (char)0x81,
                        ((int)state).ToString()));

                iResult response = this.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    "O24V", 4, 3))
                {
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        public iResponse Open24V()
        {
            return this.Set24VState(Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return this.Set24VState(Power24VState.Close);
        }
        #endregion

        #region Hart功能
        /// <summary>
        /// Writes HARTSW with the item's integer value in a raw 0x81 frame. The reply is parsed
        /// under HARTSW and must contain OK.
        /// </summary>
        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            const string startStr = "HARTSW";
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:W:HARTSW:{1}\0",
                        (char)0x81,
                        ((int)item).ToString()));

                iResult response = this.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                {
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// Reads MVAL as a raw 0x81 frame expecting four fields: transmitter number and unit, then
        /// calibration number and unit. When that parse fails with Fault2001, the same response is
        /// parsed again as three fields, where the middle one holds a unit and a number separated
        /// by spaces.
        /// </summary>
        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            // retValue starts from HartFunctionValue.Empty once, and both of its fields are set
            // together right before each successful return.
            HartFunctionValue retValue = HartFunctionValue.Empty;
            //需要手动构造二进制命令
            const string startStr = "MVAL";
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:R:MVAL\0",
                        (char)0x81));

                iResult response = base.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                string[] parseStr = new string[0];
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 8, 4, 4))
                {
                    //传感器数值
                    double sensorValue = double.NaN;
                    double calibrationValue = double.NaN;
                    // The && short-circuits, so when the transmitter number fails, the calibration
                    // number is not parsed; either failure sets Fault3001.
                    if (iAnalyzer.ICStringToDouble(parseStr[0], out sensorValue)
                        && iAnalyzer.ICStringToDouble(parseStr[2], out calibrationValue))
                    {
                        // ValueAndUnit takes the unit text as received, so any unit string the
                        // device sends is accepted on this path.
                        retValue.Transmitter = new ValueAndUnit(sensorValue, parseStr[1]);
                        retValue.Calibration = new ValueAndUnit(calibrationValue, parseStr[3]);
                        return new iResponse<HartFunctionValue>(result, retValue);
                    }
                    else
                        err = iErrorCode.Fault3001;
                }
                else if (err == iErrorCode.Fault2001)//传感器错误的特殊处理
                {
                    // This second call overwrites err, so if the three-field layout also fails,
                    // its error, not Fault2001, is what the final return reports.
                    if (AnalyseResult(out parseStr, out err, response,
                        startStr, 7, 4, 3))
                    {
                        //传感器说明优先解析
                        parseStr[1] = parseStr[1].Trim();
                        // Trim removes the outer spaces and the loop collapses runs of spaces: "
                        // mA   4.0 " becomes "mA   4.0", then "mA  4.0", then "mA 4.0", which
                        // Split turns into {"mA", "4.0"}.
                        while (parseStr[1].Contains("  "))
                            parseStr[1] = parseStr[1].Replace("  ", " ");

                        string[] splitStr = parseStr[1].Split(new char[]{' '});
                        // Fewer than two pieces gives Fault3001; beyond two, only the first two
                        // are used. parseStr2 rebuilds the four-field layout, for example {"12.5",
                        // "mA", "4.0", "kPa"}, so the same positions as the main path give the
                        // transmitter and the calibration.
                        if (splitStr.Length < 2)
                            err = iErrorCode.Fault3001;
                        else
                        {
                            //传感器说明
                            string[] parseStr2 = new string[]{
                                parseStr[0],splitStr[0],splitStr[1],parseStr[2]
                            };
                            double sensorValue = double.NaN;
                            double calibrationValue = double.NaN;
                            if (iAnalyzer.ICStringToDouble(parseStr2[0], out sensorValue)
                                && iAnalyzer.ICStringToDouble(parseStr2[2], out calibrationValue))
                            {
                                retValue.Transmitter = new ValueAndUnit(sensorValue, parseStr2[1]);
                                retValue.Calibration = new ValueAndUnit(calibrationValue, parseStr2[3]);
                                return new iResponse<HartFunctionValue>(result, retValue);
                            }
                            else
                                err = iErrorCode.Fault3001;
                        }
                    }
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<HartFunctionValue>(result, err);
        }
        #endregion

        #region 开关功能

        /// <summary>
        /// Writes MSWI with the work type's integer value in a raw 0x81 frame and expects OK.
        /// </summary>
        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();

            const string startStr = "MSWI";
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:W:MSWI:{1}\0",
                        (char)0x81,
                        ((int)type).ToString()));

                iResult response = this.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                {
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        /// <summary>
        /// Reads RSWI as a raw 0x81 frame for four fields: pressure number, pressure unit, switch
        /// state and trigger flag. "0" and "1" map to Close/Open and to false/true, and anything
        /// else sets Fault2003. Every check runs, so when several fail, err holds the last one's
        /// code; a bad unit plus a bad trigger flag ends as Fault2003.
        /// </summary>
        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            SwitchTriggerValue retValue = SwitchTriggerValue.Empty;

            //需要手动构造二进制命令
            const string startStr = "RSWI";
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:R:RSWI\0",
                        (char)0x81));

                iResult response = base.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                string[] parseStr = new string[0];
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 7, 3, 4))
                {
                    //流程判断
                    bool isAllSucceed = true;
                    //传感器数值
                    double sensorValue = double.NaN;
                    // The unit is checked with PressureUnit.IsUnit but converted with
                    // Domain.Unit.Parse.
                    if (iAnalyzer.ICStringToDouble(parseStr[0],out sensorValue)
                        && PressureUnit.IsUnit(parseStr[1]))
                    {
                        retValue.PressureValue =
                            new Pressure(sensorValue, Domain.Unit.Parse(parseStr[1]));
                    }
                    else
                    {
                        err = iErrorCode.Fault3001;
                        isAllSucceed = false;
                    }
                    // Equals on strings is ordinal, so texts such as " 1" or "01" match neither
                    // branch.
                    if (parseStr[2].Equals("0"))
                        retValue.SwitchState = OpenCloseState.Close;
                    else if (parseStr[2].Equals("1"))
                        retValue.SwitchState = OpenCloseState.Open;
                    else
                    {
                        err = iErrorCode.Fault2003;
                        isAllSucceed = false;
                    }
                    if (parseStr[3].Equals("0"))
                        retValue.IsTrigger = false;
                    else if (parseStr[3].Equals("1"))
                        retValue.IsTrigger = true;
                    else
                    {
                        err = iErrorCode.Fault2003;
                        isAllSucceed = false;
                    }

                    //判断是否成功
                    if (isAllSucceed)
                        return new iResponse<SwitchTriggerValue>(result, retValue);
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // err comes from the last attempt, and no value is passed with it.
            return new iResponse<SwitchTriggerValue>(result, err);
        }

        /// <summary>
        /// Writes MSTIO as a raw 0x81 frame with no argument; the reply must contain OK.
        /// </summary>
        public iResponse UnlockSwitchTriggerState()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();

            const string startStr = "MSTIO";
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:W:MSTIO\0",
                        (char)0x81));

                iResult response = this.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                string parseStr = string.Empty;
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                {
                    if (parseStr.Contains("OK"))
                        return new iResponse(result);
                    else
                        err = iErrorCode.Fault3002;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, err);
        }

        #endregion

        #region 判断是否为设备

        /// <summary>
        /// Returns true only when GetVersion succeeds and the whole version text contains "1083".
        /// Any failed read counts as absent, so a false result may come only after the full retry
        /// sequence.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = this.GetVersion();
            if (response.IsCorrect)
            {
                //确定为正确设备
                if (isConST1083(response.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// On success, overwrites Name (set at construction) with the device's OTYPE reply. On
        /// failure, Name is left unchanged and an empty string is returned.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> response = this.GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// On success stores the OCODE reply in SN; on failure SN is left unchanged and an empty
        /// string is returned.
        /// </summary>
        public override string GetSN() 
        {
            iResponse<string> response = this.GetCode();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }


        /// <summary>
        /// 根据版本信息确定是否为需要的设备
        /// </summary>
        /// <param name="versionPrefix"></param>
        /// <returns></returns>
        private bool isConST1083(string versionPrefix)
        {
            // Only a substring test: any text containing "1083" passes, and ToUpper does not
            // change the digits. A null argument throws at ToUpper.
            if (versionPrefix.ToUpper().Contains("1083"))
                return true;
            else
                return false;
        }
        #endregion

        #region getting standard result
        /// <summary>
        /// 使用手动构造命令获取设备类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceType()
        {
            // Builds the OTYPE read by hand: lead character 0x81, ":R:OTYPE" and '\0', sent
            // through base.Execute. GetDevType instead uses the marked Execute call; parsing and
            // retries are the same.
            const string startStr = "OTYPE";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //手动构造命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", (char)0x81, startStr));
                iResult response = base.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                {
                    return new iResponse<string>(result, parseStr);
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // After all attempts fail, the response carries err together with parseStr, as in
            // GetDevType.
            return new iResponse<string>(result, err, parseStr);
        }

        /// <summary>
        /// 使用手动构造命令获取设备型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetStandardDeviceNumber()
        {
            // The OCODE counterpart of GetStandardDeviceType: the same hand-built 0x81 frame and
            // the same parsing as GetSerialNumber.
            const string startStr = "OCODE";
            List<iResult> result = new List<iResult>();
            string parseStr = string.Empty;
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //手动构造命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:{1}\0", (char)0x81, startStr));
                iResult response = base.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 4, 3))
                {
                    return new iResponse<string>(result, parseStr);
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            // As in GetStandardDeviceType, parseStr is passed here together with err.
            return new iResponse<string>(result, err, parseStr);
        }

        /// <summary>
        /// 使用手动构造命令获取设备量程类型
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            // Matches GetPressureRange in parsing and retries, except that the frame's lead
            // character is 0x81 here instead of 0xFF.
            const string startStr = "ORAN";
            List<iResult> result = new List<iResult>();
            iErrorCode err = new iErrorCode();
            //尝试指定次数
            for (int count = 0; ; count++)
            {
                //需要手动构造二进制命令
                byte[] bCommand = System.Text.Encoding.GetEncoding("iso-8859-1").
                    GetBytes(String.Format("{0}:R:ORAN\0", (char)0x81));

                iResult response = base.Execute(new iBinaryCommand(bCommand));
                result.Add(response);

                //解析字符串成功
                string[] parseStr = new string[0];
                if (AnalyseResult(out parseStr, out err, response,
                    startStr, 6, 3, 3))
                {
                    //判断流程是否成功
                    bool isAllSucceed = true;

                    //上限解析
                    double upper = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(parseStr[0], out upper))
                        isAllSucceed = false;

                    //下限解析
                    double downer = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(parseStr[1], out downer))
                        isAllSucceed = false;

                    //单位解析
                    if (!PressureUnit.IsUnit(parseStr[2]))
                        isAllSucceed = false;

                    //如果流程都顺利执行，那么就返回结果
                    if (isAllSucceed)
                        return new iResponse<PressureRange>(result, 
                            new PressureRange(upper, downer,
                                PressureUnit.Parse(parseStr[2])));
                    else//解析失败报错
                        err = iErrorCode.Fault3001;
                }

                //如果失败重复次数大于指定值，那么退出while
                //并且报错
                if (count > RetryCount)
                    break;
                //暂停一阵子再继续
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureRange>(result, err);
        }
        #endregion
    }
}
