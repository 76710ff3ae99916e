/*
 * Drives an S8000 temperature and humidity transmitter over a serial Modbus link through
 * ModbusBaseDevice. Each getter builds a read-register command for a start address and register
 * count, then passes it to OnExecute with a delegate that turns the returned bytes into a typed
 * value wrapped in iResponse. The getters' register ranges fit together: registers 1–2 hold the
 * dew point float, registers 3–4 the temperature float and register 5 the humidity. GetCurrentData
 * reads all five in one request, and IsExist uses that read as a presence probe.
 */
#region using directives

using System;
using System.IO.Ports;

using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Thermology;

#endregion


namespace Selbera.Comm.Devices.S8000
{
    /// <summary>
    /// 霍尼韦尔S8000--室内温湿度变送器
    /// </summary>
    public class S8000 : ModbusBaseDevice
    {
        /// <summary>
        /// 构造设备
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public S8000(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // Runs after the base constructor, so the defaults it sets replace whatever the base
            // set for name, serial number, tag and policy.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Passes 9600 baud, 8 data bits, one stop bit and no parity to the base;
        /// ConstructDefaultInfo then records the same settings as the device defaults.
        /// </summary>
        public S8000(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造设备的默认属性
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            Name = "S8000";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(1000, 200, 3);
        }

        /// <summary>
        /// 分析浮点数
        /// </summary>
        /// <param name="hiWordBytes"></param>
        /// <param name="loWordBytes"></param>
        /// <returns></returns>
        private static float ParseFloat(byte[] hiWordBytes, byte[] loWordBytes)
        {
            // Takes the high-order register first and the low-order register second, each in its
            // received byte order, giving the float's four bytes most significant first.
            byte[] bs = new[] { hiWordBytes[0], hiWordBytes[1], loWordBytes[0], loWordBytes[1] };

            // BitConverter reads bytes in the host's order, so reversing them turns the
            // most-significant-first sequence into the order a little-endian host expects. For
            // example, 0x41 0xC8 0x00 0x00 becomes 0x00 0x00 0xC8 0x41, which reads as 25.0.
            Array.Reverse(bs);

            return BitConverter.ToSingle(bs, 0);
        }

        /// <summary>
        /// 获取最新数据
        /// </summary>
        /// <returns>返回包括设备非缓存数据的一个DeviceCurrentInfo对象（包括露点温度，当前温度，相对湿度）。</returns>
        public iResponse<DeviceCurrentInfo> GetCurrentData()
        {
            //在寄存器起始地址1处读取5个寄存器
            const string startAddress = "1";
            const ushort numRegs = 5;
            // Five registers are ten bytes. The delegate reads bytes 0–3 as dew point, 4–7 as
            // temperature and 8–9 as humidity, treating byte 0 as the start of the register data.
            var command = BuildReadRegisterCommand(startAddress, numRegs);
            
            // The bytes of register 5 are swapped before ToInt16 because each register arrives
            // high byte first. For example, 0x13 0x88 becomes 0x1388 = 5000, which scales by 0.01
            // to 50.0. The value is signed, so raw values above 0x7FFF come out negative.
            return OnExecute<DeviceCurrentInfo>(delegate(byte[] returnValue, out DeviceCurrentInfo currentInfo)
                                                    {
                                                        //露点温度
                                                        var dewPointTemperature = ParseFloat(new[] { returnValue[0], returnValue[1] }, new[] { returnValue[2], returnValue[3] });
                                                        //现在的温度
                                                        var curentTemperature = ParseFloat(new[] { returnValue[4], returnValue[5] }, new[] { returnValue[6], returnValue[7] });

                                                        //精确到1%（原始数值单位）
                                                        var humidityValue = BitConverter.ToInt16(new[] { returnValue[9], returnValue[8] }, 0) * 0.01;
                                                        //摄氏度
                                                        var unit = TemperatureUnit.C;
                                                        //转换为合适的类型并输出
                                                        currentInfo = new DeviceCurrentInfo
                                                        {
                                                            CurrentTemperature = new Temperature(curentTemperature, unit),
                                                            RelativeHumidity = new Humidity(humidityValue),
                                                            DewPointTemperature = new Temperature(dewPointTemperature, unit),
                                                        };

                                                        // The parse delegate returns true unconditionally
                                                        // once the values are built. It has no range check
                                                        // of its own.
                                                        return true;
                                                    }, command);
        }

        /// <summary>
        /// 获取当前温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurrentTemperature()
        {
            //在寄存器起始地址3处读取2个寄存器
            const string startAddress = "3";
            const ushort numRegs = 2;
            // Reads the two registers that GetCurrentData reads as bytes 4–7, so this delegate's
            // bytes 0–3 form the same float.
            var command = BuildReadRegisterCommand(startAddress, numRegs);

            return OnExecute<Temperature>(delegate(byte[] returnValue, out Temperature currentTemperature)
            {
                //现在的温度
                var curentTemperature = ParseFloat(new[] { returnValue[0], returnValue[1] }, new[] { returnValue[2], returnValue[3] });
                //摄氏度
                var unit = TemperatureUnit.C;

                //转换为合适的类型并输出
                currentTemperature = new Temperature(curentTemperature, unit);

                return true;
            }, command);
        }

        /// <summary>
        /// 获取相对湿度
        /// </summary>
        /// <returns></returns>
        public iResponse<Humidity> GetRelativeHumidity()
        {
            //在寄存器起始地址5处读取1个寄存器
            const string startAddress = "5";
            const ushort numRegs = 1;
            // Reads only register 5, so the two humidity bytes sit at indexes 0 and 1 here instead
            // of 8 and 9.
            var command = BuildReadRegisterCommand(startAddress, numRegs);
            return OnExecute<Humidity>(delegate(byte[] returnValue, out Humidity relativeHumidity)
            {
                //精确到1%（原始数值单位）
                var humidityValue = BitConverter.ToInt16(new[] { returnValue[1], returnValue[0] }, 0) * 0.01;

                //转换为合适的类型并输出
                relativeHumidity = new Humidity(humidityValue);

                return true;
            }, command);
        }

        /// <summary>
        /// 获取露点温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetDewPointTemperature()
        {
            //在寄存器起始地址1处读取2个寄存器
            const string startAddress = "1";
            const ushort numRegs = 2;
            // Reads the same registers as the first four bytes of GetCurrentData, and decodes them
            // the same way.
            var command = BuildReadRegisterCommand(startAddress, numRegs);
            return OnExecute<Temperature>(delegate(byte[] returnValue, out Temperature dewPointTemperature)
            {
                //露点温度
                var tempValue = ParseFloat(new[] { returnValue[0], returnValue[1] }, new[] { returnValue[2], returnValue[3] });
                //摄氏度
                var unit = TemperatureUnit.C;

                dewPointTemperature = new Temperature(tempValue, unit);
                return true;
            }, command);
        }


        /// <summary>
        /// 指示设备（读msg）是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // Existence means the full five-register read and parse reported success through
            // IsCorrect, not just that the port answered.
            return GetCurrentData().IsCorrect;
        }
    }
}
