/*
 * Drives an SRS10A temperature controller with the same pattern as SR23: GetCommandStr builds each
 * frame, OnExecute parses reads, and OnExecuteCheckError confirms writes. Values are scaled by a
 * cached Decimals, and temperatures are tagged with a cached CurrentUnit. The differences are in
 * the registers: unit at 0x0704, decimals at 0x0707, and run/standby at 0x0190 with 1 to start and
 * 0 for standby. These addresses are written directly rather than read from the SHIMADENCommParam
 * table. Only the unit, decimals, control-model and PWM calls invoke CheckModeToCommunicationMode;
 * the other commands do not call it themselves.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

using System.Net;
using System.Security.Cryptography;


using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.SHIMADEN.Data;
using Selbera.Comm.Device.Interface;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Selbera.Comm.Devices.SHIMADEN.Base;

namespace Selbera.Comm.Devices.SHIMADEN
{
    /// <summary>
    /// SHIMADEN 사에서 제조하는 온도조절기 SRS10A
    /// </summary>
    public class SRS10A : SHIMADEN_Base, ITemperatureController
    {
        #region 생성자, ConstructDefaultInfo

        /// <summary>
        /// Every constructor defers transport setup to the base class and then applies the SRS10A
        /// defaults.
        /// </summary>
        public SRS10A(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public SRS10A(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public SRS10A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity):base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public SRS10A(string serialPortName) : base(serialPortName) 
        {
            ConstructDefaultInfo();
        }

        public SRS10A(CommSettings settings) : base(settings) 
        {
            ConstructDefaultInfo();
        }

        public SRS10A(ICommClient commInstance) : base(commInstance) 
        {
            ConstructDefaultInfo();
        }

        

        /// <summary>
        /// Sets 9600 baud, 8 data bits, one stop bit and no parity, names the device, and sets
        /// ASCII encoding before passing the settings back through SetCommSettings.
        /// </summary>
        private void ConstructDefaultInfo() 
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "SRS10A_SHIMADEN";
            CommInstance.Settings.Encoding = Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
        }
        #endregion

        #region 멤버 변수, 프로퍼티
        private string _Version;
        private double _PWM;
        private bool _IsLocalComm;

        /// <summary>
        /// 현재 온도 표시 단위
        /// </summary>
        public override Unit CurrentUnit
        {
            get 
            {
                // Retries the unit query on each access while the cached unit reports IsEmpty().
                // Exceptions are swallowed, so a dead link returns the cached value rather than
                // throwing.
                if (_CurrentUnit.IsEmpty())
                {
                    try
                    {
                        iResponse<Unit> resultUnit = GetTemperatureUnit();
                        if (resultUnit.IsCorrect)
                            _CurrentUnit = resultUnit.Result;
                    }
                    catch
                    {
                        
                    }
                }
                
                return _CurrentUnit;
            }
        }
        private Unit _CurrentUnit = Unit.unknown;

        /// <summary>
        /// 소수자릿수 
        /// </summary>
        public override int Decimals
        {
            get
            {
                // Re-reads from 0x0707 whenever the cache is outside 0..3. Starting at -1
                // guarantees a read on first use, and -1 remains if every read fails.
                if (_Decimals < 0 || _Decimals > 3)
                {
                    try
                    {
                        iResponse<int> decimals = GetDecimals();
                        if (decimals.IsCorrect)
                            _Decimals = decimals.Result;
                    }
                    catch
                    {
                        
                    }
                }

                return _Decimals;
            }
        }
        private int _Decimals = -1;

        /// <summary>
        /// 동작모드
        /// </summary>
        public override ControlModel ControlState
        {
            // Local record of the last acknowledged control command; the device is never polled
            // for it.
            get { return _ControlState; }
            set { _ControlState = value;}
        }
        private ControlModel _ControlState = ControlModel.Standby;
        #endregion

        #region 상속받은 함수
        public override string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        public override double PWM
        {
            get
            {
                return _PWM;
            }
            set
            {
                _PWM = value;
            }
        }

        public override bool IsLocalComm
        {
            get { return _IsLocalComm ; }
            set { _IsLocalComm = value; }
        }

        /// <summary>
        /// Reuses the version string as the serial number.
        /// </summary>
        public override string GetSN()
        {
            return GetVersion();
        }

        public override string GetVersion()
        {
            byte[] addresses = new byte[] { 0x40, 0x41, 0x42, 0x43 };
            AnalyseReturnValueHandler_Byte<string> analyseReturnValue = new AnalyseReturnValueHandler_Byte<string>(
                   (byte[] returnValue, out string result) => // 실행 값 분석기
                   {
                       result = string.Empty;

                       if (returnValue.Length == 0)
                           return false;

                       // In-place reversal of the reply before ASCII decoding; a reply 'D','C'
                       // becomes "CD".
                       Array.Reverse(returnValue);

                       result = Encoding.ASCII.GetString(returnValue, 0, returnValue.Length);

                       return true;
                   }
               );

            // Cleared first so a repeated call starts fresh. Registers that fail are left out
            // without signalling an error.
            Version = "";

            foreach (byte i in addresses)
            {
                byte[] queryBuffer = GetCommandStr(true, i);
                iResponse<string> _return = OnExecute<string>(analyseReturnValue, queryBuffer);
                if (_return.IsCorrect)
                    Version += _return.Result;
            }

            return Version;
        }

        public override bool IsExist()
        {
            // Probes presence by writing 1 to 0x0180; an error-free acknowledgement means present.
            iResponse r = SetSVNo1();

            return r.IsCorrect;
        }

        public override iResponse<Temperature> GetCurrentSetTemperature()
        {
            // A negative Decimals means the decimals query failed, so this returns error code "1"
            // without contacting the device for the set point.
            if (Decimals < 0)
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            byte[] queryBuffer = this.GetCommandStr(true, 0x0101);
            AnalyseReturnValueHandler_Byte<Temperature> handler = new AnalyseReturnValueHandler_Byte<Temperature>(GetCurrentSetTemperature);

            iResponse<Temperature> _return = OnExecute<Temperature>(handler, queryBuffer);
            return _return;
        }

        public override iResponse SetTargetTemperature(Temperature targetT)
        {
            if (Decimals < 0)
                return new iResponse(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            // Example: 77.0 °F targeted on a device reporting C is first converted to 25 °C, then
            // at Decimals 1 becomes 250. Results beyond ±32767 make Convert.ToInt16 throw.
            short convertedValue = Convert.ToInt16(targetT.ToUnit(CurrentUnit).Value * Math.Pow(10, Decimals));
            byte[] queryBuffer = GetCommandStr(false, 0x0300, GetDataBytes(false, 0x01, Convert.ToInt16(convertedValue)));
            return OnExecuteCheckError(queryBuffer);
        }

        public override iResponse<Temperature> GetCurrentTemperature()
        {
            if (Decimals < 0)
                return new iResponse<Temperature>(new List<iResult>(), new iErrorCode("1", "小数位数未知"));
            byte[] queryBuffer = this.GetCommandStr(true, 0x0100);
            AnalyseReturnValueHandler_Byte<Temperature> handler = new AnalyseReturnValueHandler_Byte<Temperature>(GetCurrentTemperature);

            iResponse<Temperature> _return = OnExecute<Temperature>(handler, queryBuffer);
            return _return;
        }

        public override iResponse StartControl()
        {
            // Run/standby lives at 0x0190 on this model, with 1 meaning start; Standby writes 0.
            byte[] queryBuffer = GetCommandStr(false, 0x0190, GetDataBytes(false, 0x01, 0x01));
            iResponse _return = OnExecuteCheckError(queryBuffer);
            if (_return.IsCorrect)
                ControlState = ControlModel.Auto;

            return _return;
        }

        public override iResponse Standby()
        {
            byte[] queryBuffer = GetCommandStr(false, 0x0190, GetDataBytes(false, 0x01, 0x00));

            iResponse _return = OnExecuteCheckError(queryBuffer);
            if (_return.IsCorrect)
                ControlState = ControlModel.Standby;

            return _return;
        }

        public override iResponse SetComMode()
        {
            // Writes 1 to 0x018C. It must not call CheckModeToCommunicationMode, which calls back
            // into this method while IsLocalComm is true.
            byte[] queryBuffer = GetCommandStr(false, 0x018C, GetDataBytes(false, 0x01, 0x01));
            iResponse _return = OnExecuteCheckError(queryBuffer);
            if (_return.IsCorrect)
                IsLocalComm = false;

            return _return;
        }

        public override iResponse SetUnComMode()
        {
            // Writing 0 puts the device in local mode, and IsLocalComm is set so the next mode
            // check switches it back.
            byte[] queryBuffer = GetCommandStr(false, 0x018C, GetDataBytes(false, 0x01, 0x00));
            iResponse _return = OnExecuteCheckError(queryBuffer);
            if (_return.IsCorrect)
                IsLocalComm = true;

            return _return;
        }

        /// <summary>
        /// Returns true without sending anything unless IsLocalComm is set.
        /// </summary>
        public override bool CheckModeToCommunicationMode()
        {
            if (IsLocalComm)
            {
                return SetComMode().IsCorrect;
            }

            return true;
        } 

        public override iResponse<Selbera.Domain.Unit> GetTemperatureUnit()
        {
            CheckModeToCommunicationMode();
            byte[] queryBuffer = GetCommandStr(true, 0x0704);
            AnalyseReturnValueHandler_Byte<Unit> handler = new AnalyseReturnValueHandler_Byte<Unit>
            (
                (byte[] returnValue, out Unit result) =>
                {
                    result = TemperatureUnit.unknown;

                    if (returnValue.Length == 0)
                        return false;

                    // Takes the first two bytes as a machine-order Int16, with 0 → C, 1 → F and 3
                    // → K. Other codes still count as a correct reply whose unit is unknown.
                    short bufferSource = BitConverter.ToInt16(returnValue, 0x00);

                    switch (bufferSource)
                    {
                        case 0:
                            result = TemperatureUnit.C;
                            break;
                        case 1:
                            result = TemperatureUnit.F;
                            break;
                        case 3:
                            result = TemperatureUnit.K;
                            break;
                    }

                    return true;
                }
            );


            iResponse<Selbera.Domain.Unit> _return = OnExecute<Selbera.Domain.Unit>(handler, queryBuffer);


            return _return;
        }

        public override iResponse<int> GetDecimals()
        {
            CheckModeToCommunicationMode();
            byte[] queryBuffer = GetCommandStr(true, 0x0707);
            AnalyseReturnValueHandler_Byte<int> handler = new AnalyseReturnValueHandler_Byte<int>
            (
                (byte[] returnValue, out int result) =>
                {
                    result = 0;

                    if (returnValue.Length == 0)
                        return false;

                    // The raw register value is returned unchecked; out-of-range values are
                    // re-queried by the Decimals getter.
                    result = BitConverter.ToInt16(returnValue, 0x00);

                    return true;
                }
            );


            iResponse<int> _return = OnExecute<int>(handler, queryBuffer);

            return _return;
        }

        public override iResponse SetControlModel(ControlModel model)
        {
            CheckModeToCommunicationMode();
            // The enum's numeric value is written to 0x0185, the same register SR23 uses.
            byte[] queryBuffer = GetCommandStr(false, 0x0185, GetDataBytes(false, 0x01, (short)model));
            iResponse _return = OnExecuteCheckError(queryBuffer);
            if (_return.IsCorrect)
                ControlState = ControlModel.Manual;

            return _return;
        }
        public override iResponse SetPWM(double speed)
        {
            CheckModeToCommunicationMode();
            if (Decimals < 0)
                return new iResponse(new List<iResult>(), new iErrorCode("1", "小数位数未知"));

            // Clamping to 0..100 happens before scaling, so -5 is sent as 0. At Decimals 3, values
            // above 32.767 overflow Int16.
            if (speed < 0)
                speed = 0;
            else if (speed > 100)
                speed = 100;

            short value = Convert.ToInt16(speed * Math.Pow(10, Decimals));

            byte[] queryBuffer = GetCommandStr(false, 0x0182, GetDataBytes(false, 0x01, value));
            iResponse _return = OnExecuteCheckError(queryBuffer);
            if (_return.IsCorrect)
                PWM = speed;

            return _return;
        } 

        public override iResponse SetSVNo1()
        {
            // Writes 1 to 0x0180; IsExist depends on this write being acknowledged.
            byte[] queryBuffer = GetCommandStr(false, 0x0180, GetDataBytes(false, 0x01, 0x0001));
            iResponse _return = OnExecuteCheckError(queryBuffer);
            return _return;
        } 

        #endregion

        #region 출력 파라미터 분석 함수
        /// <summary>
        /// 설정 온도 값 분석하기
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool GetCurrentSetTemperature(byte[] returnValue, out Temperature result)
        {
            // Callback for the set-point read. It divides the signed raw value by 10^Decimals, so
            // 1234 at Decimals 2 gives 12.34. The unit comes from CurrentUnit, which may query the
            // device here.
            result = Temperature.Empty;
            if (returnValue.Length == 0)
                return false;

            double convertedValue = BitConverter.ToInt16(returnValue, 0x00) / Math.Pow(10, Decimals);

            result = new Temperature(convertedValue, CurrentUnit);

            return true; 
        }

        /// <summary>
        /// 현재 온도 값 분석하기
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool GetCurrentTemperature(byte[] returnValue, out Temperature result)
        {
            // Callback for the measured-temperature read from 0x0100, using the same scaling and
            // unit as the set-point parser.
            result = Temperature.Empty;
            if (returnValue.Length == 0)
                return false;

            double convertedValue = BitConverter.ToInt16(returnValue, 0x00) / Math.Pow(10, Decimals);

            result = new Temperature(convertedValue, CurrentUnit);

            return true;
        }


        #endregion
    }
}
