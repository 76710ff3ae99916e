/*
 * Drives a pressure controller over a line-based text command protocol, reached through a network
 * endpoint, a serial port, given settings or an existing client. Each public method pairs a
 * command string with a parser callback and hands both to the inherited OnExecute. Query methods
 * use AnalyseReturnValueHandler_Fluke callbacks, which turn the reply into a typed result and an
 * error code. Setters use AnalyseReturnValueHandler_Fluke_Check callbacks, which compare the reply
 * with the requested value. Any reply starting with "ERR" is mapped through GetDeviceErrorCode.
 * Composite operations such as SetTargetPressure, GetPressureRange and TotalVent chain several
 * commands and collect every reply into one result list.
 */
#region reference namespaces
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.IO.Ports;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.FlukePG7000;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
#endregion

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Implements the device interfaces on top of the inherited transport. Most members are a
    /// pause, a callback and a command. The private handlers further down hold the reply-format
    /// rules.
    /// </summary>
    [Serializable()]
    public class FlukePG7000Base : FlukeBaseDevice, IVersionReadable, IVersionStringReadable, IAtmosReadable, IPressureStableStateReadable, IPressureUnitModifiable, IPressureTypeModifiable, IPressureRangeReadable, IPressureSetValueModifiable, IVentable
    {
        #region constructors & initialize

        /// <summary>
        /// Each constructor passes its transport arguments to the base class and then runs
        /// ConstructDefaultInfo. The name, serial number, policy, postfix and retry defaults are
        /// therefore identical whichever transport is chosen.
        /// </summary>
        public FlukePG7000Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public FlukePG7000Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public FlukePG7000Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// With only a port name, the serial line is opened at 9600 baud, 8 data bits, two stop
        /// bits and no parity. These are the same values that ConstructDefaultInfo registers as the
        /// default settings.
        /// </summary>
        public FlukePG7000Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public FlukePG7000Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public FlukePG7000Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Sets instance defaults after the base constructor has run. SN stays empty until GetSN
        /// succeeds. Name holds a fixed default until GetName replaces it with the device's own
        /// reply.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            base.Name = "FlukePG7000";
            base.SN = string.Empty;
            base.Tag = new object();
            base.Policy = new iPolicy(3000, 3000, 1);
            // Every command is terminated with carriage return (13) followed by line feed (10).
            base.CmdPostfixs = new char[2] { (char)13, (char)10 };
            base.RetryCount = 0;
            base.RetryTimeSpan = 300;
        }

        #endregion

        #region IVersionReadable Members

        public iResponse<iVersion> GetiVersion()
        {
            AnalyseReturnValueHandler_Fluke<iVersion> handler = new AnalyseReturnValueHandler_Fluke<iVersion>(___Handle_GetiVersion);

            // Every command method in this class waits 500 ms before sending. Back-to-back calls
            // are therefore spaced by at least that much plus the reply time, and composite
            // methods add one such pause per command.
            Thread.Sleep(500);

            // The handler parses the VER reply into an iVersion and accepts it only when the
            // version prefix carries both markers checked by isFlukePG7000.
            return OnExecute(handler, "VER");
        }

        #endregion

        #region IVersionStringReadable

        /// <summary>
        /// Sends the same VER command as GetiVersion but returns the raw reply with no identity
        /// check. IsExist performs that check itself on this string.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            AnalyseReturnValueHandler_Fluke<string> handler = new AnalyseReturnValueHandler_Fluke<string>(___Handle_GetVersion);
            Thread.Sleep(500);
            return OnExecute(handler, "VER");
        }        

        #endregion

        #region IAtmosReadable 

        /// <summary>
        /// AMB reply parsed into a single Pressure. GetAmbientCondition sends the same command but
        /// returns the reply untouched.
        /// </summary>
        public iResponse<Pressure> GetAtmos()
        {
            AnalyseReturnValueHandler_Fluke<Pressure> handler = new AnalyseReturnValueHandler_Fluke<Pressure>(___Handle_GetAtmos);
            Thread.Sleep(500);
            return OnExecute(handler, "AMB");
        }

        #endregion

        #region IPressureStableStateReadable

        public iResponse<PressureStableState> GetPressureStableState()
        {
            AnalyseReturnValueHandler_Fluke<PressureStableState> handler = new AnalyseReturnValueHandler_Fluke<PressureStableState>(___Handle_GetPressureStableState);
            Thread.Sleep(500);
            // The same PR command also feeds GetTargetPressure and
            // GetPressureControllerData_AllData. Each of them reads a different token of the
            // reply.
            return OnExecute(handler, "PR");
        }

        /// <summary>
        /// Turns the stable state into a pass/fail response. Unstable becomes Fault3003 while
        /// keeping the reply content. A failed read passes its own error code through unchanged.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> i = GetPressureStableState();
            if (i.IsCorrect)
            {
                if (i.Result == PressureStableState.Stable)
                    return new iResponse(i.Content);
                else
                    return new iResponse(i.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(i.Content, i.ErrorCode);
            }
        }

        #endregion

        #region IPressureUnitModifiable

        public iResponse<Unit> GetPressureUnit()
        {
            AnalyseReturnValueHandler_Fluke<Unit> handler = new AnalyseReturnValueHandler_Fluke<Unit>(___Handle_GetPressureUnit);
            Thread.Sleep(500);
            // The UNIT reply carries both the unit and the pressure type. This method reads the
            // first four characters, and GetPressureType reads the fifth.
            return OnExecute(handler, "UNIT");
        }

        /// <summary>
        /// The UNIT= command sets unit and type together. The current type is read first so that it
        /// can be sent back unchanged. With the unit text kPa and a Gauge type, the command becomes
        /// "UNIT=kPaG".
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            iResponse<PressureType> current_type = GetPressureType();

            // If the type cannot be read, its response is returned as it is and no UNIT= command
            // is sent.
            if (!current_type.IsCorrect)
                return current_type;
            AnalyseReturnValueHandler_Fluke_Check<Unit> handler = new AnalyseReturnValueHandler_Fluke_Check<Unit>(___Handle_GetPressureUnit);
            Thread.Sleep(500);
            // The requested unit is passed along as the expected value.
            // ___Handle_GetPressureUnit's check overload compares the parsed reply with it.
            return OnExecute(handler, "UNIT=" + unit.ToString() + GetPressureTypeCode(current_type.Result), unit);
        }

        #endregion

        #region IPressureTypeModifiable

        public iResponse<PressureType> GetPressureType()
        {
            AnalyseReturnValueHandler_Fluke<PressureType> handler = new AnalyseReturnValueHandler_Fluke<PressureType>(___Handle_GetPressureType);
            Thread.Sleep(500);
            return OnExecute(handler, "UNIT");
        }

        /// <summary>
        /// Mirror of SetPressureUnit: the current unit is read first so that only the type letter
        /// changes. For example, keeping unit text kPa and asking for Absolute sends "UNIT=kPaA".
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            iResponse<Unit> current_unit = GetPressureUnit();

            if (!current_unit.IsCorrect)
                return current_unit;

            AnalyseReturnValueHandler_Fluke_Check<PressureType> handler = new AnalyseReturnValueHandler_Fluke_Check<PressureType>(___Handle_GetPressureType);
            Thread.Sleep(500);
            return OnExecute(handler, "UNIT=" + current_unit.Result.ToString() + GetPressureTypeCode(type), type);

        }

        #endregion

        #region IPressureRange

        /// <summary>
        /// Two-step read: "PISTON" returns an identifier, then "PISTON" plus that identifier
        /// returns a parameter list. The first field of that list selects a PressureRange from
        /// RangeIDConverter.CodeRangeDictionary.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> allResults = new List<iResult>();

            AnalyseReturnValueHandler_Fluke<string> handler = new AnalyseReturnValueHandler_Fluke<string>(MyDev___Handle_GetPressureRange_PistonID);
            Thread.Sleep(500);
            iResponse<string> r1 = OnExecute(handler, "PISTON");
            allResults.AddRange(r1.Content);

            if (!r1.IsCorrect)
            {
                // On a failed first step only the first reply is returned, which at this point is
                // all that allResults holds.
                return new iResponse<PressureRange>(r1.Content, r1.ErrorCode);
            }

            AnalyseReturnValueHandler_Fluke<PressureRange> handler2 = new AnalyseReturnValueHandler_Fluke<PressureRange>(MyDev___Handle_GetPressureRange_PistonParameter);
            Thread.Sleep(500);
            // The trimmed identifier is appended directly to the command. A first reply of " 3 "
            // becomes "3", so the second command is "PISTON3".
            iResponse<PressureRange> r2 = OnExecute(handler2, "PISTON" + r1.Result);
            allResults.AddRange(r2.Content);
            if (!r2.IsCorrect)
            {
                return new iResponse<PressureRange>(allResults, r2.ErrorCode);
            }
            else
            {
                // On success the result carries the replies of both commands.
                return new iResponse<PressureRange>(allResults, r2.Result);
            }
        }

        #endregion

        #region IPressureSetValueModifiable

        public iResponse<Pressure> GetTargetPressure()
        {
            AnalyseReturnValueHandler_Fluke<Pressure> handler = new AnalyseReturnValueHandler_Fluke<Pressure>(___Handle_GetTargetPressure);
            Thread.Sleep(500);
            return OnExecute(handler, "PR");
        }

        /// <summary>
        /// Sequence: switch the device unit to the target's unit, temporarily change a Differential
        /// type to Gauge for a zero target, send PS=, and then restore Differential if it was
        /// changed.
        /// </summary>
        public iResponse SetTargetPressure(Pressure p)
        {
            List<iResult> allResults = new List<iResult>();
            bool needRestore = false;
            iResponse r = SetPressureUnit(p.Unit);
            allResults.AddRange(r.Content);

            if (!r.IsCorrect)
                return r;

            // Uses Pressure's equality operator against a zero value in kPa. Only targets equal to
            // that zero take the type-switching path.
            if (p == new Pressure(0, PressureUnit.kPa))
            {
                iResponse<PressureType> rPresType = GetPressureType();

                allResults.AddRange(rPresType.Content);
                if (!rPresType.IsCorrect)
                    return new iResponse(allResults, rPresType.ErrorCode);

                if (rPresType.Result == PressureType.Differential)
                {
                    r = SetPressureType(PressureType.Gauge);
                    allResults.AddRange(r.Content);
                    if (!r.IsCorrect)
                        return r;
                    // Marks that the Differential type must be put back after the set point is
                    // sent, whether or not PS= succeeds.
                    needRestore = true;
                }
            }


            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = new AnalyseReturnValueHandler_Fluke_Check<Pressure>(MyDev___Handle_GetTargetPressure);
            Thread.Sleep(500);
            // InvariantCulture keeps a dot as decimal separator whatever the thread culture, so
            // 1.5 is sent as "PS=1.5". The check handler accepts an echoed value within 1% of the
            // target in the same unit.
            r = OnExecute(handler, "PS=" + p.Value.ToString(CultureInfo.InvariantCulture), p);
            allResults.AddRange(r.Content);

            // The PS= outcome is saved here because r is reused by the restore step below.
            bool result = r.IsCorrect;
            iErrorCode errCode = r.ErrorCode;

            if (needRestore)
            {
                // If restoring the type fails, that error replaces the PS= outcome. If it
                // succeeds, the saved PS= outcome decides the result.
                r = SetPressureType(PressureType.Differential);
                allResults.AddRange(r.Content);
                if (!r.IsCorrect)
                    return new iResponse(allResults, r.ErrorCode);
            }
            if (result)

                return new iResponse(allResults);
            else
                return new iResponse(allResults, errCode);

        }

        #endregion

        #region IVentable

        /// <summary>
        /// Opens the vent only. TotalVent also waits for stability and closes it again.
        /// </summary>
        public iResponse Vent()
        {
            return Vent(OpenCloseState.Open);
        }

        /// <summary>
        /// Opens the vent, waits 5 s, then polls the controller stability once per second until it
        /// reports stable or maxWaitingTime passes. If stability is reached, it closes the vent.
        /// </summary>
        public iResponse TotalVent(TimeSpan maxWaitingTime)
        {
            List<iResult> allResults = new List<iResult>();
            iErrorCode err = new iErrorCode();

            iResponse r = Vent(OpenCloseState.Open);
            allResults.AddRange(r.Content);

            if (!r.IsCorrect)
            {
                err = r.ErrorCode;
                return new iResponse(allResults, err);
            }

            Thread.Sleep(5000);
            // The clock starts after the initial 5 s sleep. With a 30 s limit, the call can
            // therefore last about 35 s, plus the time of each poll.
            DateTime begin = DateTime.Now;
            while (true)
            {
                // The limit is checked before every poll. A negative maxWaitingTime times out
                // before any poll is sent. A timeout returns Fault3004 without sending the close
                // command.
                if (DateTime.Now - begin > maxWaitingTime)
                {
                    err = iErrorCode.Fault3004;
                    return new iResponse(allResults, err);
                }
                // Polls with the controller-specific PPC=PR query instead of the plain PR used by
                // IsPressureStable.
                r = IsPressureStable_Controller();
                // Every poll's replies are kept, so the result list grows by one poll's content
                // for each loop pass.
                allResults.AddRange(r.Content);

                if (r.IsCorrect)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            // Closing is attempted only after stability is reached, and its error becomes the
            // overall result.
            r = Vent(OpenCloseState.Close);
            allResults.AddRange(r.Content);

            if (!r.IsCorrect)
            {
                err = r.ErrorCode;
                return new iResponse(allResults, err);
            }
            else
                return new iResponse(allResults);
        }

        #endregion

        #region MyDev IVersionReadable Members

        /// <summary>
        /// VER reply cut before its first "Ver". GetName relies on this result.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            AnalyseReturnValueHandler_Fluke<string> handler = new AnalyseReturnValueHandler_Fluke<string>(MyDev___Handle_GetDevType);
            Thread.Sleep(500);
            return OnExecute(handler, "VER");
        }

        #endregion

        #region MyDev ISNReadable

        public iResponse<string> GetCode()
        {
            AnalyseReturnValueHandler_Fluke<string> handler = new AnalyseReturnValueHandler_Fluke<string>(MyDev___Handle_GetCode);
            Thread.Sleep(500);
            // The SN reply is returned verbatim, and GetSN stores it in SN.
            return OnExecute(handler, "SN");
        }

        #endregion

        #region MyDev ISetupFileModifiable

        public iResponse<int> GetSetupFileNumber()
        {
            AnalyseReturnValueHandler_Fluke<int> handler = new AnalyseReturnValueHandler_Fluke<int>(MyDev___Handle_GetSetupFileNumber);
            Thread.Sleep(500);
            return OnExecute(handler, "SETUP");
        }

        public iResponse SetSetupFileNumber(int number)
        {
            AnalyseReturnValueHandler_Fluke_Check<int> handler = new AnalyseReturnValueHandler_Fluke_Check<int>(MyDev___Handle_SetSetupFileNumber);
            Thread.Sleep(500);
            // The check handler requires the reply to equal the number's decimal text exactly, so
            // 3 expects the reply "3".
            return OnExecute(handler, "SETUP=" + number.ToString(), number);
        }

        #endregion

        #region MyDev Members

        public iResponse<string> GetAmbientCondition()
        {
            AnalyseReturnValueHandler_Fluke<string> handler = new AnalyseReturnValueHandler_Fluke<string>(MyDev___Handle_GetAmbientCondition);
            Thread.Sleep(500);
            // The AMB reply is returned as raw text, unlike GetAtmos, which extracts a Pressure
            // from it.
            return OnExecute(handler, "AMB");
        }

        public iResponse<double> GetPistonPosition()
        {
            AnalyseReturnValueHandler_Fluke<double> handler = new AnalyseReturnValueHandler_Fluke<double>(MyDev___Handle_GetPistonPosition);
            Thread.Sleep(500);
            // The result is the first space-separated number of the first comma field of the PPOS
            // reply.
            return OnExecute(handler, "PPOS");
        }

        public iResponse<PressureStableState> GetPressureStableState_Controller()
        {
            AnalyseReturnValueHandler_Fluke<PressureStableState> handler = new AnalyseReturnValueHandler_Fluke<PressureStableState>(MyDev___Handle_GetPressureStableState_Controller);
            Thread.Sleep(500);
            // Sends PPC=PR, whose reply is parsed with the same rules as the PR reply in
            // GetPressureStableState.
            return OnExecute(handler, "PPC=PR");
        }

        /// <summary>
        /// Same pass/fail mapping as IsPressureStable, but based on the controller query. TotalVent
        /// depends on it to detect the end of venting.
        /// </summary>
        public iResponse IsPressureStable_Controller()
        {
            iResponse<PressureStableState> i = GetPressureStableState_Controller();
            if (i.IsCorrect)
            {
                if (i.Result == PressureStableState.Stable)
                    return new iResponse(i.Content);
                else
                    return new iResponse(i.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(i.Content, i.ErrorCode);
            }
        }

        /// <summary>
        /// Sends "VENT=" plus the integer value of state, and requires the reply to echo that exact
        /// command text. The command is sent twice, 1 s apart, and the second send happens only
        /// when the first echo matches.
        /// </summary>
        public iResponse Vent(OpenCloseState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> handler = new AnalyseReturnValueHandler_Fluke_Check<string>(MyDev___Handle_Vent);
            List<iResult> allResults = new List<iResult>();

            Thread.Sleep(500);
            iResponse r = OnExecute(handler, "VENT=" + ((int)state).ToString(), "VENT=" + ((int)state).ToString());
            allResults.AddRange(r.Content);

            Thread.Sleep(1000);
            // A failed first send returns its own response. The second command is never sent.
            if (!r.IsCorrect)
                return r;

            r = OnExecute(handler, "VENT=" + ((int)state).ToString(), "VENT=" + ((int)state).ToString());
            allResults.AddRange(r.Content);

            if (!r.IsCorrect)
                return new iResponse(allResults, r.ErrorCode);
            return new iResponse(allResults);
        }

        /// <summary>
        /// Open maps to "1.0" and any other state to "0.0". The check only requires the reply to
        /// contain that text.
        /// </summary>
        public iResponse SetAutoPressureGenerationSetting(OpenCloseState state)
        {
            string sValue = string.Empty;
            if (state == OpenCloseState.Open)
            {
                sValue = "1.0";
            }
            else
            {
                sValue = "0.0";
            }

            AnalyseReturnValueHandler_Fluke_Check<string> handler = new AnalyseReturnValueHandler_Fluke_Check<string>(MyDev___Handle_SetAutoPressureGenerationSetting);
            Thread.Sleep(500);
            return OnExecute(handler, "PGEN=" + sValue, sValue);
        }

        /// <summary>
        /// Sets both settings in one command. If the unit text is kPa and the type is Gauge, it
        /// sends "UNIT=kPaG" and expects the reply "kPa G", compared case-insensitively.
        /// </summary>
        public iResponse SetPressureUnitAndType(Unit unit, PressureType type)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> handler = new AnalyseReturnValueHandler_Fluke_Check<string>(MyDev___Handle_SetPressureUnitAndType);
            Thread.Sleep(500);
            return OnExecute(handler, "UNIT=" + unit.ToString() + GetPressureTypeCode(type), unit.ToString() + " " + GetPressureTypeCode(type));
        }

        public iResponse<MeasurementMode> GetMeasurementMode()
        {
            AnalyseReturnValueHandler_Fluke<MeasurementMode> handler = new AnalyseReturnValueHandler_Fluke<MeasurementMode>(MyDev___Handle_GetMeasMode);
            Thread.Sleep(500);
            // MMODE reply must exactly match one of four mode strings; anything else yields
            // Fault3001.
            return OnExecute(handler, "MMODE");
        }

        /// <summary>
        /// Modes other than the four listed keep the initial "G", so they are sent as gauge mode.
        /// </summary>
        public iResponse SetMeasurementMode(MeasurementMode mode)
        {
            string sCmd = "G";
            if (mode == MeasurementMode.G)
            {
                sCmd = "G";
            }
            else if (mode == MeasurementMode.AVAC)
            {
                sCmd = "AVAC";
            }
            else if (mode == MeasurementMode.AATM)
            {
                sCmd = "AATM";
            }
            else if (mode == MeasurementMode.D)
            {
                sCmd = "D";
            }

            AnalyseReturnValueHandler_Fluke_Check<string> handler = new AnalyseReturnValueHandler_Fluke_Check<string>(MyDev___Handle_SetMeasMode);
            Thread.Sleep(500);
            // The expected echo is the bare mode text, compared case-insensitively.
            return OnExecute(handler, "MMODE=" + sCmd, sCmd);
        }

        /// <summary>
        /// A single PR query yields both the stable flag and the pressure. The handler always sets
        /// IsBusy and IsError to false.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            AnalyseReturnValueHandler_Fluke<PressureControllerData_AllData> handler = new AnalyseReturnValueHandler_Fluke<PressureControllerData_AllData>(MyDev___Handle_GetAllData);
            Thread.Sleep(500);
            return OnExecute(handler, "PR");
        }

        /// <summary>
        /// Sends PS= without changing the unit or the type, and without the zero-target handling of
        /// SetTargetPressure. It uses the same 1% tolerance check.
        /// </summary>
        public iResponse SetTargetPressure_ACal(Pressure p)
        {
            List<iResult> allResults = new List<iResult>();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = new AnalyseReturnValueHandler_Fluke_Check<Pressure>(MyDev___Handle_SetTargetPressure_ACal);
            Thread.Sleep(500);
            iResponse r = OnExecute(handler, "PS=" + p.Value.ToString(CultureInfo.InvariantCulture), p);
            allResults.AddRange(r.Content);

            bool result = r.IsCorrect;
            iErrorCode errCode = r.ErrorCode;

            if (result)
                return new iResponse(allResults);
            else
                return new iResponse(allResults, errCode);
        }

        #endregion

        #region IDeviceConnectDetectable Members

        /// <summary>
        /// True only when VER answers without error and the reply contains both marker substrings.
        /// Any communication failure simply reports false.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> i = GetVersion();
            if (i.IsCorrect)
            {
                if (isFlukePG7000(i.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        #endregion

        #region IDeviceNameReadable

        /// <summary>
        /// On success the device-reported type text also replaces the cached Name. On failure Name
        /// is left as it was.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> i = GetDevType();
            if (i.IsCorrect)
            {
                base.Name = i.Result;
                return i.Result;
            }
            else
                return string.Empty;
        }

        #endregion

        #region IDeviceSNReadable

        /// <summary>
        /// On success the reply is cached in SN. On failure SN is left unchanged and an empty
        /// string is returned.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> i = GetCode();
            if (i.IsCorrect)
            {
                base.SN = i.Result;
                return i.Result;
            }
            else
                return string.Empty;
        }


        #endregion

        #region inner method

        /// <summary>
        /// The whole reply string is the lookup key in FaultIDConverter.FaultDictionary. Codes not
        /// in the dictionary still produce an error code, with an empty description.
        /// </summary>
        protected iErrorCode GetDeviceErrorCode(string code)
        {
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// Both substrings must appear, matched case-sensitively and in any position of the text.
        /// </summary>
        private bool isFlukePG7000(string versionPrefix)
        {
            if (versionPrefix.Contains("FLUKE") && versionPrefix.Contains("PG"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps the three known types to the one-letter codes used both to build UNIT= commands and
        /// to compare replies. Any other type falls back to its enum name.
        /// </summary>
        private static string GetPressureTypeCode(PressureType type)
        {
            if (type == PressureType.Gauge)
                return "G";
            if (type == PressureType.Absolute)
                return "A";
            if (type == PressureType.Differential)
                return "D";
            return type.ToString();
        }

        /// <summary>
        /// Empty override: initialization sends no commands.
        /// </summary>
        public override void Initialize()
        {
        }

        #endregion

        #region not serialize member

        /// <summary>
        /// A non-ERR reply is parsed by iAnalyzer.SELVENOVersionToiVersion. When the prefix lacks
        /// the markers, the parsed version is still returned as result, but with Fault3001 and
        /// false.
        /// </summary>
        private bool ___Handle_GetiVersion(string returnValue, out iVersion result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = iVersion.Empty;
                return false;
            }
            else
            {
                iVersion mv = iAnalyzer.SELVENOVersionToiVersion(returnValue);

                if (isFlukePG7000(mv.Prefix))
                {
                    result = mv;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    result = mv;
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
            }
        }

        /// <summary>
        /// Any reply not starting with "ERR" is accepted verbatim.
        /// </summary>
        private bool ___Handle_GetVersion(string returnValue, out string result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = string.Empty;
                return false;
            }
            else
            {
                result = returnValue;
                errorCode = iErrorCode.Empty;
                return true;
            }
        }

        /// <summary>
        /// The reply must split into at least five comma fields, though only the first is used.
        /// That field must hold a number, a space and a unit token. The unit token is cut at its
        /// last 'a', so "kPaa" is parsed as "kPa".
        /// </summary>
        private bool ___Handle_GetAtmos(string returnValue, out Pressure result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = Pressure.Empty;
                return false;
            }
            else
            {
                string[] strs = returnValue.Split(',');

                // Too few fields is a format fault (Fault2001). A value or unit that cannot be
                // parsed is Fault3001 instead.
                if (strs.Length < 5)
                {
                    result = Pressure.Empty;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    string[] strs2 = strs[0].Split(' ');
                    if (strs2.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double dbV = double.NaN;
                        Unit p = PressureUnit.unknown;
                        if (!iAnalyzer.ICStringToDouble(strs2[0], out dbV)
                            || !PressureUnit.TryParse(strs2[1].Remove(strs2[1].LastIndexOf('a')), out p))
                        {
                            result = Pressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new Pressure(dbV, p);
                            errorCode = iErrorCode.Empty;
                            return true;
                        }

                    }
                }
            }
        }

        private bool ___Handle_GetPressureStableState(string returnValue, out PressureStableState result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = PressureStableState.Unkown;
                return false;
            }
            else
            {
                // Runs of spaces are collapsed so that Split(' ') gives one token per word. "R
                // 100.0 kPa" becomes "R 100.0 kPa", whose tokens are R, 100.0 and kPa, which
                // reports Stable.
                while (returnValue.Contains("  "))
                {
                    returnValue = returnValue.Replace("  ", " ");
                }
                string[] strs = returnValue.Split(' ');


                // At least three tokens are required. After that, any first token other than
                // exactly "R", including an empty one left by a leading space, counts as Unstable.
                if (strs.Length < 3)
                {
                    result = PressureStableState.Unkown;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else if (strs[0].Equals("R"))
                {
                    result = PressureStableState.Stable;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    result = PressureStableState.Unstable;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            }
        }

        #region IPressureUnitModifiable

        /// <summary>
        /// The UNIT reply must be at least five characters long, and the unit is the trimmed first
        /// four. For a reply "kPa G", this handler gets "kPa" and the type handlers get "G" at
        /// index 4.
        /// </summary>
        private bool ___Handle_GetPressureUnit(string returnValue, out Unit result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = Unit.unknown;
                return false;
            }
            else
            {
                if (returnValue.Length < 5)
                {
                    result = Unit.unknown;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                string sTmp = returnValue.Substring(0, 4).Trim();

                if (string.IsNullOrEmpty(sTmp))
                {
                    result = Unit.unknown;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                // A reply whose unit text does not parse yields Fault3001 rather than a format
                // fault.
                if (PressureUnit.TryParse(sTmp, out result))
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
            }
        }

        /// <summary>
        /// Check overload used by SetPressureUnit. It parses the same way as the query overload and
        /// succeeds only when the parsed unit equals the requested one.
        /// </summary>
        private bool ___Handle_GetPressureUnit(string returnValue, Unit parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                if (returnValue.Length < 5)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                string sTmp = returnValue.Substring(0, 4).Trim();

                if (string.IsNullOrEmpty(sTmp))
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                Unit o = PressureUnit.unknown;
                if (PressureUnit.TryParse(sTmp, out o))
                {
                    if (o == parameter)
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                }

                // Both an unparsable unit and a different unit end here with Fault3002.
                errorCode = iErrorCode.Fault3002;
                return false;
            }
        }
        #endregion

        #region IPressureTypeModifiable

        /// <summary>
        /// Reads the type from the fifth character of the UNIT reply. G, A and D are accepted in
        /// either case, and any other letter is Fault3001.
        /// </summary>
        private bool ___Handle_GetPressureType(string returnValue, out PressureType result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = PressureType.unknown;
                return false;
            }
            else
            {
                if (returnValue.Length < 5)
                {
                    result = PressureType.unknown;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                string sTmp = returnValue.Substring(4, 1);

                if (string.IsNullOrEmpty(sTmp))
                {
                    result = PressureType.unknown;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                if (sTmp.ToUpper().Equals("G"))
                {
                    result = PressureType.Gauge;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else if (sTmp.ToUpper().Equals("A"))
                {
                    result = PressureType.Absolute;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else if (sTmp.ToUpper().Equals("D"))
                {
                    result = PressureType.Differential;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    result = PressureType.unknown;
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
            }
        }

        /// <summary>
        /// Check overload used by SetPressureType, reading the same fifth character as the query
        /// overload.
        /// </summary>
        private bool ___Handle_GetPressureType(string returnValue, PressureType parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                if (returnValue.Length < 5)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                string sTmp = returnValue.Substring(4, 1);

                if (string.IsNullOrEmpty(sTmp))
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                // This compares the letter with the one-letter type code of parameter.
                if (sTmp.ToUpper() == GetPressureTypeCode(parameter))
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            }
        }

        #endregion

        #endregion

        #region not serialize member

        /// <summary>
        /// The PISTON reply is trimmed because the whole text is appended to the follow-up command.
        /// </summary>
        private bool MyDev___Handle_GetPressureRange_PistonID(string returnValue, out string result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = string.Empty;
                return false;
            }
            else
            {

                result = returnValue.Trim();
                errorCode = iErrorCode.Empty;
                return true;
            }
        }

        /// <summary>
        /// The reply needs at least seven comma fields. Only the first is used, read as an integer
        /// with -1 given as the fallback, and it must be a key of
        /// RangeIDConverter.CodeRangeDictionary.
        /// </summary>
        private bool MyDev___Handle_GetPressureRange_PistonParameter(string returnValue, out PressureRange result, out iErrorCode errorCode)
        {
            // Preset so that every return path leaves result assigned; only the success path
            // replaces it.
            result = PressureRange.Empty;

            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                string[] strs = returnValue.Split(',');
                if (strs.Length < 7)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    int iCode = iAnalyzer.GetIntValue(strs[0], -1);
                    if (RangeIDConverter.CodeRangeDictionary.ContainsKey(iCode))
                    {
                        result = RangeIDConverter.CodeRangeDictionary[iCode];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Uses tokens two and three of the space-collapsed PR reply, so "R 100.0 kPa" yields 100.0
        /// in the unit parsed from "kPa".
        /// </summary>
        private bool ___Handle_GetTargetPressure(string returnValue, out Pressure result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = Pressure.Empty;
                return false;
            }
            else
            {
                while (returnValue.Contains("  "))
                {
                    returnValue = returnValue.Replace("  ", " ");
                }
                string[] strs = returnValue.Split(' ');
                if (strs.Length < 3)
                {
                    result = Pressure.Empty;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double value = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    if (!iAnalyzer.ICStringToDouble(strs[1], out value) || !PressureUnit.TryParse(strs[2], out unit))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    else
                    {
                        result = new Pressure(value, unit);
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads value and unit from the first two space-separated tokens of the PS= reply. It
        /// accepts the reply when the difference is at most 1% of the requested magnitude and the
        /// units match. For a 200 kPa target, 199 passes (1 ≤ 2) and 197 fails (3 &gt; 2).
        /// </summary>
        private bool MyDev___Handle_GetTargetPressure(string returnValue, Pressure parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                string[] strs = returnValue.Split(' ');
                if (strs.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double value = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    if (!iAnalyzer.ICStringToDouble(strs[0], out value) || !PressureUnit.TryParse(strs[1], out unit))
                    {
                        // Unparsable replies and out-of-tolerance replies share Fault5000. With a
                        // zero target the tolerance is zero, so only an exact zero passes.
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                    else if (Math.Abs(parameter.Value - value) <= Math.Abs(parameter.Value) * 0.01 && parameter.Unit == unit)
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            }
        }

        private bool MyDev___Handle_GetDevType(string returnValue, out string result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = string.Empty;
                return false;
            }
            else
            {
                // Keeps the text before the first case-sensitive occurrence of "Ver", including
                // any trailing space.
                result = returnValue.Substring(0, returnValue.IndexOf("Ver"));
                errorCode = iErrorCode.Empty;
                return true;
            }
        }

        private bool MyDev___Handle_GetCode(string returnValue, out string result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = string.Empty;
                return false;
            }
            else
            {
                // The serial number is the reply verbatim, untrimmed.
                result = returnValue;
                errorCode = iErrorCode.Empty;
                return true;
            }
        }

        private bool MyDev___Handle_GetSetupFileNumber(string returnValue, out int result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = -1;
                return false;
            }
            else
            {
                // Any non-ERR reply counts as success. The number is read with -1 given as the
                // fallback.
                result = iAnalyzer.GetIntValue(returnValue, -1);
                errorCode = iErrorCode.Empty;
                return true;
            }
        }

        private bool MyDev___Handle_SetSetupFileNumber(string returnValue, int parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else if (returnValue.Equals(parameter.ToString()))
            {
                errorCode = iErrorCode.Empty;
                return true;
            }
            else
            {
                errorCode = iErrorCode.Fault3002;
                return false;
            }
        }

        private bool MyDev___Handle_GetAmbientCondition(string returnValue, out string result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = string.Empty;
                return false;
            }
            else
            {
                // The reply is returned verbatim, with no parsing.
                result = returnValue;
                errorCode = iErrorCode.Empty;
                return true;
            }
        }

        private bool MyDev___Handle_GetPistonPosition(string returnValue, out double result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = double.NaN;
                return false;
            }
            else
            {
                // Needs at least two comma fields, and the first field needs at least two
                // space-separated tokens. Only the first token is parsed; failure there is
                // Fault3001.
                string[] strs = returnValue.Split(',');
                if (strs.Length < 2)
                {
                    result = double.NaN;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    string[] strs2 = strs[0].Split(' ');
                    if (strs2.Length < 2)
                    {
                        result = double.NaN;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else if (!iAnalyzer.ICStringToDouble(strs2[0], out result))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    else
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Same parsing as the PR stable-state handler, applied to the PPC=PR reply: three or more
        /// tokens, first token "R" meaning Stable.
        /// </summary>
        private bool MyDev___Handle_GetPressureStableState_Controller(string returnValue, out PressureStableState result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = PressureStableState.Unkown;
                return false;
            }
            else
            {
                while (returnValue.Contains("  "))
                {
                    returnValue = returnValue.Replace("  ", " ");
                }
                string[] strs = returnValue.Split(' ');


                if (strs.Length < 3)
                {
                    result = PressureStableState.Unkown;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else if (strs[0].Equals("R"))
                {
                    result = PressureStableState.Stable;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    result = PressureStableState.Unstable;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            }
        }

        /// <summary>
        /// The reply must equal the sent VENT= text exactly, with case and spacing significant;
        /// anything else is Fault5000.
        /// </summary>
        private bool MyDev___Handle_Vent(string returnValue, string parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else if (returnValue == parameter)
            {
                errorCode = iErrorCode.Empty;
                return true;
            }
            else
            {
                errorCode = iErrorCode.Fault5000;
                return false;
            }
        }

        private bool MyDev___Handle_SetAutoPressureGenerationSetting(string returnValue, string parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else if (returnValue.Contains(parameter))
            {
                errorCode = iErrorCode.Empty;
                return true;
            }
            else
            {
                errorCode = iErrorCode.Fault3002;
                return false;
            }

        }

        private bool MyDev___Handle_SetPressureUnitAndType(string returnValue, string parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else if (returnValue.ToUpper() == parameter.ToUpper())
            {
                errorCode = iErrorCode.Empty;
                return true;
            }
            else
            {
                errorCode = iErrorCode.Fault3002;
                return false;
            }
        }

        private bool MyDev___Handle_GetMeasMode(string returnValue, out MeasurementMode result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = MeasurementMode.Unknow;
                return false;
            }

            // Exact, case-sensitive comparison with no trimming, so any extra whitespace gives
            // Unknow and Fault3001.
            if (returnValue == "G")
            {
                result = MeasurementMode.G;
                errorCode = iErrorCode.Empty;
                return true;
            }
            else if (returnValue == "AVAC")
            {
                result = MeasurementMode.AVAC;
                errorCode = iErrorCode.Empty;
                return true;
            }
            else if (returnValue == "AATM")
            {
                result = MeasurementMode.AATM;
                errorCode = iErrorCode.Empty;
                return true;
            }
            else if (returnValue == "D")
            {
                result = MeasurementMode.D;
                errorCode = iErrorCode.Empty;
                return true;
            }
            else
            {
                result = MeasurementMode.Unknow;
                errorCode = iErrorCode.Fault3001;
                return false;
            }

        }

        private bool MyDev___Handle_SetMeasMode(string returnValue, string parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else if (returnValue.ToUpper() == parameter.ToUpper())
            {
                errorCode = iErrorCode.Empty;
                return true;
            }
            else
            {
                errorCode = iErrorCode.Fault3002;
                return false;
            }
        }

        /// <summary>
        /// Parses the collapsed PR reply once: the first token gives the stable flag, and tokens
        /// two and three give the target pressure.
        /// </summary>
        private bool MyDev___Handle_GetAllData(string returnValue, out PressureControllerData_AllData result, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                result = PressureControllerData_AllData.Empty;
                return false;
            }
            else
            {
                while (returnValue.Contains("  "))
                {
                    returnValue = returnValue.Replace("  ", " ");
                }
                string[] strs = returnValue.Split(' ');


                if (strs.Length < 3)
                {
                    result = PressureControllerData_AllData.Empty;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double value = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    // A bad value or unit fails the whole read with Fault3001, even when the
                    // stable flag could have been read.
                    if (!iAnalyzer.ICStringToDouble(strs[1], out value) || !PressureUnit.TryParse(strs[2], out unit))
                    {
                        result = PressureControllerData_AllData.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    else
                    {
                        result = new PressureControllerData_AllData();
                        if (strs[0].Equals("R"))
                        {
                            result.StableState = PressureStableState.Stable;
                        }
                        else
                        {
                            result.StableState = PressureStableState.Unstable;
                        }
                        result.TargetPressure = new Pressure(value, unit);
                        result.IsBusy = false;
                        result.IsError = false;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                }
            }

        }

        /// <summary>
        /// Same echo check as MyDev___Handle_GetTargetPressure: the first two tokens must parse,
        /// match the unit, and fall within 1% of the requested value, otherwise Fault5000.
        /// </summary>
        private bool MyDev___Handle_SetTargetPressure_ACal(string returnValue, Pressure parameter, out iErrorCode errorCode)
        {
            if (returnValue.StartsWith("ERR"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                string[] strs = returnValue.Split(' ');
                if (strs.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double value = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    if (!iAnalyzer.ICStringToDouble(strs[0], out value) || !PressureUnit.TryParse(strs[1], out unit))
                    {
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                    else if (Math.Abs(parameter.Value - value) <= Math.Abs(parameter.Value) * 0.01 && parameter.Unit == unit)
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            } 
        }

        #endregion
    }


}
