/*
 * Drives a temperature controller over a serial port or an IP link by building request frames with
 * GetCommandStr and sending them through OnExecute for reads or OnExecuteCheckError for writes.
 * Most public operations first call CheckModeToCommunicationMode, which switches the device out of
 * local mode while IsLocalComm is true, and then send their own request. Each read decodes its
 * reply in an inline handler delegate. Temperatures travel as signed 16-bit integers scaled by a
 * power of ten held in Decimals, which must be known before any temperature read or write.
 * Successful writes update the cached ControlState, PWM and IsLocalComm, which the class never
 * reads back from the device.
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

//FP93
namespace Selbera.Comm.Devices.SHIMADEN
{
    /// <summary>
    /// Implements ITemperatureController on SHIMADEN_Base, backing every overridden state property
    /// with a plain field that only this class or its callers assign.
    /// </summary>
    public class FP93 : SHIMADEN_Base, ITemperatureController
    {
        #region Constructors / Destructor etc
        /// <summary>
        /// Every constructor lets the base set up the link and then calls ConstructDefaultInfo, so
        /// the name, retry count and ASCII encoding are applied after the base constructor has run.
        /// </summary>
        public FP93(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public FP93(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public FP93(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public FP93(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public FP93(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public FP93(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Registers the model's default serial settings: 9600 and 8 in the order of the serial
            // constructor's baud rate and data bits, one stop bit and no parity.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                false,
                false,
                true,
                9600,
                8,
                StopBits.One,
                Parity.None));
            this.Name = "SHIMADEN_FP93";
            // Three retries are set for this model only; SR90 leaves RetryCount as the base sets
            // it.
            this.RetryCount = 3;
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
        /// Starts as unknown, and no code in this class loads it from the device, so callers set
        /// it, for example from GetTemperatureUnit. Temperatures are tagged with this unit, and
        /// target temperatures are converted to it.
        /// </summary>
        private Unit _CurrentUnit = Unit.unknown;
        public override Unit CurrentUnit
        {
            get { return _CurrentUnit; }
            set { _CurrentUnit = value; }
        }
        /// <summary>
        /// This is the power of ten that scales raw register values. While it is -1 the temperature
        /// methods read it again from the device, and refuse with an error if that fails.
        /// </summary>
        private int _Decimals = -1;
        public override int Decimals
        {
            get { return _Decimals; }
            set { _Decimals = value; }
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
        /// Queries keys 0x40 to 0x43 one at a time and appends each decoded reply to Version in
        /// that order. A key whose reply fails is skipped silently, so the result can be partial or
        /// empty rather than an error.
        /// </summary>
        public override string GetVersion()
        {
            CheckModeToCommunicationMode();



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
            // When HasDecimals reports false, this returns error code 1 before any request is
            // sent, so a raw value is not scaled by an unknown power.
            if (!HasDecimals())
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            // Every Get method here passes true as the first argument, and every write passes
            // false.
            byte[] comd = GetCommandStr(true, 257);

            AnalyseReturnValueHandler_Byte<Temperature> ah = delegate(byte[] returnValue, out Temperature result)
            {
                result = Temperature.Empty;
                if (returnValue.Length == 0)
                    return false;
                // Takes the first two reply bytes as a signed 16-bit value in machine byte order
                // and divides by 10^Decimals. With Decimals 1, raw 253 gives 25.3 and raw -50
                // gives -5.0. A one-byte reply makes BitConverter throw.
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
            if (!HasDecimals())
                return new iResponse(new List<iResult>(), new iErrorCode("1", "小数位数未知"));

            // Converts the target to the cached unit and scales it up, so 25.3 with Decimals 1
            // becomes 253. Convert.ToInt16 rounds halves to even and throws OverflowException
            // beyond the Int16 range, for example 4000.0 with Decimals 2.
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
            if (!HasDecimals())
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            // Uses key 256 where the set-temperature read uses 257. The reply is decoded the same
            // way.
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
        /// <summary>
        /// Writes 1 under 0x190, and Standby writes 0 there. ControlState changes only when the
        /// write succeeds, so a failed call leaves the cached state as it was.
        /// </summary>
        public override iResponse StartControl()
        {
            CheckModeToCommunicationMode();

            byte[] comd = GetCommandStr(false, 0x190, this.GetDataBytes(false, 1, 1));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                ControlState = ControlModel.Auto;//代表程控

            return res;
        }

        public override iResponse Standby()
        {
            CheckModeToCommunicationMode();

            byte[] comd = GetCommandStr(false, 0x190, GetDataBytes(false, 1, 0));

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
            // becomes true, so the next operation that calls CheckModeToCommunicationMode switches
            // the device back first.
            byte[] comd = GetCommandStr(false, 0x18c, GetDataBytes(false, 1, 0));

            var res = OnExecuteCheckError(comd);
            if (res.IsCorrect)
                IsLocalComm = true;//代表非远程控制模式-本地

            return res;
        }

        /// <summary>
        /// SetComMode is sent only while IsLocalComm is true. That field starts false, so nothing
        /// is written here until SetUnComMode has succeeded. Callers here ignore the returned flag,
        /// so a failed switch does not stop the request that follows.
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

            byte[] comd = GetCommandStr(true, 272);

            AnalyseReturnValueHandler_Byte<Unit> ah = delegate(byte[] returnValue, out Unit result)
            {
                result = TemperatureUnit.unknown;
                if (returnValue.Length == 0)
                    return false;

                short value = BitConverter.ToInt16(returnValue, 0);

                // Maps 0 to C, 1 to F and 3 to K. Any other value, 2 included, leaves unknown but
                // still reports success, so IsCorrect alone does not mean a known unit.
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
        /// Returns the raw value without storing it; Decimals changes only when a caller assigns
        /// it.
        /// </summary>
        public override iResponse<int> GetDecimals()
        {
            CheckModeToCommunicationMode();

            byte[] comd = GetCommandStr(true, 275);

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

            // Sends a fixed raw 25 under 0x300 without scaling by Decimals, so unlike
            // SetTargetTemperature it does not need the scaling power to be known.
            byte[] comd = GetCommandStr(false, 0x300, this.GetDataBytes(false, 1, 25));//设置SV值为SV1值

            return OnExecuteCheckError(comd);
        }

        #endregion

        /// <summary>
        /// Reads key 1457 and returns the raw 16-bit value widened to int, with no mapping.
        /// </summary>
        public override iResponse<int> GetComKind()
        {
            CheckModeToCommunicationMode();

            byte[] comd = GetCommandStr(true, 1457);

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
    }
}
