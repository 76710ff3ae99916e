/*
 * Drives a pressure controller over a text command protocol, using a network or serial connection
 * chosen by the constructor. Each single-command query sends one command through base.Execute and
 * passes the reply to base.AnalyseResult. It then removes any echoed command text and CR LF,
 * parses what remains, and repeats up to RetryCount more times with a RetryTimeSpan pause between
 * attempts. The iResult of every attempt, including nested unit queries, is collected into the
 * returned response, so the caller sees the whole exchange. Pressure readers query the current
 * unit first so their values carry it, and the composite readers chain these readers. The unitList
 * table, filled by ConstructDefaultInfo from every constructor, converts between Unit values and
 * the device's unit text in both directions.
 */
using System;

using System.Collections.Generic;

using System.Linq;




using System.Net;

using System.IO.Ports;



using Selbera.Comm.Core;

using Selbera.Comm.Devices.MensorCPG2500;

using Selbera.Comm.Commander;

using Selbera.Comm.Devices.Interface;

using Selbera.Comm.Data.Common;

using Selbera.Comm.Data;



using Selbera.Domain;

using Selbera.Domain.Mechanics;

using Selbera.Domain.DataProcessing;

using System.Threading;



namespace Selbera.Comm.Devices

{
    /// <summary>
    /// Implements the listed capability interfaces on top of SCPIBaseDevice. All device I/O goes
    /// through base.Execute and base.AnalyseResult. The RetryCount and RetryTimeSpan values set in
    /// ConstructDefaultInfo govern every query loop below.
    /// </summary>
    public class CPC6000 : SCPIBaseDevice,

        IVersionStringReadable,

        IKeyboardLockable,

        IPressureMeasurementReadable, IPressureControllerDataReadable_PressureData,

        IPressureControllerDataReadable_AllData, IPressureRangeReadable,

        IPressureUnitModifiable, IPressureSetValueModifiable,

        IPressureStableStateReadable, IPressureControlModeModifiable, IPressureTypeModifiable

    {

        /// <summary>
        /// Maps each supported Unit to the exact text the device uses for it, and both
        /// GetUnitFromXmasUnit overloads read it. It is filled per instance by
        /// ConstructDefaultInfo. Because Dictionary.Add throws on a repeated key, that method must
        /// run only once per instance.
        /// </summary>
        Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();

        private const ChannelType CHANNEL_TYPE = ChannelType.A;



        #region Construction

        /// <summary>
        /// Every constructor passes its transport arguments to the base class and then calls
        /// ConstructDefaultInfo, so unitList and the command settings are ready before any method
        /// runs. A new constructor must do the same, or every unit lookup will find an empty table.
        /// </summary>
        public CPC6000(IPAddress ipAddress, int port, bool isConnectionOriented)

            : base(ipAddress, port, isConnectionOriented)

        {

            ConstructDefaultInfo();

        }



        public CPC6000(IPAddress ipAddress, int port)

            : base(ipAddress, port)

        {

            ConstructDefaultInfo();

        }



        public CPC6000(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)

            : base(serialPortName, baudrate, databits, stopBits, parity)

        {

            ConstructDefaultInfo();

        }



        /// <summary>
        /// Uses 9600 baud, 8 data bits, two stop bits and no parity. These are the same values
        /// ConstructDefaultInfo registers as defaults, and the three leading flags are passed
        /// through unchanged.
        /// </summary>
        public CPC6000(String serialPortName)

            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))

        {

            ConstructDefaultInfo();

        }



        public CPC6000(CommSettings settings)

            : base(settings)

        {

            ConstructDefaultInfo();

        }



        public CPC6000(ICommClient commInstance)

            : base(commInstance)

        {

            ConstructDefaultInfo();

        }



        /// <summary>
        /// Fills the unit table and sets the base-class communication defaults that every
        /// constructor shares.
        /// </summary>
        private void ConstructDefaultInfo()

        {

            #region Unit List

            // Unit strings must match the device text exactly. GetPressureUnit compares the
            // trimmed reply to these values without changing case, and SetPressureUnit sends them
            // verbatim after 'Units '. Each value is distinct, which keeps the reverse lookup
            // unambiguous.
            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.psi, "PSI");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.inHg_0C, "INHG 0C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.inH2O_4C, "INH2O 4C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.inH2O_20C, "INH2O 20C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.inH2O_60F, "INH2O 60F");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.ftH2O_4C, "FTH2O 4C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.ftH2O_20C, "FTH2O 20C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.ftH2O_60F, "FTH2O 60F");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.mTorr, "MTORR");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.atm, "ATM");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.bar, "BAR");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.mbar, "MBAR");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.mmH2O_4C, "MMH2O 4C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.cmH2O_4C, "CMH2O 4C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.mH2O_4C, "MH2O 4C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.mmHg_0C, "MMHG 0C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.cmHg_0C, "CMHG 0C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.torr, "TORR");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.kPa, "KPA");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.Pa, "PA");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.hPa, "HPA");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.MPa, "MPA");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.mmH2O_20C, "MMH2O 20C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.cmH2O_20C, "CMH2O 20C");

            unitList.Add(Selbera.Domain.Mechanics.PressureUnit.mH2O_20C, "MH2O 20C");

            #endregion



            // Registers the same serial defaults as the constructor that takes only a port name.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));



            // Initial name only; GetName overwrites it with the text parsed from the ID? reply. SN
            // stays empty until GetSN succeeds.
            base.Name = "MensorCPC6000";

            base.SN = String.Empty;

            base.Tag = new Object();

            base.Policy = new iPolicy(2000, 80, 1);

            // The postfix characters are CR and LF, and the parsers below strip that same pair
            // from replies with Replace before parsing.
            base.CmdPostfixs = new Char[] {

                '\r', '\n',

            };



            // With RetryCount 0, each query loop makes one attempt and never sleeps: retryTimes
            // becomes 1, and 1 > 0 breaks. Setting it to 2 gives three attempts with two pauses of
            // RetryTimeSpan, which Thread.Sleep reads as 300 milliseconds.
            base.RetryCount = 0;

            base.RetryTimeSpan = 300;

        }

        #endregion



        #region IVersionStringReadable

        /// <summary>
        /// Sends ID?, splits the reply on commas and returns the fourth field (index 3). Fewer than
        /// four fields sets Fault2001 and retries. When attempts run out, the last error code is
        /// returned with an empty string. GetDevType and GetSerialNumber send the same command
        /// themselves, so each call costs its own round trip.
        /// </summary>
        public iResponse<String> GetVersion()

        {

            String cmd = "ID?";

            List<iResult> results = new List<iResult>();



            String content = String.Empty;

            iErrorCode code = new iErrorCode();



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                // AnalyseResult supplies both the reply text and the error code. When it returns
                // false, that code is what the method reports unless a later attempt succeeds.
                if (base.AnalyseResult(out content, out code, res))

                {

                    // Removes the echoed command text wherever it appears, so a reply that repeats
                    // 'ID?' before the data parses the same as one without it.
                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    // Example: 'A,B,C,D' splits into four fields and returns 'D'; 'A,B,C' has only
                    // three fields, so it fails with Fault2001.
                    String[] strArray = content.Replace("\r\n", String.Empty).Split(',');

                    if (strArray.Length > 3)

                    {

                        String version = strArray[3].Trim();

                        return new iResponse<string>(results, version);

                    }

                    else

                    {

                        code = iErrorCode.Fault2001;

                    }

                }



                // The count is checked after the attempt, so RetryCount is the number of extra
                // attempts, not the total.
                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<string>(results, code, String.Empty);

        }



        /// <summary>
        /// Unlike GetVersion, this drops the reply's first character and upper-cases the rest
        /// before splitting. It then joins fields 0 and 1 with no separator. IsExist and GetName
        /// rely on this text.
        /// </summary>
        public iResponse<String> GetDevType()

        {

            String cmd = "ID?";

            List<iResult> results = new List<iResult>();



            String content = String.Empty;

            iErrorCode code = new iErrorCode();



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out code, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }

                    String devtype = content.Replace("\r\n", String.Empty);

                    // An empty reply must be caught here: Substring(1, Length - 1) below would
                    // throw ArgumentOutOfRangeException on an empty string.
                    if (String.IsNullOrEmpty(devtype) || devtype.Length < 1)

                    {

                        code = iErrorCode.Fault2001;

                    }

                    else

                    {

                        // Example: ' a,b,c,d' becomes 'A,B,C,D', and the result is 'AB'. A
                        // one-character reply leaves an empty string, which splits into a single
                        // field and fails the length check.
                        devtype = devtype.Substring(1, devtype.Length - 1).Trim().ToUpper();

                        String[] strArray = devtype.Replace("\r\n", String.Empty).Split(',');

                        if (strArray.Length > 3)

                        {

                            String version = strArray[0].Trim() + strArray[1].Trim();


                            return new iResponse<string>(results, version);

                        }

                        else

                        {

                            code = iErrorCode.Fault2001;

                        }

                    }

                }


                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<string>(results, code, String.Empty);

        }



        /// <summary>
        /// Parses the same way as GetVersion but returns the third field (index 2). As in
        /// GetVersion, the first character of the reply is not dropped here.
        /// </summary>
        public iResponse<String> GetSerialNumber()

        {

            String cmd = "ID?";

            List<iResult> results = new List<iResult>();



            String content = String.Empty;

            iErrorCode code = new iErrorCode();



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out code, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String[] strArray = content.Replace("\r\n", String.Empty).Split(',');

                    if (strArray.Length > 3)

                    {

                        String version = strArray[2].Trim();

                        return new iResponse<string>(results, version);

                    }

                    else

                    {

                        code = iErrorCode.Fault2001;

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<string>(results, code, String.Empty);

        }

        #endregion



        #region IKeyboardLockable

        /// <summary>
        /// Sends one Keylock command with no retry and no reply parsing. Open maps to 'Keylock Yes'
        /// and every other state to 'Keylock No'. The response holds only the raw result of
        /// Execute.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)

        {

            List<iResult> results = new List<iResult>();



            String LockMode = (state == OpenCloseState.Open) ? "Yes" : "No";

            iResult res1 = base.Execute(new String[] {

                "Keylock " + LockMode

            });

            results.Add(res1);



            return new iResponse(results);

        }



        /// <summary>
        /// Locking passes Open, so it sends 'Keylock Yes'; UnlockKeyboard passes Close and sends
        /// 'Keylock No'.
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



        #region IPressureMeasurementReadable

        /// <summary>
        /// Queries the unit first so the reading can be tagged with it. If that query fails, its
        /// error code is returned and A? is never sent. The unit query's results come first in the
        /// response, followed by those of A?.
        /// </summary>
        public iResponse<Pressure> GetPressure()

        {

            List<iResult> results = new List<iResult>();

            iErrorCode errorCode = new iErrorCode();



            String content = String.Empty;



            iResponse<Unit> unit_res = GetPressureUnit();

            results.AddRange(unit_res.Content);

            if (!unit_res.IsCorrect)

            {

                return new iResponse<Pressure>(results, unit_res.ErrorCode, Pressure.Empty);

            }



            String cmd = "A?";



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out errorCode, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String pressure = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(pressure) || pressure.Length < 1)

                    {

                        errorCode = iErrorCode.Fault2001;

                    }

                    else

                    {

                        // Drops the reply's first character before parsing. Example: 'X 12.5'
                        // becomes '12.5', giving a Pressure of 12.5 in the unit read above.
                        pressure = pressure.Substring(1, pressure.Length - 1).Trim();


                        Double value = DataConverter.ICStringToDouble(pressure);

                        // A NaN from ICStringToDouble counts as a parse failure. Fault2001 is set
                        // and A? is retried while attempts remain; the unit read above is not
                        // repeated.
                        if (!Double.IsNaN(value))

                        {

                            return new iResponse<Pressure>(results, new Pressure(value, unit_res.Result));

                        }

                        errorCode = iErrorCode.Fault2001;

                    }

                }


                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<Pressure>(results, errorCode, Pressure.Empty);

        }
        #endregion



        #region IPressureControllerDataReadable

        /// <summary>
        /// Reads current pressure, target pressure and stable state in turn, each with its own
        /// round trips. A failed read leaves that field as it was in
        /// PressureControllerData_PressureData.Empty and does not stop the others. No error code is
        /// passed to the returned response.
        /// </summary>
        public iResponse<PressureControllerData_PressureData> GetPressureControllerData_PressureData()

        {

            List<iResult> results = new List<iResult>();



            PressureControllerData_PressureData data = PressureControllerData_PressureData.Empty;



            iResponse<Pressure> res_curPressure = GetPressure();

            results.AddRange(res_curPressure.Content);

            if (res_curPressure.IsCorrect)

            {

                data.CurrentPressure = res_curPressure.Result;//设置当前压力

            }



            iResponse<Pressure> res_tgtPressure = GetTargetPressure();

            results.AddRange(res_tgtPressure.Content);

            if (res_tgtPressure.IsCorrect)

            {

                data.TargetPressure = res_tgtPressure.Result;//设置目标压力

            }



            iResponse<PressureStableState> res_ss = GetPressureStableState();

            results.AddRange(res_ss.Content);

            if (res_ss.IsCorrect)

            {

                data.StableState = res_ss.Result;//设置稳定状态

            }



            return new iResponse<PressureControllerData_PressureData>(results, data);

        }



        /// <summary>
        /// Same as GetPressureControllerData_PressureData plus the control mode. Without retries
        /// that is six commands: Units? and A?, Units? and Setpt?, Stable?, then Mode?.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()

        {

            List<iResult> results = new List<iResult>();



            PressureControllerData_AllData data = PressureControllerData_AllData.Empty;



            iResponse<Pressure> res_curPressure = GetPressure();

            results.AddRange(res_curPressure.Content);

            if (res_curPressure.IsCorrect)

            {

                data.CurrentPressure = res_curPressure.Result;//设置当前压力

            }



            iResponse<Pressure> res_tgtPressure = GetTargetPressure();

            results.AddRange(res_tgtPressure.Content);

            if (res_tgtPressure.IsCorrect)

            {

                data.TargetPressure = res_tgtPressure.Result;//设置目标压力

            }



            iResponse<PressureStableState> res_ss = GetPressureStableState();

            results.AddRange(res_ss.Content);

            if (res_ss.IsCorrect)

            {

                data.StableState = res_ss.Result;//设置稳定状态

            }



            iResponse<PressureControlMode> res_cm = GetPressureControlMode();

            results.AddRange(res_cm.Content);

            if (res_cm.IsCorrect)

            {

                data.ControlMode = res_cm.Result;//设置控制模式

            }



            return new iResponse<PressureControllerData_AllData>(results, data);

        }
        #endregion



        #region IPressureRangeReadable

        /// <summary>
        /// Reads the maximum before the minimum and returns at the first failure, so a failed
        /// maximum means RangeMin? is never sent. PressureRange is built as (min, max), the reverse
        /// of the query order.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()

        {

            List<iResult> results = new List<iResult>();



            iErrorCode errorCode = new iErrorCode();

            String content = String.Empty;
           

            iResponse<Pressure> res_maxRange = GetPressureRangeMax();

            results.AddRange(res_maxRange.Content);

            if (!res_maxRange.IsCorrect)

            {

                return new iResponse<PressureRange>(results, res_maxRange.ErrorCode, PressureRange.Empty);

            }



            iResponse<Pressure> res_minRange = GetPressureRangeMin();

            results.AddRange(res_minRange.Content);

            if (!res_minRange.IsCorrect)

            {

                return new iResponse<PressureRange>(results, res_minRange.ErrorCode, PressureRange.Empty);

            }



            return new iResponse<PressureRange>(results, new PressureRange(res_minRange.Result, res_maxRange.Result));

        }



        /// <summary>
        /// Follows the same steps as GetPressure: the unit first, then RangeMax?, drop the first
        /// character, parse, and retry on NaN.
        /// </summary>
        public iResponse<Pressure> GetPressureRangeMax()

        {

            String cmd = "RangeMax?";

            List<iResult> results = new List<iResult>();

            iErrorCode errorCode = new iErrorCode();



            String content = String.Empty;



            iResponse<Unit> unit_res = GetPressureUnit();

            results.AddRange(unit_res.Content);

            if (!unit_res.IsCorrect)

            {

                return new iResponse<Pressure>(results, unit_res.ErrorCode, Pressure.Empty);

            }



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out errorCode, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String maxRange = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(maxRange) || maxRange.Length < 1)

                    {

                        errorCode = iErrorCode.Fault2001;

                    }

                    else

                    {

                        maxRange = maxRange.Substring(1, maxRange.Length - 1).Trim();


                        Double max = DataConverter.ICStringToDouble(maxRange);

                        if (!Double.IsNaN(max))

                        {

                            return new iResponse<Pressure>(results, new Pressure(max, unit_res.Result));

                        }

                        errorCode = iErrorCode.Fault2001;

                    }

                }


                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<Pressure>(results, errorCode, Pressure.Empty);

        }



        /// <summary>
        /// Same steps as GetPressureRangeMax, but sends RangeMin?.
        /// </summary>
        public iResponse<Pressure> GetPressureRangeMin()

        {

            String cmd = "RangeMin?";

            List<iResult> results = new List<iResult>();

            iErrorCode errorCode = new iErrorCode();



            String content = String.Empty;



            iResponse<Unit> unit_res = GetPressureUnit();

            results.AddRange(unit_res.Content);

            if (!unit_res.IsCorrect)

            {

                return new iResponse<Pressure>(results, unit_res.ErrorCode, Pressure.Empty);

            }



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out errorCode, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String minRange = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(minRange) || minRange.Length < 1)

                    {

                        errorCode = iErrorCode.Fault2001;

                    }

                    else

                    {

                        minRange = minRange.Substring(1, minRange.Length - 1).Trim();


                        Double min = DataConverter.ICStringToDouble(minRange);

                        if (!Double.IsNaN(min))

                        {

                            return new iResponse<Pressure>(results, new Pressure(min, unit_res.Result));

                        }

                        errorCode = iErrorCode.Fault2001;

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<Pressure>(results, errorCode, Pressure.Empty);

        }
        #endregion



        #region IPressureUnitModifiable

        /// <summary>
        /// Sends Units?, drops the reply's first character and looks the rest up in unitList
        /// without changing case. Example: 'x KPA' gives kPa, while 'x kpa' finds no match.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()

        {

            String cmd = "Units?";

            List<iResult> results = new List<iResult>();

            String content = String.Empty;

            iErrorCode code = new iErrorCode();



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out code, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String UnitString = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(UnitString) || UnitString.Length < 1)

                    {

                        code = iErrorCode.Fault2001;

                    }

                    else

                    {

                        UnitString = UnitString.Substring(1, UnitString.Length - 1).Trim();

                        Unit unit = this.GetUnitFromXmasUnit(UnitString);

                        // An unmapped unit string returns at once with Fault2003 and
                        // PressureUnit.unknown, without retrying. An empty reply, by contrast,
                        // retries with Fault2001. Every pressure reader stops with this error code
                        // when the unit query fails.
                        if (!unit.IsEmpty())

                        {

                            return new iResponse<Unit>(results, unit);

                        }

                        else

                        {

                            code = iErrorCode.Fault2003;

                            return new iResponse<Unit>(results, code, Selbera.Domain.Mechanics.PressureUnit.unknown);

                        }

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<Unit>(results, code, Selbera.Domain.Mechanics.PressureUnit.unknown);

        }



        /// <summary>
        /// Converts the unit through unitList and sends 'Units ' plus that text once, without
        /// retry. A Unit not in the table maps to an empty string, so the command sent is just
        /// 'Units '.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)

        {

            List<iResult> results = new List<iResult>();



            String LockMode = this.GetUnitFromXmasUnit(unit);

            iResult res1 = base.Execute(new String[] {

                "Units " + LockMode

            });

            results.Add(res1);



            return new iResponse(results);

        }
        #endregion



        #region IPressureSetValueModifiable

        /// <summary>
        /// Reads the set point with Setpt?, tagged with the unit reported by Units?. Here the reply
        /// is upper-cased before parsing, which the other pressure readers do not do.
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()

        {

            String cmd = "Setpt?";

            List<iResult> results = new List<iResult>();



            iErrorCode errorCode = new iErrorCode();

            String content = String.Empty;



            iResponse<Unit> unit_res = GetPressureUnit();

            results.AddRange(unit_res.Content);

            if (!unit_res.IsCorrect)

            {

                return new iResponse<Pressure>(results, unit_res.ErrorCode, Pressure.Empty);

            }



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out errorCode, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String pressure = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(pressure) || pressure.Length < 1)

                    {

                        errorCode = iErrorCode.Fault2001;

                    }

                    else

                    {

                        pressure = pressure.Substring(1, pressure.Length - 1).Trim().ToUpper();



                        Double value = DataConverter.ICStringToDouble(pressure);

                        if (!Double.IsNaN(value))

                        {

                            return new iResponse<Pressure>(results, new Pressure(value, unit_res.Result));

                        }

                        errorCode = iErrorCode.Fault2001;

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<Pressure>(results, errorCode, Pressure.Empty);

        }



        /// <summary>
        /// Sends the set point and then 'Mode control' as two separate commands. The second is sent
        /// whatever the first returned, and both results go into the response. Only pressure.Value
        /// is sent, formatted by Double.ToString with the current culture; the Pressure's own unit
        /// is neither converted nor transmitted.
        /// </summary>
        public iResponse SetTargetPressure(Pressure pressure)

        {

            List<iResult> results = new List<iResult>();



            iResult res2 = base.Execute(new String[] 

                {   

                 "Setpt "+pressure.Value.ToString()

                    

                });

            results.Add(res2);



            iResult res3 = base.Execute(new String[] 

                {     

                 "Mode control" 

                });

            results.Add(res3);



            return new iResponse(results);

        }
        #endregion



        #region IPressureStableStateReadable

        /// <summary>
        /// Upper-cases the whole reply and checks for YES before NO, so a reply containing both
        /// reads as Stable. Any other text sets Fault3001 and retries. After the last attempt,
        /// PressureStableState.Unknown is returned with the last error code.
        /// </summary>
        public iResponse<PressureStableState> GetPressureStableState()

        {

            String cmd = "Stable?";

            List<iResult> results = new List<iResult>();

            iErrorCode errorCode = new iErrorCode();



            String content = String.Empty;



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out errorCode, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }

                    String IsStable = content.Replace("\r\n", String.Empty);

                    if (content.ToUpper().Contains("YES"))

                    {

                        return new iResponse<PressureStableState>(results, PressureStableState.Stable);

                    }

                    else if (content.ToUpper().Contains("NO"))

                    {

                        return new iResponse<PressureStableState>(results, PressureStableState.UnStable);

                    }

                    else

                    {

                        errorCode = iErrorCode.Fault3001;

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<PressureStableState>(results, errorCode, PressureStableState.Unknown);

        }



        /// <summary>
        /// Turns the state into a pass/fail response. Stable gives a response with no error code,
        /// UnStable gives Fault3003, and a failed read passes its own error code through.
        /// </summary>
        public iResponse IsPressureStable()

        {

            iResponse<PressureStableState> res = this.GetPressureStableState();

            if (res.IsCorrect)

            {

                if (res.Result == PressureStableState.Stable) return new iResponse(res.Content);

                return new iResponse(res.Content, iErrorCode.Fault3003);

            }

            else { return new iResponse(res.Content, res.ErrorCode); }

        }

        #endregion



        #region IPressureControlModeModifiable

        /// <summary>
        /// Sends Mode?, drops the reply's first character and matches the rest exactly and
        /// case-sensitively. Any text outside the four cases sets Fault3001 and retries, ending
        /// with PressureControlMode.Unknown.
        /// </summary>
        public iResponse<PressureControlMode> GetPressureControlMode()

        {

            List<iResult> results = new List<iResult>();

            iErrorCode code = new iErrorCode();



            String cmd = "Mode?";

            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);



                String content = String.Empty;

                if (base.AnalyseResult(out content, out code, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String mode = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(mode) || mode.Length < 1)

                    {

                        code = iErrorCode.Fault2001;

                    }

                    else

                    {

                        mode = mode.Substring(1, mode.Length - 1).Trim();

                        switch (mode)

                        {

                            // STANDBY and MEASURE both map to Measure, so a reader of this result
                            // cannot tell the two device states apart.
                            case "STANDBY": return new iResponse<PressureControlMode>(results, PressureControlMode.Measure);

                            case "MEASURE": return new iResponse<PressureControlMode>(results, PressureControlMode.Measure);

                            case "CONTROL": return new iResponse<PressureControlMode>(results, PressureControlMode.Control);

                            case "VENT": return new iResponse<PressureControlMode>(results, PressureControlMode.Vent);

                        }



                        code = iErrorCode.Fault3001;

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<PressureControlMode>(results, code, PressureControlMode.Unknown);

        }



        /// <summary>
        /// Sends 'Mode ' followed by measure, control or vent in lower case, once, with no reply
        /// check. Any other mode leaves modestr empty, so the command becomes 'Mode '.
        /// </summary>
        public iResponse SetPressureControlMode(PressureControlMode mode)

        {

            List<iResult> results = new List<iResult>();



            string modestr = string.Empty;

            if (mode == PressureControlMode.Measure)

            {

                modestr = "measure";

            }

            else if (mode == PressureControlMode.Control)

            {

                modestr = "control";

            }

            else if (mode == PressureControlMode.Vent)

            {

                modestr = "vent";

            }



            iResult res2 = base.Execute(new String[] {

                "Mode " + modestr});

            results.Add(res2);



            return new iResponse(results);

        }



        /// <summary>
        /// ChangeToPressureControl sends 'Mode control' and ChangeToPressureMeasure sends 'Mode
        /// measure'. SetTargetPressure also sends 'Mode control' after its set point.
        /// </summary>
        public iResponse ChangeToPressureControl()

        {

            return this.SetPressureControlMode(PressureControlMode.Control);

        }



        public iResponse ChangeToPressureMeasure()

        {

            return this.SetPressureControlMode(PressureControlMode.Measure);

        }
        #endregion



        #region IPressureTypeModifiable

        /// <summary>
        /// Drops the reply's first character and upper-cases the rest, so gauge and absolute match
        /// in any case. When attempts run out, it returns PressureType.Gauge together with the
        /// error code, so callers must check IsCorrect rather than rely on Result.
        /// </summary>
        public iResponse<PressureType> GetPressureType()

        {

            List<iResult> results = new List<iResult>();

            iErrorCode code = new iErrorCode();



            String cmd = "Ptype?";

            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);



                String content = String.Empty;

                if (base.AnalyseResult(out content, out code, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String type = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(type) || type.Length < 1)

                    {

                        code = iErrorCode.Fault2001;

                    }

                    else

                    {

                        type = type.Substring(1, type.Length - 1).Trim().ToUpper();

                        switch (type)

                        {

                            case "GAUGE": return new iResponse<PressureType>(results, PressureType.Gauge);

                            case "ABSOLUTE": return new iResponse<PressureType>(results, PressureType.Absolute);

                        }



                        code = iErrorCode.Fault3001;

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<PressureType>(results, code, PressureType.Gauge);

        }



        /// <summary>
        /// Sends 'Ptype GAUGE' or 'Ptype ABSOLUTE' once; any other value sends 'Ptype '.
        /// </summary>
        public iResponse SetPressureType(PressureType type)

        {

            List<iResult> results = new List<iResult>();



            String modestr = String.Empty;

            if (type == PressureType.Gauge)

            {

                modestr = "GAUGE";

            }

            else if (type == PressureType.Absolute)

            {

                modestr = "ABSOLUTE";

            }



            iResult res2 = base.Execute(new String[] {

                "Ptype " + modestr});

            results.Add(res2);



            return new iResponse(results);

        }



        /// <summary>
        /// Sends the bare Vent command once. SetPressureControlMode(Vent) sends the different
        /// string 'Mode vent' instead.
        /// </summary>
        public iResponse Vent()

        {

            List<iResult> results = new List<iResult>();



            iResult res2 = base.Execute(new String[] {

                "Vent"});

            results.Add(res2);



            return new iResponse(results);

        }



        /// <summary>
        /// Same order and early exit as GetPressureRange, but over the control limits: UpperLimit?
        /// first, then LowerLimit?, combined as (min, max).
        /// </summary>
        public iResponse<PressureRange> GetSetPointLimitPressureRange()

        {

            List<iResult> results = new List<iResult>();



            iErrorCode errorCode = new iErrorCode();

            String content = String.Empty;



            iResponse<Pressure> res_maxRange = GetPressureControlRangeMax();

            results.AddRange(res_maxRange.Content);

            if (!res_maxRange.IsCorrect)

            {

                return new iResponse<PressureRange>(results, res_maxRange.ErrorCode, PressureRange.Empty);

            }



            iResponse<Pressure> res_minRange = GetPressureControlRangeMin();

            results.AddRange(res_minRange.Content);

            if (!res_minRange.IsCorrect)

            {

                return new iResponse<PressureRange>(results, res_minRange.ErrorCode, PressureRange.Empty);

            }



            return new iResponse<PressureRange>(results, new PressureRange(res_minRange.Result, res_maxRange.Result));

        }



        /// <summary>
        /// Reads UpperLimit? in the current unit; the body otherwise matches GetPressureRangeMax.
        /// </summary>
        public iResponse<Pressure> GetPressureControlRangeMax()

        {

            String cmd = "UpperLimit?";

            List<iResult> results = new List<iResult>();

            iErrorCode errorCode = new iErrorCode();



            String content = String.Empty;



            iResponse<Unit> unit_res = GetPressureUnit();

            results.AddRange(unit_res.Content);

            if (!unit_res.IsCorrect)

            {

                return new iResponse<Pressure>(results, unit_res.ErrorCode, Pressure.Empty);

            }



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out errorCode, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String maxRange = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(maxRange) || maxRange.Length < 1)

                    {

                        errorCode = iErrorCode.Fault2001;

                    }

                    else

                    {

                        maxRange = maxRange.Substring(1, maxRange.Length - 1).Trim();


                        Double max = DataConverter.ICStringToDouble(maxRange);

                        if (!Double.IsNaN(max))

                        {

                            return new iResponse<Pressure>(results, new Pressure(max, unit_res.Result));

                        }

                        errorCode = iErrorCode.Fault2001;

                    }

                }


                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<Pressure>(results, errorCode, Pressure.Empty);

        }



        /// <summary>
        /// Reads LowerLimit? in the current unit; the body otherwise matches GetPressureRangeMin.
        /// </summary>
        public iResponse<Pressure> GetPressureControlRangeMin()

        {

            String cmd = "LowerLimit?";

            List<iResult> results = new List<iResult>();

            iErrorCode errorCode = new iErrorCode();



            String content = String.Empty;



            iResponse<Unit> unit_res = GetPressureUnit();

            results.AddRange(unit_res.Content);

            if (!unit_res.IsCorrect)

            {

                return new iResponse<Pressure>(results, unit_res.ErrorCode, Pressure.Empty);

            }



            int retryTimes = 0;

            while (true)

            {

                var res = base.Execute(new String[] { cmd });

                results.Add(res);

                if (base.AnalyseResult(out content, out errorCode, res))

                {

                    if (content.Contains(cmd))

                    {

                        content = content.Replace(cmd, "");

                    }



                    String minRange = content.Replace("\r\n", String.Empty);

                    if (String.IsNullOrEmpty(minRange) || minRange.Length < 1)

                    {

                        errorCode = iErrorCode.Fault2001;

                    }

                    else

                    {

                        minRange = minRange.Substring(1, minRange.Length - 1).Trim();


                        Double min = DataConverter.ICStringToDouble(minRange);

                        if (!Double.IsNaN(min))

                        {

                            return new iResponse<Pressure>(results, new Pressure(min, unit_res.Result));

                        }

                        errorCode = iErrorCode.Fault2001;

                    }

                }



                retryTimes++;

                if (retryTimes > this.RetryCount) break;

                Thread.Sleep(this.RetryTimeSpan);

            }



            return new iResponse<Pressure>(results, errorCode, Pressure.Empty);

        }
        #endregion



        #region ICommandable

        /// <summary>
        /// Reports the device as present only when the ID? reply parses and the joined first two
        /// fields contain MENSOR in upper case. Any parse or communication failure returns false
        /// rather than an error.
        /// </summary>
        public override Boolean IsExist()

        {

            iResponse<String> res = GetDevType();

            if (res.IsCorrect)

            {

                if (!String.IsNullOrEmpty(res.Result) && res.Result.ToUpper().Contains("MENSOR")) return true;

                else return false;

            }

            else return false;

        }



        /// <summary>
        /// On success, stores the GetDevType text in Name and returns it. On failure, returns an
        /// empty string and leaves Name unchanged.
        /// </summary>
        public override string GetName()

        {

            iResponse<String> res = GetDevType();

            if (res.IsCorrect)

            {

                this.Name = res.Result;

                return res.Result;

            }

            else return String.Empty;

        }



        /// <summary>
        /// On success, stores the third ID? field in SN and returns it. On failure, returns an
        /// empty string and leaves SN unchanged.
        /// </summary>
        public override string GetSN()

        {

            iResponse<String> res = GetSerialNumber();

            if (res.IsCorrect)

            {

                this.SN = res.Result;

                return res.Result;

            }

            else return String.Empty;

        }



        /// <summary>
        /// Reverse lookup from device text to Unit, used by GetPressureUnit. ContainsValue and
        /// FirstOrDefault each scan the table, and because the values are distinct the first match
        /// is the only one. Unmatched text returns Unit.unknown.
        /// </summary>
        public Unit GetUnitFromXmasUnit(string unit)

        {

            if (this.unitList.ContainsValue(unit)) return this.unitList.FirstOrDefault(t => t.Value == unit).Key;

            else return Unit.unknown;

        }



        /// <summary>
        /// Forward lookup used by SetPressureUnit; a Unit not in the table returns an empty string.
        /// </summary>
        public string GetUnitFromXmasUnit(Unit unit)

        {

            if (this.unitList.ContainsKey(unit)) return this.unitList[unit];

            else return "";

        }

        #endregion

    }

}
