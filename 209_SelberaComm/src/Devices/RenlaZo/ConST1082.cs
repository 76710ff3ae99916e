/*
 * Drives a pressure controller over a serial or network link using short text commands such as
 * MPV, ORAN, OCONT and CSV, and turns each reply into pressure, range, unit, voltage, switch or
 * status values wrapped in iResponse objects. Most public methods follow one retry loop: send a
 * command through the base class's Execute, parse the reply with base.AnalyseResult, and validate
 * the fields. The method then either returns at once or waits RetryTimeSpan and retries, stopping
 * once more than RetryCount failures have been counted. Every attempt's raw iResult is gathered in
 * a list that is handed back in the response, whether the call succeeds or fails. Some commands go
 * through Execute with an RWMark and a command name; others are built by hand as ISO-8859-1 byte
 * frames ending in a NUL and sent as iBinaryCommand. Several readers share the single OCONT:3
 * status reply and differ only in which fields they take from it.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Device.RenlaZo.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Devices.RenlaZo.Data;
using HartFunctionValue = Selbera.Comm.Data.ValsaRel.HartFunctionValue;
using SwitchTriggerValue = Selbera.Comm.Data.ValsaRel.SwitchTriggerValue;
using UnitIDConverter = Selbera.Comm.Data.ValsaRel.UnitIDConverter;
using RWMark = Selbera.Comm.Commander.ConST.RWMark;

namespace Selbera.Comm.Devices.RenlaZo
{
    /// <summary>
    /// Implements the listed capability interfaces by issuing commands through ConSTBaseDevice.
    /// Beyond the base, the only instance state touched here is the cached range behind
    /// PressureRange, plus the Name and SN values refreshed by GetName and GetSN.
    /// </summary>
    public class ConST1082 : ConSTBaseDevice, 
        IVersionReadable, IVersionStringReadable, IDevTypeModifiable, 
        ISerialNumberModifiable, IResettable,
        IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable, IPressureZeroable,
        IPressureSetValueModifiable, IPressureStableStateReadable, IPressureControlModeModifiable,
        IMeasureValueReadable_mV, IKeyboardLockable,
        IPressureControllerDataReadable_AllData, 
        IMeasureValueReadable, I24VStateChangable, 
        IMeasureValueReadable_Switch, IStepPressureController
    {

        #region 构造方法

        public ConST1082(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends with this call, after the base constructor has run. That way
            // the default settings, the name, the IsOneCharAddress flag and the ISO-8859-1
            // encoding are set before any command is sent.
            ConstructDefaultInfo();
        }

        public ConST1082(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public ConST1082(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Passes 38400 baud, 8 data bits, one stop bit and no parity to the base.
        /// ConstructDefaultInfo then registers a separate default of 4800 baud and two stop bits
        /// through SetDefaultDeviceCommSettings.
        /// </summary>
        public ConST1082(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 38400, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public ConST1082(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public ConST1082(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        #region 构造辅助方法
        /// <summary>
        /// Shared constructor tail: records 4800 baud, 8 data bits, two stop bits and no parity as
        /// the default settings, fixes the name and sets IsOneCharAddress on the base.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true,
                4800, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None));

            this.Name = "ConST1082";
            base.IsOneCharAddress = true;

            // ISO-8859-1 maps each character from 0 to 255 to exactly one byte, so lead characters
            // such as 0x81 and 0xff in the hand-built frames below are encoded as single bytes.
            // SetCommSettings is called afterwards so the modified settings object is applied to
            // the client.
            this.CommInstance.Settings.Encoding = Encoding.GetEncoding("iso-8859-1");
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }
        #endregion

        #region 读取版本信息方法

        /// <summary>
        /// Reads OVER, converts the text with iAnalyzer.SELVENOVersionToiVersion and checks the
        /// prefix for 1082. A reply that parses but names another model returns at once with
        /// Fault3001 and the parsed version, without retrying; only parse failures are retried.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            string vercmd = "OVER";
            List<iResult> results = new List<iResult>();
            string strVersion = string.Empty;
            iErrorCode errcode = new iErrorCode();

            // cnt counts failed attempts. With RetryCount 2, the command is sent up to three
            // times: cnt becomes 1, 2, then 3, and the loop breaks when cnt reaches 3.
            // RetryTimeSpan is slept only between attempts, never after the last one.
            int cnt = 0;
            while (true)
            {
                // Execute receives only the mark and the bare command name here, unlike the byte
                // frames built by hand in later methods.
                iResult result = this.Execute(RWMark.Read, vercmd);

                results.Add(result);
                // The 4, 3 pair is used for every single-field reply in this class, such as OTYPE,
                // OCODE and the OK acknowledgements of the setters.
                if (base.AnalyseResult(out strVersion, out errcode, result, vercmd, 4, 3))
                {
                    iVersion v = iAnalyzer.SELVENOVersionToiVersion(strVersion);
                    if (isConST1082(v.Prefix))
                        return new iResponse<iVersion>(results, v);
                    else
                        return new iResponse<iVersion>(results, iErrorCode.Fault3001, v);
                }
                else
                    cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            // After the retries run out, the error from the last AnalyseResult call is returned
            // together with iVersion.Empty.
            return new iResponse<iVersion>(results, errcode, iVersion.Empty);
        }

        /// <summary>
        /// Same OVER exchange as GetiVersion, but returns the raw version text with no model check;
        /// IsExist relies on this method to probe the device.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            string vercmd = "OVER";
            List<iResult> results = new List<iResult>();
            string strVersion = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, vercmd);

                results.Add(result);
                if (base.AnalyseResult(out strVersion, out errcode, result, vercmd, 4, 3))
                    return new iResponse<string>(results, strVersion);
                else
                    cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            // On failure, the string is whatever the last AnalyseResult call wrote into
            // strVersion, returned alongside its error code.
            return new iResponse<string>(results, errcode, strVersion);
        }

        /// <summary>
        /// Reads the model string with OTYPE through the RWMark path; GetName calls this and copies
        /// a successful result into Name.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            string vercmd = "OTYPE";
            List<iResult> results = new List<iResult>();
            string strVersion = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, vercmd);

                results.Add(result);
                if (base.AnalyseResult(out strVersion, out errcode, result, vercmd, 4, 3))
                    return new iResponse<string>(results, strVersion);
                else
                    cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<string>(results, errcode, strVersion);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so a direct call on ConST1082 is a compile
        /// error; the body only returns a default iResponse.
        /// </summary>
        [System.Obsolete("ConST1082不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            return new iResponse();
        }

        /// <summary>
        /// Reads OCODE; GetCode, and through it GetSN, route here.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            string numcmd = "OCODE";
            List<iResult> results = new List<iResult>();
            string strNumber = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, numcmd);

                results.Add(result);
                if (base.AnalyseResult(out strNumber, out errcode, result, numcmd, 4, 3))
                    return new iResponse<string>(results, strNumber);
                else
                    cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<string>(results, errcode, strNumber);
        }

        /// <summary>
        /// Same compile-time block as SetDevType.
        /// </summary>
        [System.Obsolete("ConST1082不可设置设备编号", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }

        #endregion

        #region IResetable 实现

        /// <summary>
        /// Sends CPINIT as a write. A reply that parses but lacks OK counts as a refusal with
        /// Fault3002 and is retried just like a transport failure.
        /// </summary>
        public iResponse Reset()
        {
            const string cmd = "CPINIT";
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd);

                results.Add(result);
                string reInfo = string.Empty;
                if (base.AnalyseResult(out reInfo, out errcode, result, cmd, 4, 3))
                {
                    // Contains is a substring test, so reply text that includes OK anywhere counts
                    // as success.
                    if (reInfo.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        #endregion

        #region 压力值读取及控制相关方法

        /// <summary>
        /// Reads MPV and expects two fields, value then unit. Both must parse: a non-numeric value
        /// or an unrecognised unit sets Fault3001 and the read is repeated.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            const string cmd = "MPV";
            List<iResult> results = new List<iResult>();
            iErrorCode errcode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult result = Execute(RWMark.Read, cmd);

                results.Add(result);
                // The empty array is only a placeholder, because AnalyseResult assigns ps through
                // its out parameter.
                string[] ps = new string[0];
                // The trailing 2 matches the two entries of ps read below, ps[0] and ps[1].
                if (base.AnalyseResult(out ps, out errcode, result, cmd, 5, 3, 2))
                {
                    double v = double.NaN;
                    if (iAnalyzer.ICStringToDouble(ps[0], out v))
                    {
                        if (PressureUnit.IsUnit(ps[1]))
                            return new iResponse<Pressure>(results, new Pressure(v, PressureUnit.Parse(ps[1])));
                        else
                            errcode = iErrorCode.Fault3001;
                    }
                    else
                    {
                        errcode = iErrorCode.Fault3001;
                    }
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            // The failure response is built without a Pressure, so the error code must be checked
            // before Result is used.
            return new iResponse<Pressure>(results, errcode);
        }

        /// <summary>
        /// Reads ORAN as a hand-built frame led by the character 0xff, expecting minimum, maximum
        /// and unit as three fields. The PressureRange property calls this method to fill its
        /// cache.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            string cmd = "ORAN";
            List<iResult> results = new List<iResult>();
            iErrorCode errcode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                // The frame is rebuilt on each pass: the lead character, then :R:ORAN, then a
                // terminating NUL, one byte per character.
                byte[] prefixes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN\0", (char)0xff));
                iResult result = base.Execute(new iBinaryCommand(prefixes));

                results.Add(result);
                string[] ps = new string[0];

                if (base.AnalyseResult(out ps, out errcode, result, cmd, 6, 3, 3))
                {
                    bool flag = true;
                    double min = double.NaN, max = double.NaN;
                    // The || operator short-circuits, so max is parsed only when min succeeded.
                    // Any failing check leaves flag false, and the range is discarded with
                    // Fault3001. For example, fields "0", "700" and "kPa" become a 0 to 700 kPa
                    // range if kPa is a known unit.
                    if (!iAnalyzer.ICStringToDouble(ps[0], out min) || !iAnalyzer.ICStringToDouble(ps[1], out max))
                        flag = false;
                    if (!PressureUnit.IsUnit(ps[2]))
                        flag = false;

                    if (flag)
                        return new iResponse<PressureRange>(results, new PressureRange(min, max, PressureUnit.Parse(ps[2])));
                    else
                        errcode = iErrorCode.Fault3001;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(results, errcode);
        }

        /// <summary>
        /// Sends the same ORAN query through the RWMark path instead of a hand-built frame, and
        /// parses the reply exactly as GetPressureRange does.
        /// </summary>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            string cmd = "ORAN";
            List<iResult> results = new List<iResult>();
            iErrorCode errcode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, cmd);

                results.Add(result);
                string[] ps = new string[0];
                if (base.AnalyseResult(out ps, out errcode, result, cmd, 6, 3, 3))
                {
                    bool flag = true;
                    double min = double.NaN, max = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(ps[0], out min) || !iAnalyzer.ICStringToDouble(ps[1], out max))
                        flag = false;
                    if (!PressureUnit.IsUnit(ps[2]))
                        flag = false;

                    if (flag)
                        return new iResponse<PressureRange>(results, new PressureRange(min, max, PressureUnit.Parse(ps[2])));
                    else
                        errcode = iErrorCode.Fault3001;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(results, errcode);
        }

        /// <summary>
        /// Takes the unit from the OCONT:3 status reply rather than from a dedicated query; the 13,
        /// 4 pair selects one field of that reply.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            string cmd = "OCONT";
            List<iResult> results = new List<iResult>();
            string s = string.Empty;
            iErrorCode errcode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                // Every OCONT reader in this class sends OCONT:3 with RWMark.Write, including the
                // ones that only read.
                iResult result = this.Execute(RWMark.Write, cmd + ":3");
                results.Add(result);
                if (base.AnalyseResult(out s, out errcode, result, cmd, 13, 4))
                {
                    if (PressureUnit.IsUnit(s))
                    {
                        return new iResponse<Unit>(results, PressureUnit.Parse(s));
                    }
                    else
                        errcode = iErrorCode.Fault3001;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            // On failure, PressureUnit.unknown is still supplied as the result value.
            return new iResponse<Unit>(results, errcode, PressureUnit.unknown);
        }

        /// <summary>
        /// Looks up the unit ID in UnitIDConverter.UnitStringDictionary first. A unit missing from
        /// the table returns Fault4000 at once, with an empty result list and nothing sent.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> results = new List<iResult>();

            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();
            string unitID = string.Empty;
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
                unitID = UnitIDConverter.UnitStringDictionary[unit];
            else
                return new iResponse(results, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                // Writes OUNIT:<id> in a frame led by 0x81. The reply is checked under the name
                // OUNIT with the usual 4, 3 pair and the OK test.
                byte[] cmd = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:OUNIT:{1}\0", (char)0x81, unitID));
                iResult result = base.Execute(new iBinaryCommand(cmd));

                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, "OUNIT", 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Sends OZERO with no argument in a 0x81-led frame. Success needs OK in the reply;
        /// otherwise the result is Fault3002 and a retry.
        /// </summary>
        public iResponse PressureZero()
        {
            List<iResult> results = new List<iResult>();

            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                byte[] cmd = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:W:OZERO\0", (char)0x81));
                iResult result = base.Execute(new iBinaryCommand(cmd));

                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, "OZERO", 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Reads the set point from OCONT:3 as a value and unit pair. The call uses the arguments
        /// 13, 7, 2, where GetMeasureValue uses 13, 5, 2 on the same reply.
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()
        {
            string targetCmd = "OCONT";
            List<iResult> results = new List<iResult>();
            string[] ps = new string[0];
            iErrorCode errcode = new iErrorCode();
            Pressure result;
            result = new Pressure();

            int cnt = 0;
            while (true)
            {
                iResult result2 = this.Execute(RWMark.Write, targetCmd + ":3");
                results.Add(result2);

                if (base.AnalyseResult(out ps, out errcode, result2, targetCmd, 13, 7, 2))
                {
                    double v = double.NaN;
                    if (iAnalyzer.ICStringToDouble(ps[0], out v))
                    {
                        if (PressureUnit.IsUnit(ps[1]))
                        {
                            result = new Pressure(v, PressureUnit.Parse(ps[1]));
                            return new iResponse<Pressure>(results, result);
                        }
                        else
                            errcode = iErrorCode.Fault3001;
                    }
                    else
                        errcode = iErrorCode.Fault3001;
                }

                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            // result still holds the default Pressure created above, because a parsed value is
            // assigned only just before a successful return.
            return new iResponse<Pressure>(results, errcode, result);
        }

        /// <summary>
        /// Writes CSV:&lt;value&gt;:&lt;unitID&gt;, with the value formatted by
        /// DataConverter.DoubleToICString and the unit mapped through UnitIDConverter. The unit
        /// lookup happens once before the loop, so an unmapped unit yields Fault4000 without any
        /// I/O.
        /// </summary>
        public iResponse SetTargetPressure(Pressure p)
        {
            const string cmd = "CSV";
            List<iResult> results = new List<iResult>();

            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();
            string unitID = string.Empty;
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(p.Unit))
                unitID = UnitIDConverter.UnitStringDictionary[p.Unit];
            else
                return new iResponse(results, iErrorCode.Fault4000);

            int cnt = 0;
            while (true)
            {
                // For a Pressure of 100 in a mapped unit, the text sent is CSV:, then the
                // formatted 100, then a colon and that unit's ID.
                iResult result = this.Execute(RWMark.Write, cmd + ":" + DataConverter.DoubleToICString(p.Value) + ":" + unitID);

                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Reads one field of OCONT:3 with argument 10. "0" maps to Unstable and "1" to Stable; any
        /// other text sets Fault3001 and retries.
        /// </summary>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            string cmd = "OCONT";
            List<iResult> results = new List<iResult>();
            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd + ":3");
                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, cmd, 13, 10))
                {
                    switch (str)
                    {
                        case "0": return new iResponse<PressureStableState>(results, PressureStableState.Unstable); 
                        case "1": return new iResponse<PressureStableState>(results, PressureStableState.Stable);
                        default: errcode = iErrorCode.Fault3001; break;
                    }
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            // On failure, the result is -1 cast to PressureStableState, a value the mapping above
            // never returns.
            return new iResponse<PressureStableState>(results, errcode, (PressureStableState)(-1));
        }

        /// <summary>
        /// Collapses the stable state into pass or fail: Stable passes, Unstable becomes Fault3003,
        /// and a failed read forwards its own error. The raw exchanges in Content are carried over
        /// in every case.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> result = GetPressureStableState();
            if (result.IsCorrect)
                if (result.Result == PressureStableState.Stable)
                    return new iResponse(result.Content);
                else
                    return new iResponse(result.Content, iErrorCode.Fault3003);
            else
                return new iResponse(result.Content, result.ErrorCode);
        }

        /// <summary>
        /// Reads the field at argument 11 of OCONT:3: "0" maps to Measure and "1" to Control. On
        /// failure, the result is -1 cast to the enum.
        /// </summary>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            string cmd = "OCONT";
            List<iResult> results = new List<iResult>();
            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd + ":3");
                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, cmd, 13, 11))
                {
                    switch (str)
                    {
                        case "0": return new iResponse<PressureControlMode>(results, PressureControlMode.Measure); 
                        case "1": return new iResponse<PressureControlMode>(results, PressureControlMode.Control);
                        default: errcode = iErrorCode.Fault3001; break;
                    }
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<PressureControlMode>(results, errcode, (PressureControlMode)(-1));
        }

        /// <summary>
        /// Sends CSTDY with ((int)mode) as text, so the enum's underlying number is what the device
        /// receives. The reply must contain OK.
        /// </summary>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            string cmd = "CSTDY";
            List<iResult> results = new List<iResult>();
            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd + ":" + ((int)mode).ToString());

                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        public iResponse ChangeToPressureControl()
        {
            return SetPressureControlMode(PressureControlMode.Control);
        }

        public iResponse ChangeToPressureMeasure()
        {
            return SetPressureControlMode(PressureControlMode.Measure);
        }

        #endregion

        #region 电测量相关方法

        /// <summary>
        /// Reads the electrical value and unit from OCONT:3 with arguments 5 and 2. It requires a
        /// voltage unit and converts the reading to millivolts with ToUnit before returning, so a
        /// reading in volts comes back rescaled.
        /// </summary>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            string cmd = "OCONT";
            List<iResult> results = new List<iResult>();
            string[] ps = new string[0];
            iErrorCode errcode = new iErrorCode();
            Voltage result;
            result = new Voltage();
            int cnt = 0;
            while (true)
            {
                iResult result2 = this.Execute(RWMark.Write, cmd + ":3");
                results.Add(result2);

                if (base.AnalyseResult(out ps, out errcode, result2, cmd, 13, 5, 2))
                {
                    double v = double.NaN;
                    if (iAnalyzer.ICStringToDouble(ps[0], out v))
                    {
                        if (VoltageUnit.IsUnit(ps[1]))
                        {
                            result = new Voltage(v, VoltageUnit.Parse(ps[1]));
                            return new iResponse<Voltage>(results, result.ToUnit(VoltageUnit.mV));
                        }
                        else
                            errcode = iErrorCode.Fault3001;
                    }
                    else
                        errcode = iErrorCode.Fault3001;
                }

                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            // On failure, the default Voltage created above is returned without conversion.
            return new iResponse<Voltage>(results, errcode, result);
        }

        /// <summary>
        /// Reads the same two fields as GetMeasureValue_mV but checks no unit. The unit text is
        /// kept as given in ValueAndUnit, which lets GetMeasureValue_Switch see non-electrical
        /// units such as SW.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            string cmd = "OCONT";
            List<iResult> results = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd + ":3");
                results.Add(result);
                string[] ps = new string[0];
                if (base.AnalyseResult(out ps, out errcode, result, cmd, 13, 5, 2))
                {
                    double v = double.NaN;
                    if (iAnalyzer.ICStringToDouble(ps[0], out v))
                        return new iResponse<ValueAndUnit>(results, new ValueAndUnit(v, ps[1]));
                    else
                        errcode = iErrorCode.Fault3001;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<ValueAndUnit>(results, errcode);
        }

        /// <summary>
        /// Reads the measured value as a switch: the unit must equal SW exactly, 0.0 means Close
        /// and 1.0 means Open, and any other value or unit is Fault3001. This method does not retry
        /// itself; the retries happen inside GetMeasureValue.
        /// </summary>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            iResponse<ValueAndUnit> result = GetMeasureValue();
            if (!result.IsCorrect)
                return new iResponse<OpenCloseState>(result.Content, result.ErrorCode);
            else if (result.Result.Unit != "SW")
                return new iResponse<OpenCloseState>(result.Content, iErrorCode.Fault3001);
            else if (result.Result.Value == 0.0)
                return new iResponse<OpenCloseState>(result.Content, OpenCloseState.Close);
            else if (result.Result.Value == 1.0)
                return new iResponse<OpenCloseState>(result.Content, OpenCloseState.Open);
            else
                return new iResponse<OpenCloseState>(result.Content, iErrorCode.Fault3001);
        }
        #endregion

        #region 键盘锁定方法

        /// <summary>
        /// Sends OLOCK with one argument: Open sends "0" and every other state sends "1". So
        /// LockKeyboard, which passes Close, writes 1, and UnlockKeyboard writes 0.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            const string cmd = "OLOCK";

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd, new string[] { (state == OpenCloseState.Open ? "0" : "1") });

                results.Add(result);
                string str = string.Empty;
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }
        #endregion


        /// <summary>
        /// Reads the whole OCONT:3 reply in one exchange and unpacks ten fields into a
        /// PressureControllerData_AllData. This call passes its own iPolicy, built from 1000, 200,
        /// 1 and a one-element char array holding '\0'; the other Execute calls here pass none.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            string cmd = "OCONT";
            List<iResult> results = new List<iResult>();
            string[] ps = new string[0];
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(new iPolicy(1000, 200, 1, new char[1]), RWMark.Write, cmd + ":3");
                results.Add(result);

                // In the other OCONT readers, the middle argument is always 3 above the ps index
                // used here. The unit read at 4 is ps[1], the electrical value at 5 is ps[2], the
                // target at 7 is ps[4], the stable state at 10 is ps[7] and the mode at 11 is
                // ps[8]. ps[6] is not read.
                if (base.AnalyseResult(out ps, out errcode, result, cmd, 13, 3, 10))
                {
                    // flag tracks only the numeric and unit parses. Unknown stable, mode or busy
                    // codes never clear it, so the record is still returned with those fields set
                    // to -1 or to busy.
                    bool flag = true;
                    PressureControllerData_AllData data = PressureControllerData_AllData.Empty;
                    double cp = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(ps[0], out cp))
                        flag = false;
                    Unit cu = Unit.unknown;
                    if(!PressureUnit.TryParse(ps[1], out cu))
                        flag = false;
                    // The Pressure is built even when parsing failed, holding NaN or Unit.unknown;
                    // the record is discarded later only if flag is false.
                    data.CurrentPressure = new Pressure(cp, cu);
                    // The electrical unit is copied as raw text without validation.
                    // ElectricalValue is assigned only when ps[2] parses.
                    data.ElectricalUnit = ps[3];

                    double ev = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(ps[2], out ev))
                        flag = false;
                    else
                        data.ElectricalValue = ev;
                    double tp = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(ps[4], out tp))
                        flag = false;
                    Unit tu = Unit.unknown;
                    if (!PressureUnit.TryParse(ps[5], out tu))
                        flag = false;
                    data.TargetPressure = new Pressure(tp, tu);

                    if (ps[7] == "0")
                        data.StableState = PressureStableState.Unstable;
                    else if (ps[7] == "1")
                        data.StableState = PressureStableState.Stable;
                    else
                        data.StableState = (PressureStableState)(-1);

                    if (ps[8] == "0")
                        data.ControlMode = PressureControlMode.Measure;
                    else if (ps[8] == "1")
                        data.ControlMode = PressureControlMode.Control;
                    else
                        data.ControlMode = (PressureControlMode)(-1);

                    // IsError is set to false for every decoded reply.
                    data.IsError = false;

                    // Only "0" yields not busy; "1" and any unrecognised text both set IsBusy to
                    // true.
                    if (ps[9] == "0")
                        data.IsBusy = false;
                    else if (ps[9] == "1")
                        data.IsBusy = true;
                    else 
                        data.IsBusy = true;

                    if (flag)
                        return new iResponse<PressureControllerData_AllData>(results, data);
                    else
                        errcode = iErrorCode.Fault3001;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<PressureControllerData_AllData>(results, errcode);
        }

        /// <summary>
        /// Backing field for the PressureRange property; it starts as the type's default and is
        /// filled on first read.
        /// </summary>
        private PressureRange _PressureRange;
        /// <summary>
        /// On each read, the getter calls the type's static IsEmpty on the cache. While the cache
        /// is empty, it queries GetPressureRange and stores the response's Result. Once a non-empty
        /// range is stored, later reads return it without I/O, so a range change on the device is
        /// not seen here.
        /// </summary>
        public PressureRange PressureRange
        {
            get 
            {
                if (PressureRange.IsEmpty(this._PressureRange))
                {
                    this._PressureRange = this.GetPressureRange().Result;
                }
                return this._PressureRange; 
            }
        }

        /// <summary>
        /// Writes CPSTEP with the step value, formatted by DataConverter.DoubleToICString, as the
        /// only argument; CPADD and CPDEC below carry no value.
        /// </summary>
        public iResponse SetStepValue(double stepValue)
        {
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            const string cmd = "CPSTEP";

            int cnt = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd, new string[] { DataConverter.DoubleToICString(stepValue) });

                results.Add(result);
                string str = string.Empty;
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Sends CPADD with no argument and requires OK in the reply.
        /// </summary>
        public iResponse StepAddPressure()
        {
            string cmd = string.Empty;

            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            cmd = "CPADD";
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd);

                results.Add(result);
                string str = string.Empty;
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            // Reached only after every attempt failed. The last error code is passed through
            // InchingErrorCode.ParseOnePiston before it is returned; the other setters return
            // their code unchanged.
            errcode = InchingErrorCode.ParseOnePiston(errcode);
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Mirror of StepAddPressure using CPDEC, with the same final error translation.
        /// </summary>
        public iResponse StepLessPressure()
        {
            string cmd = string.Empty;

            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            cmd = "CPDEC";
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, cmd);

                results.Add(result);
                string str = string.Empty;
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            
            errcode = InchingErrorCode.ParseOnePiston(errcode);
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Alias for GetSerialNumber; GetSN goes through here.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return this.GetSerialNumber();
        }

        /// <summary>
        /// Writes MCONE with item.ToString() as the argument, so the string form is sent, whereas
        /// Set24VState, SetHartFunctionItem and SetSwitchWorkType send integer values.
        /// </summary>
        public iResponse SetMeasureItem(MeasureItem item)
        {
            List<iResult> results = new List<iResult>();
            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                byte[] cmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:W:MCONE:{1}\0", (char)0x81, item.ToString()));
                iResult result = this.Execute(new iBinaryCommand(cmd));

                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, "MCONE", 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Writes O24V with the state's integer value in a 0x81-led frame; Open24V and Close24V are
        /// wrappers with a fixed argument.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            List<iResult> results = new List<iResult>();
            string str = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                byte[] cmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:W:O24V:{1}\0", (char)0x81, ((int)state).ToString()));
                iResult result = this.Execute(new iBinaryCommand(cmd));

                results.Add(result);
                if (base.AnalyseResult(out str, out errcode, result, "O24V", 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        public iResponse Open24V()
        {
            return this.Set24VState(Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return this.Set24VState(Power24VState.Close);
        }

        /// <summary>
        /// Writes HARTSW with the item's integer value in a 0x81-led frame; the reply is checked
        /// under the name HARTSW and must contain OK.
        /// </summary>
        public iResponse SetHartFunctionItem(HartFunctionItem item)
        {
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            const string cmd = "HARTSW";

            int cnt = 0;
            while (true)
            {
                byte[] binaryCmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:W:HARTSW:{1}\0", (char)0x81, ((int)item).ToString()));
                iResult result = this.Execute(new iBinaryCommand(binaryCmd));

                results.Add(result);
                string str = string.Empty;
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Reads MVAL and fills the Transmitter and Calibration value and unit pairs. The reply is
        /// first parsed as four separate fields. If that fails with Fault2001, it is parsed again
        /// as three fields, where the middle field holds the transmitter unit and the calibration
        /// value separated by spaces.
        /// </summary>
        public iResponse<HartFunctionValue> GetHartFunctionValue()
        {
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            HartFunctionValue result = HartFunctionValue.Empty;

            const string cmd = "MVAL";

            int cnt = 0;
            while (true)
            {
                byte[] binaryCmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:R:MVAL\0", (char)0x81));
                // A read frame led by 0x81, where GetPressureRange's ORAN frame uses 0xff.
                iResult result2 = this.Execute(new iBinaryCommand(binaryCmd));

                results.Add(result2);
                string[] ps = new string[0];
                // Four-field form: ps[0] is the transmitter value, ps[1] its unit, ps[2] the
                // calibration value and ps[3] its unit. Units are kept as raw text.
                if (base.AnalyseResult(out ps, out errcode, result2, cmd, 8, 4, 4))
                {
                    double z = double.NaN, j = double.NaN;
                    if (iAnalyzer.ICStringToDouble(ps[0], out z) &&
                        iAnalyzer.ICStringToDouble(ps[2], out j))
                    {
                        result.Transmitter = new ValueAndUnit(z, ps[1]);
                        result.Calibration = new ValueAndUnit(j, ps[3]);
                        return new iResponse<HartFunctionValue>(results, result);
                    }
                    else
                        errcode = iErrorCode.Fault3001;
                }
                else if (errcode == iErrorCode.Fault2001)
                {
                    // Fallback parse with 7, 4, 3. It overwrites errcode, so a failure here
                    // reports this parse's code rather than Fault2001.
                    if (base.AnalyseResult(out ps, out errcode, result2, cmd, 7, 4, 3))
                    {
                        // Runs of spaces are collapsed to one so Split yields no empty entries.
                        // For example, " mA   4.002 " becomes "mA 4.002" and splits into mA and
                        // 4.002.
                        ps[1] = ps[1].Trim();
                        while (ps[1].Contains("  "))
                            ps[1] = ps[1].Replace("  ", " ");
                        string[] pst = ps[1].Split(' ');
                        // Fewer than two tokens means the unit and the value cannot both be
                        // recovered, giving Fault3001.
                        if (pst.Length < 2)
                            errcode = iErrorCode.Fault3001;
                        else
                        {
                            // psp rebuilds the four-field layout so the same indexes apply as in
                            // the first form. psp[0] comes from ps[0], psp[1] and psp[2] from the
                            // split, and psp[3] from ps[2]; tokens after the second are ignored.
                            string[] psp = new string[4] { ps[0], pst[0], pst[1], ps[2] };
                            double z = double.NaN, j = double.NaN;
                            if (iAnalyzer.ICStringToDouble(psp[0], out z) &&
                                iAnalyzer.ICStringToDouble(psp[2], out j))
                            {
                                result.Transmitter = new ValueAndUnit(z, psp[1]);
                                result.Calibration = new ValueAndUnit(j, psp[3]);
                                return new iResponse<HartFunctionValue>(results, result);
                            }
                            else
                                errcode = iErrorCode.Fault3001;
                        }
                    }
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<HartFunctionValue>(results, errcode);
        }

        /// <summary>
        /// Writes MSWI with the work type's integer value and requires OK.
        /// </summary>
        public iResponse SetSwitchWorkType(SwitchWorkType type)
        {
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            const string cmd = "MSWI";

            int cnt = 0;
            while (true)
            {
                byte[] binaryCmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:W:MSWI:{1}\0", (char)0x81, ((int)type).ToString()));
                iResult result = this.Execute(new iBinaryCommand(binaryCmd));

                results.Add(result);
                string str = string.Empty;
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        /// <summary>
        /// Reads RSWI and expects four fields: pressure value, unit, switch state and trigger flag.
        /// All three checks run even after one fails. When several fail, the reported code comes
        /// from the last failing check, so Fault2003 from the state or trigger field overrides
        /// Fault3001 from the pressure.
        /// </summary>
        public iResponse<SwitchTriggerValue> GetSwitchTriggerValue()
        {
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            SwitchTriggerValue result = SwitchTriggerValue.Empty;

            const string cmd = "RSWI";

            int cnt = 0;
            while (true)
            {
                byte[] binaryCmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:R:RSWI\0", (char)0x81));
                iResult result2 = this.Execute(new iBinaryCommand(binaryCmd));

                results.Add(result2);
                string[] ps = new string[0];
                if (base.AnalyseResult(out ps, out errcode, result2, cmd, 7, 3, 4))
                {
                    bool flag = true;
                    double z = double.NaN;
                    if (iAnalyzer.ICStringToDouble(ps[0], out z) && PressureUnit.IsUnit(ps[1]))
                    {
                        result.PressureValue = new Pressure(z, Unit.Parse(ps[1]));
                    }
                    else
                    {
                        errcode = iErrorCode.Fault3001;
                        flag = false;
                    }
                    // Switch state "0" is Close and "1" is Open, as in GetMeasureValue_Switch; the
                    // trigger flag uses "0" for false and "1" for true.
                    if(ps[2].Equals("0"))
                        result.SwitchState = OpenCloseState.Close;
                    else if(ps[2].Equals("1"))
                        result.SwitchState = OpenCloseState.Open;
                    else
                    {
                        errcode = iErrorCode.Fault2003;
                        flag = false;
                    }
                    if (ps[3].Equals("0"))
                        result.IsTrigger = false;
                    else if (ps[3].Equals("1"))
                        result.IsTrigger = true;
                    else
                    {
                        errcode = iErrorCode.Fault2003;
                        flag = false;
                    }
                    // A failed check does not return: the loop retries, and the last error code is
                    // kept for the final response.
                    if (flag)
                        return new iResponse<SwitchTriggerValue>(results, result);
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<SwitchTriggerValue>(results, errcode);
        }

        /// <summary>
        /// Writes MSTIO with no argument and requires OK in the reply.
        /// </summary>
        public iResponse UnlockSwitchTriggerState()
        {
            List<iResult> results = new List<iResult>();

            iErrorCode errcode = new iErrorCode();

            const string cmd = "MSTIO";

            int cnt = 0;
            while (true)
            {
                byte[] binaryCmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:W:MSTIO\0", (char)0x81));
                iResult result = this.Execute(new iBinaryCommand(binaryCmd));

                results.Add(result);
                string str = string.Empty;
                if (base.AnalyseResult(out str, out errcode, result, cmd, 4, 3))
                {
                    if (str.Contains("OK"))
                        return new iResponse(results);
                    else
                        errcode = iErrorCode.Fault3002;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse(results, errcode);
        }

        #region IDevice Members

        /// <summary>
        /// Reports the device as present only if OVER answers and the version text contains 1082. A
        /// communication failure or another model both give false, and the error itself is not
        /// passed on.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> nameResult = this.GetVersion();

            if (nameResult.IsCorrect)
            {
                if (isConST1082(nameResult.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// On success, refreshes Name with the OTYPE answer. On failure, returns an empty string
        /// and leaves Name as it was, initially ConST1082.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> result = this.GetDevType();

            if (result.IsCorrect)
            {
                this.Name = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// On success, stores the OCODE answer in SN. On failure, returns an empty string and
        /// leaves SN untouched.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> result = this.GetCode();

            if (result.IsCorrect)
            {
                this.SN = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Case-insensitive substring test, so any text containing 1082 anywhere matches. The
        /// argument must not be null, since ToUpper is called on it.
        /// </summary>
        private bool isConST1082(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("1082"))
                return true;
            else
                return false;
        }
        #endregion


        /// <summary>
        /// Same OTYPE query as GetDevType, but sent as a hand-built 0x81-led frame with a NUL
        /// terminator instead of through the RWMark path.
        /// </summary>
        public iResponse<string> GetStandardDeviceType()
        {
            string vercmd = "OTYPE";
            List<iResult> results = new List<iResult>();
            string strVersion = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                byte[] cmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:R:{1}\0", (char)0x81, vercmd));
                iResult result = this.Execute(new iBinaryCommand(cmd));

                results.Add(result);
                if (base.AnalyseResult(out strVersion, out errcode, result, vercmd, 4, 3))
                    return new iResponse<string>(results, strVersion);
                else
                    cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<string>(results, errcode, strVersion);
        }

        /// <summary>
        /// Sends OCODE in the same 0x81 frame form; otherwise matches GetSerialNumber.
        /// </summary>
        public iResponse<string> GetStandardDeviceNumber()
        {
            string vercmd = "OCODE";
            List<iResult> results = new List<iResult>();
            string strVersion = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int cnt = 0;
            while (true)
            {
                byte[] cmd = Encoding.GetEncoding("iso-8859-1").GetBytes(
                    string.Format("{0}:R:{1}\0", (char)0x81, vercmd));
                iResult result = this.Execute(new iBinaryCommand(cmd));

                results.Add(result);
                if (base.AnalyseResult(out strVersion, out errcode, result, vercmd, 4, 3))
                    return new iResponse<string>(results, strVersion);
                else
                    cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<string>(results, errcode, strVersion);
        }

        /// <summary>
        /// Sends ORAN with 0x81 as the lead character, whereas GetPressureRange uses 0xff; the
        /// parsing and validation are identical.
        /// </summary>
        public iResponse<PressureRange> GetStandardDevicePressureRange()
        {
            string cmd = "ORAN";
            List<iResult> results = new List<iResult>();
            iErrorCode errcode = new iErrorCode();
            int cnt = 0;
            while (true)
            {
                byte[] prefixes = Encoding.GetEncoding("iso-8859-1").GetBytes(string.Format("{0}:R:ORAN\0", (char)0x81));
                iResult result = base.Execute(new iBinaryCommand(prefixes));

                results.Add(result);
                string[] ps = new string[0];

                if (base.AnalyseResult(out ps, out errcode, result, cmd, 6, 3, 3))
                {
                    bool flag = true;
                    double min = double.NaN, max = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(ps[0], out min) || !iAnalyzer.ICStringToDouble(ps[1], out max))
                        flag = false;
                    if (!PressureUnit.IsUnit(ps[2]))
                        flag = false;

                    if (flag)
                        return new iResponse<PressureRange>(results, new PressureRange(min, max, PressureUnit.Parse(ps[2])));
                    else
                        errcode = iErrorCode.Fault3001;
                }
                cnt++;
                if (cnt > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<PressureRange>(results, errcode);
        }
    }
}
