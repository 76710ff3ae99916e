/*
 * Drives a temperature controller over Modbus: it builds register read and write frames through
 * the ModbusBaseDevice base and decodes replies with small callbacks. Most reads go through
 * OnExecuteQuery_AIJ, which runs the command under ExecuteLock, checks the reply with
 * AnalyseResult and hands four bytes from offset 12 to the callback the caller chose. The
 * current-temperature and PWM reads use the base OnExecute instead. Setters split a 16-bit value
 * into high and low bytes and write one register, while SetTargetTemperature builds a whole
 * function 16 frame by hand. SetDeviceStation and SetControlState update the cached Station and
 * ControlState only when the write reports success.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Text;

using Selbera.Comm.Commander;
using Selbera.Comm.Devices.ModBus;
using Selbera.Comm.Device.Interface;
using Selbera.Comm.Core;

using Selbera.Domain;

using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.YuDian
{
    /// <summary>
    /// Temperatures cross the wire scaled by 10^DecimalPlace, which is 1000 in both directions, so
    /// 25.5 °C travels as the integer 25500.
    /// </summary>
    public class AIJController : ModbusBaseDevice, ITemperatureController
    {
        /// <summary>
        /// 功能码
        /// </summary>
        private const int FunctionCode_Query = 3;       //0x03H 读取单个或多个寄存器
        private const int FunctionCode_Write = 6;       //0x06H 预置单个寄存器

        /// <summary>
        /// Placed straight into byte 1 of the hand-built frame in SetTargetTemperature; the
        /// constant 16 fits the byte slot.
        /// </summary>
        private const int FunctionCode_UpdateSV_PNO0 = 16;  //0x10H 预置多个寄存器

        /// <summary>
        /// 参数地址
        /// </summary>
        private const int ParameterAddress_SN = 0;
        private const int ParameterAddress_Version = 0;

        private const int ParameterAddress_Address = 34;
        private const int ParameterAddress_Baudrate = 35;

        private const int ParameterAddress_PV = 0;
        /// <summary>
        /// Also written directly into byte 3 of the SetTargetTemperature frame, with byte 2 left at
        /// 0, which works because 51 fits in the low address byte.
        /// </summary>
        private const int ParameterAddress_SV = 51;

        private const int ParameterAddress_SRun = 10;

        private const int ParameterAddress_Unit = 28;

        private const int ParameterAddress_RangeL = 37;
        private const int ParameterAddress_RangeH = 38;

        private const int ParameterAddress_Speed = 0;
        private const int ParameterAddress_AF = 42;
        private const int ParameterAddress_SpeedRange = 39;
        private const int ParameterAddress_Precision = 23;

        /// <summary>
        /// 命令格式化字符串
        /// </summary>
        private const string Command_Format = "s={0};x={1};{2}";

        /// <summary>
        /// 默认的上下限
        /// </summary>
        private const double Default_SPL = -80;
        /// <summary>
        /// Fallback range in Celsius that GetControllerRange uses when both limit registers read
        /// back as 0.
        /// </summary>
        private const double Default_SPH = 350;

        /// <summary>
        /// Cached value that starts at Stop; it holds the last successful IsExist or
        /// SetControlState result, or a caller's assignment, and is not re-read from the device.
        /// </summary>
        private EnumAIJRunningState _ControlState = EnumAIJRunningState.Stop;


		public AIJController(IPAddress ipAddress, int port, bool isConnectionOriented)
			: base(ipAddress, port, isConnectionOriented)
		{
			ConstructDefaultInfo();
		}

		public AIJController(IPAddress ipAddress, int port)
			: base(ipAddress, port)
		{
			ConstructDefaultInfo();
		}

		public AIJController(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
			: base(serialPortName, baudrate, databits, stopBits, parity)
		{
			ConstructDefaultInfo();
		}

        public AIJController(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 19200, 8, StopBits.Two, Parity.None))
		{
			ConstructDefaultInfo();
		}

		public AIJController(ushort vid, ushort pid, string location)
			: base(vid, pid, location)
		{
			ConstructDefaultInfo();
		}

		public AIJController(CommSettings settings)
			: base(settings)
		{
			ConstructDefaultInfo();
		}

		public AIJController(ICommClient commInstance)
			: base(commInstance)
		{
			ConstructDefaultInfo();
		}


		/// <summary>
		/// Every constructor calls this, so each instance gets the same default serial settings
		/// (9600 baud, 8 data bits, two stop bits, no parity), name, empty SN, tag object and
		/// iPolicy whatever the transport.
		/// </summary>
		private void ConstructDefaultInfo()
		{
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
			
			this.Name = "AIJController4.1";

			this.SN = string.Empty;

			this.Tag = new Object();
            this.Policy = new iPolicy(1000, 200, 3);
		}

        /// <summary>
        /// Fixed at 3, so set points and range limits are multiplied or divided by 10^3 = 1000.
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
            get
            {
                return _ControlState;
            }
            set
            {
                _ControlState = value;
            }
        }

        /// <summary>
        /// Returns a fixed string without sending any command, and GetVersion returns the same
        /// text.
        /// </summary>
        public override string GetSN()
        {
            return "AIJ4.1";
        }

        public string GetVersion()
        {
            return "AIJ4.1";
        }

        #region 基本参数设定
        /// <summary>
        /// 获取仪表通讯波特率
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetBaud()
        {
            // The register number goes in as a string, and GetBaudrateCallback returns the raw
            // 32-bit register value without mapping it to a baud rate.
            iBinaryCommand cmd = base.BuildReadRegisterCommand(ParameterAddress_Baudrate.ToString(), 8);
            AnalyseReturnValueHandler_Byte<int> analyseReturnValue = new AnalyseReturnValueHandler_Byte<int>(GetBaudrateCallback);


            iResponse<int> ret = OnExecuteQuery_AIJ<int>(analyseReturnValue, cmd);
            return ret;
        }

        public iResponse<int> GetDeviceStation()
        {
            string strCmd = string.Format(Command_Format, Station, FunctionCode_Query, ParameterAddress_Address);
            iBinaryCommand cmd = base.BuildReadRegisterCommand(strCmd, 8);

            AnalyseReturnValueHandler_Byte<int> analyseReturnValue = new AnalyseReturnValueHandler_Byte<int>(GetDeviceStationCallback);

            iResponse<int> ret = OnExecuteQuery_AIJ<int>(analyseReturnValue, cmd);
            return ret;
        }

        /// <summary>
        /// The new address is sent high byte first, so station 5 becomes 0x00 0x05. Station changes
        /// only after a correct reply, so after a failed write the old address keeps being used.
        /// The cast to byte keeps only the low 8 bits.
        /// </summary>
        public iResponse SetDeviceStation(short station)
        {
            string strCmd = string.Format(Command_Format, Station, FunctionCode_Write, ParameterAddress_Address);
            byte[] data = new byte[2];
            data[0] = (byte)(station >> 8);
            data[1] = (byte)(station & 0x00FF);

            iBinaryCommand cmd = base.BuildWriteOneRegisterCommand(strCmd, data);
            iResponse ret = OnExecute(cmd);

            if (ret.IsCorrect)
            {
                this.Station = (byte)station;
            }
            return ret;
        }

        #endregion

        #region 控制
        /// <summary>
        /// Probes the device by reading its control state; a correct reply both answers the probe
        /// and refreshes ControlState.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<EnumAIJRunningState> ret = GetControlState();
            if (ret.IsCorrect)
                this.ControlState = ret.Result;
            return ret.IsCorrect;
        }

        public iResponse<EnumAIJRunningState> GetControlState()
        {
            iBinaryCommand cmd = base.BuildReadRegisterCommand(ParameterAddress_SRun.ToString(), 8);
            AnalyseReturnValueHandler_Byte<EnumAIJRunningState> analyseReturnValue = new AnalyseReturnValueHandler_Byte<EnumAIJRunningState>(GetControlStateCalback);

            return OnExecuteQuery_AIJ(analyseReturnValue, cmd);
        }

        /// <summary>
        /// Writes the enum's integer (Running 0, Stop 1, Manual 2) to register 10 as two bytes, so
        /// Manual is sent as 0x00 0x02.
        /// </summary>
        public iResponse SetControlState(EnumAIJRunningState state)
        {
            int iState = (int)state;
            Byte[] data = new Byte[2];

            data[0] = (byte)(iState >> 8);
            data[1] = (byte)(iState & 0x00FF);

            iResponse ret = WriteOneRegister(ParameterAddress_SRun.ToString(), data[0], data[1]);
            if (ret.IsCorrect)
                this.ControlState = state;
            return ret;
        }

        public iResponse StartControl()
        {
            return SetControlState(EnumAIJRunningState.Running);
        }

        public iResponse Standby()
        {
            return SetControlState(EnumAIJRunningState.Stop);
        }

        public iResponse<Temperature> GetCurrentTemperature()
        {
            iBinaryCommand cmd = base.BuildReadRegisterCommand(ParameterAddress_PV.ToString(), 8);
            AnalyseReturnValueHandler_Byte<Temperature> analyseReturnValue = new AnalyseReturnValueHandler_Byte<Temperature>(GetCurrentTemperatureCallback);
            // Uses the base OnExecute rather than OnExecuteQuery_AIJ, so
            // GetCurrentTemperatureCallback works on whatever array the base passes and succeeds
            // only for 16 bytes.
            return base.OnExecute(analyseReturnValue, cmd);
        }

        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            iBinaryCommand cmd = base.BuildReadRegisterCommand(ParameterAddress_SV.ToString(), 8);
            AnalyseReturnValueHandler_Byte<Temperature> analyseReturnValue = new AnalyseReturnValueHandler_Byte<Temperature>(GetCurrentSetTemperatureCallback);

            return OnExecuteQuery_AIJ(analyseReturnValue, cmd);
        }


        public iResponse SetTargetTemperature(Temperature targetT)
        {
            // The value is converted to Celsius first because the register is written in Celsius
            // thousandths. The int cast truncates toward zero, so 25.5004 °C becomes 25500.
            double targetCelsius = targetT.ToUnit(TemperatureUnit.C).Value;

            int iTart = (int)(targetCelsius * Math.Pow(10, DecimalPlace));

            Byte[] header = BitConverter.GetBytes(iTart);
            Byte[] datas = new byte[4];

            int iCount = 0;

            // BitConverter yields host byte order; copying from index 3 down to 0 puts the high
            // byte first on a little-endian host, so 25500 = 0x0000639C becomes 00 00 63 9C.
            for (int i = 3; i >= 0; i--)
            {
                datas[iCount] = header[i];
                iCount++;
            }


            // Frame layout: station, function 16, start address 0/51, register count 0/2, byte
            // count 4, then the four value bytes. The 11 bytes pass through SoftCRC16.CRC16 before
            // the command is built.
            byte[] cmdArray = new byte[11];
            cmdArray[0] = base.Station;
            cmdArray[1] = FunctionCode_UpdateSV_PNO0;
            cmdArray[2] = 0;
            cmdArray[3] = ParameterAddress_SV;
            cmdArray[4] = 0;
            cmdArray[5] = 0x02;
            cmdArray[6] = 0x04;

            cmdArray[7] = datas[0];
            cmdArray[8] = datas[1];
            cmdArray[9] = datas[2];
            cmdArray[10] = datas[3];

            iBinaryCommand cmd = new iBinaryCommand(SoftCRC16.CRC16(cmdArray));
            return base.OnExecute(cmd);
        }

        #endregion

        #region 高级参数

        /// <summary>
        /// 获取显示精度
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDisplayedPrecision()
        {
            AnalyseReturnValueHandler_Byte<int> analyseReturnValue = new AnalyseReturnValueHandler_Byte<int>(GetDisplayedPrecisionCallback);
            iBinaryCommand cmd = base.BuildReadRegisterCommand(ParameterAddress_Precision.ToString(), 8);

            return OnExecuteQuery_AIJ(analyseReturnValue, cmd);
        }

        /// <summary>
        /// Maps the caller's digit count onto the register code: 5 becomes 1, anything up to 4
        /// becomes 2, and 6 or more becomes 0. GetDisplayedPrecisionCallback decodes the other way,
        /// so writing 3 reads back as 4.
        /// </summary>
        public iResponse SetDisplayedPrecision(int precision)
        {
            int setP = 0;
            if (precision == 5)
                setP = 1;
            else if (precision <= 4)
                setP = 2;
            Byte[] data = new Byte[2];

            data[0] = (byte)(setP >> 8);
            data[1] = (byte)(setP & 0x00FF);

            iResponse ret = WriteOneRegister(ParameterAddress_Precision.ToString(), data[0], data[1]);
            return ret;
        }

        /// <summary>
        /// Always answers correct with Celsius and sends nothing to the device.
        /// </summary>
        public iResponse<Unit> GetTemperatureUnit()
        {
            return new iResponse<Unit>(new List<iResult>(), true, new iErrorCode(), TemperatureUnit.C);
        }

        /// <summary>
        /// The AF register must accept 10000 (0x27 0x10) first; only then is the control state
        /// switched to Manual, so a failed AF write leaves the state untouched.
        /// </summary>
        public iResponse SetManualControlMode()
        {
            int Af = 10000;
            Byte[] data = new Byte[2];

            data[0] = (byte)(Af >> 8);
            data[1] = (byte)(Af & 0x00FF);

            iResponse ret = WriteOneRegister(ParameterAddress_AF.ToString(), data[0], data[1]);
            if (ret.IsCorrect)
            {
            }
            else
            {
                // Keeps the raw exchange but replaces the error, so callers can tell that the AF
                // write failed, not the state change.
                return new iResponse(ret.Content, false, new iErrorCode("", "AF setting error!"));
            }

            return SetControlState(EnumAIJRunningState.Manual);
        }

        public iResponse SetPWM(double value)
        {
            // Clamps to 0..100 so the scaled value stays at most 10000 and fits the two data
            // bytes.
            if (value < 0)
                value = 0;
            else if (value > 100)
                value = 100;
            // The value is rounded to hundredths and then scaled by 100, so 12.5 becomes 1250 and
            // is sent as 0x04 0xE2.
            value = Math.Round(Math.Round(value, 2), 2) * 100;

            int iValue = (int)value;
            Byte[] data = new Byte[2];

            data[0] = (byte)(iValue >> 8);
            data[1] = (byte)(iValue & 0x00FF);

            iResponse ret = WriteOneRegister(ParameterAddress_Speed.ToString(), data[0], data[1]);
            return ret;
        }

        public iResponse<double> GetPWM()
        {
            AnalyseReturnValueHandler_Byte<double> analyseReturnValue = new AnalyseReturnValueHandler_Byte<double>(
                delegate(byte[] returnValue, out double pwm)
                {
                    pwm = double.NaN;

                    if (returnValue.Length == 16)
                    {
                        // Bytes 8 and 9 form a big-endian count of hundredths, so 0x04 0xE2 = 1250
                        // gives 12.5. Any other length leaves NaN and reports failure.
                        pwm = (returnValue[8] << 8 | returnValue[9]) / 100.0;
                        return true;
                    }
                    return false;
                });

            iBinaryCommand cmd = base.BuildReadRegisterCommand(ParameterAddress_Speed.ToString(), 8);
            return base.OnExecute(analyseReturnValue, cmd);
        }

        /// <summary>
        /// 获取仪表的量程范围
        /// </summary>
        /// <returns></returns>
        public iResponse<TemperatureRange> GetControllerRange()
        {
            // One callback serves both reads because each limit is a plain 32-bit integer.
            AnalyseReturnValueHandler_Byte<int> analyseReturnValue = new AnalyseReturnValueHandler_Byte<int>(GetControllerRangeCallback);

            double dLower = 0;
            iBinaryCommand cmd = base.BuildReadRegisterCommand(ParameterAddress_RangeL.ToString(), 8);
            iResponse<int> ret1 = OnExecuteQuery_AIJ(analyseReturnValue, cmd);
            // If the lower-limit read fails, the method returns at once and never queries the
            // upper limit.
            if (!ret1.IsCorrect)
                return new iResponse<TemperatureRange>(ret1.Content, ret1.ErrorCode);
            // The raw value is scaled down by 1000, so -80000 gives -80.0.
            dLower = ret1.Result / Math.Pow(10, DecimalPlace);

            double dUpper = 0;
            iBinaryCommand cmd1 = base.BuildReadRegisterCommand(ParameterAddress_RangeH.ToString(), 8);
            iResponse<int> ret2 = OnExecuteQuery_AIJ(analyseReturnValue, cmd1);
            if (!ret2.IsCorrect)
                return new iResponse<TemperatureRange>(ret2.Content, ret2.ErrorCode);
            dUpper = ret2.Result / Math.Pow(10, DecimalPlace);

            // Two zero limits are taken as an unset range and replaced by -80..350 °C.
            if (dLower == dUpper && dUpper == 0)
            {
                dLower = Default_SPL;
                dUpper = Default_SPH;
            }

            TemperatureRange tr = new TemperatureRange(dLower, dUpper, TemperatureUnit.C);
            // Only the first read's exchange is attached to the combined result.
            return new iResponse<TemperatureRange>(ret1.Content, true, null, tr);
        }

        #endregion

        #region ExecuteCommandParser
        /// <summary>
        /// 执行一条命令，输出一个规定类型的返回值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="analyseReturnValue">应用到返回值上的解析器</param>
        /// <param name="cmd">命令</param>
        /// <returns></returns>
        protected iResponse<T> OnExecuteQuery_AIJ<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iBinaryCommand cmd)
        {
            // Holding ExecuteLock keeps the send, the receive and the parse of one query from
            // interleaving with other commands that take the same lock.
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                if (cmd == null)
                {
                    // A null command returns Fault6000 with an empty result list, and nothing is
                    // sent.
                    return new iResponse<T>(results, iErrorCode.Fault6000);
                }

                iResult ret = Execute(cmd);
                results.Add(ret);

                Byte[] data = new Byte[0];
                iErrorCode errorCode = new iErrorCode();
                if (AnalyseResult(out data, out errorCode, ret))
                {
                    T result;

                    Byte[] bytes = new Byte[4];
                    // The register value is the four bytes at offset 12 of the analysed data;
                    // Buffer.BlockCopy throws if data has fewer than 16 bytes.
                    Buffer.BlockCopy(data, 12, bytes, 0, 4);
                    // The copy is always 4 bytes long, so the length-4 callbacks accept it. A
                    // false return from the callback becomes Fault3001.
                    if (analyseReturnValue(bytes, out result))
                        return new iResponse<T>(results, result);
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return new iResponse<T>(results, errorCode);
                    }

                }
                else
                {
                    // When AnalyseResult rejects the reply, its own error code is passed back
                    // unchanged.
                    return new iResponse<T>(results, errorCode);
                }
            }
        }

        private bool GetBaudrateCallback(byte[] returnValue, out int baud)
        {
            baud = 0;
            if (returnValue.Length == 4)
            {
                baud = base.ByteTransform.TransInt32(returnValue, 0);
                return true;
            }
            else
                return false;
        }

        private bool GetDeviceStationCallback(byte[] returnValue, out int station)
        {
            station = 0;
            if (returnValue.Length == 4)
            {
                station = base.ByteTransform.TransInt32(returnValue, 0);
                return true;
            }
            else
                return false;
        }

        private bool GetControlStateCalback(byte[] returnValue, out EnumAIJRunningState state)
        {
            state = EnumAIJRunningState.Stop;
            if (returnValue.Length == 4)
            {
                state = (EnumAIJRunningState)base.ByteTransform.TransInt32(returnValue, 0);
                return true;
            }
            else
                return false;
        }

        private bool GetCurrentTemperatureCallback(byte[] returnValue, out Temperature temperature)
        {
            temperature = new Temperature(0, TemperatureUnit.C);

            if (returnValue.Length == 16)
            {
                // Bytes 0 to 3 are combined high byte first and divided by 1000, so 00 00 63 9C =
                // 25500 gives 25.5 °C.
                temperature.Value = returnValue[0] << 24 | returnValue[1] << 16 | returnValue[2] << 8 | returnValue[3];
                temperature.Value /= Math.Pow(10, DecimalPlace);
                return true;
            }
            else
                return false;
        }

        private bool GetCurrentSetTemperatureCallback(byte[] returnValue, out Temperature temperature)
        {
            temperature = new Temperature(0, TemperatureUnit.C);

            if (returnValue.Length == 4)
            {
                temperature.Value = base.ByteTransform.TransInt32(returnValue, 0);
                temperature.Value /= Math.Pow(10, DecimalPlace);
                return true;
            }
            else
                return false;
        }

        private bool GetDisplayedPrecisionCallback(byte[] returnValue, out int precision)
        {
            // Unknown codes still report success with the default of 6 digits; only codes 1 and 2
            // change it, to 5 and 4.
            precision = 6;
            if (returnValue.Length == 4)
            {
                int Result = base.ByteTransform.TransInt32(returnValue, 0);

                switch (Result)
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
        }

        private bool GetControllerRangeCallback(byte[] returnValue, out int temperature)
        {
            temperature = 0;
            if (returnValue.Length == 4)
            {
                temperature = base.ByteTransform.TransInt32(returnValue, 0);
                return true;
            }
            else
                return false;
        }
        #endregion

    }
}
