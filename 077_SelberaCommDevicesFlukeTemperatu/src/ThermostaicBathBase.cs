/*
 * Shared base for the Fluke baths: it sets standby to 30 °C and adds set-point limits.
 * SetSetTemperatureRange truncates both limits to whole numbers and sends the unit, the lower
 * limit and then the upper limit. It then calls GetSetTemperatureRange and compares the range read
 * back. GetSetTemperatureRange queries the lower limit, the upper limit and the unit in that
 * order, and stops at the first failure.
 */
using Selbera.Comm.Data.Common;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Globalization;
using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Comm.Devices.FlukeTemperatureController.Base;

namespace Selbera.Comm.Devices.FlukeTemperatureController
{
    /// <summary>
    /// Abstract; each model sets its own defaults and name.
    /// </summary>
    public abstract class ThermostaicBathBase : FlukeTemperatureControllerBase
    {
        #region Ctor
        public ThermostaicBathBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }
        #endregion
        #region Ctor
        public ThermostaicBathBase(string serialPortName) : base(serialPortName) { }
        #endregion
        #region Ctor
        public ThermostaicBathBase(CommSettings settings) : base(settings) { }
        #endregion
        #region Ctor
        public ThermostaicBathBase(ICommClient commInstance) : base(commInstance) { }
        #endregion
        #region Standby
        /// <summary>
        /// A 30 °C set point; derived models may override this.
        /// </summary>
        public override iResponse Standby()
        {
            return SetTargetTemperature((new Temperature(30, TemperatureUnit.C)));
        }
        #endregion
        #region SetSetTemperatureRange
        public iResponse SetSetTemperatureRange(TemperatureRange targetTR)
        {
            List<Selbera.Comm.Commander.iResult> allResults = new List<Selbera.Comm.Commander.iResult>();
            // An empty range returns Fault4000 without talking to the device.
            if (TemperatureRange.IsEmpty(targetTR))
                return new iResponse(allResults, iErrorCode.Fault4000);

            TemperatureRange targetTRChecked = targetTR;
            if (targetTR.Unit != TemperatureUnit.C &&
               targetTR.Unit != TemperatureUnit.F)
            {
                // Limits are absolute temperatures, so the point conversion is used here instead
                // of the span conversion.
                targetTRChecked = targetTR.ToUnit(TemperatureUnit.C);
            }
            // The cast truncates toward zero, so a range of 15.9 to 95.4 is sent as 15 and 95, and
            // -3.6 is sent as -3.
            targetTRChecked.LowerValue = (int)targetTRChecked.LowerValue;
            targetTRChecked.UpperValue = (int)targetTRChecked.UpperValue;

            // The unit is sent before the limits so they are interpreted in it.
            if (targetTRChecked.Unit == TemperatureUnit.C)
                allResults.Add(base.Execute("u=C"));
            else if (targetTRChecked.Unit == TemperatureUnit.F)
                allResults.Add(base.Execute("u=F"));

            // The lower limit is written before the upper.
            allResults.Add(base.Execute("*tl=" + targetTRChecked.LowerValue));

            allResults.Add(base.Execute("*th=" + targetTRChecked.UpperValue));

            iResponse<TemperatureRange> responseGetSR = GetSetTemperatureRange();
            allResults.AddRange(responseGetSR.Content);

            // Compares against the truncated values; a mismatch or a failed read gives Fault5000.
            if (targetTRChecked == responseGetSR.Result)
                return new iResponse(allResults);
            else
                return new iResponse(allResults, iErrorCode.Fault5000);
        }
        #endregion
        #region GetSetTemperatureRange
        public iResponse<Selbera.Domain.Thermology.TemperatureRange> GetSetTemperatureRange()
        {
            List<Selbera.Comm.Commander.iResult> allResults = new List<Selbera.Comm.Commander.iResult>();
            // One handler serves both queries, so it accepts either prefix and does not check
            // which limit answered.
            AnalyseReturnValueHandler_Fluke<double> ah = delegate(string returnValue, out double result, out iErrorCode errorCode)
            {
                result = double.NaN;
                errorCode = iErrorCode.Empty;

                // Fault2002 for a reply with neither "tl:" nor "th:".
                if (!returnValue.StartsWith("tl:") && !returnValue.StartsWith("th:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                // For example, "tl: 15" becomes "15" after both prefixes are removed and the text
                // is trimmed.
                string temperatureStr = returnValue.Replace("tl:", "").Replace("th:", "").Trim();
                double d = double.NaN;
                // The whole remainder must parse as a number, parsed with the invariant culture.
                if (!double.TryParse(temperatureStr, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                } 
                result = d;
                return true;
            };

            // Each failed step returns the results gathered so far together with that step's error
            // code.
            iResponse<double> lowerT = base.OnExecute(ah, "*tl");
            allResults.AddRange(lowerT.Content);
            if (!lowerT.IsCorrect)
                return new iResponse<TemperatureRange>(allResults, lowerT.ErrorCode);
            
            iResponse<double> upperT = base.OnExecute(ah, "*th");
            allResults.AddRange(upperT.Content);
            if (!upperT.IsCorrect)
                return new iResponse<TemperatureRange>(allResults, upperT.ErrorCode);

            // The unit comes from a separate query, because the limit replies are parsed as bare
            // numbers.
            iResponse<Selbera.Domain.Unit> unit = GetTemperatureUnit();
            allResults.AddRange(unit.Content);
            if (!unit.IsCorrect)
                return new iResponse<TemperatureRange>(allResults, unit.ErrorCode);

            // The range is built only after all three reads succeed.
            return new iResponse<TemperatureRange>(allResults,
                new Selbera.Domain.Thermology.TemperatureRange(lowerT.Result, upperT.Result, unit.Result));
        }
        #endregion
    }
}
