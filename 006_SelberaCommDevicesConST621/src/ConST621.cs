/*
 * Reads temperature, relative humidity, dew point and a serial number from a ConST621 temperature
 * and humidity standard over a serial Modbus link, using the ModbusBaseDevice base class. Each
 * query builds a read-register command, supplies a handler that turns the returned bytes into a
 * value, and passes both to OnExecute. All measurement reads start at register 0 and differ only
 * in how many registers they fetch. The returned block is read as 4-byte floats: dew point
 * candidates at bytes 0 and 4, temperature at byte 8, humidity at byte 12. Two sets of getters
 * decode the same data: the typed Get... methods report a wrong byte count as a failed response,
 * while the GetCur... helpers throw.
 */
using System;
using System.Text;
using System.IO.Ports;

using Selbera.Comm.Commander;
using Selbera.Domain.Thermology;
using Selbera.Domain;

namespace Selbera.Comm.Devices.ConST621
{
    /// <summary>
    /// 恒温恒湿标准器
    /// </summary>
    public class ConST621 : ModbusBaseDevice
    {
        public ConST621(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Passes the default settings to the base class, and ConstructDefaultInfo then stores the
        /// same settings again.
        /// </summary>
        public ConST621(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 19200, 8, StopBits.One, Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 19200, 8, StopBits.One, Parity.None));
            this.Name = "ConST621";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new Commander.iPolicy(1000, 200, 3);
        }

        /// <summary>
        /// Generic decoder behind GetCurTemp, GetCurHumi and GetCurDew; T must be Temperature or
        /// Humidity, and isDewPoint picks the dew point layout for Temperature.
        /// </summary>
        private iResponse<T> GetCurData<T>(string address, ushort length, bool isDewPoint = false)
        {
            iBinaryCommand cmd = this.BuildReadRegisterCommand(address.ToString(), length);

            AnalyseReturnValueHandler_Byte<T> analyseHandle = (byte[] returnValue, out T TRHVal) =>
            {
                bool flag = false;
                // Each register is two bytes, so a read of length registers must return exactly
                // 2*length bytes; any other count throws NotSupportedException rather than
                // returning false.
                if (returnValue.Length == 2 * length)
                {
                    flag = true;
                    // The dew point check comes first because it shares the Temperature type with
                    // the plain temperature branch.
                    if (typeof(Temperature) == typeof(T) && isDewPoint == true)
                    {
                        float val1 = BitConverter.ToSingle(returnValue, 0);
                        float val2 = BitConverter.ToSingle(returnValue, 4);

                        // Activator creates T from a (value, unit) argument list, so T needs a
                        // matching constructor.
                        TRHVal = (T)Activator.CreateInstance(typeof(T), val1 < 0 ? val2 : val1, TemperatureUnit.C);
                    }
                    else if (typeof(Temperature) == typeof(T))
                    {
                        float val1 = BitConverter.ToSingle(returnValue, 8);
                        TRHVal = (T)Activator.CreateInstance(typeof(T), val1, TemperatureUnit.C);
                    }
                    else if (typeof(Humidity) == typeof(T))
                    {
                        // Humidity is built from the value alone, without a unit.
                        float val1 = BitConverter.ToSingle(returnValue, 12);
                        TRHVal = (T)Activator.CreateInstance(typeof(T), val1);
                    }
                    else
                    {
                        throw new NotSupportedException(string.Format("不支持的类型{0}", typeof(T)));
                    }
                }
                else
                {
                    throw new NotSupportedException(string.Format("不支持的类型{0}", typeof(T)));
                }

                return flag;
            };

            return this.OnExecute(analyseHandle, cmd);
        }

        public iResponse<DeviceCurrentInfo> GetCurrentData()
        {
            // Eight registers give 16 bytes, which is enough to cover all four floats in one round
            // trip.
            ushort length = 8;
            iBinaryCommand cmd = this.BuildReadRegisterCommand("0", length);

            AnalyseReturnValueHandler_Byte<DeviceCurrentInfo> analyseHandle = (byte[] returnValue, out DeviceCurrentInfo currentInfo) =>
            {
                if (returnValue.Length != 2 * length)
                {
                    currentInfo = null;
                    return false;
                }
                else
                {
                    // The reads depend on BitConverter using the host byte order, so any
                    // reordering has to happen before the handler sees the bytes.
                    float val1 = BitConverter.ToSingle(returnValue, 0);
                    float val2 = BitConverter.ToSingle(returnValue, 4);
                    float val3 = BitConverter.ToSingle(returnValue, 8);
                    float val4 = BitConverter.ToSingle(returnValue, 12);

                    Unit unit = TemperatureUnit.C;
                    // The dew point uses the first float unless it is negative, in which case it
                    // uses the second float. For example, val1 = -1.5 and val2 = 3.2 gives 3.2,
                    // while val1 = 5.0 gives 5.0.
                    currentInfo = new DeviceCurrentInfo()
                    {
                        CurrentTemperature = new Temperature(val3, unit),
                        RelativeHumidity = new Humidity(val4),
                        DewPointTemperature = new Temperature(val1 < 0 ? val2 : val1, unit)
                    };

                    return true;
                }
            };

            return this.OnExecute(analyseHandle, cmd);
        }

        /// <summary>
        /// 获取标准器当前温度
        /// </summary>
        public iResponse<Temperature> GetCurrentTemperature()
        {
            // Six registers are 12 bytes, so the temperature float at byte 8 is the last one read.
            ushort length = 6;
            iBinaryCommand cmd = this.BuildReadRegisterCommand("0", length);

            AnalyseReturnValueHandler_Byte<Temperature> analyseHandle = (byte[] returnValue, out Temperature currentTemperature) =>
            {
                if (returnValue.Length != 2 * length)
                {
                    // On a short or long reply it returns false with a NaN temperature instead of
                    // throwing, unlike GetCurTemp.
                    currentTemperature = new Temperature(double.NaN, TemperatureUnit.C);
                    return false;
                }
                else
                {
                    float val1 = BitConverter.ToSingle(returnValue, 8);
                    currentTemperature = new Temperature(val1, TemperatureUnit.C);
                    return true;
                }
            };

            return this.OnExecute(analyseHandle, cmd);
        }

        /// <summary>
        /// 获取标准器当前湿度
        /// </summary>
        public iResponse<Humidity> GetRelativeHumidity()
        {
            // Humidity sits at bytes 12–15, so it needs the full eight registers.
            ushort length = 8;
            iBinaryCommand cmd = this.BuildReadRegisterCommand("0", length);

            AnalyseReturnValueHandler_Byte<Humidity> analyseHandle = (byte[] returnValue, out Humidity relativeHumidity) =>
            {
                if (returnValue.Length != 2 * length)
                {
                    relativeHumidity = new Humidity(double.NaN);
                    return false;
                }
                else
                {
                    float val1 = BitConverter.ToSingle(returnValue, 12);
                    relativeHumidity = new Humidity(val1);
                    return true;
                }
            };

            return this.OnExecute(analyseHandle, cmd);
        }

        /// <summary>
        /// 获取标准器当前露点温度
        /// </summary>
        public iResponse<Temperature> GetDewPointTemperature()
        {
            // Four registers are 8 bytes, which holds just the two dew point candidates.
            ushort length = 4;
            iBinaryCommand cmd = this.BuildReadRegisterCommand("0", length);

            AnalyseReturnValueHandler_Byte<Temperature> analyseHandle = (byte[] returnValue, out Temperature dewPointTemperature) =>
            {
                if (returnValue.Length != 2 * length)
                {
                    dewPointTemperature = new Temperature(double.NaN, TemperatureUnit.C);
                    return false;
                }
                else
                {
                    float val1 = BitConverter.ToSingle(returnValue, 0);
                    float val2 = BitConverter.ToSingle(returnValue, 4);
                    dewPointTemperature = new Temperature(val1 < 0 ? val2 : val1, TemperatureUnit.C);
                    return true;
                }
            };

            return this.OnExecute(analyseHandle, cmd);
        }

        /// <summary>
        /// 获取设备是否存在  
        /// </summary>
        public override bool IsExist()
        {
            // A successful temperature read counts as proof that the device is present. Because
            // this goes through GetCurData, a reply of the wrong length throws instead of
            // returning false.
            iResponse<Temperature> sokares = this.GetCurTemp();
            return sokares.IsCorrect;
        }

        /// <summary>
        /// 获取设备SN 
        /// </summary>
        public override string GetSN()
        {
            // The serial number is read from register 12; seven registers are 14 bytes.
            ushort length = 7;
            iBinaryCommand cmd = this.BuildReadRegisterCommand("12", length);

            AnalyseReturnValueHandler_Byte<string> analyse352Handle = (byte[] returnValue, out string deviceSN) =>
            {
                if (returnValue.Length != 2 * length)
                {
                    deviceSN = string.Empty;
                    return false;
                }
                else
                {
                    // The bytes are taken as ASCII, and the NUL characters that pad out the 14
                    // bytes are stripped from both ends.
                    deviceSN = Encoding.ASCII.GetString(returnValue, 0, 14).Trim('\0');
                    return true;
                }
            };

            iResponse<string> res = this.OnExecute(analyse352Handle, cmd);
            // Only Result is returned and IsCorrect is not checked, so the caller gets whatever
            // string OnExecute puts in Result for a failed read.
            return res.Result;
        }

        /// <summary>
        /// 当前的温度
        /// </summary>
        public iResponse<Temperature> GetCurTemp()
        {
            // Same read and offset as GetCurrentTemperature, but routed through the throwing
            // generic decoder.
            return this.GetCurData<Temperature>("0", 6);
        }

        /// <summary>
        /// 当前的湿度
        /// </summary>
        public iResponse<Humidity> GetCurHumi()
        {
            return this.GetCurData<Humidity>("0", 8);
        }

        /// <summary>
        /// 当前的露点
        /// </summary>
        public iResponse<Temperature> GetCurDew()
        {
            // Reads four registers and passes true so that the generic decoder uses the dew point
            // branch.
            return this.GetCurData<Temperature>("0", 4, true);
        }
    }

    /// <summary>
    /// Holds the dew point, temperature and humidity decoded from one eight-register read in
    /// GetCurrentData; it is null when that read returns the wrong length.
    /// </summary>
    public class DeviceCurrentInfo
    {
        public Temperature DewPointTemperature { get; set; }

        public Temperature CurrentTemperature { get; set; }

        public Humidity RelativeHumidity { get; set; }
    }
}
