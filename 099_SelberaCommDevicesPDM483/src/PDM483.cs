/*
 * Drives a PDM483 temperature and humidity sensor over Modbus on a serial port, on top of
 * ModbusBaseDevice. Every reading builds a read-register command, passes it to OnExecute together
 * with a delegate that turns the reply bytes into a typed value, and returns that response.
 * Register 0 holds temperature, 1 relative humidity and 2 dew point, each a signed 16-bit value in
 * hundredths. The constructors apply the same defaults through ConstructDefaultInfo, and IsExist
 * probes the device by reading temperature.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Sql;
using System.IO.Ports;
using Selbera.Comm;
using Selbera.Comm.Common;
using Selbera.Comm.Commander;
using Selbera.Domain;

using Selbera.Domain.Thermology;


namespace Selbera.Comm.Devices.PDM483
{
    /// <summary>
    /// Holds the three values decoded from one three-register read in GetCurrentData.
    /// </summary>
    public class DeviceCurrentInfo
    {
        public Temperature DewPointTemperature { get; set; }

        public Temperature CurrentTemperature { get; set; }

        public Humidity RelativeHumidity { get; set; }
    }

    /// <summary>
    /// PDM483温湿度传感器
    /// </summary>
    public class PDM483 : ModbusBaseDevice
    {
        #region 构造函数

        public PDM483(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public PDM483(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared by both constructors, so even the constructor with explicit serial settings
        /// records 9600 baud, 8 data bits, one stop bit and no parity as the default settings.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "PDM483";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 200, 3);
        }

        #endregion 构造函数

        /// <summary>
        /// Shared decoder for single-value reads, where T picks the value type built by reflection.
        /// The delegate returns false when the reply length does not match, but it still assigns
        /// the out value, with zero.
        /// </summary>
        private iResponse<T> GetCurData<T>(string address, ushort length)
        {
            iBinaryCommand command = BuildReadRegisterCommand(address.ToString(), length);
            iResponse<T> response = OnExecute<T>(delegate(byte[] returnValue, out T TRHVal)
            {
                double tmpValue = 0;
                bool flag = false;
                // Each register is two bytes, so reading one register must return exactly two
                // bytes.
                if (returnValue.Length == 2 * length)
                {
                    if (BitConverter.IsLittleEndian)
                    {
                        // Reversing the whole buffer puts the first reply byte in the high
                        // position on a little-endian host. Only the first two bytes are decoded,
                        // and every caller here asks for one register.
                        Array.Reverse(returnValue);
                    }
                    // Example: reply bytes 0x09 0xC4 reverse to C4 09, which reads as 0x09C4 =
                    // 2500, so the value is 25.00.
                    tmpValue = BitConverter.ToInt16(returnValue, 0) * 0.01;
                    flag = true;
                }

                // Temperatures are always created in Celsius. Humidity takes only the value, and
                // any other T throws inside the delegate.
                if (typeof(Temperature) == typeof(T))
                {
                    TRHVal = (T)Activator.CreateInstance(typeof(T), tmpValue, TemperatureUnit.C);
                }
                else if (typeof(Humidity) == typeof(T))
                {
                    TRHVal = (T)Activator.CreateInstance(typeof(T), tmpValue);
                }
                else
                {
                    throw new NotSupportedException(string.Format("不支持的类型{0}", typeof(T)));
                }
                return flag;
            }, command);
            return response;
        }

        public iResponse<DeviceCurrentInfo> GetCurrentData()
        {
            // Reads registers 0 to 2 in one request, so bytes 0-1 are temperature, 2-3 humidity
            // and 4-5 dew point. The delegate indexes up to byte 5 without checking the reply
            // length.
            iBinaryCommand command = BuildReadRegisterCommand("0", 3);
            iResponse<DeviceCurrentInfo> response = OnExecute<DeviceCurrentInfo>(delegate(byte[] returnValue, out DeviceCurrentInfo currentInfo)
            {
                // Swapping each pair makes the first byte the high byte on a little-endian host.
                // For example, 0xFF 0x38 gives -200, which is -2.00.
                double curTempVal = BitConverter.ToInt16(new byte[] { returnValue[1], returnValue[0] }, 0) * 0.01;
                double curHumiVal = BitConverter.ToInt16(new byte[] { returnValue[3], returnValue[2] }, 0) * 0.01;
                double curDewpVal = BitConverter.ToInt16(new byte[] { returnValue[5], returnValue[4] }, 0) * 0.01;
                Unit unit = TemperatureUnit.C;

                currentInfo = new DeviceCurrentInfo();
                currentInfo.CurrentTemperature = new Temperature(curTempVal, unit);
                currentInfo.RelativeHumidity = new Humidity(curHumiVal);
                currentInfo.DewPointTemperature = new Temperature(curDewpVal, unit);
                return true;
            }, command);
            return response;
        }

        public iResponse<Temperature> GetCurrentTemperature()
        {
            iBinaryCommand command = BuildReadRegisterCommand("0", 1);
            iResponse<Temperature> response = OnExecute<Temperature>(delegate(byte[] returnValue, out Temperature currentTemperature)
            {
                double curTempVal = BitConverter.ToInt16(new byte[] { returnValue[1], returnValue[0] }, 0) * 0.01;
                currentTemperature = new Temperature(curTempVal, TemperatureUnit.C);
                return true;
            }, command);
            return response;
        }

        public iResponse<Humidity> GetRelativeHumidity()
        {
            iBinaryCommand command = BuildReadRegisterCommand("1", 1);
            iResponse<Humidity> response = OnExecute<Humidity>(delegate(byte[] returnValue, out Humidity relativeHumidity)
            {
                double curHumiVal = BitConverter.ToInt16(new byte[] { returnValue[1], returnValue[0] }, 0) * 0.01;
                relativeHumidity = new Humidity(curHumiVal);
                return true;
            }, command);
            return response;
        }

        public iResponse<Temperature> GetDewPointTemperature()
        {
            iBinaryCommand command = BuildReadRegisterCommand("2", 1);
            iResponse<Temperature> response = OnExecute<Temperature>(delegate(byte[] returnValue, out Temperature dewPointTemperature)
            {
                double curDewpVal = BitConverter.ToInt16(new byte[] { returnValue[1], returnValue[0] }, 0) * 0.01;
                dewPointTemperature = new Temperature(curDewpVal, TemperatureUnit.C);
                return true;
            }, command);
            return response;
        }

        /// <summary>
        /// The device counts as present only when a temperature read through GetCurData returns a
        /// correct response.
        /// </summary>
        public override bool IsExist()
        {
            return this.GetCurTemp().IsCorrect;
        }

        /// <summary>
        /// Reads the same register as GetCurrentTemperature, but through GetCurData, which checks
        /// the reply length.
        /// </summary>
        public iResponse<Temperature> GetCurTemp()
        {
            return GetCurData<Temperature>("0", 1);
        }

        public iResponse<Humidity> GetCurHumi()
        {
            return GetCurData<Humidity>("1", 1);
        }

        public iResponse<Temperature> GetCurDew()
        {
            return GetCurData<Temperature>("2", 1);
        }
    }
}
