/*
 * Talks to a temperature controller through the same base request path as FP93. Each operation
 * builds a frame with GetCommandStr, sends it with OnExecute or OnExecuteCheckError and decodes
 * replies in an inline delegate. Unlike FP93, the CurrentUnit and Decimals getters fetch their
 * values from the device on demand and cache them. As a result, any temperature read or write may
 * send extra unit and decimal queries before its own request. Most operations first call
 * CheckModeToCommunicationMode to leave local mode, and successful writes update the cached
 * ControlState, PWM and IsLocalComm.
 */
using Selbera.Comm.Devices.SHIMADEN.Base;
using Selbera.Comm.Devices.SHIMADEN.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Device.Interface;
using Selbera.Domain.Thermology;
using Selbera.Domain;

//SR90
namespace Selbera.Comm.Devices.SHIMADEN
{
    /// <summary>
    /// Implements ITemperatureController on SHIMADEN_Base, with lazily loaded unit and decimal
    /// properties and plain fields for the remaining state.
    /// </summary>
    public class SR90 : SHIMADEN_Base, ITemperatureController
    {
        #region Constructors / Destructor etc
        /// <summary>
        /// Every constructor lets the base set up the link and then calls ConstructDefaultInfo, so
        /// the name and ASCII encoding are applied after the base constructor has run.
        /// </summary>
        public SR90(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public SR90(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public SR90(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public SR90(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public SR90(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public SR90(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Registers the model's default serial settings: 9600 and 8 in the order of the serial
            // constructor's baud rate and data bits, one stop bit and no parity. Unlike FP93,
            // RetryCount is left as the base sets it.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                false,
                false,
                true,
                9600,
                8,
                StopBits.One,
                Parity.None));
            this.Name = "SR90_SHIMADEN";
            // Changing Encoding on the Settings object is followed by SetCommSettings with that
            // same object, so the client is handed the updated settings.
            this.CommInstance.Settings.Encoding = Encoding.ASCII;
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }
        #endregion

        #region Fields / Properties
        private string _Version;
        public override string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        private double _PWM;
        public override double PWM
        {
            get { return _PWM; }
            set { _PWM = value; }
        }
        private bool _IsLocalComm;
        public override bool IsLocalComm
        {
            get { return _IsLocalComm; }
            set { _IsLocalComm = value; }
        }
        /// <summary>
        /// The property is read-only, so only the device fills this cache.
        /// </summary>
        private Unit _CurrentUnit = Unit.unknown;
        public override Unit CurrentUnit
        {
            get
            {
                // While the cached unit reports empty, each read queries the device again and
                // keeps the first successful result. A failure or exception is swallowed, and the
                // empty unit is returned until a query succeeds.
                if (_CurrentUnit.IsEmpty())
                {
                    try
                    {
                        // GetTemperatureUnit may first call SetComMode through
                        // CheckModeToCommunicationMode, so one read of this property can send two
                        // requests.
                        iResponse<Unit> ires = GetTemperatureUnit();
                        if (ires.IsCorrect)
                            _CurrentUnit = ires.Result;
                    }
                    catch { }
                }
                return _CurrentUnit;
            }
        }
        /// <summary>
        /// Any value outside 0–3 counts as unloaded and triggers a device query each time the
        /// property is read. Exceptions are swallowed, so a failure returns -1, which the
        /// temperature methods refuse with an error instead of scaling by it.
        /// </summary>
        private int _Decimals = -1;
        public override int Decimals
        {
            get
            {
                // A device reply of 1 is cached, and later reads send nothing. A reply of 5 is
                // stored and returned, but because it lies outside 0–3 the next read queries
                // again.
                if (_Decimals < 0 || _Decimals > 3)
                {
                    try
                    {
                        iResponse<int> ires = GetDecimals();
                        if (ires.IsCorrect)
                            _Decimals = ires.Result;
                    }
                    catch { }
                }
                return _Decimals;
            }
        }
        /// <summary>
        /// Starts as Standby and changes only after a successful StartControl, Standby or
        /// SetControlModel write.
        /// </summary>
        private ControlModel _ControlState = ControlModel.Standby;
        public override ControlModel ControlState
        {
            get { return _ControlState; }
            set { _ControlState = value; }
        }

        #endregion

        #region System
        /// <summary>
        /// No separate serial query is made; the serial number is the concatenated version text.
        /// </summary>
        public override string GetSN()
        {
            return GetVersion();
        }

        /// <summary>
        /// Unlike FP93, this skips CheckModeToCommunicationMode, so in local mode the four queries
        /// go out without a mode switch. Keys 0x40 to 0x43 are read in order, and a failed key is
        /// skipped, so the result may be partial or empty.
        /// </summary>
        public override string GetVersion()
        {
            byte[] bs = new byte[] { 0x40, 0x41, 0x42, 0x43 };

            AnalyseReturnValueHandler_Byte<string> ah = delegate(byte[] returnValue, out string result)
            {
                result = string.Empty;
                if (returnValue.Length == 0)
                    return false;

                // Reverses the reply in place before decoding, so a reply of the bytes for "A"
                // then "B" becomes the text "BA".
                Array.Reverse(returnValue);

                result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);

                return true;
            };


            // Clearing first keeps repeated calls from appending to the previous result.
            this.Version = "";
            byte[] comd;
            foreach (var key in bs)
            {
                comd = GetCommandStr(true, key);
                iResponse<string> response = this.OnExecute(
                ah
                , comd);

                if (response.IsCorrect)
                    this.Version = this.Version + response.Result;
            }

            return this.Version;
        }

        /// <summary>
        /// Presence is judged by whether the SetSVNo1 write is accepted, so probing sends that
        /// write to the device.
        /// </summary>
        public override bool IsExist()
        {
            iResponse c = SetSVNo1();
            return c.IsCorrect;
        }



        #endregion
        #region Target Temperature
        public override iResponse<Temperature> GetCurrentSetTemperature()
        {

            CheckModeToCommunicationMode();
            // Reading Decimals here may itself query the device. The handler reads it again, which
            // costs nothing once a value in 0–3 has been cached.
            if (Decimals < 0)
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            byte[] comd = GetCommandStr(true, 257);

            AnalyseReturnValueHandler_Byte<Temperature> ah = delegate(byte[] returnValue, out Temperature result)
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                // Takes the first two reply bytes as a signed 16-bit value in machine byte order
                // and divides by 10^Decimals: raw 1234 with Decimals 2 gives 12.34. Reading
                // CurrentUnit may send a unit query before the result is built.
                double value = Convert.ToInt16(BitConverter.ToInt16(returnValue, 0)) / Math.Pow(10, Decimals);

                result = new Temperature(value, CurrentUnit);

                return true;
            };
            iResponse<Temperature> response = this.OnExecute(
            ah
            , comd);

            return response;
        }

        public override iResponse SetTargetTemperature(Temperature targetT)
        {
            CheckModeToCommunicationMode();
            // Refuses only a negative Decimals; a value above 3 that the getter just loaded passes
            // this check and is used for scaling.
            if (Decimals < 0)
                return new iResponse(new List<iResult>(), new iErrorCode("1", "小数位数未知"));

            // With Decimals 1, a target of 25.3 becomes 253. Convert.ToInt16 throws
            // OverflowException beyond the Int16 range and rounds halves to even.
            short value = Convert.ToInt16(targetT.ToUnit(CurrentUnit).Value * Math.Pow(10, Decimals));

            // Packs the single scaled value with GetDataBytes and sends it under 0x300, the same
            // code SetSVNo1 writes.
            byte[] comd = GetCommandStr(false, 0x300, this.GetDataBytes(false, 1, Convert.ToInt16(value)));

            return OnExecuteCheckError(comd);
        }
        #endregion
        #region Current Temperature

        public override iResponse<Temperature> GetCurrentTemperature()
        {

            CheckModeToCommunicationMode();
            if (Decimals < 0)
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            // Uses key 256 where the set-temperature read uses 257. Decoding and unit tagging are
            // the same.
            byte[] comd = GetCommandStr(true, 256);

            AnalyseReturnValueHandler_Byte<Temperature> ah = delegate(byte[] returnValue, out Temperature result)
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;

                double value = Convert.ToInt16(BitConverter.ToInt16(returnValue, 0)) / Math.Pow(10, Decimals);

                result = new Temperature(value, CurrentUnit);

                return true;
            };
            iResponse<Temperature> response = this.OnExecute(
            ah
            , comd);

            return response;
        }

        #endregion
        #region Control
        public override iResponse StartControl()
        {
            CheckModeToCommunicationMode();

            // Writes 0 under 0x186 to start, and Standby writes 1 there, the reverse of FP93's
            // values under 0x190. ControlState changes only when the write succeeds.
            byte[] comd = GetCommandStr(false, 0x186, this.GetDataBytes(false, 1, 0));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                ControlState = ControlModel.Auto;//代表程控

            return res;
        }

        public override iResponse Standby()
        {
            CheckModeToCommunicationMode();

            byte[] comd = GetCommandStr(false, 0x186, GetDataBytes(false, 1, 1));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                ControlState = ControlModel.Standby;//代表停机

            return res;
        }
        #endregion

        #region COMM mode
        public override iResponse SetComMode()
        {
            // This does not call CheckModeToCommunicationMode itself, because that method calls
            // back into SetComMode while IsLocalComm is true.
            byte[] comd = GetCommandStr(false, 0x18c, GetDataBytes(false, 1, 1));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                IsLocalComm = false;//代表远程控制模式

            return res;
        }

        public override iResponse SetUnComMode()
        {
            // Writes 0 under the 0x18c code that SetComMode writes 1 to. On success IsLocalComm
            // becomes true, so the next checked operation switches the device back first.
            byte[] comd = GetCommandStr(false, 0x18c, GetDataBytes(false, 1, 0));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                IsLocalComm = true;//代表非远程控制模式-本地

            return res;
        }

        /// <summary>
        /// SetComMode is sent only while IsLocalComm is true. That field starts false, so nothing
        /// is written here until SetUnComMode has succeeded. Callers here ignore the returned flag,
        /// so a failed switch does not stop the following request.
        /// </summary>
        public override bool CheckModeToCommunicationMode()
        {
            if (IsLocalComm == true)
            {
                return SetComMode().IsCorrect;
            }
            return true;
        }

        #endregion
        #region Info

        public override iResponse<Unit> GetTemperatureUnit()
        {
            CheckModeToCommunicationMode();

            // Queries key 0x0704 where FP93 uses 272, and the reply is decoded the same way. The
            // CurrentUnit getter relies on this method.
            byte[] comd = GetCommandStr(true, 0x0704);

            AnalyseReturnValueHandler_Byte<Unit> ah = delegate(byte[] returnValue, out Unit result)
            {
                result = TemperatureUnit.unknown;
                if (returnValue.Length == 0)
                    return false;

                short value = BitConverter.ToInt16(returnValue, 0);

                // Maps 0 to C, 1 to F and 3 to K. Any other value, 2 included, leaves unknown but
                // still reports success, so the CurrentUnit getter caches unknown in that case.
                if (value == 0)
                    result = TemperatureUnit.C;
                else if (value == 1)
                    result = TemperatureUnit.F;
                else if (value == 3)
                    result = TemperatureUnit.K;

                return true;
            };

            iResponse<Unit> response = this.OnExecute(
            ah
            , comd);

            return response;
        }

        /// <summary>
        /// Called by the Decimals getter, which caches the raw value only when IsCorrect is true.
        /// Queries key 0x0707 where FP93 uses 275.
        /// </summary>
        public override iResponse<int> GetDecimals()
        {
            CheckModeToCommunicationMode();

            byte[] comd = GetCommandStr(true, 0x0707);

            AnalyseReturnValueHandler_Byte<int> ah = delegate(byte[] returnValue, out int result)
            {
                result = 0;
                if (returnValue.Length == 0)
                    return false;

                result = Convert.ToInt16(BitConverter.ToInt16(returnValue, 0));

                return true;
            };
            iResponse<int> response = this.OnExecute(
            ah
            , comd);

            return response;
        }
        #endregion
        #region Control Pwm


        public override iResponse SetControlModel(ControlModel model)
        {
            CheckModeToCommunicationMode();

            // The numeric value of the ControlModel enum is sent as the data word.
            byte[] comd = GetCommandStr(false, 0x185, this.GetDataBytes(false, 1, (short)model));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                ControlState = ControlModel.Manual;

            return res;
        }

        public override iResponse SetPWM(double speed)
        {
            CheckModeToCommunicationMode();

            // Clamps to 0–100 before scaling by ten, so 37.5 is sent as 375, 120 as 1000 and -5 as
            // 0. PWM caches the clamped value, not the argument.
            if (speed < 0)
                speed = 0;
            else if (speed > 100)
                speed = 100;

            short value = Convert.ToInt16(speed * Math.Pow(10, 1));

            byte[] comd = GetCommandStr(false, 0x182, GetDataBytes(false, 1, value));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                PWM = speed;

            return res;
        }

        public override iResponse SetSVNo1()
        {
            CheckModeToCommunicationMode();

            // Sends a fixed raw 25 under 0x300 without reading Decimals, so unlike
            // SetTargetTemperature it triggers no decimal query.
            byte[] comd = GetCommandStr(false, 0x300, this.GetDataBytes(false, 1, 25));//设置SV值为SV1值

            return OnExecuteCheckError(comd);
        }
        #endregion
    }
}
