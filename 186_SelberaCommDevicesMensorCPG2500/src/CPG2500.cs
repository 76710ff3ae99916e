/*
 * Drives a pressure instrument through a text command protocol, over an IP endpoint or a serial
 * port, on top of SCPIBaseDevice. Each public method sends a command with Execute and collects
 * every iResult it produces into the returned response, so callers see the whole exchange. The
 * query methods repeat a failed attempt up to RetryCount more times, sleeping RetryTimeSpan
 * milliseconds between tries. Reply parsing trims the echoed command and CR/LF, then drops the
 * first character. Pressure reads query the unit first so each number is tagged with the device's
 * current unit. That unit comes from the token table built by ConstructDefaultInfo, which every
 * constructor calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Threading;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.MensorCPG2500
{
    public class CPG2500 : SCPIBaseDevice, IVersionStringReadable, IKeyboardLockable
        , IPressureMeasurementReadable, IPressureRangeReadable
        , IPressureUnitModifiable, IPressureTypeModifiable
    {
        #region Member Variables

        /// <summary>
        /// Maps each supported Unit to the token the device uses in Units commands and replies; it
        /// is read in both directions by the two GetUnitFromXmasUnit overloads.
        /// </summary>
        Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();
        /// <summary>
        /// Holds channel A, which ChannelType defines as 1.
        /// </summary>
        const ChannelType CHANNEL_TYPE = ChannelType.A;

        #endregion

        #region Constructors

        public CPG2500(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CPG2500(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CPG2500(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Hands the base 9600 baud, 8 data bits, two stop bits and no parity for this port.
        /// </summary>
        public CPG2500(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true,
            true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public CPG2500(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public CPG2500(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared by every constructor so all instances get the same unit table, defaults, policy
        /// and retry settings; unitList must be filled here before any unit lookup or
        /// SetPressureUnit call.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // pressure unit dictionary
            unitList.Add(PressureUnit.psi, "PSI");
            unitList.Add(PressureUnit.inHg_0C, "INHG");
            unitList.Add(PressureUnit.inH2O_4C, "INH2O");
            unitList.Add(PressureUnit.ftH2O_4C, "FTH2O");
            unitList.Add(PressureUnit.mTorr, "MTORR");
            unitList.Add(PressureUnit.atm, "ATM");
            unitList.Add(PressureUnit.bar, "BAR");
            unitList.Add(PressureUnit.mbar, "MBAR");
            unitList.Add(PressureUnit.mmH2O_4C, "MMH2O");
            unitList.Add(PressureUnit.cmH2O_4C, "CMH2O");
            unitList.Add(PressureUnit.mH2O_4C, "MH2O");
            unitList.Add(PressureUnit.mmHg_0C, "MMHG");
            unitList.Add(PressureUnit.cmHg_0C, "CMHG");
            unitList.Add(PressureUnit.torr, "TORR");
            unitList.Add(PressureUnit.kPa, "KPA");
            unitList.Add(PressureUnit.Pa, "PA");
            // Tokens are matched case-sensitively in GetUnitFromXmasUnit(string), so a reply must
            // spell this one exactly as written here to be recognised.
            unitList.Add(PressureUnit.mHg_0C, "mHG");
            unitList.Add(PressureUnit.tsi, "TSI");
            unitList.Add(PressureUnit.hPa, "HPA");
            unitList.Add(PressureUnit.MPa, "MPA");
            // These three tokens repeat the 4 °C entries above, so a reply of MMH2O, CMH2O or MH2O
            // maps back to whichever key FirstOrDefault meets first, and the 4 °C and 20 °C
            // variants cannot be told apart on read.
            unitList.Add(PressureUnit.mmH2O_20C, "MMH2O");
            unitList.Add(PressureUnit.cmH2O_20C, "CMH2O");
            unitList.Add(PressureUnit.mH2O_20C, "MH2O");

            // These defaults specify one stop bit, while the serial-name-only constructor passes
            // two stop bits to the base.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true,
                true, true, 9600, 8, StopBits.One, Parity.None));

            Name = "MensorCPG2500";
            SN = string.Empty;
            Tag = new object();

            Policy = new iPolicy(2000, 80, 1);
            // CR and LF are set as the postfix characters; the parsers below still strip "\r\n"
            // from reply content themselves.
            CmdPostfixs = new char[] { '\r', '\n' };

            // With tryCount starting at 0 and the loops breaking once tryCount > RetryCount, a
            // value of 0 gives exactly one attempt; a value of 2 would give three attempts with
            // two 300 ms sleeps.
            RetryCount = 0;
            RetryTimeSpan = 300;
        }

        #endregion Constructors



        #region Functions General

        /// <summary>
        /// Sends Id?, removes the echoed command and CR/LF, and splits the reply on commas; it
        /// needs at least four fields and returns the fourth trimmed, e.g. "a,b,c,d" gives "d". Too
        /// few fields sets Fault2001 and retries; exhausting attempts returns an empty string with
        /// the last fault code.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            string cmd = "Id?";
            List<iResult> resultStore = new List<iResult>();
            string content = string.Empty;
            iErrorCode faultcode = new iErrorCode();
            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                // When AnalyseResult fails, faultcode keeps the code it produced and the loop goes
                // on to the retry check.
                if (AnalyseResult(out content, out faultcode, result))
                {
                    // Removes the command text if the device echoes it back, so it cannot land
                    // inside a field.
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string[] devinfos = content.Replace("\r\n", string.Empty).Split(',');

                    if (devinfos.Length > 3)
                    {
                        string info = devinfos[3].Trim();
                        return new iResponse<string>(resultStore, info);
                    }
                    else faultcode = iErrorCode.Fault2001;
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(resultStore, faultcode, string.Empty);
        }

        /// <summary>
        /// Uses the same Id? reply, but drops its first character, upper-cases it, and joins the
        /// first two comma fields with no separator, e.g. "xmensor,cpg,s,v" becomes "MENSORCPG".
        /// IsExist and GetName depend on this value.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            string cmd = "Id?";
            List<iResult> resultStore = new List<iResult>();
            string content = string.Empty;
            iErrorCode faultcode = new iErrorCode();
            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                if (AnalyseResult(out content, out faultcode, result))
                {
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string originContent = content.Replace("\r\n", string.Empty);
                    // The emptiness test keeps Substring(1, ...) from throwing on a zero-length
                    // reply; a one-character reply becomes an empty string and then fails the
                    // field count.
                    if (string.IsNullOrEmpty(originContent) || originContent.Length < 1) faultcode = iErrorCode.Fault2001;
                    else
                    {
                        originContent = originContent.Substring(1, originContent.Length - 1).Trim().ToUpper();
                        string[] devinfos = originContent.Replace("\r\n", string.Empty).Split(',');

                        if (devinfos.Length > 3)
                        {
                            string info = devinfos[0].Trim() + devinfos[1].Trim();
                            return new iResponse<string>(resultStore, info);
                        }
                        else faultcode = iErrorCode.Fault2001;
                    }
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(resultStore, faultcode, string.Empty);
        }

        /// <summary>
        /// Same parse as GetVersion but returns the third comma field; the first character is not
        /// dropped here, which only affects field 0, so field 2 is unchanged.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            string cmd = "Id?";
            List<iResult> resultStore = new List<iResult>();
            string content = string.Empty;
            iErrorCode faultcode = new iErrorCode();
            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                if (AnalyseResult(out content, out faultcode, result))
                {
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string[] devinfos = content.Replace("\r\n", string.Empty).Split(',');

                    if (devinfos.Length > 3)
                    {
                        string info = devinfos[2].Trim();
                        return new iResponse<string>(resultStore, info);
                    }
                    else faultcode = iErrorCode.Fault2001;
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(resultStore, faultcode, string.Empty);
        }

        #endregion


        #region Functions IKeyboardLockable

        /// <summary>
        /// Fire-and-forget: sends "Keylock Yes" for Open and "Keylock No" for any other state, with
        /// one attempt and no reply parsing, so success depends only on what the wrapped iResult
        /// reports.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> resultStore = new List<iResult>();

            var stateStr = state == OpenCloseState.Open ? "Yes" : "No";

            var cmd = "Keylock " + stateStr;
            iResult result = Execute(cmd);
            resultStore.Add(result);

            return new iResponse(resultStore);
        }

        /// <summary>
        /// Locking maps to the Open state and therefore sends "Keylock Yes".
        /// </summary>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        #endregion

        #region Functions IPressureMeasurementReadable

        /// <summary>
        /// Reads the current unit first, with its own retries, and its results lead the returned
        /// list; if that fails, the method stops with Pressure.Empty before sending A?. It then
        /// parses the reading and pairs it with that unit.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> resultStore = new List<iResult>();
            iErrorCode faultcode = new iErrorCode();
            string content = string.Empty;

            iResponse<Unit> pressureUnitRes = GetPressureUnit();
            resultStore.AddRange(pressureUnitRes.Content);
            // faultcode here is still the freshly constructed iErrorCode rather than the unit
            // query's code.
            if (!pressureUnitRes.IsCorrect) return new iResponse<Pressure>(resultStore, faultcode, Pressure.Empty);

            string cmd = "A?";
            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                if (AnalyseResult(out content, out faultcode, result))
                {
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string originContent = content.Replace("\r\n", string.Empty);
                    if (string.IsNullOrEmpty(originContent) || originContent.Length < 1) faultcode = iErrorCode.Fault2001;
                    else
                    {
                        originContent = originContent.Substring(1, originContent.Length - 1).Trim();
                        // The code treats NaN from ICStringToDouble as an unparsable reading and
                        // goes to another attempt without changing faultcode, so a run of such
                        // replies ends with the code from the last AnalyseResult.
                        double val = originContent.ICStringToDouble();
                        if (!double.IsNaN(val)) return new iResponse<Pressure>(resultStore, new Pressure(val, pressureUnitRes.Result));
                    }
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(resultStore, faultcode, Pressure.Empty);
        }


        /// <summary>
        /// Reads the maximum and then the minimum, stopping at the first failure with
        /// PressureRange.Empty. Each of those calls queries the unit itself, so a full read sends
        /// Units?, RangeMax?, Units?, RangeMin? and collects all their results in that order.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> resultStore = new List<iResult>();
            iErrorCode faultcode = new iErrorCode();

            string content = string.Empty;

            var maxRes = GetPressureRangeMax();
            resultStore.AddRange(maxRes.Content);
            if (!maxRes.IsCorrect) return new iResponse<PressureRange>(resultStore, faultcode, PressureRange.Empty);

            var minRes = GetPressureRangeMin();
            resultStore.AddRange(minRes.Content);
            if (!minRes.IsCorrect) return new iResponse<PressureRange>(resultStore, faultcode, PressureRange.Empty);

            return new iResponse<PressureRange>(resultStore, new PressureRange(minRes.Result, maxRes.Result));
        }

        /// <summary>
        /// Same flow and parsing as GetPressure, using RangeMax? for the upper limit in the current
        /// unit.
        /// </summary>
        public iResponse<Pressure> GetPressureRangeMax()
        {
            string cmd = "RangeMax?";
            List<iResult> resultStore = new List<iResult>();
            iErrorCode faultcode = new iErrorCode();
            string content = string.Empty;
                        
            iResponse<Unit> pressureUnitRes =  GetPressureUnit();
            resultStore.AddRange(pressureUnitRes.Content);
            if (!pressureUnitRes.IsCorrect) return new iResponse<Pressure>(resultStore, faultcode, Pressure.Empty);

            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                if (AnalyseResult(out content, out faultcode, result))
                {
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string originContent = content.Replace("\r\n", string.Empty);
                    if (string.IsNullOrEmpty(originContent) || originContent.Length < 1) faultcode = iErrorCode.Fault2001;
                    else
                    {
                        originContent = originContent.Substring(1, originContent.Length - 1).Trim();
                        double val = originContent.ICStringToDouble();
                        if (!double.IsNaN(val)) return new iResponse<Pressure>(resultStore, new Pressure(val, pressureUnitRes.Result));
                    }
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(resultStore, faultcode, Pressure.Empty);
        }

        /// <summary>
        /// Mirror of GetPressureRangeMax, using RangeMin?.
        /// </summary>
        public iResponse<Pressure> GetPressureRangeMin()
        {
            string cmd = "RangeMin?";
            List<iResult> resultStore = new List<iResult>();
            iErrorCode faultcode = new iErrorCode();
            string content = string.Empty;

            iResponse<Unit> pressureUnitRes = GetPressureUnit();
            resultStore.AddRange(pressureUnitRes.Content);
            if (!pressureUnitRes.IsCorrect) return new iResponse<Pressure>(resultStore, faultcode, Pressure.Empty);

            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                if (AnalyseResult(out content, out faultcode, result))
                {
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string originContent = content.Replace("\r\n", string.Empty);
                    if (string.IsNullOrEmpty(originContent) || originContent.Length < 1) faultcode = iErrorCode.Fault2001;
                    else
                    {
                        originContent = originContent.Substring(1, originContent.Length - 1).Trim();
                        double val = originContent.ICStringToDouble();
                        if (!double.IsNaN(val)) return new iResponse<Pressure>(resultStore, new Pressure(val, pressureUnitRes.Result));
                    }
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Pressure>(resultStore, faultcode, Pressure.Empty);
        }

        #endregion


        #region Functions IPressureUnitModifiable

        /// <summary>
        /// Sends Units?, drops the reply's first character, trims it, and looks the rest up in
        /// unitList. A token that is not in the table returns at once with Fault2003 and
        /// PressureUnit.unknown, without retrying; only transport or empty-reply failures use the
        /// retry loop.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            string cmd = "Units?";
            List<iResult> resultStore = new List<iResult>();
            string content = string.Empty;
            iErrorCode faultcode = new iErrorCode();
            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                if (AnalyseResult(out content, out faultcode, result))
                {
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string originContent = content.Replace("\r\n", string.Empty);
                    if (string.IsNullOrEmpty(originContent) || originContent.Length < 1) faultcode = iErrorCode.Fault2001;
                    else
                    {
                        originContent = originContent.Substring(1, originContent.Length - 1).Trim();

                        // The lookup is an exact string match; the reply is not upper-cased here,
                        // unlike in GetDevType and GetPressureType.
                        Unit unit = GetUnitFromXmasUnit(originContent);
                        if (!unit.IsEmpty()) return new iResponse<Unit>(resultStore, unit);
                        else
                        {
                            faultcode = iErrorCode.Fault2003;
                            return new iResponse<Unit>(resultStore, faultcode, PressureUnit.unknown);
                        }
                    }
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<Unit>(resultStore, faultcode, PressureUnit.unknown);
        }

        /// <summary>
        /// Single attempt with no reply parsing; a unit missing from unitList produces an empty
        /// token, so the text sent is "Units " with nothing after it.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> resultStore = new List<iResult>();

            string unitStr = GetUnitFromXmasUnit(unit);
            var cmd = "Units " + unitStr;
            iResult result = Execute(cmd);
            resultStore.Add(result);

            return new iResponse(resultStore);
        }

        #endregion


        #region Functions IPressureTypeModifiable

        /// <summary>
        /// Sends Ptype?, drops the first character, upper-cases the rest, and accepts only GAUGE or
        /// ABSOLUTE. Any other text sets Fault3001 and retries; on final failure PressureType.Guage
        /// is returned only as a placeholder beside the fault code.
        /// </summary>
        public iResponse<PressureType> GetPressureType()
        {
            List<iResult> resultStore = new List<iResult>();
            iErrorCode faultcode = new iErrorCode();

            string cmd = "Ptype?";
            int tryCount = 0;

            while (true)
            {
                iResult result = Execute(cmd);
                resultStore.Add(result);

                // content is declared inside the loop, so each attempt parses its own reply.
                string content = string.Empty;
                if (AnalyseResult(out content, out faultcode, result))
                {
                    if (content.Contains(cmd)) content = content.Replace(cmd, "");

                    string originContent = content.Replace("\r\n", string.Empty);
                    if (string.IsNullOrEmpty(originContent) || originContent.Length < 1) faultcode = iErrorCode.Fault2001;
                    else
                    {
                        originContent = originContent.Substring(1, originContent.Length - 1).Trim().ToUpper();

                        switch (originContent)
                        {
                            case "GAUGE": return new iResponse<PressureType>(resultStore, PressureType.Guage);
                            case "ABSOLUTE": return new iResponse<PressureType>(resultStore, PressureType.Absolute);
                        }

                        faultcode = iErrorCode.Fault3001;
                    }
                }

                tryCount++;

                if (tryCount > RetryCount) break;

                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<PressureType>(resultStore, faultcode, PressureType.Guage);
        }

        /// <summary>
        /// Only Guage and Absolute have tokens; any other value leaves typeStr empty, so "Ptype "
        /// is sent without an argument. The command is sent once and the reply is not checked.
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            List<iResult> resultStore = new List<iResult>();

            string typeStr = string.Empty;
            if (type == PressureType.Guage) typeStr = "GAUGE";
            else if (type == PressureType.Absolute) typeStr = "ABSOLUTE";

            var cmd = "Ptype " + typeStr;
            iResult result = Execute(cmd);
            resultStore.Add(result);

            return new iResponse(resultStore);
        }

        #endregion



        #region Overrided Base On IProtocolDevicable

        /// <summary>
        /// Presence check based on identity: true only when GetDevType succeeds and its result
        /// contains "MENSOR" in any case. Transport failures and other identities both give false.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = GetDevType();

            if (response.IsCorrect)
            {
                if (!string.IsNullOrEmpty(response.Result) && response.Result.ToUpper().Contains("MENSOR")) return true;
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Caches the GetDevType result in Name on success; on failure Name keeps its previous
        /// value, initially "MensorCPG2500", while the method itself returns an empty string.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> response = GetDevType();

            if (response.IsCorrect)
            {
                Name = response.Result;
                return response.Result;
            }
            else return string.Empty;
        }

        /// <summary>
        /// Caches the serial number in SN on success; SN stays empty until a read succeeds.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> response = GetSerialNumber();

            if (response.IsCorrect)
            {
                SN = response.Result;
                return response.Result;
            }
            else return string.Empty;
        }

        #endregion

        #region Functions Peculiar CPG2500

        /// <summary>
        /// Reverse lookup by token: a linear scan that is case-sensitive, returns Unit.unknown on a
        /// miss, and for shared tokens returns whichever matching key FirstOrDefault finds first.
        /// </summary>
        public Unit GetUnitFromXmasUnit(string unit)
        {
            if (unitList.ContainsValue(unit)) return unitList.FirstOrDefault(t => t.Value == unit).Key;
            else return Unit.unknown;
        }

        /// <summary>
        /// Forward lookup for building Units commands; a unit not in unitList gives an empty string
        /// rather than throwing.
        /// </summary>
        public string GetUnitFromXmasUnit(Unit unit)
        {
            if (unitList.ContainsKey(unit)) return unitList[unit];
            else return "";
        }

        #endregion
    }
}
