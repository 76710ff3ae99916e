/*
 * Drives a sensor device over the base device's command channel. Each query sends one AT-style
 * text command through Execute with the class's own policy field, checks that the call succeeded
 * and that the reply text contains "OK!", then pulls key/value pairs out of the reply lines with
 * GetValueFromMessage. Sensor readings are parsed into Temperature, Humidity and Pressure values,
 * and the info reply fills a LorranoDeviceInfo, which also backs the serial-number lookup and the
 * IsExist probe. Every constructor defers to the base class and then runs ConstructDefaultInfo.
 */
using System;
using System.Linq;
using System.Net;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Comm.Devices.IxteLin.Data;

namespace Selbera.Comm.Devices.IxteLin
{
    public class IxteLin : BaseDevice
    {
        /// <summary>
        /// Policy object passed explicitly to every Execute call in this class, rather than the
        /// Policy property that ConstructDefaultInfo assigns.
        /// </summary>
        iPolicy policy = new iPolicy(2000, 100, 3);

        #region Construct - Basic

        public IxteLin(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();

        }

        public IxteLin(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
                ConstructDefaultInfo();
        }

        public IxteLin(System.String serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
                ConstructDefaultInfo();
        }

        public IxteLin(System.String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 115200, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None))
        {
                ConstructDefaultInfo();
        }

        public IxteLin(CommSettings settings)
            : base(settings)
        {
                ConstructDefaultInfo();
        }

        public IxteLin(ICommClient commInstance)
            : base(commInstance)
        {
                ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared by all constructors and run after the base constructor has taken the comm
        /// arguments; it registers 9600-baud default settings and resets Name, SN, Tag and Policy,
        /// so these start with the same values whichever constructor was used.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None));
            Name = "IxteLin";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();
        }

        #endregion
        #region implements BaseDevice

        /// <summary>
        /// The device counts as present only if the info command succeeds and its reply contains
        /// OK!; the serial number that comes back is discarded.
        /// </summary>
        public override bool IsExist()
        {
            string data;
            return GetSerialNumber(out data);
        }

        #endregion
        #region 获取实验室数据

        /// <summary>
        /// Both outputs start as Empty and stay that way unless the reply contains OK!, has both
        /// Humidity and Temperature entries, and both values parse as floats. For example, the
        /// lines 'Humidity = 45.2%' and 'Temperature = 23.5C' trim to '45.2' and '23.5'. Only in
        /// that case does the method return true.
        /// </summary>
        public bool GetTemperatureHumidityData(out Temperature mT, out Humidity mH)
        {
            mT = Temperature.Empty;
            mH = Humidity.Empty;

            iTextCommand command = new iTextCommand(
                "AT*ReadSensor:0");
            iResult result = this.Execute(command, policy);

            if (result.IsCorrect)
            {
                string text = result.GetResultString();
                if (text.Contains("OK!"))
                {
                    string humidityValue = GetValueFromMessage(text, "Humidity");
                    string temperatureValue = GetValueFromMessage(text, "Temperature");

                    if (!(string.IsNullOrEmpty(humidityValue) || string.IsNullOrEmpty(temperatureValue)))
                    {
                        float humidityval;
                        float temperatureVal;
                        if (float.TryParse(humidityValue.Trim(new char[]{' ', '\r', '\n', '%'}), out humidityval) &&
                            float.TryParse(temperatureValue.Trim(new char[] { ' ', '\r', '\n', 'C' }), out temperatureVal))
                        {
                            mT = new Temperature(temperatureVal, TemperatureUnit.C);
                            mH = new Humidity(humidityval);
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Reads the same sensor reply as GetTemperatureHumidityData plus the Air pressure entry,
        /// but returns true as soon as the reply contains OK!, even when none of the values parse,
        /// so callers must check each output for Empty.
        /// </summary>
        public bool GetTemperatureHumidityBPData(out Temperature mT, out Humidity mH, out Pressure mBp)
        {
            mT = Temperature.Empty;
            mH = Humidity.Empty;
            mBp = Pressure.Empty;

            iTextCommand command = new iTextCommand(
                "AT*ReadSensor:0");
            iResult result = this.Execute(command, policy);

            if (result.IsCorrect)
            {
                string text = result.GetResultString();
                if (text.Contains("OK!"))
                {
                    string humidityValue = GetValueFromMessage(text, "Humidity");
                    string temperatureValue = GetValueFromMessage(text, "Temperature");
                    string bpValue = GetValueFromMessage(text, "Air pressure");

                    if (!(string.IsNullOrEmpty(humidityValue) || string.IsNullOrEmpty(temperatureValue)))
                    {
                        float humidityval;
                        float temperatureVal;
                        if (float.TryParse(humidityValue.Trim(new char[] { ' ', '\r', '\n', '%' }), out humidityval) &&
                            float.TryParse(temperatureValue.Trim(new char[] { ' ', '\r', '\n', 'C' }), out temperatureVal))
                        {
                            mT = new Temperature(temperatureVal, TemperatureUnit.C);
                            mH = new Humidity(humidityval);
                        }
                    }

                    if (!string.IsNullOrEmpty(bpValue))
                    {
                        bpValue = bpValue.Trim(new char[] { ' ', '\r', '\n' });
                        // Scans for the first ASCII letter to split the number from its unit. For
                        // example, '101.3kPa' gives splitIndex 5, value '101.3' and unit 'kPa'. A
                        // value that starts with a letter leaves splitIndex at 0, and no pressure
                        // is produced.
                        int splitIndex = 0;
                        for (splitIndex = 0; splitIndex < bpValue.Length; splitIndex++)
                        {
                            int iThChar = bpValue[splitIndex];
                            if ((iThChar >= 65 && iThChar <= 90) || (iThChar >= 97 && iThChar <= 122))//'A'-'Z', 'a,z'
                            {
                                break;
                            }
                        }
                        if (splitIndex > 0)
                        {
                            string bpValueStr = bpValue.Substring(0, splitIndex);
                            float bp;
                            string unitStr;
                            if (float.TryParse(bpValueStr.Trim(new char[] { ' ', '\r', '\n' }), out bp))
                            {
                                unitStr = bpValue.Substring(splitIndex);
                                mBp = new Pressure(bp, Unit.Parse(unitStr));
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 设备信息
        /// <summary>
        /// info is allocated before the command is sent, so the caller always receives an object;
        /// on failure its properties stay null. The info reply separates keys from values with ':'
        /// instead of '=', and a key that is missing yields an empty string.
        /// </summary>
        public bool GetDeviceInformation(out LorranoDeviceInfo info)
        {
            info = new LorranoDeviceInfo();
            iTextCommand command = new iTextCommand("AT##Info\r\n");
            iResult result = this.Execute(command, policy);
            if (result.IsCorrect)
            {
                string text = result.GetResultString();

                if (text.Contains("OK!"))
                {
                    info.SerialNumber = GetValueFromMessage(text, "DeviceID", ':');
                    info.Manufacturer = GetValueFromMessage(text, "Manufacturer", ':');
                    info.Version = GetValueFromMessage(text, "Ver", ':');
                    info.EarmarkCode = GetValueFromMessage(text, "Earmark Code", ':');
                    info.CommandAddrCheck = GetValueFromMessage(text, "CommandAddrCheck", ':');
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The local object is replaced by GetDeviceInformation's out argument; serialNumber stays
        /// empty when the info query fails.
        /// </summary>
        public bool GetSerialNumber(out string serialNumber)
        {
            serialNumber = string.Empty;
            LorranoDeviceInfo information = new LorranoDeviceInfo();
            if (GetDeviceInformation(out information))
            {
                serialNumber = information.SerialNumber;
                return true;
            }
            return false;
        }
        #endregion
        #region protected
        /// <summary>
        /// Sensor readings use '=' as the key/value separator.
        /// </summary>
        private string GetValueFromMessage(String text, string key)
        {
            return GetValueFromMessage(text, key, '=');
        }

        /// <summary>
        /// Splits the reply on CR and LF, so a CRLF pair leaves empty lines that fail the two-field
        /// check. It returns the trimmed text after the first separator on the first line whose key
        /// matches case-insensitively, or an empty string if no line matches.
        /// </summary>
        private string GetValueFromMessage(String text, string key, char fieldSpliter)
        {

            String[] AllLines = text.Split(new char[] { '\r', '\n' });

            for (int r = 0; r < AllLines.Length; r++)
            {
                String[] fields = AllLines[r].Split(new char[] { fieldSpliter });
                if (fields != null && fields.Length >= 2)
                {
                    fields[0] = fields[0].Trim().ToUpper();//传感器名字
                    if (fields[0].Equals(key.ToUpper(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return String.Join("=", fields, 1, fields.Length - 1).Trim();
                    }
                }
            }
            return String.Empty;
        }
        #endregion
    }
}
