/*
 * Drives a temperature and humidity controller through text commands: each public method builds
 * one command string, sends it through the inherited execution helpers, and, for queries, hands
 * the reply fields to a small parsing delegate that yields a typed result plus a true or false
 * success flag. Every constructor first lets the base class set up the transport and then calls
 * ConstructDefaultInfo, which fixes the default serial framing, a NUL terminator, the default
 * iPolicy and UTF-8 encoding, so every later call runs against that shared state. Most setters go
 * through OnExecuteCheckError, and the private Inner helpers at the end share the reply parsing
 * for strings, numbers, versions and open/close states. The keyboard, display-home and identity
 * methods chain an earlier query before they send their own command or update Name and SN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Net;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.Thermology;
using Selbera.IO.USB;

namespace Selbera.Comm.Devices.CF610
{
    /// <summary>
    /// This class is humiture controller CF610's basic layer.
    /// </summary>
    public class CF610Bas : SCPI_ECHO_BaseDevice,
        IResettable,
        IVersionStringReadable,
        ISerialNumberModifiable,
        IDevTypeModifiable,
        IKeyboardLockable,
        ISystemDateTimeModifiable
    {
        #region constructor & deconstructor

        /// <summary>
        /// Network constructor. After the base builds the connection, ConstructDefaultInfo applies
        /// the same name, terminator, policy and encoding defaults as every other constructor.
        /// </summary>
        public CF610Bas(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Network constructor that leaves the connection-oriented choice to the base class's
        /// two-argument overload; the defaults are applied the same way afterwards.
        /// </summary>
        public CF610Bas(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with caller-chosen framing. These values go to the base, while
        /// ConstructDefaultInfo still records the fixed 9600/8/two-stop/no-parity set through
        /// SetDefaultDeviceCommSettings afterwards.
        /// </summary>
        public CF610Bas(string serialPortName,
            int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor that needs only a port name. It passes the same framing that
        /// ConstructDefaultInfo registers (9600 baud, 8 data bits, two stop bits, no parity, echo
        /// replies on, end characters stripped), so both settings paths agree.
        /// </summary>
        public CF610Bas(string serialPortName)
            : base(serialPortName,
                   new DefaultDeviceCommSettings(
                   IsEndCharRemovedInBuffer: true,
                   IsEndCharRemovedInComplete: true,
                   IsEchoReplyEnabled: true,
                   BaudRate: 9600,
                   DataBits: 8,
                   StopBits: StopBits.Two,
                   Parity: Parity.None))
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// USB constructor addressed by vendor id, product id and location; the three values go to
        /// the base unchanged before the shared defaults are applied.
        /// </summary>
        public CF610Bas(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Builds from a ready CommSettings object; ConstructDefaultInfo then forces the encoding
        /// to UTF-8 on whatever settings the client holds.
        /// </summary>
        public CF610Bas(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing ICommClient. Because ConstructDefaultInfo reads CommInstance.Settings,
        /// that client must expose a non-null Settings object or construction throws.
        /// </summary>
        public CF610Bas(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared tail of every constructor. It has to run after the base constructor because it
        /// dereferences CommInstance, which the base is expected to have assigned by then.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers the default framing: 9600 baud, 8 data bits, two stop bits, no parity,
            // echo replies enabled, and the end character removed from both the receive buffer and
            // the completed reply.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                    IsEndCharRemovedInBuffer: true,
                    IsEndCharRemovedInComplete: true,
                    IsEchoReplyEnabled: true,
                    BaudRate: 9600,
                    DataBits: 8,
                    StopBits: StopBits.Two,
                    Parity: Parity.None));

            // Name starts as the model text and SN as empty. GetName and GetSN overwrite them from
            // device replies, but only when those queries succeed.
            this.Name = "CF610";
            this.SN = string.Empty;
            this.Tag = new object();

            // Commands are framed with a single NUL character. The array goes into the default
            // iPolicy below, and the Inner numeric helpers later build their own policies from
            // this.Policy.Eof.
            this.CmdPostfixs = new char[] { '\0' };
            // Default iPolicy for this device. GetDeviceGoBackToMainForm,
            // UnzipfileSpecifiedDirectory and the Inner numeric helpers build separate iPolicy
            // instances instead of this one.
            this.Policy = new iPolicy(2000, 100, 1, this.CmdPostfixs);
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;

            // Switches the text encoding to UTF-8, then passes the settings object back through
            // SetCommSettings. This comes after SetDefaultDeviceCommSettings, so it is the last
            // settings change a constructor makes.
            this.CommInstance.Settings.Encoding = Encoding.UTF8;
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }
        #endregion

        #region IResettable 接口实现

        /// <summary>
        /// Goes through ExetuteNonQuery instead of OnExecuteCheckError and wraps its one iResult in
        /// a one-item list to build the returned iResponse.
        /// </summary>
        public iResponse ClearRegister()
        {
            List<iResult> results = new List<iResult>();
            iResult result = ExetuteNonQuery("*CLS");
            results.Add(result);
            return new iResponse(results);
        }

        /// <summary>
        /// Same single-result pattern as ClearRegister, sending *RST instead.
        /// </summary>
        public iResponse Reset()
        {
            List<iResult> results = new List<iResult>();
            iResult result = ExetuteNonQuery("*RST");
            results.Add(result);
            return new iResponse(results);
        }
        #endregion

        #region iDevice成员实现

        /// <summary>
        /// Only Open maps to 1. Close, and any other enum value including an out-of-range one,
        /// sends 0.
        /// </summary>
        public iResponse SetDeviceSwitchState(OpenCloseState switchState)
        {
            string p = "0";
            if (switchState == OpenCloseState.Open)
                p = "1";

            string sql = "SYSTem:STATe " + p;

            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// Queries the on/off state with a local parser instead of InnerGetOpenCloseState, so the
        /// words ON, OFF, RUNNING and EXITED are not accepted here.
        /// </summary>
        public iResponse<OpenCloseState> GetDeviceSwitchState()
        {
            string sql = "SYSTem:STATe?";

            AnalyseReturnValueHandler<OpenCloseState> analyse
                = (string[] returnValue, out OpenCloseState result) =>
                {
                    string value = returnValue[0];
                    // The -1 sentinel marks a failed parse. Only the exact replies 1 and 0
                    // succeed; empty or any other text returns false with the sentinel left in
                    // place.
                    result = unchecked((OpenCloseState)(-1));
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value == "1")
                        {
                            result = OpenCloseState.Open;
                            return true;
                        }
                        if (value == "0")
                        {
                            result = OpenCloseState.Close;
                            return true;
                        }
                    }
                    return false;
                };

            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// Asks the device's help query about a command pattern and decides support from the
        /// character right after TOTAL: in the reply. For example, a reply containing TOTAL:3 gives
        /// true and one containing TOTAL:0 gives false.
        /// </summary>
        public iResponse<bool> IsSupportedCommand(string commandRegx)
        {
            string sql = string.Format("*HELP? {0}", commandRegx);
            AnalyseReturnValueHandler<bool> analyse = (string[] returnValue, out bool result) =>
            {
                result = false;

                // An empty first reply field means no usable answer, so the parse fails and result
                // stays false.
                if (string.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }

                // The reply is upper-cased before the search, so total:, Total: and TOTAL: all
                // match; -1 means the marker is absent and the command counts as unsupported.
                int i = returnValue[0].ToUpper().IndexOf("TOTAL:");
                if (i < 0)
                {
                    //NOT support
                    return false;
                }
                // Guards the index read below. With the marker starting at i, the text must reach
                // index i + 6, so a reply of length i + 6 that ends right at the colon is
                // rejected.
                if (returnValue[0].Length < (i + "TOTAL:".Length + 1))
                {
                    //NOT support
                    return false;
                }
                // Only the first character after the colon is compared with '0'. A count of 12 is
                // true because '1' differs from '0'; the parse reports success only when the
                // result is true.
                result = (returnValue[0][i + "TOTAL:".Length] != '0');
                //Support
                return result;
            };

            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// Needs at least 22 comma-separated fields in the first reply field before
        /// LiveData.DataParse is tried. Fewer fields fail without calling it, and the out value is
        /// then a fresh LiveData.
        /// </summary>
        public iResponse<LiveData> GetControllerDataStatus()
        {
            string sql = "MEASure:SCALar:HUMiture?";
            AnalyseReturnValueHandler<LiveData> analyse
                = (string[] returnValue, out LiveData livedata) =>
                {
                    livedata = new LiveData();
                    string[] values = returnValue[0].Split(',');
                    if (values.Length >= 22)
                    {
                        if (LiveData.DataParse(values, out livedata))
                        {
                            return true;
                        }
                    }
                    return false;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// Same shape as GetControllerDataStatus but for the control query; it needs at least 19
        /// fields and uses LiveData.StatusParse instead.
        /// </summary>
        public iResponse<LiveData> GetCurrentControlData()
        {
            string sql = "MEASure:SCALar:CONTrol?";
            AnalyseReturnValueHandler<LiveData> analyse
                = (string[] returnValue, out LiveData live) =>
                {
                    live = new LiveData();
                    string[] values = returnValue[0].Split(',');
                    if (values.Length >= 19)
                    {
                        if (LiveData.StatusParse(values, out live))
                        {
                            return true;
                        }
                    }
                    return false;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// Sends a fixed command with no argument; success comes from the OnExecuteCheckError path
        /// alone.
        /// </summary>
        public iResponse SetHumitureMeasureMode()
        {
            string sql = "SOURce:HUMiture:STATus:MEASure";
            return OnExecuteCheckError(sql);
        }


        /// <summary>
        /// Each flag becomes 1 or 0 in order, so (true, false) sends the CONTrol header followed by
        /// 1,0.
        /// </summary>
        public iResponse SetHumitureControlMode(bool temControl, bool humControl)
        {
            string sql = string.Format("SOURce:HUMiture:STATus:CONTrol {0},{1}", temControl ? 1 : 0, humControl ? 1 : 0);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// Uses the same query as GetControllerDataStatus but keeps only field 0. The 22-field
        /// check must pass before the value is read.
        /// </summary>
        public iResponse<double> GetControllerDataStatus_CurrentTemperature()
        {
            string sql = "MEASure:SCALar:HUMiture?";
            AnalyseReturnValueHandler<double> analyse
                = (string[] returnValue, out double t) =>
                {
                    t = 0;
                    string[] values = returnValue[0].Split(',');
                    if (values.Length >= 22)
                    {
                        double tmp;
                        // Success rests on the field count alone: if field 0 does not convert, t
                        // keeps its 0 and the parse still returns true.
                        if (iAnalyzer.ICStringToDouble(values[0], out tmp))
                        {
                            t = tmp;
                        }
                        return true;
                    }
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// The default NaN for targetH sends only the temperature target. Otherwise both are sent,
        /// so (25, 50) becomes HUMiture:TARGet 25,50. string.Format uses the current culture for
        /// the numbers.
        /// </summary>
        public iResponse SetTargetHumiture(double targetT, double targetH = double.NaN)
        {
            string sql = double.IsNaN(targetH) ? string.Format("HUMiture:TARGet {0}", targetT) : string.Format("HUMiture:TARGet {0},{1}", targetT, targetH);
            return OnExecuteCheckError(sql);
        }

        public iResponse<double[]> GetTargetHumiture()
        {
            string sql = "SOURce:HUMiture:TARGet?";
            AnalyseReturnValueHandler<double[]> analyse
                = (string[] returnValue, out double[] t) =>
                {
                    // A two-slot array, temperature then humidity, by position in the reply. Each
                    // TryParse that fails leaves its slot at 0 without failing the parse once two
                    // fields exist.
                    t = new double[2];
                    string[] values = returnValue[0].Split(',');
                    if (values.Length >= 2)
                    {
                        double.TryParse(values[0], out t[0]);
                        double.TryParse(values[1], out t[1]);
                        return true;
                    }
                    else return false;
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// Both integers are sent unchanged as a comma-separated pair after the ExtCTRL header.
        /// </summary>
        public iResponse SetExternalControlStatus(int ExtRefTem, int ExtRefHum)
        {
            string sql = string.Format("HUMiture:ExtCTRL {0},{1}", ExtRefTem, ExtRefHum);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// Reads the two external-control values in the order the setter sends them.
        /// </summary>
        public iResponse<int[]> GetExternalControlStatus()
        {
            string sql = "SOURce:HUMiture:ExtCTRL?";
            AnalyseReturnValueHandler<int[]> analyse
                = (string[] returnValue, out int[] t) =>
                {
                    t = new int[2];
                    string[] values = returnValue[0].Split(',');
                    if (values.Length >= 2)
                    {
                        // int.Parse throws on non-numeric or out-of-range text, and the catch
                        // turns that into a failed parse instead of letting the exception escape.
                        try
                        {
                            t[0] = int.Parse(values[0]);
                            t[1] = int.Parse(values[1]);
                        }
                        catch { return false; }
                    }
                    else return false;
                    return true;
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// The value is formatted by double.ToString() in the current culture and appended after a
        /// single space.
        /// </summary>
        public iResponse SetTemStability(double sta)
        {
            string sql = "SOURce:TEMPerature:STABility " + sta.ToString();
            return OnExecuteCheckError(sql);
        }

        public iResponse<double> GetTemStability()
        {
            string sql = "SOURce:TEMPerature:STABility?";
            AnalyseReturnValueHandler<double> analyse
                = (string[] returnValue, out double t) =>
                {
                    t = 0;
                    // The reply is split on commas but only field 0 is parsed, so a reply without
                    // a comma is parsed whole.
                    string[] values = returnValue[0].Split(',');

                    if (double.TryParse(values[0], out t))
                    {

                        return true;
                    }
                    else return false;
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// Delegates to InnerGetDouble, which runs with its own iPolicy instead of the default one
        /// built in ConstructDefaultInfo.
        /// </summary>
        public iResponse<double> GetTemStabilityTime()
        {
            string sql = "SOURce:TEMPerature:DWELlminutes?";
            return InnerGetDouble(sql);
        }

        public iResponse SetTemStabilityTime(double time)
        {
            // The minutes value is sent as formatted by string.Format; no range is checked here.
            string sql = string.Format("SOURce:TEMPerature:DWELlminutes {0}", time);
            return OnExecuteCheckError(sql);
        }

        public iResponse SetControlDeviation(Temperature t)
        {
            // Sends only the Temperature's Value, formatted by DataConverter.DoubleToICString with
            // 7 as the second argument, unlike the string.Format-based setters nearby.
            string sql = "SOURce:TEMPerature:TARTolerance " + DataConverter.DoubleToICString(t.Value, 7);
            return OnExecuteCheckError(sql);
        }



        /// <summary>
        /// Reads the temperature and humidity limits in one reply. At least six comma fields are
        /// required before HumitureRange.Parse is tried, and Parse's own result decides success.
        /// </summary>
        public iResponse<HumitureRange> GetRange()
        {
            string sql = string.Format("HUMiture:RANGe?");
            AnalyseReturnValueHandler<HumitureRange> analyse
                = (string[] returnValue, out HumitureRange t) =>
                {
                    t = new HumitureRange();
                    string[] values = returnValue[0].Split(',');
                    if (values.Length >= 6)
                    {
                        if (t.Parse(values))
                        {
                            return true;
                        }
                    }
                    return false;
                };

            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// Lower bound first, then upper, as a comma pair after the TEMPerature:RANGe header.
        /// </summary>
        public iResponse SetTemRange(double lower, double upper)
        {
            string sql = string.Format("TEMPerature:RANGe {0},{1}", lower, upper);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// Humidity counterpart of SetTemRange, with the same lower-then-upper order.
        /// </summary>
        public iResponse SetHumRange(double lower, double upper)
        {
            string sql = string.Format("HUMidity:RANGe {0},{1}", lower, upper);
            return OnExecuteCheckError(sql);
        }



        /// <summary>
        /// Humidity comes from field 1 of the same humiture reply. This reader requires at least 18
        /// fields before it reads that field.
        /// </summary>
        public iResponse<double> GetControllerDataStatus_CurrentHumidity()
        {
            string sql = "MEASure:SCALar:HUMiture?";
            AnalyseReturnValueHandler<double> analyse
                = (string[] returnValue, out double t) =>
                {
                    t = 0;
                    string[] values = returnValue[0].Split(',');
                    if (values.Length >= 18)
                    {
                        double tmp;
                        // As with the temperature reader, a field that fails to convert leaves t
                        // at 0 while the parse still reports success.
                        if (iAnalyzer.ICStringToDouble(values[1], out tmp))
                        {
                            t = tmp;
                        }
                        return true;
                    }
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }
        public iResponse SetHumStability(double sta)
        {
            // Humidity counterpart of SetTemStability, appending double.ToString() after a space.
            string sql = "SOURce:HUMidity:STABility " + sta.ToString();
            return OnExecuteCheckError(sql);
        }

        public iResponse<double> GetHumStability()
        {
            string sql = "SOURce:HUMidity:STABility?";
            // Reuses InnerGetDouble, so any non-empty reply counts as success.
            return InnerGetDouble(sql);
        }
        public iResponse<double> GetHumStabilityTime()
        {
            // Reads the humidity dwell time through the same InnerGetDouble path as the
            // temperature dwell reader.
            string sql = "SOURce:HUMidity:DWELlminutes?";
            return InnerGetDouble(sql);
        }

        public iResponse SetHumStabilityTime(double time)
        {
            // Humidity counterpart of SetTemStabilityTime.
            string sql = string.Format("SOURce:HUMidity:DWELlminutes {0}", time);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取温度校准数据
        /// </summary>
        /// <returns></returns>
        public iResponse<ControllerCalibrationData> GetTemperatureCalibrationData()
        {
            // ControllerCalibrationData.Parse is handed the whole first reply field, and a null
            // return is the only failure signal.
            string sql = "CALibration:CONTroller:DATA:TEMPerature?";
            AnalyseReturnValueHandler<ControllerCalibrationData> analyse
                = (string[] returnValue, out ControllerCalibrationData data) =>
                {
                    data = ControllerCalibrationData.Parse(returnValue[0]);
                    if (data == null)
                    {
                        return false;
                    }
                    return true;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 设置温度校准数据
        /// </summary>
        /// <param name="calibrationData"></param>
        /// <returns></returns>
        public iResponse SetTemperatureCalibrationData(ControllerCalibrationData calibrationData)
        {
            // The payload text comes from calibrationData.ToString(); a null argument throws
            // NullReferenceException before any command is built.
            string sql = string.Format("CALibration:CONTroller:DATA:TEMPerature {0}", calibrationData.ToString());
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取当前版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // IsExist relies on this reply: it succeeds only if the text contains THC, checked
            // case-insensitively through IsCF610.
            string sql = "DIAGnostic:VERSion?";
            return InnerGetString(sql);
        }

        /// <summary>
        /// 获取控制器软件当前版本
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_Controller()
        {
            // Goes through InnerGetiVersion, which also rejects the reply unless the parsed
            // version's prefix passes IsCF610, so valid version text without that marker still
            // fails.
            string sql = "SYSTem:VERSion? \"CONTroller:FIRMware\"";
            return InnerGetiVersion(sql);
        }
        /// <summary>
        /// Same query as GetiVersion_Controller but returns the raw reply text with no prefix
        /// check.
        /// </summary>
        public iResponse<string> GetVersion_Controller()
        {
            string sql = "SYSTem:VERSion? \"CONTroller:FIRMware\"";
            return InnerGetString(sql);
        }

        /// <summary>
        /// 获取控制器硬件当前版本
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHardiVersion_Controller()
        {
            // Hardware counterpart of GetiVersion_Controller, with the same IsCF610 prefix
            // requirement.
            string sql = "SYSTem:VERSion? \"CONTroller:HARDware\"";
            return InnerGetiVersion(sql);
        }
        /// <summary>
        /// Raw-text form of the hardware version query; any reply the base accepts is returned as
        /// is.
        /// </summary>
        public iResponse<string> GetHardVersion_Controller()
        {
            string sql = "SYSTem:VERSion? \"CONTroller:HARDware\"";
            return InnerGetString(sql);
        }
        /// <summary>
        /// 获取外壳程序当前版本
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_Application()
        {
            // Application version through the same prefix-checked parser.
            string sql = "SYSTem:VERSion? \"APPLication\"";
            return InnerGetiVersion(sql);
        }

        /// <summary>
        /// 查看下一个错误 并将错误信息从堆栈中移除
        /// </summary>
        /// <returns></returns>
        public iResponse QueryAndDelNextError()
        {
            List<iResult> results = new List<iResult>();
            // Like ClearRegister, the single ExetuteNonQuery result is wrapped in a one-item list;
            // no reply text is parsed into the response here.
            iResult rslt = ExetuteNonQuery("SYSTem:ERRor:NEXT?");
            results.Add(rslt);
            return new iResponse(results);

        }

        /// <summary>
        /// 获取外壳程序当前系统日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDate()
        {
            string sql = "SYSTem:DATE?";
            AnalyseReturnValueHandler<DateTime> analyse
                = (string[] returnValue, out DateTime result) =>
                {
                    // The device separates date parts with commas, so they become slashes first:
                    // year,month,day turns into year/month/day before DateTime.TryParse reads it
                    // in the current culture.
                    string time = returnValue[0].Replace(",", "/");
                    // TryParse always writes its out value, setting MinValue on failure, so this
                    // assignment is overwritten either way.
                    result = DateTime.MinValue;
                    if (DateTime.TryParse(time, out result))
                        return true;
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 设置外壳程序系统日期
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemDate(DateTime dateTime)
        {
            // Year, month and day are sent as plain unpadded numbers separated by commas,
            // mirroring the format GetSystemDate converts back.
            string time = dateTime.Year.ToString() + "," + dateTime.Month.ToString() + "," + dateTime.Day.ToString();
            return OnExecuteCheckError("SYSTem:DATE " + time);
        }
        /// <summary>
        /// 获取外壳程序系统时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemTime()
        {
            string sql = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> analyse
                = (string[] returnValue, out DateTime result) =>
                {
                    // Time parts arrive comma-separated and become hour:minute:second for
                    // TryParse; the date part of the result comes from TryParse's defaulting, not
                    // from the device.
                    string time = returnValue[0].Replace(",", ":");
                    result = DateTime.MinValue;
                    if (DateTime.TryParse(time, out result))
                        return true;
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 设置外壳程序系统时间
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemTime(DateTime dateTime)
        {
            // Hour uses the 24-hour Hour property. All three parts are unpadded and
            // comma-separated, matching what GetSystemTime converts back.
            string time = dateTime.Hour.ToString() + "," + dateTime.Minute.ToString() + "," + dateTime.Second.ToString();
            return OnExecuteCheckError("SYSTem:TIME " + time);
        }

        public iResponse SetManufactureDate(DateTime dateTime)
        {
            // The manufacture date uses dashes, unlike the commas of SYSTem:DATE, and is stored
            // under the MfrDate key of the DIAGnostic:HOST command.
            string time = dateTime.Year.ToString() + "-" + dateTime.Month.ToString() + "-" + dateTime.Day.ToString();
            return OnExecuteCheckError("DIAGnostic:HOST MfrDate," + time);
        }

        public iResponse<DateTime> GetManufactureDate()
        {
            string sql = "DIAGnostic:HOST? MfrDate";
            AnalyseReturnValueHandler<DateTime> analyse
                = (string[] returnValue, out DateTime result) =>
                {
                    // Starts at MaxValue, but TryParse overwrites it with MinValue on failure, so
                    // a failed read returns MinValue alongside false.
                    result = DateTime.MaxValue;
                    if (DateTime.TryParse(returnValue[0], out result))
                        return true;
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 获取外壳程序日期和时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDateTime()
        {
            // Sends both queries in one OnExecute call, with 2 passed ahead of the commands. The
            // parser below expects the date reply in returnValue[0] and the time reply in
            // returnValue[1].
            string sql1 = "SYSTem:DATE?";
            string sql2 = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> analyse
                = (string[] returnValue, out DateTime result) =>
                {
                    // Date commas become slashes and time commas become colons, joined by a space,
                    // so year,month,day and hour,minute,second replies form one parseable
                    // date-time string.
                    string time = returnValue[0].Replace(",", "/") + " " + returnValue[1].Replace(",", ":");
                    result = DateTime.MinValue;
                    if (DateTime.TryParse(time, out result))
                        return true;
                    else
                        return false;
                };
            return OnExecute(analyse, 2, sql1, sql2);
        }
        /// <summary>
        /// 设置外壳程序系统日期和时间
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            // Uses DateTime.ToString() with no format, so the quoted text follows the current
            // culture's default date and time pattern.
            return OnExecuteCheckError("SYSTem:RTC \"" + dateTime.ToString() + "\"");
        }
        /// <summary>
        /// 设置和读取时间是否正确
        /// </summary>
        /// <returns></returns>
        public bool RTCCheck(DateTime time)
        {
            SetSystemDateTime(time);
            iResponse<DateTime> isGet = GetSystemDateTime();
            if (Math.Abs((isGet.Result - DateTime.Now).TotalSeconds) < TimeSpan.FromSeconds(20).TotalSeconds
                && Math.Abs((isGet.Result - DateTime.Now).TotalSeconds) > TimeSpan.FromSeconds(0).TotalSeconds)
            {

                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 设置外壳程序系统键盘锁状态
        /// </summary>
        /// <param name="state">键盘锁状态（打开键盘锁 ）</param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> results = new List<iResult>();

            // Reads the current state first. If the device already reports the requested state,
            // that read's response is returned and no KLOCk command is sent; a failed read or a
            // different state falls through to sending.
            switch (state)
            {
                case OpenCloseState.Open:
                    {
                        // Open is checked with IsKeyboardLocked, which succeeds exactly when the
                        // device reports Open.
                        iResponse isGet = IsKeyboardLocked();
                        if (isGet.IsCorrect)
                            return isGet;

                        results.AddRange(isGet.Content);
                        break;
                    }

                case OpenCloseState.Close:
                    {
                        // Close is checked with IsKeyboardUnlocked, which succeeds exactly when
                        // the device reports Close.
                        iResponse isGet = IsKeyboardUnlocked();
                        if (isGet.IsCorrect)
                            return isGet;

                        results.AddRange(isGet.Content);
                        break;
                    }

                default:
                    // Values other than Open and Close return Fault4000 without any device
                    // traffic.
                    return new iResponse(results, iErrorCode.Fault4000);
            }

            string sql;
            string p = string.Empty;
            switch (state)
            {
                case OpenCloseState.Open:
                    {
                        p = "1";
                    }
                    break;
                case OpenCloseState.Close:
                    {
                        p = "0";
                    }
                    break;
                default:
                    return new iResponse(results, iErrorCode.Fault4000);
            }
            // Open sends 1 and Close sends 0 after the KLOCk header.
            sql = "SYSTem:KLOCk " + p;
            return OnExecuteCheckError(sql);
            
        }

        public iResponse LockKeyboard()
        {
            // Maps to the Close state, so it sends KLOCk 0 unless the device already reports
            // Close.
            return SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            // Maps to the Open state, so it sends KLOCk 1 unless the device already reports Open.
            return SetKeyboardState(OpenCloseState.Open);
        }
        /// <summary>
        /// 获取键盘锁状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetKeyboardState()
        {
            string sql = "SYSTem:KLOCk?";

            // Parsed through InnerGetOpenCloseState: 1, ON or RUNNING read as Open, and 0, OFF or
            // EXITED read as Close, with the words compared case-insensitively.
            iResponse<OpenCloseState> isGet = InnerGetOpenCloseState(sql);
            if (isGet.Result == OpenCloseState.Open)
                isGet.Result = OpenCloseState.Open;
            else if (isGet.Result == OpenCloseState.Close)
                isGet.Result = OpenCloseState.Close;

            return isGet;
        }

        /// <summary>
        /// 检查键盘锁是否处于打开状态
        /// </summary>
        /// <returns></returns>
        public iResponse IsKeyboardLocked()
        {
            // Three outcomes: a successful read of Open succeeds, a successful read of anything
            // else gives Fault3003, and a failed read passes its own error code through. The
            // read's content is kept in all three cases.
            iResponse<OpenCloseState> isGet = this.GetKeyboardState();
            if (isGet.IsCorrect)
            {
                if (isGet.Result == OpenCloseState.Open)
                    return new iResponse(isGet.Content);

                return new iResponse(isGet.Content, iErrorCode.Fault3003);
            }

            return new iResponse(isGet.Content, isGet.ErrorCode);
        }

        public iResponse IsKeyboardUnlocked()
        {
            // Mirror of IsKeyboardLocked: success requires a readable Close, another readable
            // state gives Fault3003, and read errors pass through unchanged.
            iResponse<OpenCloseState> isGet = this.GetKeyboardState();
            if (isGet.IsCorrect)
            {
                if (isGet.Result == OpenCloseState.Close)
                    return new iResponse(isGet.Content);

                return new iResponse(isGet.Content, iErrorCode.Fault3003);
            }

            return new iResponse(isGet.Content, isGet.ErrorCode);
        }
        /// <summary>
        /// 获取面默灯状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GeLightState()
        {
            string sql = "SYSTem:LIGHT?";
            // Same shared open/close parser as the keyboard query, so the same accepted reply
            // words apply.
            iResponse<OpenCloseState> isGet = InnerGetOpenCloseState(sql);
            if (isGet.Result == OpenCloseState.Open)
                isGet.Result = OpenCloseState.Open;
            else if (isGet.Result == OpenCloseState.Close)
                isGet.Result = OpenCloseState.Close;

            return isGet;
        }

        /// <summary>
        /// 设置外壳程序系统面默灯状态
        /// </summary>
        /// <param name="state">面默灯状态（打开面默灯）</param>
        /// <returns></returns>
        public iResponse SetLightState(OpenCloseState state)
        {
            string p = string.Empty;

            // Unlike SetKeyboardState, this sends without first reading the current state; an
            // unrecognised state returns Fault4000 with an empty result list.
            switch (state)
            {
                case OpenCloseState.Open:
                    {
                        p = "1";
                    }
                    break;
                case OpenCloseState.Close:
                    {
                        p = "0";
                    }
                    break;
                default:
                    List<iResult> results = new List<iResult>();
                    return new iResponse(results, iErrorCode.Fault4000);
            }
            string sql = "SYSTem:LIGHT " + p;
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取外壳程序的控制器BEEP音量（0~100）
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetVolume()
        {
            string sql = "SYSTem:VOLume?";
            // Delegates to InnerGetInt32, which has its own policy and throws on non-numeric reply
            // text rather than returning false.
            return InnerGetInt32(sql);
        }

        /// <summary>
        /// 设置外壳程序的控制器BEEP音量
        /// </summary>
        /// <param name="vol">控制器BEEP音量（0~100）</param>
        /// <returns></returns>
        public iResponse SetVolume(int vol)
        {
            // vol is sent as given; no clamping to the documented range happens here.
            string sql = string.Format("SYSTem:VOLume {0}", vol);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 设置外壳程序的控制器BEEP
        /// </summary>
        /// <param name="switchState">控制器BEEP状态（打开BEEP）</param>
        /// <returns></returns>
        public iResponse SetPrompt(OpenCloseState switchState)
        {
            // Any state other than Open sends 0.
            string p = "0";
            if (switchState == OpenCloseState.Open)
                p = "1";

            string sql = string.Format("SYSTem:BEEPer:ALARm {0}", p);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 事件BEEP
        /// </summary>
        /// <param name="switchState">事件BEEP状态（打开事件BEEP）</param>
        /// <returns></returns>
        public iResponse SetKeyTone(OpenCloseState switchState)
        {
            // Same Open-to-1, otherwise-0 mapping as SetPrompt, under the BEEPer:TOUCh header.
            string p = "0";
            if (switchState == OpenCloseState.Open)
                p = "1";

            string sql = string.Format("SYSTem:BEEPer:TOUCh {0}", p);
            return OnExecuteCheckError(sql);
        }


        /// <summary>
        /// 设置外壳程序wifi开关状态
        /// </summary>
        /// <param name="switchState">wifi开关状态（打开）</param>
        /// <returns></returns>
        public iResponse SetWifiState(OpenCloseState switchState)
        {
            // Any state other than Open turns the wireless interface off by sending 0.
            string p = "0";
            if (switchState == OpenCloseState.Open)
                p = "1";

            string sql = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:STATe {0}", p);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取外壳程序wifi开关状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiState()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:STATe?";
            // Parsed by the shared open/close reader, so text replies such as ON and OFF are
            // accepted as well as digits.
            return InnerGetOpenCloseState(sql);
        }
        /// <summary>
        /// 设置外壳程序wifi地址
        /// </summary>
        /// <param name="IPaddress">wifi地址</param>
        /// <returns></returns>
        public iResponse SetWifiIPAddress(string IPaddress)
        {
            string sql = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:ADDRess{0}", IPaddress);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取外壳程序wifi地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWifiIPAddress()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:ADDRess?";
            // The address is returned exactly as the device sends it; no IP parsing or validation
            // is applied.
            return InnerGetString(sql);
        }

        /// <summary>
        /// 设置外壳程序wifi子网掩码
        /// </summary>
        /// <param name="IPaddress">wifi子网掩码</param>
        /// <returns></returns>
        public iResponse SetWifiMask(string IPaddress)
        {
            string sql = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:MASK {0}?", IPaddress);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取外壳程序wifi子网掩码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWifiMask()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:MASK?";
            // Raw-text mask reply, as with the address query.
            return InnerGetString(sql);
        }


        /// <summary>
        /// 设置外壳程序wifi网关
        /// </summary>
        /// <param name="IPaddress">wifi网关</param>
        /// <returns></returns>
        public iResponse SetWifiGateway(string IPaddress)
        {
            // The gateway string is sent as given after one space, unquoted and unchecked.
            string sql = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:GATeway {0}", IPaddress);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 获取外壳程序wifi网关
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWifiGateway()
        {
            // Raw-text gateway reply.
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:GATeway?";
            return InnerGetString(sql);
        }

        /// <summary>
        /// 设置外壳程序wifi的DHCP模式
        /// </summary>
        /// <param name="switchState">wifi的DHCP模式（打开）</param>
        /// <returns></returns>
        public iResponse<string> SetWifiDhcp(OpenCloseState switchState)
        {
            string p = "0";
            if (switchState == OpenCloseState.Open)
                p = "1";

            string sql = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe {0}", p);
            return InnerGetString(sql);
        }



        /// <summary>
        /// 获取外壳程序wifi的DHCP模式
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiDhcp()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe?";
            // Shared open/close parser; replies other than the six recognised forms fail.
            return InnerGetOpenCloseState(sql);
        }

        /// <summary>
        /// 获取wifi连接的目标SSID
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiSSID()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:SSID?";
            return InnerGetOpenCloseState(sql);
        }

        /// <summary>
        /// 连接wifi热点
        /// </summary>
        /// <returns></returns>
        public iResponse ConnectWifiToHotspot(string ssid, string encryptionMode, string password)
        {
            // SSID and password are wrapped in double quotes while encryptionMode is inserted bare
            // between them.
            string sql = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:CONNect \"{0}\",{1},\"{2}\"", ssid, encryptionMode, password);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取连接wifi热点的连接状态码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetConnectWifiState()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:CONNect?";
            // The connection status is returned as raw text for the caller to interpret.
            return InnerGetString(sql);
        }

        /// <summary>
        /// 断开wifi连接
        /// </summary>
        /// <returns></returns>
        public iResponse DisconnectWifiConnection()
        {
            // Fixed command with no argument.
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:DISConnect";
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 获取wifi的dBm值
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetWifiDBM()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:DBM?";
            AnalyseReturnValueHandler<int> analyse
                = (string[] returnValue, out int result) =>
                {
                    // int.TryParse sets result to 0 on failure, so the out value is assigned on
                    // both branches as C# requires.
                    if (int.TryParse(returnValue[0], out result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                };

            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 获取以太网DHCP开关状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDHCPState()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:ETHernet:DHCP?";
            // Ethernet counterpart of GetWifiDhcp, using the same shared parser.
            return InnerGetOpenCloseState(sql);
        }

        /// <summary>
        /// 设置以太网DHCP开关状态
        /// </summary>
        /// <param name="switchState">关闭、打开DHCP开关</param>
        /// <returns></returns>
        public iResponse SetDHCPState(OpenCloseState switchState)
        {
            // Any state other than Open sends 0.
            string p = "0";
            if (switchState == OpenCloseState.Open)
                p = "1";

            string sql = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:DHCP {0}", p);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取Ethemet设置的IP地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthemetIPAddress()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess?";
            // Raw-text Ethernet address.
            return InnerGetString(sql);
        }

        /// <summary>
        /// 设置Static模式下Ethemet的IP地址
        /// </summary>
        /// <returns></returns>
        public iResponse SetStaticEthemetIPAddress(string ipaddress)
        {
            // The address string is sent as given, unquoted.
            string sql = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess {0}", ipaddress);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取Ethemet的子网掩码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthemetMASK()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:ETHernet:MASK?";
            // Raw-text Ethernet mask.
            return InnerGetString(sql);
        }

        /// <summary>
        /// 设置Static模式下Ethemet的子网掩码
        /// </summary>
        /// <returns></returns>
        public iResponse SetStaticEthemetMASK(string mask)
        {
            // The mask is sent unquoted after one space.
            string sql = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:MASK {0}", mask);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取Ethemet的网关
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthemetGateway()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:ETHernet:GATeway?";
            // Raw-text Ethernet gateway.
            return InnerGetString(sql);
        }


        /// <summary>
        /// 设置Static模式下Ethemet的网关
        /// </summary>
        /// <returns></returns>
        public iResponse<string> SetStaticEthemetGateway(string gateway)
        {
            string sql = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:GATeway {0}", gateway);
            return InnerGetString(sql);
        }
        /// <summary>
        /// 获取蓝牙开关状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetBluetoothState()
        {
            string sql = "SYSTem:COMMunicate:BLUEtooth:STATe?";
            AnalyseReturnValueHandler<OpenCloseState> analyse
                = (string[] returnValue, out OpenCloseState result) =>
                {
                    // Any integer other than 1, including 0, 2 or -1, reads as Close; only text
                    // that is not an integer fails and leaves the -1 sentinel.
                    int s;
                    bool b = int.TryParse(returnValue[0], out s);
                    if (b)
                    {
                        if (s == 1)
                        {
                            result = OpenCloseState.Open;
                        }
                        else
                        {
                            result = OpenCloseState.Close;
                        }
                        return true;
                    }
                    else
                    {
                        result = unchecked((OpenCloseState)(-1));
                        return false;
                    }
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// 设置蓝牙开关状态
        /// </summary>
        /// <returns></returns>
        public iResponse SetBluetoothState(OpenCloseState state)
        {
            string sql;
            // Open sends 1 and every other state sends 0, the same mapping written with an if/else
            // instead of a preset string.
            if (state == OpenCloseState.Open)
                sql = string.Format("SYSTem:COMMunicate:BLUEtooth:STATe {0}", 1);
            else
                sql = string.Format("SYSTem:COMMunicate:BLUEtooth:STATe {0}", 0);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取蓝牙名称
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBluetoothName()
        {
            string sql = "SYSTem:COMMunicate:BLUEtooth:NAMe?";
            // Raw-text name reply.
            return InnerGetString(sql);
        }
        /// <summary>
        /// 设置蓝牙名称
        /// </summary>
        /// <returns></returns>
        public iResponse SetBluetoothName(string name)
        {
            // The name is inserted unquoted, so its text reaches the device exactly as passed.
            string sql = string.Format("SYSTem:COMMunicate:BLUEtooth:NAMe {0}", name);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 重新加载当前配置文件
        /// </summary>
        /// <returns></returns>
        public iResponse InitiateRegistry()
        {
            string sql = "SYSTem:REGistry:INITiate";
            // Fixed command with no argument, checked through OnExecuteCheckError.
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 在注册表中设置一个新的KEY项值
        /// </summary>
        /// <returns></returns>
        public iResponse SetKeyValuesRegistry(string path, string keyName, string keyValue, string type)
        {
            // path, keyName and keyValue are each wrapped in double quotes, while type is appended
            // bare after the last comma.
            string sql = string.Format("SYSTem:REGistry:DATA\"{0}\",\"{1}\",\"{2}\",{3}", path, keyName, keyValue, type);
            return OnExecuteCheckError(sql);
        }


        /// <summary>
        /// 获取注册表中KEY项值
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetKeyValuesRegistry(string path, string keyName)
        {
            // Both path and key name are quoted, in the same order the setter uses.
            string sql = string.Format("SYSTem:REGistry:DATA? \"{0}\",\"{1}\"", path, keyName);
            return InnerGetString(sql);
        }
        /// <summary>
        /// 删除注册表中KEY项值
        /// </summary>
        /// <returns></returns>
        public iResponse DelKeyValuesRegistry(string path, string keyName)
        {
            string sql = string.Format("SYSTem:REGistry:DELete\"{0}\",\"{1}\"", path, keyName);
            // Same quoted path and key pair as the getter.
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 配置文件
        /// </summary>
        /// <returns></returns>
        public iResponse<string> SaveRegistry(string keyName)
        {
            string sql = string.Format("SYSTem:REGistry:SAVE {0}", keyName);
            // Goes through InnerGetString, so the call waits for reply text instead of using the
            // error-check path.
            return InnerGetString(sql);
        }
        /// <summary>
        /// 配置温控小数显示位
        /// </summary>
        /// <returns></returns>
        public iResponse SetInnerTemperatureDisplayDecimals(int decimals)
        {
            // decimals is sent as an integer with no range check here.
            string sql = string.Format("DISPlay:DECimals:CONTrol {0}", decimals);
            return OnExecuteCheckError(sql);
        }
        //以下是日志下载相关命令

        /// <summary>
        /// 获取日志清单
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetAllLog()
        {
            string sql = "TRACe:CATalog?";
            AnalyseReturnValueHandler<string[]> analyse
                = (string[] returnValue, out string[] result) =>
                {
                    // An empty first field fails with a null result. Otherwise the comma-separated
                    // list is returned unchanged, so a,b,c yields three entries.
                    if (returnValue[0] != String.Empty)
                    {
                        result = returnValue[0].Split(',');
                        return true;
                    }
                    else
                    {
                        result = null;
                        return false;
                    }
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// 获取日志数据
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetLogData(int number)
        {
            // The log number is spliced into the command header itself, so 3 produces
            // TRACe3:DATA?.
            string sql = string.Format("TRACe{0}:DATA?", number);
            return InnerGetString(sql);
        }

        /// <summary>
        /// 开始记录
        /// </summary>
        /// <returns></returns>
        public iResponse StartLogging()
        {
            string sql = "TRACe:STARt";
            // Fixed command; StopLogging and GetLogState use the same TRACe header.
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 停止记录
        /// </summary>
        /// <returns></returns>
        public iResponse StopLogging()
        {
            string sql = "TRACe:STOP";
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取记录状态
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetLogState()
        {
            string sql = "TRACe:STATe?";
            // The state comes back as raw text, not through the open/close parser.
            return InnerGetString(sql);
        }


        public iResponse<bool> GetDeviceIsShowMainForm()
        {
            // Three stages: ask whether the device lists this exact query, stop with Fault6000 if
            // it reports zero matches, then send the query and parse it. Results from every stage
            // collect in one list returned with the outcome.
            List<iResult> results = new List<iResult>();
            // The pattern is anchored with ^ and $ and escapes the question mark; the verbatim
            // string keeps the backslash so it reaches the device literally.
            string cmdRegx = @"^DISPlay:HOME\?$";
            //check device if support this command
            iResponse<bool> isSupport = IsSupportedCommand(cmdRegx);
            results.AddRange(isSupport.Content);
            // A failed support query returns its own error code before anything else is sent.
            if (!isSupport.IsCorrect)
            {
                return new iResponse<bool>(results, isSupport.ErrorCode);
            }
            if (!isSupport.Result)
            {
                return new iResponse<bool>(results, iErrorCode.Fault6000);
            }

            string sql = "DISPlay:HOME?";

            AnalyseReturnValueHandler<bool> analyse
                = (string[] returnValue, out bool result) =>
                {
                    // Only the exact replies 0 and 1 are accepted; the parse fails on anything
                    // else.
                    if (returnValue[0].Equals("0"))
                    {
                        result = false;
                        return true;
                    }
                    if (returnValue[0].Equals("1"))
                    {
                        result = true;
                        return true;
                    }
                    result = false;
                    return false;
                };
            iResponse<bool> isGet = OnExecute(analyse, sql);
            results.AddRange(isGet.Content);
            if (!isGet.IsCorrect)
            {
                return new iResponse<bool>(results, isGet.ErrorCode);
            }
            // Carries the combined results from both queries along with the parsed flag.
            return new iResponse<bool>(results, isGet.Result);
        }

        public iResponse SetDeviceGoBackToMainForm()
        {
            List<iResult> results = new List<iResult>();
            // Anchored pattern for the command form without a question mark, checked the same way
            // as in GetDeviceIsShowMainForm.
            string cmdRegx = @"^DISPlay:HOME$";

            //check device if support this command
            iResponse<bool> isSupport = IsSupportedCommand(cmdRegx);
            results.AddRange(isSupport.Content);
            if (!isSupport.IsCorrect)
            {
                return new iResponse(results, isSupport.ErrorCode);
            }
            if (!isSupport.Result)
            {
                return new iResponse(results, iErrorCode.Fault6000);
            }

            string sql = "DISPlay:HOME";

            // This command runs with its own iPolicy, passing 5000, 100 and 1, instead of the
            // default built from 2000, 100, 1.
            iResponse isExec = this.OnExecuteCheckError(new iPolicy(5000, 100, 1), sql);
            results.AddRange(isExec.Content);
            if (!isExec.IsCorrect)
            {
                return new iResponse(results, isExec.ErrorCode);
            }
            // Success returns every collected result from the support check and the command
            // itself, with no error code.
            return new iResponse(results);
        }

        /// <summary>
        /// 获取公共磁盘空间的大小（字节数）
        /// </summary>
        /// <returns></returns>
        public iResponse<int[]> MemorySize()
        {
            string sql = "MMEMory:FREE:ALL?";
            AnalyseReturnValueHandler<int[]> analyse
                = (string[] returnValue, out int[] result) =>
                {
                    // The first two comma fields are converted with Convert.ToInt32, and any
                    // further fields are ignored. Fewer than two fields fail with a zero-filled
                    // array.
                    string[] s = returnValue[0].Split(',');
                    result = new int[2];
                    if (s.Length >= 2)
                    {
                        result[0] = Convert.ToInt32(s[0]);
                        result[1] = Convert.ToInt32(s[1]);
                        return true;
                    }
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }


        /// <summary>
        /// 获取指定磁盘空间的大小（字节数）
        /// </summary>
        /// <returns></returns>
        /// <param name="diskName">磁盘名称。</param>
        public iResponse<int[]> DiskSize(string diskName)
        {
            // diskName is appended bare after one space, and the reply is parsed the same way as
            // MemorySize.
            string sql = string.Format("MMEMory:DISK:FREE? {0}", diskName);
            AnalyseReturnValueHandler<int[]> analyse
                = (string[] returnValue, out int[] result) =>
                {
                    string[] s = returnValue[0].Split(',');
                    result = new int[2];
                    if (s.Length >= 2)
                    {
                        result[0] = Convert.ToInt32(s[0]);
                        result[1] = Convert.ToInt32(s[1]);
                        return true;
                    }
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 查询目录内容
        /// </summary>
        /// <param name="directotyName">目录名。使用转义双反斜杠(\\)分隔文件的目录和文件</param>
        /// <returns></returns>
        public iResponse<string[]> MemoryCatalog(string directotyName)
        {
            string sql;
            // An empty name sends the query with no argument. A null name takes the else branch,
            // where string.Format inserts nothing between the quotes.
            if (directotyName == "")
            {
                sql = string.Format("MMEMory:CATalog? ");
            }
            else
            {
                sql = string.Format("MMEMory:CATalog? \"{0}\"", directotyName);
            }

            AnalyseReturnValueHandler<string[]> analyse
                = (string[] returnValue, out string[] result) =>
                {
                    // Skips field 0 and joins the following fields in groups of three with spaces.
                    // For example, seven fields h,a,b,c,d,e,f give 7 / 3 = 2 entries, "a b c" and
                    // "d e f"; fewer than four fields fail.
                    string[] content = returnValue[0].Split(',');
                    result = new string[content.Length / 3];
                    if (content.Length >= 4)
                    {
                        for (int i = 0; i < (content.Length / 3); i++)
                        {
                            result[i] = content[i * 3 + 1] + " " + content[i * 3 + 2] + " " + content[i * 3 + 3];
                        }
                        return true;
                    }
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }


        /// <summary>
        /// 查询指定文件是否存在
        /// </summary>
        /// <param name="filename">文件名。不包括路径的文件名将使用默认目录。</param>
        /// <returns></returns>
        public iResponse<bool> QueryfileExists(string filename)
        {
            // The file name is wrapped in double quotes. Convert.ToBoolean accepts only True or
            // False text, in any case and with surrounding whitespace, and throws FormatException
            // on other text such as 1.
            string sql = string.Format("MMEMory:EXISt:FILE? \"{0}\"", filename);
            AnalyseReturnValueHandler<bool> analyse
                = (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        result = Convert.ToBoolean(returnValue[0]);
                        return true;
                    }
                    else
                    {
                        result = false;
                        return false;
                    }
                };
            return OnExecute(analyse, sql);
        }




        /// <summary>
        /// 检查指定的目录是否存在
        /// </summary>
        /// <returns></returns>
        /// <param name="directoryName">目录名。使用转义双反斜杠(\\)隔开独立的目录名称，且目录名用引号引起来。
        /// 无效字符：\/:*?"&lt;&gt;|</param>
        public iResponse<bool> QueryDirectoryExists(string directoryName)
        {
            // Same quoted-argument form and Convert.ToBoolean parsing as QueryfileExists, applied
            // to a directory.
            string sql = string.Format("MMEMory:EXISt:DIREctory? \"{0}\"", directoryName);
            AnalyseReturnValueHandler<bool> analyse
                = (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        result = Convert.ToBoolean(returnValue[0]);
                        return true;
                    }
                    else
                    {
                        result = false;
                        return false;
                    }
                };
            return OnExecute(analyse, sql);
        }


        /// <summary>
        /// 往文件中写入数据块
        /// </summary>
        /// <returns></returns>
        /// <param name="filename">要写入的文件的路径名称。</param>
        public iResponse<string> WriteDataToFile(string filename, string data, string seat)
        {
            // The file name is quoted, but data and seat are inserted bare in that order; the
            // reply text comes back through InnerGetString.
            string sql = string.Format("MMEMory:DATA \"{0}\",{1},{2}", filename, data, seat);
            return InnerGetString(sql);
        }

        /// <summary>
        /// 读取文件中数据块
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">要读取的文件的路径名称。</param>
        public iResponse<string> GetFileData(string fileName)
        {
            // Reads the whole data reply as one string.
            string sql = string.Format("MMEMory:DATA? \"{0}\"", fileName);
            return InnerGetString(sql);
        }

        /// <summary>
        /// 解压指定的文件到指定的目录
        /// </summary>
        /// <returns></returns>
        /// <param name="filename">压缩文件名</param>
        /// <param name="path">指定的目录,例：MMEMory:UNPAck "Log1.zip","\Hard Disk"</param>
        /// <param name="password">解压密码</param>
        /// <param name="filesize">文件大小</param>
        public iResponse UnzipfileSpecifiedDirectory(string filename, string path, string password, int filesize)
        {
            // The three arguments are quoted. filesize is not sent; it is only used to size the
            // call's policy.
            string sql = string.Format("MMEMory:UNPAck \"{0}\",\"{1}\",\"{2}\"", filename, path, password);
            // Example: filesize 4 gives 4 * 15 * 1000 = 60000, which becomes the first iPolicy
            // argument.
            int timeOut = filesize * 15 * 1000;//预计速率为0.0667M/S
            // Passes 200 and 3 where the default policy uses 100 and 1.
            return OnExecuteCheckError(new iPolicy(timeOut, 200, 3), sql);
        }

        /// <summary>
        /// 删除文件中数据块
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">要删除的文件的路径名称。必须受引号()引用。</param>
        public iResponse<string> Delfile(string fileName)
        {
            // The name is quoted, and the device's reply text is returned through InnerGetString.
            string sql = string.Format("MMEMory:DELete \"{0}\"", fileName);
            return InnerGetString(sql);
        }

        /// <summary>
        /// 保存配置文件信息
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">指定的文件名</param>
        /// <param name="data">键值对，如：Response=Off,HeaterHighAlarm=Off</param>
        public iResponse WriteDataInConfiguration(string fileName, string data)
        {
            // fileName and data are both inserted bare, so data's key=value pairs reach the device
            // as written.
            string sql = string.Format("MMEMory:VALue {0},{1}", fileName, data);
            return OnExecuteCheckError(sql);
        }


        /// <summary>
        /// 读取配置文件信息
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">指定的文件名</param>
        /// <param name="key">key</param>
        public iResponse<string> GetDataInConfiguration(string fileName, string key)
        {
            // Both arguments are quoted; the format string has two spaces after the header.
            string sql = string.Format("MMEMory:VALue?  \"{0}\",\"{1}\"", fileName, key);
            return InnerGetString(sql);
        }


        /// <summary>
        /// 更新指定的完整性检验文件
        /// </summary>
        /// <param name="fileName">指计算完整性校验的文件名</param>
        /// <param name="data">文件数据用 基于 8 位的数据组报头表示长度</param>
        /// <param name="crc">CRC码</param>
        public iResponse WriteFile(string fileName, string data, string crc)
        {
            // All three arguments are inserted bare and comma-separated.
            string sql = string.Format("MMEMory:FILE {0},{1},{2}", fileName, data, crc);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 计算 INTEGRITY.txt 中指定文件的校验码
        /// </summary>
        /// <param name="fileName">指定的文件路径和文件名</param>
        /// <param name="checkOut">上一个命令查询的 CRC 码</param>
        public iResponse CalculationFileCheckCode(string fileName, string checkOut)
        {
            // Sends through OnExecuteCheckError, so only success or an error code comes back, not
            // a computed value.
            string sql = string.Format("MMEMory:CHECk? {0},{1}", fileName, checkOut);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 获取型号序列号 防呆
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            string sql = "DIAGnostic:IDN?";
            AnalyseReturnValueHandler<string> analyse
                = (string[] returnValue, out string result) =>
                {
                    // Keeps the first comma field with single quotes removed and surrounding
                    // whitespace trimmed, so 'X1' ,rest gives X1.
                    string[] type = returnValue[0].Split(',');
                    if (type.Length >= 1)
                    {
                        result = type[0].Replace("\'", "").Trim();
                        return true;
                    }
                    else
                    {
                        result = string.Empty;
                        return false;
                    }
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// 设置型号序列号 防呆
        /// </summary>
        /// <returns></returns>
        public iResponse SetSerialNumber(string SN)
        {
            // The serial number follows the header after one space, unquoted.
            string sql = "DIAGnostic:IDN " + SN;
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 获取控制器型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            string sql = "DIAGnostic:MODel?";
            // GetName stores this raw reply into Name when the query succeeds.
            return InnerGetString(sql);
        }
        /// <summary>
        /// 设置控制器模型
        /// </summary>
        /// <returns></returns>
        public iResponse SetDevType(string devType)
        {
            // The model text is appended after one space, unquoted.
            string sql = "DIAGnostic:MODel " + devType;
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 获取控制器TAG于值
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHostTagValues()
        {
            string sql = "DIAGnostic:TAG?";
            // Raw-text tag reply.
            return InnerGetString(sql);
        }
        /// <summary>
        /// 设置控制器TAG于值
        /// </summary>
        /// <returns></returns>
        public iResponse SetHostTagValues(string tag)
        {
            // The tag is sent unquoted.
            string sql = string.Format("DIAGnostic:TAG {0}", tag);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 获取控制器名称
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHostName()
        {
            string sql = "DIAGnostic:NAME?";
            // Raw-text host name reply.
            return InnerGetString(sql);
        }
        /// <summary>
        /// 设置控制器名称
        /// </summary>
        /// <returns></returns>
        public iResponse SetHostName(string name)
        {
            // The name is sent unquoted.
            string sql = string.Format("DIAGnostic:NAME {0}", name);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 获取控制GUID值
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHostGuid()
        {
            string sql = "DIAGnostic:GUID?";
            // Returned as text; it is not parsed into a Guid.
            return InnerGetString(sql);
        }
        /// <summary>
        /// 设置控制器GUID值
        /// </summary>
        /// <returns></returns>
        public iResponse SetHostGuid(Guid guid)
        {
            // Guid.ToString() with no format gives the 36-character hyphenated form.
            string sql = string.Format("DIAGnostic:GUID {0}", guid.ToString());
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 读取外壳程序设备属性值
        /// </summary>
        /// <returns></returns>
        /// <param name="keyName">指定关键词</param>
        public iResponse<string> GetHostCustomField(string keyName)
        {
            // keyName is appended bare, the same key form SetManufactureDate and
            // GetManufactureDate use with MfrDate.
            string sql = string.Format("DIAGnostic:HOST? {0}", keyName);
            return InnerGetString(sql);
        }
        /// <summary>
        /// 设置外壳程序设备属性值
        /// </summary>
        /// <returns></returns>
        /// <param name="keyName">指定关键词</param>
        /// <param name="value">指定的值
        /// 密码 ECOH奇数命令禁用 6
        /// 外壳程序语言数字代码  5    0-英文，1-德语
        /// 天平类型 TAG 4         CS/CSZ
        /// 温度范围 RANGE 3       精确度用小数的位数和取值范围
        /// 型号 MODel 2           CF610
        /// 序列号 SERial 2        自行指定
        /// </param>
        public iResponse SetHostCustomField(string keyName, string value)
        {
            // Key and value are joined by a comma with no quoting.
            string sql = string.Format("DIAGnostic:HOST {0},{1}", keyName, value);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// 读取温度范围
        /// </summary>
        /// <returns></returns>
        public iResponse<HumitureRange> GetHostRange()
        {
            // Same six-field HumitureRange parse as GetRange, against the DIAGnostic range query.
            string sql = string.Format("DIAGnostic:RANGe?");
            AnalyseReturnValueHandler<HumitureRange> analyse
                = (string[] returnValue, out HumitureRange t) =>
                {
                    t = new HumitureRange();
                    string[] values = returnValue[0].Split(',');

                    if (values.Length >= 6)
                    {
                        if (t.Parse(values))
                        {
                            return true;
                        }
                    }
                    return false;
                };

            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 设置温度上下限
        /// </summary>
        /// <returns></returns>
        public iResponse SetHostTemRange(double lower, double upper)
        {
            // Lower then upper, comma-separated.
            string sql = string.Format("DIAGnostic:TemRANGe {0},{1}", lower, upper);
            return OnExecuteCheckError(sql);
        }


        /// <summary>
        /// 设置湿度上下限
        /// </summary>
        /// <returns></returns>
        public iResponse SetHostHumRange(double lower, double upper)
        {
            // Humidity counterpart of SetHostTemRange.
            string sql = string.Format("DIAGnostic:HumRANGe {0},{1}", lower, upper);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">配置文件名称</param>
        /// <param name="section">配置节名称</param>
        /// <param name="key">配置项名称</param>
        public iResponse<string> GetConfigurationFile(string fileName, string section, string key)
        {
            // File, section and key are inserted bare, in that order.
            string sql = string.Format("DIAGnostic:PROFile? {0},{1},{2}", fileName, section, key);
            return InnerGetString(sql);
        }
        /// <summary>
        /// 设置配置文件
        /// </summary>
        /// <returns></returns>
        public iResponse SetConfigurationFile(string fileName, string section, string key, string value)
        {
            // Same bare ordering as the getter, with value last.
            string sql = string.Format("DIAGnostic:PROFile {0},{1},{2},{3}", fileName, section, key, value);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 获取外壳程序及相关版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetHostSoftwareVersionNumberAll()
        {
            string sql = "DIAGnostic:VERSion? ALL";
            AnalyseReturnValueHandler<string[]> analyse
                = (string[] returnValue, out string[] result) =>
                {
                    // Splits on semicolons rather than commas; an empty first field fails with a
                    // null result.
                    result = null;
                    if (returnValue[0].Length > 0)
                    {
                        result = returnValue[0].Split(';');
                        return true;
                    }
                    else
                        return false;
                };
            return OnExecute(analyse, sql);
        }
        /// <summary>
        /// 获取指定的文件物料和版本
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">文件名全大写</param>
        public iResponse<iVersion> GetHostSoftwareVersionNumberByName(string fileName)
        {
            string sql = string.Format("DIAGnostic:VERSion? {0}", fileName);
            AnalyseReturnValueHandler<iVersion> analyse
                = (string[] returnValue, out iVersion result) =>
                {
                    // The parser returns true whatever SELVENOVersionToiVersion produces, without
                    // the IsCF610 prefix check that InnerGetiVersion applies.
                    result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                    return true;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 获取指定的文件物料和版本
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHostSoftwareVersionNumber()
        {
            string sql = "DIAGnostic:VERSion?";
            // The same query text as GetVersion, but parsed into an iVersion with the prefix
            // check.
            return InnerGetiVersion(sql);
        }
        /// <summary>
        /// 获取设备的VPID压码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEquipmentVPID()
        {
            string sql = "DIAGnostic:SYSTem:VPID?";
            // Raw-text reply of the VPID query; GetUSB_Location sends the same query and parses
            // it.
            return InnerGetString(sql);
        }
        /// <summary>
        /// 下载设备的VPID压码
        /// </summary>
        /// <returns></returns>
        public iResponse SetEquipmentVPID(string label)
        {
            // The label is sent unquoted.
            string sql = string.Format("DIAGnostic:SYSTem:VPID {0}", label);
            return OnExecuteCheckError(sql);
        }
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <returns></returns>
        public iResponse ResetFactory(string password)
        {
            // The password is appended bare after the header.
            string sql = string.Format("DIAGnostic:SYSTem:RESTore {0}", password);
            return OnExecuteCheckError(sql);
        }

        /// <summary>
        /// Reads two hexadecimal fields from the VPID reply, passes them to USBDevice.Find as
        /// ushorts, and returns the distinct DeviceLocation values of the devices found.
        /// </summary>
        public iResponse<List<string>> GetUSB_Location()
        {
            string sql = "DIAGnostic:SYSTem:VPID?";
            AnalyseReturnValueHandler<List<string>> analyse
                = (string[] returnValue, out List<string> result) =>
                {
                    result = new List<string>();
                    string[] values = returnValue[0].Split(',');
                    string yun = values[0];
                    string jia = values[1];

                    ushort numYun, numJia;
                    // AllowHexSpecifier takes bare hex digits without a 0x prefix, so 1A2B parses
                    // as 6699; the invariant culture keeps the result independent of the current
                    // culture.
                    bool isSuccessYun = UInt16.TryParse(jia, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out numYun);
                    bool isSuccessJia = UInt16.TryParse(yun, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out numJia);

                    if (isSuccessYun && isSuccessJia)
                    {
                        List<DeviceProperties> allData = new List<DeviceProperties>();
                        bool yunCS = false;
                        if (USBDevice.Find(numYun, numJia, ref allData))
                        {
                            foreach (DeviceProperties data in allData)
                            {
                                // Duplicate locations are skipped, so two devices reporting the
                                // same location give one entry.
                                if (!result.Contains(data.DeviceLocation))
                                {
                                    result.Add(data.DeviceLocation);
                                    yunCS = true;
                                }
                            }
                            if (!yunCS)
                            {
                                result.Add(allData[0].DeviceLocation);
                            }
                            return true;
                        }
                    }
                    return false;
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 读取U盘中数据块
        /// </summary>
        /// <returns></returns>
        /// <param name="fileName">要读取的文件名称。</param>
        public iResponse<string> DataReadtoStorageCard(string fileName)
        {

            // The file name is placed after \Storage_Card\ inside one quoted path; the doubled
            // backslashes in the literal produce single backslashes on the wire.
            string sql = string.Format("MMEMory:DATA? \"\\Storage_Card\\{0}\"", fileName);
            return InnerGetString(sql);
        }

        /// <summary>
        /// 查询Storage_Card目录是否存在
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> StorageCardState()
        {
            // Checks a fixed quoted directory path with the directory-exists query.
            string sql = "MMEMory:EXISt:DIREctory? \"\\Storage_Card\"";
            AnalyseReturnValueHandler<bool> analyse
                = (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        // Compares against the exact uppercase TRUE, so any other non-empty reply,
                        // including lowercase true, gives false with a successful parse.
                        if (returnValue[0] == "TRUE")
                            result = true;
                        else
                            result = false;
                        return true;
                    }
                    else
                    {
                        result = false;
                        return false;
                    }
                };
            return OnExecute(analyse, sql);
        }

        /// <summary>
        /// 查询USB磁盘是否存在
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> USBdriveState()
        {
            // Same fixed-path query as StorageCardState but for the other directory, and parsed
            // with Convert.ToBoolean instead of an exact TRUE match.
            string sql = "MMEMory:EXISt:DIREctory? \"\\Hard Disk\"";
            AnalyseReturnValueHandler<bool> analyse
                = (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        result = Convert.ToBoolean(returnValue[0]);
                        return true;
                    }
                    else
                    {
                        result = false;
                        return false;
                    }
                };
            return OnExecute(analyse, sql);
        }


        /// <summary>
        /// 获取wifi物理地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWiFiAddress()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:WLAN:MAC?";
            // The wireless hardware address is returned as raw text.
            return InnerGetString(sql);
        }

        /// <summary>
        /// 获取以太网物理地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthernetAddress()
        {
            string sql = "SYSTem:COMMunicate:SOCKet:ETHernet:PHYSicaladdress?";
            // The Ethernet hardware address is returned as raw text.
            return InnerGetString(sql);
        }
        #endregion

        #region IDevice成员实现

        public override void Initialize()
        {
            // Sends the fixed probe 255:R:OVER through InnerGetString. IsSupportECHO is set to
            // true only when the reply splits on ':' into more than three parts with F and OVER in
            // positions 1 and 2 and ECHO inside position 3, so x:F:OVER:ECHO qualifies. The flag
            // is never set back to false here.
            string cmd = "255:R:OVER";
            iResponse<string> isSupport = InnerGetString(cmd);
            if (isSupport.IsCorrect)
            {
                string[] values = isSupport.Result.Split(':');
                if (values.Length > 3)
                {
                    if (values[1] == "F" && values[2] == "OVER")
                    {
                        if (values[3].Contains("ECHO"))
                        {
                            this.IsSupportECHO = true;
                        }
                    }
                }
            }
        }

        public override bool IsExist()
        {
            // True only when GetVersion succeeds and its text contains THC in any letter case; a
            // failed query also returns false.
            iResponse<string> isGet = this.GetVersion();
            if (isGet.IsCorrect)
            {
                if (IsCF610(isGet.Result))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public override string GetName()
        {
            // On success the model reply replaces Name and is returned. On failure Name keeps its
            // previous value and an empty string is returned.
            iResponse<string> isGet = GetDevType();
            if (isGet.IsCorrect)
            {
                this.Name = isGet.Result;
                return isGet.Result;
            }

            return string.Empty;
        }

        public override string GetSN()
        {
            // On success the first field of the identification reply replaces SN. On failure SN is
            // left unchanged and an empty string is returned.
            iResponse<string> isGet = this.GetSerialNumber();
            if (isGet.IsCorrect)
            {
                this.SN = isGet.Result;
                return isGet.Result;
            }

            return string.Empty;
        }
        #endregion
        #region Private method

        /// <summary>
        /// Case-insensitive substring test for THC. A null argument throws from ToUpper, so callers
        /// pass reply text or a parsed prefix.
        /// </summary>
        private bool IsCF610(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("THC"))
                return true;

            return false;
        }

        /// <summary>
        /// send and then analyze string value.
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private iResponse<string> InnerGetString(params string[] cmd)
        {
            // Returns the reply text with no parser. Every InnerGetString caller, including the
            // setters that use it, relies on this plain OnExecute overload.
            return OnExecute(cmd);
        }

        /// <summary>
        /// send and then analyze integer value.
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private iResponse<int> InnerGetInt32(params string[] cmd)
        {
            AnalyseReturnValueHandler<int> analyse
                = (string[] returnValue, out int result) =>
                {
                    // Any non-empty first field is converted with Convert.ToInt32, which throws
                    // FormatException or OverflowException instead of returning false; only empty
                    // text fails cleanly with 0.
                    if (returnValue[0].Length > 0)
                    {
                        result = Convert.ToInt32(returnValue[0]);
                        return true;
                    }
                    result = 0;
                    return false;
                };
            // Builds a per-call iPolicy from 5000, 100, 1 and the default policy's Eof, leaving
            // this.Policy untouched. The local named Policy hides the property inside this method.
            iPolicy Policy = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute(analyse, Policy, cmd);
        }
        private iResponse<double> InnerGetDouble(params string[] cmd)
        {
            AnalyseReturnValueHandler<double> analyse
                = (string[] returnValue, out double result) =>
                {
                    // Any non-empty reply counts as success; the value is whatever
                    // DataConverter.ICStringToDouble writes to result, and its return flag is not
                    // consulted.
                    if (returnValue[0].Length > 0)
                    {
                        DataConverter.ICStringToDouble(returnValue[0], out result);
                        return true;
                    }
                    result = 0;
                    return false;
                };
            // Same per-call policy as InnerGetInt32.
            iPolicy Policy = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute(analyse, Policy, cmd);
        }

        private iResponse<bool> InnerGetBoolean(params string[] cmd)
        {
            AnalyseReturnValueHandler<bool> analyse
                = (string[] returnValue, out bool result) =>
                {
                    if (returnValue[0].Length > 0)
                    {
                        // Reads true only for the exact reply 1; any other non-empty text reads
                        // false with a successful parse.
                        result = ((1 == returnValue[0].Length) ? (returnValue[0][0] == '1') : returnValue[0].Equals("1"));
                        return true;
                    }
                    result = false;
                    return false;
                };

            // Same per-call policy as the other numeric helpers.
            iPolicy Policy = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute(analyse, Policy, cmd);
        }

        private iResponse<iVersion> InnerGetiVersion(string cmd)
        {
            AnalyseReturnValueHandler<iVersion> analyse = (string[] returnValue, out iVersion result) =>
            {
                // The parsed version must carry a prefix containing THC. Otherwise the parse fails
                // even when the version text itself was well formed.
                result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                if (IsCF610(result.Prefix))
                    return true;

                return false;
            };
            return OnExecute(analyse, cmd);
        }

        private iResponse InnerSetParameter(string p, params string[] cmd)
        {
            // The check delegate passes when the first reply field equals p exactly, including
            // letter case.
            AnalyseReturnValueHandler_Check<string> analyse = (returnValue, parameter)
                => { return returnValue[0] == parameter; };

            return OnExecute(analyse, p, cmd);
        }

        private iResponse<OpenCloseState> InnerGetOpenCloseState(string cmd)
        {
            AnalyseReturnValueHandler<OpenCloseState> analyse
                = (string[] returnValue, out OpenCloseState result) =>
                {
                    // Digits are compared as-is, while ON/OFF and RUNNING/EXITED are upper-cased
                    // first, so on or Running also match.
                    if (returnValue[0].Equals("1") || returnValue[0].ToUpper().Equals("ON") || returnValue[0].ToUpper().Equals("RUNNING"))
                    {
                        result = OpenCloseState.Open;
                        return true;
                    }
                    else if (returnValue[0].Equals("0") || returnValue[0].ToUpper().Equals("OFF") || returnValue[0].ToUpper().Equals("EXITED"))
                    {
                        result = OpenCloseState.Close;
                        return true;
                    }
                    else
                    {
                        // The -1 sentinel marks an unrecognised reply; every caller gets false
                        // from the parser in that case.
                        result = unchecked((OpenCloseState)(-1));
                        return false;
                    }
                };
            return OnExecute(analyse, cmd);
        }
        #endregion


    }
}
