/*
 * Drives a pressure controller through a line-based text command set, over a serial port or a
 * network socket. Nearly every public method builds one command string, wraps the reply parsing in
 * a delegate and hands both to the inherited OnExecute. Query delegates turn the reply into a
 * typed result, while check delegates compare the device's echo with the value that was requested.
 * Replies starting with "ERR" are turned into error codes by GetDeviceErrorCode. Pressure readings
 * usually carry the unit found by a preceding UNIT query, and unit and gauge/absolute type share
 * the single UNIT command, so changing one reads the other first. Composite operations chain these
 * calls and collect the steps' results in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Net;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;

using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices;

using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.FlukePPC4;


using DomainPressure = Selbera.Domain.Mechanics.Pressure;
using DomainPressureRange = Selbera.Domain.Mechanics.PressureRange;
using DomainUnit = Selbera.Domain.Unit;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Implements the device's capability interfaces directly on one class and declares no fields
    /// of its own. The state it touches (Name, SN, Tag, Policy, command postfixes, retry settings)
    /// is inherited and gets its starting values in ConstructDefaultInfo. The query and set methods
    /// are independent of each other except where one calls another, such as the pressure reads
    /// that first call GetPressureUnit.
    /// </summary>
    [Serializable]
    public class FlukePPC4Base : FlukeBaseDevice, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IKeyboardLockable, IResettable, IAtmosReadable, IPressureStableStateReadable, IPressureUnitModifiable, IPressureTypeModifiable, IPressureZeroable, IPressureRangeReadable, IPressureMeasurementReadable, IPressureSetValueModifiable, IVentable
    {
        /// <summary>
        /// Network constructor with an explicit connection-oriented flag. Like the other
        /// constructors, it lets the base set up the transport first and only then applies the
        /// device defaults, so values from ConstructDefaultInfo replace anything the base gave the
        /// same properties.
        /// </summary>
        public FlukePPC4Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Network constructor that leaves the connection-oriented choice to the base overload; the
        /// device defaults are applied afterwards.
        /// </summary>
        public FlukePPC4Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with explicit line settings, which go to the base.
        /// ConstructDefaultInfo still records the separate 9600-baud, 8-bit, two-stop-bit,
        /// no-parity default settings object.
        /// </summary>
        public FlukePPC4Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor that needs only a port name. The base receives a default settings
        /// object with 9600 baud, 8 data bits, two stop bits and no parity, the same values that
        /// ConstructDefaultInfo then registers again through SetDefaultDeviceCommSettings.
        /// </summary>
        public FlukePPC4Base(string serialPortName) :
            base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Builds the device from a prepared settings object and then applies the device defaults.
        /// </summary>
        public FlukePPC4Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing communication client, so the transport is whatever that client already
        /// is; the device defaults are still applied afterwards.
        /// </summary>
        public FlukePPC4Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Resets the inherited identity and protocol properties to this device's starting values.
        /// Each constructor calls it as its last step, so a value changed here changes for every
        /// way of building the device. SN starts empty and is filled only when GetSN succeeds; Name
        /// starts as a fixed label and is overwritten when GetName succeeds.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers the serial defaults (9600 baud, 8 data bits, two stop bits, no parity)
            // whichever constructor ran, the network ones included.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            Name = "FlukePPC4";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(2000, 200, 1);
            // Commands are terminated with carriage return and line feed. The reply parsers
            // compare replies with bare strings such as "R" or "MODE=1", so they only succeed when
            // no terminator is left in the text they are given.
            this.CmdPostfixs = new char[] { '\r', '\n' };
            // RetryCount and RetryTimeSpan are inherited settings; this class sets them here and
            // does not read them itself.
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;
        }

        #region 实现IDevice接口

        /// <summary>
        /// Returns the sixth comma-separated field of the identification reply as the version
        /// string. GetDevType and GetSerialNumber send the same command and pick other fields, so a
        /// change in the reply's field layout affects all three methods.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            // A query handler receives the reply text and, as C# requires for out parameters, must
            // assign both result and errorCode on every path; returning false marks the exchange
            // as failed with the error code it set.
            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Spaces are stripped from the whole reply before splitting, so fields come
                    // out unpadded and a field such as "1 2" becomes "12". For a reply "A, B, C,
                    // D, E, F" the fields are A to F and the result is "F"; a reply with five or
                    // fewer fields fails with Fault2001.
                    string[] AfterSpilt = returnValue.Replace(" ", "").Split(',');
                    if (AfterSpilt.Length > 5)
                    {
                        result = AfterSpilt[5];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };
            // Each call makes its own *IDN? exchange, so calling GetVersion, GetDevType and
            // GetSerialNumber in turn sends the command three times.
            return this.OnExecute<string>(analyzeHandler, "*IDN?");
        }

        /// <summary>
        /// Returns the second field of the *IDN? reply after all spaces are removed; with fewer
        /// than two fields it fails with Fault2001. IsExist and GetName both rely on this method,
        /// so the field index used here decides how the device identifies itself.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Replace(" ", "").Split(',');
                    if (AfterSpilt.Length > 1)
                    {
                        result = AfterSpilt[1];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };
            return OnExecute<string>(analyzeHandler, "*IDN?");
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any direct call on this class is rejected by
        /// the compiler. The method exists to satisfy the device-type interface and returns a
        /// default response without talking to the device.
        /// </summary>
        [Obsolete("Fluke设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            return new iResponse();
        }

        /// <summary>
        /// Returns the third field of the *IDN? reply with spaces removed. The length test requires
        /// at least four fields before the third is taken, so "A,B,C,D" yields "C" and a shorter
        /// reply fails with Fault2001.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Replace(" ", "").Split(',');
                    if (AfterSpilt.Length > 3)
                    {
                        result = AfterSpilt[2];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };
            return this.OnExecute<string>(analyzeHandler, "*IDN?");
        }

        /// <summary>
        /// Same obsolete-with-error arrangement as SetDevType: direct calls do not compile, and the
        /// body returns a default response without sending anything.
        /// </summary>
        [Obsolete("Fluke设备不允许写入SN号，保留该方法仅为了实现接口功能", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }

        /// <summary>
        /// Switches front-panel control by sending a bare LOCAL or REMOTE command and accepting the
        /// result only when the echo equals that same word exactly. This check handler has no
        /// ERR-prefix branch, so an error reply simply fails the comparison and comes back as
        /// Fault3002 rather than as a decoded device error.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // A check handler gets the reply plus the expected value passed as OnExecute's last
            // argument; here that expected value is the command word itself.
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Open selects LOCAL; every other state, UnKnown included, selects REMOTE.
            // LockKeyboard and UnlockKeyboard are thin wrappers over this choice.
            if (state == OpenCloseState.Open)
                return this.OnExecute<string>(analyzeHandler, "LOCAL", "LOCAL");
            else
                return this.OnExecute<string>(analyzeHandler, "REMOTE", "REMOTE");
        }

        /// <summary>
        /// Locking maps to the REMOTE command through SetKeyboardState.
        /// </summary>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// Unlocking maps to the LOCAL command through SetKeyboardState.
        /// </summary>
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        /// <summary>
        /// Sends *RST and succeeds only if the device echoes *RST exactly. As in SetKeyboardState,
        /// an ERR reply is not decoded here and surfaces as Fault3002.
        /// </summary>
        public iResponse Reset()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return this.OnExecute<string>(analyzeHandler, "*RST", "*RST");
        }

        #endregion

        #region 系统日期时间

        /// <summary>
        /// Builds one DateTime from two separate queries: the date part comes from GetDate, and the
        /// hour, minute and second come from GetTime. The date is read first. If either query
        /// fails, the method stops there and returns Fault3001 with that query's own results, so
        /// the caller is not given a value assembled from a failed read.
        /// </summary>
        public iResponse<DateTime> GetSystemDateTime()
        {
            List<iResult> Results = new List<iResult>();

            iResponse<DateTime> response_Date = GetDate();
            Results.AddRange(response_Date.Content);
            if (!response_Date.IsCorrect)
                return new iResponse<DateTime>(response_Date.Content, iErrorCode.Fault3001);

            iResponse<DateTime> response_Time = GetTime();
            Results.AddRange(response_Time.Content);
            if (!response_Time.IsCorrect)
                return new iResponse<DateTime>(response_Time.Content, iErrorCode.Fault3001);

            // Only year, month and day of the date reply and hour, minute and second of the time
            // reply are used; the other components of each parsed DateTime are dropped, fractions
            // of a second included.
            DateTime Result = new DateTime(response_Date.Result.Year, response_Date.Result.Month, response_Date.Result.Day, response_Time.Result.Hour, response_Time.Result.Minute,response_Time.Result.Second);
            return new iResponse<DateTime>(Results, Result);
        }

        /// <summary>
        /// Writes the date, then the time, from the same DateTime and stops at the first failed
        /// step with Fault3001. SetTime queries the time format itself, so a successful call sends
        /// three commands. On success the collected results of both steps are returned.
        /// </summary>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            List<iResult> Results = new List<iResult>();

            iResponse response_Date = SetDate(dateTime);
            Results.AddRange(response_Date.Content);
            if (!response_Date.IsCorrect)
                return new iResponse<DateTime>(response_Date.Content, iErrorCode.Fault3001);

            iResponse response_Time = SetTime(dateTime);
            Results.AddRange(response_Time.Content);
            if (!response_Time.IsCorrect)
                return new iResponse<DateTime>(response_Time.Content, iErrorCode.Fault3001);

            return new iResponse(Results);
        }

        #endregion

        #region 实现IPressureReadable接口

        /// <summary>
        /// Reads the ambient pressure reported by the ATM command. GetPressureUnit is queried first
        /// and its unit is attached to the number, because the unit text in the ATM reply is not
        /// parsed. If the unit query fails, its results and error code are returned and ATM is not
        /// sent.
        /// </summary>
        public iResponse<DomainPressure> GetAtmos()
        {
            // Any failure of this unit query ends the method before the ATM exchange.
            iResponse<DomainUnit> response = GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<DomainPressure>(response.Content, response.ErrorCode);
            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {
                result = DomainPressure.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Collapses every run of spaces to a single space by repeating the replace
                    // until no double space remains, so that splitting on one space yields no
                    // empty tokens between fields. For example, "14.7   psia" becomes "14.7 psia"
                    // and splits into two tokens.
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    // At least two tokens are required even though only the first one, the number,
                    // is read; a bare number without a unit token fails with Fault2001.
                    if (AfterSpilt.Length > 1)
                    {
                        double Value;
                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out Value))
                        {
                            errorCode = iErrorCode.Empty;
                            // Uses the unit from the earlier UNIT query, captured by the delegate,
                            // rather than the unit text that follows the number in the reply.
                            result = new DomainPressure(Value, response.Result);
                            return true;
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                            result = DomainPressure.Empty;
                            return false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };

            return this.OnExecute<DomainPressure>(analyzeHandler, "ATM");
        }

        /// <summary>
        /// Reads the ready state with SR: a reply of exactly "R" maps to Stable and "NR" to
        /// NoStable. Any other text, including lowercase or padded forms, fails with Fault2002 and
        /// leaves the result UnKnown.
        /// </summary>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            AnalyseReturnValueHandler_Fluke<PressureStableState> analyzeHandler = delegate(string returnValue, out PressureStableState result, out iErrorCode errorCode)
            {
                result = PressureStableState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "NR":
                            result = PressureStableState.NoStable;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "R":
                            result = PressureStableState.Stable;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<PressureStableState>(analyzeHandler, "SR");
        }

        /// <summary>
        /// Turns the stable-state query into a pass or fail response. It succeeds only when the
        /// state is Stable, gives Fault3003 when the device answered NoStable, and passes on the
        /// query's own error code when the read itself failed. TotalVent polls this method to
        /// decide when venting has settled.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> response = this.GetPressureStableState();
            if (response.IsCorrect)
            {
                if (response.Result == PressureStableState.Stable)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }

        #endregion

        #region 实现IPressureUnitModifiable接口

        /// <summary>
        /// Reads the current pressure unit with UNIT. The unit text carries a one-letter pressure
        /// type after the unit name. That letter is removed, the rest is upper-cased and looked up
        /// in UnitStringConverter.StringUnitDictionary, and a name missing from that table fails
        /// with Fault3001. Many pressure reads call this first, so it is the query sent most often
        /// by this class.
        /// </summary>
        public iResponse<DomainUnit> GetPressureUnit()
        {
            AnalyseReturnValueHandler_Fluke<DomainUnit> analyzeHandler = delegate(string returnValue, out DomainUnit result, out iErrorCode errorCode)
            {
                result = DomainUnit.unknown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // When a comma follows the unit, only the character just before the first
                    // comma is removed, and spaces are kept. Otherwise the last character is
                    // removed and all spaces are dropped. For example, "psig" becomes "PSI", and
                    // "psig,x" becomes "PSI,X", with the comma part still attached for the lookup.
                    if (returnValue.IndexOf(',') > 0)
                        returnValue = returnValue.Remove(returnValue.IndexOf(',') - 1, 1).ToUpper();
                    else
                        returnValue = returnValue.Remove(returnValue.Length - 1).Replace(" ", "").ToUpper();
                    if (UnitStringConverter.StringUnitDictionary.ContainsKey(returnValue))
                    {
                        result = UnitStringConverter.StringUnitDictionary[returnValue];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };
            return this.OnExecute<DomainUnit>(analyzeHandler, "UNIT");
        }

        /// <summary>
        /// Changes the unit while keeping the current gauge/absolute type, because both travel in
        /// the one UNIT= command. It looks up the unit's command text, reads the type with
        /// GetPressureType, attaches the type letter, sends the command, and then checks that the
        /// echo names the requested unit. The pressure setters call this first so that the bare
        /// number they send is read in the unit of their argument.
        /// </summary>
        public iResponse SetPressureUnit(DomainUnit unit)
        {
            string PressureUnitString = string.Empty;

            // A unit with no entry in UnitStringConverter.UnitStringDictionary fails with
            // Fault4000 and an empty result list before anything is sent.
            if (UnitStringConverter.UnitStringDictionary.ContainsKey(unit))
                PressureUnitString = UnitStringConverter.UnitStringDictionary[unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            iResponse<PressureType> response = GetPressureType();

            // A failed type read is returned as it is, so the caller sees the type query's results
            // and error code.
            if (!response.IsCorrect)
                return response;

            // The type letter goes in front of the first comma when the unit text has one, and at
            // the end otherwise. If the table gives "psi" and the type is G, the command becomes
            // UNIT=psiG; a table text "x,y" would become "xG,y".
            if (PressureUnitString.IndexOf(",") > 0)
            {
                PressureUnitString = PressureUnitString.Insert(PressureUnitString.IndexOf(","), PressureTypeLetter(response.Result));
            }
            else
            {
                PressureUnitString += PressureTypeLetter(response.Result);
            }

            // Parses the echo the way GetPressureUnit does (drop the type letter, upper-case, look
            // up) and accepts it only if it maps to the unit that was requested. An unknown name
            // or a different unit gives Fault3002; the type letter in the echo is not compared.
            AnalyseReturnValueHandler_Fluke_Check<DomainUnit> analyzeHandler = delegate(string returnValue, DomainUnit parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue.IndexOf(",") > 0)
                    {
                        returnValue = returnValue.Remove(returnValue.IndexOf(',') - 1, 1).ToUpper();
                    }
                    else
                    {
                        returnValue = returnValue.Remove(returnValue.Length - 1).Replace(" ", "").ToUpper();
                    }

                    DomainUnit Unit = PressureUnit.unknown;

                    if (UnitStringConverter.StringUnitDictionary.ContainsKey(returnValue))
                    {
                        Unit = UnitStringConverter.StringUnitDictionary[returnValue];
                        if (Unit==parameter)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }

                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return this.OnExecute<DomainUnit>(analyzeHandler, "UNIT=" + PressureUnitString, unit);
        }

        #endregion

        #region 实现IPressureTypeModifiable接口

        public iResponse PressureZero()
        {
            List<iResult> Results = new List<iResult>();

            return new iResponse(Results);
        }
        
        /// <summary>
        /// Reads the gauge/absolute type from the same UNIT reply that GetPressureUnit parses. It
        /// takes the single character just before the first comma, or the last character when there
        /// is no comma. "psig" yields "g", which maps to G after upper-casing, and "kPaa" yields
        /// "a", which maps to A; any other letter fails with Fault3001.
        /// </summary>
        public iResponse<PressureType> GetPressureType()
        {
            AnalyseReturnValueHandler_Fluke<PressureType> analyzeHandler = delegate(string returnValue, out PressureType result, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = PressureType.UnKnown;
                    return false;
                }
                else
                {
                    // The comma test is greater than zero, so a reply that starts with a comma is
                    // handled by the last-character branch.
                    if (returnValue.IndexOf(",") > 0)
                    {
                        returnValue = returnValue.Substring(returnValue.IndexOf(",") - 1, 1);
                    }
                    else
                    {
                        returnValue = returnValue.Substring(returnValue.Length - 1);
                    }

                    if (returnValue.ToUpper().Equals("G"))
                    {
                        result = PressureType.G;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else if (returnValue.ToUpper().Equals("A"))
                    {
                        result = PressureType.A;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        result = PressureType.UnKnown;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };
            return OnExecute<PressureType>(analyzeHandler, "UNIT");
        }

        /// <summary>
        /// Changes only the type letter. It reads the current unit, turns that unit back into
        /// command text through UnitStringConverter.UnitStringDictionary, and resends it with the
        /// new letter.
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            // A failed unit read is returned unchanged and nothing is sent.
            iResponse<DomainUnit> response = GetPressureUnit();

            if (!response.IsCorrect)
                return response;

            string UnitString = string.Empty;

            // If the current unit has no command text in the table, the method fails with
            // Fault2005 before sending and carries the unit query's results.
            if (UnitStringConverter.UnitStringDictionary.ContainsKey(response.Result))
                UnitString = UnitStringConverter.UnitStringDictionary[response.Result];
            else
                return new iResponse(response.Content, iErrorCode.Fault2005);

            if (UnitString.IndexOf(",") > 0)
            {
                UnitString = UnitString.Insert(UnitString.IndexOf(","), PressureTypeLetter(type));
            }
            else
            {
                UnitString += PressureTypeLetter(type);
            }

            // Extracts the type letter from the echo in the same way as GetPressureType and
            // compares it, upper-cased, with the letter of the requested type; a mismatch gives
            // Fault3002.
            AnalyseReturnValueHandler_Fluke_Check<PressureType> analyzeHandler = delegate(string returnValue, PressureType parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue.IndexOf(",") > 0)
                    {
                        returnValue = returnValue.Substring(returnValue.IndexOf(",") - 1, 1);
                    }
                    else
                    {
                        returnValue = returnValue.Substring(returnValue.Length - 1);
                    }

                    // Compares against the type letter (G or A) of the requested enum value.
                    if (returnValue.ToUpper().Equals(PressureTypeLetter(parameter)))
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
            };
            return OnExecute<PressureType>(analyzeHandler, "UNIT=" + UnitString, type);
        }

        /// <summary>
        /// Derives the command letter from the enum member's name, taking its first character
        /// upper-cased. PressureType.G gives "G", PressureType.A gives "A" and PressureType.UnKnown
        /// gives "U".
        /// </summary>
        private static string PressureTypeLetter(PressureType type)
        {
            return type.ToString().Substring(0, 1).ToUpper();
        }

        #endregion

        #region 实现IPressureRangeReadable接口

        /// <summary>
        /// Combines the measurement range limits into one range object. The upper limit is read
        /// first. GetPressureRange_LowerLimit then reads the type and the upper limit again, so a
        /// successful call sends RANGE, UNIT and RANGE. The first failure ends the call with that
        /// step's error code.
        /// </summary>
        public iResponse<DomainPressureRange> GetPressureRange()
        {
            List<iResult> Results = new List<iResult>();

            iResponse<DomainPressure> response_UpLimit = this.GetPressureRange_UpperLimit();
            Results.AddRange(response_UpLimit.Content);
            if (!response_UpLimit.IsCorrect)
                return new iResponse<DomainPressureRange>(response_UpLimit.Content, response_UpLimit.ErrorCode);

            iResponse<DomainPressure> response_LowLimit = this.GetPressureRange_LowerLimit();
            Results.AddRange(response_LowLimit.Content);
            if (!response_LowLimit.IsCorrect)
                return new iResponse<DomainPressureRange>(Results, response_LowLimit.ErrorCode);

            DomainPressure UpLimit  = response_UpLimit.Result;
            DomainPressure LowLimit = response_LowLimit.Result;

            // The range constructor takes the lower limit first and the upper limit second.
            return new iResponse<DomainPressureRange>(Results, new DomainPressureRange(LowLimit, UpLimit));
        }

        #endregion

        #region 实现IPressureMeasurementReadable接口

        /// <summary>
        /// Reads the measured pressure with PR after fetching the current unit. The reply must have
        /// at least three space-separated tokens, and the number is the second one. For a reply
        /// shaped "X 100.5 psig" the result is 100.5 in the unit returned by UNIT; a non-numeric
        /// second token gives Fault3001.
        /// </summary>
        public iResponse<DomainPressure> GetPressure()
        {
            iResponse<DomainUnit> response = this.GetPressureUnit();

            if (!response.IsCorrect)
                return new iResponse<DomainPressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    // More than two tokens are required, so a two-token reply fails with Fault2001
                    // even if its second token is numeric.
                    if (AfterSpilt.Length > 2)
                    {
                        double Value;
                        if (iAnalyzer.ICStringToDouble(AfterSpilt[1], out Value))
                        {
                            errorCode = iErrorCode.Empty;
                            result = new DomainPressure(Value, response.Result);
                            return true;
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                            result = DomainPressure.Empty;
                            return false;

                        }
                    }
                    else
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "PR");
        }

        /// <summary>
        /// Reads the set point with TP. Unlike PR, the number is the first token and two tokens are
        /// enough, so "100.5 psig" yields 100.5 in the unit from the preceding UNIT query.
        /// </summary>
        public iResponse<DomainPressure> GetTargetPressure()
        {
            iResponse<DomainUnit> response = this.GetPressureUnit();

            if (!response.IsCorrect)
                return new iResponse<DomainPressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length > 1)
                    {
                        double Value;
                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out Value))
                        {
                            errorCode = iErrorCode.Empty;
                            result = new DomainPressure(Value, response.Result);
                            return true;
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                            result = DomainPressure.Empty;
                            return false;

                        }
                    }
                    else
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "TP");
        }
        #endregion

        #region 实现IPressureSetValueModifiable接口

        /// <summary>
        /// Writes the set point in two steps. SetPressureUnit switches the device to p.Unit so that
        /// the bare number in PS= is read in that unit, and then PS= is sent. If the unit change
        /// fails, its response is returned and PS= is not sent.
        /// </summary>
        public iResponse SetTargetPressure(DomainPressure p)
        {
            // The unit change is a full exchange of its own, with a type read and a verified UNIT=
            // write, before the set point goes out.
            iResponse response = this.SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " "))
                    { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        DomainUnit unit = PressureUnit.unknown;

                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            // Success needs the first token of the echo to parse to exactly the
                            // double that was sent; there is no tolerance. An echo of 100.1234 for
                            // a request of 100.12345 gives Fault5000.
                            if (parameter.Value == val)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };
            // The number is formatted with the parameterless ToString, so its text follows the
            // current culture's number format.
            return OnExecute<DomainPressure>(analyzeHandler, "PS=" + p.Value.ToString(), p);
        }
        #endregion

        #region 实现IVentable接口

        /// <summary>
        /// Fills one snapshot from two readings. PRR, through GetAvailablePressueInfor, supplies
        /// the stable state, current pressure and a status number, and then TP supplies the target
        /// pressure. If PRR fails, only its results are returned; if TP fails, the results of both
        /// are returned with TP's error code.
        /// </summary>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            PressureControllerData_AllData data = default(PressureControllerData_AllData);
            List<iResult> Results = new List<iResult>();

            iResponse<AvailablePressueInfor> response_Infor = this.GetAvailablePressueInfor();
            Results.AddRange(response_Infor.Content);
            if (!response_Infor.IsCorrect)
                return new iResponse<PressureControllerData_AllData>(response_Infor.Content, response_Infor.ErrorCode);

            // Rate, ambient pressure and uncertainty from the PRR reply are not copied into the
            // snapshot.
            data.StableState = response_Infor.Result.PressureStableState;
            data.CurrentPressure = response_Infor.Result.Pressure;

            iResponse<DomainPressure> response_Target = this.GetTargetPressure();
            Results.AddRange(response_Target.Content);
            if (!response_Target.IsCorrect)
                return new iResponse<PressureControllerData_AllData>(Results, response_Target.ErrorCode);

            data.TargetPressure = response_Target.Result;

            // Status 0 maps to Measure, 512 and 64 map to Vent, and every other value maps to
            // Control. ISControlMode uses the same three values to split control from non-control,
            // so the two lists must change together.
            switch (response_Infor.Result.Status)
            {
                case 0:
                    data.ControlMode = PressureControlMode.Measure;
                    break;
                case 512:
                    data.ControlMode = PressureControlMode.Vent;
                    break;
                case 64:
                    data.ControlMode = PressureControlMode.Vent;
                    break;
                default:
                    data.ControlMode = PressureControlMode.Control;
                    break;
            }

            return new iResponse<PressureControllerData_AllData>(Results, data);
        }

        /// <summary>
        /// Opens the vent through Vent(OpenCloseState); this interface entry point has no way to
        /// close it.
        /// </summary>
        public iResponse Vent()
        {
            return Vent(OpenCloseState.Open);
        }

        #endregion

        #region Fluke PPC4独有方法

        /// <summary>
        /// Vents the system and waits for it to settle. It opens the vent, pauses five seconds,
        /// polls IsPressureStable once a second until it reports Stable or maxWaitingTime has
        /// passed since the pause ended, and finally closes the vent. Each exchange's results are
        /// appended to one list in order, and the calling thread is blocked for the whole wait.
        /// </summary>
        public iResponse TotalVent(TimeSpan maxWaitingTime)
        {
            List<iResult> Results = new List<iResult>();
            iErrorCode ErrorCode = new iErrorCode();

            // A failed open returns its error code straight away, with no pause and no polling.
            iResponse response = Vent(OpenCloseState.Open);
            Results.AddRange(response.Content);
            if (!response.IsCorrect)
            {
                ErrorCode = response.ErrorCode;
                return new iResponse(Results, ErrorCode);
            }
            else
            {
                // The fixed five-second pause comes before the timer starts. With maxWaitingTime
                // of 30 seconds, a device that never settles keeps the call busy for about 35
                // seconds plus exchange time.
                System.Threading.Thread.Sleep(5000);
                DateTime StartTime = DateTime.Now;
                while (true)
                {
                    // On timeout the method returns Fault3004 with the results so far; the close
                    // step below is reached only after a Stable reading.
                    if (DateTime.Now - StartTime > maxWaitingTime)
                    {
                        ErrorCode = iErrorCode.Fault3004;
                        return new iResponse(Results, ErrorCode);
                    }

                    // Any failure of IsPressureStable, whether NoStable or a read error, counts as
                    // not yet stable and is retried after one second.
                    response = IsPressureStable();
                    Results.AddRange(response.Content);
                    if (response.IsCorrect)
                    {
                        break;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                // The vent is closed once stability is seen. A failure here returns the close
                // command's error code along with all earlier results.
                response = Vent(OpenCloseState.Close);
                Results.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    ErrorCode = response.ErrorCode;
                    return new iResponse(Results, ErrorCode);
                }
                else
                    return new iResponse(Results);
            }
        }
        #endregion

        #region 基类Fluke_PPC4实现的IFluke_PPC4接口
        /// <summary>
        /// Returns the same value as GetSerialNumber; GetSN goes through this method.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return GetSerialNumber();
        }

        /// <summary>
        /// Reads the user ID label with ID and returns the reply text unchanged unless it starts
        /// with ERR.
        /// </summary>
        public iResponse<string> GetUserIDLabel()
        {
            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute<string>(analyzeHandler, "ID");
        }

        /// <summary>
        /// Writes the label with ID= and succeeds only when the echo equals the label upper-cased.
        /// A label "abc" therefore expects the reply "ABC", and any other non-error reply gives
        /// Fault3002.
        /// </summary>
        public iResponse SetUserIDLabel(string label)
        {
            string cmd = "ID=" + label;

            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter.ToUpper())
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
            };
            return OnExecute<string>(analyzeHandler, cmd, label);
        }

        /// <summary>
        /// Reads the last error text with ERR. Because the handler treats a reply starting with
        /// "ERR" as a device error, a reply of that shape is decoded through GetDeviceErrorCode and
        /// reported as a failure instead of being returned as text.
        /// </summary>
        public iResponse<string> GetErrorString()
        {
            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute<string>(analyzeHandler, "ERR");
        }

        /// <summary>
        /// Reads the message format with MSGFMT. Both the full form "MSGFMT=0"/"MSGFMT=1" and the
        /// bare digit are accepted, with 0 mapping to Classic and 1 to Enhanced; anything else
        /// fails with Fault2002.
        /// </summary>
        public iResponse<CommandFormat> GetCommandFormat()
        {
            AnalyseReturnValueHandler_Fluke<CommandFormat> analyzeHandler = delegate(string returnValue, out CommandFormat result, out iErrorCode errorCode)
            {
                result = CommandFormat.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "MSGFMT=0":
                            result = CommandFormat.Classic;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "MSGFMT=1":
                            result = CommandFormat.Enhanced;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "0":
                            result = CommandFormat.Classic;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "1":
                            result = CommandFormat.Enhanced;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<CommandFormat>(analyzeHandler, "MSGFMT");
        }

        /// <summary>
        /// Sends MSGFMT=1 for Enhanced or MSGFMT=0 for Classic, and the echo must equal exactly the
        /// expected string passed as OnExecute's second argument. Any other format value fails with
        /// Fault4000 and nothing is sent.
        /// </summary>
        public iResponse SetCommandFormat(CommandFormat format)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };

            if (format == CommandFormat.Enhanced)
            {
                return OnExecute<string>(analyzeHandler, "MSGFMT=1", "1");
            }
            else if (format == CommandFormat.Classic)
            {
                return OnExecute<string>(analyzeHandler, "MSGFMT=0", "MSGFMT=0");
            }
            else
            {
                return new iResponse(new List<iResult>(),iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// Reads the date with DATE. The reply is treated as eight digits in year, month, day
        /// order. Slashes are inserted after the fourth and sixth digits, turning "YYYYMMDD" into
        /// "YYYY/MM/DD", and the result is parsed with DateTime.TryParse under the current culture.
        /// A parse failure gives Fault2002 and leaves DateTime.MinValue.
        /// </summary>
        public iResponse<DateTime> GetDate()
        {
            AnalyseReturnValueHandler_Fluke<DateTime> analyzeHandler = delegate(string returnValue, out DateTime result, out iErrorCode errorCode)
            {
                result = DateTime.MinValue;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The second Insert counts the slash added by the first one, which is why its
                    // index is 7 rather than 6.
                    string NewStr = returnValue.Insert(4, "/").Insert(7, "/");
                    if (DateTime.TryParse(NewStr, out result))
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2002;
                        return false;
                    }
                }
            };

            return OnExecute<DateTime>(analyzeHandler, "DATE");
        }

        /// <summary>
        /// Builds DATE= followed by the year as plain digits and the month and day padded to two
        /// digits, the same eight-digit layout that GetDate reads back. The check parses the echo
        /// the same way and compares only the date part, so a time component in the argument has no
        /// effect.
        /// </summary>
        public iResponse SetDate(DateTime date)
        {
            string cmd = "DATE=" + date.Year.ToString() + date.Month.ToString("00") + date.Day.ToString("00");

            AnalyseReturnValueHandler_Fluke_Check<DateTime> analyzeHandler = delegate(string returnValue, DateTime parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string NewStr = returnValue.Insert(4, "/").Insert(7, "/");
                    DateTime dt = DateTime.MinValue;
                    if (DateTime.TryParse(NewStr, out dt))
                    {
                        if (dt.Date == parameter.Date)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }

                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute<DateTime>(analyzeHandler, cmd, date);
        }

        /// <summary>
        /// Reads the time with TIME and parses the reply directly with DateTime.TryParse.
        /// GetSystemDateTime uses only the hour, minute and second of the result, and a reply that
        /// does not parse gives Fault2002.
        /// </summary>
        public iResponse<DateTime> GetTime()
        {
            AnalyseReturnValueHandler_Fluke<DateTime> analyzeHandler = delegate(string returnValue, out DateTime result, out iErrorCode errorCode)
            {
                result = DateTime.MinValue;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    if (DateTime.TryParse(returnValue, out result))
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2002;
                        return false;
                    }
                }
            };
            return OnExecute<DateTime>(analyzeHandler, "TIME");
        }

        /// <summary>
        /// Writes the time in the clock format the device is currently set to, so it first reads
        /// TIMEFMT. A failed read or an unknown format returns Fault3002 without sending TIME=.
        /// </summary>
        public iResponse SetTime(DateTime date)
        {
                        
            iResponse<TimeFormat> response_TimeFormat = this.GetTimeFormat();
            if(!response_TimeFormat.IsCorrect)
                return new iResponse(response_TimeFormat.Content, iErrorCode.Fault3002);

            string cmd = string.Empty;

            // In 12-hour mode the hour is written with hh and the suffix is chosen from the
            // 24-hour value. 15:04:05 becomes "TIME=03:04:05pm" and 00:30:00 becomes
            // "TIME=12:30:00am".
            if (response_TimeFormat.Result == TimeFormat.H12)
            {
                cmd = "TIME=" + date.ToString("hh:mm:ss") + (date.Hour >= 12 ? "pm" : "am");
            }
            else if (response_TimeFormat.Result == TimeFormat.H24)
            {
                // In 24-hour mode HH gives 00 to 23, so 15:04:05 is sent as "TIME=15:04:05".
                cmd = "TIME=" + date.ToString("HH:mm:ss");
            }
            else
                return new iResponse(response_TimeFormat.Content, iErrorCode.Fault3002);


            AnalyseReturnValueHandler_Fluke_Check<DateTime> analyzeHandler = delegate(string returnValue, DateTime parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    DateTime dt = DateTime.MinValue;
                    if (DateTime.TryParse(returnValue, out dt))
                    {
                        // The comparison uses TimeOfDay in whole seconds, because the echo carries
                        // no fraction of a second.
                        if (dt.TimeOfDay == TimeSpan.FromTicks(parameter.TimeOfDay.Ticks - parameter.TimeOfDay.Ticks % TimeSpan.TicksPerSecond))
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute<DateTime>(analyzeHandler, cmd ,date);
        }

        /// <summary>
        /// Reads the clock format with TIMEFMT, matching exactly: "TIMEFMT=0" is H12 and
        /// "TIMEFMT=1" is H24. SetTime depends on this mapping to choose its command layout.
        /// </summary>
        public iResponse<TimeFormat> GetTimeFormat()
        {
            AnalyseReturnValueHandler_Fluke<TimeFormat> analyzeHandler = delegate(string returnValue, out TimeFormat result, out iErrorCode errorCode)
            {
                result = TimeFormat.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "TIMEFMT=0":
                            result = TimeFormat.H12;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "TIMEFMT=1":
                            result = TimeFormat.H24;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<TimeFormat>(analyzeHandler, "TIMEFMT");
        }

        /// <summary>
        /// Sends TIMEFMT=1 for H24 or TIMEFMT=0 for H12 and requires the echo to equal that command
        /// exactly. Other values fail with Fault4000 without sending.
        /// </summary>
        public iResponse SetTimeFormat(TimeFormat format)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };

            if (format == TimeFormat.H24)
            {
                return OnExecute<string>(analyzeHandler, "TIMEFMT=1", "TIMEFMT=1");
            }
            else if (format == TimeFormat.H12)
            {
                return OnExecute<string>(analyzeHandler, "TIMEFMT=0", "TIMEFMT=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// Reads MEM and maps "MEM=0" to true and "MEM=1" to false; any other reply fails with
        /// Fault2002 and a false result.
        /// </summary>
        public iResponse<bool> GetMemoryState()
        {
            AnalyseReturnValueHandler_Fluke<bool> analyzeHandler = delegate(string returnValue, out bool result, out iErrorCode errorCode)
            {
                result = false;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "MEM=0":
                            result = true;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "MEM=1":
                            result = false;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<bool>(analyzeHandler, "MEM");
        }

        /// <summary>
        /// Sends AUTOZERO=1 for Open or AUTOZERO=0 for Close, each verified by an exact echo of the
        /// same command. Other states give Fault4000 without sending.
        /// </summary>
        public iResponse SetAutoZeroState(OpenCloseState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };

            if (state == OpenCloseState.Open)
            {
                return OnExecute<string>(analyzeHandler, "AUTOZERO=1", "AUTOZERO=1");
            }
            else if (state == OpenCloseState.Close)
            {
                return OnExecute<string>(analyzeHandler, "AUTOZERO=0", "AUTOZERO=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        public iResponse OpenAutoZero()
        {
            return SetAutoZeroState(OpenCloseState.Open);
        }

        public iResponse CloseAutoZero()
        {
            return SetAutoZeroState(OpenCloseState.Close);
        }

        /// <summary>
        /// Reads AUTOZERO and accepts only the full forms "AUTOZERO=0" (Close) and "AUTOZERO=1"
        /// (Open); anything else gives Fault2002.
        /// </summary>
        public iResponse<OpenCloseState> GetAutoZeroState()
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> analyzeHandler = delegate(string returnValue, out OpenCloseState result, out iErrorCode errorCode)
            {
                result = OpenCloseState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "AUTOZERO=0":
                            result = OpenCloseState.Close;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "AUTOZERO=1":
                            result = OpenCloseState.Open;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(analyzeHandler, "AUTOZERO");
        }

        /// <summary>
        /// Succeeds only when auto-zero reads Open. Close gives Fault3003, and a failed read passes
        /// its own error code through.
        /// </summary>
        public iResponse IsAutoZeroOpen()
        {
            iResponse<OpenCloseState> response = this.GetAutoZeroState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Open)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }

        /// <summary>
        /// Mirror of IsAutoZeroOpen: succeeds only for Close, and Open gives Fault3003.
        /// </summary>
        public iResponse IsAutoZeroClose()
        {
            iResponse<OpenCloseState> response = this.GetAutoZeroState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Close)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }

        /// <summary>
        /// Builds the screen-saver argument as the time followed by ",0" for Pressure or ",1" for
        /// Factory, so time 10 with Pressure sends "SCRSAV=10,0". Other types fail with Fault4000
        /// before sending, and the time is sent as given, without a range check.
        /// </summary>
        public iResponse SetScreenSaver(int time, ScreenSaverType type)
        {
            string cmd = string.Empty;
            if (type == ScreenSaverType.Pressure)
                cmd = time.ToString() + ",0";
            else if (type == ScreenSaverType.Factory)
                cmd = time.ToString() + ",1";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Spaces are stripped from the echo before the comparison, so "10, 0" matches
                    // the expected "10,0"; a mismatch gives Fault5000.
                    returnValue = returnValue.Replace(" ", "");
                    if (parameter == returnValue)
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
            };
            return OnExecute<string>(analyzeHandler, "SCRSAV=" + cmd, cmd);
        }

        /// <summary>
        /// Writes GPIB=&lt;address&gt;, parses the echo as a number and truncates it to int before
        /// comparing, so an echo of "5.0" matches address 5.
        /// </summary>
        public iResponse SetGPIBAddress(int address)
        {
            AnalyseReturnValueHandler_Fluke_Check<int> analyzeHandler = delegate(string returnValue, int parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue, out val))
                    {
                        if (parameter == (int)val)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute<int>(analyzeHandler, "GPIB=" + address.ToString(), address);
        }

        /// <summary>
        /// Reads GPIB and accepts a number strictly between 0 and 32, then truncates it. "12" gives
        /// 12, while "0" or "32" fail with Fault3001 and leave int.MinValue as the result.
        /// </summary>
        public iResponse<int> GetGPIBAddress()
        {
            AnalyseReturnValueHandler_Fluke<int> analyzeHandler = delegate(string returnValue, out int result, out iErrorCode errorCode)
            {
                result = int.MinValue;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValue, out val) || !((val>0) &&(val <32)))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;

                    }
                    else
                    {
                        result = (int)val;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                }
            };
            return OnExecute<int>(analyzeHandler, "GPIB");
        }

        /// <summary>
        /// Sends PASSTHRU= with the text appended unchanged and returns the device's reply text as
        /// it came, unless it starts with ERR.
        /// </summary>
        public iResponse<string> SendToCOM2(string text)
        {
            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };

            return OnExecute<string>(analyzeHandler, "PASSTHRU=" + text);
        }

        /// <summary>
        /// Reads the COM1 settings as four comma-separated fields: baud rate, a parity letter, data
        /// bits and a stop-bit code. For "9600,N,8,1" the result is 9600 baud, no parity, 8 data
        /// bits and one stop bit. Fields are matched without trimming, so " N" does not match any
        /// parity case and fails with Fault3001. Fewer than four fields give Fault2001.
        /// </summary>
        public iResponse<PPC4CommSettings> GetCOM1Settings()
        {
            AnalyseReturnValueHandler_Fluke<PPC4CommSettings> analyzeHandler = delegate(string returnValue, out PPC4CommSettings result, out iErrorCode errorCode)
            {
                result = PPC4CommSettings.Empty;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] Array = returnValue.Split(',');
                    if (Array.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(Array[0], out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Baudrate = (int)val;
                            // Parity letters N, O, E, M and S map to None, Odd, Even, Mark and
                            // Space, and the match is case-sensitive.
                            switch (Array[1])
                            {
                                case "N":
                                    result.Parity = System.IO.Ports.Parity.None;
                                    break;
                                case "O":
                                    result.Parity = System.IO.Ports.Parity.Odd;
                                    break;
                                case "E":
                                    result.Parity = System.IO.Ports.Parity.Even;
                                    break;
                                case "M":
                                    result.Parity = System.IO.Ports.Parity.Mark;
                                    break;
                                case "S":
                                    result.Parity = System.IO.Ports.Parity.Space;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }
                            if (!iAnalyzer.ICStringToDouble(Array[2], out val))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                result.DataBits = (int)val;

                                // Stop-bit codes "0", "1" and "2" map to the StopBits members
                                // None, One and Two, and "M" maps to OnePointFive; anything else
                                // fails with Fault3001.
                                switch (Array[3])
                                {
                                    case "0":
                                        result.StopBits = System.IO.Ports.StopBits.None;
                                        break;
                                    case "1":
                                        result.StopBits = System.IO.Ports.StopBits.One;
                                        break;
                                    case "2":
                                        result.StopBits = System.IO.Ports.StopBits.Two;
                                        break;
                                    case "M":
                                        result.StopBits = System.IO.Ports.StopBits.OnePointFive;
                                        break;
                                    default:
                                        errorCode = iErrorCode.Fault3001;
                                        return false;
                                }

                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                    }

                }
            };
            return OnExecute<PPC4CommSettings>(analyzeHandler, "COM1");
        }

        /// <summary>
        /// Sends COM1= followed by PPC4CommSettings.ToString(), so the command text depends
        /// entirely on that ToString override. The echo is then parsed with the same four-field
        /// rules as GetCOM1Settings and accepted only if baud rate, data bits, parity and stop bits
        /// all equal the requested values.
        /// </summary>
        public iResponse SetCOM1Settings(PPC4CommSettings commSettings)
        {
            string cmd = commSettings.ToString();

            AnalyseReturnValueHandler_Fluke_Check<PPC4CommSettings> analyzeHandler = delegate(string returnValue, PPC4CommSettings parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] Array = returnValue.Split(',');
                    if (Array.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        PPC4CommSettings setting = PPC4CommSettings.Empty;
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(Array[0], out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            setting.Baudrate = (int)val;
                            switch (Array[1])
                            {
                                case "N":
                                    setting.Parity = System.IO.Ports.Parity.None;
                                    break;
                                case "O":
                                    setting.Parity = System.IO.Ports.Parity.Odd;
                                    break;
                                case "E":
                                    setting.Parity = System.IO.Ports.Parity.Even;
                                    break;
                                case "M":
                                    setting.Parity = System.IO.Ports.Parity.Mark;
                                    break;
                                case "S":
                                    setting.Parity = System.IO.Ports.Parity.Space;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }
                            if (!iAnalyzer.ICStringToDouble(Array[2], out val))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                setting.DataBits = (int)val;

                                switch (Array[3])
                                {
                                    case "0":
                                        setting.StopBits = System.IO.Ports.StopBits.None;
                                        break;
                                    case "1":
                                        setting.StopBits = System.IO.Ports.StopBits.One;
                                        break;
                                    case "2":
                                        setting.StopBits = System.IO.Ports.StopBits.Two;
                                        break;
                                    case "M":
                                        setting.StopBits = System.IO.Ports.StopBits.OnePointFive;
                                        break;
                                    default:
                                        errorCode = iErrorCode.Fault3001;
                                        return false;
                                }

                                // A mismatch in any of the four settings gives Fault3002, while an
                                // echo that cannot be parsed gives Fault2001 or Fault3001.
                                if (setting.Baudrate == parameter.Baudrate &&
                                    setting.DataBits == parameter.DataBits &&
                                    setting.Parity == parameter.Parity &&
                                    setting.StopBits == parameter.StopBits)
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
                    }
                }
            };
            return OnExecute<PPC4CommSettings>(analyzeHandler, "COM1=" + cmd, commSettings);
        }

        /// <summary>
        /// Same parsing as GetCOM1Settings, applied to the COM2 reply. The two methods are separate
        /// copies, so edits to one must be repeated in the other.
        /// </summary>
        public iResponse<PPC4CommSettings> GetCOM2Settings()
        {
            AnalyseReturnValueHandler_Fluke<PPC4CommSettings> analyzeHandler = delegate(string returnValue, out PPC4CommSettings result, out iErrorCode errorCode)
            {
                result = PPC4CommSettings.Empty;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] Array = returnValue.Split(',');
                    if (Array.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(Array[0], out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Baudrate = (int)val;
                            switch (Array[1])
                            {
                                case "N":
                                    result.Parity = System.IO.Ports.Parity.None;
                                    break;
                                case "O":
                                    result.Parity = System.IO.Ports.Parity.Odd;
                                    break;
                                case "E":
                                    result.Parity = System.IO.Ports.Parity.Even;
                                    break;
                                case "M":
                                    result.Parity = System.IO.Ports.Parity.Mark;
                                    break;
                                case "S":
                                    result.Parity = System.IO.Ports.Parity.Space;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }
                            if (!iAnalyzer.ICStringToDouble(Array[2], out val))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                result.DataBits = (int)val;

                                switch (Array[3])
                                {
                                    case "0":
                                        result.StopBits = System.IO.Ports.StopBits.None;
                                        break;
                                    case "1":
                                        result.StopBits = System.IO.Ports.StopBits.One;
                                        break;
                                    case "2":
                                        result.StopBits = System.IO.Ports.StopBits.Two;
                                        break;
                                    case "M":
                                        result.StopBits = System.IO.Ports.StopBits.OnePointFive;
                                        break;
                                    default:
                                        errorCode = iErrorCode.Fault3001;
                                        return false;
                                }

                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                    }
                }
            };
            return OnExecute<PPC4CommSettings>(analyzeHandler, "COM2");
        }

        /// <summary>
        /// Same write-and-verify sequence as SetCOM1Settings, using COM2= and comparing the same
        /// four fields.
        /// </summary>
        public iResponse SetCOM2Settings(PPC4CommSettings commSettings)
        {
            string cmd = commSettings.ToString();

            AnalyseReturnValueHandler_Fluke_Check<PPC4CommSettings> analyzeHandler = delegate(string returnValue, PPC4CommSettings parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] Array = returnValue.Split(',');
                    if (Array.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        PPC4CommSettings setting = PPC4CommSettings.Empty;
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(Array[0], out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            setting.Baudrate = (int)val;
                            switch (Array[1])
                            {
                                case "N":
                                    setting.Parity = System.IO.Ports.Parity.None;
                                    break;
                                case "O":
                                    setting.Parity = System.IO.Ports.Parity.Odd;
                                    break;
                                case "E":
                                    setting.Parity = System.IO.Ports.Parity.Even;
                                    break;
                                case "M":
                                    setting.Parity = System.IO.Ports.Parity.Mark;
                                    break;
                                case "S":
                                    setting.Parity = System.IO.Ports.Parity.Space;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }
                            if (!iAnalyzer.ICStringToDouble(Array[2], out val))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                setting.DataBits = (int)val;

                                switch (Array[3])
                                {
                                    case "0":
                                        setting.StopBits = System.IO.Ports.StopBits.None;
                                        break;
                                    case "1":
                                        setting.StopBits = System.IO.Ports.StopBits.One;
                                        break;
                                    case "2":
                                        setting.StopBits = System.IO.Ports.StopBits.Two;
                                        break;
                                    case "M":
                                        setting.StopBits = System.IO.Ports.StopBits.OnePointFive;
                                        break;
                                    default:
                                        errorCode = iErrorCode.Fault3001;
                                        return false;
                                }

                                if (setting.Baudrate == parameter.Baudrate &&
                                    setting.DataBits == parameter.DataBits &&
                                    setting.Parity == parameter.Parity &&
                                    setting.StopBits == parameter.StopBits)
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
                    }
                }
            };
            return OnExecute<PPC4CommSettings>(analyzeHandler, "COM2=" + cmd, commSettings);

        }

        /// <summary>
        /// Builds DRV&lt;number&gt;=1 for Open or DRV&lt;number&gt;=0 for Close, so driver 3 opened
        /// sends "DRV3=1", and succeeds only when the echo repeats that command exactly. Other
        /// states fail with Fault4000 before sending, and the number is not range-checked.
        /// </summary>
        public iResponse SetElectricalDriverStat(int number, OpenCloseState state)
        {
            string cmd = "DRV" + number.ToString();
            if (state == OpenCloseState.Open)
                cmd += "=1";
            else if (state == OpenCloseState.Close)
                cmd += "=0";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, cmd, cmd);

        }

        /// <summary>
        /// Queries DRV&lt;number&gt; and reads the single character right after the first comma as
        /// the state, "0" for Close and "1" for Open; other characters give Fault2002.
        /// </summary>
        public iResponse<OpenCloseState> GetElectricalDriverStat(int number)
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> analyzeHandler = delegate(string returnValue, out OpenCloseState result, out iErrorCode errorCode)
            {
                result = OpenCloseState.UnKnown;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // With no comma, IndexOf returns -1, so the character taken is the first one
                    // of the reply. "3,1" yields "1", and a bare "1" also yields "1".
                    returnValue = returnValue.Substring(returnValue.IndexOf(',') + 1, 1);
                    switch (returnValue)
                    {
                        case "0":
                            result = OpenCloseState.Close;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "1":
                            result = OpenCloseState.Open;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(analyzeHandler, "DRV" + number.ToString());
        }

        /// <summary>
        /// Sends VENT= with the integer value of the OpenCloseState member and accepts any
        /// non-error echo that contains the text "VENT". A reply without that text gives Fault5000.
        /// </summary>
        public iResponse Vent(OpenCloseState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue.Contains(parameter))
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
            };
            return OnExecute<string>(analyzeHandler, "VENT=" + ((int)state).ToString(), "VENT");
        }

        /// <summary>
        /// Sets unit and type in one UNIT= command without querying the device first, unlike
        /// SetPressureUnit and SetPressureType. An unknown unit gives Fault4000 before sending.
        /// </summary>
        public iResponse SetPressureUnitAndType(DomainUnit unit, PressureType type)
        {
            string PressureUnitString = string.Empty;

            if (UnitStringConverter.UnitStringDictionary.ContainsKey(unit))
                PressureUnitString = UnitStringConverter.UnitStringDictionary[unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            if (PressureUnitString.IndexOf(",") > 0)
            {
                PressureUnitString = PressureUnitString.Insert(PressureUnitString.IndexOf(","), PressureTypeLetter(type));
            }
            else
            {
                PressureUnitString += PressureTypeLetter(type);
            }

            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The echo has its spaces removed and both sides are upper-cased before
                    // comparison, so an echo "psi G" matches a sent "psiG".
                    if (returnValue.Replace(" ", "").ToUpper() == parameter.ToUpper())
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
            };
            return OnExecute<string>(analyzeHandler, "UNIT=" + PressureUnitString, PressureUnitString);
        }

        
        /// <summary>
        /// 获取压力测量的量程上限
        /// Range Return the unit’s upper and lower limits.
        /// Examples: RANGE -7.953690e+003 150.032000 psig
        /// 返回-7.953690e+003  150.032000（psi），那么
        /// 设置-7.953690e+003为下限即LowerLimit
        /// 设置150.032000为上限即UpperLimit
        /// </summary>
        public iResponse<DomainPressure> GetPressureRange_UpperLimit()
        {
            // Reads the RANGE reply as a number followed by a unit token whose last character is
            // the type letter. The number is the first token, and the unit token loses its final
            // character before PressureUnit.TryParse, so "150.032 psig" gives 150.032 with the
            // unit parsed from "psi". Unlike most reads here, the unit comes from the reply itself
            // rather than from a UNIT query.
            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        DomainUnit unit = PressureUnit.unknown;

                        // Either failure, a non-numeric first token or an unparseable unit, gives
                        // Fault3001 with an empty pressure.
                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out val) || !PressureUnit.TryParse(AfterSpilt[1].Remove(AfterSpilt[1].Length-1), out unit))
                        {
                            result = DomainPressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new DomainPressure(val,unit );
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "RANGE");
        }

        /// <summary>
        /// 获取压力测量的量程下限
        /// </summary>
        /// <returns></returns>
        public iResponse<DomainPressure> GetPressureRange_LowerLimit()
        {
            // Derives the lower measurement limit instead of reading it: the pressure type decides
            // the value, and the unit is taken from the upper limit. Both reads must succeed, and
            // either failure becomes Fault3001; a type failure carries only the type query's
            // results.
            List<iResult> Results = new List<iResult>();

            iResponse<PressureType> response_PressureType = GetPressureType();
            Results.AddRange(response_PressureType.Content);

            if(!response_PressureType.IsCorrect)
                return new iResponse<DomainPressure> (response_PressureType.Content, iErrorCode.Fault3001);

            // RANGE is read here only for its unit; its number is not used by this method.
            iResponse<DomainPressure> response_PRLU= GetPressureRange_UpperLimit();
            Results.AddRange(response_PRLU.Content);

            if(!response_PRLU.IsCorrect)
                return new iResponse<DomainPressure>(Results, iErrorCode.Fault3001);

            // For type G the result is -100 in the upper limit's unit, and for any other type, A
            // included, it is 0. With an upper limit of 150 and type G, GetPressureRange reports
            // -100 to 150 in that unit.
            if (response_PressureType.Result == PressureType.G)
            {
                return new iResponse<DomainPressure>(Results, new DomainPressure(-1 * 100, response_PRLU.Result.Unit)); 
            }
            else
                return new iResponse<DomainPressure>(Results, new DomainPressure(0, response_PRLU.Result.Unit)); 

        }


        /// <summary>
        /// 获取可控制压力设置的量程上限
        /// ULRead/LLRead Return upper/lower limits of control range.
        /// Example: UL 160.000000 psig
        /// 返回160.000000 （psig）
        /// 获取上限就是设置压力设置的上限
        /// </summary>
        /// <returns></returns>
        public iResponse<DomainPressure> GetPressureControlSettingRange_UpperLimit()
        {
            // Reads the upper limit of the control range with UL after fetching the unit. The
            // reply's first token is the number, and at least two tokens are required. A failed
            // unit query is reported as Fault3001 rather than with its own code.
            iResponse<DomainUnit> responseUnit = this.GetPressureUnit();

            if (!responseUnit.IsCorrect)
                return new iResponse<DomainPressure>(responseUnit.Content, iErrorCode.Fault3001);

            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {

                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            result = DomainPressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new DomainPressure(val, responseUnit.Result);
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };

            return base.OnExecute<DomainPressure>(analyzeHandler, "UL");
        }

        /// <summary>
        /// 获取可控制压力设置的量程下限
        /// ULRead/LLRead Return upper/lower limits of control range.
        /// Example: UL 160.000000 psig
        /// 返回160.000000 （psig）
        /// 获取下限就是设置压力设置的下限
        /// </summary>
        /// <returns></returns>
        public iResponse<DomainPressure> GetPressureControlSettingRange_LowerLimit()
        {
            // Reads the lower control limit only when the device is in negative gauge mode. MMODE
            // is checked first, then the unit is read, and any failure along the way is reported
            // as Fault3001.
            List<iResult> Results = new List<iResult>();
            iResponse<bool> responseMMODE = this.IsNegativeGaugeMode();
            Results.AddRange(responseMMODE.Content);

            if (!responseMMODE.IsCorrect)
                return new iResponse<DomainPressure>(responseMMODE.Content, iErrorCode.Fault3001);

            iResponse<DomainUnit> responseUnit = this.GetPressureUnit();
            Results.AddRange(responseUnit.Content);

            if (!responseUnit.IsCorrect)
                return new iResponse<DomainPressure>(Results, iErrorCode.Fault3001);

            // Outside negative gauge mode the result is 0 in the current unit, and LL is not sent.
            if (!responseMMODE.Result)
            {
                return new iResponse<DomainPressure>(Results, new DomainPressure(0 , responseUnit.Result));
            }

            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {
                 
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            result = DomainPressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new DomainPressure(val, responseUnit.Result);
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };

            // The LL number is the first token of the reply and is paired with the unit read
            // above; its own failure is reported as Fault3001 with all results so far.
            iResponse<DomainPressure> responseLowerLimit = this.OnExecute<DomainPressure>(analyzeHandler, "LL");
            Results.AddRange(responseLowerLimit.Content);

            if (responseLowerLimit.IsCorrect)
            {
                return new iResponse<DomainPressure>(Results, responseLowerLimit.Result);
            }
            else
            {
                return new iResponse<DomainPressure>(Results, iErrorCode.Fault3001);
            }

        }

        /// <summary>
        /// Same upper-then-lower pattern as GetPressureRange, but for the control range; in a
        /// successful call the unit is read twice, once for each limit.
        /// </summary>
        public iResponse<DomainPressureRange> GetPressureControlRange()
        {
            List<iResult> Results = new List<iResult>();

            iResponse<DomainPressure> response_UpLimit = this.GetPressureControlSettingRange_UpperLimit();
            Results.AddRange(response_UpLimit.Content);
            if (!response_UpLimit.IsCorrect)
                return new iResponse<DomainPressureRange>(response_UpLimit.Content, response_UpLimit.ErrorCode);

            iResponse<DomainPressure> response_LowLimit = this.GetPressureControlSettingRange_LowerLimit();
            Results.AddRange(response_LowLimit.Content);
            if (!response_LowLimit.IsCorrect)
                return new iResponse<DomainPressureRange>(Results, response_LowLimit.ErrorCode);

            DomainPressure UpLimit = response_UpLimit.Result;
            DomainPressure LowLimit = response_LowLimit.Result;

            return new iResponse<DomainPressureRange>(Results, new DomainPressureRange(LowLimit, UpLimit));
        }

        /// <summary>
        /// Writes UL= after switching the device to p.Unit. Only an echo whose first token equals
        /// p.Value exactly is accepted; a mismatch or an unparseable number gives Fault5000.
        /// </summary>
        public iResponse SetPressureControlSettingRange_UpperLimit(DomainPressure p)
        {
             iResponse  response_unit = this.SetPressureUnit(p.Unit);
             if (!response_unit.IsCorrect)
                 return response_unit;

            AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;
    
                        DomainUnit unit = PressureUnit.unknown;

                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val) )
                        {
                            if (parameter.Value == val)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "UL=" + p.Value.ToString(), p);
        }

        /// <summary>
        /// Writes LL= after switching to p.Unit and then to negative gauge mode with
        /// SetNegativeGaugeMode, in that order, and a failure at either earlier step returns that
        /// step's response. When LL= is sent, the device has just accepted MMODE=N.
        /// </summary>
        public iResponse SetPressureControlSettingRange_LowerLimit(DomainPressure p)
        {
            iResponse response_unit = this.SetPressureUnit(p.Unit);
            if (!response_unit.IsCorrect)
                return response_unit;

            iResponse response_mmode = this.SetNegativeGaugeMode();
            if (!response_mmode.IsCorrect)
                return response_mmode;

            AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        DomainUnit unit = PressureUnit.unknown;

                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val) )
                        {
                            if (parameter.Value== val)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "LL=" + p.Value.ToString(), p);
        }


        /// <summary>
        /// Reads UCOEF and parses the whole reply as a number; a failed parse gives Fault3001 with
        /// NaN as the result.
        /// </summary>
        public iResponse<double> GetUnitCoefficient()
        {
            AnalyseReturnValueHandler_Fluke<double> analyzeHandler = delegate(string returnValue, out double result, out iErrorCode errorCode)
            {
                result = double.NaN;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else{

                    if (!iAnalyzer.ICStringToDouble(returnValue, out result))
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
                
            };
            return base.OnExecute<double>(analyzeHandler, "UCOEF");
        }

        /// <summary>
        /// User Defined Unit
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public iResponse<UserUnit> GetUserUnit(int number)
        {
            // Reads user-defined unit slot <number> with UDU<number>. The reply is split on commas
            // into a label and a coefficient, so "X,2.5" gives label "X" and coefficient 2.5. The
            // slot number is copied from the argument rather than read from the reply, and fewer
            // than two fields give Fault2001.
            AnalyseReturnValueHandler_Fluke<UserUnit> analyzeHandler = delegate(string returnValue, out UserUnit result, out iErrorCode errorCode)
            {
                result = UserUnit.Empty;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        result.Number = number;
                        result.Label = AfterSpilt[0];
                        
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[1],out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Coefficient = val;
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };
            return OnExecute<UserUnit>(analyzeHandler, "UDU" + number.ToString());
        }

        /// <summary>
        /// User Defined Unit
        /// </summary>
        /// <param name="userUnit"></param>
        /// <returns></returns>
        public iResponse SetUserUnit(UserUnit userUnit)
        {
            // The command layout is UDU<number>=<label>,<coefficient>, so slot 1 with label "X"
            // and coefficient 2.5 sends "UDU1=X,2.5". The echo must split into the same label and
            // exactly the same coefficient, or the result is Fault3002.
            string cmd = "UDU" + userUnit.Number.ToString() + "=" + userUnit.Label.ToString() + "," + userUnit.Coefficient.ToString();

            AnalyseReturnValueHandler_Fluke_Check<UserUnit> analyzeHandler = delegate(string returnValue, UserUnit parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {

                        double val = double.NaN;

                        if (iAnalyzer.ICStringToDouble(AfterSpilt[1], out val))
                        {
                            if ( val == parameter.Coefficient && AfterSpilt[0] == parameter.Label)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            return OnExecute<UserUnit>(analyzeHandler, cmd, userUnit);
        }
        /// <summary>
        /// Returns CSSR (Pressure Status), pressure , Mode, Rate, ATM, Uncertainty and Return to control status.CSSR (Pressure Status) is R (Reached) or NR (Not Reached).
        /// </summary>

        public iResponse<AvailablePressueInfor> GetAvailablePressueInfor()
        {
            // Reads the combined PRR reply after fetching the unit. The reply is split on commas
            // into at least six fields: ready flag, pressure, rate, ambient pressure, a numeric
            // status and uncertainty. The first space-separated token of each pressure-like field
            // is parsed, and all four values get the unit from the UNIT query. A reply shaped
            // "R,100.0 psig,0.1 psig,14.7 psia,0,0.01 psig" gives Stable, 100.0, 0.1, 14.7, status
            // 0 and 0.01.
            iResponse<DomainUnit> response = GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<AvailablePressueInfor>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<AvailablePressueInfor> analyzeHandler = delegate(string returnValue, out AvailablePressueInfor result, out iErrorCode errorCode)
            {
                result =AvailablePressueInfor.Empty;
                
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Double spaces are collapsed before the comma split, so repeated spaces
                    // inside a field do not add extra tokens when it is split on spaces.
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 6)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {

                        // Only the exact texts "R" and "NR" are accepted as the first field;
                        // anything else fails with Fault3001.
                        switch (AfterSpilt[0])
                        {
                            case "R":
                                result.PressureStableState = PressureStableState.Stable;
                                break;
                            case "NR":
                                result.PressureStableState = PressureStableState.NoStable;
                                break;
                            default:
                                errorCode = iErrorCode.Fault3001;
                                return false;
                        }

                        string[] Results = AfterSpilt[1].Split(' ');
                        double Value;
                        if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results[0], out Value))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Pressure = new DomainPressure(Value, response.Result);
                            string[] Results1 = AfterSpilt[2].Split(' ');
                            if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results1[0], out Value))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                result.Rate = new DomainPressure(Value, response.Result);
                                string[] Results2 = AfterSpilt[3].Split(' ');
                                if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results2[0], out Value))
                                {
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                                }
                                else
                                {
                                    result.ATM = new DomainPressure(Value, response.Result);
                                    if (!iAnalyzer.ICStringToDouble(AfterSpilt[4], out Value))
                                    {
                                        errorCode = iErrorCode.Fault3001;
                                        return false;
                                    }
                                    else
                                    {
                                        // The status number is truncated to int;
                                        // GetPressureControllerData_AllData turns it into a
                                        // control mode.
                                        result.Status = (int)Value;
                                        string[] Results3 = AfterSpilt[5].Split(' ');
                                        if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results3[0], out Value))
                                        {
                                            errorCode = iErrorCode.Fault3001;
                                            return false;
                                        }
                                        else
                                        {
                                            result.Uncertainty = new DomainPressure(Value, response.Result);
                                            errorCode = iErrorCode.Empty;
                                            return true;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            };

            return OnExecute<AvailablePressueInfor>(analyzeHandler, "PRR");
        }

        /// <summary>
        /// 与GetAvailablePressueInfor相同，但使用QPRR命令读取
        /// </summary>
        /// <returns></returns>
        public iResponse<AvailablePressueInfor> QuickGetAvailablePressueInfor()
        {
            // Parses the reply exactly like GetAvailablePressueInfor but requests it with QPRR
            // instead of PRR. The two handlers are separate copies and need the same edits.
            iResponse<DomainUnit> response = GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<AvailablePressueInfor>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<AvailablePressueInfor> analyzeHandler = delegate(string returnValue, out AvailablePressueInfor result, out iErrorCode errorCode)
            {
                result = AvailablePressueInfor.Empty;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 6)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {

                        switch (AfterSpilt[0])
                        {
                            case "R":
                                result.PressureStableState = PressureStableState.Stable;
                                break;
                            case "NR":
                                result.PressureStableState = PressureStableState.NoStable;
                                break;
                            default:
                                errorCode = iErrorCode.Fault3001;
                                return false;
                        }

                        string[] Results = AfterSpilt[1].Split(' ');
                        double Value;
                        if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results[0], out Value))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Pressure = new DomainPressure(Value, response.Result);
                            string[] Results1 = AfterSpilt[2].Split(' ');
                            if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results1[0], out Value))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                result.Rate = new DomainPressure(Value, response.Result);
                                string[] Results2 = AfterSpilt[3].Split(' ');
                                if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results2[0], out Value))
                                {
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                                }
                                else
                                {
                                    result.ATM = new DomainPressure(Value, response.Result);
                                    if (!iAnalyzer.ICStringToDouble(AfterSpilt[4], out Value))
                                    {
                                        errorCode = iErrorCode.Fault3001;
                                        return false;
                                    }
                                    else
                                    {
                                        result.Status = (int)Value;
                                        string[] Results3 = AfterSpilt[5].Split(' ');
                                        if (Results.Length < 2 || !iAnalyzer.ICStringToDouble(Results3[0], out Value))
                                        {
                                            errorCode = iErrorCode.Fault3001;
                                            return false;
                                        }
                                        else
                                        {
                                            result.Uncertainty = new DomainPressure(Value, response.Result);
                                            errorCode = iErrorCode.Empty;
                                            return true;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            };

            return OnExecute<AvailablePressueInfor>(analyzeHandler, "QPRR");
        }
        /// <summary>
        /// MMODE返回N时为负表压模式
        /// </summary>
        public iResponse<bool> IsNegativeGaugeMode()
        {
            // Reads MMODE and sets the result to true only for a reply of exactly "N".
            // GetPressureControlSettingRange_LowerLimit uses this result to decide whether LL is
            // read.
            AnalyseReturnValueHandler_Fluke<bool> analyzeHandler = delegate(string returnValue, out bool result, out iErrorCode errorCode)
            {
                result = false;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == "N")
                {
                    
                    errorCode = iErrorCode.Empty;
                    result = true;
                    return true;
                }

                errorCode = iErrorCode.Fault2002;
                return true;
            };
            return OnExecute<bool>(analyzeHandler, "MMODE");
        }

        /// <summary>
        /// Sends MMODE=N and requires the echo to be exactly "N"; any other non-error echo gives
        /// Fault3002. SetPressureControlSettingRange_LowerLimit calls this before writing LL=.
        /// </summary>
        public iResponse SetNegativeGaugeMode()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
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
                errorCode = iErrorCode.Fault3002;
                return false;
            };

            return OnExecute<string>(analyzeHandler, "MMODE=N", "N");
        }

        /// <summary>
        /// Same pattern as SetNegativeGaugeMode, sending MMODE=G and expecting the echo "G".
        /// </summary>
        public iResponse SetGaugeMode()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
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
                errorCode = iErrorCode.Fault3002;
                return false;
            };
            return OnExecute<string>(analyzeHandler, "MMODE=G", "G");
        }

        /// <summary>
        /// Same pattern, sending MMODE=A and expecting the echo "A".
        /// </summary>
        public iResponse SetAbsoluteMode()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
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
                errorCode = iErrorCode.Fault3002;
                return false;
            };
            return OnExecute<string>(analyzeHandler, "MMODE=A", "A");
        }

        /// <summary>
        /// Examples: Rate 0.6 psig
        /// </summary>
        public iResponse<DomainPressure> GetPressureRate()
        {
            // Reads RATE after fetching the unit. The first token is the number, as in "0.6 psig",
            // and the unit attached is the one from UNIT, not the text in the reply.
            iResponse<DomainUnit> response = this.GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<DomainPressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            result = DomainPressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new DomainPressure(val, response.Result);
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "RATE");
        }

        /// <summary>
        /// Writes a set point with PSF= after switching to p.Unit. The check is the same exact
        /// first-token match used by SetTargetPressure and fails with Fault5000.
        /// </summary>
        public iResponse SetFastTargetPressure(DomainPressure p)
        {
           iResponse response = this.SetPressureUnit(p.Unit);
           if (!response.IsCorrect)
               return response;

           AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        DomainUnit unit = PressureUnit.unknown;

                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            if (parameter.Value == val)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "PSF=" + p.Value.ToString() , p);
         }

        /// <summary>
        /// Same unit-then-write sequence with PSS= and the same exact first-token echo check.
        /// </summary>
        public iResponse SetSlowTargetPressure(DomainPressure p)
        {
           iResponse response = this.SetPressureUnit(p.Unit);
           if (!response.IsCorrect)
               return response;

             AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
               {
                   if (returnValue.StartsWith("ERR"))
                   {
                       errorCode = GetDeviceErrorCode(returnValue);
                       return false;
                   }
                   else
                   {

                      for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                      string[] AfterSpilt = returnValue.Split(' ');
                      if (AfterSpilt.Length < 2)
                      {
                          errorCode = iErrorCode.Fault2001;
                          return false;
                      }
                      else
                      {
                          double val = double.NaN;

                          DomainUnit unit = PressureUnit.unknown;

                          if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                          {
                              if (parameter.Value == val)
                              {
                                  errorCode = iErrorCode.Empty;
                                  return true;
                              }
                          }
                          errorCode = iErrorCode.Fault5000;
                          return false;
                      }
                   }
             };
             return OnExecute<DomainPressure>(analyzeHandler, "PSS=" + p.Value.ToString(), p);
        }

        /// <summary>
        /// Same unit-then-write sequence with DP= and the exact first-token echo check.
        /// </summary>
        public iResponse SlowDecreaseDesiredPressure(DomainPressure p)
        {
           iResponse response = this.SetPressureUnit(p.Unit);
           if (!response.IsCorrect)
               return response;

           AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
               {
                   if (returnValue.StartsWith("ERR"))
                   {
                       errorCode = GetDeviceErrorCode(returnValue);
                       return false;
                   }
                   else
                   {

                       for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                       string[] AfterSpilt = returnValue.Split(' ');
                       if (AfterSpilt.Length < 2)
                       {
                           errorCode = iErrorCode.Fault2001;
                           return false;
                       }
                       else
                       {
                           double val = double.NaN;

                           DomainUnit unit = PressureUnit.unknown;

                           if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val) )
                           {
                               if (parameter.Value == val)
                               {
                                   errorCode = iErrorCode.Empty;
                                   return true;
                               }
                           }
                           errorCode = iErrorCode.Fault5000;
                           return false;
                       }
                   }
             };
             return OnExecute<DomainPressure>(analyzeHandler, "DP=" + p.Value.ToString(), p);
        }

        /// <summary>
        /// Same unit-then-write sequence with IP= and the exact first-token echo check.
        /// </summary>
        public iResponse SlowIncreaseDesiredPressure(DomainPressure p)
        {
            iResponse response = this.SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

             AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
               {
                   if (returnValue.StartsWith("ERR"))
                   {
                       errorCode = GetDeviceErrorCode(returnValue);
                       return false;
                   }
                   else
                   {

                      for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                      string[] AfterSpilt = returnValue.Split(' ');
                      if (AfterSpilt.Length < 2)
                      {
                          errorCode = iErrorCode.Fault2001;
                          return false;
                      }
                      else
                      {
                          double val = double.NaN;

                          DomainUnit unit = PressureUnit.unknown;

                          if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                          {
                              if (parameter.Value == val)
                              {
                                  errorCode = iErrorCode.Empty;
                                  return true;
                              }
                          }
                          errorCode = iErrorCode.Fault5000;
                          return false;
                      }
                   }
             };
             return OnExecute<DomainPressure>(analyzeHandler, "IP=" + p.Value.ToString(), p);

        }

        /// <summary>
        /// Sends IF=1 and succeeds only on an exact IF=1 echo. The start and stop methods for IF,
        /// IS, DF and DS all share this shape, with 1 to start and 0 to stop.
        /// </summary>
        public iResponse StartFastIncreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "IF=1", "IF=1");
        }

        /// <summary>
        /// Sends IF=0 and expects the exact echo IF=0.
        /// </summary>
        public iResponse StopFastIncreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "IF=0", "IF=0");
        }

        /// <summary>
        /// Sends IS=1 and expects the exact echo IS=1.
        /// </summary>
        public iResponse StartSlowIncreasePressure()
        {
             AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
               {
                   if (returnValue.StartsWith("ERR"))
                   {
                       errorCode = GetDeviceErrorCode(returnValue);
                       return false;
                   }
                   else
                   {
                       if (returnValue == parameter)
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
               };
            return OnExecute<string>(analyzeHandler, "IS=1", "IS=1");

        }

        /// <summary>
        /// Sends IS=0 and expects the exact echo IS=0.
        /// </summary>
        public iResponse StopSlowIncreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "IS=0", "IS=0");
        }

        /// <summary>
        /// Sends DF=1 and expects the exact echo DF=1.
        /// </summary>
        public iResponse StartFastDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "DF=1", "DF=1");
        }

        /// <summary>
        /// Sends DF=0 and expects the exact echo DF=0.
        /// </summary>
        public iResponse StopFastDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "DF=0", "DF=0");
        }

        /// <summary>
        /// Sends DS=1 and expects the exact echo DS=1.
        /// </summary>
        public iResponse StartSlowDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "DS=1", "DS=1");
        }

        /// <summary>
        /// Sends DS=0 and expects the exact echo DS=0.
        /// </summary>
        public iResponse StopSlowDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "DS=0", "DS=0");
        }

        /// <summary>
        /// Sends MODE=1 for DynamicControl or MODE=0 for StatiCcontrol, verified by an exact echo;
        /// other values give Fault4000 without sending. GetPPC4ControlMode reads back the same two
        /// strings.
        /// </summary>
        public iResponse SetPPC4ControlMode(PPC4ControlMode state)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            if (state == PPC4ControlMode.DynamicControl)
            {
                return OnExecute<string>(analyzeHandler, "MODE=1", "MODE=1");
            }
            else if (state == PPC4ControlMode.StatiCcontrol)
            {
                return OnExecute<string>(analyzeHandler, "MODE=0", "MODE=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// Maps "MODE=0" to StatiCcontrol and "MODE=1" to DynamicControl; any other reply gives
        /// Fault2002.
        /// </summary>
        public iResponse<PPC4ControlMode> GetPPC4ControlMode()
        {
            AnalyseReturnValueHandler_Fluke<PPC4ControlMode> analyzeHandler = delegate(string returnValue, out PPC4ControlMode result, out iErrorCode errorCode)
            {
                result = PPC4ControlMode.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "MODE=0":
                            result = PPC4ControlMode.StatiCcontrol;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "MODE=1":
                            result = PPC4ControlMode.DynamicControl;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<PPC4ControlMode>(analyzeHandler, "MODE");
        }

        /// <summary>
        /// Writes SS%= with the value's default string form. The first space-separated token of the
        /// echo, parsed as a number, must equal the value exactly, and a mismatch gives Fault5000.
        /// </summary>
        public iResponse SetPressureStabilityPercent(double stability)
        {
            AnalyseReturnValueHandler_Fluke_Check<double> analyzeHandler = delegate(string returnValue, double parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // String.Split always returns at least one element, so AfterSpilt[0] exists
                    // even for an empty echo.
                    string[] AfterSpilt = returnValue.Split(' ');
                    double val = double.NaN;
                    if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                    {
                        if (parameter == val)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute<double>(analyzeHandler, "SS%=" + stability.ToString(), stability);
        }

        /// <summary>
        /// Reads SS% and returns the first space-separated token as a number, so a reply "0.005 x"
        /// gives 0.005; a non-numeric token gives Fault3001 and NaN.
        /// </summary>
        public iResponse<double> GetPressureStabilityPercent()
        {
            AnalyseReturnValueHandler_Fluke<double> analyzeHandler = delegate(string returnValue, out double result, out iErrorCode errorCode)
            {
                result = double.NaN;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(' ');

                    if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out result))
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
            };
            return OnExecute<double>(analyzeHandler, "SS%");
        }

        /// <summary>
        /// Reads SS as a pressure after fetching the unit. The first token is the number, at least
        /// two tokens are required, and the unit comes from UNIT.
        /// </summary>
        public iResponse<DomainPressure> GetPressureStability()
        {
            iResponse<DomainUnit> response = this.GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<DomainPressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        DomainUnit unit = PressureUnit.unknown;

                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            result = DomainPressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new DomainPressure(val, response.Result);
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };
            
            return OnExecute<DomainPressure>(analyzeHandler, "SS");
        }

        /// <summary>
        /// Writes SS= after switching to p.Unit and checks the echo's first token for an exact
        /// match, failing with Fault5000.
        /// </summary>
        public iResponse SetPressureStability(DomainPressure p)
        {
            iResponse response = this.SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

             AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
               {
                   if (returnValue.StartsWith("ERR"))
                   {
                       errorCode = GetDeviceErrorCode(returnValue);
                       return false;
                   }
                   else
                   {

                       for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                       string[] AfterSpilt = returnValue.Split(' ');
                       if (AfterSpilt.Length < 2)
                       {
                           errorCode = iErrorCode.Fault2001;
                           return false;
                       }
                       else
                       {
                           double val = double.NaN;

                           DomainUnit unit = PressureUnit.unknown;

                           if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                           {
                               if (parameter.Value == val)
                               {
                                   errorCode = iErrorCode.Empty;
                                   return true;
                               }
                           }
                           errorCode = iErrorCode.Fault5000;
                           return false;
                       }
                   }
             };
             return OnExecute<DomainPressure>(analyzeHandler, "SS=" + p.Value.ToString(), p);
        }

        /// <summary>
        /// Same write-and-compare shape as SetPressureStabilityPercent, using HS%=.
        /// </summary>
        public iResponse SetControlHoldLimitPercent(double stability)
        {
            AnalyseReturnValueHandler_Fluke_Check<double> analyzeHandler = delegate(string returnValue, double parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(' ');
                    double val = double.NaN;
                    if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                    {
                        if (val == parameter)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute<double>(analyzeHandler, "HS%=" + stability.ToString(), stability);
        }

        /// <summary>
        /// Reads HS% and parses the first space-separated token of the reply, giving Fault3001 and
        /// NaN if it is not numeric.
        /// </summary>
        public iResponse<double> GetControlHoldLimitPercent()
        {
            AnalyseReturnValueHandler_Fluke<double> analyzeHandler = delegate(string returnValue, out double result, out iErrorCode errorCode)
            {
                result = double.NaN;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(' ');

                    if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out result))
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
            };
            return OnExecute<double>(analyzeHandler, "HS%");
        }

        /// <summary>
        /// Reads HS as a pressure after fetching the unit; the first token is the number and at
        /// least two tokens are required.
        /// </summary>
        public iResponse<DomainPressure> GetControlHoldLimit()
        {
            iResponse<DomainUnit> response = this.GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<DomainPressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {

                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            result = DomainPressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new DomainPressure(val, response.Result);
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };

            return OnExecute<DomainPressure>(analyzeHandler, "HS");
        }

        /// <summary>
        /// Writes HS= after switching to p.Unit and accepts only an echo whose first token equals
        /// p.Value exactly.
        /// </summary>
        public iResponse SetControlHoldLimit(DomainPressure p)
        {
            iResponse response = this.SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        DomainUnit unit = PressureUnit.unknown;

                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            if (parameter.Value == val)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "HS=" + p.Value.ToString(), p);
        }

        /// <summary>
        /// Reads STAT as a number, truncates it to int and looks it up in
        /// StatIDConverter.StatIDictionary to return a text description. A non-numeric reply or a
        /// code missing from the table gives Fault3001.
        /// </summary>
        public iResponse<string> GetPressureControlStatus()
        {

            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue, out val))
                    {
                        if (StatIDConverter.StatIDictionary.ContainsKey((int)val))
                        {
                            result = StatIDConverter.StatIDictionary[(int)val];
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
            };
            return OnExecute<string>(analyzeHandler, "STAT");
        }

        /// <summary>
        /// Reads STAT and reports true unless the code is 0, 512 or 64, the same set that
        /// GetPressureControllerData_AllData treats as non-control modes. Any numeric reply
        /// succeeds, and only a non-numeric one fails with Fault3001.
        /// </summary>
        public iResponse<bool> ISControlMode()
        {
            AnalyseReturnValueHandler_Fluke<bool> analyzeHandler = delegate(string returnValue, out bool result, out iErrorCode errorCode)
            {
                result = false;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue, out val))
                    {
                        switch ((int)val)
                        {
                            case 0:
                                result = false;
                                errorCode = iErrorCode.Empty;
                                return true;
                            case 512:
                                result = false;
                                errorCode = iErrorCode.Empty;
                                return true;
                            case 64:
                                result = false;
                                errorCode = iErrorCode.Empty;
                                return true;
                            default:
                                result = true;
                                errorCode = iErrorCode.Empty;
                                return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
            };
            return OnExecute<bool>(analyzeHandler, "STAT");
        }

        //设置成当前设定压
        public iResponse SetControlStat()
        {
            // Reads the current set point with GetTargetPressure, then sends RETURN and accepts
            // the echo only if its first token equals that set point's value exactly. If the read
            // fails, its response is returned and RETURN is not sent.
            iResponse<DomainPressure> response = this.GetTargetPressure();
            if (!response.IsCorrect)
                return response;


            AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;  
                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            if (parameter.Value == val)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "RETURN", response.Result);
        }

        /// <summary>
        /// Sends ABORT and succeeds only on an exact ABORT echo; other non-error replies give
        /// Fault3002.
        /// </summary>
        public iResponse AbortPressureControl()
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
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
                errorCode = iErrorCode.Fault3002;
                return false;
            };
            return OnExecute<string>(analyzeHandler, "ABORT", "ABORT");
        }

        /// <summary>
        /// Reads PCALUNC:IH and returns the reply text unchanged unless it starts with ERR.
        /// </summary>
        public iResponse<string> GetSensorUncertainty()
        {
            AnalyseReturnValueHandler_Fluke<string> analyzeHandler = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute<string>(analyzeHandler, "PCALUNC:IH");
        }

        /// <summary>
        /// Maps DISPUNC replies matched exactly, space included: "0, 0" and "0, 1" both mean
        /// UnDisplay, "1, 0" means MeasuredUncertainty and "1, 1" means DeliveredUncertainty. Any
        /// other text gives Fault2002.
        /// </summary>
        public iResponse<UncertaintyDisplayType> GetUncertaintyDisplayType()
        {
            AnalyseReturnValueHandler_Fluke<UncertaintyDisplayType> analyzeHandler = delegate(string returnValue, out UncertaintyDisplayType result, out iErrorCode errorCode)
            {
                result = UncertaintyDisplayType.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "0, 0":
                            result = UncertaintyDisplayType.UnDisplay;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "0, 1":
                            result = UncertaintyDisplayType.UnDisplay;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "1, 0":
                            result = UncertaintyDisplayType.MeasuredUncertainty;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "1, 1":
                            result = UncertaintyDisplayType.DeliveredUncertainty;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<UncertaintyDisplayType>(analyzeHandler, "DISPUNC");
        }

        /// <summary>
        /// Sends DISPUNC= with "0, 0", "1, 0" or "1, 1" for the three display types and requires
        /// the echo to equal that argument text exactly, space included. UnKnown and other values
        /// fail with Fault4000, and UnDisplay is written as "0, 0".
        /// </summary>
        public iResponse SetUncertaintyDisplayType(UncertaintyDisplayType state)
        {
            string cmd = string.Empty;
            if (state == UncertaintyDisplayType.UnDisplay)
            {
                cmd = "0, 0";
            }
            else if (state == UncertaintyDisplayType.MeasuredUncertainty)
            {
                cmd = "1, 0";
            }
            else if (state == UncertaintyDisplayType.DeliveredUncertainty)
            {
                cmd = "1, 1";
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }

            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };
            return OnExecute<string>(analyzeHandler, "DISPUNC=" + cmd, cmd);
        }

        /// <summary>
        /// Reads AUTOPURGE, accepting only "AUTOPURGE=0" (Close) and "AUTOPURGE=1" (Open).
        /// </summary>
        public iResponse<OpenCloseState> GetAutoPurgeState()
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> analyzeHandler = delegate(string returnValue, out OpenCloseState result, out iErrorCode errorCode)
            {
                result = OpenCloseState.UnKnown;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "AUTOPURGE=0":
                            result = OpenCloseState.Close;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "AUTOPURGE=1":
                            result = OpenCloseState.Open;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(analyzeHandler, "AUTOPURGE");
        }

        /// <summary>
        /// Sends AUTOPURGE=1 for Open or AUTOPURGE=0 for Close with an exact-echo check; other
        /// states give Fault4000 without sending.
        /// </summary>
        public iResponse SetAutoPurgeState(OpenCloseState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };

            if (state == OpenCloseState.Open)
            {
                return OnExecute<string>(analyzeHandler, "AUTOPURGE=1", "AUTOPURGE=1");
            }
            else if (state == OpenCloseState.Close)
            {
                return OnExecute<string>(analyzeHandler, "AUTOPURGE=0", "AUTOPURGE=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// Reads AUTOVAC, accepting only "AUTOVAC=0" (Close) and "AUTOVAC=1" (Open).
        /// </summary>
        public iResponse<OpenCloseState> GetAutoVACState()
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> analyzeHandler = delegate(string returnValue, out OpenCloseState result, out iErrorCode errorCode)
            {
                result = OpenCloseState.UnKnown;

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "AUTOVAC=0":
                            result = OpenCloseState.Close;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "AUTOVAC=1":
                            result = OpenCloseState.Open;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(analyzeHandler, "AUTOVAC");
        }

        /// <summary>
        /// Sends AUTOVAC=1 for Open or AUTOVAC=0 for Close with an exact-echo check; other states
        /// give Fault4000 without sending.
        /// </summary>
        public iResponse SetAutoVACState(OpenCloseState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };

            if (state == OpenCloseState.Open)
            {
                return OnExecute<string>(analyzeHandler, "AUTOVAC=1", "AUTOVAC=1");
            }
            else if (state == OpenCloseState.Close)
            {
                return OnExecute<string>(analyzeHandler, "AUTOVAC=0", "AUTOVAC=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// Reads VAC: "VAC=0" maps to Atmosphere and "VAC=1" to Vacuum, and anything else gives
        /// Fault2002.
        /// </summary>
        public iResponse<ExhaustPortState> GetExhaustPortState()
        {
            AnalyseReturnValueHandler_Fluke<ExhaustPortState> analyzeHandler = delegate(string returnValue, out ExhaustPortState result, out iErrorCode errorCode)
            {
                result = ExhaustPortState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    switch (returnValue)
                    {
                        case "VAC=0":
                            result = ExhaustPortState.Atmosphere;
                            errorCode = iErrorCode.Empty;
                            return true;
                        case "VAC=1":
                            result = ExhaustPortState.Vacuum;
                            errorCode = iErrorCode.Empty;
                            return true;
                    }
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
            };

            return OnExecute<ExhaustPortState>(analyzeHandler, "VAC");
        }

        /// <summary>
        /// Sends VAC=1 for Vacuum or VAC=0 for Atmosphere with an exact-echo check; other states
        /// give Fault4000 without sending.
        /// </summary>
        public iResponse SetExhaustPortState(ExhaustPortState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<string> analyzeHandler = delegate(string returnValue, string parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == parameter)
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
            };

            if (state == ExhaustPortState.Vacuum)
            {
                return OnExecute<string>(analyzeHandler, "VAC=1", "VAC=1");
            }
            else if (state == ExhaustPortState.Atmosphere)
            {
                return OnExecute<string>(analyzeHandler, "VAC=0", "VAC=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// Reads RES and parses the entire reply as one number, with Fault3001 and NaN on failure.
        /// </summary>
        public iResponse<double> GetResolution()
        {
            AnalyseReturnValueHandler_Fluke<double> analyzeHandler = delegate(string returnValue, out double result, out iErrorCode errorCode)
            {
                result = double.NaN;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    if (!iAnalyzer.ICStringToDouble(returnValue, out result))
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
            };
            return OnExecute<double>(analyzeHandler, "RES");
        }

        /// <summary>
        /// Writes RES= and accepts only an echo whose whole text parses to exactly the same double;
        /// unlike the pressure setters, the echo is not split into tokens first.
        /// </summary>
        public iResponse SetResolution(double value)
        {
            AnalyseReturnValueHandler_Fluke_Check<double> analyzeHandler = delegate(string returnValue, double parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue, out val))
                    {
                        if (parameter == val)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute<double>(analyzeHandler, "RES=" + value.ToString(), value);
        }

        /// <summary>
        /// Reads PCAL:IH as four comma-separated fields: adder, multiplier, calibration date and an
        /// integer flag stored in GaOnly. Only the first space-separated token of the adder field
        /// is parsed, so text after the number is ignored. A reply shaped "0.5 x,1.0001,YYYYMMDD,1"
        /// gives adder 0.5, multiplier 1.0001, that date and GaOnly 1.
        /// </summary>
        public iResponse<SensorCalibrationInfor> GetSensorCalibrationInfor()
        {
            AnalyseReturnValueHandler_Fluke<SensorCalibrationInfor> analyzeHandler = delegate(string returnValue, out SensorCalibrationInfor result, out iErrorCode errorCode)
            {
                result = SensorCalibrationInfor.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        // Double spaces in the adder field are collapsed so the number is always
                        // the first token after splitting.
                        while (AfterSpilt[0].Contains("  "))
                            AfterSpilt[0] = AfterSpilt[0].Replace("  ", " ");
                        string[] AS = AfterSpilt[0].Split(' ');

                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(AS[0], out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Adder = val;
                            if (!iAnalyzer.ICStringToDouble(AfterSpilt[1], out val))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                result.Mult = val;
                                // Spaces are removed from the date field before slashes go in
                                // after the fourth and sixth digits, so " YYYYMMDD" becomes
                                // "YYYY/MM/DD" for DateTime.TryParse.
                                AfterSpilt[2] = AfterSpilt[2].Replace(" ", "");
                                string NewStr = AfterSpilt[2].Insert(4, "/").Insert(7, "/");
                                DateTime date = DateTime.MinValue;

                                if (!DateTime.TryParse(NewStr, out date))
                                {
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                                }
                                else
                                {
                                    result.CalDate = date;

                                    if (!iAnalyzer.ICStringToDouble(AfterSpilt[3], out val))
                                    {
                                        errorCode = iErrorCode.Fault3001;
                                        return false;
                                    }
                                    else
                                    {
                                        // The flag is truncated to int before being stored.
                                        result.GaOnly = (int)val;
                                        errorCode = iErrorCode.Empty;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            };
            return OnExecute<SensorCalibrationInfor>(analyzeHandler, "PCAL:IH");
        }

        public iResponse SetSensorCalibrationInfor(SensorCalibrationInfor sensorCalibrationInfor)
        {
            // The calibration date is written as year, month and day, concatenated with month
            // and day padded to two digits.
            string NewStr = sensorCalibrationInfor.CalDate.Year.ToString() + sensorCalibrationInfor.CalDate.Month.ToString("00") + sensorCalibrationInfor.CalDate.Day.ToString("00");
            // With adder 0.5, multiplier 1.0001 and flag 1, the command reads
            // "PCAL:IH=0.5,1.0001,YYYYMMDD,1", the same field order that GetSensorCalibrationInfor
            // parses.
            string cmd = "PCAL:IH=" + sensorCalibrationInfor.Adder.ToString() + "," + sensorCalibrationInfor.Mult.ToString() + "," + NewStr + "," + sensorCalibrationInfor.GaOnly.ToString();

            AnalyseReturnValueHandler_Fluke_Check<SensorCalibrationInfor> analyzeHandler = delegate(string returnValue, SensorCalibrationInfor parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        while (AfterSpilt[0].Contains("  "))
                            AfterSpilt[0] = AfterSpilt[0].Replace("  ", " ");
                        string[] AS = AfterSpilt[0].Split(' ');

                        AfterSpilt[2] = AfterSpilt[2].Replace(" ", "");
                        string NewStr = AfterSpilt[2].Insert(4, "/").Insert(7, "/");

                        double AdderNew = double.NaN;
                        double MultNew= double.NaN;
                        DateTime date_timeNew = DateTime.MinValue;
                        double ga_onlyNew = double.NaN;

                        // All four fields must parse before any comparison. The parsed date has no
                        // time of day, so it equals parameter.CalDate only when CalDate carries no
                        // time of day either.
                        if (
                        iAnalyzer.ICStringToDouble(AS[0], out AdderNew) &&
                        iAnalyzer.ICStringToDouble(AfterSpilt[1], out MultNew) &&
                        DateTime.TryParse(NewStr, out date_timeNew) && 
                        iAnalyzer.ICStringToDouble(AfterSpilt[3], out ga_onlyNew))
                        {
                            if (AdderNew == parameter.Adder && MultNew == parameter.Mult &&
                            date_timeNew == parameter.CalDate && (int)ga_onlyNew == parameter.GaOnly)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            return OnExecute<SensorCalibrationInfor>(analyzeHandler, cmd, sensorCalibrationInfor);
        }

        /// <summary>
        /// Reads CALAMB with the same field rules as GetSensorCalibrationInfor but without the
        /// fourth flag: adder, multiplier and date, in at least three fields. GaOnly is left as it
        /// is in SensorCalibrationInfor.Empty.
        /// </summary>
        public iResponse<SensorCalibrationInfor> GetBarometerCalibrationInfor()
        {
            AnalyseReturnValueHandler_Fluke<SensorCalibrationInfor> analyzeHandler = delegate(string returnValue, out SensorCalibrationInfor result, out iErrorCode errorCode)
            {
                result = SensorCalibrationInfor.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        while (AfterSpilt[0].Contains("  "))
                            AfterSpilt[0] = AfterSpilt[0].Replace("  ", " ");
                        string[] AS = AfterSpilt[0].Split(' ');

                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(AS[0], out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Adder = val;
                            if (!iAnalyzer.ICStringToDouble(AfterSpilt[1], out val))
                            {
                                errorCode = iErrorCode.Fault3001;
                                return false;
                            }
                            else
                            {
                                result.Mult = val;
                                AfterSpilt[2] = AfterSpilt[2].Replace(" ", "");
                                string NewStr = AfterSpilt[2].Insert(4, "/").Insert(7, "/");
                                DateTime date = DateTime.MinValue;

                                if (!DateTime.TryParse(NewStr, out date))
                                {
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                                }
                                else
                                {
                                    result.CalDate = date;
                                    errorCode = iErrorCode.Empty;
                                    return true;
                                }
                            }
                        }
                    }
                }
            };
            return OnExecute<SensorCalibrationInfor>(analyzeHandler, "CALAMB");
        }

        /// <summary>
        /// Writes CALAMB=&lt;adder&gt;,&lt;multiplier&gt;,&lt;date&gt;, with the date as the year
        /// plus a two-digit month and day, and then checks all three fields. As with the sensor
        /// version, CalDate must carry no time of day to equal the parsed echo date.
        /// </summary>
        public iResponse SetBarometerCalibrationInfor(SensorCalibrationInfor sensorCalibrationInfor)
        {
            string NewStr = sensorCalibrationInfor.CalDate.Year.ToString() + sensorCalibrationInfor.CalDate.Month.ToString("00") + sensorCalibrationInfor.CalDate.Day.ToString("00");
            string cmd = "CALAMB=" + sensorCalibrationInfor.Adder.ToString() + "," + sensorCalibrationInfor.Mult.ToString() + "," + NewStr;

            AnalyseReturnValueHandler_Fluke_Check<SensorCalibrationInfor> analyzeHandler = delegate(string returnValue, SensorCalibrationInfor parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] AfterSpilt = returnValue.Split(',');
                    if (AfterSpilt.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        while (AfterSpilt[0].Contains("  "))
                            AfterSpilt[0] = AfterSpilt[0].Replace("  ", " ");

                        string[] AS = AfterSpilt[0].Split(' ');
                        AfterSpilt[2] = AfterSpilt[2].Replace(" ", "");
                        string NewStr = AfterSpilt[2].Insert(4, "/").Insert(7, "/");

                        double AdderNew = double.NaN;
                        double MultNew = double.NaN;
                        DateTime date_timeNew = DateTime.MinValue;

                        if (iAnalyzer.ICStringToDouble(AS[0], out AdderNew) &&
                        iAnalyzer.ICStringToDouble(AfterSpilt[1], out MultNew) &&
                        DateTime.TryParse(NewStr, out date_timeNew) )
                        {
                            if (AdderNew == parameter.Adder && MultNew == parameter.Mult &&
                            date_timeNew == parameter.CalDate )
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            return OnExecute<SensorCalibrationInfor>(analyzeHandler, cmd, sensorCalibrationInfor);
        }

        /// <summary>
        /// Reads ZOFFSET:IH as a number and a unit token, both taken from the reply. Unlike the
        /// RANGE parser, the whole unit token is passed to PressureUnit.TryParse, without removing
        /// a trailing character.
        /// </summary>
        public iResponse<DomainPressure> GetAutoZeroOffset()
        {
            AnalyseReturnValueHandler_Fluke<DomainPressure> analyzeHandler = delegate(string returnValue, out DomainPressure result, out iErrorCode errorCode)
            {

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = DomainPressure.Empty;
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        result = DomainPressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        DomainUnit unit = PressureUnit.unknown;

                        if (!iAnalyzer.ICStringToDouble(AfterSpilt[0], out val) || !PressureUnit.TryParse(AfterSpilt[1],out unit))
                        {
                            result = DomainPressure.Empty;
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result = new DomainPressure(val, unit);
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };

            return OnExecute<DomainPressure>(analyzeHandler, "ZOFFSET:IH");
        }

        /// <summary>
        /// Converts the offset to pascals with ToUnit before sending, so the device receives a Pa
        /// value whatever p.Unit is, and the device's unit setting is not touched. The echo's first
        /// token must equal the converted value exactly.
        /// </summary>
        public iResponse SetAutoZeroOffset(DomainPressure p)
        {
            // The converted pressure is also the expected value handed to the check handler, so
            // the comparison is made in pascals, not in p's unit.
            DomainPressure p_pa = p.ToUnit(PressureUnit.Pa);


            AnalyseReturnValueHandler_Fluke_Check<DomainPressure> analyzeHandler = delegate(string returnValue, DomainPressure parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    for (; returnValue.Contains("  "); returnValue = returnValue.Replace("  ", " ")) { };
                    string[] AfterSpilt = returnValue.Split(' ');
                    if (AfterSpilt.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (iAnalyzer.ICStringToDouble(AfterSpilt[0], out val))
                        {
                            if (parameter.Value == val)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }

                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };
            return OnExecute<DomainPressure>(analyzeHandler, "ZOFFSET:IH=" + p_pa.Value.ToString(), p_pa);
        }

        /// <summary>
        /// Reads HEAD with all spaces removed and splits it on commas into height, length unit and
        /// fluid. The height is truncated to int, the unit must be "in" or "cm", and the fluid must
        /// be "He", "Air", "N2" or "User", all case-sensitive. "10,cm,N2" gives height 10, _cm and
        /// N2, and any other text gives Fault3001.
        /// </summary>
        public iResponse<FluidHeadSetting> GetFluidHeadSetting()
        {
            AnalyseReturnValueHandler_Fluke<FluidHeadSetting> analyzeHandler = delegate(string returnValue, out FluidHeadSetting result, out iErrorCode errorCode)
            {
                result = FluidHeadSetting.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Removing spaces first lets "10, cm, N2" parse the same as "10,cm,N2".
                    returnValue = returnValue.Replace(" ","");
                    string[] Array = returnValue.Split(',');
                    if (Array.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double val = double.NaN;

                        if (!iAnalyzer.ICStringToDouble(Array[0], out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            result.Height = (int)val;
                            switch (Array[1])
                            {
                                case "in":
                                    result.Unit = HeightUnit._in;
                                    break;
                                case "cm":
                                    result.Unit = HeightUnit._cm;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }

                            switch (Array[2])
                            {
                                case "He":
                                    result.FluidType = FluidType.He;
                                    break;
                                case "Air":
                                    result.FluidType =  FluidType.Air;
                                    break;
                                case "N2":
                                    result.FluidType = FluidType.N2;
                                    break;
                                case "User":
                                    result.FluidType = FluidType.User;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }

                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                }
            };
            return OnExecute<FluidHeadSetting>(analyzeHandler, "HEAD");
        }

        /// <summary>
        /// Sends HEAD= with FluidHeadSetting.ToString() as the argument, then parses the echo like
        /// GetFluidHeadSetting. Height, unit and fluid must all match the request, or the result is
        /// Fault3002.
        /// </summary>
        public iResponse SetFluidHeadSetting(FluidHeadSetting fluidHeadSetting)
        {
            string cmd = fluidHeadSetting.ToString();
            AnalyseReturnValueHandler_Fluke_Check<FluidHeadSetting> analyzeHandler = delegate(string returnValue, FluidHeadSetting parameter, out iErrorCode errorCode)
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    returnValue = returnValue.Replace(" ","");
                    string[] Array = returnValue.Split(',');
                    if (Array.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        FluidHeadSetting newSetting = FluidHeadSetting.Empty;
                        double val = double.NaN;

                        if (! iAnalyzer.ICStringToDouble(Array[0],out val))
                        {
                            errorCode = iErrorCode.Fault3001;
                            return false;
                        }
                        else
                        {
                            newSetting.Height = (int)val;
                            switch (Array[1])
                            {
                                case "in":
                                    newSetting.Unit = HeightUnit._in;
                                    break;
                                case "cm":
                                    newSetting.Unit = HeightUnit._cm;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }

                            switch (Array[2])
                            {
                                case "He":
                                    newSetting.FluidType = FluidType.He;
                                    break;
                                case "Air":
                                    newSetting.FluidType = FluidType.Air;
                                    break;
                                case "N2":
                                    newSetting.FluidType = FluidType.N2;
                                    break;
                                case "User":
                                    newSetting.FluidType = FluidType.User;
                                    break;
                                default:
                                    errorCode = iErrorCode.Fault3001;
                                    return false;
                            }

                            if (newSetting.Height == parameter.Height
                                && newSetting.Unit == parameter.Unit
                                && newSetting.FluidType == parameter.FluidType)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }

                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            return OnExecute<FluidHeadSetting>(analyzeHandler, "HEAD=" + cmd, fluidHeadSetting);
        }

        #endregion

        #region 重写基类的方法

        /// <summary>
        /// Treats the device as present only when the identification query succeeds and its model
        /// field passes isFlukePPC4. A communication failure and a different model both return
        /// false.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = GetDevType();
            if (response.IsCorrect)
            {
                if (isFlukePPC4(response.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads the model field through GetDevType and, on success, stores it in Name as well as
        /// returning it. On failure Name keeps its previous value and an empty string is returned.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> response = this.GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Reads the serial number through GetCode and caches it in SN on success. On failure SN
        /// keeps its previous value and an empty string is returned.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> response = GetCode();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }
        #endregion

        /// <summary>
        /// 将设备返回的错误码转换为对应的原因
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        protected iErrorCode GetDeviceErrorCode(string code)
        {
            // The whole reply text serves as both the code and the lookup key, so a reply must
            // match a FaultIDConverter.FaultDictionary key exactly to get a description. Unmatched
            // replies keep their text with an empty description. The handlers that test for the
            // ERR prefix all route those replies through here.
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            else
                return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// Case-sensitive substring test on the model field: any text containing the literal below
        /// counts, wherever it appears.
        /// </summary>
        private bool isFlukePPC4(string versionPrefix)
        {
            if (versionPrefix.Contains("PPC4"))
                return true;
            else
                return false;
        }
    }
}
