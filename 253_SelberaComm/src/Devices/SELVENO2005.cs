/*
 * Drives a pressure controller over a text command protocol. Each operation builds an ASCII frame
 * made of the Address character, ':R:' or ':W:', an item name, an optional value and a terminating
 * '\0'; it sends the frame through the base class's Execute and parses the reply with the base
 * class's AnalyseResult. Every exchange runs in the same loop: it records each attempt in the
 * returned response, stops at the first reply that parses and passes the method's own checks, and
 * otherwise sleeps RetryTimeSpan milliseconds and tries again until RetryCount extra attempts are
 * used up. Writes count as successful only when the reply text contains "OK". Typed readers such
 * as GetMeasureValue_mA or GetSourceValue_V call the generic GetMeasureValue or GetSourceValue
 * once and convert its value and unit text, while the source-value setters send a bare number.
 * Every constructor ends with ConstructDefaultInfo, which sets the serial defaults, address,
 * framing and retry settings that all commands share.
 */
using System;
using System.Text;
using System.Net;
using System.Threading;
using System.IO.Ports;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.SELVENO2005;
using UnitModel = Selbera.Comm.Data.SELVENO2005.UnitIDConverter;
using FaultModel = Selbera.Comm.Data.SELVENO2005.FaultIDConverter;


namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 表示 SELVENO2005 压力控制器设备类。
    /// </summary>
    [Serializable]
    public class SELVENO2005 : ConSTBaseDevice
        , IVersionStringReadable
        , IDevTypeModifiable
        , ISerialNumberModifiable
        , IManufactureDateModifiable
        , IContinuousUploadable
        , IKeyboardLockable
        , IBuzzerSettable
        , IBackLightingSettable
        , IPressureMeasurementReadable
        , IPressureRangeReadable
        , IPressureUnitModifiable
        , IMeasureItemChangable_mA
        , IMeasureItemChangable_V
        , IMeasureItemChangable_mV
        , IMeasureItemChangable_Switch
        , IMeasureValueReadable
        , IMeasureValueReadable_mA
        , IMeasureValueReadable_V
        , IMeasureValueReadable_mV
        , IMeasureValueReadable_Switch
        , I24VStateChangable
        , ISourceItemChangable_V
        , ISourceItemChangable_mAByInnerPower
        , ISourceItemChangable_mAByExternalPower
        , ISourceValueModifiable
        , ISourceValueModifiable_V
        , ISourceValueModifiable_mA
    {
        #region 构造函数

        /// <summary>
        /// 以指定参数初始化 SELVENO2005 压力控制器设备类。
        /// </summary>
        /// <remarks>
        /// 默认通讯参数为：4800,N,8,2。
        /// </remarks>
        public SELVENO2005(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // ConstructDefaultInfo runs after the base constructor has finished, so the name,
            // address, framing, retry settings and RTS state it writes replace whatever the base
            // set up. Every constructor of this class ends with this same call.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 以指定参数初始化 SELVENO2005 压力控制器设备类。
        /// </summary>
        /// <remarks>
        /// 默认通讯参数为：4800,N,8,2。
        /// </remarks>
        public SELVENO2005(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            // Uses the two-argument base constructor; the device defaults applied afterwards are
            // the same as in the other overloads.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 以指定参数初始化 SELVENO2005 压力控制器设备类。
        /// </summary>
        public SELVENO2005(string serialPortName, int baudrate,
            int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // The explicit serial parameters go to the base constructor as given.
            // ConstructDefaultInfo still registers the 4800,N,8,2 defaults afterwards through
            // SetDefaultDeviceCommSettings, a separate call that does not alter these arguments.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 以指定参数初始化 SELVENO2005 压力控制器设备类。
        /// </summary>
        public SELVENO2005(string serialPortName)
            : base(serialPortName
            , new DefaultDeviceCommSettings(false
                                           , false
                                           , true
                                           , 4800
                                           , 8
                                           , StopBits.Two
                                           , Parity.None))
        {
            // Only the port name is supplied, so the base receives the same 4800 baud, 8 data
            // bits, two stop bits and no parity that ConstructDefaultInfo registers again
            // afterwards. Keep both settings lists in step when changing either one.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 以指定参数初始化 SELVENO2005 压力控制器设备类。
        /// </summary>
        public SELVENO2005(CommSettings settings)
            : base(settings)
        {
            // The settings object is passed to the base unchanged; the device defaults are applied
            // after it.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 以指定参数初始化 SELVENO2005 压力控制器设备类。
        /// </summary>
        public SELVENO2005(ICommClient commInstance)
            : base(commInstance)
        {
            // With an injected client, the RTS step in ConstructDefaultInfo applies only when that
            // client is an iSerialPortClient; any other client type is left untouched.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造设备类的默认信息。
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 4800 baud, 8 data bits, two stop bits and no parity as the defaults,
            // matching the single-argument serial constructor; the three leading flags are passed
            // as they stand.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false
                                                                      , false
                                                                      , true
                                                                      , 4800
                                                                      , 8
                                                                      , StopBits.Two
                                                                      , Parity.None));
            // Name is reset to the model string and SN to empty. GetName and GetSN later overwrite
            // them with what the device reports, but only when those reads succeed.
            Name = "SELVENO2005";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();


            // Every command method builds its whole frame itself, starting with the Address
            // character and ending with '\0', so Prefix stays empty and the postfix list holds
            // only the '\0' terminator. Address 1 is sent as the character with code 1, not as the
            // digit '1'.
            Prefix = string.Empty;
            Address = 1;
            CmdPostfixs = new char[] { '\0' };

            // RetryCount 0 means each command is tried exactly once, because the loops stop as
            // soon as retry exceeds RetryCount. RetryTimeSpan is the pause in milliseconds handed
            // to Thread.Sleep between attempts, so it only matters once RetryCount is raised.
            RetryCount = 0;
            RetryTimeSpan = 300;
            // RTS is raised only when the underlying client is a serial port client; network
            // clients are left as they are.
            if(CommInstance is iSerialPortClient)
            {
                (CommInstance as iSerialPortClient).Client.RtsEnable = true;
            }
        }
        #endregion

        #region 基本命令

        /// <summary>
        /// 获取设备的版本号。
        /// </summary>
        /// <returns>返回读取的结果。</returns>
        public iResponse<string> GetVersion()
        {
            // reqList collects the iResult of every attempt, so the returned response carries all
            // exchanges, failed ones included. ec is overwritten by each attempt, so it ends up
            // holding the error from the latest attempt.
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            // ri is the same item name that appears in the frame; it is handed to AnalyseResult
            // together with the reply.
            string ri = "OVER";
            int retry = 0;

            do
            {
                // Read frame: the Address character, ':R:', the item name, ':' and '\0'. With
                // Address 1 the first byte is 0x01. Encoding.ASCII turns any character above 127
                // into '?', so Address must stay within 0 to 127 to reach the device unchanged.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:OVER:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                // AnalyseResult fills resultString and ec from the reply. Every single-string read
                // and write in this class passes these same two numeric arguments, except
                // GetPressureUnit.
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    return new iResponse<string>(reqList, resultString);
                }

                // Retry trace: with RetryCount 0, retry becomes 1 after the first failure and 1 >
                // 0 breaks, giving one attempt and no sleep. With RetryCount 2 the loop makes
                // three attempts and sleeps twice.
                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                // The sleep comes after the break check, so no pause is spent after the final
                // attempt.
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // Reached only after every attempt failed; the response carries the last attempt's
            // error code and all exchanges.
            return new iResponse<string>(reqList, ec);
        }

        /// <summary>
        /// 获取设备的型号。
        /// </summary>
        /// <returns>返回读取的结果。</returns>
        public iResponse<string> GetDevType()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OTYPE";
            int retry = 0;

            do
            {
                // Same read pattern as GetVersion with the OTYPE item. IsExist and GetName both
                // depend on this reply.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:OTYPE:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    return new iResponse<string>(reqList, resultString);
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<string>(reqList, ec);
        }

        /// <summary>
        /// 设置设备的型号。
        /// </summary>
        /// <param name="type">设置的型号。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetDevType(string type)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OTYPE";
            int retry = 0;

            do
            {
                // Write frames use ':W:' and append the value and a ':' before the '\0'. The type
                // string is inserted without escaping, so a ':' inside it appears as one more
                // separator in the frame, and non-ASCII characters are sent as '?'.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:OTYPE:" + type + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    // A parsed reply counts as success only if its text contains "OK". Any other
                    // text is recorded as Fault3002 and the write is repeated while retries
                    // remain.
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 获取设备的序列号。
        /// </summary>
        /// <returns>返回读取的结果。</returns>
        public iResponse<string> GetSerialNumber()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OCODE";
            int retry = 0;

            do
            {
                // Reads the OCODE item; GetSN stores the result in SN when this succeeds.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:OCODE:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    return new iResponse<string>(reqList, resultString);
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<string>(reqList, ec);
        }

        /// <summary>
        /// 设置设备的序列号。
        /// </summary>
        /// <param name="code">设置的序列号。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetSerialNumber(string code)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OCODE";
            int retry = 0;

            do
            {
                // Same write shape as SetDevType, with the code string inserted as is, including
                // any ':' or non-ASCII characters.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:OCODE:" + code + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 获取设备的生产日期。
        /// </summary>
        /// <returns>返回读取的结果。</returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OPRDA";
            int retry = 0;

            do
            {
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:OPRDA:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    DateTime date = DateTime.MinValue;
                    // The reply text is parsed with DateTime.TryParse under the current culture.
                    // Text it cannot parse becomes Fault3001 and uses up an attempt, just like a
                    // failed exchange.
                    if (DateTime.TryParse(resultString, out date))
                        return new iResponse<DateTime>(reqList, date);
                    ec = iErrorCode.Fault3001;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<DateTime>(reqList, ec);
        }

        /// <summary>
        /// 设置设备的生产日期。
        /// </summary>
        /// <param name="date">设置的生产日期。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetManufactureDate(DateTime date)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OPRDA";
            int retry = 0;

            do
            {
                // date.Date drops the time of day, and the remaining date is formatted with the
                // yyyy/MM/dd pattern before being inserted as the value field.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:OPRDA:" + date.Date.ToString("yyyy/MM/dd") + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 设置设备的连续上传数据的状态。
        /// </summary>
        /// <param name="state">指定的状态。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OCONT";
            int retry = 0;

            do
            {
                // The state is sent as the underlying integer of the OpenCloseState value, so the
                // enum's numeric values are exactly what the device receives.
                // StartContinuousUpload and StopContinuousUpload only choose the state.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:OCONT:" + ((int)state).ToString() + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 开启连续上传数据的状态。此方法等效于 SetContinuousUploadState(OpenCloseState.Open)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse StartContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.Open);
        }

        /// <summary>
        /// 关闭连续上传数据的状态。此方法等效于 SetContinuousUploadState(OpenCloseState.Close)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse StopContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.Close);
        }

        /// <summary>
        /// 设置设备的键盘状态。
        /// </summary>
        /// <param name="state">指定的状态。</param>
        /// <returns>返回设置的结果。</returns>
        /// <remarks>
        /// 锁定键盘时，会关闭背灯。
        /// </remarks>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OKEY";
            int retry = 0;

            do
            {
                // Unlike the other OpenCloseState writes, this one does not send the enum's
                // integer. Open, meaning unlocked, is sent as "0", and every other state, Close
                // included, is sent as "1"; that is why LockKeyboard passes Close.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:OKEY:" + (state == OpenCloseState.Open ? "0" : "1") + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 锁定键盘。此方法等效于 SetKeyboardState(OpenCloseState.Close)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        /// <remarks>
        /// 锁定键盘时，会关闭背灯。
        /// </remarks>
        public iResponse LockKeyboard()
        {
            // Close is the state that SetKeyboardState turns into "1", the locking value.
            return SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// 解除键盘锁定。此方法等效于 SetKeyboardState(OpenCloseState.Open)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        /// <summary>
        /// 设置设备的蜂鸣器状态。
        /// </summary>
        /// <param name="state">指定的状态。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetBuzzerState(OpenCloseState state)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OBEEP";
            int retry = 0;

            do
            {
                // Sends the enum's integer in the same way as SetContinuousUploadState; OpenBuzzer
                // and CloseBuzzer are thin wrappers that only choose the state.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:OBEEP:" + ((int)state).ToString() + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 打开蜂鸣器。此方法等效于 SetBuzzerState(OpenCloseState.Open)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse OpenBuzzer()
        {
            return SetBuzzerState(OpenCloseState.Open);
        }

        /// <summary>
        /// 关闭蜂鸣器。此方法等效于 SetBuzzerState(OpenCloseState.Close)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse CloseBuzzer()
        {
            return SetBuzzerState(OpenCloseState.Close);
        }

        /// <summary>
        /// 设置设备的背灯状态。
        /// </summary>
        /// <param name="state">指定的状态。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetBackLightingState(OpenCloseState state)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "OBLAC";
            int retry = 0;

            do
            {
                // Same write shape with the OBLAC item and the enum's integer as the value.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:OBLAC:" + ((int)state).ToString() + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 打开背灯。此方法等效于 SetBackLightingState(OpenCloseState.Open)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse OpenBackLighting()
        {
            return SetBackLightingState(OpenCloseState.Open);
        }

        /// <summary>
        /// 关闭背灯。此方法等效于 SetBackLightingState(OpenCloseState.Close)。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse CloseBackLighting()
        {
            return SetBackLightingState(OpenCloseState.Close);
        }

        /// <summary>
        /// 获取设备的测量的压力值及压力单位。
        /// </summary>
        /// <returns>返回获取的结果。</returns>
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MRMD";
            int retry = 0;

            do
            {
                // Reads MRMD, the same item GetPressureUnit reads. This AnalyseResult overload
                // yields a string array; the code takes element 0 as the number and element 1 as
                // the unit text.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:MRMD:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string[] resultString = new string[0];
                if (AnalyseResult(out resultString, out ec, req, ri, 5, 3, 2))
                {
                    bool correct = true;
                    double value = double.NaN;
                    // A number that fails to parse only clears correct and does not stop the unit
                    // check. Either problem ends the attempt as Fault3001 and leads to a retry.
                    if (!iAnalyzer.ICStringToDouble(resultString[0], out value))
                        correct = false;
                    if (PressureUnit.IsUnit(resultString[1]))
                    {
                        if (correct)
                            return new iResponse<Pressure>(reqList, 
                                new Pressure(value, PressureUnit.Parse(resultString[1])));
                        ec = iErrorCode.Fault3001;
                    }
                    else
                        ec = iErrorCode.Fault3001;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<Pressure>(reqList, ec);
        }

        /// <summary>
        /// 获取设备的压力范围。
        /// </summary>
        /// <returns>返回获取的结果。</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            // range starts as a default PressureRange and is rebuilt on each parsed attempt; the
            // failure return never includes it.
            PressureRange range = new PressureRange();
            string ri = "MRAN";
            int retry = 0;

            do
            {
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:MRAN:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string[] resultString = new string[0];
                // The reply yields two fields, the first and second limits, each a number followed
                // directly by its unit, for example "-100.0kPa" and "700.0kPa". They become the
                // first and second arguments of PressureRange in that order.
                if (AnalyseResult(out resultString, out ec, req, ri, 5, 3, 2))
                {
                    bool correct = true;
                    string n1 = string.Empty;
                    string n2 = string.Empty;
                    string un = string.Empty;
                    // The number part ends at the first character that is not a digit, space, '.'
                    // or '-'. Tracing "-100.0kPa", that character is 'k' at index 6, so n1 is
                    // "-100.0" and un is "kPa". A field without such a character leaves n1 and un
                    // as they were initialised. An exponent letter counts as the start of the
                    // unit, so "1e3kPa" splits into "1" and "e3kPa".
                    for (int i = 0; i < resultString[0].Length; i++)
                        if ((resultString[0][i] < '0' || resultString[0][i] > '9')
                        && resultString[0][i] != ' ' && resultString[0][i] != '.' && resultString[0][i] != '-')
                        {
                            n1 = resultString[0].Substring(0, i);
                            un = resultString[0].Substring(i, resultString[0].Length - i);
                            break;
                        }
                    for (int i = 0; i < resultString[1].Length; i++)
                        if ((resultString[1][i] < '0' || resultString[1][i] > '9') 
                        && resultString[1][i] != ' ' && resultString[1][i] != '.' && resultString[1][i] != '-')
                        {
                            n2 = resultString[1].Substring(0, i);
                            // The second field's unit must match the first exactly, using ordinal
                            // and case-sensitive comparison. "700.0KPA" after "-100.0kPa"
                            // therefore fails the check.
                            if (!un.Equals(resultString[1].Substring(i, resultString[1].Length - i)))
                                correct = false;
                            break;
                        }

                    double v1 = double.NaN;
                    double v2 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(n1, out v1)
                        || !iAnalyzer.ICStringToDouble(n2, out v2))
                        correct = false;
                    // Unit text that PressureUnit.Parse maps to unknown also fails the attempt,
                    // even if both numbers parsed.
                    Unit un2 = PressureUnit.Parse(un);
                    if (un2 == PressureUnit.unknown)
                        correct = false;
                    // The range is built even when a check has failed, but it is returned only if
                    // every check passed; otherwise the attempt becomes Fault3001.
                    range = new PressureRange(v1, v2, un2);
                    if (correct)
                        return new iResponse<PressureRange>(reqList, range);
                    ec = iErrorCode.Fault3001;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<PressureRange>(reqList, ec);
        }

        /// <summary>
        /// 设置设备的压力单位。
        /// </summary>
        /// <param name="unit">指定的单位。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MUNIT";
            string unitStr = string.Empty;
            // The Unit is translated to the device's text through UnitStringDictionary before any
            // traffic takes place. A unit missing from the dictionary returns Fault4000 at once,
            // with an empty exchange list and no retry.
            if (UnitModel.UnitStringDictionary.ContainsKey(unit))
                unitStr = UnitModel.UnitStringDictionary[unit];
            else
                return new iResponse(reqList, iErrorCode.Fault4000);
            int retry = 0;

            do
            {
                // The translated unit text is the value field of the MUNIT write.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:MUNIT:" + unitStr + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 获取设备的压力单位。
        /// </summary>
        /// <returns>返回获取的结果。</returns>
        public iResponse<Unit> GetPressureUnit()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MRMD";
            int retry = 0;

            do
            {
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:MRMD:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                // Reads the same MRMD item as GetPressure, but asks AnalyseResult for a single
                // string with a different pair of numeric arguments. The string it yields must be
                // text that PressureUnit recognises.
                if (AnalyseResult(out resultString, out ec, req, ri, 5, 4))
                {
                    if (PressureUnit.IsUnit(resultString))
                        return new iResponse<Unit>(reqList, PressureUnit.Parse(resultString));
                    ec = iErrorCode.Fault3001;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            // On failure the result is PressureUnit.unknown together with the last error code, so
            // callers can test the unit as well as IsCorrect.
            return new iResponse<Unit>(reqList, ec, PressureUnit.unknown);
        }

        /// <summary>
        /// 设置设备将测量端设置为电流测量。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse ChangeToMeasure_mA()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MCUR";
            int retry = 0;

            do
            {
                // The MCUR write has no value field; the frame holds only the item name followed
                // directly by '\0'.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:MCUR:" + "\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 设置设备将测量端设置为电压测量。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse ChangeToMeasure_V()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MVOL";
            int retry = 0;

            do
            {
                // Voltage and millivolt measurement share the MVOL item; they differ only in the
                // "V" or "mV" argument, and both pass MVOL as ri.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:MVOL:V" + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 设置设备将测量端设置为毫伏电压测量。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse ChangeToMeasure_mV()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MVOL";
            int retry = 0;

            do
            {
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:MVOL:mV" + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 设置设备将测量端设置为开关触点测量。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse ChangeToMeasure_Switch()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MSWI";
            int retry = 0;

            do
            {
                // Selects switch-contact measurement. GetMeasureValue recognises such readings by
                // a state word in the reply rather than by a unit.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:MSWI:" + "\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 从设备上捕获测量的值。
        /// </summary>
        /// <returns>从设备上捕获到的测量的值。</returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "MVAL";
            int retry = 0;

            do
            {
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:MVAL:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                ValueAndUnit value = new ValueAndUnit();
                string[] resultString = new string[0];
                // The reply is first tried in the switch layout, where AnalyseResult with these
                // arguments yields a number and a state word. Only "MEASURE" or "TRIGGED" as the
                // second element marks a switch reading; any other word becomes Fault2003.
                if (AnalyseResult(out resultString, out ec, req, ri, 8, 4, 2))
                {
                    if (resultString[1] == "MEASURE" || resultString[1] == "TRIGGED")
                    {
                        // "SW" is set by this class, not taken from the reply;
                        // GetMeasureValue_Switch tests for exactly this string.
                        value.Unit = "SW";
                        double v = double.NaN;
                        // The switch value is parsed with DataConverter.ICStringToDouble, while
                        // the other read paths in this class use iAnalyzer.ICStringToDouble.
                        if (DataConverter.ICStringToDouble(resultString[0], out v))
                        {
                            value.Value = v;
                            return new iResponse<ValueAndUnit>(reqList, value);
                        }
                        ec = iErrorCode.Fault3001;
                    }
                    else
                        ec = iErrorCode.Fault2003;
                }
                else if (ec == iErrorCode.Fault2001)
                {
                    if (AnalyseResult(out resultString, out ec, req, ri, 5, 3, 2))
                    {
                        double v = double.NaN;
                        if (iAnalyzer.ICStringToDouble(resultString[0], out v))
                        {
                            value.Value = v;
                            // The unit text is kept exactly as the device wrote it; the typed
                            // wrappers decide whether it is a current or a voltage unit.
                            value.Unit = resultString[1];
                            return new iResponse<ValueAndUnit>(reqList, value);
                        }
                        ec = iErrorCode.Fault3001;
                    }
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<ValueAndUnit>(reqList, ec);
        }

        /// <summary>
        /// 从设备上捕获以毫安为单位的测量的值。
        /// </summary>
        /// <returns>从设备上捕获到的以毫安为单位的测量的值。</returns>
        public iResponse<Current> GetMeasureValue_mA()
        {
            // Runs one full GetMeasureValue, retries included. On failure its Content and error
            // code are forwarded, so callers see the same exchanges.
            iResponse<ValueAndUnit> sourceSELVENO2005 = GetMeasureValue();
            if (!sourceSELVENO2005.IsCorrect)
                return new iResponse<Current>(sourceSELVENO2005.Content, sourceSELVENO2005.ErrorCode);
            // A reading whose unit text CurrentUnit does not recognise is reported as Fault3001
            // instead of being converted. Otherwise ToUnit re-expresses the value in mA, whatever
            // current unit the device reported.
            if (!CurrentUnit.IsUnit(sourceSELVENO2005.Result.Unit))
                return new iResponse<Current>(sourceSELVENO2005.Content, iErrorCode.Fault3001);
            return new iResponse<Current>(sourceSELVENO2005.Content
                , new Current(sourceSELVENO2005.Result.Value, 
                    CurrentUnit.Parse(sourceSELVENO2005.Result.Unit)).ToUnit(CurrentUnit.mA));
        }

        /// <summary>
        /// 从设备上捕获以电压为单位的测量的值。
        /// </summary>
        /// <returns>从设备上捕获到的以电压为单位的测量的值。</returns>
        public iResponse<Voltage> GetMeasureValue_V()
        {
            iResponse<ValueAndUnit> sourceSELVENO2005 = GetMeasureValue();
            if (!sourceSELVENO2005.IsCorrect)
                return new iResponse<Voltage>(sourceSELVENO2005.Content, sourceSELVENO2005.ErrorCode);
            // Same steps as the current wrapper, with VoltageUnit checking the unit and the result
            // expressed in volts.
            if (!VoltageUnit.IsUnit(sourceSELVENO2005.Result.Unit))
                return new iResponse<Voltage>(sourceSELVENO2005.Content, iErrorCode.Fault3001);
            return new iResponse<Voltage>(sourceSELVENO2005.Content
                , new Voltage(sourceSELVENO2005.Result.Value,
                    VoltageUnit.Parse(sourceSELVENO2005.Result.Unit)).ToUnit(VoltageUnit.V));
        }

        /// <summary>
        /// 从设备上捕获以毫伏为单位的测量的值。
        /// </summary>
        /// <returns>从设备上捕获到的以毫伏为单位的测量的值。</returns>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            iResponse<ValueAndUnit> sourceSELVENO2005 = GetMeasureValue();
            if (!sourceSELVENO2005.IsCorrect)
                return new iResponse<Voltage>(sourceSELVENO2005.Content, sourceSELVENO2005.ErrorCode);
            // Same check as GetMeasureValue_V; only the target unit passed to ToUnit differs, mV
            // here.
            if (!VoltageUnit.IsUnit(sourceSELVENO2005.Result.Unit))
                return new iResponse<Voltage>(sourceSELVENO2005.Content, iErrorCode.Fault3001);
            return new iResponse<Voltage>(sourceSELVENO2005.Content
                , new Voltage(sourceSELVENO2005.Result.Value,
                    VoltageUnit.Parse(sourceSELVENO2005.Result.Unit)).ToUnit(VoltageUnit.mV));
        }

        /// <summary>
        /// 从设备上捕获以开关为单位的测量的值。
        /// </summary>
        /// <returns>从设备上捕获到的以开关为单位的测量的值。</returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // The switch state comes from the same MVAL read as the analogue values, so a numeric
            // reading reaches the checks below.
            iResponse<ValueAndUnit> sourceSELVENO2005 = GetMeasureValue();
            if (!sourceSELVENO2005.IsCorrect)
                return new iResponse<OpenCloseState>(sourceSELVENO2005.Content, sourceSELVENO2005.ErrorCode);
            // Only readings from the switch branch of GetMeasureValue carry "SW"; a reading with a
            // real unit is rejected as Fault3001.
            if (sourceSELVENO2005.Result.Unit != "SW")
                return new iResponse<OpenCloseState>(sourceSELVENO2005.Content, iErrorCode.Fault3001);
            // The value must equal 0 or 1 exactly: 0 gives Close, 1 gives Open, and anything else,
            // such as 0.5, gives Fault3001.
            if (sourceSELVENO2005.Result.Value == 0)
                return new iResponse<OpenCloseState>(sourceSELVENO2005.Content, OpenCloseState.Close);
            if (sourceSELVENO2005.Result.Value == 1)
                return new iResponse<OpenCloseState>(sourceSELVENO2005.Content, OpenCloseState.Open);
            return new iResponse<OpenCloseState>(sourceSELVENO2005.Content, iErrorCode.Fault3001);
        }

        /// <summary>
        /// 设置设备的24V输出的状态。
        /// </summary>
        /// <param name="state">指定的输出状态。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse Set24VState(Power24VState state)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "O24V";
            int retry = 0;

            do
            {
                // The Power24VState value is sent as its underlying integer; Open24V and Close24V
                // only choose the state.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:O24V:" + ((int)state).ToString() + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 打开设备的24V输出。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse Open24V()
        {
            return Set24VState(Power24VState.Open);
        }

        /// <summary>
        /// 关闭设备的24V输出。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Close);
        }

        /// <summary>
        /// 设置设备将源输出端设置为电压输出。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse ChangeToSource_V()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "SVOL";
            int retry = 0;

            do
            {
                // Like the MCUR write, the SVOL write carries no value field.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:SVOL:" + "\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 设置设备将源输出端设置为内部24v电流供电输出。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse ChangeToSource_mAByInnerPower()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "SCUR";
            int retry = 0;

            do
            {
                // The current-source modes share the SCUR item and differ only in the argument;
                // this method sends "mA24V".
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:SCUR:mA24V" + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 设置设备将源输出端设置为外部电流供电输出。
        /// </summary>
        /// <returns>返回设置的结果。</returns>
        public iResponse ChangeToSource_mAByExternalPower()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "SCUR";
            int retry = 0;

            do
            {
                // Differs from ChangeToSource_mAByInnerPower only in sending "mA" instead of
                // "mA24V".
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:SCUR:mA" + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 获取设备的源输出值及单位。
        /// </summary>
        /// <returns>返回获取的结果。</returns>
        public iResponse<ValueAndUnit> GetSourceValue()
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "SVAL";
            int retry = 0;

            do
            {
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":R:SVAL:\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                ValueAndUnit valCS = new ValueAndUnit();
                string[] resultString = new string[0];
                // Same number-plus-unit layout as GetPressure: element 0 is the value and element
                // 1 the unit text.
                if (AnalyseResult(out resultString, out ec, req, ri, 5, 3, 2))
                {
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(resultString[0], out value))
                    {
                        valCS.Value = value;
                        // A unit of "mA24V" in any letter case is rewritten to "mA", so
                        // GetSourceValue_mA can pass it to CurrentUnit. Other unit texts are kept
                        // as the device sent them.
                        if (resultString[1].ToUpper() == "MA24V")
                            resultString[1] = "mA";
                        valCS.Unit = resultString[1];
                        return new iResponse<ValueAndUnit>(reqList, valCS);
                    }
                    ec = iErrorCode.Fault3001;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse<ValueAndUnit>(reqList, ec);
        }

        /// <summary>
        /// 设置设备的源输出值。
        /// </summary>
        /// <param name="sourceValue">设置的源输出值。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetSourceValue(double sourceValue)
        {
            List<iResult> reqList = new List<iResult>();
            iErrorCode ec = new iErrorCode();
            string ri = "SVAL";
            int retry = 0;

            do
            {
                // The frame carries only the number, formatted by DataConverter.DoubleToICString,
                // and no unit. SetSourceValue_V converts to V and SetSourceValue_mA to mA first,
                // so the source item chosen with ChangeToSource_V or a current variant must
                // already match the value being sent.
                byte[] data = Encoding.ASCII.GetBytes(((char)Address).ToString() + ":W:SVAL:" 
                    + DataConverter.DoubleToICString(sourceValue) + ":\0");
                iResult req = Execute(new iBinaryCommand(data));
                reqList.Add(req);
                string resultString = string.Empty;
                if (AnalyseResult(out resultString, out ec, req, ri, 4, 3))
                {
                    if (resultString.Contains("OK"))
                        return new iResponse(reqList);
                    ec = iErrorCode.Fault3002;
                }

                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } while (true);
            return new iResponse(reqList, ec);
        }

        /// <summary>
        /// 获取以电压为单位的设备的源输出值。
        /// </summary>
        /// <returns>返回获取的结果。</returns>
        public iResponse<Voltage> GetSourceValue_V()
        {
            // One GetSourceValue call, retries included. A unit text that VoltageUnit does not
            // recognise gives Fault3001; otherwise the value is expressed in volts.
            iResponse<ValueAndUnit> sourceSELVENO2005 = GetSourceValue();
            if(!sourceSELVENO2005.IsCorrect)
                return new iResponse<Voltage>(sourceSELVENO2005.Content, sourceSELVENO2005.ErrorCode);
            if (!VoltageUnit.IsUnit(sourceSELVENO2005.Result.Unit))
                return new iResponse<Voltage>(sourceSELVENO2005.Content, iErrorCode.Fault3001);
            return new iResponse<Voltage>(sourceSELVENO2005.Content
                , new Voltage(sourceSELVENO2005.Result.Value,
                    VoltageUnit.Parse(sourceSELVENO2005.Result.Unit)).ToUnit(VoltageUnit.V));
        }

        /// <summary>
        /// 设置以电压为单位的设备的源输出值。
        /// </summary>
        /// <param name="value">设置的源输出值。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetSourceValue_V(Voltage value)
        {
            // Voltage.ConvertTo brings the value into volts, because SetSourceValue sends a bare
            // number with no unit.
            return SetSourceValue(Voltage.ConvertTo(value, VoltageUnit.V).Value);
        }

        /// <summary>
        /// 获取以电流为单位的设备的源输出值。
        /// </summary>
        /// <returns>返回获取的结果。</returns>
        public iResponse<Current> GetSourceValue_mA()
        {
            // Mirrors GetSourceValue_V for current; it relies on GetSourceValue having already
            // folded "mA24V" into "mA".
            iResponse<ValueAndUnit> sourceSELVENO2005 = GetSourceValue();
            if (!sourceSELVENO2005.IsCorrect)
                return new iResponse<Current>(sourceSELVENO2005.Content, sourceSELVENO2005.ErrorCode);
            if (!CurrentUnit.IsUnit(sourceSELVENO2005.Result.Unit))
                return new iResponse<Current>(sourceSELVENO2005.Content, iErrorCode.Fault3001);
            return new iResponse<Current>(sourceSELVENO2005.Content
                , new Current(sourceSELVENO2005.Result.Value,
                    CurrentUnit.Parse(sourceSELVENO2005.Result.Unit)).ToUnit(CurrentUnit.mA));
        }

        /// <summary>
        /// 设置以电流为单位的设备的源输出值。
        /// </summary>
        /// <param name="value">设置的源输出值。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetSourceValue_mA(Current value)
        {
            // The value is converted into milliamps before sending, for the same reason as in
            // SetSourceValue_V.
            return SetSourceValue(Current.ConvertTo(value, CurrentUnit.mA).Value);
        }

        /// <summary>
        /// 设置设备的测量模块。
        /// </summary>
        /// <param name="item">指定的测量模块。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            // Maps four MeasureItem values onto the ChangeToMeasure methods: MA to current, _150MV
            // to the millivolt command, _30V to the volt command and SW to switch. Any other item
            // returns a default-constructed iResponse without sending anything.
            if (item == MeasureItem.MA)
                return ChangeToMeasure_mA();
            if (item == MeasureItem._150MV)
                return ChangeToMeasure_mV();
            if (item == MeasureItem._30V)
                return ChangeToMeasure_V();
            if (item == MeasureItem.SW)
                return ChangeToMeasure_Switch();
            return new iResponse();
        }

        /// <summary>
        /// 设置设备的输出源。
        /// </summary>
        /// <param name="item">指定的输出源。</param>
        /// <returns>返回设置的结果。</returns>
        public iResponse SetMeasureItem(SourceItem item)
        {
            // This overload takes a SourceItem and calls the ChangeToSource methods: V to voltage,
            // MA24V to the inner-power variant and MA to the external one. Any other value returns
            // a default iResponse with no exchange.
            if (item == SourceItem.V)
                return ChangeToSource_V();
            if (item == SourceItem.MA24V)
                return ChangeToSource_mAByInnerPower();
            if (item == SourceItem.MA)
                return ChangeToSource_mAByExternalPower();
            return new iResponse();
        }

        #endregion

        #region 生命周期

        /// <summary>
        /// 获取指定错误码对应的文字描述。
        /// </summary>
        /// <param name="code">错误码的数值。</param>
        /// <returns>返回指定错误码对应的文字描述。</returns>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            // Looks the device code up in FaultDictionary. An unknown code still yields an
            // iErrorCode that carries the code, with an empty description.
            if (FaultModel.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultModel.FaultDictionary[code]);
            return new iErrorCode(code, string.Empty);
        }
        /// <summary>
        /// 判断物理设备是否存在。
        /// <para>如果与之匹配，则可以使用 GetName() 和 GetSN() 方法来获取设备类的属性。</para>
        /// </summary>
        /// <returns>返回判断的结果。</returns>
        /// <remarks>
        /// 此操作会对设备造成额外的影响。
        /// </remarks>
        public override bool IsExist()
        {
            // Performs a real OTYPE read with the usual retries. The result is true only when the
            // reply parsed and isSELVENO2005 accepts the reported type.
            iResponse<string> req = GetDevType();
             if (req.IsCorrect)
                 if (isSELVENO2005(req.Result))
                    return true;
            return false;
        }
        /// <summary>
        /// 测试设备通讯。
        /// </summary>
        /// <returns>返回测试的结果。</returns>
        public override bool Test()
        {
            // Returns true without any exchange with the device.
            return true;
        }
        /// <summary>
        /// 获取物理设备的具体名称。
        /// </summary>
        /// <returns>返回获取的具体名称。</returns>
        public override string GetName()
        {
            iResponse<string> req = GetDevType();
            if (req.IsCorrect)
            {
                // On success, Name is overwritten with the reported type. On failure, Name keeps
                // its previous value and an empty string is returned.
                Name = req.Result;
                return req.Result;
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取物理设备的序列号。
        /// </summary>
        /// <returns>返回获取的序列号。</returns>
        public override string GetSN()
        {
            iResponse<string> req = GetSerialNumber();
            if (req.IsCorrect)
            {
                // Same rule as GetName: SN changes only on a successful read, and a failure
                // returns an empty string.
                SN = req.Result;
                return req.Result;
            }
            return string.Empty;
        }
        /// <summary>
        /// 判断获取的型号是否匹配当前设备。
        /// </summary>
        /// <param name="versionPrefix">获取的型号字符串。</param>
        /// <returns>返回判断的结果。</returns>
        public virtual bool isSELVENO2005(string versionPrefix)
        {
            // Matching ignores case because the reply is upper-cased before the search, so
            // "selveno2005-xx" passes. A null argument throws NullReferenceException from ToUpper.
            // The method is virtual, so a subclass can change the match that IsExist uses.
            if (versionPrefix.ToUpper().Contains("SELVENO2005"))
                return true;
            return false;
        }
        #endregion
    }
}
