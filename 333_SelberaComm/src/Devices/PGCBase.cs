/*
 * Drives a pressure calibrator through a text command protocol. Each device command is wrapped in
 * a method that sends it with the inherited Execute, parses the reply with AnalyseResult and
 * returns an iResponse holding every raw exchange. Most single-command methods share one retry
 * loop: up to RetryCount + 1 attempts, with RetryTimeSpan between them. Most writes count as
 * successful only when the reply contains OK. Compound operations (the pressure-point
 * calibrations, the safe stop-and-save helpers, the range change and the date-time pair) chain
 * those commands in a fixed order, pause between steps and return at once when a step reports
 * Fault0000. RetryCount and RetryTimeSpan are instance state read by every loop, so
 * SetFirmwareDownLoadMode, which rewrites RetryCount, changes how later calls behave.
 */
namespace Selbera.Comm.Devices
{
    using Domain;
    using Domain.Electricity;
    using Domain.Mechanics;
    using Domain.Thermology;
    using Data.Common;
    using Commander;
    using Core;
    using Data.PGC;
    using Devices.Interface;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Linq;
    using System.Net;
    using System.IO.Ports;
    using FaultIDConverter = Data.DPGW.FaultIDConverter;
    using SwitchTriggerValue = Data.ValsaRel.SwitchTriggerValue;
    using UnitIDConverter = Data.DPGW.UnitIDConverter;
        
    /// <summary>
    /// Serializable device class that maps each capability interface method onto one or more device
    /// commands. PCal_CalLower, PCal_CalMiddle, PCal_CalUpper, PCal_SetAllCal, PCal_GetOneData,
    /// ChangeToNewPressureRange, SetOffset, CloseOffset, GetOffsetState, GetDeviceErrorCode,
    /// IsExist, Test, GetName and GetSN override ConSTBaseDevice members.
    /// </summary>
    [Serializable]
    public class PGCBase : ConSTBaseDevice,        //PGC内，纯CON-LC-TC方式的校准设备的Base
        IPressureCalDataResumable, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable,
        IManufactureDateModifiable, ISystemDateTimeModifiable, IContinuousUploadable, IKeyboardLockable, IBuzzerSettable,
        IBackLightingSettable, IResettable, IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable,
        IPressureZeroable, IPressureTypeModifiable, IPressureWorkModeChangable, IPressureCalibratable, IPressureRangeChangable,
        ITemperatureMeasureValueReadable, IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_Switch,
        IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V, IMeasureValueReadable_Switch, I24VStateChangable
    {
        

        #region 构造

        //先hart，顶替接Moxa和直接的RJ11情况2
        public PGCBase(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) {ConstructDefaultInfo();}

        //网络连接或其他接口有默认设置的连接，顶替接Moxa和直接的RJ11情况1
        public PGCBase(IPAddress ipAddress, int port) : base(ipAddress, port) { ConstructDefaultInfo(); }

        //串口设定
        public PGCBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { ConstructDefaultInfo(); }

        //默认
        public PGCBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false,false,true, 9600, 8, StopBits.Two, Parity.None)) { ConstructDefaultInfo(); }

        //用于外部指定penetrate的settings（默认HART接口掉线卡死采用）
        public PGCBase(CommSettings settings)
            : base(settings) { ConstructDefaultInfo(); }
        
        //纯自定义CommSettings
        public PGCBase(ICommClient commInstance) : base(commInstance){ConstructDefaultInfo();}


        /// <summary>
        /// Every constructor calls this after its base constructor has run. The default serial
        /// settings and Name are therefore in place whichever transport was chosen. The settings
        /// equal the ones the serial-port-name constructor passes to its base.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, two stop bits and no parity as the defaults; the
            // three leading flags go to DefaultDeviceCommSettings as they stand.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false,false,true, 9600, 8, StopBits.Two, Parity.None));
            // Name starts as this fixed text until GetName replaces it with the device type read
            // from the device.
            Name = "PGC";
        }

        #endregion
        
        /// <summary>
        /// Reads the version text and parses it into an iVersion, accepting it only when isPGC
        /// approves its prefix. GetAllPressureCalData uses the major version from here to choose
        /// which calibration data layout to read.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            // Every attempt's iResult is appended here, failed ones included, so the caller
            // receives the full exchange history in Content.
            List<iResult> resultList = new List<iResult>();
            // Starts as a default error code; AnalyseResult overwrites it on each attempt, so
            // after the last failure it holds that attempt's error.
            iErrorCode errorCode = new iErrorCode();

            string id = "OVER";
            int info = 0;
            // Shared retry pattern: attempts run at info 0, 1, …, RetryCount, and the loop breaks
            // once info exceeds RetryCount. With RetryCount 2 that is three requests and two
            // sleeps at most; with RetryCount 0 a single request and no sleep.
            while (true)
            {
                // A read request with no parameters; the reply is examined below only through
                // AnalyseResult.
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);
                string str = string.Empty;
                // On success str receives the single reply field. On failure errorCode holds the
                // AnalyseResult error, which becomes the response's error if every attempt fails.
                if (AnalyseResult(out str,out errorCode,result,id,4,3))
                {
                    // A version that parses but fails the prefix test returns at once with
                    // Fault3001 and no further attempts. The parsed value is still attached so the
                    // caller can inspect it.
                    iVersion ret = iAnalyzer.SELVENOVersionToiVersion(str);
                    if (isPGC(ret.Prefix))
                    return new iResponse<iVersion>(resultList, ret);
                    else
                    return new iResponse<iVersion>(resultList, iErrorCode.Fault3001, ret);
                }
                // Counts the failed attempt before deciding whether another one is allowed.
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                // The pause comes only between attempts, never after the last one, because the
                // break above leaves the loop first.
                Thread.Sleep(RetryTimeSpan);
            }
            // Callers must check IsCorrect, because after exhausted retries the value is
            // iVersion.Empty rather than a parsed version.
            return new iResponse<iVersion>(resultList, errorCode, iVersion.Empty);
        }
        /// <summary>
        /// Sends the same request as GetiVersion but returns the raw version text without the
        /// prefix test; IsExist applies isPGC to this text itself.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();


            string id = "OVER";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                    return new iResponse<string>(resultList, str);

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(resultList, errorCode);
        }

        /// <summary>
        /// Reads the device type text. GetName stores it into Name when the read succeeds.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OTYPE";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                    return new iResponse<string>(resultList, str);

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(resultList, errorCode);
        }

        /// <summary>
        /// Writes the device type, sending the fixed parameter 724 ahead of the type text. A parsed
        /// reply without OK is recorded as Fault3002 and retried in the same way as a transport
        /// failure.
        /// </summary>
        public iResponse SetDevType(string type)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OTYPE";

            int info = 0;
            while (true)
            {
                // Parameters follow the id in order, so the device receives the fixed value first
                // and the caller's type second.
                iResult result = Execute(ConST.RWMark.Write,id,"724",type);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    // Uses Contains rather than equality, so any reply text that includes OK is
                    // accepted.
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the serial number; GetCode and GetSN both go through this method.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OCODE";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                    return new iResponse<string>(resultList, str);

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(resultList, errorCode);
        }

        /// <summary>
        /// Writes the serial number text as the only parameter; SetCode forwards here.
        /// </summary>
        public iResponse SetSerialNumber(string code)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OCODE";

            int info = 0;
            while (true)
            {
                // The code text is sent unchanged, with no length or character check in this
                // method.
                iResult result = Execute(ConST.RWMark.Write, id, code);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the manufacture date as one field. DateTime.TryParse follows the host culture, so
        /// a reply the culture cannot read ends in Fault3001 and is requested again.
        /// </summary>
        public iResponse<DateTime> GetManufactureDate()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OPRDA";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    DateTime dateTime = DateTime.MinValue;
                    if (DateTime.TryParse(str, out dateTime))
                        return new iResponse<DateTime>(resultList, dateTime);
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<DateTime>(resultList, errorCode);
        }

        /// <summary>
        /// Sends the date as a four-digit year, zero-padded month and zero-padded day joined by
        /// hyphens; any time of day in the argument is dropped.
        /// </summary>
        public iResponse SetManufactureDate(DateTime date)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OPRDA";

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id, date.ToString("yyyy-MM-dd"));
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Combines two separate reads: the date from GetSystemDate and the time from
        /// GetSystemTime. The time is read only if the date succeeded, and each failure returns
        /// with its own error code.
        /// </summary>
        public iResponse<DateTime> GetSystemDateTime()
        {
            List<iResult> allResults = new List<iResult>();

            iResponse<DateTime> dateInfo = GetSystemDate();
            // The sub-responses' Content is appended so the caller sees the exchanges of both
            // reads.
            allResults.AddRange(dateInfo.Content);

            if (!dateInfo.IsCorrect)
                return new iResponse<DateTime>(allResults,dateInfo.ErrorCode);
            else
            {
                var timeInfo = GetSystemTime();
                allResults.AddRange(timeInfo.Content);

                if (!timeInfo.IsCorrect)
                    return new iResponse<DateTime>(allResults, timeInfo.ErrorCode);
                else
                {
                    // Takes only year, month and day from the first read and only hour, minute and
                    // second from the second. The date TryParse fills into the time result is
                    // discarded, and milliseconds are zero.
                    return new iResponse<DateTime>(allResults, new DateTime(
                        dateInfo.Result.Year, dateInfo.Result.Month, dateInfo.Result.Day,
                        timeInfo.Result.Hour, timeInfo.Result.Minute, timeInfo.Result.Second));
                }
            }
        }

        /// <summary>
        /// Writes the date first and the time only if the date was accepted. Both writes take their
        /// fields from the same argument, and the second reuses Info.
        /// </summary>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            List<iResult> allResults = new List<iResult>();

            var Info = SetSystemDate(dateTime);
            allResults.AddRange(Info.Content);

            if (!Info.IsCorrect)
                return new iResponse(allResults, Info.ErrorCode);
            else
            {
                Info = SetSystemTime(dateTime);
                allResults.AddRange(Info.Content);

                if (!Info.IsCorrect)
                    return new iResponse(allResults, Info.ErrorCode);
                else
                {
                    return new iResponse(allResults);
                }
            }
        }

        /// <summary>
        /// Sends the OpenCloseState as its integer value; StartContinuousUpload and
        /// StopContinuousUpload only choose which state to pass.
        /// </summary>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OCONT";

            int info = 0;
            while (true)
            {
                // The enum's numeric value becomes the parameter text, so changing the enum's
                // values changes what the device receives.
                iResult result = Execute(ConST.RWMark.Write,id, ((int)state).ToString());
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        public iResponse StartContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.Open);
        }

        public iResponse StopContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.Close);
        }

        /// <summary>
        /// Unlike the buzzer and backlight setters, this maps the state explicitly: Open sends "0"
        /// and Close sends "1". LockKeyboard therefore sends "1" and UnlockKeyboard sends "0".
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OKEY";
            int info = 0;
            while (true)
            {
                // Same command id that GetKeyValue reads, here used as a write with one parameter.
                iResult result = Execute(ConST.RWMark.Write,id, (state == OpenCloseState.Open ? "0" : "1"));
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        /// <summary>
        /// Sends the buzzer state as the OpenCloseState integer; OpenBuzzer and CloseBuzzer pass
        /// Open and Close.
        /// </summary>
        public iResponse SetBuzzerState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OBEEP";
            int info = 0;
            while (true)
            {
                // Same shape as SetContinuousUploadState with a different command id.
                iResult result = Execute(ConST.RWMark.Write,id, ((int)state).ToString());
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        public iResponse OpenBuzzer()
        {
            return SetBuzzerState(OpenCloseState.Open);
        }

        public iResponse CloseBuzzer()
        {
            return SetBuzzerState(OpenCloseState.Close);
        }

        /// <summary>
        /// Backlight switch, built the same way as SetBuzzerState.
        /// </summary>
        public iResponse SetBackLightingState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OBLAC";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id, ((int)state).ToString());
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        public iResponse OpenBackLighting()
        {
            return SetBackLightingState(OpenCloseState.Open);
        }

        public iResponse CloseBackLighting()
        {
            return SetBackLightingState(OpenCloseState.Close);
        }

        /// <summary>
        /// Parameterless write. ChangeToNewPressureRange calls this first in each attempt and then
        /// waits six seconds before its next command.
        /// </summary>
        public iResponse Reset()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "ORPP";
            int info = 0;
            while (true)
            {
                // No parameters follow the id; the reply still has to contain OK to count as done.
                iResult result = Execute(ConST.RWMark.Write,id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Writes the zero-lock state as the OpenCloseState integer; ReadZeroLockState reads back
        /// under the same id.
        /// </summary>
        public iResponse SetZeroLockState(OpenCloseState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OLOCK";
            int info = 0;
            while (true)
            {
                // Same encoding as the buzzer and backlight setters.
                iResult result = Execute(ConST.RWMark.Write, id, ((int)state).ToString());
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the zero-lock state as a one-element field array. Any text in the first field that
        /// contains the character 1 reads as Open; everything else reads as Close.
        /// </summary>
        public iResponse<OpenCloseState> ReadZeroLockState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OLOCK";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);
                string[] str = new string[2];
                // The trailing argument is 1, and only str[0] is used afterwards.
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3,1))
                {
                    // The try block turns an index or null failure on the parsed fields into
                    // Fault3001 and another attempt, instead of an exception reaching the caller.
                    try
                    {
                        var state = OpenCloseState.Close;
                        if (str[0].Contains("1"))
                            state = OpenCloseState.Open;
                        else
                            state = OpenCloseState.Close;
                        return new iResponse<OpenCloseState>(resultList, state);
                    }
                    catch(Exception)
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<OpenCloseState>(resultList, errorCode);
        }

        /// <summary>
        /// 日志数据记录时间间隔
        /// </summary>
        /// <param name="time">间隔时间,1-1800,单位s</param>
        /// <returns></returns>
        public iResponse SetMemoryTimeSpan(int time)
        {
            // Writes the logging interval in seconds.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OFTIM";

            int info = 0;
            while (true)
            {
                // The interval goes out as plain integer text; the range in the summary is not
                // checked here, so out-of-range values reach the device as given.
                iResult result = Execute(ConST.RWMark.Write, id, time.ToString());
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Starts logging with "1" when Start is true and stops it with "0" when it is false.
        /// </summary>
        public iResponse SetMemoryRun(bool Start)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OFRUN";

            int info = 0;
            while (true)
            {
                // The bool becomes the parameter text directly.
                iResult result = Execute(ConST.RWMark.Write, id, Start ? "1" : "0");
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads four logging-status fields. Only the interval (str[1]) and item count (str[3]) are
        /// parsed as integers; the open flag (str[0]) and storage percentage (str[2]) are kept as
        /// raw text.
        /// </summary>
        public iResponse<MemoryState> GetMemoryState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OFSTA";

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);
                string[] str = new string[3];
                if (AnalyseResult(out str, out errorCode,result,id,7,3,4))
                {
                    int time = -1;
                    int itemCount = -1;
                    // Both integers must parse. For fields "1", "60", "35", "120" the result has
                    // TimeSpan 60, ItemCount 120, LogIsOpen "1" and StorgePercentage "35";
                    // otherwise the reply counts as malformed (Fault3001) and is requested again.
                    if (int.TryParse(str[1],out time) && int.TryParse(str[3],out itemCount))
                    {
                        MemoryState value = new MemoryState();
                        value.TimeSpan = time;
                        value.ItemCount = itemCount;
                        value.LogIsOpen = str[0];
                        value.StorgePercentage = str[2];
                        return new iResponse<MemoryState>(resultList, value);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<MemoryState>(resultList, errorCode);
        }

        /// <summary>
        /// Reads the live pressure as a number field followed by a unit field. A value that parses
        /// together with text that PressureUnit.IsUnit accepts becomes a Pressure in that unit.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "MRMD";
            int info = 0;

            while (true)
            {
                // MRMD is also read by GetPressureUnit, which asks AnalyseResult for a single
                // field instead of two.
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                string[] value = new string[] { };
                if (AnalyseResult(out value, out errorCode, result, id, 5, 3, 2))
                {
                    // fault begins true and is cleared when the number does not parse, so here
                    // true means the value is usable.
                    bool fault = true;

                    double pValue = double.NaN;
                    // ICStringToDouble does the numeric parse; a failure leaves the unit check
                    // below to decide which branch sets the error.
                    if (!iAnalyzer.ICStringToDouble(value[0], out pValue))
                        fault = false;

                    // A bad unit and a bad number both end in Fault3001, so the caller cannot tell
                    // which field was wrong.
                    if (PressureUnit.IsUnit(value[1]))
                    {
                        if (fault)
                            return new iResponse<Pressure>(resultList, new Pressure(pValue, PressureUnit.Parse(value[1])));
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(resultList, errorCode);
        }

        /// <summary>
        /// Reads the range as lower bound, upper bound and unit. ChangeToNewPressureRange reads
        /// back through this method to confirm that a new range took effect.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "ORAN";
            int info = 0;

            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                string[] value = new string[] { };
                if (AnalyseResult(out value, out errorCode, result, id, 6, 3, 3))
                {
                    bool fault = true;

                    double lower = double.NaN;
                    double upper = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(value[0], out lower) ||
                        !iAnalyzer.ICStringToDouble(value[1], out upper))
                        fault = false;

                    // PressureUnit.Parse reports an unrecognised unit as PressureUnit.unknown,
                    // which is treated the same as an unparsable bound.
                    Unit unit = PressureUnit.Parse(value[2]);
                    if (unit == PressureUnit.unknown)
                        fault = false;

                    if (fault)
                        return new iResponse<PressureRange>(resultList, new PressureRange(lower, upper, unit));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(resultList, errorCode);
        }

        /// <summary>
        /// The Unit is first translated through UnitIDConverter.UnitStringDictionary into the text
        /// the device expects.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OUNIT";

            string str = string.Empty;
            // A unit with no dictionary entry returns Fault4000 at once with an empty result list
            // and no request sent.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                str = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(resultList, iErrorCode.Fault4000);

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id, str);
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result, id, 4, 3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the same MRMD reply as GetPressure but asks AnalyseResult for one field and treats
        /// it as the unit. On failure the value is PressureUnit.unknown.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "MRMD";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                string value = string.Empty;
                // The two numeric arguments differ from the ones GetPressure passes for the same
                // id, so this method gets one field rather than two.
                if (AnalyseResult(out value, out errorCode, result, id, 5, 4))
                {
                    if (PressureUnit.IsUnit(value))
                        return new iResponse<Unit>(resultList, PressureUnit.Parse(value));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Unit>(resultList, errorCode, PressureUnit.unknown);
        }

        /// <summary>
        /// Parameterless zeroing command that succeeds on a reply containing OK.
        /// </summary>
        public iResponse PressureZero()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OZERO";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id);
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result,id,4,3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the ORAN reply, the id GetPressureRange uses, but extracts one field with its own
        /// AnalyseResult arguments.
        /// </summary>
        public iResponse<PressureType> GetPressureType()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "ORAN";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                string strRange = string.Empty;

                if (AnalyseResult(out strRange, out errorCode, result, id, 7, 6))
                {
                    // Trimmed "0" means Gauge and "1" means Absolute; any other text is Fault2003.
                    // After exhausted retries the value is the out-of-range cast
                    // (PressureType)(-1).
                    if (strRange.Trim() == "0")
                        return new iResponse<PressureType>(resultList, PressureType.Gauge);
                    else if (strRange.Trim() == "1")
                        return new iResponse<PressureType>(resultList, PressureType.Absolute);
                    errorCode = iErrorCode.Fault2003;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureType>(resultList, errorCode,(PressureType)(-1));
        }

        /// <summary>
        /// Sends the PressureType as its integer value, under a different command id from the one
        /// GetPressureType reads.
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "ABSET";
            int info = 0;
            while (true)
            {
                // The written value is the enum's integer, while the read side compares text, so
                // both sides depend on the enum values staying in step with the device.
                iResult result = Execute(ConST.RWMark.Write, id, ((int)type).ToString());
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result, id, 4, 3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Sends the work mode as the PressureWorkMode integer.
        /// </summary>
        public iResponse SetPressureWorkMode(PressureWorkMode mode)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "MWORK";
            
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id, ((int)mode).ToString());
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result, id, 4, 3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Opens a pressure calibration session. The PCal_Cal* sequences, PCal_SetAllCal and
        /// PCal_SafeStopAndSave call this before writing or closing.
        /// </summary>
        public iResponse PCal_Start()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OCFS";

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id);
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result, id, 4, 3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Sends one calibration point as the PressureCalItem name followed by the pressure value
        /// text, in whatever unit the Pressure carries. Unlike PCal_SetOneCal, nothing is converted
        /// to kPa here.
        /// </summary>
        public iResponse PCal_Cal(PressureCalItem item, Pressure pressure)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();


            string id = "OCF";

            int info = 0;
            while (true)
            {
                // item.ToString() sends the enum member name, so renaming PressureCalItem members
                // changes the command text.
                iResult result = Execute(ConST.RWMark.Write,id,item.ToString(), Domain.DataProcessing.DataConverter.DoubleToICString(pressure.Value));
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result, id, 4, 3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Calibrates the lower point in four steps, each preceded by 300 ms: stop without saving,
        /// start, write the point, then PCal_SafeStopAndSave. A Fault0000 from any step returns at
        /// once; other failures skip the remaining steps and are reported at the end.
        /// </summary>
        public override iResponse PCal_CalLower(Pressure p)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            bool isSuccessful = true;

            Thread.Sleep(300);
            // Closes any open session without saving before a fresh start.
            iResponse result = PCal_Stop(false);
            resultList.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                // An error whose code is "1001" from this stop is passed over and the sequence
                // continues as if the stop had succeeded; any other code ends the sequence.
                if(result.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(resultList,result.ErrorCode);
                else if(result.ErrorCode.Code != "1001")
                {
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            // isSuccessful gates every later step, so after the first failure no further commands
            // go to the device.
            if (isSuccessful)
            {
                Thread.Sleep(300);
                // Each sub-call runs its own retry loop, so one step may already have made several
                // attempts before its result arrives here.
                result = PCal_Start();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    // The failing step's error becomes the returned error, and its exchanges are
                    // already in resultList.
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                // PressureCalItem.lower selects the point; PCal_CalMiddle and PCal_CalUpper differ
                // from this method only in this argument.
                result = PCal_Cal(PressureCalItem.lower, p);
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                // Saving goes through PCal_SafeStopAndSave, which stops with save and then starts
                // and stops again without saving.
                result = PCal_SafeStopAndSave();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
                return new iResponse(resultList);
            else
                return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Same four-step sequence as PCal_CalLower with PressureCalItem.middle as the point. It
        /// also lets the opening stop fail with code 1001.
        /// </summary>
        public override iResponse PCal_CalMiddle(Pressure p)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            bool isSuccessful = true;

            Thread.Sleep(300);
            iResponse result = PCal_Stop(false);
            resultList.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                if (result.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(resultList, result.ErrorCode);
                else if (result.ErrorCode.Code != "1001")
                {
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                result = PCal_Start();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                result = PCal_Cal(PressureCalItem.middle, p);
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                result = PCal_SafeStopAndSave();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
                return new iResponse(resultList);
            else
                return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Same four-step sequence with PressureCalItem.higher for the upper point.
        /// </summary>
        public override iResponse PCal_CalUpper(Pressure p)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            bool isSuccessful = true;

            Thread.Sleep(300);
            iResponse result = PCal_Stop(false);
            resultList.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                if (result.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(resultList, result.ErrorCode);
                else if (result.ErrorCode.Code != "1001")
                {
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                result = PCal_Start();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                result = PCal_Cal(PressureCalItem.higher, p);
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
            {
                Thread.Sleep(300);
                result = PCal_SafeStopAndSave();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    isSuccessful = false;
                }
            }

            if (isSuccessful)
                return new iResponse(resultList);
            else
                return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 设置一个校准数据，注意与PCAL_SetAllCal不同的是，不做PCal_Start()好PCal_Stop()的操作，方便自定义的校准点加入
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse PCal_SetOneCal(Data.DPGW.PressureCalData calData)
        {
            // Writes one point into the calibration table without opening or closing a session, so
            // the caller must have started one.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OFRAM";

            int info = 0;
            while (true)
            {
                // The parameter is index:standard:measure. The index is one above the
                // PressureCalItem integer, and both pressures are converted to kPa first. An item
                // with integer value 0 and a 1 MPa standard sends index 1 and standard 1000.
                iResult result = Execute(ConST.RWMark.Write, id, string.Format("{0}:{1}:{2}",((int)calData.CalItem)+1,
                    Domain.DataProcessing.DataConverter.DoubleToICString(calData.Standard.ToUnit(Domain.Mechanics.PressureUnit.kPa).Value),
                    Domain.DataProcessing.DataConverter.DoubleToICString(calData.Measure.ToUnit(Domain.Mechanics.PressureUnit.kPa).Value)));
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result, id, 4, 3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    // A reply AnalyseResult rejects has its code mapped through
                    // GetDeviceErrorCode, so the error carries the FaultIDConverter description
                    // for that code.
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                else
                {
                    // Sleeps only when another attempt follows.
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Writes a whole set of points in one session: start, every point through PCal_SetOneCal,
        /// then stop with save, each step preceded by 300 ms. A failure other than Fault0000
        /// repeats the whole sequence, new start included, on the next outer attempt.
        /// </summary>
        public override iResponse PCal_SetAllCal(List<Data.DPGW.PressureCalData> calDataList)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int info = 0;

            while (true)
            {
                bool isSucceed = true;
                Thread.Sleep(300);
                // Each outer attempt opens a new session, and resultList keeps growing across
                // attempts.
                iResponse result = PCal_Start();
                resultList.AddRange(result.Content);
                if(!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    // Sub-step errors are passed through GetDeviceErrorCode to attach the
                    // description for their code.
                    errorCode = GetDeviceErrorCode(result.ErrorCode.Code);
                    isSucceed = false;
                }

                if(isSucceed)
                {
                    // An empty list skips straight to the saving stop, so the session is opened
                    // and closed with save but no points are written.
                    if (calDataList.Count > 0)
                    {
                        // A failing point clears isSucceed, but the loop still sends the remaining
                        // points; errorCode keeps the code of the last failing one.
                        foreach (var c in calDataList)
                        {
                            Thread.Sleep(300);
                            // Each point is rebuilt from its CalItem, StandardValue, MeasureValue
                            // and Unit before it is sent.
                            result = PCal_SetOneCal(new Data.DPGW.PressureCalData(c.CalItem, c.StandardValue, c.MeasureValue, c.Unit));
                            resultList.AddRange(result.Content);
                            if (!result.IsCorrect)
                            {
                                if (result.ErrorCode == iErrorCode.Fault0000)
                                    return new iResponse(resultList, result.ErrorCode);
                                errorCode = GetDeviceErrorCode(result.ErrorCode.Code);
                                isSucceed = false;
                            }
                        }
                    }
                }

                if (isSucceed)
                {
                    Thread.Sleep(300);
                    // The saving stop is sent only when the start and every point succeeded.
                    result = PCal_Stop(true);
                    resultList.AddRange(result.Content);
                    if (!result.IsCorrect)
                    {
                        if (result.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(resultList, result.ErrorCode);
                        errorCode = GetDeviceErrorCode(result.ErrorCode.Code);
                        isSucceed = false;
                    }
                }

                if (isSucceed)
                {
                    // Pauses one second after a successful save before returning.
                    Thread.Sleep(1000);
                    return new iResponse(resultList);
                }


                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads one stored point by sending the item number one above the PressureCalItem integer.
        /// The reply's first field must echo that number, and the standard, measure and unit fields
        /// must all parse; otherwise the result is Fault3001.
        /// </summary>
        public override iResponse<Data.DPGW.PressureCalData> PCal_GetOneData(PressureCalItem item)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OFRAM";

            int info = 0;
            while (true)
            {
                // Uses the same numbering as PCal_SetOneCal, so a point written there is read back
                // here with the same index.
                iResult result = Execute(ConST.RWMark.Read, id, ((int)item + 1).ToString());
                resultList.Add(result);

                string[] value = new string[] { };
                if (AnalyseResult(out value, out errorCode, result, id, 7, 3, 4))
                {
                    // The echo is compared as text, so a reply for a different point, or with
                    // padding, is rejected and requested again.
                    if (value[0] == ((int)item + 1).ToString())
                    {
                        double standard = double.NaN;
                        double measure = double.NaN;
                        Unit unit = Unit.unknown;

                        if (iAnalyzer.ICStringToDouble(value[1], out standard) && iAnalyzer.ICStringToDouble(value[2], out measure) && PressureUnit.TryParse(value[3], out unit))
                            return new iResponse<Data.DPGW.PressureCalData>(resultList, new Data.DPGW.PressureCalData(item, standard, measure, unit));
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Data.DPGW.PressureCalData>(resultList, errorCode);
        }

        /// <summary>
        /// Ends the session: isSave true sends "1" and false sends "0".
        /// </summary>
        public iResponse PCal_Stop(bool isSave)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OCFOK";

            int info = 0;
            while (true)
            {
                // PCal_CalLower and the other sequences call this with false before starting, and
                // PCal_SetAllCal calls it with true to finish.
                iResult result = Execute(ConST.RWMark.Write,id, isSave?"1":"0");
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Stops with save, then opens and closes a new session without saving. fault tracks
        /// success and ends the chain at the first failure, and a Fault0000 returns at once.
        /// </summary>
        public iResponse PCal_SafeStopAndSave()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            bool fault = true;
            // No pauses separate these three calls, unlike the 300 ms gaps in the PCal_Cal*
            // sequences.
            iResponse result = PCal_Stop(true);
            resultList.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                if (result.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(resultList, result.ErrorCode);
                errorCode = result.ErrorCode;
                fault = false;
            }

            if (fault)
            {
                // Runs only after the save succeeded.
                result = PCal_Start();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }
            }

            if (fault)
            {
                // The closing stop passes false.
                result = PCal_Stop(false);
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }
            }

            if (fault)
                return new iResponse(resultList);
            else
                return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Cancels calibration with a parameterless write.
        /// </summary>
        public iResponse PCal_CancelCal()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OCFCL";

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id);
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }
        
        /// <summary>
        /// Requests the pressure state with parameter P and expects five fields back.
        /// </summary>
        public iResponse<PressureCalState> PCAL_GetState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "OSTAT";
            string[] para = new string[] { "P" };

            int info = 0;
            while (true)
            {
                // The parameter array is passed as the trailing arguments of Execute.
                iResult result = Execute(ConST.RWMark.Read, id, para);
                resultList.Add(result);

                string[] value = new string[] { };
                if (AnalyseResult(out value, out errorCode, result, id, 8, 3, 5))
                {
                    if (value.Length == 5)
                    {
                        int nL = 0;
                        int nConnected = 0;
                        int nConCal = 0;
                        int newLC = 0;
                        int newTC = 0;
                        // Each field is cut at the first underscore and only the leading part is
                        // parsed. Fields "1_x", "0_y", "2_z", "0", "1" give counts 1, 0, 2, 0 and
                        // 1.
                        if (int.TryParse(value[0].Split('_')[0], out nL) && int.TryParse(value[1].Split('_')[0], out nConnected) &&
                            int.TryParse(value[2].Split('_')[0], out nConCal) && int.TryParse(value[3].Split('_')[0], out newLC) && int.TryParse(value[4].Split('_')[0], out newTC))
                        {
                            // Each count becomes a flag by testing whether it is above zero. The
                            // second constructor argument is fixed at true and the last at 3.
                            return new iResponse<PressureCalState>(resultList, new PressureCalState(nL > 0, true, nConnected > 0, nConCal > 0, newTC > 0, newLC > 0, 3));
                        }
                    }
                    // Reached when the field count is not five or any count fails to parse.
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureCalState>(resultList, errorCode);
        }

        /// <summary>
        /// Sends MZERO with parameter P. A reply AnalyseResult rejects has its code mapped through
        /// GetDeviceErrorCode.
        /// </summary>
        public iResponse CanclePressureZero()
        {
            string id = "MZERO";

            List<iResult> allResults = new List<iResult>();
            string str = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id, "P");
                allResults.Add(result);
                // The same str variable is reused across attempts; it is an out argument, so
                // AnalyseResult sets it on every call.
                if (AnalyseResult(out str, out errorCode, result, id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(allResults);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse(allResults, errorCode);
        }

        /// <summary>
        /// Starts the user calibration with a parameterless write; failures are mapped through
        /// GetDeviceErrorCode.
        /// </summary>
        public iResponse PCal_UserStart()
        {
            string id = "OCPS";
            List<iResult> allResults = new List<iResult>();
            string str = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id);
                allResults.Add(result);
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(allResults);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse(allResults, errorCode);
        }

        /// <summary>
        /// Sends one user calibration point: a letter chosen from the item, followed by the
        /// standard pressure value in its own unit.
        /// </summary>
        public iResponse PCal_GetUserThreePoint(PressureCalItem type, Pressure standard)
        {
            List<iResult> allResults = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string str = string.Empty;

            string id = "OCP";

            // middle maps to "M", higher to "F", and lower or any other item to "Z".
            string strType = "Z";
            switch (type)
            {
                case PressureCalItem.middle:
                    strType = "M";
                    break;
                case PressureCalItem.higher:
                    strType = "F";
                    break;
                default:
                    strType = "Z";
                    break;
            }


            int info = 0;
            while (true)
            {
                // The letter and the number are separate parameters after the id.
                iResult result = Execute(ConST.RWMark.Write, id,strType, Domain.DataProcessing.DataConverter.DoubleToICString(standard.Value));
                allResults.Add(result);
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(allResults);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse(allResults, errorCode);
        }

        /// <summary>
        /// Finishes the user calibration by writing "1" to OCPOK; PCal_UserCancel writes "0" to the
        /// same id.
        /// </summary>
        public iResponse PCal_UserSave()
        {
            string id = "OCPOK";
            List<iResult> allResults = new List<iResult>();
            string str = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id, "1");
                allResults.Add(result);
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(allResults);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse(allResults, errorCode);
        }

        /// <summary>
        /// Same command as PCal_UserSave with "0".
        /// </summary>
        public iResponse PCal_UserCancel()
        {
            string id = "OCPOK";
            List<iResult> allResults = new List<iResult>();
            string str = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id, "0");
                allResults.Add(result);
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(allResults);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse(allResults, errorCode);
        }


        /// <summary>
        /// Sends OFALT with parameter P; failures are mapped through GetDeviceErrorCode.
        /// </summary>
        public iResponse PCal_UserReset()
        {
            string id = "OFALT";
            List<iResult> allResults = new List<iResult>();
            string str = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id, "P");
                allResults.Add(result);
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(allResults);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    errorCode = GetDeviceErrorCode(errorCode.Code);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse(allResults, errorCode);
        }

        /// <summary>
        /// PGC下，某些压力校准点不支持一点校准，需要修改设备内的压力量程，势必需要Hart修改设备
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public override iResponse ChangeToNewPressureRange(PressureRange range)
        {
            // Replaces the device's pressure range by resetting it and then writing a new lower
            // bound, upper bound and unit, and confirms the change by reading the range back.
            List<iResult> allResult = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OSRAN";
            string id2 = "OCRAN";

            // The unit text comes from UnitIDConverter; a unit with no entry returns Fault4000
            // without sending anything.
            string unit = string.Empty;
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(range.Unit))
                unit = UnitIDConverter.UnitStringDictionary[range.Unit];
            else
                return new iResponse(allResult, iErrorCode.Fault4000);

            int info = 0;
            // Each attempt runs the whole sequence: reset, a 6 s wait, a write with the ":0"
            // suffix, the new range, a write with the ":1" suffix, then read-back and comparison.
            // Any failing step ends in another full attempt, reset included.
            while (true)
            {
                bool fault = true;
                Thread.Sleep(300);
                // Reset runs its own retry loop; its Fault0000 returns at once.
                iResponse result = Reset();
                allResult.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(allResult, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }

                if (fault)
                {
                    // Six-second pause after the reset before the first range command.
                    Thread.Sleep(6000);
                    // The ":0" suffix is part of the command id string and no parameters follow,
                    // while AnalyseResult is given the bare id.
                    iResult hartResult = Execute(ConST.RWMark.Write, id + ":0");
                    allResult.Add(hartResult);
                    string str1 = string.Empty;
                    if (AnalyseResult(out str1, out errorCode, hartResult, id, 4, 3))
                    {
                        if (!str1.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            fault = false;
                        }
                    }
                }

                // The new range goes out as lower:upper:unit-text under the second command id.
                if (fault)
                {
                    Thread.Sleep(300);
                    // The bounds are formatted with DoubleToICString, so the value text does not
                    // depend on the host's decimal separator.
                    iResult hartResult2 = Execute(ConST.RWMark.Write, id2, string.Format("{0}:{1}:{2}",Domain.DataProcessing.DataConverter.DoubleToICString(range.LowerValue),Domain.DataProcessing.DataConverter.DoubleToICString(range.UpperValue),unit));
                    allResult.Add(hartResult2);
                    string str2 = string.Empty;
                    if (AnalyseResult(out str2, out errorCode, hartResult2, id2, 4, 3))
                    {
                        if (!str2.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            fault = false;
                        }
                    }
                }

                if (fault)
                {
                    Thread.Sleep(300);
                    // The same id with ":1" follows the range write.
                    iResult hartResult3 = Execute(ConST.RWMark.Write, id + ":1");
                    allResult.Add(hartResult3);
                    string str3 = string.Empty;
                    if (AnalyseResult(out str3, out errorCode, hartResult3, id, 4, 3))
                    {
                        if (!str3.Contains("OK"))
                        {
                            errorCode = iErrorCode.Fault3002;
                            fault = false;
                        }
                    }
                }

                // newRange stays default unless the read-back succeeds, and the comparison below
                // runs only when it did.
                PressureRange newRange = new PressureRange();
                if (fault)
                {
                    // The read-back goes through GetPressureRange with its own retries and unit
                    // parsing.
                    iResponse<PressureRange> getResult = GetPressureRange();
                    allResult.AddRange(getResult.Content);
                    if (!getResult.IsCorrect)
                    {
                        if (getResult.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(allResult, getResult.ErrorCode);
                        errorCode = getResult.ErrorCode;
                        fault = false;
                    }
                    else
                    {
                        // Holds the range the device reports after the change.
                        newRange = getResult.Result;
                    }
                }

                if (fault)
                {
                    // Success needs both bounds to equal the requested ones exactly as doubles.
                    // The unit must be identical or map to the same text in UnitIDConverter. A
                    // mismatch clears fault and leads to another full attempt.
                    if (!(newRange.LowerValue == range.LowerValue && newRange.UpperValue == range.UpperValue) ||
                        (newRange.Unit != range.Unit && UnitIDConverter.UnitStringDictionary[newRange.Unit] != UnitIDConverter.UnitStringDictionary[range.Unit]))
                        fault = false;
                }

                if (fault)
                {
                    return new iResponse(allResult);
                }

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(allResult, errorCode);
        }

        /// <summary>
        /// Writes "1" and then "0" to OSRAN within each attempt but examines only the second reply.
        /// </summary>
        public iResponse ResetPressureRange()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OSRAN";
            int info = 0;
            while (true)
            {
                // The first reply is kept in resultList but not parsed.
                iResult result = Execute(ConST.RWMark.Write, id, "1");
                resultList.Add(result);
                result = Execute(ConST.RWMark.Write, id, "0");
                resultList.Add(result);

                string value = string.Empty;
                if (AnalyseResult(out value, out errorCode, result, id, 4, 3))
                {
                    if (value.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                else
                {
                    // An AnalyseResult failure whose code is "1001" also counts as success.
                    if(errorCode.Code == "1001")
                        return new iResponse(resultList);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the internal temperature as two fields. The number is always wrapped as degrees
        /// Celsius, and the second field is not examined.
        /// </summary>
        public iResponse<Temperature> GetTemperature()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OTEMP";
            int info = 0;

            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                string[] value = new string[] { };
                if (AnalyseResult(out value, out errorCode, result, id, 5, 3, 2))
                {
                    bool fault = true;

                    double tValue = double.NaN;
                    // An unparsable number is Fault3001; nothing else is checked.
                    if (!iAnalyzer.ICStringToDouble(value[0], out tValue))
                        fault = false;

                    if (fault)
                    {
                        return new iResponse<Temperature>(resultList, new Temperature(tValue, TemperatureUnit.C));
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Temperature>(resultList, errorCode);
        }

        /// <summary>
        /// Switches the measured item to current through SetMeasureItem; the voltage, switch and
        /// temperature variants differ only in the MeasureItem passed.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            return SetMeasureItem(MeasureItem.I);
        }

        public iResponse ChangeToMeasure_V()
        {
            return SetMeasureItem(MeasureItem.V);
        }

        public iResponse ChangeToMeasure_Switch()
        {
            return SetMeasureItem(MeasureItem.S);
        }

        /// <summary>
        /// 获取当前量测数值及单位，只读hart上最左边那组值
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            // Reads the measured value as a number field followed by a unit field; the typed
            // getters below all build on this method.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "MVAL";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                // A new ValueAndUnit is made for each attempt, so no value carries over from a
                // failed one.
                ValueAndUnit vau = new ValueAndUnit();

                string[] value = new string[] { };
                // Two fields come back: value text and unit text.
                if (AnalyseResult(out value, out errorCode, result, id, 5, 3, 2))
                {
                    double doubleValue = double.NaN;
                    // A numeric value keeps the unit text exactly as the device sent it; the typed
                    // getters check it.
                    if (iAnalyzer.ICStringToDouble(value[0], out doubleValue))
                    {
                        vau.Value = doubleValue;
                        vau.Unit = value[1];
                        return new iResponse<ValueAndUnit>(resultList, vau);
                    }
                    else
                    {
                        //万用表上会出现OFF或ON
                        if (value[1].Trim() == "SW")
                        {
                            // The switch unit is kept as "SW" so GetMeasureValue_Switch can
                            // recognise it.
                            vau.Unit = "SW";
                            if (value[0].Trim() == "OFF")
                            {
                                vau.Value = 0;
                                return new iResponse<ValueAndUnit>(resultList, vau);
                            }
                            else if (value[0].Trim() == "ON")
                            {
                                vau.Value = 1;
                                return new iResponse<ValueAndUnit>(resultList, vau);
                            }
                            else
                            {
                                // A switch value other than OFF or ON gives Fault2003, while a
                                // non-numeric value with any other unit gives Fault3001.
                                errorCode = iErrorCode.Fault2003;
                            }
                        }
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<ValueAndUnit>(resultList, errorCode);
        }

        /// <summary>
        /// 量测项目为电流项目（多功能或mA）时从硬件获取量测数值
        /// 若硬件返回的数据结构不正确或量测项目为其他项目，返回Fault3001
        /// </summary>
        /// <returns></returns>
        public iResponse<Current> GetMeasureValue_mA()
        {
            // Delegates to GetMeasureValue and reuses its Content. The unit text must be a
            // CurrentUnit, and the value is converted to mA, so a reading already in mA passes
            // through unchanged.
            var r = GetMeasureValue();
            if (!r.IsCorrect)
                return new iResponse<Current>(r.Content, r.ErrorCode);
            // Any other unit, the SW switch unit included, gives Fault3001 without another
            // request.
            if (!CurrentUnit.IsUnit(r.Result.Unit))
                return new iResponse<Current>(r.Content, iErrorCode.Fault3001);
            else
                return new iResponse<Current>(r.Content, new Current(r.Result.Value, CurrentUnit.Parse(r.Result.Unit)).ToUnit(CurrentUnit.mA));
        }

        /// <summary>
        /// 量测项目为电压项目（多功能或V）时从硬件获取量测数值
        /// 若硬件返回的数据结构不正确或量测项目为其他项目，返回Fault3001
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetMeasureValue_V()
        {
            // Same as GetMeasureValue_mA, with VoltageUnit and conversion to V.
            var r = GetMeasureValue();
            if (!r.IsCorrect)
                return new iResponse<Voltage>(r.Content, r.ErrorCode);
            // A unit text VoltageUnit does not accept ends the call with Fault3001.
            if (!VoltageUnit.IsUnit(r.Result.Unit))
                return new iResponse<Voltage>(r.Content, iErrorCode.Fault3001);
            else
                return new iResponse<Voltage>(r.Content, new Voltage(r.Result.Value, VoltageUnit.Parse(r.Result.Unit)).ToUnit(VoltageUnit.V));
        }

        /// <summary>
        /// 量测项目为开关项目（多功能或开关）时从硬件获取量测数值
        /// 若硬件返回的数据结构不正确或量测项目为其他项目，返回Fault3001
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // The switch value is usable only when GetMeasureValue reported the SW unit.
            var r = GetMeasureValue();
            if (!r.IsCorrect)
                return new iResponse<OpenCloseState>(r.Content, r.ErrorCode);
            if (r.Result.Unit != "SW")
                return new iResponse<OpenCloseState>(r.Content, iErrorCode.Fault3001);
            else
            {
                // 0 and 1 come from the OFF and ON mapping in GetMeasureValue: 0 is Close and 1 is
                // Open. A numeric reading that happens to carry the SW unit with any other value
                // gives Fault3001.
                if(r.Result.Value == 0)
                    return new iResponse<OpenCloseState>(r.Content, OpenCloseState.Close);
                else if(r.Result.Value == 1)
                    return new iResponse<OpenCloseState>(r.Content, OpenCloseState.Open);
                else
                    return new iResponse<OpenCloseState>(r.Content, iErrorCode.Fault3001);
            }
        }

        /// <summary>
        /// Writes the 24 V supply state as the Power24VState integer; Open24V and Close24V choose
        /// the state.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "O24V";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id, ((int)state).ToString());
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        public iResponse Open24V()
        {
            return Set24VState(Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Close);
        }

        /// <summary>
        /// GetCode and SetCode are aliases for the serial number methods.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return GetSerialNumber();
        }

        public iResponse SetCode(string code)
        {
            return SetSerialNumber(code);
        }

        /// <summary>
        /// Reads the tag stored at the given index, sent as the only parameter.
        /// </summary>
        public iResponse<string> GetTag(int index)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OTAG";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id,index.ToString());
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str,out errorCode,result,id,4,3))
                    return new iResponse<string>(resultList, str);

                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(resultList, errorCode);
        }

        /// <summary>
        /// Writes a tag: the index first, then the text.
        /// </summary>
        public iResponse SetTag(int index, string tag)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OTAG";

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id,index.ToString(), tag);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the date as three fields: two-digit year, month and day.
        /// </summary>
        public iResponse<DateTime> GetSystemDate()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            DateTime date = DateTime.MinValue;

            string id = "ODATE";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);

                string[] str = new string[] { };
                if (AnalyseResult(out str, out errorCode, result,id,6,3,3))
                {
                    // Each field is trimmed and left-padded to two digits, and the year is
                    // prefixed with "20", so field "5" becomes "05" and every year lands in the
                    // 2000s. The assembled text is parsed with DateTime.TryParse under the host
                    // culture.
                    string dateStr = "20" + str[0].Trim().PadLeft(2,'0') + "-" + str[1].Trim().PadLeft(2, '0') + "-" + str[2].Trim().PadLeft(2, '0');
                    if (DateTime.TryParse(dateStr, out date))
                        return new iResponse<DateTime>(resultList, date);
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // DateTime.TryParse leaves date at DateTime.MinValue when it fails, so the failure
            // response carries that value.
            return new iResponse<DateTime>(resultList, errorCode, date);
        }

        public iResponse SetSystemDate(DateTime date)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "ODATE";

            int info = 0;
            while (true)
            {
                // Sends the year as its last two digits and the month and day zero-padded, joined
                // by colons; GetSystemDate restores the century as 20.
                iResult result = Execute(ConST.RWMark.Write,id, string.Format("{0}:{1}:{2}",(date.Year%100).ToString("00"),date.Month.ToString("00"),date.Day.ToString("00")));
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the time as three fields and parses them joined with colons.
        /// </summary>
        public iResponse<DateTime> GetSystemTime()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OTIME";

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);

                string[] str = new string[] { };

                if (AnalyseResult(out str, out errorCode, result,id,6,3,3))
                {
                    // Unlike GetSystemDate, the fields are not trimmed or padded, so stray spaces
                    // go to TryParse as they arrive.
                    string timeStr = str[0] + ":" + str[1] + ":" + str[2];
                    DateTime time = DateTime.MinValue;
                    if (DateTime.TryParse(timeStr, out time))
                        return new iResponse<DateTime>(resultList, time);
                    errorCode = iErrorCode.Fault3001;

                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<DateTime>(resultList, errorCode);
        }

        public iResponse SetSystemTime(DateTime time)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OTIME";

            int info = 0;
            while (true)
            {
                // Hour, minute and second are each zero-padded to two digits; Hour is 0 to 23, so
                // the text is in 24-hour form.
                iResult result = Execute(ConST.RWMark.Write,id, string.Format("{0}:{1}:{2}",time.Hour.ToString("00"),time.Minute.ToString("00"),time.Second.ToString("00")));
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the present, minimum and maximum battery voltage, all taken as volts.
        /// </summary>
        public iResponse<BatteryVoltage> GetBatteryVoltage()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OBAT";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);
                BatteryVoltage bv = new BatteryVoltage();

                string[] str = new string[] { };
                if (AnalyseResult(out str, out errorCode, result,id,6,3,3))
                {
                    bool fault = true;
                    double newV = double.NaN;
                    // Each field is parsed independently, and any failure clears fault without
                    // stopping the other parses.
                    if (!iAnalyzer.ICStringToDouble(str[0], out newV))
                        fault = false;
                    double newMin = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(str[1], out newMin))
                        fault = false;
                    double newMax = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(str[2], out newMax))
                        fault = false;

                    // The value is built even when a field failed, but it is returned only when
                    // all three parsed.
                    bv = new BatteryVoltage(new Voltage(newV, VoltageUnit.V), new Voltage(newMin, VoltageUnit.V),
                        new Voltage(newMax, VoltageUnit.V));
                    if (fault)
                        return new iResponse<BatteryVoltage>(resultList, bv);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<BatteryVoltage>(resultList, errorCode);
        }

        /// <summary>
        /// Reads a single number and returns it without conversion.
        /// </summary>
        public iResponse<double> GetBatteryEnergy()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OBATV";

            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    double en = double.NaN;
                    if (iAnalyzer.ICStringToDouble(str, out en))
                        return new iResponse<double>(resultList, en);
                    errorCode = iErrorCode.Fault3001;

                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<double>(resultList, errorCode);
        }

        /// <summary>
        /// Maps the key code text to a KeyValues member.
        /// </summary>
        public iResponse<Data.PGC.KeyValues> GetKeyValue()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OKEY";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    // Both "255" and "0" mean no key, "1" to "10" map to named keys, and any other
                    // text is Fault3001. The failure value is KeyValues.UnKnown.
                    switch (str.Trim())
                    {
                        case "255":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.NULL);
                        case "0":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.NULL);
                        case "1":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.P_Units);
                        case "2":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.E_Fun);
                        case "3":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.P_Zero);
                        case "4":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.E_Zero);
                        case "5":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.Menu);
                        case "6":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.BackLight);
                        case "7":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.Upload);
                        case "8":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.Save);
                        case "9":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues._24V);
                        case "10":
                            return new iResponse<Data.PGC.KeyValues>(resultList, Data.PGC.KeyValues.Enter);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Data.PGC.KeyValues>(resultList, errorCode, Data.PGC.KeyValues.UnKnown);
        }

        /// <summary>
        /// Clears the stored key value with a parameterless write.
        /// </summary>
        public iResponse KeyValueZero()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OKEYC";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id);
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 判断换表盒时，有没有人按相关按钮且简洁获得按键值（获得该值后，可触册表盒中的值）
        /// </summary>
        /// <returns></returns>
        public iResponse<Data.PGC.KeyValues> GetKeyValueAndClearLastValue()
        {
            // Reads the last key and clears it, in that order.
            List<iResult> resultList = new List<iResult>();
            string str = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // When the read fails, nothing is cleared.
            var r = GetKeyValue();
            resultList.AddRange(r.Content);
            if (r.IsCorrect)
            {
                // When the clear fails, the key already read is not returned; the response carries
                // the clear's error and KeyValues.UnKnown.
                var r2 = KeyValueZero();
                resultList.AddRange(r2.Content);
                if(r2.IsCorrect)
                    return new iResponse<Data.PGC.KeyValues>(resultList, r.Result);
                errorCode = r2.ErrorCode;
            }
            else
            {
                errorCode = r.ErrorCode;
            }
            return new iResponse<Data.PGC.KeyValues>(resultList,errorCode,KeyValues.UnKnown);
        }

        /// <summary>
        /// Reads two fields and classifies the supply by the second.
        /// </summary>
        public iResponse<SensorPowerSupplyMode> GetSensorPowerSupplyMode()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OAV";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);

                string[] str = new string[] { };
                if (AnalyseResult(out str, out errorCode, result,id,5,3,2))
                {
                    double value = double.NaN;
                    // Below 6 is LowPower and 6 or more is HighPower, so 5.9 gives LowPower and
                    // 6.0 gives HighPower. The failure value is the cast
                    // (SensorPowerSupplyMode)(-1).
                    if (iAnalyzer.ICStringToDouble(str[1], out value))
                    {
                        if (value < 6)
                            return new iResponse<SensorPowerSupplyMode>(resultList, SensorPowerSupplyMode.LowPower);
                        else
                            return new iResponse<SensorPowerSupplyMode>(resultList, SensorPowerSupplyMode.HighPower);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<SensorPowerSupplyMode>(resultList, errorCode, (SensorPowerSupplyMode)(-1));
        }

        /// <summary>
        /// Reads one number and classifies the supply type from it.
        /// </summary>
        public iResponse<SensorPowerSupplyMode> GetSensorPowerSupplyType()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "ORIV";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(str, out value))
                    {
                        // LowPower when the value lies within 0.5 of 2, that is 1.5 to 2.5
                        // inclusive. So 2.4 gives LowPower, while 2.6 and 1.4 give HighPower.
                        if (Math.Abs(2 - value) <= 0.5)
                            return new iResponse<SensorPowerSupplyMode>(resultList, SensorPowerSupplyMode.LowPower);
                        else
                            return new iResponse<SensorPowerSupplyMode>(resultList, SensorPowerSupplyMode.HighPower);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<SensorPowerSupplyMode>(resultList, errorCode, (SensorPowerSupplyMode)(-1));
        }

        /// <summary>
        /// Same ORIV read as GetSensorPowerSupplyType, but returns the number itself.
        /// </summary>
        public iResponse<double> GetSensorPowerSupplyValue()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "ORIV";
            int info = 0;

            var value = double.NaN;
            while (true)
            {
                // Passes its own iPolicy for this request instead of the instance default; the
                // four arguments go to iPolicy as they stand.
                iResult result = Execute(new iPolicy(2000,100,1,Policy.Eof),ConST.RWMark.Read, id);
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (iAnalyzer.ICStringToDouble(str, out value))
                    {
                        return new iResponse<double>(resultList, value);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // On failure the response carries whatever value holds after the last attempt; it
            // starts as NaN.
            return new iResponse<double>(resultList, errorCode, value);
        }

        /// <summary>
        /// Switches the measured item to temperature.
        /// </summary>
        public iResponse ChangeToMeasure_Temperature()
        {
            return SetMeasureItem(MeasureItem.T);
        }

        /// <summary>
        /// Requires a TemperatureUnit in the measured reading and converts it to degrees Celsius.
        /// </summary>
        public iResponse<Temperature> GetMeasureValue_Temperature()
        {
            var r = GetMeasureValue();
            if (!r.IsCorrect)
                return new iResponse<Temperature>(r.Content, r.ErrorCode);
            if (!TemperatureUnit.IsUnit(r.Result.Unit))
                return new iResponse<Temperature>(r.Content, iErrorCode.Fault3001);
            else
                return new iResponse<Temperature>(r.Content, new Temperature(r.Result.Value, TemperatureUnit.Parse(r.Result.Unit)).ToUnit(TemperatureUnit.C));
        }

        /// <summary>
        /// Sends the MeasureItem member name, so MeasureItem.I sends "I" and MeasureItem.T sends
        /// "T".
        /// </summary>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            List<iResult> allResults = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string id = "MCONE";

            int info = 0;
            while (true)
            {
                // Renaming the enum members would change the text sent to the device.
                iResult result = Execute(ConST.RWMark.Write, id, item.ToString());
                allResults.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(allResults);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(allResults, errorCode);
        }

        /// <summary>
        /// Opens current calibration with a parameterless write.
        /// </summary>
        public iResponse ECal_Start_Current()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OIS";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Records one current calibration point: the point number, then the value.
        /// </summary>
        public iResponse ECal_Record_Current(int sn, double value)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OINR";
            int info = 0;
            while (true)
            {
                // The value is formatted with DoubleToICString, with a trailing ':'. A reply of
                // OK, or any reply that parses as a double, counts as success.
                iResult result = Execute(ConST.RWMark.Write, id,string.Format("{0}:{1}:",sn,Domain.DataProcessing.DataConverter.DoubleToICString(value)));
                // Each attempt appends its exchange before the reply is judged.
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 6, 4))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    double doubleTemp;
                    // Double.TryParse uses the host culture, unlike the ICStringToDouble calls
                    // elsewhere, so a numeric reply counts as success only if it parses under that
                    // culture.
                    if (Double.TryParse(str, out doubleTemp))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Stops current calibration, saving with "1" or discarding with "0".
        /// </summary>
        public iResponse ECal_Stop_Current(bool isSave)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OIOK";
            int info = 0;
            
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write, id,isSave?"1":"0");
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    // A reply containing "1001" is reported as Fault2002 instead of Fault3002;
                    // both lead to another attempt.
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    else if(str.Contains("1001"))
                        errorCode = iErrorCode.Fault2002;
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Runs the current-calibration stop with save, a new start, and a stop without saving. The
        /// first failure ends the chain, and Fault0000 returns at once.
        /// </summary>
        public iResponse ECal_SafeStopAndSave_Current()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            bool fault = true;
            // The saving stop comes first.
            iResponse result = ECal_Stop_Current(true);
            resultList.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                if(result.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(resultList, result.ErrorCode);
                errorCode = result.ErrorCode;
                fault = false;
            }

            if (fault)
            {
                // The new start runs only after the save succeeded.
                result = ECal_Start_Current();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }
            }

            if (fault)
            {
                // This stop does not save, so it does not change what the saving stop stored.
                result = ECal_Stop_Current(false);
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }
            }

            if (fault)
                return new iResponse(resultList);
            else
                return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Opens voltage calibration, the counterpart of ECal_Start_Current.
        /// </summary>
        public iResponse ECal_Start_Voltage()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OVS";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Records one voltage point as point number, value and a trailing colon. The reply counts
        /// as success when it contains OK or when Double.TryParse accepts it under the host
        /// culture.
        /// </summary>
        public iResponse ECal_Record_Voltage(int sn, double value)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OVNR";
            int info = 0;

            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id, string.Format("{0}:{1}:", sn, Domain.DataProcessing.DataConverter.DoubleToICString(value)));
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 6, 4))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    
                    double doubleTemp;
                    if (Double.TryParse(str, out doubleTemp))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Stops voltage calibration, with the same "1001" to Fault2002 mapping as the current
        /// version.
        /// </summary>
        public iResponse ECal_Stop_Voltage(bool isSave)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OVOK";
            int info = 0;

            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id, isSave ? "1" : "0");
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    else if (str.Contains("1001"))
                        errorCode = iErrorCode.Fault2002;
                    else
                        errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            } 
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Voltage counterpart of ECal_SafeStopAndSave_Current: stop with save, start, stop without
        /// save.
        /// </summary>
        public iResponse ECal_SafeStopAndSave_Voltage()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            bool fault = true;
            iResponse result = ECal_Stop_Voltage(true);
            resultList.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                if (result.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(resultList, result.ErrorCode);
                errorCode = result.ErrorCode;
                fault = false;
            }

            if (fault)
            {
                result = ECal_Start_Voltage();
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }
            }

            if (fault)
            {
                result = ECal_Stop_Voltage(false);
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }
            }

            if (fault)
                return new iResponse(resultList);
            else
                return new iResponse(resultList, errorCode);
        }


        /// <summary>
        /// Stops both sessions without saving, current first.
        /// </summary>
        public iResponse ECal_StopAll()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            bool fault = true;
            // A Fault0000 here returns before the voltage stop is attempted.
            iResponse result = ECal_Stop_Current(false);
            resultList.AddRange(result.Content);
            if (!result.IsCorrect)
            {
                if (result.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(resultList, result.ErrorCode);
                errorCode = result.ErrorCode;
                fault = false;
            }

            if (fault)
            {
                // Skipped if the current stop failed with any other error, so the voltage session
                // may stay open in that case.
                result = ECal_Stop_Voltage(false);
                resultList.AddRange(result.Content);
                if (!result.IsCorrect)
                {
                    if (result.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(resultList, result.ErrorCode);
                    errorCode = result.ErrorCode;
                    fault = false;
                }
            }

            if (fault)
                return new iResponse(resultList);
            else
                return new iResponse(resultList, errorCode);
        }


        /// <summary>
        /// 切换HART功能开关(必须提前量测话为hart功能)
        /// </summary>
        /// <param name="status">0/1 0：HART功能转到MA功能    1：MA功能转到HART功能</param>
        /// <returns></returns>
        public iResponse SetHartFunctionSwitch(byte status)
        {
            // Switches the HART function using one of two fixed parameter texts.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // A status other than 0 or 1 fails without any request: an empty iResult is added to
            // Content, and the code of Fault2011 is reused with its own message.
            if (status != 1 && status != 0)//判断参数
            {
                resultList.Add(new iResult());
                errorCode = new iErrorCode(iErrorCode.Fault2011.Code, "参数错误：参数只能是0或1，0代表关闭，1代表打开");
                return new iResponse(resultList, errorCode);
            }

            string id = "HTSEL";
            string parameters;

            // Each accepted status maps to one fixed parameter text, sent as it stands.
            if (status == 0)
            {
                parameters = "55AA";
            }
            else
            {
                parameters = "AA55";
            }

            int info = 0;
            while (true)
            {
                // Every attempt sends the same parameter; only an OK reply ends the loop early.
                iResult result = Execute(ConST.RWMark.Write, id, parameters);
                resultList.Add(result);

                string str = string.Empty;

                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);                                      
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// 设置或切换多功能的选项
        /// </summary>
        /// <param name="item">多功能选项</param>
        /// <returns></returns>
        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            // Selects the multi-function item by its HartFunctionItem integer.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "HARTSW";
            int info = 0;
            while (true)
            {
                // Integer encoding as in the other enum setters.
                iResult result = Execute(ConST.RWMark.Write, id, ((int)item).ToString());
                resultList.Add(result);

                string str = string.Empty;

                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }
        /// <summary>
        /// 读取HART仪器值及外接表值
        /// </summary>
        /// <returns></returns>
        public iResponse<Data.ValsaRel.HartFunctionValue> GetHartFunctionValue()
        {
            // Reads two value-unit pairs: the transmitter value and the calibrator value.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            Data.ValsaRel.HartFunctionValue value = Data.ValsaRel.HartFunctionValue.Empty;

            string id = "MVAL";
            int info = 0;

            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);

                string[] str = new string[] { };
                double doubleTemp1 = double.NaN;
                double doubleTemp2 = double.NaN;

                // First tries four fields: transmitter value, transmitter unit, calibrator value,
                // calibrator unit.
                if (AnalyseResult(out str, out errorCode, result, id, 8, 4, 4))
                {
                    // Both numbers must parse; the unit texts are kept as sent.
                    if (iAnalyzer.ICStringToDouble(str[0], out doubleTemp1) && iAnalyzer.ICStringToDouble(str[2], out doubleTemp2))
                    {
                        value.Transmitter = new ValueAndUnit(doubleTemp1, str[1]);
                        value.Calibration = new ValueAndUnit(doubleTemp2, str[3]);
                        return new iResponse<Data.ValsaRel.HartFunctionValue>(resultList, value);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                else if (errorCode == iErrorCode.Fault2001)
                {
                    if (AnalyseResult(out str, out errorCode, result, id, 7, 4, 3))
                    {
                        // The middle field holds the first unit and the second value separated by
                        // spaces. Runs of spaces are collapsed to one before splitting.
                        str[1] = str[1].Trim();
                        while (str[1].Contains("  ")) str[1] = str[1].Replace("  ", " ");
                        string[] unit=str[1].Split(' ');
                        if (unit.Length < 2)
                        {
                            errorCode = iErrorCode.Fault3001;
                        }
                        else
                        {
                            // Fields "4.000", "mA   12.50", "kPa" are rearranged to 4.000 mA for
                            // the transmitter and 12.50 kPa for the calibrator.
                            string[] temp = { str[0], unit[0], unit[1], str[2] };
                            if (iAnalyzer.ICStringToDouble(temp[0], out doubleTemp1) && iAnalyzer.ICStringToDouble(temp[2], out doubleTemp2))
                            {
                                value.Transmitter = new ValueAndUnit(doubleTemp1, temp[1]);
                                value.Calibration = new ValueAndUnit(doubleTemp2, temp[3]);
                                return new iResponse<Data.ValsaRel.HartFunctionValue>(resultList, value);
                            }
                            errorCode = iErrorCode.Fault3001;
                        }
                    }
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Data.ValsaRel.HartFunctionValue>(resultList, errorCode);
        }

        /// <summary>
        /// Reads the HART connection state as one field.
        /// </summary>
        public iResponse<OpenCloseState> GetHartConnState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "HARTSTA";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    // Exact match without trimming: "1" is Open, "0" is Close, and anything else
                    // is Fault3001.
                    if (str == "1")
                    {
                        return new iResponse<OpenCloseState>(resultList, OpenCloseState.Open);
                    }
                    else if (str == "0")
                    {
                        return new iResponse<OpenCloseState>(resultList, OpenCloseState.Close);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<OpenCloseState>(resultList, errorCode);
        }

        /// <summary>
        /// Writes the switch work type as its SwitchWorkType integer.
        /// </summary>
        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "MSWI";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id,((int)type).ToString());
                resultList.Add(result);

                string str = string.Empty;

                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads four fields: pressure value, pressure unit, switch state "0"/"1" and trigger flag
        /// "0"/"1".
        /// </summary>
        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            SwitchTriggerValue value = SwitchTriggerValue.Empty;

            string id = "RSWI";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read,id);
                resultList.Add(result);

                string[] str = new string[] { };
                if (AnalyseResult(out str, out errorCode, result,id,7,3,4))
                {
                    bool isCorrect = true;
                    double doubleTemp = double.NaN;
                    if(iAnalyzer.ICStringToDouble(str[0], out doubleTemp) && PressureUnit.IsUnit(str[1]))
                    {
                        // The unit is checked with PressureUnit.IsUnit but parsed with Unit.Parse.
                        value.PressureValue = new Pressure(doubleTemp, Unit.Parse(str[1]));
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        isCorrect = false;
                    }

                    // All three checks run even after one has failed, so errorCode ends with the
                    // last failing check's code.
                    if(str[2].Equals("0"))
                        value.SwitchState = OpenCloseState.Close;
                    else if(str[2].Equals("1"))
                        value.SwitchState = OpenCloseState.Open;
                    else
                    {
                        errorCode = iErrorCode.Fault2003;
                        isCorrect = false;
                    }

                    // A bad trigger field reports Fault2003 even if the pressure field also
                    // failed.
                    if (str[3].Equals("0"))
                        value.IsTrigger = false;
                    else if (str[3].Equals("1"))
                        value.IsTrigger = true;
                    else
                    {
                        errorCode = iErrorCode.Fault2003;
                        isCorrect = false;
                    }

                    // Returns only when every field was valid; otherwise the next attempt starts
                    // with the value already partly filled from this one.
                    if (isCorrect)
                        return new iResponse<SwitchTriggerValue>(resultList, value);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<SwitchTriggerValue>(resultList, errorCode);
        }

        /// <summary>
        /// Unlocks the switch trigger state with a parameterless write.
        /// </summary>
        public iResponse UnlockSwitchTriggerState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "MSTIO";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id);
                resultList.Add(result);

                string str = string.Empty;

                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Deletes logging files with a parameterless write.
        /// </summary>
        public iResponse DeleteLoggingFile()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "FDELA";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Write,id);
                resultList.Add(result);

                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result,id,4,3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads logging data with a request policy that takes the caller's idle timeout.
        /// </summary>
        public iResponse<string> GetLoggingStr(int fileIndex, int receiveIdleTimeOut)
        {
            string result = string.Empty;
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "FRDO:" + fileIndex.ToString() + 1.ToString();
            int info = 0;
            while (true)
            {
                // The policy keeps the instance Policy's request timeout, try count and end
                // marker, and only the idle timeout comes from the argument.
                iResult iR = Execute(new iPolicy(Policy.RequestTimeOut, receiveIdleTimeOut, Policy.TryCount, Policy.Eof), ConST.RWMark.Read, id);
                if (iR.IsCorrect)
                {
                    // The reply text is returned as it is, without AnalyseResult and without an OK
                    // check.
                    result += iR.GetResultString();
                    return new iResponse<string>(resultList,result);
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(resultList, errorCode);
        }

        /// <summary>
        /// Puts the device into firmware download mode.
        /// </summary>
        public iResponse SetFirmwareDownLoadMode()
        {
            iErrorCode errorCode = new iErrorCode();

            List<iResult> resultList = new List<iResult>();
            string id = "ISP";
            int info = 0;
            // Sets the shared RetryCount to 2 for this command, allowing up to three attempts.
            RetryCount = 2;
            while (true)
            {
                iResult iR = Execute(ConST.RWMark.Write, id);
                resultList.Add(iR);
                string strTemp = string.Empty;
                if (AnalyseResult(out strTemp, out errorCode, iR, id, 4, 3))
                {
                    // The reply must be exactly OK here, not merely contain it.
                    if (strTemp == "OK")
                    {
                        // RetryCount is set to 0 on both exits, so later commands on this instance
                        // make a single attempt each until it is changed again.
                        RetryCount = 0;
                        return new iResponse(resultList);
                    }
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            RetryCount = 0;
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Enables the offset by sending "1", the value and "10".
        /// </summary>
        public override iResponse SetOffset(double value)
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OHCEN";

            int info = 0;
            while (true)
            {
                // The value is written with four decimals in the invariant culture: 0.5 becomes
                // "0.5000" and -1.23456 becomes "-1.2346".
                iResult result = Execute(ConST.RWMark.Write, id, "1", value.ToString("F4", System.Globalization.CultureInfo.InvariantCulture), "10");
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Same command as SetOffset with "0", "0" and "10".
        /// </summary>
        public override iResponse CloseOffset()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OHCEN";
            int info = 0;
            while (true)
            {
                // Zeros in the first two positions take the place of the enable flag and the
                // value.
                iResult result = Execute(ConST.RWMark.Write, id, "0", "0", "10");
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Reads the offset state and succeeds only when the returned field contains 1. It returns
        /// no value, so with the offset off the call ends in Fault3002 after all attempts.
        /// </summary>
        public override iResponse GetOffsetState()
        {
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string id = "OHCEN";
            int info = 0;
            while (true)
            {
                iResult result = Execute(ConST.RWMark.Read, id);
                resultList.Add(result);
                string str = string.Empty;
                if (AnalyseResult(out str, out errorCode, result, id, 6, 3))
                {
                    // Any field text that contains the character 1 passes, not only "1" itself.
                    if (str.Contains("1"))
                        return new iResponse(resultList);
                    errorCode = iErrorCode.Fault3002;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(resultList, errorCode);
        }

        /// <summary>
        /// Writes a full calibration data set back to the device through a helper that matches its
        /// method type.
        /// </summary>
        public iResponse ResumeAllPressureCalData(Data.Common.AllPressureCalData allData)
        {
            // Null input returns Fault4000 without any request.
            if (allData == null)
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }

            // The traditional method type is handled by PGCTradCalBase, and the multi type by
            // PGCMulTCalBase.
            if (allData.MethodType == PressureCalMethodType.PressurePoint_AD_RS_LC_TC)
            {
                // The helper shares this device's CommInstance and makes up to four attempts per
                // command because its RetryCount is 3.
                PGCTradCalBase pgc = new PGCTradCalBase(CommInstance);
                pgc.RetryCount = 3;
                return pgc.ResumeAllPressureCalData_AD_RS_LC_TC(allData.GetAllCalibrateData_AD_RS_LC_TC());
            }
            else if (allData.MethodType == PressureCalMethodType.Multi_AD_RS_LC_TC)
            {
                // Same arrangement for the multi layout; any other method type gives Fault4000.
                PGCMulTCalBase pgc = new PGCMulTCalBase(CommInstance);
                pgc.RetryCount = 3;
                return pgc.ResumeAllPressureCalData_AD_RS_MT(allData.GetAllCalibrateData_AD_RS_MT());
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// 支持Tradition和Multi两种校准方式
        /// 只有校准开始后读取的有效，类似CON-CAL中PCon_Cal_SetStandardPressure，无效的项目返回null
        /// 从P210起已校准点返回0，未校准点返回1，作为比较CON-CAL与PGC时用
        /// </summary>
        /// <returns></returns>
        public iResponse<Data.Common.AllPressureCalData> GetAllPressureCalData()
        {
            // Reads every stored calibration point, choosing the data layout from the firmware
            // major version.
            List<iResult> resultList = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();


            int info = 0;
            while (true)
            {
                // The version read comes first in each attempt, so a version failure repeats
                // before any data is read.
                iResponse<iVersion> ver = GetiVersion();
                resultList.AddRange(ver.Content);
                if (ver.IsCorrect)
                {
                    iResponse<Data.Common.AllPressureCalData> allData;
                    
                    // Major version 4 selects the multi layout through PGCMulTCalBase; every other
                    // major version selects the traditional one. Either result is wrapped in
                    // AllPressureCalData.
                    if (ver.Result.MajorVersion == 4)
                    {
                        // A new helper is created on each attempt; its RetryCount is not set here,
                        // unlike in ResumeAllPressureCalData.
                        PGCMulTCalBase pgc = new PGCMulTCalBase(CommInstance);

                        iResponse<Data.Common.AllPressureCalData_AD_RS_MT> all_AD_RS_MT = pgc.GetAllPressureCalData_AD_RS_MT();
                        if (all_AD_RS_MT.IsCorrect)
                            allData = new iResponse<Data.Common.AllPressureCalData>(all_AD_RS_MT.Content,new Data.Common.AllPressureCalData(all_AD_RS_MT.Result));
                        else
                            allData = new iResponse<Data.Common.AllPressureCalData>(all_AD_RS_MT.Content,all_AD_RS_MT.ErrorCode);
                        // The data exchanges are appended after the version exchanges.
                        resultList.AddRange(allData.Content);
                    }
                    else
                    {
                        PGCTradCalBase pgc = new PGCTradCalBase(CommInstance);
                        iResponse<Data.Common.AllPressureCalData_AD_RS_LC_TC> all_AD_RS_LC_TC = pgc.GetAllPressureCalData_AD_RS_LC_TC();
                        if (all_AD_RS_LC_TC.IsCorrect)
                            allData = new iResponse<Data.Common.AllPressureCalData>(all_AD_RS_LC_TC.Content, new Data.Common.AllPressureCalData(all_AD_RS_LC_TC.Result));
                        else
                            allData = new iResponse<Data.Common.AllPressureCalData>(all_AD_RS_LC_TC.Content, all_AD_RS_LC_TC.ErrorCode);
                        resultList.AddRange(allData.Content);
                    }

                    // Success returns the accumulated Content of every attempt.
                    if (allData.IsCorrect)
                    {
                        return new iResponse<Data.Common.AllPressureCalData>(resultList, allData.Result);
                    }
                    else
                    {
                        if (allData.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse<Data.Common.AllPressureCalData>(resultList, allData.ErrorCode);
                        errorCode = allData.ErrorCode;
                    }
                }
                else
                {
                    // A version Fault0000 returns at once; other version errors lead to another
                    // full attempt.
                    if (ver.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse<Data.Common.AllPressureCalData>(resultList, ver.ErrorCode);
                    errorCode = ver.ErrorCode;
                }
                info++;
                if (info > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);

            }
            return new iResponse<Data.Common.AllPressureCalData>(resultList, errorCode);
        }

        #region 错误代码转换
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            // Looks up the description for the code in FaultIDConverter.FaultDictionary; an
            // unknown code keeps its code with an empty description.
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            else
                return new iErrorCode(code, string.Empty);
        }
        #endregion

        #region 实现基类函数

        /// <summary>
        /// Reports whether a compatible device answers.
        /// </summary>
        public override bool IsExist()
        {
            // True only when the version read succeeds and isPGC accepts the whole version text;
            // any failure, including exhausted retries, gives false.
            iResponse<string> result = GetVersion();
            if (result.IsCorrect)
                if (isPGC(result.Result))
                    return true;
            return false;
        }

        /// <summary>
        /// Reports success without contacting the device.
        /// </summary>
        public override bool Test()
        {
            return true;
        }

        public override string GetName()
        {
            // On success the device type also becomes Name; on failure an empty string is returned
            // and Name is left as it was.
            iResponse<string> result = GetDevType();
            if (result.IsCorrect)
            {
                Name = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// On success the serial number is stored in SN; on failure an empty string is returned and
        /// SN is unchanged.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> result = GetCode();
            if (result.IsCorrect)
            {
                SN = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }

        public virtual bool isPGC(string versionPrefix)
        {
            // The text is upper-cased and the marker is searched anywhere in it, so letter case
            // and surrounding text do not matter. Being virtual, the test can be replaced in a
            // derived class.
            if (versionPrefix.ToUpper().Contains("CONST273"))
                return true;
            else
                return false;
        }
        #endregion
    }

    
}
