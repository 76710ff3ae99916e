/*
 * Drives a barometer device through text commands over the connection BaseDevice sets up, with the
 * same request-and-cache flow as VaisalaPTB210 but different commands and reply formats.
 * GetDeviceInfo sends "?", and ParseDeviceInfo keeps only the reply lines that begin with one of
 * four known labels. It stores their values under those labels, with case unchanged. Unforced
 * calls reuse that cache. The unitList table, filled at construction, translates from Unit values
 * to device text for SetPressureUnit, and back again for readings and ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Net;

using Selbera.Domain;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.VaisalaPTB210
{
    public class VaisalaPTB220 : BaseDevice
    {
        #region

        /// <summary>
        /// ParseDeviceInfo matches these as case-sensitive line prefixes and uses them unchanged as
        /// cache keys. The software version line is split into the MODEL and VERSION entries
        /// instead of being stored under its own label.
        /// </summary>
        public const string MODEL_VERSION = @"Software version";
        public const string SERIALNUMBER = @"Serial number";
        public const string MODEL = @"Model";
        public const string VERSION = @"Version";
        /// <summary>
        /// The range value is expected in a form such as "500...1100 hPa", which GetRange turns
        /// into min 500, max 1100 and hPa.
        /// </summary>
        public const string PRESSURE_RANGE = @"scale";
        public const string PRESSURE_UNIT = @"Pressure unit";

        #endregion

        #region Charactors
        char[] eofChars = new char[] {'\r', '\n'};
        #endregion

        #region constructors
        public VaisalaPTB220(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB220(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB220(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB220(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB220(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB220(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion constructors

        #region Private Fields
        Dictionary<string, string> deviceInfoDicts = new Dictionary<string, string>();
        /// <summary>
        /// Table from Unit to device text. bar and inH2O are absent, so SetPressureUnit rejects
        /// them, and psi is written as "psia".
        /// </summary>
        Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();
        #endregion

        #region Private Methods
        /// <summary>
        /// Runs once per instance from the constructors. Running it a second time would make the
        /// unitList Add calls throw on the repeated keys.
        /// </summary>
        void ConstructDefaultInfo()
        {
            unitList.Add(PressureUnit.hPa, "hPa");
            unitList.Add(PressureUnit.kPa, "kPa");
            unitList.Add(PressureUnit.Pa, "Pa");
            unitList.Add(PressureUnit.mbar, "mbar");
            unitList.Add(PressureUnit.inHg, "inHg");
            unitList.Add(PressureUnit.mmHg, "mmHg");
            unitList.Add(PressureUnit.torr, "torr");
            unitList.Add(PressureUnit.mmH2O, "mmH2O");
            unitList.Add(PressureUnit.psi, "psia");

            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false,
                false,
                true,
                9600,
                8,
                System.IO.Ports.StopBits.One,
                System.IO.Ports.Parity.None));

            Name = "VaisalaPTB220";
            SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 500, 3);
        }

        #endregion

        #region Public Methods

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
            return GetDeviceInfo(VERSION, false);
        }

        /// <summary>
        /// Splits the value at "...", parses the left part as min, and requires the right part to
        /// be exactly a number and a unit text separated by one space. Two spaces there give three
        /// parts and Fault2001. An unrecognised unit text gives Unit.unknown rather than a fault.
        /// </summary>
        public iResponse<PressureRange> GetRange()
        {
            iResponse<string> response = GetDeviceInfo(PRESSURE_RANGE, false);
            if (response.IsCorrect)
            {
                if (!string.IsNullOrEmpty(response.Result))
                {
                    string[] strs = response.Result.Split(new string[] { "..." }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs != null && strs.Length == 2)
                    {
                        double min;
                        if (iAnalyzer.ICStringToDouble(strs[0].Trim(), out min))
                        {
                            double max;
                            string[] strs2 = strs[1].Trim().Split(new char[] { ' ' });
                            if (strs2 != null && strs2.Length == 2)
                            {
                                if (iAnalyzer.ICStringToDouble(strs2[0].Trim(), out max))
                                {
                                    return new iResponse<PressureRange>(response.Content, new PressureRange(min, max, GetUnitFromPTB220(strs2[1].Trim())));
                                }
                            }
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

        /// <summary>
        /// A unit missing from unitList returns Fault0000 without sending anything. For example,
        /// psi is sent as "unit psia".
        /// </summary>
        public iResponse<bool> SetPressureUnit(Unit unit)
        {
            string target = GetUnitFromXmasUnit(unit);

            if (string.IsNullOrEmpty(target))
                return new iResponse<bool>(new List<iResult>() { new iResult() }, iErrorCode.Fault0000);

            // The command's result is not checked. The forced re-read decides success by comparing
            // the reported unit with the requested one.
            this.Execute(new iTextCommand(string.Format("unit {0}", target), eofChars));

            // Forced so that the cached unit from before the change is not returned.
            iResponse<string> response = GetDeviceInfo(PRESSURE_UNIT, true);
            if (response.IsCorrect)
            {
                if (!string.IsNullOrEmpty(response.Result))
                {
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
        /// Sends "SEND", then removes CR LF pairs, '&gt;' characters and the text "SEND" from the
        /// reply. What remains must be exactly a number and a unit; for example, "1013.2 hPa" gives
        /// 1013.2 with the unit from GetUnitFromPTB220. Any other token count or a bad number gives
        /// Fault2001, and a failed command gives Fault0000.
        /// </summary>
        public iResponse<Pressure> GetBarometerPressure()
        {
            iResult result = this.Execute(new iTextCommand("SEND", eofChars));
            if (result.IsCorrect)
            {
                string str = result.GetResultString().Replace("\r\n", "").Trim();
                str = str.Replace(">", "").Replace("SEND", "");
                if (!string.IsNullOrEmpty(str))
                {
                    string[] strs = str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs != null && strs.Length == 2)
                    {
                        double value;
                        if (iAnalyzer.ICStringToDouble(strs[0], out value))
                        {
                            return new iResponse<Pressure>(new List<iResult>() { result }, new Pressure(value, GetUnitFromPTB220(strs[1])));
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
            // Keys are compared exactly as stored, so callers must pass the labels with their
            // defined case.
            if (!force && deviceInfoDicts != null && deviceInfoDicts.Count > 0)
            {
                if (deviceInfoDicts.ContainsKey(key))
                {
                    return new iResponse<string>(new List<iResult>() { new iResult() }, deviceInfoDicts[key]);
                }
            }

            iResult result = this.Execute(new iTextCommand("?", eofChars));
            if (result.IsCorrect)
            {
                // If the reply is blank after trimming, the previous cache stays in place and the
                // lookup below runs against it.
                ParseDeviceInfo(result.GetResultString());
                	
		        string value=@"";
		        if(deviceInfoDicts.ContainsKey(key)) value=deviceInfoDicts[key]; 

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
        /// Presence requires the model value, split from the software version line, to equal
        /// "PTB220" exactly.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = GetDeviceInfo(MODEL, false);
            return response.IsCorrect && response.Result == @"PTB220";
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
            return @"Vaisala PTB220";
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
            resultString = resultString.Trim();
            if (string.IsNullOrEmpty(resultString)) return;

            // Empty pieces are removed here, so blank lines never reach the prefix match.
            string[] strs = resultString.Split(new string[] { "\r", "\n", "\0" }, StringSplitOptions.RemoveEmptyEntries);

            if (strs == null || strs.Length == 0) return;

            // The labels are tried in this order, and the first prefix match wins.
            List<string> keys = new List<string>() { MODEL_VERSION, SERIALNUMBER, PRESSURE_RANGE, PRESSURE_UNIT };
            // The cache is replaced only after the reply has proved non-empty. A label found on
            // two lines makes Dictionary.Add throw, which leaves this partly filled dictionary as
            // the cache.
            deviceInfoDicts = new Dictionary<string, string>();
            for (int i = 0; i < strs.Length; i++)
            {
                // An empty trim-character array makes TrimStart remove leading white space, so
                // indented lines still match their label.
                string value = strs[i].TrimStart(new char[]{});
                string key = keys.FirstOrDefault(t => value.StartsWith(t));

                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }
                else
                {
                     // Replace removes the label from the untrimmed line, along with any further
                     // occurrence of it in the value, and the remainder is then trimmed.
                     value = strs[i].Replace(key, "").Trim();
                    //special for M/V
                    if(key == MODEL_VERSION)
                    {
                        // For example, "Software version M1 / 2.0" leaves "M1 / 2.0", which gives
                        // model "M1" and version "2.0". Without exactly one '/', neither entry is
                        // stored.
                        string[] TT = value.Split(new char[] { '/' });
                        if (TT != null && TT.Length == 2)
                        {
                            deviceInfoDicts.Add(VERSION, TT[1].Trim());
                            deviceInfoDicts.Add(MODEL, TT[0].Trim());
                        }
                    }
                    else
                    {
                        deviceInfoDicts.Add(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the device text for a unit, or an empty string when the unit is not in unitList.
        /// </summary>
        public string GetUnitFromXmasUnit(Unit unit)
        {
            if (unitList.ContainsKey(unit)) return unitList[unit];
            else return @"";
        }

        /// <summary>
        /// Reverse lookup by exact, case-sensitive text, so "hPa" gives hPa while "hpa" gives
        /// Unit.unknown. The values in unitList are distinct, so the first match is the only one.
        /// </summary>
        public Unit GetUnitFromPTB220(string unit)
        {
            if (unitList.ContainsValue(unit))
            {
                return unitList.FirstOrDefault(t => t.Value == unit).Key;
            }
            else return Unit.unknown;
        }
        #endregion
        #endregion
    }
}
