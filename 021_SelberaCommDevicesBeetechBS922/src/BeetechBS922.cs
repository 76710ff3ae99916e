/*
 * Reads a BS922 device over Modbus. Each public reader builds a register-read command and pairs it
 * with a parser that turns the raw reply bytes into a typed value, then hands both to OnExecute
 * from ModbusBaseDevice. Multi-byte numbers are byte-reversed before BitConverter reads them, and
 * dates arrive as BCD bytes. OilWellPressureTransmitterType supplies the register addresses for
 * each sensor, so one device object serves several transmitters. IsInstrumentOnline combines the
 * instrument info, communication cycle and RTU clock reads to judge whether a sensor has reported
 * recently.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.IO.Ports;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Common;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.BeetechBS922.Data;

namespace Selbera.Comm.Devices.BeetechBS922
{
    public class BeetechBS922 : ModbusBaseDevice
    {
        /// <summary>
        /// Register addresses are kept as strings because BuildReadRegisterCommand and
        /// WriteOneRegister take them in that form.
        /// </summary>
        private const string RTU_MODEL_VERSION_ADDRESS = "2";
        private const string RTU_SYSTEM_TIME_ADDRESS = "4";
        private const string COMMUNICATION_CYCLE_ADDRESS = "9035";
        public BeetechBS922(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            // Applies the serial defaults, name and policy once the base constructor has run.
            ConstructDefaultInfo();
        }

        //读取版本信息
        public iResponse<string> GetVersion()
        {
            iBinaryCommand command = BuildReadRegisterCommand(RTU_MODEL_VERSION_ADDRESS, 1);
            AnalyseReturnValueHandler_Byte<string> handler = new AnalyseReturnValueHandler_Byte<string>((byte[] returnValue, out string version) =>
            {
                // Each byte becomes lowercase hex with no leading zero, so bytes 0x01 and 0x0A
                // give "1a".
                version = Convert.ToString(returnValue[0], 16) + Convert.ToString(returnValue[1], 16);
                return true;
            });
            return OnExecute<string>(handler, command);
        }

        //读取系统时间信息
        public iResponse<DateTime> GetRTUSystemTime()
        {
            iBinaryCommand command = BuildReadRegisterCommand(RTU_SYSTEM_TIME_ADDRESS,6);
            AnalyseReturnValueHandler_Byte<DateTime> handler =
                new AnalyseReturnValueHandler_Byte<DateTime>(AnalyseSystemDateTime);
            return OnExecute<DateTime>(handler, command);
        }

        public iResponse<DateTime> GetDataReportingTime(OilWellPressureTransmitterType type)
        {
            // Reads six registers starting at the address of the given sensor type;
            // AnalyseDataReportingTime uses the odd-indexed bytes.
            iBinaryCommand command = BuildReadRegisterCommand(type.DataReportingTimeAddress, 6);
            AnalyseReturnValueHandler_Byte<DateTime> handler =
                new AnalyseReturnValueHandler_Byte<DateTime>(AnalyseDataReportingTime);
            return OnExecute<DateTime>(handler, command);
        }

        /// <summary>
        /// 获取通讯周期信息
        /// </summary>
        /// <returns></returns>
        public iResponse<TimeSpan> GetCommunicationCycle()
        {
            iBinaryCommand command = BuildReadRegisterCommand(COMMUNICATION_CYCLE_ADDRESS, 1);
            AnalyseReturnValueHandler_Byte<TimeSpan> handler = new AnalyseReturnValueHandler_Byte<TimeSpan>((byte[] returnValue, out TimeSpan time) =>
            {
                // Reversing the two bytes lets BitConverter, which reads in host order, decode the
                // big-endian register on a little-endian host; as a signed Int16 the cycle tops
                // out at 32767 seconds.
                Int16 sleepTimeSecond = BitConverter.ToInt16(returnValue.Reverse().ToArray(), 0);
                time = TimeSpan.FromSeconds(sleepTimeSecond);
                return true;
            });
            return OnExecute<TimeSpan>(handler, command);
        }

        /// <summary>
        /// 获取压力值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure(OilWellPressureTransmitterType type)
        {
            iBinaryCommand command = BuildReadRegisterCommand(type.PressureAddress, 2);
            AnalyseReturnValueHandler_Byte<Pressure> handler = new AnalyseReturnValueHandler_Byte<Pressure>((byte[] returnValue, out Pressure pressure) =>
            {
                // Two registers give four bytes; once reversed they decode as a big-endian IEEE
                // float in MPa.
                float pressureValue = BitConverter.ToSingle(returnValue.Reverse().ToArray(), 0);
                pressure = new Pressure(pressureValue, PressureUnit.MPa);
                return true;
            });
            return OnExecute<Pressure>(handler, command);
        }

        /// <summary>
        /// 获取仪表基本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<BasicInstrumentInfo> GetInstrumentInfo(OilWellPressureTransmitterType type)
        {
            iBinaryCommand command = BuildReadRegisterCommand(type.InstrumentInfoAddress,16);
            AnalyseReturnValueHandler_Byte<BasicInstrumentInfo> handler = new AnalyseReturnValueHandler_Byte<BasicInstrumentInfo>((byte[] returnValue, out BasicInstrumentInfo info) =>
            {
                // The whole reply is reversed once, so offsets count back from the end: with 32
                // bytes, offset 30 is the first register and offset 12 covers original bytes 16 to
                // 19.
                byte[] bytes = returnValue.Reverse().ToArray();
                info = new BasicInstrumentInfo();
                info.VendorCode = BitConverter.ToUInt16(bytes, 30);

                info.InstrumentType = BitConverter.ToUInt16(bytes, 28);

                info.InstrumentGroupNumber = BitConverter.ToUInt16(bytes, 26);

                info.InstrumentNumber = BitConverter.ToUInt16(bytes, 24);

                info.CommunicationEfficiency = BitConverter.ToUInt16(bytes, 22);

                info.BatteryVoltage = BitConverter.ToUInt16(bytes, 20);

                info.SleepTime = TimeSpan.FromSeconds(BitConverter.ToUInt16(bytes, 18));

                info.InstrumentStatus = BitConverter.ToUInt16(bytes, 16);

                info.OperatingTemperature = BitConverter.ToSingle(bytes, 12);

                // Issues a second device read from inside this parser, so one info request costs
                // two round trips.
                info.DataReportingTime = this.GetDataReportingTime(type).Result;

                return true;
            });
            return OnExecute<BasicInstrumentInfo>(handler, command);
        }

        //设置通讯周期信息
        public iResponse SetCommunicationCycle(TimeSpan time)
        {
            // The cast drops fractional seconds, so 90.7 seconds is written as 90.
            return WriteOneRegister(COMMUNICATION_CYCLE_ADDRESS, (Int16)time.TotalSeconds);
        }

        private bool AnalyseSystemDateTime(byte[] returnValue, out DateTime systemTime)
        {
            // Registers hold hour, minute and second at odd bytes 1, 3 and 5, then a two-byte BCD
            // year at 6 and 7, so bytes 0x12 and 0x34 give 12*100+34 = 1234. An impossible date
            // throws here, because nothing catches it.
            int year = ConvertBCDToInt(returnValue[6])*100 + ConvertBCDToInt(returnValue[7]);
            int month = ConvertBCDToInt(returnValue[9]);
            int day = ConvertBCDToInt(returnValue[11]);

            int hour = ConvertBCDToInt(returnValue[1]);
            int minute = ConvertBCDToInt(returnValue[3]);
            int second = ConvertBCDToInt(returnValue[5]);

            systemTime = new DateTime(year, month, day, hour, minute, second);
            return true;
        }

        private bool AnalyseDataReportingTime(byte[] returnValue, out DateTime systemTime)
        {
            // The layout differs from the RTU clock: year first at bytes 0 and 1, then month, day,
            // hour, minute and second at odd bytes 3 to 11.
            int year = ConvertBCDToInt(returnValue[0]) * 100 + ConvertBCDToInt(returnValue[1]);
            int month = ConvertBCDToInt(returnValue[3]);
            int day = ConvertBCDToInt(returnValue[5]);

            int hour = ConvertBCDToInt(returnValue[7]);
            int minute = ConvertBCDToInt(returnValue[9]);
            int second = ConvertBCDToInt(returnValue[11]);
            try
            {
                systemTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception)
            {
                // A date the DateTime constructor rejects becomes DateTime.MinValue, and the parse
                // still reports success.
                systemTime = DateTime.MinValue;
            }
            return true;
        }

        private int ConvertBCDToInt(byte b)
        {
            // Splits the byte into two decimal digits, so 0x59 gives 5*10+9 = 59; non-BCD nibbles
            // still fit, with 0xFF giving 165.
            byte high = (byte)((b >> 4) & 0x0F);
            byte low = (byte)(b & 0x0F);
            byte result = (byte)(high * 10 + low);
            return result;
        }

        private void ConstructDefaultInfo()
        {
            //设置默认参数
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            //名称与设备SN号
            this.Name = "BeetechBS922";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new Selbera.Comm.Commander.iPolicy(2000, 200, 3);
        }

        public override bool IsExist()
        {
            iResponse<string> versionResponse = GetVersion();
            if(versionResponse.IsCorrect)
            {
                // The device counts as present only when the version read succeeds and yields
                // text.
                return !String.IsNullOrEmpty(versionResponse.Result);
            }
            return false;
        }

        /// <summary>
        /// 仪表是否在线
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsInstrumentOnline(OilWellPressureTransmitterType type)
        {
            iResponse<BasicInstrumentInfo> infoResponse = GetInstrumentInfo(type);
            iResponse<TimeSpan> communicationCircleResponse = GetCommunicationCycle();
            // The longer of the sensor sleep time and the communication cycle sets the expected
            // reporting interval.
            TimeSpan interval = infoResponse.Result.SleepTime > communicationCircleResponse.Result ? infoResponse.Result.SleepTime : communicationCircleResponse.Result;
            // The cast to int happens before the integer arithmetic, so 301 seconds gives 903/2 =
            // 451 seconds.
            int totalSecond=(int)interval.TotalSeconds * 3 / 2;
            TimeSpan min = TimeSpan.FromSeconds(totalSecond);

            // Uses the RTU clock instead of the local clock. A MinValue reporting time gives a
            // huge gap and so reads as offline, while a reporting time ahead of the clock gives a
            // negative gap and reads as online.
            TimeSpan systemElapsedTime = GetRTUSystemTime().Result - infoResponse.Result.DataReportingTime;
            if(TimeSpan.Compare(systemElapsedTime,min)<0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
