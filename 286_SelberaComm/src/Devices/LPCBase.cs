/*
 * Drives an LPC-type instrument by turning typed calls into text commands and turning the text
 * fields of each reply back into typed results. Every read passes a parse delegate to the base
 * OnExecute; the delegate maps reply fields to a value and returns true only when the reply has
 * the expected shape. Every write goes through InnerSetParams, which counts a write as successful
 * only when the first reply field contains "OK". Some operations chain several commands in a fixed
 * order and stop at the first failure: setting date and time, battery calibration, and the ECal
 * calibration steps. GetKeyValueAndState runs its own retry loop, using the base RetryCount and
 * RetryTimeSpan. GetName and GetSN write what the device reports into the shared Name and SN
 * properties.
 */
namespace Selbera.Comm.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO.Ports;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using Selbera.Comm.Commander;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Data.LPC;
    using Selbera.Comm.Devices.Interface;
    using Selbera.Domain;
    using Selbera.Domain.DataProcessing;
    using Selbera.Domain.Electricity;

    /// <summary>
    /// Implements a long list of capability interfaces over one command vocabulary, so several
    /// interfaces share a single command. For example, every GetMeasureValue_* variant sends MVAL
    /// and the variants differ only in how they check the first reply field and convert the value.
    /// isLPC is virtual, so a subclass can change which version strings are accepted as this
    /// device.
    /// </summary>
    [Serializable]
    public class LPCBase : ConSTBaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable, IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_mV, IMeasureItemChangable_OHM, IMeasureItemChangable_Switch, ISourceItemChangable_mAByExternalPower, ISourceItemChangable_mAByInnerPower, ISourceItemChangable_mV, ISourceItemChangable_V, IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_mV, IMeasureValueReadable_V, IMeasureValueReadable_OHM, IMeasureValueReadable_Switch, ISourceValueModifiable, ISourceValueModifiable_mA, ISourceValueModifiable_mV, ISourceValueModifiable_V, I24VStateChangable
    {
        /// <summary>
        /// Every constructor calls ConstructDefaultInfo after the base constructor has run, so the
        /// default serial settings and the "LPC" name are set whichever transport is chosen.
        /// </summary>
        public LPCBase(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public LPCBase(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        public LPCBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Passes the base the same 9600-baud, 8-data-bit, two-stop-bit, no-parity settings that
        /// ConstructDefaultInfo then registers, so a port opened by name alone matches the
        /// registered defaults.
        /// </summary>
        public LPCBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        public LPCBase(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        public LPCBase(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs last in every constructor. It leaves Name as "LPC" until GetName replaces it with
        /// the type the device reports.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            this.Name = "LPC";
        }

        public iResponse<iVersion> GetiVersion()
        {
            AnalyseReturnValueHandler<iVersion> analyseReturnValueHandler;
            // The handler fills result with the parsed version in both branches. It returns true
            // only when isLPC accepts the version prefix, so a reply from another kind of device
            // still parses but is flagged as not accepted.
            analyseReturnValueHandler = delegate (string[] returnValue, out iVersion result) {
                iVersion version = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                if (this.isLPC(version.Prefix))
                {
                    result = version;
                    return true;
                }
                else
                {
                    result = version;
                    return false;
                }
            };

            return base.OnExecute<iVersion>(analyseReturnValueHandler, "OVER", 4);
        }

        /// <summary>
        /// Returns the raw OVER text. IsExist checks this whole string with isLPC, not just the
        /// prefix that GetiVersion extracts.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return base.OnExecute("OVER", 4);
        }

        public iResponse<string> GetDevType()
        {
            return base.OnExecute("OTYPE", 4);
        }

        /// <summary>
        /// Like every setter here, the outcome depends only on whether the first reply field
        /// contains "OK", as decided in InnerSetParams.
        /// </summary>
        public iResponse SetDevType(string type)
        {
            return this.InnerSetParams("OTYPE", new string[] { type });
        }

        public iResponse<string> GetSerialNumber()
        {
            return base.OnExecute("OCODE", 4);
        }

        public iResponse SetSerialNumber(string code)
        {
            return this.InnerSetParams("OCODE", new string[] { code });
        }

        public iResponse<DeviceGUID> GetDevGuid()
        {
            return base.OnExecute<DeviceGUID>(delegate (string[] returnValue, out DeviceGUID result)
            {
                // The reply is trimmed before parsing, and a GUID that parses as empty counts as
                // failure, so a successful response never carries an empty GUID.
                result = DeviceGUID.Parse(returnValue[0].Trim());
                if (result.IsEmpty())
                {
                    return false;
                }
                return true;
            }, "OINTERNALSN", 4);
        }

        public iResponse SetDevGuid(DeviceGUID uniqueSNType)
        {
            // Sends with the ReadWrite mark, while the other setters default to Write through the
            // two-argument InnerSetParams.
            return this.InnerSetParams(ConST.RWMark.ReadWrite, "OINTERNALSN", new string[] { uniqueSNType.GetFullData() });
        }

        public iResponse<DateTime> GetManufactureDate()
        {
            return base.OnExecute<DateTime>(delegate (string[] returnValue, out DateTime result)
            {
                result = DateTime.MinValue;
                // DateTime.TryParse reads the first field using the current culture. On failure it
                // leaves result at MinValue and the handler returns false.
                if (DateTime.TryParse(returnValue[0], out result))
                {
                    return true;
                }
                return false;
            }, "OMDATE", 4);
        }

        public iResponse SetManufactureDate(DateTime date)
        {
            // Sends year, month and day as separate fields. The year has four digits and the
            // others are zero-padded, so month 3 goes out as "03" and day 7 as "07".
            return this.InnerSetParams("OMDATE", new string[] { date.ToString("yyyy"), date.ToString("MM"), date.ToString("dd") });
        }

        public iResponse<DateTime> GetSystemDateTime()
        {
            // The read uses the combined ODATETIME command, while SetSystemDateTime writes ODATE
            // and OTIME as two separate commands.
            return this.GetSystemDate();
        }

        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            // Collects the results of both commands in one list so the caller sees every exchange.
            // The date is sent first; if it fails, the time is never sent and the response carries
            // the date's error code. Both fields come from the same dateTime value.
            List<iResult> list = new List<iResult>();
            iResponse response = this.SetSystemDate(dateTime);
            list.AddRange(response.Content);
            if (!response.IsCorrect)
            {
                return new iResponse(list, response.ErrorCode);
            }
            response = this.SetSystemTime(dateTime);
            list.AddRange(response.Content);
            if (!response.IsCorrect)
            {
                return new iResponse(list, response.ErrorCode);
            }
            return new iResponse(list);
        }

        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // OLOCKKEY takes whether the lock is on: Open (unlocked) sends "FALSE" and Close
            // (locked) sends "TRUE". Any other state returns Fault4000 with an empty result list,
            // and nothing is sent.
            string open = string.Empty;
            if (state == OpenCloseState.Open)
            {
                open = "FALSE";
            }
            else
            {
                if (state != OpenCloseState.Close)
                {
                    return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
                }
                open = "TRUE";
            }
            return this.InnerSetParams("OLOCKKEY", new string[] { open });
        }

        public iResponse LockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }

        public iResponse<Languages> GetLanguage()
        {
            return base.OnExecute<Languages>(delegate (string[] returnValue, out Languages result) {
                // Only "0" (Chinese) and "1" (English) are recognised. Any other reply gives
                // UnKnown and false. SetLanguage uses the same mapping in reverse.
                switch (returnValue[0])
                {
                    case "0":
                        result = Languages.Chinese;
                        return true;

                    case "1":
                        result = Languages.English;
                        return true;
                }
                result = Languages.UnKnown;
                return false;
            }, "OLANG", 4);
        }

        public iResponse SetLanguage(Languages language)
        {
            string str = string.Empty;
            switch (language)
            {
                case Languages.Chinese:
                    str = "0";
                    break;

                case Languages.English:
                    str = "1";
                    break;

                default:
                    // A language other than Chinese or English is rejected locally with Fault4000,
                    // and no command is sent.
                    return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            return this.InnerSetParams("OLANG", new string[] { str });
        }

        public iResponse Restart()
        {
            return this.InnerSetParams("ORESTART", new string[0]);
        }

        public iResponse ShutDown()
        {
            return this.InnerSetParams("OSHUTDOWN", new string[0]);
        }

        public iResponse ChangeToMeasure_mA()
        {
            return this.InnerSetParams("MCUR", new string[0]);
        }

        public iResponse ChangeToMeasure_V()
        {
            // MVOL takes a flag: "1" selects volts and "0" selects millivolts.
            return this.InnerSetParams("MVOL", new string[] { "1" });
        }

        public iResponse ChangeToMeasure_mV()
        {
            return this.InnerSetParams("MVOL", new string[] { "0" });
        }

        public iResponse ChangeToMeasure_OHM(OhmWires wires)
        {
            return this.InnerSetParams("MOHM", new string[0]);
        }

        public iResponse ChangeToMeasure_Switch()
        {
            return this.InnerSetParams("MSWI", new string[0]);
        }

        public iResponse ChangeToSource_mAByExternalPower()
        {
            // SCUR takes "1" for external power and "0" for inner power. The same flags are reused
            // by the SetSourceValue_mA overloads that send a value.
            return this.InnerSetParams("SCUR", new string[] { "1" });
        }

        public iResponse ChangeToSource_mAByInnerPower()
        {
            return this.InnerSetParams("SCUR", new string[] { "0" });
        }

        public iResponse ChangeToSource_mV()
        {
            // SVOL takes "0" for mV and "1" for V, the same flags that SetSourceValue_mV and
            // SetSourceValue_V put in front of the value.
            return this.InnerSetParams("SVOL", new string[] { "0" });
        }

        public iResponse ChangeToSource_V()
        {
            return this.InnerSetParams("SVOL", new string[] { "1" });
        }

        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            // Generic MVAL reader: the first field names the measured item. For SWITCH, a second
            // field of CLOSE gives 1.0 and OPEN gives 0.0, both with the unit "SWITCH". Any other
            // second field falls through to Empty and false.
            return base.OnExecute<ValueAndUnit>(delegate (string[] returnValue, out ValueAndUnit result) {
                if (returnValue[0] == "SWITCH")
                {
                    if (returnValue[1] == "CLOSE")
                    {
                        result = new ValueAndUnit(1.0, "SWITCH");
                        return true;
                    }
                    if (returnValue[1] == "OPEN")
                    {
                        result = new ValueAndUnit(0.0, "SWITCH");
                        return true;
                    }
                }
                else
                {
                    double num;
                    // For items other than SWITCH, the second field must parse as a number, and
                    // the third field is used as the unit string exactly as received.
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num))
                    {
                        result = new ValueAndUnit(num, returnValue[2]);
                        return true;
                    }
                }
                result = ValueAndUnit.Empty;
                return false;
            }, "MVAL", 6, 3, 3, new string[0]);
        }

        public iResponse<Current> GetMeasureValue_mA()
        {
            return base.OnExecute<Current>(delegate (string[] returnValue, out Current result) {
                // Accepts only a first field of exactly "mA". The value keeps whatever current
                // unit the device reports, unlike the mV and V readers, which convert.
                if (returnValue[0] == "mA")
                {
                    double num;
                    Unit unit;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num) && CurrentUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Current(num, unit);
                        return true;
                    }
                }
                result = Current.Empty;
                return false;
            }, "MVAL", 6, 3, 3, new string[0]);
        }

        public iResponse<Voltage> GetMeasureValue_mV()
        {
            return base.OnExecute<Voltage>(delegate (string[] returnValue, out Voltage result) {
                if (returnValue[0] == "mV")
                {
                    double num;
                    Unit unit;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num) && VoltageUnit.TryParse(returnValue[2], out unit))
                    {
                        // Converts to mV whatever voltage unit the device reported, so callers
                        // always receive millivolts.
                        result = new Voltage(num, unit).ToUnit(VoltageUnit.mV);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            }, "MVAL", 6, 3, 3, new string[0]);
        }

        public iResponse<Voltage> GetMeasureValue_V()
        {
            return base.OnExecute<Voltage>(delegate (string[] returnValue, out Voltage result) {
                if (returnValue[0] == "V")
                {
                    double num;
                    Unit unit;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num) && VoltageUnit.TryParse(returnValue[2], out unit))
                    {
                        // Same as the mV reader, but the result is always converted to volts.
                        result = new Voltage(num, unit).ToUnit(VoltageUnit.V);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            }, "MVAL", 6, 3, 3, new string[0]);
        }

        public iResponse<Resistance> GetMeasureValue_OHM()
        {
            return base.OnExecute<Resistance>(delegate (string[] returnValue, out Resistance result) {
                // Uses Contains, so any first field that includes "2WR" is accepted. The value
                // keeps the resistance unit the device reports.
                if (returnValue[0].Contains("2WR"))
                {
                    double num;
                    Unit unit;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num) && ResistanceUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Resistance(num, unit);
                        return true;
                    }
                }
                result = Resistance.Empty;
                return false;
            }, "MVAL", 6, 3, 3, new string[0]);
        }

        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            return base.OnExecute<OpenCloseState>(delegate (string[] returnValue, out OpenCloseState result) {
                // The state is taken from the trimmed first field, using a different OnExecute
                // overload from the other MVAL readers. Anything other than OPEN or CLOSE gives
                // UnKnown and false.
                if (returnValue[0].Trim() == "OPEN")
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                if (returnValue[0].Trim() == "CLOSE")
                {
                    result = OpenCloseState.Close;
                    return true;
                }
                result = OpenCloseState.UnKnown;
                return false;
            }, "MVAL", 5, 4, new string[0]);
        }

        public iResponse<ValueAndUnit> GetSourceValue()
        {
            return base.OnExecute<ValueAndUnit>(delegate (string[] returnValue, out ValueAndUnit result) {
                double num;
                // Does not check the first field at all. Any SVAL reply with a numeric second
                // field succeeds, and the third field is used as the unit.
                if (iAnalyzer.ICStringToDouble(returnValue[1], out num))
                {
                    result = new ValueAndUnit(num, returnValue[2]);
                    return true;
                }
                result = ValueAndUnit.Empty;
                return false;
            }, "SVAL", 6, 3, 3, new string[0]);
        }

        public iResponse SetSourceValue(double sourceValue)
        {
            // Sends the number without any unit. The typed setters below convert to mV, V or mA
            // before formatting.
            return this.InnerSetParams("SVAL", new string[] { DataConverter.DoubleToICString(sourceValue) });
        }

        public iResponse<Current> GetSourceValue_mA()
        {
            return base.OnExecute<Current>(delegate (string[] returnValue, out Current result) {
                // Uses Contains rather than equality, so a first field such as the "mA-EXT" and
                // "mA-INT" forms that GetSourceItem parses would also pass this check.
                if (returnValue[0].Contains("mA"))
                {
                    double num;
                    Unit unit;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num) && CurrentUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Current(num, unit);
                        return true;
                    }
                }
                result = Current.Empty;
                return false;
            }, "SVAL", 6, 3, 3, new string[0]);
        }

        public iResponse SetSourceValue_mA(Current value)
        {
            // Expresses the current in mA with ToUnit before formatting, so the number sent is
            // always in milliamps.
            return this.InnerSetParams("SVAL", new string[] { DataConverter.DoubleToICString(value.ToUnit(CurrentUnit.mA).Value) });
        }

        public iResponse<Voltage> GetSourceValue_mV()
        {
            return base.OnExecute<Voltage>(delegate (string[] returnValue, out Voltage result) {
                if (returnValue[0] == "mV")
                {
                    double num;
                    Unit unit;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num) && VoltageUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Voltage(num, unit).ToUnit(VoltageUnit.mV);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            }, "SVAL", 6, 3, 3, new string[0]);
        }

        public iResponse SetSourceValue_mV(Voltage value)
        {
            // Selects the mV source (flag "0") and sets its value in one SVOL command.
            // SetSourceValue_mA, by contrast, sends SVAL alone.
            return this.InnerSetParams("SVOL", new string[] { "0", DataConverter.DoubleToICString(value.ToUnit(VoltageUnit.mV).Value) });
        }

        public iResponse<Voltage> GetSourceValue_V()
        {
            return base.OnExecute<Voltage>(delegate (string[] returnValue, out Voltage result) {
                if (returnValue[0] == "V")
                {
                    double num;
                    Unit unit;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out num) && VoltageUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Voltage(num, unit).ToUnit(VoltageUnit.V);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            }, "SVAL", 6, 3, 3, new string[0]);
        }

        public iResponse SetSourceValue_V(Voltage value)
        {
            // Flag "1" selects the V source, and the value is expressed in volts before it is
            // formatted.
            return this.InnerSetParams("SVOL", new string[] { "1", DataConverter.DoubleToICString(value.ToUnit(VoltageUnit.V).Value) });
        }

        public iResponse Set24VState(Power24VState state)
        {
            // Sends the integer value of the enum. Get24VState reads the replies "0", "1" and "2"
            // back as Close, Open and OverLoad.
            return this.InnerSetParams("O24V", new string[] { ((int)state).ToString() });
        }

        public iResponse Open24V()
        {
            return this.Set24VState(Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return this.Set24VState(Power24VState.Close);
        }

        public iResponse<string> GetCode()
        {
            // GetCode and SetCode are aliases for the OCODE serial-number commands. GetSN reads
            // through this alias.
            return this.GetSerialNumber();
        }

        public iResponse SetCode(string code)
        {
            return this.SetSerialNumber(code);
        }

        public iResponse<string> GetInnerDevType()
        {
            return base.OnExecute("OMODEL", 4);
        }

        public iResponse SetInnerDevType(string model)
        {
            return this.InnerSetParams("OMODEL", new string[] { model });
        }

        public iResponse<string> GetCopyright()
        {
            return base.OnExecute("OCOPYRIGHT", 4);
        }

        public iResponse SetCopyright(string copyright)
        {
            return this.InnerSetParams("OCOPYRIGHT", new string[] { copyright });
        }

        public iResponse<string> GetTag()
        {
            return base.OnExecute("OTAG", 4);
        }

        public iResponse SetTag(string tag)
        {
            return this.InnerSetParams("OTAG", new string[] { tag });
        }

        public iResponse<DateTime> GetSystemDate()
        {
            return base.OnExecute<DateTime>(delegate (string[] returnValue, out DateTime result)
            {
                DateTime time;
                // Joins the first three reply fields with ':' and parses the result with the
                // current culture. On failure result stays MinValue and the handler returns false.
                string s = returnValue[0] + ":" + returnValue[1] + ":" + returnValue[2];
                result = DateTime.MinValue;
                if (DateTime.TryParse(s, out time))
                {
                    result = time;
                    return true;
                }
                return false;
            }, "ODATETIME", 6, 3, 3, new string[0]);
        }

        public iResponse SetSystemDate(DateTime date)
        {
            return this.InnerSetParams("ODATE", new string[] { date.ToString("yyyy"), date.ToString("MM"), date.ToString("dd") });
        }

        public iResponse SetSystemTime(DateTime time)
        {
            // "HH" is the 24-hour hour, so 3 PM goes out as "15", followed by zero-padded minutes
            // and seconds.
            return this.InnerSetParams("OTIME", new string[] { time.ToString("HH"), time.ToString("mm"), time.ToString("ss") });
        }

        public iResponse<DateFormat> GetSystemDateFormat()
        {
            return base.OnExecute<DateFormat>(delegate(string[] returnValue, out DateFormat result)
            {
                // Accepts "0", "1" and "2" only. SetSystemDateFormat sends the enum's integer
                // value rather than these strings.
                switch (returnValue[0])
                {
                    case "0":
                        result = DateFormat.YYYYMMDD;
                        return true;

                    case "1":
                        result = DateFormat.MMDDYYYY;
                        return true;

                    case "2":
                        result = DateFormat.DDMMYYYY;
                        return true;
                }
                result = DateFormat.UnKnown;
                return false;
            }, "ODATEFAT", 4);
        }

        public iResponse SetSystemDateFormat(DateFormat dateFormat)
        {
            return this.InnerSetParams("ODATEFAT", new string[] { ((int)dateFormat).ToString() });
        }

        public iResponse<string> GetMainframeAddress()
        {
            // OADDRESS is read here and written by SetSerialPortAddress.
            return base.OnExecute("OADDRESS", 4);
        }

        public iResponse SetSerialPortAddress(string address)
        {
            return this.InnerSetParams("OADDRESS", new string[] { address });
        }

        public iResponse<BackLightLevel> GetBackLightLevel()
        {
            return base.OnExecute<BackLightLevel>(delegate (string[] returnValue, out BackLightLevel result) {
                // Matches exact strings in steps of 10 from "0" to "100". A reply such as "5" or
                // "05" gives UnKnown and false.
                switch (returnValue[0])
                {
                    case "0":
                        result = BackLightLevel.BackLight_0;
                        return true;

                    case "10":
                        result = BackLightLevel.BackLight_10;
                        return true;

                    case "20":
                        result = BackLightLevel.BackLight_20;
                        return true;

                    case "30":
                        result = BackLightLevel.BackLight_30;
                        return true;

                    case "40":
                        result = BackLightLevel.BackLight_40;
                        return true;

                    case "50":
                        result = BackLightLevel.BackLight_50;
                        return true;

                    case "60":
                        result = BackLightLevel.BackLight_60;
                        return true;

                    case "70":
                        result = BackLightLevel.BackLight_70;
                        return true;

                    case "80":
                        result = BackLightLevel.BackLight_80;
                        return true;

                    case "90":
                        result = BackLightLevel.BackLight_90;
                        return true;

                    case "100":
                        result = BackLightLevel.BackLight_100;
                        return true;
                }
                result = BackLightLevel.UnKnown;
                return false;
            }, "OLCDS", 4);
        }

        public iResponse SetBackLightLevel(BackLightLevel backLight)
        {
            // Sends the integer value of the enum, not the text that GetBackLightLevel matches.
            return this.InnerSetParams("OLCDS", new string[] { ((int)backLight).ToString() });
        }

        public iResponse<BatteryVoltage> GetBatteryVoltage()
        {
            return base.OnExecute<BatteryVoltage>(delegate (string[] returnValue, out BatteryVoltage result) {
                double num;
                double num2;
                double num3;
                // Both fields must parse, and they are read as volts. The first argument is their
                // sum: fields 3.7 and 3.6 give a total of 7.3 V, then 3.7 V and 3.6 V.
                if (iAnalyzer.ICStringToDouble(returnValue[0], out num) && iAnalyzer.ICStringToDouble(returnValue[1], out num2))
                {
                    num3 = num + num2;
                    result = new BatteryVoltage(new Voltage(num3, VoltageUnit.V), new Voltage(num, VoltageUnit.V), new Voltage(num2, VoltageUnit.V));
                    return true;
                }
                result = BatteryVoltage.Empty;
                return false;
            }, "OBATV", 5, 3, 2, new string[0]);
        }

        public iResponse CalibrateBatteryVoltage()
        {
            // Writes OBATADJUST four times, with stage values 0, 1, 2 and 4 and pauses of 500, 300
            // and 200 ms between them. The calling thread is blocked for about one second.
            iResponse response = this.InnerSetParams(ConST.RWMark.Write, "OBATADJUST", new string[] { 0.ToString() });
            // Stops at the first stage that fails and returns that stage's response. Only one
            // response is returned, so earlier exchanges are not gathered the way
            // SetSystemDateTime gathers them.
            if (!response.IsCorrect)
            {
                return response;
            }
            Thread.Sleep(500);
            response = this.InnerSetParams(ConST.RWMark.Write, "OBATADJUST", new string[] { 1.ToString() });
            if (!response.IsCorrect)
            {
                return response;
            }
            Thread.Sleep(300);
            response = this.InnerSetParams(ConST.RWMark.Write, "OBATADJUST", new string[] { 2.ToString() });
            if (!response.IsCorrect)
            {
                return response;
            }
            Thread.Sleep(200);
            response = this.InnerSetParams(ConST.RWMark.Write, "OBATADJUST", new string[] { 4.ToString() });
            if (!response.IsCorrect)
            {
                return response;
            }
            return response;
        }

        public iResponse<OpenCloseState> GetOverRangeAlarmState()
        {
            return base.OnExecute<OpenCloseState>(delegate (string[] returnValue, out OpenCloseState result) {
                // "ON" maps to Open and "OFF" to Close. SetOverRangeAlarmState uses the reverse
                // mapping and rejects any other state locally with Fault4000.
                switch (returnValue[0])
                {
                    case "OFF":
                        result = OpenCloseState.Close;
                        return true;

                    case "ON":
                        result = OpenCloseState.Open;
                        return true;
                }
                result = OpenCloseState.UnKnown;
                return false;
            }, "OMVBEEP", 4);
        }

        public iResponse SetOverRangeAlarmState(OpenCloseState state)
        {
            string str = string.Empty;
            switch (state)
            {
                case OpenCloseState.Open:
                    str = "ON";
                    break;

                case OpenCloseState.Close:
                    str = "OFF";
                    break;

                default:
                    return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            return this.InnerSetParams("OMVBEEP", new string[] { str });
        }

        public iResponse<KeyValueAndState> GetKeyValueAndState()
        {
            string cmd;
            List<iResult> contents;
            iErrorCode errorCode;
            cmd = "OKEYVALUE";
            contents = new List<iResult>();
            errorCode = new iErrorCode();
            // Counts attempts. With base.RetryCount at 2 the loop runs three times: after the
            // third attempt retryCount becomes 3, which exceeds 2, so the loop stops.
            int retryCount = 0;
            do
            {
                KeyValueAndState result = default(KeyValueAndState);
                // Each attempt's raw result is added to contents, so the final response lists
                // every attempt, failed ones included.
                iResult originalResult = base.Execute(ConST.RWMark.Read, cmd, new string[0]);
                contents.Add(originalResult);
                string[] data = new string[0];
                // First tries a two-field reply: data[0] holds the key name and data[1] the key
                // state.
                if (base.AnalyseResult(out data, out errorCode, originalResult, cmd, 5, 3, 2))
                {
                    bool isCorrect;
                    KeyValues keyValue;
                    KeyStates states;
                    isCorrect = true;
                    keyValue = KeyValues.UnKnown;
                    // An unknown key name clears isCorrect, but the state is still parsed. The
                    // attempt fails if either field is unrecognised.
                    switch (data[0])
                    {
                        case "NULL":
                            keyValue = KeyValues.NULL;
                            break;

                        case "SETUP":
                            keyValue = KeyValues.SETUP;
                            break;

                        case "SAVE":
                            keyValue = KeyValues.SAVE;
                            break;

                        case "ESC":
                            keyValue = KeyValues.ESC;
                            break;

                        case "ENTER":
                            keyValue = KeyValues.ENTER;
                            break;

                        case "LEFT":
                            keyValue = KeyValues.LEFT;
                            break;

                        case "RIGHT":
                            keyValue = KeyValues.RIGHT;
                            break;

                        case "UP":
                            keyValue = KeyValues.UP;
                            break;

                        case "DOWN":
                            keyValue = KeyValues.DOWN;
                            break;

                        case "NEG":
                            keyValue = KeyValues.NEG;
                            break;

                        case "NUM7":
                            keyValue = KeyValues.NUM7;
                            break;

                        case "NUM4":
                            keyValue = KeyValues.NUM4;
                            break;

                        case "NUM1":
                            keyValue = KeyValues.NUM1;
                            break;

                        case "F1":
                            keyValue = KeyValues.F1;
                            break;

                        case "F2":
                            keyValue = KeyValues.F2;
                            break;

                        case "F3":
                            keyValue = KeyValues.F3;
                            break;

                        case "F4":
                            keyValue = KeyValues.F4;
                            break;

                        case "NUM0":
                            keyValue = KeyValues.NUM0;
                            break;

                        case "NUM8":
                            keyValue = KeyValues.NUM8;
                            break;

                        case "NUM5":
                            keyValue = KeyValues.NUM5;
                            break;

                        case "NUM2":
                            keyValue = KeyValues.NUM2;
                            break;

                        case "MEAS":
                            keyValue = KeyValues.MEAS;
                            break;

                        case "STAT":
                            keyValue = KeyValues.STAT;
                            break;

                        case "ZERO":
                            keyValue = KeyValues.ZERO;
                            break;

                        case "TASK":
                            keyValue = KeyValues.TASK;
                            break;

                        case "DOT":
                            keyValue = KeyValues.DOT;
                            break;

                        case "NUM9":
                            keyValue = KeyValues.NUM9;
                            break;

                        case "NUM6":
                            keyValue = KeyValues.NUM6;
                            break;

                        case "NUM3":
                            keyValue = KeyValues.NUM3;
                            break;

                        case "SRC":
                            keyValue = KeyValues.SRC;
                            break;

                        case "S100":
                            keyValue = KeyValues.S100;
                            break;

                        case "S25":
                            keyValue = KeyValues.S25;
                            break;

                        default:
                            keyValue = KeyValues.UnKnown;
                            isCorrect = false;
                            break;
                    }
                    states = KeyStates.UnKnown;
                    // "0" means PRESS and "1" means DOWN. Any other value makes the attempt fail.
                    switch (data[1])
                    {
                        case "0":
                            states = KeyStates.PRESS;
                            break;

                        case "1":
                            states = KeyStates.DOWN;
                            break;

                        default:
                            states = KeyStates.UnKnown;
                            isCorrect = false;
                            break;
                    }
                    result = new KeyValueAndState(keyValue, states);
                    if (isCorrect)
                    {
                        return new iResponse<KeyValueAndState>(contents, result);
                    }
                    // A reply of the right shape with unrecognised content replaces the parse
                    // error with Fault3001, and the loop retries.
                    errorCode = iErrorCode.Fault3001;
                }
                else
                {
                    string singleParamter = string.Empty;
                    // Fallback for a one-field reply: only "NULL" succeeds, giving key NULL with
                    // state UnKnown. Any other single value sets Fault3001 and retries.
                    if (base.AnalyseResult(out singleParamter, out errorCode, originalResult, cmd, 4, 3))
                    {
                        if (singleParamter == "NULL")
                        {
                            result = new KeyValueAndState(KeyValues.NULL, KeyStates.UnKnown);
                            return new iResponse<KeyValueAndState>(contents, result);
                        }
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                retryCount++;
                if (retryCount > base.RetryCount)
                {
                    break;
                }
                // Waits base.RetryTimeSpan before the next attempt. There is no wait after the
                // last attempt, because the break comes first.
                Thread.Sleep(base.RetryTimeSpan);
            }
            while (true);
            // After the last attempt, returns every collected result with the error code of the
            // final attempt.
            return new iResponse<KeyValueAndState>(contents, errorCode);
        }

        public iResponse SendKeyValue(KeyValues key)
        {
            // Sends the integer value of the KeyValues enum, while GetKeyValueAndState parses key
            // names.
            return this.InnerSetParams("OKEYVALUE", new string[] { ((int)key).ToString() });
        }

        public iResponse ClearKeyValueAndState()
        {
            return this.InnerSetParams("OCLSKEY", new string[0]);
        }

        public iResponse SetBeeperOnce()
        {
            return this.InnerSetParams(ConST.RWMark.Write, "OBEEP", new string[] { "1" });
        }

        public iResponse SetTesting()
        {
            return this.InnerSetParams(ConST.RWMark.Write, "OINITTESTING", new string[0]);
        }

        /// <summary>
        /// The result is true only when the reply contains "TRUE"; any other reply means not
        /// testing.
        /// </summary>
        public iResponse<bool> GetIsTestingModule()
        {
            return base.OnExecute<bool>(delegate (string[] returnValue, out bool result) {
                if (returnValue[0].Contains("TRUE"))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return true;
            }, ConST.RWMark.Read, "OINITTESTING", 4);
        }

        public iResponse setLCDImage(int ImageIndex)
        {
            return this.InnerSetParams(ConST.RWMark.Write, "OSHOWIMAGE", new string[] { ImageIndex.ToString() });
        }

        public iResponse SetLCDText(string message)
        {
            // A null message is treated as empty, which still sends three empty text parameters.
            if (message == null)
            {
                message = string.Empty;
            }
            // Replaces each ASCII ':' with the full-width '：', so the text never carries the
            // character this class uses to join parameter values.
            message = message.Replace(":", "：");
            char[] chArray = message.ToCharArray();
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            int num = 0;
            // Cuts the text into segments of at most 10 bytes, counting each character's byte
            // length under Encoding.Default. A multi-byte character is never split.
            foreach (char ch in chArray)
            {
                byte[] bytes = Encoding.Default.GetBytes(ch.ToString());
                num += bytes.Length;
                // When adding a character would push the total past 10, the current segment is
                // closed first. For example, "ABCDEFGHIJKL" with one byte per letter becomes
                // "ABCDEFGHIJ" and "KL".
                if (num > 10)
                {
                    list.Add(string.Join("", list2.ToArray()));
                    list2.Clear();
                    // Restarts the count at the byte length of the character that opens the new
                    // segment.
                    num = bytes.Length;
                }
                list2.Add(ch.ToString());
            }
            if (list2.Count > 0)
            {
                list.Add(string.Join("", list2.ToArray()));
                list2.Clear();
                num = 0;
            }
            List<string> list3 = new List<string>();
            list3.AddRange(list.ToArray());
            // Pads with empty strings until there are at least three segments and the count is a
            // multiple of three. The two segments above become "ABCDEFGHIJ", "KL" and "".
            int index = 3;
            while (list3.Count < index)
            {
                list3.Add(string.Empty);
            }
            while ((list3.Count % index) != 0)
            {
                list3.Add(string.Empty);
            }
            int num5 = 0;
            // The command carries list3[0], list3[1] and list3[2]. With num5 at 0, these are the
            // first three segments.
            return this.InnerSetParams(ConST.RWMark.Write, "OSENDTEXT", new string[] { list3[num5 * index], list3[1 + (num5 * index)], list3[2 + (num5 * index)] });
        }

        public iResponse SetLCDColor(Color color)
        {
            // Sends the red, green and blue components as decimal strings, so Color.FromArgb(255,
            // 128, 0) goes out as "255", "128" and "0". Alpha is not sent.
            return this.InnerSetParams(ConST.RWMark.Write, "OLEDCOLOR", new string[] { color.R.ToString(), color.G.ToString(), color.B.ToString() });
        }

        public iResponse ResetLED()
        {
            return this.InnerSetParams("ORESETLED", new string[0]);
        }

        public iResponse ResetOutOfFactorySetup()
        {
            return this.InnerSetParams("ORESTORE", new string[] { "312" });
        }

        public iResponse SetPowerSupplyControlState(OpenCloseState control)
        {
            // Sends the enum's name through ToString, such as "Open" or "Close", unlike the other
            // state setters, which send numbers or ON/OFF.
            return this.InnerSetParams("OCHAG", new string[] { control.ToString() });
        }

        public iResponse OpenPowerSupplyControl()
        {
            return this.SetPowerSupplyControlState(OpenCloseState.Open);
        }

        public iResponse ClosePowerSupplyControl()
        {
            return this.SetPowerSupplyControlState(OpenCloseState.Close);
        }

        public iResponse SetBoot(bool debug)
        {
            // Sends "TRUE" when debug is set and "FALSE" otherwise, using the Write mark.
            return this.InnerSetParams(ConST.RWMark.Write, "BOOTSETTING", new string[] { debug ? "TRUE" : "FALSE" });
        }

        public iResponse<int> GetRecordFileCount()
        {
            return base.OnExecute<int>(delegate (string[] returnValue, out int result) {
                result = -1;
                // On failure int.TryParse overwrites the -1 with 0, so callers must rely on the
                // handler's false, not on the value.
                if (int.TryParse(returnValue[0], out result))
                {
                    return true;
                }
                return false;
            }, "ORECCOUNT", 4);
        }

        public iResponse<string> GetRecordFileContent(int fileCode, RecordFileContentType type, RecordDataVariableCode variableCode)
        {
            // Each parameter is prefixed with ':', so fileCode 3 is sent as ":3". The enum
            // arguments are sent as their integer values.
            string str = ":" + fileCode.ToString();
            string str2 = ":" + ((int)type).ToString();
            string str3 = ":" + ((int)variableCode).ToString();
            return base.OnExecute<string>(delegate (string[] returnValue, out string result) {
                // Always succeeds once the reply has its expected shape, and joins only the first
                // two fields with ':'.
                result = returnValue[0] + ":" + returnValue[1];
                return true;
            }, "ORECFILE", 12, 3, 9, new string[] { str, str2, str3 });
        }

        public iResponse DeleteRecordFileIndex(int index)
        {
            return this.InnerSetParams("ORECDEL", new string[] { index.ToString() });
        }

        public iResponse EraseRecordFile()
        {
            return this.InnerSetParams("ORECFAT", new string[0]);
        }

        public iResponse<int> GetSnapshotCount()
        {
            return base.OnExecute<int>(delegate (string[] returnValue, out int result) {
                result = -1;
                if (int.TryParse(returnValue[0], out result))
                {
                    return true;
                }
                return false;
            }, "OSNPNUM", 4);
        }

        public iResponse<string> GetSnapshotIndex(int index)
        {
            return base.OnExecute<string>(delegate (string[] returnValue, out string result) {
                result = string.Empty;
                // Appends the first nine fields, each followed by ':', so the result always ends
                // with a trailing colon, such as "a:b:…:i:".
                for (int i = 0; i < 9; i++)
                {
                    result = result + returnValue[i] + ":";
                }
                return true;
            }, "OSNPFILE", 12, 3, 9, new string[] { index.ToString() });
        }

        public iResponse AddSnapshot()
        {
            return this.InnerSetParams("OSNPSHOT", new string[0]);
        }

        public iResponse DeleteSnapshotIndex(int index)
        {
            return this.InnerSetParams("OSNPDEL", new string[] { index.ToString() });
        }

        public iResponse EraseSnapshot()
        {
            return this.InnerSetParams("OSNPFORM", new string[0]);
        }

        public iResponse<MeasureItem> GetMeasureItem()
        {
            return base.OnExecute<MeasureItem>(delegate (string[] returnValue, out MeasureItem result) {
                // "2WR" maps to CricuitR. GetMeasureValue_OHM checks the same text with Contains
                // rather than equality.
                switch (returnValue[0])
                {
                    case "SWITCH":
                        result = MeasureItem.SWITCH;
                        return true;

                    case "mA":
                        result = MeasureItem.mA;
                        return true;

                    case "mV":
                        result = MeasureItem.mV;
                        return true;

                    case "V":
                        result = MeasureItem.V;
                        return true;

                    case "2WR":
                        result = MeasureItem.CricuitR;
                        return true;
                }
                result = MeasureItem.UnKnown;
                return false;
            }, "MITEM", 4);
        }

        public iResponse<SourceItem> GetSourceItem()
        {
            return base.OnExecute<SourceItem>(delegate (string[] returnValue, out SourceItem result) {
                // The current source is reported as "mA-EXT" or "mA-INT". Anything else gives
                // UnKnown and false.
                switch (returnValue[0])
                {
                    case "mA-EXT":
                        result = SourceItem.mA_EXT;
                        return true;

                    case "mV":
                        result = SourceItem.mV;
                        return true;

                    case "V":
                        result = SourceItem.V;
                        return true;

                    case "mA-INT":
                        result = SourceItem.mA_INT;
                        return true;
                }
                result = SourceItem.UnKnown;
                return false;
            }, "SITEM", 4);
        }

        public iResponse ChangeToMeasure_OHM()
        {
            return this.InnerSetParams("MOHM", new string[0]);
        }

        public iResponse SetSourceValue_mA(PowerSupplyMode parameterValue, Current current)
        {
            // The ":" default is always replaced for Inner ("0") and External ("1"). Any other
            // mode returns Fault4000 without sending.
            string extPower = ":";
            switch (parameterValue)
            {
                case PowerSupplyMode.Inner:
                    extPower = "0";
                    break;

                case PowerSupplyMode.External:
                    extPower = "1";
                    break;

                default:
                    return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            // The current is expressed in mA before formatting, and then sent with the power flag
            // in one SCUR command, like the two helpers that follow.
            string str2 = DataConverter.DoubleToICString(current.ToUnit(CurrentUnit.mA).Value);
            return this.InnerSetParams("SCUR", new string[] { extPower, str2 });
        }

        public iResponse SetSourceValue_mAByExternalPower(Current value)
        {
            return this.InnerSetParams("SCUR", new string[] { "1", DataConverter.DoubleToICString(value.ToUnit(CurrentUnit.mA).Value) });
        }

        public iResponse SetSourceValue_mAByInnerPower(Current value)
        {
            return this.InnerSetParams("SCUR", new string[] { "0", DataConverter.DoubleToICString(value.ToUnit(CurrentUnit.mA).Value) });
        }

        public iResponse Set25Step()
        {
            return this.InnerSetParams("S25STEP", new string[0]);
        }

        public iResponse Set100Step()
        {
            return this.InnerSetParams("S100STEP", new string[0]);
        }

        public iResponse<int> GetCircuitThresholdResistance()
        {
            return base.OnExecute<int>(delegate (string[] returnValue, out int result) {
                result = -1;
                if (int.TryParse(returnValue[0], out result))
                {
                    return true;
                }
                return false;
            }, "OLOOPOHM", 4);
        }

        public iResponse SetCircuitThresholdResistance(int value)
        {
            // The int is widened to double so it can be formatted by DataConverter, like every
            // other numeric parameter here.
            return this.InnerSetParams("OLOOPOHM", new string[] { DataConverter.DoubleToICString(value) });
        }

        public iResponse SetMeasureItemRange(double rangeDown, double rangeUp, MeasureTransitionFunction function)
        {
            string dOWN = DataConverter.DoubleToICString(rangeDown);
            string uP = DataConverter.DoubleToICString(rangeUp);
            string str3 = ((int)function).ToString();
            // Sends the lower bound, the upper bound and the function's integer value, in that
            // order.
            return this.InnerSetParams("MRANGE", new string[] { dOWN, uP, str3 });
        }

        public iResponse SetSourceItemRange(double rangeDown, double rangeUp, SourceTransitionFunction function, ValveCheckPosition position)
        {
            string dOWN = DataConverter.DoubleToICString(rangeDown);
            string uP = DataConverter.DoubleToICString(rangeUp);
            string str3 = ((int)function).ToString();
            string str4 = ((int)position).ToString();
            // Sends the lower bound, the upper bound, the function's integer value and the valve
            // check position's integer value.
            return this.InnerSetParams("SRANGE", new string[] { dOWN, uP, str3, str4 });
        }

        public iResponse<string> GetStatisticData()
        {
            return base.OnExecute<string>(delegate (string[] returnValue, out string result) {
                result = string.Empty;
                // 0x11 is 17, so fields 0 to 16 are concatenated with no separator between them.
                for (int i = 0; i < 0x11; i++)
                {
                    result = result + returnValue[i];
                }
                return true;
            }, "OSTATDATA", 20, 3, 0x11, new string[0]);
        }

        public iResponse SetMeasureItemResolution(MeasureResolution resolution)
        {
            return this.InnerSetParams("MRESOLUTION", new string[] { ((int)resolution).ToString() });
        }

        public iResponse SwitchZero()
        {
            return this.InnerSetParams("OCLSSWDATA", new string[0]);
        }

        public iResponse MeasureZero()
        {
            return this.InnerSetParams("MZERO", new string[0]);
        }

        public iResponse ResetSourceItem()
        {
            return this.InnerSetParams("SRESET", new string[0]);
        }

        public iResponse<Power24VState> Get24VState()
        {
            return base.OnExecute<Power24VState>(delegate (string[] returnValue, out Power24VState result) {
                // "0" maps to Close, "1" to Open and "2" to OverLoad. Any other reply gives
                // UnChecked and false.
                switch (returnValue[0])
                {
                    case "0":
                        result = Power24VState.Close;
                        return true;

                    case "1":
                        result = Power24VState.Open;
                        return true;

                    case "2":
                        result = Power24VState.OverLoad;
                        return true;
                }
                result = Power24VState.UnChecked;
                return false;
            }, "O24V", 4);
        }

        public iResponse<int> GetSwitchDataCount()
        {
            return base.OnExecute<int>(delegate (string[] returnValue, out int result) {
                result = -1;
                if (int.TryParse(returnValue[0], out result))
                {
                    return true;
                }
                return false;
            }, "MSWDATACOUNT", 4);
        }

        public iResponse<string> GetSwitchDataIndex(int index)
        {
            return base.OnExecute<string>(delegate (string[] returnValue, out string result) {
                // Concatenates the first two fields with no separator. GetSWDataLast builds its
                // result the same way.
                result = returnValue[0] + returnValue[1];
                return true;
            }, "MSWDATA", 6, 4, 2, new string[] { index.ToString() });
        }

        public iResponse<string> GetSWDataLast()
        {
            return base.OnExecute<string>(delegate (string[] returnValue, out string result) {
                result = returnValue[0] + returnValue[1];
                return true;
            }, "MSWDATALAST", 6, 4, 2, new string[0]);
        }

        /// <summary>
        /// Theory values are formatted with DataConverter and joined with ':'.
        /// </summary>
        public iResponse ECal_1_SetMeasurePoints(ElectricalCalItem_Measure calItemIndex, List<double> theoryValues)
        {
            // The first three parameters are a fixed token, the name of CalType.Measure, and the
            // integer value of the calibration item. An empty theoryValues list sends an empty
            // fourth parameter.
            string[] commandParams = new string[] { "31678", CalType.Measure.ToString(), ((int)calItemIndex).ToString(), string.Join(":", theoryValues.Select<double, string>(v => DataConverter.DoubleToICString(v)).ToArray<string>()) };
            return this.InnerSetParams("CALPOINTS", commandParams);
        }

        public iResponse ECal_1_SetSourcePoints(ElectricalCalItem_Source calItemIndex, string theoryValues)
        {
            // Each character of theoryValues becomes its own element, so "123" is sent as "1:2:3".
            string[] commandParams = new string[] { "31678", CalType.Source.ToString(), ((int)calItemIndex).ToString(), string.Join(":", theoryValues.Select<char, string>(v => v.ToString()).ToArray<string>()) };
            return this.InnerSetParams("CALPOINTS", commandParams);
        }

        public iResponse ECal_2_EntryMeasureCalibrateMode(ElectricalCalItem_Measure calItemIndex)
        {
            // Uses the same first three parameters as CALPOINTS for the same calibration item.
            string[] commandParams = new string[] { "31678", CalType.Measure.ToString(), ((int)calItemIndex).ToString() };
            return this.InnerSetParams("MSCSWITEM", commandParams);
        }

        public iResponse ECal_2_EntrySourceCalibrateMode(ElectricalCalItem_Source calItemIndex)
        {
            string[] commandParams = new string[] { "31678", CalType.Source.ToString(), ((int)calItemIndex).ToString() };
            return this.InnerSetParams("MSCSWITEM", commandParams);
        }

        public iResponse ECal_3_RecordMeasure(ElectricalCalItem_Measure calItemIndex, int setpointIndex)
        {
            // Only the setpoint index is sent.
            return this.InnerSetParams("MCITEM", new string[] { setpointIndex.ToString() });
        }

        public iResponse ECal_3_0_StartSource(ElectricalCalItem_Source calItemIndex, int setpointIndex)
        {
            return this.InnerSetParams("SCITEM", new string[] { setpointIndex.ToString() });
        }

        public iResponse ECal_3_RecordSource(ElectricalCalItem_Source calItemIndex, int setpointIndex, double calValue)
        {
            // The calibration value is rounded to seven decimals before formatting. Math.Round
            // rounds midpoints to even by default, and 1.234567891 becomes 1.2345679.
            return this.InnerSetParams("SCITEMVAL", new string[] { setpointIndex.ToString(), DataConverter.DoubleToICString(Math.Round(calValue, 7)) });
        }

        public iResponse ECal_Exit()
        {
            return this.InnerSetParams("CALEXIT", new string[0]);
        }

        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            // Known fault codes get their message from FaultIDConverter.FaultDictionary. Unknown
            // codes keep the code with an empty message.
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
            {
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            }
            return new iErrorCode(code, string.Empty);
        }

        public override bool IsExist()
        {
            // The device counts as present only when OVER succeeds and isLPC finds "LPC" anywhere
            // in the reply.
            iResponse<string> version = this.GetVersion();
            if (version.IsCorrect && this.isLPC(version.Result))
            {
                return true;
            }
            return false;
        }

        public override bool Test()
        {
            string cmd = "OTEST";
            iResult originalResult = base.Execute(ConST.RWMark.Read, cmd, new string[0]);
            string singleParamter = string.Empty;
            iErrorCode errorCode = null;
            // Returns true only when OTEST returns a single parameter containing "OK". A failed
            // exchange and any other reply both give false.
            if (base.AnalyseResult(out singleParamter, out errorCode, originalResult, cmd, 4))
            {
                if (singleParamter.Contains("OK"))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public override string GetName()
        {
            // On success, stores the reported type in Name. On failure, returns an empty string
            // and leaves Name unchanged.
            iResponse<string> devType = this.GetDevType();
            if (devType.IsCorrect)
            {
                base.Name = devType.Result;
                return devType.Result;
            }
            return string.Empty;
        }

        public override string GetSN()
        {
            // Reads through GetCode (OCODE). On success it stores the value in SN; on failure it
            // returns an empty string and leaves SN unchanged.
            iResponse<string> code = this.GetCode();
            if (code.IsCorrect)
            {
                base.SN = code.Result;
                return code.Result;
            }
            return string.Empty;
        }

        public virtual bool isLPC(string versionPrefix)
        {
            // The check ignores case, so "lpc" and "LPC" anywhere in the string are both accepted.
            if (versionPrefix.ToUpper().Contains("LPC"))
            {
                return true;
            }
            return false;
        }

        protected iResponse InnerSetParams(string cmd, params string[] commandParams)
        {
            // Setters that pass no mark use Write.
            return this.InnerSetParams(ConST.RWMark.Write, cmd, commandParams);
        }

        protected iResponse InnerSetParams(ConST.RWMark mark, string cmd, params string[] commandParams)
        {
            AnalyseReturnValueHandler analyserReturnValueForSideEffect = delegate (string[] returnValue) {
                // A write succeeds only when the first reply field contains "OK". Any other
                // content makes the handler return false.
                if (returnValue[0].Contains("OK"))
                {
                    return true;
                }
                return false;
            };
            return base.OnExecute(analyserReturnValueForSideEffect, mark, cmd, 4, 3, commandParams);
        }
    }
}
