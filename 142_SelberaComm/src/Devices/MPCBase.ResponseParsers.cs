/*
 * Converts the MPC instrument's answers into typed values; text answers arrive as a string array,
 * and one binary answer arrives as bytes wrapped in a CDatagram. Every parser returns whether the
 * answer matched and passes the value through an out parameter, which on failure holds an Empty,
 * UnKnown, null or default value. Most parsers read returnValue[0] without checking the array's
 * length, so an empty array throws instead of returning false. The three nested helper classes
 * carry a setting in a public field, and that field must be assigned before their Parse is called.
 */
namespace Selbera.Comm.Devices
{
    using System;
    using System.Collections.Generic;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Data.MPC;
    using Selbera.Comm.Devices.Interface;
    using Selbera.Domain;
    using Selbera.Domain.Electricity;
    using Selbera.Domain.Mechanics;
    using DataProcessing = Selbera.Domain.DataProcessing;

    public partial class MPCBase : SCPIBaseDevice, IVersionReadable,
       IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable,
       IKeyboardLockable, IBuzzerSettable, ILanguageModifiable, IResettable, IRestartable, IPressureMeasurementReadable,
       IPressureControllerDataReadable_PressureData, IPressureControllerDataReadable_AllData, IPressureRangeReadable,
       IPressureRangeDetailedInfoReadable, ISupplyPressureMeasurementReadable, IVacuumPressureMeasurementReadable, IAtmosReadable,
       IPressureUnitModifiable, IPressureZeroable, IPressureSetValueModifiable, IPressureControlRangeModifiable, IPressureStableStateReadable,
       IPressureControlModeModifiable, IPressureTypeModifiable, IVentPressureModifiable, IVentable, ITemperatureMeasureValueReadable,
       IExternalPressureModuleSupportable, IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_mV,
       IMeasureItemChangable_Switch, IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V, IMeasureValueReadable_mV,
       IMeasureValueReadable_Switch, I24VStateChangable
    {
        /// <summary>
        /// The parsers of the MPC's answers.
        /// </summary>
        private static readonly ResponseParsers Parsers = new ResponseParsers();

        private sealed partial class ResponseParsers
        {
            /// <summary>
            /// Matches the exact, case-sensitive mnemonic: "STABle" gives STABle, but "STABLE" or
            /// "stable" falls through to UnKnown and false. The alias members Hold, DO_DRIVE,
            /// Normal and DO_OFF are never produced by name; they only share ONDrive's or OFF's
            /// value.
            /// </summary>
            internal bool ParseDOType(string[] returnValue, out DOType result)
            {
                switch (returnValue[0])
                {
                    case "OFF":
                        result = DOType.OFF;
                        return true;

                    case "STABle":
                        result = DOType.STABle;
                        return true;

                    case "MEASure":
                        result = DOType.MEASure;
                        return true;

                    case "CONTrol":
                        result = DOType.CONTrol;
                        return true;

                    case "VENT":
                        result = DOType.VENT;
                        return true;

                    case "VACuum":
                        result = DOType.VACuum;
                        return true;

                    case "OVERrange":
                        result = DOType.OVERrange;
                        return true;

                    case "ON":
                        result = DOType.ON;
                        return true;

                    case "ONDrive":
                        result = DOType.ONDrive;
                        return true;
                }
                result = DOType.UnKnown;
                return false;
            }

            /// <summary>
            /// The double-quote characters are part of the compared text, so the answer must be the
            /// function string with its quotes, such as "VOLTage:DC 0.3" in quotes for mV. The same
            /// text without quotes gives UnKnown, and the 30 or 0.3 suffix is all that separates V
            /// from mV.
            /// </summary>
            internal bool ParseMeasureItem(string[] returnValue, out MeasureItem result)
            {
                if (returnValue[0].Equals("\"CURRent:DC\""))
                {
                    result = MeasureItem.mA;
                    return true;
                }
                if (returnValue[0].Equals("\"VOLTage:DC 30\""))
                {
                    result = MeasureItem.V;
                    return true;
                }
                if (returnValue[0].Equals("\"VOLTage:DC 0.3\""))
                {
                    result = MeasureItem.mV;
                    return true;
                }
                if (returnValue[0].Equals("\"SWITch:CONNect\""))
                {
                    result = MeasureItem.Switch;
                    return true;
                }
                result = MeasureItem.UnKnown;
                return false;
            }

            /// <summary>
            /// Needs at least three comma-separated fields: field 0 is ignored, field 1 is the
            /// number, and field 2 must be exactly "mA". With fields 1 and 2 being "12.5" and "mA"
            /// the result is 12.5 mA. With "A" as the unit, the method fails with Current.Empty and
            /// no conversion is tried.
            /// </summary>
            internal bool ParseCurrent(string[] returnValue, out Current result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                if (strArray.Length > 2)
                {
                    double num = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strArray[1], out num) && (strArray[2] == "mA"))
                    {
                        result = new Current(num, CurrentUnit.mA);
                        return true;
                    }
                }
                result = Current.Empty;
                return false;
            }

            /// <summary>
            /// Uses the same three-field layout as ParseCurrent, but the unit field must be "mV". A
            /// volt answer is rejected here rather than scaled.
            /// </summary>
            internal bool ParseMilliVoltage(string[] returnValue, out Voltage result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                if (strArray.Length > 2)
                {
                    double num = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strArray[1], out num) && (strArray[2] == "mV"))
                    {
                        result = new Voltage(num, VoltageUnit.mV);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            }

            /// <summary>
            /// Counterpart for volts: only an answer whose third field is exactly "V" succeeds, so
            /// an "mV" answer returns Voltage.Empty and false.
            /// </summary>
            internal bool ParseVoltage(string[] returnValue, out Voltage result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                if (strArray.Length > 2)
                {
                    double num = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strArray[1], out num) && (strArray[2] == "V"))
                    {
                        result = new Voltage(num, VoltageUnit.V);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            }

            /// <summary>
            /// Compares the upper-cased text, so "on", "On" and "ON" all give On. Surrounding
            /// spaces are not trimmed.
            /// </summary>
            internal bool Parse24VState(string[] returnValue, out Power24VState result)
            {
                if (returnValue[0].ToUpper().Equals("ON"))
                {
                    result = Power24VState.On;
                    return true;
                }
                if (returnValue[0].ToUpper().Equals("OFF"))
                {
                    result = Power24VState.Off;
                    return true;
                }
                if (returnValue[0].ToUpper().Equals("BUS"))
                {
                    result = Power24VState.Off;
                    return true;
                }
                result = Power24VState.UnKnown;
                return false;
            }

            /// <summary>
            /// The first field is the switch state and the second is the action pressure in kPa;
            /// two fields are needed even when the state is "0". "0,x" gives Open with a NaN
            /// pressure, and "1,101.3" gives Close at 101.3 kPa. Any other first field, or a
            /// non-numeric second field after "1", returns false.
            /// </summary>
            internal bool ParseSwitchAction(string[] returnValue, out SwitchActionValue result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                result = SwitchActionValue.Empty;
                if (strArray.Length > 1)
                {
                    result = SwitchActionValue.Empty;
                    if (strArray[0].Equals("0"))
                    {
                        result.SwitchStatus = OpenCloseState.Open;
                        result.ActionPressure = new Pressure(double.NaN, PressureUnit.kPa);
                        return true;
                    }
                    if (strArray[0].Equals("1"))
                    {
                        result.SwitchStatus = OpenCloseState.Close;
                        double num;
                        if (iAnalyzer.ICStringToDouble(strArray[1], out num))
                        {
                            result.ActionPressure = new Pressure(num, PressureUnit.kPa);
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// The instrument reports the mode as a digit: "1" is Auto, "2" is Close and "3" is
            /// ALC. The match is exact, so "1 " with a trailing space fails, unlike in
            /// ParseBoolean, which trims.
            /// </summary>
            internal bool ParsePowerSupplyMode(string[] returnValue, out PowerSupplyMode result)
            {
                if (returnValue[0].Equals("1"))
                {
                    result = PowerSupplyMode.Auto;
                    return true;
                }
                if (returnValue[0].Equals("2"))
                {
                    result = PowerSupplyMode.Close;
                    return true;
                }
                if (returnValue[0].Equals("3"))
                {
                    result = PowerSupplyMode.ALC;
                    return true;
                }
                result = PowerSupplyMode.UnKnown;
                return false;
            }

            /// <summary>
            /// Splits on a vertical bar: "12.5|kPa" gives 12.5 with the unit text "kPa". The unit
            /// is kept as a plain string without checking it against known units, and any fields
            /// after the second are ignored.
            /// </summary>
            internal bool ParseValueAndUnit(string[] returnValue, out ValueAndUnit result)
            {
                string[] strArray = returnValue[0].Split(new char[] { '|' });
                if (strArray.Length > 1)
                {
                    double num;
                    if (iAnalyzer.ICStringToDouble(strArray[0], out num))
                    {
                        result = new ValueAndUnit(num, strArray[1]);
                        return true;
                    }
                }
                result = ValueAndUnit.Empty;
                return false;
            }

            /// <summary>
            /// Trims the text first, so " 1" counts as true. Anything other than "0" or "1" returns
            /// false with result false, so only the return value tells a bad answer from a real
            /// "0". ParseMultimeterEnable and ParseOnOffLineState build on this method.
            /// </summary>
            internal bool ParseBoolean(string[] returnValue, out bool result)
            {
                result = false;
                string str = returnValue[0].Trim();
                if (str == "1")
                {
                    result = true;
                    return true;
                }
                if (str == "0")
                {
                    result = false;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Digits map onto the enum's own numbers: "1" is PA (also named APPARENT) and "2" is
            /// Normal. Any other answer gives UnKnown, which is -1.
            /// </summary>
            internal bool ParsePASupplyMode(string[] returnValue, out PASupplyMode result)
            {
                if (returnValue[0].Equals("1"))
                {
                    result = PASupplyMode.PA;
                    return true;
                }
                if (returnValue[0].Equals("2"))
                {
                    result = PASupplyMode.Normal;
                    return true;
                }
                result = PASupplyMode.UnKnown;
                return false;
            }

            /// <summary>
            /// Works like ParseValueAndUnit with ';' as the separator, so "0.02;%" gives 0.02 and
            /// "%".
            /// </summary>
            internal bool ParseSemicolonValueAndUnit(string[] returnValue, out ValueAndUnit result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ';' });
                if (strArray.Length > 1)
                {
                    double num;
                    if (iAnalyzer.ICStringToDouble(strArray[0], out num))
                    {
                        result = new ValueAndUnit(num, strArray[1]);
                        return true;
                    }
                }
                result = ValueAndUnit.Empty;
                return false;
            }

            /// <summary>
            /// Reads a fixed binary layout from the datagram's Block rather than text; the bytes
            /// are wrapped in a CDatagram, and only Block is read. On a short block, the caller
            /// gets a freshly constructed ControllerRunData and false.
            /// </summary>
            internal bool ParseControllerRunData(byte[] returnValue, out ControllerRunData result)
            {
                result = new ControllerRunData();
                Selbera.Comm.Commander.CPPI.CDatagram datagram = new Selbera.Comm.Commander.CPPI.CDatagram(returnValue);
                // 0x24 is 36 bytes: the last field read is the byte at offset 0x23 (35), and the
                // float at 0x1f (31) ends at byte 34. This check keeps every index below in range,
                // and bytes past 35 are ignored.
                if (datagram.Block.Length < 0x24)
                {
                    return false;
                }
                // Bytes 0 to 11 hold three 4-byte floats, and bytes 12 to 16 hold five single-byte
                // fields.
                result.PressureValue = DataProcessing.DataConverter.ToSingle(datagram.Block, 0, false);
                result.IntakePressureValue = DataProcessing.DataConverter.ToSingle(datagram.Block, 4, false);
                result.VacuumPressureValue = DataProcessing.DataConverter.ToSingle(datagram.Block, 8, false);
                result.ControlMode = datagram.Block[12];
                result.PressureState = datagram.Block[13];
                result.FaultCode = datagram.Block[14];
                result.ZeroState = datagram.Block[15];
                result.PressureModuleState = datagram.Block[0x10];
                // From here the floats sit at offsets 17, 22, 27 and 31, packed between single
                // bytes at 21, 26 and 35. Each offset depends on the widths of the fields before
                // it, so changing one field moves every later offset.
                result.InnerModuleOriginalValue = DataProcessing.DataConverter.ToSingle(datagram.Block, 0x11, false);
                result.SuperchargerState = datagram.Block[0x15];
                result.SwitchingPressureValue = DataProcessing.DataConverter.ToSingle(datagram.Block, 0x16, false);
                result.SwitchState = datagram.Block[0x1a];
                result.AtmosValue = DataProcessing.DataConverter.ToSingle(datagram.Block, 0x1b, false);
                result.ExModuleOrignalValue = DataProcessing.DataConverter.ToSingle(datagram.Block, 0x1f, false);
                result.CurrentRangeInfo = datagram.Block[0x23];
                return true;
            }

            /// <summary>
            /// Expects "value,unit", such as "100,kPa". The unit text must be accepted by
            /// PressureUnit.TryParse; otherwise the whole answer fails with Pressure.Empty.
            /// </summary>
            internal bool ParsePressureWithUnit(string[] returnValue, out Pressure result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                if (strArray.Length > 1)
                {
                    double num;
                    Unit unknown = PressureUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(strArray[0], out num) && PressureUnit.TryParse(strArray[1], out unknown))
                    {
                        result = new Pressure(num, unknown);
                        return true;
                    }
                }
                result = Pressure.Empty;
                return false;
            }

            /// <summary>
            /// Every comma-separated field is a pressure in kPa, so "1.5,2,3" gives three entries.
            /// "NULL" in any case returns false with an empty list. A field that is not a number
            /// stops the loop with false but keeps the entries already added, so "1.5,x" returns
            /// false with one item in the list.
            /// </summary>
            internal bool ParsePressureList(string[] returnValue, out List<Pressure> resultList)
            {
                resultList = new List<Pressure>();
                if (returnValue[0].ToUpper() == "NULL")
                {
                    return false;
                }
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                if (strArray.Length < 1)
                {
                    return false;
                }
                for (int i = 0; i < strArray.Length; i++)
                {
                    double num2;
                    if (!iAnalyzer.ICStringToDouble(strArray[i], out num2))
                    {
                        return false;
                    }
                    Pressure item = new Pressure(num2, PressureUnit.kPa);
                    resultList.Add(item);
                }
                return true;
            }

            /// <summary>
            /// Reads two answer entries, each in "value,unit" form, so the array must hold at least
            /// two entries because returnValue[1] is read before any check. Each unit is parsed on
            /// its own, so the two may differ. The first entry's pressure is passed first to the
            /// PressureRange constructor.
            /// </summary>
            internal bool ParsePressureRange(string[] returnValue, out PressureRange result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                string[] strArray2 = returnValue[1].Split(new char[] { ',' });
                if ((strArray.Length > 1) && (strArray2.Length > 1))
                {
                    double num;
                    Unit unknown = PressureUnit.unknown;
                    double num2 = 0;
                    Unit unit2 = PressureUnit.unknown;
                    if (((iAnalyzer.ICStringToDouble(strArray[0], out num) && PressureUnit.TryParse(strArray[1], out unknown)) && iAnalyzer.ICStringToDouble(strArray2[0], out num2)) && PressureUnit.TryParse(strArray2[1], out unit2))
                    {
                        result = new PressureRange(new Pressure(num, unknown), new Pressure(num2, unit2));
                        return true;
                    }
                }
                result = PressureRange.Empty;
                return false;
            }

            /// <summary>
            /// "1", "ON" and "RUNNING" map to Close, and "0", "OFF" and "EXITED" map to Open. The
            /// words are compared upper-cased, so "running" also works.
            /// </summary>
            internal bool ParseOpenCloseState(string[] returnValue, out OpenCloseState result)
            {
                if ((returnValue[0].Equals("1") || returnValue[0].ToUpper().Equals("ON")) || returnValue[0].ToUpper().Equals("RUNNING"))
                {
                    result = OpenCloseState.Close;
                    return true;
                }
                if ((returnValue[0].Equals("0") || returnValue[0].ToUpper().Equals("OFF")) || returnValue[0].ToUpper().Equals("EXITED"))
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                result = OpenCloseState.UnKnown;
                return false;
            }

            /// <summary>
            /// A date as year,month,day, e.g. "2024,3,5" (the form SYSTem:DATE is sent in).
            /// </summary>
            internal bool ParseDate(string[] returnValue, out DateTime result)
            {
                // Fields after the day are ignored. Numbers that parse but form no valid date,
                // such as month 13, make the DateTime constructor throw rather than return false.
                result = DateTime.MinValue;
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                int year, month, day;
                if (strArray.Length > 2 && int.TryParse(strArray[0], out year) && int.TryParse(strArray[1], out month) && int.TryParse(strArray[2], out day))
                {
                    result = new DateTime(year, month, day);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// A time of day as hour,minute,second, e.g. "8,7,9", on today's date.
            /// </summary>
            internal bool ParseTime(string[] returnValue, out DateTime result)
            {
                // The time is added to DateTime.Today at the moment of parsing, so the date part
                // is the local date then. TimeSpan accepts hours above 23, so "25,0,0" lands at
                // 01:00 of the next day instead of failing.
                result = DateTime.MinValue;
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                int hour, minute, second;
                if (strArray.Length > 2 && int.TryParse(strArray[0], out hour) && int.TryParse(strArray[1], out minute) && int.TryParse(strArray[2], out second))
                {
                    result = DateTime.Today.Add(new TimeSpan(hour, minute, second));
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The version answer and the multimeter's enable answer; the second ("1" or "0")
            /// decides.
            /// </summary>
            internal bool ParseMultimeterEnable(string[] returnValue, out bool result)
            {
                // Only the second entry is read; with fewer than two entries, the method returns
                // false and result stays false.
                result = false;
                return returnValue.Length > 1 && this.ParseBoolean(new string[] { returnValue[1] }, out result);
            }

            /// <summary>
            /// The whole first entry goes to ICStringToDouble, without any splitting or trimming
            /// here.
            /// </summary>
            internal bool ParseDouble(string[] returnValue, out double result)
            {
                return iAnalyzer.ICStringToDouble(returnValue[0], out result);
            }

            /// <summary>
            /// True when the answer is "OK".
            /// </summary>
            internal bool ParseOK(string[] returnValue, out bool result)
            {
                // Trims and ignores case, so " ok " counts. The method returns true for every
                // answer, so only result says whether the answer was OK.
                result = returnValue[0].Trim().Equals("OK", StringComparison.OrdinalIgnoreCase);
                return true;
            }

            /// <summary>
            /// The text of the answer as it came.
            /// </summary>
            internal bool ParseText(string[] returnValue, out string result)
            {
                // Returns true for any text, including an empty string; nothing is trimmed or
                // unquoted.
                result = returnValue[0];
                return true;
            }

            /// <summary>
            /// An enum member the instrument names, as the matching setter sends it
            /// (<c>ToString()</c> of the member); case does not matter.
            /// </summary>
            internal bool ParseEnumName<T>(string[] returnValue, out T result) where T : struct
            {
                // Numeric text is rejected first because Enum.TryParse also accepts a number such
                // as "5" and turns it into a value even when no member has it. Names match any
                // declared member, aliases included, while ignoring case: " manual " gives
                // DO3Mode.MANual, and "Hold" gives ONDrive's value.
                string text = returnValue[0].Trim();
                int number;
                if (!int.TryParse(text, out number) && Enum.TryParse(text, true, out result))
                    return true;
                return Fail(out result);
            }

            /// <summary>
            /// An enum member the instrument gives by its number, as the matching setter sends it.
            /// </summary>
            internal bool ParseEnumNumber<T>(string[] returnValue, out T result) where T : struct
            {
                // Only a number that some member is declared with passes. For
                // PressureStabilityType, "-1" gives UnKnown and "1" gives Optimal, while "5"
                // fails. IsDefined is given an int, which suits the int-based enums here.
                int number;
                if (int.TryParse(returnValue[0].Trim(), out number) && Enum.IsDefined(typeof(T), number))
                {
                    result = (T)Enum.ToObject(typeof(T), number);
                    return true;
                }
                return Fail(out result);
            }

            /// <summary>
            /// default(T) is the enum's zero value, which in several enums is a real member, such
            /// as DO3Mode.AUTO or PressureRangeState.High, rather than UnKnown. Callers must
            /// therefore check the returned false.
            /// </summary>
            private static bool Fail<T>(out T result)
            {
                result = default(T);
                return false;
            }

            /// <summary>
            /// The state word of a test (InProgress, Completed or Exception), as the self-tuning
            /// state reports it.
            /// </summary>
            internal bool ParseTestState(string[] returnValue, out TestState result)
            {
                // Searches the text for each word in turn using case-sensitive Contains, so
                // surrounding text is allowed and the first word found in this order wins.
                // "inprogress" in lower case gives UnKnown and false.
                result = TestState.UnKnown;
                if (returnValue[0].Contains("InProgress")) result = TestState.InProgress;
                else if (returnValue[0].Contains("Completed")) result = TestState.Completed;
                else if (returnValue[0].Contains("Exception")) result = TestState.Exception;
                return result != TestState.UnKnown;
            }

            /// <summary>
            /// "1" is on line, "0" off line.
            /// </summary>
            internal bool ParseOnOffLineState(string[] returnValue, out OnOFFLineState result)
            {
                // Reuses ParseBoolean, so its trimming applies, and any answer other than "0" or
                // "1" leaves UnKnown.
                bool online;
                result = OnOFFLineState.UnKnown;
                if (!this.ParseBoolean(returnValue, out online))
                    return false;
                result = online ? OnOFFLineState.OnLine : OnOFFLineState.OffLine;
                return true;
            }

            /// <summary>
            /// The barometer's calibration: two pressures in hPa, then year, month and day (the
            /// form the calibration write reads back).
            /// </summary>
            internal bool ParseBarometerCalData(string[] returnValue, out BarometerCalData result)
            {
                // Needs five comma-separated fields: two values in hPa, then year, month and day
                // as integers. On failure result is null rather than an empty object. Numbers that
                // parse but form an invalid date make the DateTime constructor throw.
                result = null;
                string[] fArray = returnValue[0].Split(',');
                double f1, f2;
                int y, m, d;
                if (fArray.Length > 4 && iAnalyzer.ICStringToDouble(fArray[0], out f1) && iAnalyzer.ICStringToDouble(fArray[1], out f2)
                    && int.TryParse(fArray[2], out y) && int.TryParse(fArray[3], out m) && int.TryParse(fArray[4], out d))
                {
                    result = new BarometerCalData(new Pressure(f1, PressureUnit.hPa), new Pressure(f2, PressureUnit.hPa), new DateTime(y, m, d));
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unwraps a quoted answer and hands the inner text to checkSupported, whose verdict
        /// becomes the result. The predicate must be assigned before Parse is called. Two quote
        /// characters alone pass an empty string to it, while unquoted text returns false without
        /// calling it.
        /// </summary>
        private sealed class SupportCheckParser
        {
            public Predicate<string> checkSupported;

            internal bool Parse(string[] returnValue, out bool result)
            {
                string str = returnValue[0];
                // Requiring at least two characters keeps a single quote character from counting
                // as both the opening and the closing quote.
                if (str.Length >= 2)
                {
                    if ((str[0] == '"') && (str[str.Length - 1] == '"'))
                    {
                        string str2 = str.Substring(1, str.Length - 2);
                        result = this.checkSupported(str2);
                        return true;
                    }
                }
                result = false;
                return false;
            }
        }

        /// <summary>
        /// Reads nine comma-separated fields: six numbers, then year, month and day. The first
        /// three numbers form one list and the next three form the other, and both are passed with
        /// the count 3 and the item field, which must be assigned before Parse. Fields beyond the
        /// ninth are ignored.
        /// </summary>
        private sealed class CalibrationDataParser
        {
            public MeasureItem item;

            internal bool Parse(string[] returnValue, out MultimeterCalData result)
            {
                string[] strArray = returnValue[0].Split(new char[] { ',' });
                if (strArray.Length > 8)
                {
                    double num = double.NaN;
                    double num2 = double.NaN;
                    double num3 = double.NaN;
                    double num4 = double.NaN;
                    double num5 = double.NaN;
                    double num6 = double.NaN;
                    int year = 0;
                    int month = 0;
                    int day = 0;
                    if ((iAnalyzer.ICStringToDouble(strArray[0], out num) && iAnalyzer.ICStringToDouble(strArray[1], out num2)) && (iAnalyzer.ICStringToDouble(strArray[2], out num3) && iAnalyzer.ICStringToDouble(strArray[3], out num4)) && ((iAnalyzer.ICStringToDouble(strArray[4], out num5) && iAnalyzer.ICStringToDouble(strArray[5], out num6)) && ((int.TryParse(strArray[6], out year) && int.TryParse(strArray[7], out month)) && int.TryParse(strArray[8], out day))))
                    {
                        result = new MultimeterCalData(this.item, 3, new List<double> { num, num2, num3 }, new List<double> { num4, num5, num6 }, new DateTime(year, month, day));
                        return true;
                    }
                }
                result = MultimeterCalData.Empty;
                return false;
            }
        }

        /// <summary>
        /// For answers that carry a bare number: the unit comes from the unit field, set
        /// beforehand. For example, with unit set to kPa, "101.3" gives 101.3 kPa; text that is not
        /// a number gives Pressure.Empty and false.
        /// </summary>
        private sealed class UnitPressureParser
        {
            public Unit unit;

            internal bool Parse(string[] returnValue, out Pressure result)
            {
                string str = returnValue[0];
                double num;
                if (iAnalyzer.ICStringToDouble(str, out num))
                {
                    result = new Pressure(num, this.unit);
                    return true;
                }
                result = Pressure.Empty;
                return false;
            }
        }
    }
}
