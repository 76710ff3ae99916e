/*
 * Sends text commands to a pressure instrument and parses its replies, covering identity, display,
 * pressure, temperature, calibration, linear correction, offset, filtering and open-collector
 * outputs. Most methods follow one loop. They build a command name and parameters, call an Execute
 * overload from the base class, pass the raw iResult to AnalyseResult to get reply fields and an
 * error code, then check the fields. They either return or sleep RetryTimeSpan and try again until
 * RetryCount is exceeded. Every attempt's iResult is collected and handed back inside the returned
 * iResponse, so callers see all exchanges. Composite methods chain these single-command methods in
 * a fixed order, merge their exchange lists and stop at the first failed step. State kept on the
 * object includes the lazily built IpmDevice and the Name, SN and Address values that some methods
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data;
using Selbera.Domain;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Commander.ConST;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Thermology;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Data.DPGW;
using System.Globalization;
using System.Threading;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Every public operation here is a command exchange through the base class's Execute and
    /// AnalyseResult helpers. No device readings are cached on the object; only Name and SN are
    /// stored, by GetName and GetSN, and Address is stored by SetAdress.
    /// </summary>
    [Serializable]
    public class DPGW : ConSTBaseDevice,
                        IVersionReadable, IVersionStringReadable, IDevTypeModifiable,
                        ISerialNumberModifiable, IManufactureDateModifiable,

                        IContinuousUploadable, IKeyboardLockable, IBackLightingSettable, IResettable,
                        IPressureMeasurementReadable,
                        IPressureRangeReadable, IPressureUnitModifiable, IPressureZeroable,
                        IPressureTypeModifiable,
                        ITemperatureMeasureValueReadable
    {
        #region Sub Class

        /// <summary>
        /// Stays null until IpmDevice is first read; after that it holds the one DPSBase built over
        /// this object's own CommInstance.
        /// </summary>
        DPSBase _IPM;
        /// <summary>
        /// Taken only while _IPM is being created; no command method locks it, so it does not order
        /// traffic on the shared link.
        /// </summary>
        object _Lock = new Object();
        public DPSBase IpmDevice
        {
            get
            {
                // Double-checked creation: the outer test avoids taking the lock on every read,
                // and the second test inside the lock stops two threads that both saw null from
                // each building a DPSBase.
                if (_IPM == null)
                {
                    lock (_Lock)
                    {
                        if (_IPM == null)
                        {
                            // The sub-device is given this object's CommInstance, so its commands
                            // and this object's commands travel over the same link.
                            _IPM = new DPSBase(this.CommInstance);
                            // Set once, right after construction; later reads return the same
                            // object, so an address changed on it by a caller stays changed.
                            _IPM.Address = 129;
                        }
                    }
                }
                return _IPM;
            }
        }




        #endregion

        #region CTor
        /// <summary>
        /// Each constructor hands its link details to the base class and then calls
        /// ConstructDefaultInfo, so the default settings and Name are in place whichever
        /// constructor is used.
        /// </summary>
        public DPGW(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Two-argument form; the connection-oriented choice is left to the matching base
        /// constructor.
        /// </summary>
        public DPGW(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// The caller's serial line settings go to the base constructor; ConstructDefaultInfo then
        /// registers the fixed defaults as a separate call.
        /// </summary>
        public DPGW(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Passes the same 9600 baud, 8 data bits, two stop bits, no parity values that
        /// ConstructDefaultInfo registers, so a change to the defaults has to be made in both
        /// places.
        /// </summary>
        public DPGW(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Takes a ready CommSettings object and otherwise behaves like the other constructors.
        /// </summary>
        public DPGW(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing client, which lets several device objects share one link in the same
        /// way IpmDevice shares CommInstance.
        /// </summary>
        public DPGW(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after the base constructor in every constructor; Name starts as DPGW and is
        /// replaced only when GetName succeeds.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));


            this.Name = "DPGW";
        }

        #endregion


        #region IVersionReadable Members
        /// <summary>
        /// 获取版本
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion()
        {
            // Every exchange of every attempt is appended here and returned inside the iResponse,
            // whether the method ends in success or not.
            List<iResult> result = new List<iResult>();
            // AnalyseResult overwrites this on each attempt, so after the loop it holds the error
            // from the last attempt, not the first.
            iErrorCode errorCode = new iErrorCode();

            string command = "OVER";
            // The counter grows after each failed attempt and the loop stops once it exceeds
            // RetryCount. With RetryCount 2 there are three attempts and two RetryTimeSpan sleeps;
            // with RetryCount 0 there is one attempt and no sleep. The same counting is used by
            // every retry loop in this class.
            int retryCount = 0;
            while (true)
            {
                // This Execute overload takes no address or policy, unlike the calls elsewhere
                // that pass 129 or an iPolicy.
                iResult xResult = this.Execute(ConST.RWMark.Read, command);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    iVersion versionInfo = iAnalyzer.SELVENOVersionToiVersion(response);
                    // A reply that parses but whose prefix lacks DPG1 returns at once with
                    // Fault3001 and the parsed version; no further attempt is made, because the
                    // method returns inside the loop.
                    if (IsDpgwVersion(versionInfo.Prefix))
                    {
                        return new iResponse<iVersion>(result, versionInfo);
                    }
                    else
                    {
                        return new iResponse<iVersion>(result, iErrorCode.Fault3001, versionInfo);
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // Reached only when AnalyseResult rejected every attempt; iVersion.Empty is returned
            // as the value on this path.
            return new iResponse<iVersion>(result, errorCode, iVersion.Empty); ;


        }
        /// <summary>
        /// 获取版本字符串，用在连接时获取版本
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetVersion()
        {
            // Same OVER exchange as GetiVersion, but the raw field is returned with no prefix
            // check; IsExist applies IsDpgwVersion to this string itself.
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OVER";
            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    return new iResponse<string>(result, response);
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // No default value is supplied here, unlike GetiVersion, so Result is whatever
            // iResponse<String> holds for a failed response.
            return new iResponse<String>(result, errorCode); ;
        }
        #endregion

        #region IDevTypeModifiable Members
        /// <summary>
        /// 获取设备型号
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetDevType()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // The first OTYPE reply that AnalyseResult accepts is returned unchanged; GetName
            // copies it into Name.
            string command = "OTYPE";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    return new iResponse<string>(result, response);
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(result, errorCode); ;
        }
        /// <summary>
        /// 设置设备型号
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetDevType(String type)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OTYPE";
            // The leading 724 is fixed and sent before the caller's model text on every attempt.
            string[] param = new string[] { "724", type };

            int retryCount = 0;
            while (true)
            {
                // Uses an explicit iPolicy instead of the plain Execute path most writes take, so
                // its numbers affect this command only.
                iResult xResult = Execute(new iPolicy(5000, 200,1), RWMark.Write, command, param);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        // A reply that parses but lacks OK is recorded as Fault3002 and the write
                        // is sent again. The test is a substring check, so the reply only has to
                        // include OK somewhere.
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        #endregion

        #region ISerialNumberModifiable Members

        public iResponse<String> GetSerialNumber()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // OCODE read; GetCode and, through it, GetSN both end up here.
            string command = "OCODE";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    return new iResponse<string>(result, response);
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(result, errorCode); ;
        }

        public iResponse SetSerialNumber(String code)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OCODE";

            int retryCount = 0;
            while (true)
            {
                // The code string is sent as the single parameter exactly as given; nothing checks
                // its length or characters before sending.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, code);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }


                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        #endregion

        #region IManufactureDateModifiable Members

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse SetSystemTime(DateTime time)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "ORTC";

            int retryCount = 0;
            while (true)
            {
                // Builds a twelve-digit text of year, month, day, hour, minute and second. The
                // year text loses its first two characters and every other part is padded to two
                // digits, so hour 9, minute 5 and second 7 end the text with 090507.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, time.Year.ToString().Remove(0, 2) + time.Month.ToString("00") + time.Day.ToString("00")
                    + time.Hour.ToString("00") + time.Minute.ToString("00") + time.Second.ToString("00"));//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemTime()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "ORTC";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    string subresult = response.Remove(0, 6);
                    // The first six reply characters are dropped and colons are inserted after the
                    // second and fourth remaining digits, so a remainder of 143005 becomes
                    // 14:30:05. TryParse on a time-only text gives today's date on this computer
                    // with that time, so only the time of day comes from the device. Remove needs
                    // at least six characters in the reply.
                    string realresult = subresult.Insert(2, ":").Insert(5, ":");

                    DateTime date = DateTime.MinValue;
                    if (DateTime.TryParse(realresult, out date))
                    {
                        return new iResponse<DateTime>(result, date);
                    }
                    else
                    {
                        // An unparsable time is recorded as Fault3001 and the read is repeated
                        // like a transport failure.
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<DateTime>(result, errorCode); ;
        }
        /// <summary>
        /// 获取制造日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OPRDA";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    DateTime date = DateTime.MinValue;
                    // The reply is parsed with DateTime.TryParse under the current culture; a
                    // failure is Fault3001 and the read is repeated.
                    if (DateTime.TryParse(response, out date))
                    {
                        return new iResponse<DateTime>(result, date);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<DateTime>(result, errorCode); ;
        }
        /// <summary>
        /// 设置制造日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetManufactureDate(DateTime date)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OPRDA";

            int retryCount = 0;
            while (true)
            {
                // Only the date part is sent, as yyyy-MM-dd; the time of day in the argument is
                // ignored.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, date.ToString("yyyy-MM-dd"));//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        #endregion

        #region IContinuousUploadable Members
        /// <summary>
        /// 开始或停止连续回读
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OCONT";

            int retryCount = 0;
            while (true)
            {
                // The enum's integer value is sent as text, so the values on the wire follow
                // OpenCloseState's numbering; StartContinuousUpload and StopContinuousUpload only
                // choose On or Off.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, ((int)state).ToString());//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse StartContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.On);
        }

        public iResponse StopContinuousUpload()
        {
            return SetContinuousUploadState(OpenCloseState.Off);
        }

        #endregion        

        #region IKeyboardLockable Members

        public iResponse SetKeyboardState(OpenCloseState state)
        {

            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OKEY";

            int retryCount = 0;
            while (true)
            {
                // Unlike the other OpenCloseState writes, which send the enum's integer, this one
                // maps On to 0 and Off to 1.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, state == OpenCloseState.On ? "0" : "1");//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// Lock is passed as Off, so the device receives 1; UnlockKeyboard passes On and sends 0.
        /// </summary>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Off);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.On);
        }
        #endregion

        #region IBackLightingSettable Members

        public iResponse SetBackLightingState(OpenCloseState state)
        {

            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OBLAC";

            int retryCount = 0;
            while (true)
            {
                // Sends the enum's integer directly, unlike SetKeyboardState's explicit 0 or 1
                // mapping.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, ((int)state).ToString());//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        public iResponse OpenBackLighting()
        {
            return SetBackLightingState(OpenCloseState.On);
        }

        public iResponse CloseBackLighting()
        {
            return SetBackLightingState(OpenCloseState.Off);
        }
        #endregion

        #region IResettable Members

        public iResponse Reset()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "ORPP";

            int retryCount = 0;
            while (true)
            {
                // ORPP write with no parameters; success needs OK in the reply, and nothing on
                // this object is cleared.
                iResult xResult = this.Execute(ConST.RWMark.Write, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        #endregion

        #region IPressureMeasurementReadable Members
        
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "MRMD";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                // MRMD is asked for an array of fields: responses[0] is parsed as the value and
                // responses[1] as the unit. GetPressureUnit reads the same reply with different
                // AnalyseResult numbers.
                string[] responses = new string[] { };
                //Execute ConST Command 
                if (AnalyseResult(out responses, out errorCode, xResult, command, 5, 3, 2))
                {
                    //校验返回值
                    bool isResultOk = true;
                    double pressureValue = double.NaN;
                    // A failed number parse is held in isResultOk and judged only after the unit
                    // test, so a valid number and a known unit are both required; either failure
                    // gives Fault3001 and another attempt.
                    if (!iAnalyzer.ICStringToDouble(responses[0], out pressureValue))
                        isResultOk = false;
                    if (PressureUnit.IsUnit(responses[1]))
                    {
                        if (isResultOk)
                            return new iResponse<Pressure>(result, new Pressure(pressureValue, PressureUnit.Parse(responses[1])));
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Pressure>(result, errorCode); ;
        }

        public iResponse<double> GetSensorPressure()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "MRMK";

            int retryCount = 0;
            while (true)
            {
                // Sent to address 129 with the object's CmdPostfixs and one empty parameter,
                // whereas GetPressure uses the plain Execute overload.
                iResult xResult = this.Execute(129, ConST.RWMark.Read, command
                    ,this.CmdPostfixs,new string[]{""});//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 5,4))
                {
                    //校验返回值
                    bool isResultOk = true;
                    double pressureValue = double.NaN;
                    // Same MRMK exchange as GetSensorPowerSupplyValue. The two methods differ only
                    // in the last AnalyseResult number, 4 here and 3 there, so each returns a
                    // different field of the same reply.
                    if (!iAnalyzer.ICStringToDouble(response, out pressureValue))
                        isResultOk = false;
                    if(isResultOk)
                       return new iResponse<double>(result, pressureValue);
                    else
                        errorCode = iErrorCode.Fault3001;  

                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<double>(result, errorCode);
        }


        public iResponse<double> GetSensorPowerSupplyValue()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "MRMK";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(129, ConST.RWMark.Read, command
                    , this.CmdPostfixs,new string[]{""});//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command                
                if (AnalyseResult(out response, out errorCode, xResult, command, 5, 3))
                {
                    //校验返回值
                    bool isResultOk = true;
                    // The local keeps the name pressureValue but holds the MRMK field that
                    // AnalyseResult returned for 5, 3.
                    double pressureValue = double.NaN;
                  
                    if (!iAnalyzer.ICStringToDouble(response, out pressureValue))
                        isResultOk = false;
                    if (isResultOk)
                        return new iResponse<double>(result, pressureValue);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<double>(result, errorCode);
        }
        #endregion

        #region IPressureRangeReadable Members

        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "ORAN";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                // Fields are read in the order maximum, minimum, unit, and PressureRange receives
                // them in that same order.
                string[] response = new string[] { };
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 6, 3, 3))
                {
                    //校验返回值
                    bool isResultOk = true;
                    double maxValue = double.NaN;
                    double minValue = double.NaN;
                    // With the short-circuit, minValue stays NaN when the maximum fails; the
                    // result is rejected either way.
                    if (!iAnalyzer.ICStringToDouble(response[0], out maxValue)
                        || !iAnalyzer.ICStringToDouble(response[1], out minValue))
                    {
                        isResultOk = false;
                    }
                    // Parse is called directly, without the IsUnit check that GetPressure uses;
                    // the result is rejected when it equals PressureUnit.unknown.
                    Unit unit = PressureUnit.Parse(response[2]);
                    if (unit == PressureUnit.unknown)
                        isResultOk = false;
                    if (isResultOk)
                        return new iResponse<PressureRange>(result, new PressureRange(maxValue, minValue, unit));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(result, errorCode);
        }

        public iResponse<PressureRange> GetPressureRangeFromRaw()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "ORAN";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);
                byte[] data = xResult.Data;
                string tempResult = xResult.GetResultString();
                // If the reply text does not start with 001 but contains it, everything before the
                // first 001 is cut off, so xx001… becomes 001…; a reply with no 001 passes on
                // unchanged.
                if (!tempResult.StartsWith("001"))
                {
                    int index = tempResult.IndexOf("001");
                    if (index >= 0)
                    {
                        tempResult = tempResult.Substring(index);
                        // The shortened text is turned back into bytes with the connection's own
                        // encoding before it is wrapped again.
                        data = this.CommInstance.Settings.Encoding.GetBytes(tempResult);
                    }
                }
                // The new iResult keeps the original command and policy but carries the trimmed
                // bytes into AnalyseResult, while the list returned to the caller holds the
                // untrimmed xResult.
                iResult trimmedResult = new iResult(xResult.CommInstance, xResult.Command, xResult.Policy, data);
                string[] response = new string[] { };
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode,trimmedResult, command, 6, 3, 3))
                {
                    //校验返回值
                    bool isResultOk = true;
                    double maxValue = double.NaN;
                    double minValue = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(response[0], out maxValue)
                        || !iAnalyzer.ICStringToDouble(response[1], out minValue))
                    {
                        isResultOk = false;
                    }
                    Unit unit = PressureUnit.Parse(response[2]);
                    if (unit == PressureUnit.unknown)
                        isResultOk = false;
                    if (isResultOk)
                        return new iResponse<PressureRange>(result, new PressureRange(maxValue, minValue, unit));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(result, errorCode);
        }
        #endregion

        #region IPressureUnitModifiable Members

        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OUNIT";
            string parameter = string.Empty;
            // A unit with no entry in UnitStringDictionary returns Fault4000 before any traffic,
            // so the response carries an empty exchange list.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                parameter = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(result, iErrorCode.Fault4000);

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Write, command, parameter);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse<Unit> GetPressureUnit()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "MRMD";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);
                result.Add(xResult);

                // Reuses MRMD, the pressure read, and keeps only the unit field; that field must
                // pass IsUnit before Parse is applied.
                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 5, 4))
                {
                    //校验返回值
                    if (PressureUnit.IsUnit(response))
                        return new iResponse<Unit>(result, PressureUnit.Parse(response));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // After all attempts fail the value is PressureUnit.unknown, so callers can test the
            // value as well as the error.
            return new iResponse<Unit>(result, errorCode,PressureUnit.unknown);
        }
        #endregion

        #region IPressureZeroable Members

        public iResponse PressureZero()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OZERO";

            int retryCount = 0;
            while (true)
            {
                // OZERO write with no parameters; success needs OK in the reply.
                iResult xResult = this.Execute(ConST.RWMark.Write, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse CancelPressureZero()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // The cancel uses MZERO, a different command from PressureZero's OZERO; the three
            // PCal_Cal* sequences call this before PCal_Start_Factory.
            string command = "MZERO";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Write, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        #endregion

        #region IPressureTypeModifiable Members

        public iResponse<PressureType> GetPressureType()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "ORAN";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                // Reads ORAN like GetPressureRange but asks AnalyseResult with 7, 6 for a single
                // field. That field is trimmed and upper-cased before it is compared with G, A and
                // D, so a lower-case g is accepted.
                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 7, 6))
                {
                    //校验返回值
                    if (response.Trim().ToUpper() == "G")
                        return new iResponse<PressureType>(result, PressureType.G);
                    else if (response.Trim().ToUpper() == "A")
                        return new iResponse<PressureType>(result, PressureType.A);
                    else if (response.Trim().ToUpper() == "D")
                        return new iResponse<PressureType>(result, PressureType.D);
                    else
                        errorCode = iErrorCode.Fault2003;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // The cast value (PressureType)(-1) is returned after every attempt fails; it is not
            // one of the three values returned on success.
            return new iResponse<PressureType>(result, errorCode, (PressureType)(-1));
        }

        public iResponse SetPressureType(PressureType type)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                // Skips the ConST command builder: the whole frame is text made of a fixed 242
                // prefix, W, OSENS and the enum name, ended by a NUL character. PressureType.G
                // therefore sends 242:W:OSENS:G followed by NUL. The method has its own iPolicy
                // values.
                iResult xResult = Execute(new iTextCommand("242:W:OSENS:" + type.ToString() + "\0"), new iPolicy(500,50,3));
                result.Add(xResult);

                // OSENS is written out for AnalyseResult because this method has no command
                // variable.
                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, "OSENS", 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        #endregion

        #region ITemperatureMeasureValueReadable Members

        public iResponse<Temperature> GetTemperature()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OTEMP";

            int retryCount = 0;
            while (true)
            {
                // OTEMP is read with a 0 parameter and the first field is parsed. The unit is
                // fixed to Celsius here and is not taken from the reply.
                iResult xResult = this.Execute(ConST.RWMark.Read, command, "0");//Execute ConST Command 
                result.Add(xResult);

                string[] response = new string[] { };
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 5, 3, 1))
                {
                    //校验返回值
                    bool isResultOk = true;
                    // The local named pressureValue holds the temperature.
                    double pressureValue = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(response[0], out pressureValue))
                        isResultOk = false;
                    if (isResultOk)
                        return new iResponse<Temperature>(result, new Temperature(pressureValue, TemperatureUnit.C));
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Temperature>(result, errorCode); ;
        }
        #endregion



        #region 仪表特定方法
        public iResponse<string> GetCode()
        {
            // Alias for GetSerialNumber; GetSN uses this name.
            return GetSerialNumber();
        }

        public iResponse SetCode(string code)
        {
            // Alias for SetSerialNumber with the same OCODE write.
            return SetSerialNumber(code);
        }

        /// <summary>
        /// 设置内部信息(SN,type)
        /// </summary>
        /// <param name="InterSN"></param>
        /// <param name="interType"></param>
        /// <returns></returns>
        public iResponse SetInternalInfo(string InterSN, string interType)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "TAG";
            // Packs both values into one parameter with a trailing comma, so A1 and B2 give
            // SN=A1,Type=B2,. The leading 40 is fixed. No escaping is done, so a comma or equals
            // sign inside either value is sent unchanged.
            string[] parameters = new string[] { "40", "SN=" + InterSN + ",Type=" + interType + "," };

            int retryCount = 0;
            while (true)
            {
                // Goes through the plain Execute overload, while GetInternalSN and SetInternalSN
                // name address 129 explicitly.
                iResult xResult = Execute(RWMark.Write, command, parameters);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 获取内部SN号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetInternalSN()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "TAG";

            int retryCount = 0;
            while (true)
            {
                // Builds the ConST command by hand so it can target address 129 with the link's
                // encoding and the fixed 40 parameter, and passes its own iPolicy; the first
                // accepted reply is returned unchanged.
                iResult xResult = this.Execute(new iConSTCommand(129, RWMark.Read, command, this.CmdPostfixs, this.CommInstance.Settings.Encoding,"40"),new iPolicy(1000,200,1));
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    return new iResponse<string>(result, response);
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(result, errorCode); ;
        }

        /// <summary>
        /// 设置内部SN号
        /// </summary>
        /// <returns></returns>
        public iResponse SetInternalSN(string ingternalSN)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "TAG";
            string[] parameter = new string[] { "40", ingternalSN };

            int retryCount = 0;
            while (true)
            {
                // Same address 129 and fixed 40 as GetInternalSN, written through the
                // address-taking Execute overload with the object's CmdPostfixs.
                iResult xResult = this.Execute(129,RWMark.Write, command, this.CmdPostfixs,parameter);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public iResponse<string> GetTag(int index)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OTAG";

            int retryCount = 0;
            while (true)
            {
                // The index goes as decimal text with no range check, so any integer, negative
                // ones included, reaches the device.
                iResult xResult = this.Execute(ConST.RWMark.Read, command, index.ToString());//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    return new iResponse<string>(result, response);
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(result, errorCode); ;
        }
        /// <summary>
        /// 设置标签
        /// </summary>
        /// <param name="index"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public iResponse SetTag(int index, string tag)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OTAG";

            int retryCount = 0;
            while (true)
            {
                // Index and tag are two separate parameters; the tag text is sent as given.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, index.ToString(), tag);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        /// <summary>
        /// 设置采样速度
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public iResponse SetMeasureSpeed(MeasureSpeed speed)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "MRATE";

            int retryCount = 0;
            while (true)
            {
                // Sends the MeasureSpeed enum's integer value as text.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, ((int)speed).ToString());//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 获取采样速度
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureSpeed> GetMeasureSpeed()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "MRATE";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);
                // Unlike the other reads, this one skips AnalyseResult and decodes the raw bytes
                // as UTF-8 itself, whatever encoding the connection is set to.
                string replyText = Encoding.UTF8.GetString(xResult.Data);

                // An empty or whitespace reply returns Fault3001 at once, without another attempt.
                if (string.IsNullOrWhiteSpace(replyText))
                {
                    errorCode = iErrorCode.Fault3001;
                    return new iResponse<MeasureSpeed>(result, errorCode);
                }
                // The reply is split on colons and the fourth part, index 3, must be an integer; a
                // text such as a:b:c:8 gives 8. Fewer than four parts, or a fourth part that is
                // not an integer, returns Fault3001 at once.
                string[] println = replyText.Split(':');
                int result1 = 0;
                if (println.Length > 3 && int.TryParse(println[3], out result1))
                {
                    // 8, 3, 1, 15, 30 and 60 map to the six speeds. Any other integer reaches the
                    // retry step with errorCode unchanged.
                    if (result1 == 8)
                    {
                        return new iResponse<MeasureSpeed>(result,MeasureSpeed.Ratio8To1);
                    }
                    else if (result1 == 3)
                    {
                        return new iResponse<MeasureSpeed>(result, MeasureSpeed.Ratio3To1);

                    }
                    else if (result1 == 1)
                    {
                        return new iResponse<MeasureSpeed>(result, MeasureSpeed.Ratio1To1);

                    }
                    else if (result1 == 15)
                    {
                        return new iResponse<MeasureSpeed>(result, MeasureSpeed.Ratio1To15);

                    }
                    else if (result1 == 30)
                    {
                        return new iResponse<MeasureSpeed>(result, MeasureSpeed.Ratio1To30);

                    }
                    else if (result1 == 60)
                    {
                        return new iResponse<MeasureSpeed>(result, MeasureSpeed.Ratio1To60);

                    }
                    else
                    {
                    }
                }
                else
                {
                    errorCode = iErrorCode.Fault3001;
                    return new iResponse<MeasureSpeed>(result, errorCode);
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // Reached only when every attempt returned an unlisted integer; errorCode is then
            // still the one created before the loop.
            return new iResponse<MeasureSpeed>(result, errorCode); ;
        }

        /// <summary>
        /// 获取无线信号强度
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetWirelessSignalStrength()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "MRFDB";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    double signalStrength = double.NaN;
                    // The reply must parse with ICStringToDouble; the number comes back as a plain
                    // double with no unit attached.
                    if (iAnalyzer.ICStringToDouble(response, out signalStrength))
                        return new iResponse<double>(result, signalStrength);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<double>(result, errorCode); ;
        }

        /// <summary>
        /// 获取电池电量
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetBatteryEnergy()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OBATV";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    double signalStrength = double.NaN;
                    // Same parse as GetWirelessSignalStrength, down to the reused local name
                    // signalStrength.
                    if (iAnalyzer.ICStringToDouble(response, out signalStrength))
                        return new iResponse<double>(result, signalStrength);
                    else
                        errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<double>(result, errorCode); ;
        }

        /// <summary>
        /// 获取键值
        /// </summary>
        /// <returns></returns>
        public iResponse<KeyValues> GetKeyValue()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OKEY";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    // The trimmed reply is matched exactly. 255 and 0 both give KeyValues.NULL,
                    // and 16, 32, 64 and 128 each select one key. Any other text, 48 for example,
                    // is Fault3001 and the read is repeated.
                    switch (response.Trim())
                    {
                        case "255": return new iResponse<KeyValues>(result, KeyValues.NULL);
                        case "0": return new iResponse<KeyValues>(result, KeyValues.NULL);
                        case "16": return new iResponse<KeyValues>(result, KeyValues.Zero);
                        case "32": return new iResponse<KeyValues>(result, KeyValues.Peak);
                        case "64": return new iResponse<KeyValues>(result, KeyValues.Units);
                        case "128": return new iResponse<KeyValues>(result, KeyValues.Power);
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // After all attempts fail the value is KeyValues.UnKnown.
            return new iResponse<KeyValues>(result, errorCode, KeyValues.UnKnown); ;
        }
        /// <summary>
        /// 清除键值
        /// </summary>
        public iResponse KeyValueZero()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OKEYC";

            int retryCount = 0;
            while (true)
            {
                // OKEYC write with no parameters; success needs OK in the reply.
                iResult xResult = this.Execute(ConST.RWMark.Write, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 获取键值，并清除，防止重复获取
        /// </summary>
        /// <returns></returns>
        public iResponse<KeyValues> GetKeyValueAndClearLastValue()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // The key is read before it is cleared, so the value returned is the one present
            // before OKEYC. Each inner call retries on its own, and this method adds no loop of
            // its own.
            iResponse<KeyValues> key = GetKeyValue();
            result.AddRange(key.Content);
            if (key.IsCorrect)
            {
                iResponse clear = KeyValueZero();
                result.AddRange(clear.Content);
                if (clear.IsCorrect)
                {
                    // When the clear fails, the key just read is dropped: the response carries
                    // UnKnown and the clear's error, with both exchange lists.
                    return new iResponse<KeyValues>(result, key.Result);
                }
                else
                {
                    errorCode = clear.ErrorCode;
                }
            }
            else
            {
                errorCode = key.ErrorCode;
            }
            return new iResponse<KeyValues>(result, errorCode, KeyValues.UnKnown); ;
        }

        /// <summary>
        /// 清空存储器
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> ClearMemoryData()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "ERAS";

            // The fixed 211273 parameter is sent with ERAS on every attempt.
            string[] parameter = new string[] { "211273" };

            int retryCount = 0;
            while (true)
            {
                // An explicit iPolicy is passed for this write only.
                iResult xResult = this.Execute(new iPolicy(5000,50,1), RWMark.Write, command, parameter);
                result.Add(xResult);

                string response = String.Empty;

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response == "OK")
                    {
                        // Success needs a reply exactly equal to OK, stricter than the substring
                        // test most writes use; anything else is Fault3001 here, not Fault3002.
                        return new iResponse<bool>(result, true);
                    }
                    else
                    {

                        errorCode = iErrorCode.Fault3001;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<bool>(result, errorCode, false); ;
        }
        /// <summary>
        /// 存储区自检
        /// </summary>
        /// <returns></returns>
        public iResponse TestATMemory()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "TSTMEM";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Write, command);//Execute ConST Command 
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response == "OK")
                    {
                        // On OK the method returns ClearAllMemoryData's response directly. The
                        // returned exchange list therefore holds only the OFDEL exchanges, not the
                        // TSTMEM one, and the outcome is the clear's outcome.
                        return this.ClearAllMemoryData();
                    }
                    else
                    {
                        // Any other reply is looked up as a device code in FaultDictionary: a
                        // known code becomes an iErrorCode with its text, an unknown one becomes
                        // Fault2003. Either way the self-test is sent again until the retries run
                        // out.
                        if (FaultIDConverter.FaultDictionary.ContainsKey(response))
                            errorCode = new iErrorCode(response,FaultIDConverter.FaultDictionary[response]);
                        else
                            errorCode = iErrorCode.Fault2003;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 清除所有故障存储区
        /// </summary>
        /// <returns></returns>
        public iResponse ClearAllMemoryData()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OFDEL";

            string[] parameter = new string[] { "218" };

            int retryCount = 0;
            while (true)
            {
                // OFDEL is sent with the fixed 218 parameter on every attempt.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, parameter);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response == "OK")
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        // A reply other than exactly OK gives Fault2003, and the write is
                        // repeated.
                        errorCode = iErrorCode.Fault2003;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        #endregion

        #region 压力校准

        /// <summary>
        /// 压力校准开始
        /// </summary>
        public iResponse PCal_Start_Factory()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // OCFS opens the factory calibration exchange; the PCal_Cal* sequences call
            // PCal_Cal_Factory and PCal_Stop_Factory after it.
            string command = "OCFS";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Write, command);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 压力校准
        /// </summary>
        /// <param name="item"></param>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public iResponse PCal_Cal_Factory(PressureCalItem item, Pressure pressure)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OCF";

            // Parameters are the item's enum name, the value passed through
            // FixedLengthRoundToString with 6, and the unit's name upper-cased, so kPa is sent as
            // KPA. The value stays in the pressure's own unit, unlike PCal_SetOneData, which
            // converts to kPa.
            string[] parameter = new string[] { item.ToString(), iAnalyzer.FixedLengthRoundToString(pressure.Value, 6), pressure.Unit.ToString().ToUpper() };

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Write, command, parameter);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 压力校准完毕
        /// </summary>
        /// <param name="isSave"></param>
        /// <returns></returns>
        public iResponse PCal_Stop_Factory(bool isSave)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OCFOK";

            // true sends 1 and false sends 0. The sequences send 0 first, and
            // PCal_SafeStopAndSave_Factory sends 1 to store the point.
            string[] parameter = new string[] { isSave ? "1" : "0" };

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Write, command, parameter);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值

                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }


        public override iResponse PCal_CalLower(Pressure p)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                // isOK records whether every earlier step of this pass succeeded. Each later step
                // runs only while it is true, so the first failure skips the rest of the pass and
                // goes to the retry step.
                bool isOK = true;

                // Each device step in this sequence is preceded by a 300 ms pause.
                Thread.Sleep(300);
                // The pass runs: stop without saving, cancel zero, start, send the point, then
                // stop and save through PCal_SafeStopAndSave_Factory. Every inner call has its own
                // retry loop, so with RetryCount 2 one step can send up to three commands per pass
                // and up to nine over the three passes.
                var tempresponse = this.PCal_Stop_Factory(false);
                result.AddRange(tempresponse.Content);
                if (!tempresponse.IsCorrect)
                {
                    // Fault0000 from any step ends the whole method at once with that code,
                    // without further passes; other codes allow another pass.
                    if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(result, tempresponse.ErrorCode);
                    else if (tempresponse.ErrorCode.Code != "1001")
                    {
                        // A stop failure whose code is 1001 is let through: errorCode is left as
                        // it was and the next step runs.
                        errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }

                }
                    

                if (isOK)
                {
                    Thread.Sleep(300);
                    // Cancels zero with MZERO before starting; a failure here ends this pass.
                    tempresponse=this.CancelPressureZero();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    // OCFS is sent only after the stop and the cancel have succeeded in this pass.
                    tempresponse = this.PCal_Start_Factory();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    // Lively is the item for this method; PCal_CalMiddle and PCal_CalUpper pass
                    // Medium and Full here and are otherwise the same.
                    tempresponse = this.PCal_Cal_Factory(PressureCalItem.Lively, p);
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    // Stores the point through the stop-with-save, start, stop-without-save chain.
                    tempresponse = this.PCal_SafeStopAndSave_Factory();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    // A one-second pause follows a fully successful pass before success is
                    // returned.
                    Thread.Sleep(1000);
                    return new iResponse(result);
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // After the last pass, the error of the most recent failed step is returned, with
            // every exchange from every pass.
            return new iResponse(result, errorCode); ;
        }
        public override iResponse PCal_CalMiddle(Pressure p)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                bool isOK = true;

                Thread.Sleep(300);
                var tempresponse = this.PCal_Stop_Factory(false);
                result.AddRange(tempresponse.Content);
                if (!tempresponse.IsCorrect)
                {
                    if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(result, tempresponse.ErrorCode);
                    else if (tempresponse.ErrorCode.Code != "1001")
                    {
                        errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }

                }
                
                if (isOK)
                {
                    Thread.Sleep(300);
                    tempresponse=this.CancelPressureZero();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    tempresponse = this.PCal_Start_Factory();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    // Same five-step sequence as PCal_CalLower, with the Medium item; the three
                    // PCal_Cal* methods repeat the sequence, so a change to the step order has to
                    // be copied to each.
                    tempresponse = this.PCal_Cal_Factory(PressureCalItem.Medium, p);
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    tempresponse = this.PCal_SafeStopAndSave_Factory();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(1000);
                    return new iResponse(result);
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        public override iResponse PCal_CalUpper(Pressure p)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                bool isOK = true;

                Thread.Sleep(300);
                var tempresponse = this.PCal_Stop_Factory(false);
                result.AddRange(tempresponse.Content);
                if (!tempresponse.IsCorrect)
                {
                    if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(result, tempresponse.ErrorCode);
                    else if (tempresponse.ErrorCode.Code != "1001")
                    {
                        errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }

                }

                
                if (isOK)
                {
                    Thread.Sleep(300);
                    tempresponse=this.CancelPressureZero();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    tempresponse = this.PCal_Start_Factory();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    // Full is the item sent here; everything else matches PCal_CalLower.
                    tempresponse = this.PCal_Cal_Factory(PressureCalItem.Full, p);
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(300);
                    tempresponse = this.PCal_SafeStopAndSave_Factory();
                    result.AddRange(tempresponse.Content);
                    if (!tempresponse.IsCorrect)
                    {
                        if (tempresponse.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, tempresponse.ErrorCode);
                        else
                            errorCode = tempresponse.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    Thread.Sleep(1000);
                    return new iResponse(result);
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        public iResponse PCal_SafeStopAndSave_Factory()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                // The order is stop with save, start again, stop without saving. No 300 ms pauses
                // come between these steps, unlike in the PCal_Cal* callers.
                bool isOK = true;
                //Stop cal ,Save and to Next
                iResponse response = this.PCal_Stop_Factory(true);
                result.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(result, response.ErrorCode);
                    else
                        errorCode = response.ErrorCode;
                    // A failed pass starts again from the saving stop, so the same point can be
                    // saved more than once across passes.
                    isOK = false;
                }

                //Start cal
                if (isOK)
                {
                    response = this.PCal_Start_Factory();
                    result.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, response.ErrorCode);
                        else
                            errorCode = response.ErrorCode;
                        isOK = false;
                    }
                }

                //Stop cal
                if (isOK)
                {
                    response = this.PCal_Stop_Factory(false);
                    result.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, response.ErrorCode);
                        else
                            errorCode = response.ErrorCode;
                        isOK = false;
                    }
                }

                if (isOK)
                {
                    // One-second pause before success is reported, on top of the pause the caller
                    // adds afterwards.
                    Thread.Sleep(1000);
                    return new iResponse(result);
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        #endregion

        /// <summary>
        /// 压力校准取消
        /// </summary>
        /// <returns></returns>
        public iResponse PCal_CancelCal_Factory()
        {
            string command = "OCFCL";
            string[] parameter = new string[] { };
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                // The :0 suffix is appended to the command text itself and the parameter array is
                // empty, while AnalyseResult is given plain OCFCL.
                iResult xResult = this.Execute(RWMark.Write, command + ":0", parameter);
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        /// <summary>
        /// 七校压力校准开始
        /// </summary>
        public iResponse PCal_Start()
        {
            // OMCFS begins the OMC* family of commands used below, which is separate from the OCF*
            // factory commands above.
            string command = "OMCFS";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Write, command);
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse PCal_SetOneData(PressureCalItem item, Pressure std, Pressure mea)
        {
            string command = "OMCRAM";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // An empty standard or measured pressure returns Fault4000 before any traffic.
            if (std.IsEmpty() || mea.IsEmpty())
                return new iResponse(result, iErrorCode.Fault4000);

            int retryCount = 0;
            while (true)
            {
                // The item goes by enum name; both pressures are converted to kPa and formatted
                // with F7 in the invariant culture, so the text has seven decimals and a dot
                // whatever culture this computer uses.
                iResult xResult = this.Execute(RWMark.Write,
                                               command,
                                               item.ToString(),
                                               std.ToUnit(PressureUnit.kPa).ToString("F7", CultureInfo.InvariantCulture),
                                               mea.ToUnit(PressureUnit.kPa).ToString("F7", CultureInfo.InvariantCulture));
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse PCal_SetOneData(PressureCalData data)
        {
            string command = "OMCRAM";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // data.IsEmpty() is the only input check; the fields are then sent as in the other
            // overload.
            if (data.IsEmpty())
                return new iResponse(result, iErrorCode.Fault4000);

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Write,
                                               command,
                                               data.CalItem.ToString(),
                                               data.Standard.ToUnit(PressureUnit.kPa).ToString("F7", CultureInfo.InvariantCulture),
                                               data.Measure.ToUnit(PressureUnit.kPa).ToString("F7", CultureInfo.InvariantCulture));
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public override iResponse<PressureCalData> PCal_GetOneData(PressureCalItem item)
        {
            string command = "OMCRAM";
            List<iResult> result = new List<iResult>();
            string[] response = new string[] { };
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Read,
                                               command,
                                               ((int)item).ToString());
                // The request carries the item's integer value, but the first reply field is
                // compared with the item's enum name, so the reply must give the name for the data
                // to be accepted.
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 7, 3, 4))
                {
                    if (response[0] == item.ToString())
                    {
                        double standard = double.NaN;
                        double measure = double.NaN;
                        Unit unit = Unit.unknown;
                        // Standard value, measured value and unit must all parse; the unit goes
                        // through TryParse, so an unknown unit text fails the read as Fault3001.
                        if (iAnalyzer.ICStringToDouble(response[1], out standard)
                            && iAnalyzer.ICStringToDouble(response[2], out measure)
                            && PressureUnit.TryParse(response[3], out unit))
                            return new iResponse<PressureCalData>(
                                            result,
                                            new PressureCalData(item, standard, measure, unit));
                    }
                    // Reached for a mismatched item or any parse failure; the read is then
                    // repeated.
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<PressureCalData>(result, errorCode); ;
        }

        public iResponse PCal_Save(bool isSave)
        {
            string command = "OMCOK";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                // isSave true sends 1 and false sends 0 with OMCOK.
                iResult xResult = this.Execute(RWMark.Write,
                                               command,
                                               isSave ? "1" : "0");
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse PCal_Effect(bool isEffected)
        {
            string command = "OMFALT";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                // Sends 1 or 0 with OMFALT; success needs OK in the reply.
                iResult xResult = this.Execute(RWMark.Write,
                                               command,
                                               isEffected ? "1" : "0");
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        #region 线性校准
        /// <summary>
        /// 是否包含线性校准数据
        /// </summary>
        /// <returns></returns>
        public iResponse LC_IsContainsLCData()
        {
            string command = "OMLSUM";
            List<iResult> result = new List<iResult>();
            string[] response = new string[] { };
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Read,
                                               command);
                result.Add(xResult);

                // OMLSUM is read as two fields; the first is the point count that LC_GetCount
                // reads.
                if (AnalyseResult(out response, out errorCode, xResult, command, 5, 3, 2))
                {
                    // The second field is the flag: 1 returns success, anything else returns
                    // Fault3003 at once, without another attempt.
                    if (response[1] == "1")
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        return new iResponse(result, iErrorCode.Fault3003);
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse LC_SetCount(int count)
        {
            string command = "OMLSUM";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // Counts below 1 return Fault4000 without traffic; no upper bound is checked here.
            if (count < 1)
                return new iResponse(result, iErrorCode.Fault4000);

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Write,
                                               command,
                                               count.ToString());
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse<int> LC_GetCount()
        {
            string command = "OMLSUM";
            List<iResult> result = new List<iResult>();
            string[] response = new string[] { };
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Read,
                                               command);
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 5, 3, 2))
                {
                    // -1 is the fallback handed to GetIntValue, and any count of 0 or below is
                    // Fault3001 and is read again.
                    int count = iAnalyzer.GetIntValue(response[0], -1);
                    if (count > 0)
                    {
                        return new iResponse<int>(result, count);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<int>(result, errorCode); ;
        }

        public iResponse LC_SetOneData(LinearCorrectionData lcData)
        {
            string command = "OMLRAM";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            // An empty point returns Fault4000 before the unit lookup and before any traffic.
            if (lcData.IsEmpty())
                return new iResponse(result, iErrorCode.Fault4000);

            string unitString = string.Empty;
            // The unit text comes from UnitStringDictionary; an unmapped unit returns Fault4000
            // with no exchange.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(lcData.Unit))
                unitString = UnitIDConverter.UnitStringDictionary[lcData.Unit];
            else
                return new iResponse(result, iErrorCode.Fault4000);

            int retryCount = 0;
            while (true)
            {
                // Parameters are the point's Index, the standard and measured values through
                // DoubleToICString with 7, and the mapped unit text.
                iResult xResult = this.Execute(RWMark.Write,
                                               command,
                                               lcData.Index.ToString(),
                                               DataConverter.DoubleToICString(lcData.StandardValue, 7),
                                               DataConverter.DoubleToICString(lcData.MeasureValue, 7),
                                               unitString);
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse<LinearCorrectionData> LC_GetOneData(int index)
        {
            string command = "OMLRAM";
            List<iResult> result = new List<iResult>();
            string[] response = new string[] { };
            iErrorCode errorCode = new iErrorCode();

            // Indexes start at 1; 0 or below returns Fault4000 at once. LC_GetAllData asks for 1
            // up to the count.
            if (index < 1)
                return new iResponse<LinearCorrectionData>(result, iErrorCode.Fault4000);

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Read,
                                               command,
                                               index.ToString());
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 7, 3, 4))
                {
                    int idx = iAnalyzer.GetIntValue(response[0], -1);
                    // The first reply field must repeat the requested index, so a reply for
                    // another point is rejected and read again.
                    if (idx == index)
                    {
                        double standard = double.NaN;
                        double measure = double.NaN;
                        Unit unit = Unit.unknown;
                        if (iAnalyzer.ICStringToDouble(response[1], out standard)
                            && iAnalyzer.ICStringToDouble(response[2], out measure)
                            && PressureUnit.TryParse(response[3], out unit))
                            return new iResponse<LinearCorrectionData>(
                                            result,
                                            new LinearCorrectionData(index, standard, measure, unit));
                    }
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<LinearCorrectionData>(result, errorCode); ;
        }

        public iResponse LC_SetAllData(List<LinearCorrectionData> lcDataList)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // A null or empty list returns Fault4000 and nothing is written.
            if (lcDataList == null || lcDataList.Count == 0)
                return new iResponse(result, iErrorCode.Fault4000);

            bool isOK = true;
            Thread.Sleep(300);
            // The count is written first, then each point in list order. This method has no loop
            // of its own: each call retries internally, and the first failure stops the remaining
            // writes.
            iResponse response = this.LC_SetCount(lcDataList.Count);
            result.AddRange(response.Content);
            if (!response.IsCorrect)
            {
                // Fault0000 returns at once; other errors are kept and stop the point loop below.
                if (response.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(result, response.ErrorCode);
                else
                    errorCode = response.ErrorCode;
                isOK = false;
            }

            for (int n = 0; n < lcDataList.Count; n++)
            {
                if (isOK)
                {
                    Thread.Sleep(300);
                    // The device receives each point's own Index field, not the loop position n.
                    response = this.LC_SetOneData(lcDataList[n]);
                    result.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                            return new iResponse(result, response.ErrorCode);
                        else
                            errorCode = response.ErrorCode;
                        isOK = false;
                    }
                }
                else
                {
                    break;
                }
            }

            if (isOK)
            {
                return new iResponse(result);
            }
            else
            {
                return new iResponse(result, errorCode);
            }
        }

        public iResponse<List<LinearCorrectionData>> LC_GetAllData()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // The count is read with OLSUM, a different command name from the OMLSUM used by
            // LC_IsContainsLCData and LC_GetCount.
            string command = "OLSUM";
            int count = 0;
            List<LinearCorrectionData> lcDataList = new List<LinearCorrectionData>();

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(RWMark.Read,
                                               command);
                result.Add(xResult);

                string[] response = new string[] { };
                if (AnalyseResult(out response, out errorCode, xResult, command, 5, 3, 2))
                {
                    // Waits for a reply whose flag is 1 and whose count is above 0. Other replies
                    // and AnalyseResult failures are retried without recording an error, and once
                    // RetryCount is exceeded the method returns Fault3003 with an empty list.
                    if (response[1] == "1")
                    {
                        count = iAnalyzer.GetIntValue(response[0], -1);
                        if (count > 0)
                        {
                            break;//break while
                        }
                    }
                }//否则等待重试，不报错
                retryCount++;
                if (retryCount > this.RetryCount)
                    return new iResponse<List<LinearCorrectionData>>(result, iErrorCode.Fault3003, lcDataList);

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Points 1 to count are read one by one, so a count of 3 means three LC_GetOneData
            // calls. The first failing point ends the method with that point's error, and the
            // points already read are not returned.
            for (int n = 1; n <= count; n++)
            {
                iResponse<LinearCorrectionData> onedata = this.LC_GetOneData(n);
                result.AddRange(onedata.Content);
                if (onedata.IsCorrect)
                {
                    lcDataList.Add(onedata.Result);
                }
                else
                {
                    return new iResponse<List<LinearCorrectionData>>(result, onedata.ErrorCode);
                }
            }
            return new iResponse<List<LinearCorrectionData>>(result, lcDataList);
        }

        public iResponse LC_Save()
        {
            string command = "OMLOK";
            List<iResult> result = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();

            int retryCount = 0;
            while (true)
            {
                // OMLOK write with no parameters; success needs OK in the reply.
                iResult xResult = this.Execute(RWMark.Write,
                                               command);
                result.Add(xResult);

                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse LC_ResumeLinearCorrectionData(List<LinearCorrectionData> lcDataList)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            if (lcDataList == null || lcDataList.Count == 0)
                return new iResponse(result, iErrorCode.Fault4000);

            bool isOK = true;
            // Writes, saves and reads back, in that order. Each step runs only if the one before
            // it succeeded, and Fault0000 from any step ends the method at once.
            iResponse response = this.LC_SetAllData(lcDataList);
            result.AddRange(response.Content);
            if (!response.IsCorrect)
            {
                if (response.ErrorCode == iErrorCode.Fault0000)
                    return new iResponse(result, response.ErrorCode);
                else
                    errorCode = response.ErrorCode;
                isOK = false;
            }

            if (isOK)
            {
                response = this.LC_Save();
                result.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(result, response.ErrorCode);
                    else
                        errorCode = response.ErrorCode;
                    isOK = false;
                }
            }


            List<LinearCorrectionData> saveAfterList = new List<LinearCorrectionData>();
            if (isOK)
            {
                var saveAfterResponse = this.LC_GetAllData();
                result.AddRange(saveAfterResponse.Content);
                if (!saveAfterResponse.IsCorrect)
                {
                    if (saveAfterResponse.ErrorCode == iErrorCode.Fault0000)
                        return new iResponse(result, saveAfterResponse.ErrorCode);
                    else
                        errorCode = saveAfterResponse.ErrorCode;
                    isOK = false;
                }
                else
                {
                    // The list read back from the device after the save, used for the comparison
                    // below.
                    saveAfterList = saveAfterResponse.Result;
                }
            }

            if (isOK)
            {
                // The counts are compared first; then both lists are sorted and compared pair by
                // pair, and any difference gives Fault5000. List<T>.Sort reorders the caller's
                // lcDataList in place, so the caller sees it sorted afterwards.
                if (saveAfterList.Count == lcDataList.Count)
                {
                    saveAfterList.Sort();
                    lcDataList.Sort();
                    for (int n = 0; n < lcDataList.Count; n++)
                    {
                        // Relies on LinearCorrectionData's ordering for Sort and on its !=
                        // operator for this comparison.
                        if (saveAfterList[n] != lcDataList[n])
                        {
                            isOK = false;
                            errorCode = iErrorCode.Fault5000;
                            break;
                        }
                    }
                }
                else
                {
                    isOK = false;
                    errorCode = iErrorCode.Fault5000;
                }
            }

            if (isOK)
            {
                return new iResponse(result);
            }
            else
            {
                return new iResponse(result, errorCode);
            }
        }
        #endregion


        #region Offset
        /// <summary>
        /// 设置偏移量
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override iResponse SetOffset(double value)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // OHCEN is shared by SetOffset, CloseOffset and GetOffsetState. SetOffset sends 1 as
            // the first parameter and CloseOffset sends 0; both writes end with the same fixed 10.
            string command = "OHCEN";

            int retryCount = 0;
            while (true)
            {
                // F4 rounds to four decimals in the invariant culture. For example, 0.12345 is sent
                // as 0.1235, and the decimal mark is always a dot.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, "1", value.ToString("F4", CultureInfo.InvariantCulture), "10");
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        /// <summary>
        /// 关闭偏移补偿
        /// </summary>
        /// <returns></returns>
        public override iResponse CloseOffset()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OHCEN";

            int retryCount = 0;
            while (true)
            {
                // Sends 0 for both the first and second parameters, with the same trailing 10 as
                // SetOffset.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, "0", "0", "10");
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public override iResponse GetOffsetState()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OHCEN";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);
                result.Add(xResult);

                // Success means the field returned for 6, 3 contains the character 1 anywhere, so
                // 10 or 21 pass as well as 1. Anything else is Fault3002 and is retried, so a
                // reply without a 1 is reported only after all retries.
                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 6, 3))
                {
                    //校验返回值
                    if (response.Contains("1"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }
        #endregion


        public iResponse SetFiltering(FilteringValue filterValue)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OAVG";

            int retryCount = 0;
            while (true)
            {
                // string.Format of the enum's integer gives its plain decimal text.
                iResult xResult = this.Execute(ConST.RWMark.Write, command, string.Format("{0}", ((int)filterValue)));
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        public iResponse<FilteringValue> GetFiltering()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "OAVG";

            int retryCount = 0;
            while (true)
            {
                iResult xResult = this.Execute(ConST.RWMark.Read, command);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    // Replies 1 to 11 map to FilteringValue One to Eleven; any other text is
                    // Fault3001.
                    switch (response.Trim())
                    {
                        case "1":
                            return new iResponse<FilteringValue>(result, FilteringValue.One);
                        case "2":
                            return new iResponse<FilteringValue>(result, FilteringValue.Two);
                        case "3":
                            return new iResponse<FilteringValue>(result, FilteringValue.Three);
                        case "4":
                            return new iResponse<FilteringValue>(result, FilteringValue.Four);
                        case "5":
                            return new iResponse<FilteringValue>(result, FilteringValue.Five);
                        case "6":
                            return new iResponse<FilteringValue>(result, FilteringValue.Six);
                        case "7":
                            return new iResponse<FilteringValue>(result, FilteringValue.Seven);
                        case "8":
                            return new iResponse<FilteringValue>(result, FilteringValue.Eight);
                        case "9":
                            return new iResponse<FilteringValue>(result, FilteringValue.Nine);
                        case "10":
                            return new iResponse<FilteringValue>(result, FilteringValue.Ten);
                        case "11":
                            return new iResponse<FilteringValue>(result, FilteringValue.Eleven);
                        default:
                            errorCode = iErrorCode.Fault3001;
                            // This break leaves only the switch, so the loop goes on to the retry
                            // step.
                            break;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<FilteringValue>(result, errorCode); ;
        }

        public iResponse ResetPeakValue()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string command = "DANGP";

            int retryCount = 0;
            while (true)
            {
                // DANGP write with no parameters; success needs OK in the reply.
                iResult xResult = this.Execute(ConST.RWMark.Write, command);
                result.Add(xResult);

                string response = String.Empty;
                //Execute ConST Command 
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }


        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            // Known device codes get their text from FaultDictionary; an unknown code keeps its
            // own value with an empty description.
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            return new iErrorCode(code, String.Empty);
        }

        public override bool IsExist()
        {
            // Uses the raw OVER string and the DPG1 test; a failed read or a non-matching model
            // both give false, and no error code is kept.
            var response = this.GetVersion();
            if (response.IsCorrect)
                if (IsDpgwVersion(response.Result))
                    return true;
            return false;
        }

        public override bool Test()
        {
            // Returns true without contacting the device.
            return true;
        }

        public override string GetName()
        {
            // On success Name is overwritten with the device's reply; on failure Name keeps its
            // previous value and an empty string is returned.
            var response = this.GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        public override string GetSN()
        {
            // On success SN takes the OCODE reply; on failure SN is left unchanged and an empty
            // string is returned.
            var response = this.GetCode();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// 匹配前缀
        /// </summary>
        /// <param name="versionPrefix"></param>
        /// <returns></returns>
        public bool IsDpgwVersion(string versionPrefix)
        {
            // Upper-cases the text and looks for DPG1 anywhere in it, so it works both on a
            // version prefix and on the full version string that IsExist passes.
            if (versionPrefix.ToUpper().Contains("DPG1"))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 设置485通信地址
        /// </summary>
        /// <param name="addvalue"></param>
        /// <returns></returns>
        public iResponse<bool> SetAdress(int addvalue)
        {
            // Only the Address property on this object changes; nothing is sent to the device, and
            // the response is built with Result true and no exchanges.
            this.Address = addvalue;
            return new iResponse<bool>() { Result = true };
        }



        #region 标校板OC接口

        /// <summary>
        /// 设置DO输出模式为开集电极
        /// </summary>
        public iResponse SetOutputOC()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // DACS with 1 as its only parameter.
            string command = "DACS";

            int retryCount = 0;
            while (true)
            {
                //Execute ConST Command 
                iResult xResult = this.Execute(ConST.RWMark.Write, command, "1");
                result.Add(xResult);

                string response = String.Empty;
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        /// <summary>
        /// 设置标校板开集电极高级测试
        /// </summary>
        public iResponse SetOCTest()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // OCEN with 2; SetOCEnable sends the same command with 1, so the two methods differ
            // only in that value.
            string command = "OCEN";

            int retryCount = 0;
            while (true)
            {
                //Execute ConST Command 
                iResult xResult = this.Execute(ConST.RWMark.Write, command, "2");
                result.Add(xResult);

                string response = String.Empty;
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        /// <summary>
        /// 设置标校板开集电极使能
        /// </summary>
        public iResponse SetOCEnable()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // OCEN with 1; success needs OK in the reply.
            string command = "OCEN";

            int retryCount = 0;
            while (true)
            {
                //Execute ConST Command 
                iResult xResult = this.Execute(ConST.RWMark.Write, command, "1");
                result.Add(xResult);

                string response = String.Empty;
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        /// <summary>
        /// 设置开集电极输出状态
        /// </summary>
        /// <param name="oc">开集电极编号 1 or 2</param>
        /// <param name="state"></param>
        public iResponse SetOCOutputSate(int oc, OpenCloseState state)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // The output number is sent as given, with no range check against the 1 or 2 named in
            // the doc comment; the state goes as the enum's integer.
            string command = "OCSW";

            int retryCount = 0;
            while (true)
            {
                //Execute ConST Command 
                iResult xResult = this.Execute(ConST.RWMark.Write, command, oc.ToString(), ((int)state).ToString());
                result.Add(xResult);

                string response = String.Empty;
                if (AnalyseResult(out response, out errorCode, xResult, command, 4, 3))
                {
                    //校验返回值
                    if (response.Contains("OK"))
                    {
                        return new iResponse(result);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    //异常重试
                }

                retryCount++;
                if (retryCount > this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, errorCode); ;
        }

        /// <summary>
        /// 打开开集电极输出状态
        /// </summary>
        public iResponse OpenOC1()
        {
            // OpenOC1, CloseOC1, OpenOC2 and CloseOC2 only fix the output number and state for
            // SetOCOutputSate.
            return SetOCOutputSate(1, OpenCloseState.On);
        }

        public iResponse CloseOC1()
        {
            return SetOCOutputSate(1, OpenCloseState.Off);
        }

        /// <summary>
        /// 打开开集电极输出状态
        /// </summary>
        public iResponse OpenOC2()
        {
            return SetOCOutputSate(2, OpenCloseState.On);
        }

        public iResponse CloseOC2()
        {
            return SetOCOutputSate(2, OpenCloseState.Off);
        }

       
        #endregion

    }
}
