/*
 * Drives a PTB330 barometer over serial, network or a supplied comm client by sending
 * CR/LF-terminated text commands through the base device's Execute. The "?" reply is parsed by
 * ParseDeviceInfo into a key/value cache. GetDeviceInfo serves that cache to the serial number,
 * model, version and range getters. Pressure readings set an output form, then issue SEND and
 * parse a "value unit" reply. unitList translates between Unit values and the device's unit
 * strings in both directions. Every constructor fills unitList through ConstructDefaultInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.VaisalaPTB210
{
    public class VaisalaPTB330 : BaseDevice
    {
        public const string SERIALNUMBER = "Serial number";
        public const string MODEL = "Model";
        public const string VERSION = "Version";
        public const string PRESSURE_RANGE = "scale";
        public const string PRESSURE_UNIT = "Pressure unit";


        /// <summary>
        /// use for decode result
        /// </summary>
        char[] eofChars = new char[] { '\r', '\n' };
        /// <summary>
        /// Cache of parsed "?" reply fields keyed by SERIALNUMBER, PRESSURE_RANGE, MODEL and
        /// VERSION; ParseDeviceInfo replaces it wholesale rather than merging.
        /// </summary>
        Dictionary<string, string> deviceInfoDicts = new Dictionary<string, string>();

        /// <summary>
        /// Device unit strings must be unique because GetUnitFromPTB330 searches by value. psi maps
        /// to "psia", so a reply of "psi" reads back as Unit.unknown.
        /// </summary>
        Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();
        public VaisalaPTB330(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public VaisalaPTB330(IPAddress ipAddress, int port): base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public VaisalaPTB330(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public VaisalaPTB330(string serialPortName): base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public VaisalaPTB330(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public VaisalaPTB330(ICommClient commInstance):base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Uses Dictionary.Add, so running it twice on one instance would throw on duplicate keys;
        /// each constructor calls it exactly once.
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


            // 9600 baud, 8 data bits, one stop bit, no parity, matching the settings the
            // single-argument serial constructor passes to the base.
            SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(
                    false, false, true, 
                    9600, 8, StopBits.One, Parity.None));
            Name = "VaisalaPTB330";
            SN = string.Empty;
            Tag = new object();
            Policy = new Commander.iPolicy(1000, 500, 3);
        }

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
        /// Get range scale to set dpc measurement range 
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetRange()
        {
            // The range comes from the cached "scale" line, so it reflects the last "?" reply
            // unless no cache exists yet.
            var resultRange = GetDeviceInfo(PRESSURE_RANGE, false);
            if (resultRange.IsCorrect)
            {
                if (!string.IsNullOrEmpty(resultRange.Result))
                {
                    //1100.00 ... 500.00 hPa 600.00 ... 1100.00 hPa
                    string[] splits1 = resultRange.Result.Split(new string[] { "..." }, StringSplitOptions.RemoveEmptyEntries);
                    if (splits1 != null && splits1.Length == 2)
                    {
                        double upper;
                        if (Selbera.Comm.Data.Common.iAnalyzer.ICStringToDouble(splits1[0].Trim(), out upper))
                        {
                            double lower;
                            // Splitting on a single space means " 500.00 hPa" trimmed gives
                            // ["500.00", "hPa"], so lower = 500 and the unit is hPa. Two spaces
                            // between value and unit would give three parts and fall through to
                            // Fault2001.
                            string[] splits2 = splits1[1].Trim().Split(new char[] { ' ' });
                            if (splits2 != null && splits2.Length == 2)
                            {
                                if (Selbera.Comm.Data.Common.iAnalyzer.ICStringToDouble(splits2[0].Trim(), out lower))
                                {
                                    return new iResponse<PressureRange>(resultRange.Content, new PressureRange(upper, lower, GetUnitFromPTB330(splits2[1].Trim())));
                                }
                            }
                        }
                    }
                    
                }
                // Fault2001 marks a reply that was read but could not be parsed; Fault0000 below
                // marks the lookup itself failing.
                return new iResponse<PressureRange>(resultRange.Content, iErrorCode.Fault2001);
            }
            return new iResponse<PressureRange>(resultRange.Content, iErrorCode.Fault0000);
        }

        public iResponse<bool> SetPressureUnit(Unit unit)
        {
            var unittemp = GetUnitFromXmasUnit(unit);
            // A Unit absent from unitList returns Fault0000 without sending anything to the
            // device.
            if (string.IsNullOrEmpty(unittemp)) return new iResponse<bool>(new List<iResult>() { new iResult()}, iErrorCode.Fault0000);
            var result = Execute(new Commander.iTextCommand(string.Format("unit {0}", unittemp), eofChars));
            // The Execute result is handed back in the list so the caller can inspect what the
            // device answered.
            return new iResponse<bool>(new List<iResult>() { result }, true);
        }

        /// <summary>
        /// HPA"   or   "1002.54 hPa"
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetBarometerPressure()
        {
            // Sets the SEND output layout to pressure, a space, the unit, then CR and LF, which
            // the parsing below relies on. This command's own result is not examined.
            var sendformat = Execute(new Commander.iTextCommand("Form p \" \" u #r #n", eofChars));
            var result = Execute(new iTextCommand("SEND", eofChars));
            if (result.IsCorrect)
            {
                // Given ">SEND 1008.91 hPa\r\n", the CR/LF pair, the '>' prompt and the echoed
                // "SEND" are removed, leaving "1008.91 hPa". That splits into value 1008.91 and
                // unit hPa.
                var resultstring = result.GetResultString().Replace("\r\n", "").Trim();
                resultstring = resultstring.Replace(">", "").Replace("SEND", "");
                if(!string.IsNullOrEmpty(resultstring)) {
                    ///>SEND 1008.91 hPa 
                    var units = resultstring.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (units != null && units.Length == 2)
                    {
                        double value;
                        if (Selbera.Comm.Data.Common.iAnalyzer.ICStringToDouble(units[0], out value))
                        {
                            return new iResponse<Pressure>(new List<iResult>() { result },
                            new Pressure(value, GetUnitFromPTB330(units[1])));
                        }
                    }
                }
                return new iResponse<Pressure>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            return new iResponse<Pressure>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }
        /// <summary>
        ///  get deviceinfo:
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        iResponse<string> GetDeviceInfo(string key, bool force)
        {
            // The cache is used only when not forced and non-empty. A key missing from a populated
            // cache falls through and re-queries the device with "?", which rebuilds the whole
            // dictionary.
            if (!force && deviceInfoDicts != null && deviceInfoDicts.Count > 0)
            {
                if (deviceInfoDicts.ContainsKey(key))
                {
                    return new iResponse<string>(new List<iResult>() { new iResult() }, deviceInfoDicts[key]);
                }
            }
            var result = Execute(new Commander.iTextCommand("?", eofChars));
            if (!result.IsCorrect) return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);

            // If the reply is empty after trimming, ParseDeviceInfo returns early and the previous
            // cache remains.
            ParseDeviceInfo(result.GetResultString());
            string keyname = "";
            if (deviceInfoDicts.ContainsKey(key))
                keyname = deviceInfoDicts[key];
            // An empty parsed value is treated the same as a missing key and reported as
            // Fault2001.
            if (string.IsNullOrEmpty(keyname))
            {
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault2001);
            }
            return new iResponse<string>(new List<iResult>() { result }, keyname);
        }

        public override bool IsExist()
        {
            // Presence is judged only by the substring "PTB330" in the "?" reply, which is
            // case-sensitive. This check neither reads nor updates the info cache.
            var result = Execute(new Commander.iTextCommand("?", eofChars));
            if (!result.IsCorrect) return false;
            var resultstring = result.GetResultString();
            if (string.IsNullOrEmpty(resultstring) || !resultstring.Contains("PTB330"))
            {
                return false;
            }
            return true;
        }

        public override string GetSN()
        {
            // Returns an empty string on any failure, so callers cannot tell a failed query from a
            // blank serial number.
            var result = GetDeviceInfo(SERIALNUMBER, false);
            if (result.IsCorrect)
            {
                return result.Result;
            }
            return "";
        }
        public override string GetName()
        {
            return "Vaisala PTB330";
        }
        public override string ToString()
        {
            return GetName();
        }

        public void ParseDeviceInfo(string resultString)
        {
            resultString = resultString.Trim();
            if (string.IsNullOrEmpty(resultString)) return;
            // Splits on CR, LF and NUL separately with empty entries dropped, so CRLF endings and
            // stray NULs leave no blank lines.
            var resultstrings = resultString.Split(new string[] { "\r", "\n", "\0" }, StringSplitOptions.RemoveEmptyEntries);
            if (resultstrings == null || resultstrings.Length == 0) return;
            List<string> infos = new List<string>()
            {
                SERIALNUMBER,
                PRESSURE_RANGE
            };
            // Created only after a non-empty reply is confirmed, so an empty reply never wipes
            // existing data.
            deviceInfoDicts = new Dictionary<string, string>();
            for (int i = 0; i < resultstrings.Length; i++)
            {
                var temp = resultstrings[i].TrimStart();//去除头空
               
                // A first line such as "PTB330 / Ver 1.0.0" yields MODEL "PTB330" and VERSION "Ver
                // 1.0.0". Any line without exactly one '/' stores neither.
                if (i == 0)
                { //first is the version and model
                    var splitsfirst = temp.Split(new char[] { '/' });// PTB330 / Ver 1.0.0
                    if (splitsfirst != null && splitsfirst.Length == 2)
                    {
                        if (deviceInfoDicts.ContainsKey(MODEL))
                        {
                            deviceInfoDicts[MODEL] = splitsfirst[0].Trim();
                        }
                        else
                        {
                            deviceInfoDicts.Add(MODEL, splitsfirst[0].Trim());
                        }
                        if (deviceInfoDicts.ContainsKey(VERSION))
                        {
                            deviceInfoDicts[VERSION] = splitsfirst[1].Trim();
                        }
                        else
                        {
                            deviceInfoDicts.Add(VERSION, splitsfirst[1].Trim());
                        }
                    }
                }
                //judge machine info
                var machine = infos.FirstOrDefault(t => temp.StartsWith(t));
                // Matching is a case-sensitive StartsWith against the trimmed line, taking the
                // first entry of infos that matches.
                if (!string.IsNullOrEmpty(machine))
                {
                    // Strips the label followed by exactly two spaces and a colon, e.g. "Serial
                    // number  : X" becomes "X". With different spacing, the label stays inside the
                    // stored value.
                    temp = resultstrings[i].Replace(machine + "  :", "").Trim();
                    if (deviceInfoDicts.ContainsKey(machine))
                    {
                        deviceInfoDicts[machine] = temp;
                    }
                    else
                    {
                        deviceInfoDicts.Add(machine, temp);
                    }
                }
            }
        }

        public string GetUnitFromXmasUnit(Unit unit)
        {
            // The empty-string result is what SetPressureUnit treats as an unsupported unit.
            if(unitList.ContainsKey(unit))
                return unitList[unit];
            return "";
        }
        public Unit GetUnitFromPTB330(string unit)
        {
            // Reverse lookup by exact, case-sensitive value, so "HPA" gives Unit.unknown. Values
            // are unique, so FirstOrDefault returns the single matching key.
            if(unitList.ContainsValue(unit))
            {
                return unitList.FirstOrDefault(t => t.Value == unit).Key;
            }
            return Unit.unknown;
        }
    }
}
