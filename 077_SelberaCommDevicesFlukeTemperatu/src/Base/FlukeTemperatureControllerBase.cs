/*
 * Drives a serial-line temperature controller through short text commands. Each query goes through
 * OnExecute with a command string and a parser lambda that checks the reply's prefix, extracts and
 * converts the value, and returns false with a fault code on a mismatch. SetTargetTemperature
 * chains several commands: it queries the device type to choose the rounding, sends the unit and
 * the setpoint, then reads the setpoint back and compares it. IsExist relies on the same "*ver"
 * reply as GetDevType. Every constructor calls the subclass's ConstructDefaultInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Device.Interface;

namespace Selbera.Comm.Devices.FlukeTemperatureController.Base
{
    public abstract class FlukeTemperatureControllerBase : FlukeBaseDevice, ITemperatureController
    {
        public FlukeTemperatureControllerBase(String serialPortName,
                               int baudrate, int databits,
                               StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Uses fixed defaults of 2400 baud, 8 data bits, one stop bit and no parity.
        /// </summary>
        public FlukeTemperatureControllerBase(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public FlukeTemperatureControllerBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public FlukeTemperatureControllerBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs from each constructor before the derived class's constructor body, so overrides
        /// cannot rely on state that body sets.
        /// </summary>
        protected abstract void ConstructDefaultInfo();

        public override void Initialize()
        {
            base.Initialize();
            // The replies to these two setup commands are not checked, and they are sent only
            // after base initialization.
            base.Execute("du=h");
            base.Execute("sa=0");
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public iResponse<String> GetVersion()
        {
            // A valid reply to "*ver" starts with "ver" and has at least two comma-separated
            // fields, and the second field is returned. For example, "ver.9150,2.01" yields
            // "2.01".
            return OnExecute<string>((String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                errorCode = iErrorCode.Empty;
                if (!returnValue.StartsWith("ver"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                var arrys = returnValue.Split(',');
                if (arrys.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                result = arrys[1];
                return true;
            }, "*ver");
        }

        /// <summary>
        /// Gets the type of the dev.
        /// </summary>
        public iResponse<String> GetDevType()
        {
            return OnExecute<string>((String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                errorCode = iErrorCode.Empty;

                if (!returnValue.StartsWith("ver"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }

                var arrys = returnValue.Split(',');
                if (arrys.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                // Uses the same command and checks as GetVersion but returns the first field with
                // "ver." removed, so "ver.9150,2.01" yields "9150".
                result = arrys[0].Replace("ver.", "");

                return true;
            }, "*ver");
        }



        public iResponse SetTargetTemperature(Temperature targetT)
        {
            List<iResult> results = new List<iResult>();

            // An empty temperature returns Fault4000 before any command is sent.
            if (Temperature.IsEmpty(targetT)) return new iResponse(results, iErrorCode.Fault4000);

            Temperature t = targetT;
            // Only "u=C" and "u=F" exist as unit commands, so any other unit is converted to C
            // first.
            if (targetT.Unit != TemperatureUnit.C &&
                targetT.Unit != TemperatureUnit.F)
                t = targetT.ToUnit(TemperatureUnit.C);
            // This costs an extra "*ver" round trip on each call. For type "9150", values of 1000
            // or more are rounded with 0 digits and smaller ones with 1. Other types use
            // FixedLengthRound with 2.
            if (GetDevType().Result == "9150")
            {
                if (t.Value >= 1000)
                {
                    t.Value = iAnalyzer.Round(t.Value, 0);
                }
                else
                {
                    t.Value = iAnalyzer.Round(t.Value, 1);
                }
            }
            else
            {
                t.Value = iAnalyzer.FixedLengthRound(t.Value, 2);
            }
            // The unit command is sent before the setpoint and matches t.Unit.
            if (t.Unit == TemperatureUnit.C)
                results.Add(Execute("u=C"));
            else if (t.Unit == TemperatureUnit.F)
                results.Add(Execute("u=F"));

            results.Add(Execute("s=" + DataConverter.DoubleToICString(t.Value)));

            // The setpoint is read back, and all command results are gathered into one response.
            // The check uses Temperature's == on the rounded value, so a device echo that differs
            // from it gives Fault5000.
            var response = GetCurrentSetTemperature();
            results.AddRange(response.Content);

            if (t == response.Result) return new iResponse(results);
            return new iResponse(results, iErrorCode.Fault5000);
        }

        public iResponse<Temperature> GetCurrentTemperature()
        {
            return OnExecute<Temperature>((String returnValue, out Temperature result, out iErrorCode errorCode) =>
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;

                // For a reply such as "t: 25.00 C", the prefix and the unit letter are removed,
                // leaving "25.00" with unit C. If neither C nor F appears, the value stays an
                // empty string and is still passed to the parser.
                if (!returnValue.StartsWith("t:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }

                string valStr = returnValue.Replace("t:", "");
                String value = String.Empty;
                if (valStr.Contains("C"))
                {
                    value = valStr.Replace("C", "").Trim();
                    result.Unit = TemperatureUnit.C;
                }
                else if (valStr.Contains("F"))
                {
                    value = valStr.Replace("F", "").Trim();
                    result.Unit = TemperatureUnit.F;
                }

                Double d = Double.NaN;
                if (!DataConverter.ICStringToDouble(value, out d))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                result.Value = d;

                return true;
            }, "t");
        }


        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            return OnExecute<Temperature>((String returnValue, out Temperature result, out iErrorCode errorCode) =>
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;

                // The parsing matches GetCurrentTemperature but expects the "set:" prefix in reply
                // to the "s" command.
                if (!returnValue.StartsWith("set:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }

                string valStr = returnValue.Replace("set:", "");
                String value = String.Empty;
                if (valStr.Contains("C"))
                {
                    value = valStr.Replace("C", "").Trim();
                    result.Unit = TemperatureUnit.C;
                }
                else if (valStr.Contains("F"))
                {
                    value = valStr.Replace("F", "").Trim();
                    result.Unit = TemperatureUnit.F;
                }

                Double d = Double.NaN;
                if (!DataConverter.ICStringToDouble(value, out d))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                result.Value = d;

                return true;
            }, "s");
        }


        /// <summary>
        /// The base implementation sends no command and returns an empty response.
        /// </summary>
        public virtual iResponse Standby()
        {
            return new iResponse();
        }


        public iResponse<double> GetPWM()
        {
            return OnExecute<double>(((string returnValue, out double result, out iErrorCode errorCode) =>
            {
                result = 0;
                errorCode = iErrorCode.Empty;

                // The text after "po:" is parsed as a plain number with no unit.
                if (!returnValue.StartsWith("po:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }

                var intStr = returnValue.Replace("po:", "").Trim();
                double d = double.NaN;
                if (!DataConverter.ICStringToDouble(intStr, out d))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                result = d;

                return true;
            }), "po");
        }
        public iResponse SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            List<iResult> results = new List<iResult>();

            // Any unit other than C or F returns Fault4000 without sending a command.
            if (unit != TemperatureUnit.C &&
                unit != TemperatureUnit.F)
                return new iResponse(results, iErrorCode.Fault4000);
            else
            {
                if (unit == TemperatureUnit.C)
                    results.Add(Execute("u=C"));
                else if (unit == TemperatureUnit.F)
                    results.Add(Execute("u=F"));
            }

            return new iResponse(results);
        }

        public iResponse<Selbera.Domain.Unit> GetTemperatureUnit()
        {
            return OnExecute<Selbera.Domain.Unit>((string returnValue, out Selbera.Domain.Unit result, out iErrorCode errorCode) =>
            {
                result = Selbera.Domain.Unit.unknown;
                errorCode = iErrorCode.Empty;

                if (!returnValue.StartsWith("u:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }

                // C is checked before F anywhere in the reply, and a reply with neither gives
                // Fault2003.
                if (returnValue.Contains("C"))
                {
                    result = TemperatureUnit.C;
                }
                else if (returnValue.Contains("F"))
                {
                    result = TemperatureUnit.F;
                }
                else
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                return true;

            }, "u");
        }

        public override bool IsExist()
        {
            // A failed or unparseable "*ver" reply yields false rather than an error.
            var response = GetDevType();
            if (response.IsCorrect)
            {
                if (isEqualDevType(response.Result))
                    return true;
                else
                    return false;
            }

            return false;
        }

        protected virtual bool isEqualDevType(String devType)
        {
            // This is a substring test, so the reported type only needs to contain Name. A Name of
            // "915" would also match "9150".
            if (devType.Contains(Name))
                return true;
            return false;
        }
    }
}
