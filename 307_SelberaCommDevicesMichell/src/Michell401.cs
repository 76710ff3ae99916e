/*
 * Talks to a chilled-mirror dew-point instrument over a serial Modbus link by reading holding
 * registers and turning the reply bytes into temperature, humidity, unit and mode values. Each
 * getter builds a read-register command and a delegate that parses the reply into a typed value,
 * then hands both to the base device's OnExecute and returns its iResponse. Readings are 32-bit
 * big-endian floats that span two registers. The temperature unit is in register 30 and the mode
 * is in register 33, so each temperature call also makes a separate unit read. GetCurrentData
 * fetches registers 0–33 in one request and decodes every field by its byte offset.
 */
using System;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Michell
{
    /// <summary>
    /// Values are the raw mode codes from register 33, cast directly, so a code with no member
    /// still casts but has no name.
    /// </summary>
    public enum OperatingMode
    {
        MaxCool = 5,
        DCC = 6,
        Hold = 7,
        Measure = 8,
        Standby = 9,
        FAST = 10,
        SystemFailure = 13
    }
    /// <summary>
    /// 米谢尔仪器分体式冷镜露点温度计
    /// </summary>
    public class Michell401 : ModbusBaseDevice
    {
        #region Members
        /// <summary>
        /// The dew point is at register 6 and the temperature at register 8, and each is a
        /// two-register float.
        /// </summary>
        const Int32 _realDewAddr = 6;
        const Int32 _realTempAddr = 8;
        /// <summary>
        /// Humidity sits three floats past the dew point: 6 + 2*3 = 12, the same register that
        /// GetRelativeHumidity reads.
        /// </summary>
        const Int32 _realHumiAddr = _realDewAddr + 2 * 3;
        #endregion

        public Michell401(string serialPortName,
                            Int32 baudrate,
                            Int32 databits,
                            StopBits stopBits,
                            Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Uses 9600 baud, 8 data bits, one stop bit, no parity and no handshake.
        /// </summary>
        public Michell401(string serialPortName)
            : base(serialPortName,
                new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None),
                true, true, Handshake.None)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Both constructors call this to set the name, an empty serial string, the tag and the
        /// policy, and to re-apply the 9600 8N1 defaults.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "Michell401";
            this.SN = String.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 200, 3);
        }

        /// <summary>
        /// Reads length registers starting at address and decodes them as one float into T. For
        /// Temperature, the unit register is read before the data command is even built.
        /// </summary>
        private iResponse<T> GetCurData<T>(String address, UInt16 length)
        {
            var bcmd = BuildReadRegisterCommand(address.ToString(), length);
            var unitResp = typeof(Temperature) == typeof(T) ? GetTemperatureUnit() : null;
            AnalyseReturnValueHandler_Byte<T> analyseHdl = delegate(Byte[] returnValue, out T TRHVal)
            {
                var val = 0.0;
                var if2 = false;
                // A reply is decoded only if it has exactly two bytes per register, for example 4
                // bytes for length 2. Otherwise val stays 0.0 and the result is marked as failed.
                if (returnValue.Length == 2 * length)
                {
                    // The whole reply is reversed so that the big-endian register bytes become the
                    // little-endian order BitConverter expects.
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(returnValue);
                    }
                    val = BitConverter.ToSingle(returnValue, 0);
                    if2 = true;
                }
                // Only Temperature and Humidity are supported; Temperature is tagged with the
                // instrument's unit setting.
                if (typeof(Temperature) == typeof(T))
                {
                    // A temperature counts as good only if the unit read also succeeded. If the
                    // unit read fails, the value is still built and tagged Celsius.
                    if2 = if2 && unitResp.IsCorrect;
                    TRHVal = (T)Activator.CreateInstance(typeof(T), new object[] { val, unitResp.IsCorrect ? unitResp.Result : TemperatureUnit.C });
                }
                else if (typeof(Humidity) == typeof(T))
                {
                    TRHVal = (T)Activator.CreateInstance(typeof(T), new object[] { val });
                }
                else
                {
                    // This is thrown inside the parse delegate, so the read command has already
                    // gone out by the time an unsupported T is rejected.
                    throw new NotSupportedException(string.Format("不支持的类型{0}", typeof(T)));
                }
                return if2;
            };
            return OnExecute(analyseHdl, bcmd);
        }
        public iResponse<DeviceCurrentStatusInfo> GetCurrentData()
        {
            // Reads registers 0–33, which is 68 bytes. Register n occupies bytes 2n and 2n+1.
            var bcmd = BuildReadRegisterCommand("0", 34);
            AnalyseReturnValueHandler_Byte<DeviceCurrentStatusInfo> analyseHdl = delegate(Byte[] returnValue, out DeviceCurrentStatusInfo currentStatusInfo)
            {
                // Each 4-byte group is reversed from big-endian. Bytes 4–7 are registers 2–3,
                // bytes 12–15 are register 6 (dew point), bytes 16–19 are register 8 and bytes
                // 24–27 are register 12.
                var bInstrumentSerial = new[] { returnValue[7], returnValue[6], returnValue[5], returnValue[4] };
                var bDewPointTemperature = new[] { returnValue[15], returnValue[14], returnValue[13], returnValue[12] };
                var bCurrentTemperature = new[] { returnValue[19], returnValue[18], returnValue[17], returnValue[16] };
                var bRelativeHumidity = new[] { returnValue[27], returnValue[26], returnValue[25], returnValue[24] };
                var instrumentSerial = BitConverter.ToUInt32(bInstrumentSerial, 0);
                var dewPointTemperature = BitConverter.ToSingle(bDewPointTemperature, 0);
                var currentTemperature = BitConverter.ToSingle(bCurrentTemperature, 0);
                var relativeHumidity = BitConverter.ToSingle(bRelativeHumidity, 0);
                // Byte 61 is the low byte of register 30, the same unit flag that
                // GetTemperatureUnit reads. A value of 0 means Celsius and anything else means
                // Fahrenheit.
                var temperatureUnit = returnValue[61] == 0 ? TemperatureUnit.C : TemperatureUnit.F;
                currentStatusInfo = new DeviceCurrentStatusInfo();
                currentStatusInfo.InstrumentSerial = instrumentSerial;
                currentStatusInfo.DewPointTemperature = new Temperature(dewPointTemperature, temperatureUnit);
                currentStatusInfo.CurrentTemperature = new Temperature(currentTemperature, temperatureUnit);
                currentStatusInfo.RelativeHumidity = new Humidity(relativeHumidity);
                // Byte 67 is the low byte of register 33, the same byte that GetOperatingMode
                // decodes.
                currentStatusInfo.CurrentOperatingMode = (OperatingMode)returnValue[67];

                return true;
            };
            return OnExecute(analyseHdl, bcmd);
        }

        public iResponse<Temperature> GetDewPointTemperature()
        {
            var bcmd = BuildReadRegisterCommand("6", 2);
            AnalyseReturnValueHandler_Byte<Temperature> analyseHdl = delegate(Byte[] returnValue, out Temperature dewPointTemperature)
            {
                // Reverses the big-endian float bytes of register 6 before decoding them.
                var value = BitConverter.ToSingle(new[] { returnValue[3], returnValue[2], returnValue[1], returnValue[0] }, 0);
                // Makes a second read of register 30 during parsing to tag the value with the
                // instrument's unit, and uses that read's Result.
                var ru = GetTemperatureUnit();
                dewPointTemperature = new Temperature(value, ru.Result);

                return true;
            };

            return OnExecute(analyseHdl, bcmd);
        }

        public iResponse<Temperature> GetCurrentTemperature()
        {
            var bcmd = BuildReadRegisterCommand("8", 2);
            AnalyseReturnValueHandler_Byte<Temperature> analyseHdl = delegate(Byte[] returnValue, out Temperature currentTemperature)
            {
                var value = BitConverter.ToSingle(new[] { returnValue[3], returnValue[2], returnValue[1], returnValue[0] }, 0);
                // Uses the same unit lookup as the dew-point getter, made during parsing.
                var ru = GetTemperatureUnit();
                currentTemperature = new Temperature(value, ru.Result);

                return true;
            };

            return OnExecute(analyseHdl, bcmd);
        }

        /// <summary>
        /// 相对湿度
        /// </summary>
        /// <returns></returns>
        public iResponse<Humidity> GetRelativeHumidity()
        {
            var bcmd = BuildReadRegisterCommand("12", 2);
            AnalyseReturnValueHandler_Byte<Humidity> analyseHdl = delegate(Byte[] returnValue, out Humidity relativeHumidity)
            {
                // Humidity has no unit, so no second read is made here.
                var value = BitConverter.ToSingle(new[] { returnValue[3], returnValue[2], returnValue[1], returnValue[0] }, 0);

                relativeHumidity = new Humidity(value);

                return true;
            };

            return OnExecute(analyseHdl, bcmd);
        }


        /// <summary>
        /// 获取温度单位:C,F
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetTemperatureUnit()
        {
            // Reads one register; the unit flag is its low byte, returnValue[1].
            var bcmd = BuildReadRegisterCommand("30", 1);
            AnalyseReturnValueHandler_Byte<Unit> analyseHdl = delegate(Byte[] returnValue, out Unit temperatureUnit)
            {
                temperatureUnit = returnValue[1] == 0 ? TemperatureUnit.C : TemperatureUnit.F;
                return true;
            };

            return OnExecute(analyseHdl, bcmd);
        }

        /// <summary>
        /// 当前工作方式
        ///1 - Analog Voltage, 
        ///2 - Analog Current, 
        ///3 - RS485, 
        ///5 - 手动制冷, 
        ///6 - DCC, 
        ///7 - 保持, 
        ///8 - 测量, 
        ///9 - 待机, 
        ///10 - 快速制冷, 
        ///13 - 系统失败
        /// </summary>
        /// <returns>
        /// 对应工作方式。
        /// </returns>
        public iResponse<OperatingMode> GetOperatingMode()
        {
            var bcmd = BuildReadRegisterCommand("33", 1);

            AnalyseReturnValueHandler_Byte<OperatingMode> analyseHdl = delegate(Byte[] returnValue, out OperatingMode operatingMode)
            {
                // The low byte of register 33 is cast straight to OperatingMode.
                operatingMode = (OperatingMode)returnValue[1];
                return true;
            };

            return OnExecute(analyseHdl, bcmd);
        }

        /// <summary>
        /// 判断当前设备是否存在
        /// </summary>
        /// <returns>存在时返回True、否则返回False。</returns>
        public override bool IsExist()
        {
            // The device counts as present when a temperature read and its unit read both succeed.
            return GetCurTemp().IsCorrect;
        }

        /// <summary>
        /// 获取露点温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurDew()
        {
            // Unlike GetDewPointTemperature, this goes through GetCurData, which checks the reply
            // length and the success of the unit read.
            return GetCurData<Temperature>(_realDewAddr.ToString(), 2);
        }

        /// <summary>
        /// 获取温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurTemp()
        {
            return GetCurData<Temperature>(_realTempAddr.ToString(), 2);
        }

        /// <summary>
        /// 相对湿度
        /// </summary>
        /// <returns></returns>
        public iResponse<Humidity> GetCurHumi()
        {
            // Reads register 12, the same register as GetRelativeHumidity, but with GetCurData's
            // reply-length check.
            return GetCurData<Humidity>(_realHumiAddr.ToString(), 2);
        }
    }
}
