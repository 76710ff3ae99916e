/*
 * Drives a temperature controller over a short ASCII text protocol whose replies end with '*'.
 * Every constructor hands BaseDevice a network, serial, settings or client transport and then
 * applies the same defaults: 19200 baud, 8 data bits, one stop bit, no parity, ASCII encoding, a
 * 2000 ms timeout and three tries. Queries go through OnExecute, which holds ExecuteLock, sends
 * the command, checks the '*' terminator and passes the reply bytes to a parser delegate, retrying
 * after a 500 ms pause. Control commands (on, standby, set point) are sent once with Policy, and
 * their replies are compared with a fixed echo string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;
using System.Threading;
using Selbera.Domain.Thermology;
using Selbera.Comm.Commander;
using Selbera.Domain;

namespace Selbera.Comm.Devices.AIKOM.Base {
    public class AIKOM_Base : BaseDevice {

        int _retryCount = 0;
        iPolicy _policy = new iPolicy();


        #region Construct

        public AIKOM_Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) {
            ConstructDefaultInfo();
        }

        public AIKOM_Base(IPAddress ipAddress, int port)
            : base(ipAddress, port) {
            ConstructDefaultInfo();

        }

        public AIKOM_Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) {
            ConstructDefaultInfo();

        }

        public AIKOM_Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None)) {
            ConstructDefaultInfo();

        }

        public AIKOM_Base(CommSettings settings)
            : base(settings) {
            ConstructDefaultInfo();

        }

        public AIKOM_Base(ICommClient commInstance)
            : base(commInstance) {
            ConstructDefaultInfo();

        }

        /// <summary>
        /// Runs after the base constructor has built CommInstance. The timeout is set both on
        /// base.Policy and on this class's own Policy field, and only the latter is passed to
        /// Execute by the control commands. RetryCount caps the attempts made by OnExecute.
        /// </summary>
        void ConstructDefaultInfo() {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None));

            Name = "AIKOM_Base";
            base.Policy.RequestTimeOut = 2000;
            RetryCount = 3;

            // The encoding is written into the settings object and then reapplied through
            // SetCommSettings so that the transport picks it up.
            CommInstance.Settings.Encoding = Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
            Policy.RequestTimeOut = 2000;
            Policy.TryCount = 3;

        }

        #endregion

        #region property
        string _Version;

        public virtual string Version {
            get { return _Version; }
            set { _Version = value; }
        }

        /// <summary>
        /// OnExecute reads this as its maximum number of attempts. The check runs after each
        /// attempt, so a value of 0 or 1 still gives exactly one attempt.
        /// </summary>
        public override int RetryCount {
            get { return _retryCount; }
            set { _retryCount = value; }
        }
        public iPolicy Policy {
            get { return _policy; }
            set { _policy = value; }
        }

        #endregion

        public override void Initialize() {
        }


        /// <summary>
        /// The parser reports success for any non-empty reply that ends in '*', so a wrong reply
        /// sets the result to false without a retry. The result is true only when the reply is
        /// exactly "ok*".
        /// </summary>
        public override bool IsExist() {

            string cmd = "TX";

            AnalyseReturnValueHandler_Byte<bool> analyseHandle = delegate(byte[] returnValue, out bool result) {
                return ReturnValueToCommand(returnValue, "ok*", out result);
            };

            return OnExecute<bool>(analyseHandle, cmd).Result;
        }



        /// <summary>
        /// Sets Version to a fixed value without contacting the device; GetSN returns the same
        /// value.
        /// </summary>
        public string GetVersion() {
            Version = "a";
            return Version;
        }

        public override string GetSN() {
            return GetVersion();
        }

        public iResponse StartControl() {

            var c1 = Execute(new iTextCommand("ON"), Policy);

            List<iResult> results = new List<iResult>();
            results.Add(c1);
            // Encoding.GetEncoding(0) is the system default code page. Any reply other than
            // exactly "on*" gives Fault2005, and the raw result is still kept in the response.
            if (Encoding.GetEncoding(0).GetString(c1.Data) == "on*") {
                return new iResponse(results);
            } else {
                return new iResponse(results, iErrorCode.Fault2005);
            }


        }

        public iResponse Standby() {

            var c1 = Execute(new iTextCommand("OF"), Policy);

            List<iResult> results = new List<iResult>();
            results.Add(c1);
            if (Encoding.GetEncoding(0).GetString(c1.Data) == "of*") {
                return new iResponse(results);
            } else {
                return new iResponse(results, iErrorCode.Fault2005);
            }

        }

        public iResponse<Temperature> GetCurrentTemperature() {

            string cmd = "T2";
            AnalyseReturnValueHandler_Byte<Temperature> analyseHandle = delegate(byte[] returnValue, out Temperature result) {
                return ReturnValueToTemperature(returnValue, out result);
            };


            return OnExecute<Temperature>(analyseHandle, cmd);
        }

        public iResponse<Temperature> GetCurrentCalTemperature() {

            string cmd = "T1";
            AnalyseReturnValueHandler_Byte<Temperature> analyseHandle = delegate(byte[] returnValue, out Temperature result) {
                return ReturnValueToTemperature(returnValue, out result);
            };


            return OnExecute<Temperature>(analyseHandle, cmd);
        }

        public iResponse SetTargetTemperature(Temperature targetT) {
            double doubleTargetT = targetT.ToUnit(TemperatureUnit.C).Value;
            // The value is padded to nine characters. For example, 25.5 becomes "25.500" and then
            // "   25.500", sent as "ST   25.500*". For -5, "-5.000" gets zeros inserted after the
            // sign until it reads "-0005.000".
            string cmd = doubleTargetT.ToString("F3");

            for (;;) {
                if (cmd.Length < 9) {
                    if (cmd.StartsWith("-")) {
                        cmd = cmd.Insert(1, "0");
                    } else {
                        cmd = cmd.Insert(0, " ");
                    }
                } else {
                    break;
                }
            }

            var c1 = Execute(new iTextCommand("ST" + cmd + "*"), Policy);

   

            List<iResult> results = new List<iResult>();
            results.Add(c1);
            if (Encoding.GetEncoding(0).GetString(c1.Data) == "st*") {
                return new iResponse(results);
            } else {
                return new iResponse(results, iErrorCode.Fault2005);
            }


        }

        public iResponse<Unit> GetTemperatureUnit() {
            List<iResult> results = new List<iResult>();

            // Always reports Celsius with an empty result list and no device exchange, which
            // matches the unit that ReturnValueToTemperature assigns.
            return new iResponse<Unit>(results, TemperatureUnit.C);
        }



        #region private
        /// <summary>
        /// Sends cmd with the default policy, because no Policy is passed here. The lock keeps a
        /// whole retry sequence from interleaving with other callers that use ExecuteLock.
        /// </summary>
        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, string cmd) {

            lock (ExecuteLock) {

                List<iResult> lstResult = new List<iResult>();


                iErrorCode errCode = new iErrorCode();

                int nTryCount = 0;
                for (;;) {


                    var c1 = Execute(new iTextCommand(cmd));
                    lstResult.Add(c1);
                    // An empty reply gives LastOrDefault() == 0, so it falls into the format-error
                    // branch.
                    if (c1.Data.LastOrDefault() == Encoding.ASCII.GetBytes("*").FirstOrDefault()) {
                        T resultInstance;
                        if (analyseReturnValue.Invoke(c1.Data, out resultInstance))
                            return new iResponse<T>(lstResult, resultInstance);
                        else
                            errCode = new iErrorCode("1", "analyseReturnValue方法解析错误,返回值：" + Encoding.ASCII.GetString(c1.Data, 0, c1.Data.Length));
                    } else {
                        errCode = new iErrorCode("1", "返回报文格式错误");
                    }


                    // For example, with RetryCount 3, the loop breaks after the third attempt, so
                    // there are at most two 500 ms sleeps.
                    if (++nTryCount >= RetryCount)
                        break;

                    Thread.Sleep(500);
                }

                // The error code comes from the last attempt, and lstResult holds every attempt's
                // raw result.
                return new iResponse<T>(lstResult, errCode);

            }

        }

        bool ReturnValueToTemperature(byte[] returnValue, out Temperature result) {
            result = Temperature.Empty;
            if (returnValue.Length == 0)
                return false;

            string str = Encoding.GetEncoding(0).GetString(returnValue);

            double resultValue = Convert.ToDouble(str.Remove(str.Length - 2).Trim());

            result = new Temperature(resultValue, TemperatureUnit.C);
            return true;

        }
        /// <summary>
        /// Returns true (parsed) for any non-empty reply, and the out value carries whether the
        /// text exactly equals command.
        /// </summary>
        static bool ReturnValueToCommand(byte[] returnValue, string command, out bool result) {
            result = false;
            if (returnValue.Length == 0)
                return false;

            string strData = Encoding.GetEncoding(0).GetString(returnValue);

            result = (strData == command);
            return true;

        }
        #endregion

    }
}
