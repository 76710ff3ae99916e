/*
 * Drives a barometer device over the serial or network link that BaseDevice sets up. It sends text
 * commands through Execute and turns the replies into strings, pressure ranges, pressures and unit
 * changes. Every information query goes through GetDeviceInfo, which sends "?", lets
 * ParseDeviceInfo rebuild a lowercased key/value cache and then reads one key from it. Later
 * unforced calls are answered from that cache with no device traffic. SetPressureUnit sends its
 * unit commands and then forces a fresh "?" so that the unit it checks is current.
 */
using System;
using System.Collections.Generic;

using System.Net;

using Selbera.Domain;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.VaisalaPTB210
{
    /// <summary>
    /// Each constructor passes its connection details to BaseDevice and then runs
    /// ConstructDefaultInfo, so every instance gets the same default serial settings, name, tag and
    /// policy.
    /// </summary>
    public class VaisalaPTB210 : BaseDevice
    {
        #region

        /// <summary>
        /// These are keys into the device-information cache. GetDeviceInfo lowercases them to match
        /// the lowercased text that ParseDeviceInfo stores, so their case here has no effect.
        /// </summary>
        public const string SERIALNUMBER = @"SERIAL NUMBER";
        public const string MODEL = @"MODEL";
        public const string VER = @"VER";
        /// <summary>
        /// A value is stored under this key only from a reply line such as "pressure min...max: 500
        /// 1100". GetRange expects the value to hold exactly two space-separated numbers.
        /// </summary>
        public const string PRESSURE_RANGE = @"Pressure Min...Max";
        public const string PRESSURE_UNIT = @"PRESSURE UNIT";

        #endregion

        #region Charactors
        /// <summary>
        /// Passed to every iTextCommand this class builds.
        /// </summary>
        char[] eofChars = new char[] {'\r', '\n'};
        #endregion

        #region constructors
        public VaisalaPTB210(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB210(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB210(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Uses the same 9600 baud, 8 data bits, one stop bit and no parity that
        /// ConstructDefaultInfo registers as the defaults.
        /// </summary>
        public VaisalaPTB210(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB210(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB210(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion constructors

        #region Private Fields
        /// <summary>
        /// Cache filled by ParseDeviceInfo, which replaces it with a new dictionary on each
        /// non-empty reply. While it is non-empty, unforced GetDeviceInfo calls for keys it holds
        /// are served from it.
        /// </summary>
        Dictionary<string, string> deviceInfoDicts = new Dictionary<string, string>();
        #endregion

        #region Private Methods
        /// <summary>
        /// Runs from each constructor, after the base constructor, to register the default serial
        /// settings and reset the name and serial number.
        /// </summary>
        void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false,
                false,
                true,
                9600,
                8,
                System.IO.Ports.StopBits.One,
                System.IO.Ports.Parity.None));

            Name = "VaisalaPTB210";
            SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 500, 3);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the cached serial number if present, otherwise reads it with "?". The value
        /// comes back lowercased because ParseDeviceInfo lowercases the whole reply.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return GetDeviceInfo(SERIALNUMBER, false);
        }

        public iResponse<string> GetModel()
        {
            return GetDeviceInfo(MODEL, false);
        }

        public iResponse<string> GetVersion()
        {
            return GetDeviceInfo(VER, false);
        }

        /// <summary>
        /// Reads the range value. For example, "500 1100" splits into min 500 and max 1100 and is
        /// always reported in hPa. A missing value, a token count other than two, or an unparsable
        /// number gives Fault2001. A failed device read gives Fault0000.
        /// </summary>
        public iResponse<PressureRange> GetRange()
        {
            iResponse<string> response = GetDeviceInfo(PRESSURE_RANGE, false);
            if (response.IsCorrect)
            {
                if (!string.IsNullOrEmpty(response.Result))
                {
                    string[] strs = response.Result.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs != null && strs.Length == 2)
                    {
                        double min, max;
                        if (iAnalyzer.ICStringToDouble(strs[0], out min) &&
                            iAnalyzer.ICStringToDouble(strs[1], out max))
                        {
                            return new iResponse<PressureRange>(response.Content, new PressureRange(min, max, PressureUnit.hPa));
                        }
                    }
                }
                return new iResponse<PressureRange>(response.Content, iErrorCode.Fault2001);

            }
            else
            {
                return new iResponse<PressureRange>(response.Content, iErrorCode.Fault0000);
            }
        }

        public iResponse<bool> SetPressureUnit(Unit unit)
        {
            // The unit's position in GetUnitID's table is the number sent to the device; for
            // example, kPa is index 6 and becomes ".UNIT.6". A result of -1 means the unit is not
            // in the table, and nothing is sent.
            int value = GetUnitID(unit);

            if (value < 0)
                return new iResponse<bool>(new List<iResult>() { new iResult() }, iErrorCode.Fault0000);

            // The results of these three commands are not checked. Success is decided only by the
            // forced re-read below.
            this.Execute(new iTextCommand(string.Format(".UNIT.{0}", value), eofChars));

            //to set the data output
            this.Execute(new iTextCommand(".FROM.1", eofChars));
            this.Execute(new iTextCommand(".RESET", eofChars));

            // force is true so that the cache, which still holds the unit from before the change,
            // is bypassed and "?" is sent again.
            iResponse<string> response = GetDeviceInfo(PRESSURE_UNIT, true);
            if (response.IsCorrect)
            {
                if (!string.IsNullOrEmpty(response.Result))
                {
                    // The re-read value is lowercased by ParseDeviceInfo, so Unit.Parse receives
                    // lowercase text.
                    Unit u = Unit.Parse(response.Result);
                    if (u == unit)
                    {
                        return new iResponse<bool>(response.Content, true);
                    }
                }
                return new iResponse<bool>(response.Content, iErrorCode.Fault2001);
            }
            else return new iResponse<bool>(response.Content, iErrorCode.Fault0000);
        }

        /// <summary>
        /// Sends ".P" and parses the lowercased reply. Two tokens are read as a number plus a unit
        /// text that PressureUnit.IsUnit accepts; one token is read as a number in hPa, so
        /// "1013.25" gives 1013.25 hPa. Any other shape gives Fault2001, and a failed command gives
        /// Fault0000.
        /// </summary>
        public iResponse<Pressure> GetBarometerPressure()
        {
            iResult result = this.Execute(new iTextCommand(".P", eofChars));
            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim().ToLower();
                if (!string.IsNullOrEmpty(str))
                {
                    string[] strs = str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs != null)
                    {
                        if (strs.Length == 2)
                        {
                            double value;
                            if (iAnalyzer.ICStringToDouble(strs[0], out value) && PressureUnit.IsUnit(strs[1]))
                            {
                                return new iResponse<Pressure>(new List<iResult>() { result }, new Pressure(value, PressureUnit.Parse(strs[1])));
                            }
                        }
                        else if (strs.Length == 1)
                        {
                            double value;
                            if (iAnalyzer.ICStringToDouble(strs[0], out value))
                            {
                                return new iResponse<Pressure>(new List<iResult>() { result }, new Pressure(value, PressureUnit.hPa));
                            }
                        }
                    }
                }

                return new iResponse<Pressure>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            else return new iResponse<Pressure>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        #region IDevice Members
        /// <summary>
        /// 获取设备信息
        /// </summary>
        iResponse<string> GetDeviceInfo(string key, bool force)
        {
            // The cache is consulted only when the call is not forced and the cache is non-empty.
            // A key missing from a filled cache still falls through to a fresh "?" query.
            if (!force && deviceInfoDicts != null && deviceInfoDicts.Count > 0)
            {
                if (deviceInfoDicts.ContainsKey(key.ToLower()))
                {
                    return new iResponse<string>(new List<iResult>() { new iResult() }, deviceInfoDicts[key.ToLower()]);
                }
            }

            iResult result = this.Execute(new iTextCommand("?", eofChars));
            if (result.IsCorrect)
            {
                // If the reply is blank after trimming, ParseDeviceInfo leaves the previous cache
                // in place and the lookup below runs against it.
                ParseDeviceInfo(result.GetResultString());

                string value=@"";
                if(deviceInfoDicts.ContainsKey(key.ToLower())) value=deviceInfoDicts[key.ToLower()];                

                // An absent key and an empty value both end as Fault2001.
                if (string.IsNullOrEmpty(value))
                {
                    return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault2001);
                }
                else
                {
                    return new iResponse<string>(new List<iResult>() { result }, value);
                }
            }
            else
            {
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
            }
        }

        /// <summary>
        /// Treats the device as present when a serial number is available, either from the cache or
        /// from a new "?" reply.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = GetDeviceInfo(SERIALNUMBER, false);
            return response.IsCorrect;
        }

        /// <summary>
        /// Returns an empty string when the serial number cannot be read.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> response = GetDeviceInfo(SERIALNUMBER, false);
            if (response.IsCorrect)
            {
                return response.Result;
            }
            else
            {
                return @"";
            }
        }

        public override string GetName()
        {
            return @"Vaisala PTB210";
        }

        public override string ToString()
        {
            return GetName();
        }
        /// <summary>
        /// 配置命令可以返回各种各样的值，所以需要根据不同的指令，获取不同的结果
        /// </summary>
        /// <param name="resultString"></param>
        public void ParseDeviceInfo(string resultString)
        {
            // Lowercasing the whole reply makes both keys and values lowercase, which is why
            // lookups lowercase their key.
            resultString = resultString.Trim().ToLower();
            if (string.IsNullOrEmpty(resultString)) return;

            // Empty pieces between CR and LF are kept. Each one splits into a single part and
            // falls through both branches below.
            string[] strs = resultString.Split(new char[] { '\r', '\n', '\0' });

            if (strs == null || strs.Length == 0) return;

            // The cache is replaced only after the reply has proved non-empty. A key that appears
            // twice makes Dictionary.Add throw, which leaves this partly filled dictionary as the
            // cache.
            deviceInfoDicts = new Dictionary<string, string>();
            for (int i = 0; i < strs.Length; i++)
            {
                string[] keyValues = strs[i].Split(new char[] { ':' });
                if (keyValues == null || keyValues.Length == 0)
                {
                    continue;
                }

                // Only lines with exactly one colon are stored. A value that itself contains a
                // colon gives more than two parts, and the line is dropped.
                if (keyValues.Length == 2) deviceInfoDicts.Add(keyValues[0].Trim().ToLower(), keyValues[1].Trim());
                if (keyValues.Length == 1)
                {
                    string[] parts = keyValues[0].Split(new char[] { ' ' });

                    // A colon-free line of three single-space-separated words with "ver" in the
                    // middle supplies both model and version. For example, "m1 ver 2.0" stores
                    // model "m1" and ver "2.0".
                    if (parts != null && parts.Length == 3 && parts[1].ToLower() == "ver")
                    {
                        deviceInfoDicts.Add(VER.ToLower(), parts[2]);
                        deviceInfoDicts.Add(MODEL.ToLower(), parts[0]);
                    }
                    else
                        continue;
                }
            }
        }

        /// <summary>
        /// Maps a unit to its position in this fixed table, and that position is the number
        /// SetPressureUnit sends, so the order must stay as it is: hPa is 0, kPa is 6 and bar is
        /// 10. Units not in the table give -1.
        /// </summary>
        public int GetUnitID(Unit unit)
        {
            Unit[] units = new Unit[] {PressureUnit.hPa,
            PressureUnit.mbar,
            PressureUnit.inHg,
            PressureUnit.psi,
            PressureUnit.torr,
            PressureUnit.mmHg,
            PressureUnit.kPa,
            PressureUnit.Pa,
            PressureUnit.mmH2O,
            PressureUnit.inH2O,
            PressureUnit.bar};

            for (int i = 0; i < units.Length; i++)
                if (units[i] == unit) return i;

            return -1;
        }
        #endregion
        #endregion
    }
}
