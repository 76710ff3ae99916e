/*
 * Drives a temperature controller over Modbus by reading and writing holding registers for run
 * state, measured and set temperatures, display precision, PWM output, range and input limits.
 * Every constructor ends in ConstructDefaultInfo, so all instances share the same name, policy and
 * default comm settings. Reads pair BuildReadRegisterCommand with a parsing lambda handed to
 * OnExecute. Single-register writes go through WriteOneRegister with the value split into high
 * byte then low byte. SetTargetTemperature instead builds a raw write-multiple frame itself.
 * ControlState and PWM are local caches that change only after a successful write or the read in
 * IsExist.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.ModBus;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Comm.Devices.YuDian.Data;

namespace Selbera.Comm.Devices.YuDian
{
    public class AIJController5 : ModbusBaseDevice
    {
        /// <summary>
        /// Register addresses are kept as ints but passed as decimal strings to
        /// BuildReadRegisterCommand and WriteOneRegister.
        /// </summary>
        const int ParameterAddress_PV = 364;
        const int ParameterAddress_SV = 0;
        const int ParameterAddress_SRun = 405;
        const int ParameterAddress_Unit = 423;
        const int ParameterAddress_RangeL = 432;
        const int ParameterAddress_RangeH = 433;
        const int ParameterAddress_Speed = 395;
        const int ParameterAddress_AF = 437;
        const int ParameterAddress_SpeedRange = 434;
        const int ParameterAddress_Precision = 418;

        const int ParameterAddress_StepNo = 396;
        const int ParameterAddress_InputLow = 419;
        const int ParameterAddress_InputHigh = 420;

        /// <summary>
        /// Fallback range limits that GetControllerRange substitutes when both range registers read
        /// as zero.
        /// </summary>
        const double Default_SPL = -80;
        const double Default_SPH = 350;

        /// <summary>
        /// Cached run state, updated only by SetControlState on success and by IsExist. It is not
        /// re-read from the device anywhere else.
        /// </summary>
        EnumAIJRunningState _ControlState = EnumAIJRunningState.Stop;
        double _PWM = 0;

        public AIJController5(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }


        public AIJController5(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }


        public AIJController5(System.String serialPortName, System.Int32 baudrate, System.Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Hands the base class a fixed settings object (19200 baud, 8 data bits, two stop bits, no
        /// parity) for the given port.
        /// </summary>
        public AIJController5(System.String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 19200, 8, StopBits.Two, Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        public AIJController5(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            this.ConstructDefaultInfo();
        }

        public AIJController5(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }


        public AIJController5(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// Shared by every constructor, so any new constructor must call it to get the same Name,
        /// empty SN, Tag and Policy.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            this.Name = "AIJController5.2";
            this.SN = String.Empty;
            this.Tag = new Object();
            base.Policy = new iPolicy(1000, 200, 3);
        }

        /// <summary>
        /// Scale exponent for PV and SV values: raw 25500 divided by 10^3 gives 25.5, and writes
        /// multiply by the same factor.
        /// </summary>
        protected int DecimalPlace
        {
            get
            {
                return 3;
            }
        }
        public EnumAIJRunningState ControlState
        {
            get { return _ControlState; }
            set { _ControlState = value; }
        }

        public double PWM
        {
            get { return _PWM; }
            set { _PWM = value; }
        }

        /// <summary>
        /// Returns a fixed string without talking to the device; GetVersion below does the same.
        /// </summary>
        public override string GetSN()
        {
            return "AIJ5.2";
        }

        public string GetVersion()
        {
            return "AIJ5.2";
        }


        /// <summary>
        /// Uses a successful run-state read as the presence check. As a side effect it caches that
        /// state and, when it is not Stop, writes step number 1. The result of that write is
        /// ignored; the return value reflects only the read.
        /// </summary>
        public override bool IsExist()
        {
            var resp = this.GetControlState();
            if (resp.IsCorrect)
            {
                this.ControlState = resp.Result;
                if (this.ControlState != EnumAIJRunningState.Stop)
                    this.SetSVNo1();
            }
            return resp.IsCorrect;
        }

        #region  控制指令

        public iResponse<EnumAIJRunningState> GetControlState()
        {
            // Reads one register, so the handler accepts exactly two data bytes and casts the
            // Int16 to the enum. Any other length fails with Stop as the placeholder.
            iBinaryCommand cmd = this.BuildReadRegisterCommand(ParameterAddress_SRun.ToString(), 1);
            AnalyseReturnValueHandler_Byte<EnumAIJRunningState> AnalyseReturnValueHandler = (byte[] returnValue, out EnumAIJRunningState state) =>
            {
                state = EnumAIJRunningState.Stop;
                if (returnValue.Length == 2)
                {
                    state = (EnumAIJRunningState)ByteTransform.TransInt16(returnValue, 0);
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute<EnumAIJRunningState>(AnalyseReturnValueHandler, cmd);
        }

        /// <summary>
        /// The enum value is sent as a big-endian 16-bit word, high byte first. The cache changes
        /// only if the device accepted the write.
        /// </summary>
        public iResponse SetControlState(EnumAIJRunningState state)
        {

            int value = (int)state;
            byte[] valueBytes = new byte[2];
            valueBytes[0] = (byte)(value >> 8);
            valueBytes[1] = (byte)(value);
            iResponse response = this.WriteOneRegister(ParameterAddress_SRun.ToString(), valueBytes[0], valueBytes[1]);
            if (response.IsCorrect) this.ControlState = state;
            return response;
        }

        public iResponse StartControl()
        {
            return this.SetControlState(EnumAIJRunningState.Running);
        }

        public iResponse Standby()
        {
            return this.SetControlState(EnumAIJRunningState.Stop);
        }

        #endregion


        #region SV指令
        /// <summary>
        /// Reads two registers for the 32-bit measured value. Received bytes {A,B,C,D} are
        /// reordered to {C,D,A,B}, swapping the two words before decoding with the false flag. The
        /// result is then scaled by 10^DecimalPlace, so 25500 becomes 25.5.
        /// </summary>
        public iResponse<Temperature> GetCurrentTemperature()
        {
            iBinaryCommand cmd = this.BuildReadRegisterCommand(ParameterAddress_PV.ToString(), 2);
            AnalyseReturnValueHandler_Byte<Temperature> AnalyseReturnValueHandler = (byte[] returnValue, out Temperature temperature) =>
            {
                temperature = new Temperature(0, TemperatureUnit.C);
                if (returnValue.Length == 4)
                {
                    byte[] temperatureEncoded = new byte[4];
                    temperatureEncoded[0] = returnValue[2];
                    temperatureEncoded[1] = returnValue[3];
                    temperatureEncoded[2] = returnValue[0];
                    temperatureEncoded[3] = returnValue[1];
                    int value = IBitConverter.ToInt32(temperatureEncoded, 0, false);
                    temperature.Value = value / Math.Pow(10, DecimalPlace);
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute<Temperature>(AnalyseReturnValueHandler, cmd);
        }


        /// <summary>
        /// Uses a different reordering from GetCurrentTemperature: {A,B,C,D} becomes {B,A,D,C},
        /// swapping bytes within each word, and it decodes with the true flag. Change the reorder
        /// and the flag only together.
        /// </summary>
        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            iBinaryCommand cmd = this.BuildReadRegisterCommand(ParameterAddress_SV.ToString(), 2);
            AnalyseReturnValueHandler_Byte<Temperature> AnalyseReturnValueHandler = (byte[] returnValue, out Temperature temperature) =>
            {
                temperature = new Temperature(0, TemperatureUnit.C);
                if (returnValue.Length == 4)
                {
                    byte[] temperatureEncoded = new byte[4];
                    temperatureEncoded[0] = returnValue[1];
                    temperatureEncoded[1] = returnValue[0];
                    temperatureEncoded[2] = returnValue[3];
                    temperatureEncoded[3] = returnValue[2];
                    int value = IBitConverter.ToInt32(temperatureEncoded, 0, true);
                    temperature.Value = value / Math.Pow(10, DecimalPlace);
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute<Temperature>(AnalyseReturnValueHandler, cmd);
        }

        /// <summary>
        /// Converts to Celsius, scales by 10^3 and truncates toward zero, so 25.5678 C is sent as
        /// 25567. The frame is station, Modbus function 0x10 (write multiple registers), start
        /// address 0x0000 (the SV register), quantity 2 and byte count 4. The four value bytes
        /// follow in the order [2],[3],[0],[1], and the whole frame is passed through
        /// SoftCRC16.CRC16 before sending.
        /// </summary>
        public iResponse SetTargetTemperature(Temperature targetT)
        {
            double valueInCentigrade = targetT.ToUnit(TemperatureUnit.C).Value;
            int int32WithDot = (int)(valueInCentigrade * Math.Pow(10, DecimalPlace));
            byte[] temperatureEncoded = IBitConverter.GetBytes(int32WithDot, false);
            byte[] cmdbytes = new byte[11];
            cmdbytes[0] = base.Station;
            cmdbytes[1] = 0x10;
            cmdbytes[2] = 0x00;
            cmdbytes[3] = 0x00;
            cmdbytes[4] = 0x00;
            cmdbytes[5] = 0x02;
            cmdbytes[6] = 0x04;
            cmdbytes[7] = temperatureEncoded[2];
            cmdbytes[8] = temperatureEncoded[3];
            cmdbytes[9] = temperatureEncoded[0];
            cmdbytes[10] = temperatureEncoded[1];
            iBinaryCommand cmd = new iBinaryCommand(SoftCRC16.CRC16(cmdbytes));
            return this.OnExecute(cmd);
        }
        #endregion

        #region 显示精度
        /// <summary>
        /// Maps register value 0 to 6, 1 to 5 and 2 to 4. Any other value keeps the default 6 and
        /// still reports success.
        /// </summary>
        public iResponse<int> GetDisplayedPrecision()
        {
            AnalyseReturnValueHandler_Byte<int> AnalyseReturnValueHandler = (byte[] returnValue, out int precision) =>
            {
                precision = 6;
                if (returnValue.Length == 2)
                {
                    int value = IBitConverter.ToInt16(returnValue, 0, false);
                    switch (value)
                    {
                        case 0:
                            precision = 6;
                            break;
                        case 1:
                            precision = 5;
                            break;
                        case 2:
                            precision = 4;
                            break;
                        default:
                            break;
                    }
                    return true;
                }
                else
                    return false;
            };
            iBinaryCommand cmd = this.BuildReadRegisterCommand(ParameterAddress_Precision.ToString(), 1);
            return this.OnExecute<int>(AnalyseReturnValueHandler, cmd);
        }

        /// <summary>
        /// Inverse of GetDisplayedPrecision: 5 writes 1, anything at or below 4 writes 2, and 6 or
        /// more writes 0. A request for 3 is stored as 2 and reads back as 4.
        /// </summary>
        public iResponse SetDisplayedPrecision(int precision)
        {
            int value = 0;
            if (precision == 5) value = 1;
            else if (precision <= 4) value = 2;
            byte[] valueBytes = new byte[2];
            valueBytes[0] = (byte)(value >> 8);
            valueBytes[1] = (byte)(value);
            iResponse response = this.WriteOneRegister(ParameterAddress_Precision.ToString(), valueBytes[0], valueBytes[1]);
            return response;
        }

        /// <summary>
        /// Does not query the device; always returns a successful response carrying Celsius.
        /// </summary>
        public iResponse<Unit> GetTemperatureUnit()
        {
            return new iResponse<Unit>(new List<iResult>(), true, new iErrorCode(), TemperatureUnit.C);
        }
        #endregion


        #region 自定义指令
        /// <summary>
        /// Writes the fixed value 0x2710 to the AF register first. If that write fails, it returns
        /// a failure carrying "AF setting error!" and the run state is left unchanged. Otherwise it
        /// switches the state to Manual through SetControlState, which also updates the cache.
        /// </summary>
        public iResponse SetManualControlMode()
        {
            int value = 0x2710;
            byte[] valueBytes = new byte[2];
            valueBytes[0] = (byte)(value >> 8);
            valueBytes[1] = (byte)(value);
            iResponse response = this.WriteOneRegister(ParameterAddress_AF.ToString(), valueBytes[0], valueBytes[1]);
            if (!response.IsCorrect) return new iResponse(response.Content, false, new iErrorCode("", "AF setting error!"));
            return this.SetControlState(EnumAIJRunningState.Manual);
        }

        /// <summary>
        /// Clamps to 0..100, rounds to two decimals, multiplies by 100 and truncates to an int, so
        /// 50.5 is sent as 5050 and 100 as 10000. That always fits in the 16-bit register. The
        /// cache stores the clamped value, not the rounded one.
        /// </summary>
        public iResponse SetPWM(double value)
        {
            if (value < 0)
                value = 0;
            else if (value > 100)
                value = 100;
            double dealedValue = Math.Round(Math.Round(value, 2), 2) * 100;
            int dealedInt32 = (int)(dealedValue);
            byte[] valueBytes = new byte[2];
            valueBytes[0] = (byte)(dealedInt32 >> 8);
            valueBytes[1] = (byte)(dealedInt32);
            iResponse response = this.WriteOneRegister(ParameterAddress_Speed.ToString(), valueBytes[0], valueBytes[1]);
            if (response.IsCorrect) this.PWM = value;
            return response;
        }

        /// <summary>
        /// Parses only the first two bytes of each four-byte reply as an Int16.
        /// </summary>
        public iResponse<TemperatureRange> GetControllerRange()
        {
            AnalyseReturnValueHandler_Byte<int> AnalyseReturnValueHandler = (byte[] returnValue, out int temperature) =>
            {
                temperature = 0;
                if (returnValue.Length == 4)
                {
                    temperature = IBitConverter.ToInt16(returnValue, 0, false);
                    return true;
                }
                else
                    return false;
            };

            double low = 0;
            double high = 0;
            iBinaryCommand cmdRead1 = this.BuildReadRegisterCommand(ParameterAddress_RangeL.ToString(), 2);
            iResponse<int> response = this.OnExecute(AnalyseReturnValueHandler, cmdRead1);
            // Each read can fail on its own; the first failure is returned with that read's
            // content and error code, and the later read is skipped.
            if (!response.IsCorrect) return new iResponse<TemperatureRange>(response.Content, response.ErrorCode);
            // Result is an int, so dividing by 10 is integer division: raw 3505 gives 350,
            // dropping the tenths before the value becomes a double.
            low = response.Result / 10;

            high = 0;
            iBinaryCommand cmdRead2 = this.BuildReadRegisterCommand(ParameterAddress_RangeH.ToString(), 2);
            iResponse<int> response2 = this.OnExecute(AnalyseReturnValueHandler, cmdRead2);
            if (!response2.IsCorrect) return new iResponse<TemperatureRange>(response2.Content, response2.ErrorCode);
            high = response2.Result / 10;

            // Both limits reading zero is taken as an unset range and replaced by
            // Default_SPL..Default_SPH (-80..350 C).
            if (low == 0 && high == 0)
            {
                low = Default_SPL;
                high = Default_SPH;
            }

            var range = new TemperatureRange(low, high, TemperatureUnit.C);
            // The success response carries the content of the RangeL read only.
            return new iResponse<TemperatureRange>(response.Content, true, null, range);
        }

        /// <summary>
        /// Writes the value 1 to the StepNo register; IsExist calls this whenever the controller is
        /// not stopped.
        /// </summary>
        public iResponse SetSVNo1()
        {
            byte[] valueBytes = new byte[2];
            valueBytes[0] = 0x00;
            valueBytes[1] = 0x01;
            iResponse response = this.WriteOneRegister(ParameterAddress_StepNo.ToString(), valueBytes[0], valueBytes[1]);
            return response;
        }

        /// <summary>
        /// Reads two registers at address 370 and returns the raw reply bytes unparsed. The handler
        /// never fails, whatever the length.
        /// </summary>
        public iResponse<byte[]> GetAlarmState()
        {
            iBinaryCommand cmd = this.BuildReadRegisterCommand("370", 2);
            AnalyseReturnValueHandler_Byte<byte[]> AnalyseReturnValueHandler = (byte[] returnValue, out byte[] result) =>
            {
                result = returnValue;
                return true;
            };
            return this.OnExecute<byte[]>(AnalyseReturnValueHandler, cmd);
        }

        /// <summary>
        /// Reads one register as a signed 16-bit value in tenths, so raw -900 becomes -90.0.
        /// </summary>
        public iResponse<Temperature> GetInputLow()
        {
            iBinaryCommand cmd = this.BuildReadRegisterCommand(ParameterAddress_InputLow.ToString(), 1);
            AnalyseReturnValueHandler_Byte<Temperature> AnalyseReturnValueHandler = (byte[] returnValue, out Temperature temperature) =>
            {
                temperature = new Temperature(0, TemperatureUnit.C);
                if (returnValue.Length == 2)
                {
                    var value = IBitConverter.ToInt16(returnValue, 0, false);
                    temperature.Value = (double)value / 10;
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute(AnalyseReturnValueHandler, cmd);
        }

        /// <summary>
        /// Scales to tenths and truncates toward zero, then raises anything below -9000 (-900.0) to
        /// -9000. There is no upper clamp. Only the low 16 bits are sent, so negative values go out
        /// in two's-complement form.
        /// </summary>
        public iResponse SetInputLow(double low)
        {
            int l = (int)(low * 10);
            if (l < -9000) l = -9000;
            byte[] valueBytes = new byte[2];
            valueBytes[0] = (byte)(l >> 8);
            valueBytes[1] = (byte)(l);
            iResponse response = this.WriteOneRegister(ParameterAddress_InputLow.ToString(), valueBytes[0], valueBytes[1]);
            return response;
        }


        /// <summary>
        /// Same decoding as GetInputLow: one signed 16-bit register in tenths, so raw 32000 becomes
        /// 3200.0.
        /// </summary>
        public iResponse<Temperature> GetInputHigh()
        {
            iBinaryCommand cmd = this.BuildReadRegisterCommand(ParameterAddress_InputHigh.ToString(), 1);
            AnalyseReturnValueHandler_Byte<Temperature> AnalyseReturnValueHandler = (byte[] returnValue, out Temperature temperature) =>
            {
                temperature = new Temperature(0, TemperatureUnit.C);
                if (returnValue.Length == 2)
                {
                    var value = IBitConverter.ToInt16(returnValue, 0, false);
                    temperature.Value = (double)value / 10;
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute(AnalyseReturnValueHandler, cmd);
        }

        /// <summary>
        /// Scales to tenths and truncates, then caps anything above 32000 (3200.0) at 32000. There
        /// is no lower clamp, and only the low 16 bits are written.
        /// </summary>
        public iResponse SetInputHigh(double high)
        {
            int l = (int)(high * 10);
            if (l > 32000) l = 32000;
            byte[] valueBytes = new byte[2];
            valueBytes[0] = (byte)(l >> 8);
            valueBytes[1] = (byte)(l);
            iResponse response = this.WriteOneRegister(ParameterAddress_InputHigh.ToString(), valueBytes[0], valueBytes[1]);
            return response;
        }
        #endregion


    }

}
