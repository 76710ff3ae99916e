/*
 * Drives an HMT330 humidity transmitter over a serial line through the SCPIBaseDevice command
 * layer. Every constructor ends in ConstructDefaultInfo, which sets default serial settings (4800
 * baud, 7 data bits, one stop bit, even parity), the command postfix and a retry policy. Serial
 * number, model and version all come from one "?" query, whose reply ParseDeviceInfo turns into a
 * dictionary with lower-cased keys that GetDeviceInfo reads from. Humidity is read separately with
 * "send".
 */
using System.Collections.Generic;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.VaisalaHMT330
{
    /// <summary>
    /// 温度湿度变送器，HMT330
    /// </summary>
    public class VaisalaHMT330 : SCPIBaseDevice
    {
        public const string SERIALNUMBER = @"Serial number";
        public const string MODEL = @"Model";
        public const string VER = @"VER";

        public VaisalaHMT330(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public VaisalaHMT330(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 4800, 7, StopBits.One, Parity.Even))
        {
            ConstructDefaultInfo();
        }



        public VaisalaHMT330(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 4800, 7, StopBits.One, Parity.Even));
            Name = "HMT330";
            SN = string.Empty;
            Tag = new object();
            // Postfix characters are carriage return and line feed.
            CmdPostfixs = new[] { (char)0x0D, (char)0x0A };
            Policy = new iPolicy(1000, 200, 3);
        }


        /// <summary>
        /// Filled only by ParseDeviceInfo with lower-cased keys, so every lookup lower-cases its
        /// key first.
        /// </summary>
        private Dictionary<string, string> deviceInfoDicts = new Dictionary<string, string>();


        /// <summary>
        /// 9.19
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            return GetDeviceInfo(SERIALNUMBER, false);
        }

        /// <summary>
        /// 9.20
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetModel()
        {
            return GetDeviceInfo(MODEL, false);
        }

        /// <summary>
        /// 9.21
        /// </summary>
        /// <returns></returns>
        public iResponse<Humidity> GetHumidity()
        {
            var response = Execute("send");
            if (response.IsCorrect)
            {
                //RH=20.1 %RH
                var value = response.GetResultString();
                if (string.IsNullOrEmpty(value))
                {
                    // An empty reply gets the same Fault0000 as a failed command, while a
                    // non-empty reply that cannot be parsed gets Fault2001.
                    return new iResponse<Humidity>(new List<iResult> { response }, iErrorCode.Fault0000);
                }
                // For "RH=20.1 %RH" the split gives "RH", "20.1 " and "RH"; TryParse accepts the
                // trailing space in "20.1 ", so the result is 20.1 in RH.
                var ops = value.Split(new[] { '=', '%' });
                double mydata;
                if (ops.Length > 1 && double.TryParse(ops[1], out mydata))
                {
                    return new iResponse<Humidity>(new List<iResult> { response }, new Humidity(mydata, HumidityUnit.RH));
                }
                else
                    return new iResponse<Humidity>(new List<iResult> { response }, iErrorCode.Fault2001);
            }
            return new iResponse<Humidity>(new List<iResult> { response }, iErrorCode.Fault0000);
        }


        /// <summary>
        /// 9.22
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            return GetDeviceInfo(VER, false);
        }


        private iResponse<string> GetDeviceInfo(string key, bool force)
        {
            // The cache answers only when force is false, the dictionary is non-empty and it holds
            // the key; the returned response then wraps a new iResult instead of a device reply.
            if (!force && deviceInfoDicts != null && deviceInfoDicts.Count > 0)
            {
                if (deviceInfoDicts.ContainsKey(key.ToLower()))
                {
                    return new iResponse<string>(new List<iResult> { new iResult() }, deviceInfoDicts[key.ToLower()]);
                }
            }
            // Reached on a cache miss or when force is set; a successful reply rebuilds the whole
            // cache.
            var response = Execute("?");
            if (response.IsCorrect)
            {
                ParseDeviceInfo(response.GetResultString());
                var result = "";
                if (deviceInfoDicts.ContainsKey(key.ToLower())) result = deviceInfoDicts[key.ToLower()];
                // A key absent from the reply, or present with an empty value, both give
                // Fault2001.
                if (string.IsNullOrEmpty(result))
                {
                    return new iResponse<string>(new List<iResult> { response }, iErrorCode.Fault2001);
                }
                return new iResponse<string>(new List<iResult> { response }, result);
            }
            return new iResponse<string>(new List<iResult> { response }, iErrorCode.Fault0000);
        }    

        /// <summary>
        /// Once the serial number is cached, this returns true without contacting the device.
        /// </summary>
        public override bool IsExist()
        {
            var result = GetDeviceInfo(SERIALNUMBER, false);
            return result.IsCorrect; ;
        }
        /// <summary>
        /// Returns an empty string instead of an error code when the lookup fails.
        /// </summary>
        public override string GetSN()
        {
            var result = GetDeviceInfo(SERIALNUMBER, false);
            if (result.IsCorrect)
            {
                return result.Result;
            }
            else
            {
                return "";
            }
        }
        public override string GetName()
        {
            return "Vaisala HMP330";
        }

        public override string ToString()
        {
            return GetName();
        }

        public void ParseDeviceInfo(string resultString)
        {
            resultString = resultString.Trim();
            if (string.IsNullOrEmpty(resultString)) return;
            // A CR LF pair leaves an empty element between the two characters; that element has no
            // colon and fails the three-word test, so it is skipped.
            var lines = resultString.Split(new[] { '\r', '\n', '\0' });
            if (lines == null || lines.Length == 0) return;
            // Replaced rather than cleared, so keys from an earlier reply that are missing from
            // this one are dropped.
            deviceInfoDicts = new Dictionary<string, string>();
            for (int index = 0; index < lines.Length; index++)
            {
                var columnArray = lines[index].Split(':');
                if (columnArray == null || columnArray.Length == 0)
                {
                    continue;
                }
                // "Serial number : X" stores key "serial number" with value "X"; lines with two or
                // more colons are ignored, and a key seen twice makes Dictionary.Add throw.
                if (columnArray.Length == 2)
                    deviceInfoDicts.Add(columnArray[0].Trim().ToLower(), columnArray[1].Trim());
                if (columnArray.Length == 1)
                {
                    // A line with no colon and exactly three space-separated words, such as "A B
                    // C", stores "A" as the model and "C" as the version.
                    var column = columnArray[0].Split(' ');
                    if (column == null || column.Length != 3) continue;
                    deviceInfoDicts.Add(MODEL.ToLower(), column[0]);
                    deviceInfoDicts.Add(VaisalaHMT330.VER.ToLower(), column[2]);
                }
            }
        } 
    }
}
