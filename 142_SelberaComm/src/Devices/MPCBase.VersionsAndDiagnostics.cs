/*
 * These methods drive a pressure calibrator by building text commands in SCPI style and handing
 * them to base-class helpers such as InnerGetString, InnerGetInt, InnerGetiVersion,
 * InnerGetOpenCloseState, InnerSetParameter, OnExecute and OnExecuteCheckError. They cover the 24V
 * output, firmware and hardware versions per module, serial numbers, Wi-Fi and DHCP, fieldbus and
 * WLAN features, memory queries, on-device programs, pressure display digits, and name, tag and
 * host strings. Several setters read the current state first through a matching Is* check and send
 * the set command only when the state differs. Each Is* check turns a state read into plain
 * success, Fault3003 on a mismatch, or the read's own error. The methods keep no state of their
 * own, so each call stands alone.
 */
using System.Collections.Generic;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.MPC;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 基准压力设备基类。
    /// </summary>
    public partial class MPCBase : SCPIBaseDevice,
                                  IVersionReadable,
                                  IVersionStringReadable,
                                  IDevTypeModifiable,
                                  ISerialNumberModifiable,
                                  IManufactureDateModifiable,
                                  ISystemDateTimeModifiable,
                                  IKeyboardLockable,
                                  IBuzzerSettable,
                                  ILanguageModifiable,
                                  IResettable,
                                  IRestartable,
                                  IPressureMeasurementReadable,
                                  IPressureControllerDataReadable_PressureData,
                                  IPressureControllerDataReadable_AllData,
                                  IPressureRangeReadable,
                                  IPressureRangeDetailedInfoReadable,
                                  ISupplyPressureMeasurementReadable,
                                  IVacuumPressureMeasurementReadable,
                                  IAtmosReadable,
                                  IPressureUnitModifiable,
                                  IPressureZeroable,
                                  IPressureSetValueModifiable,
                                  IPressureControlRangeModifiable,
                                  IPressureStableStateReadable,
                                  IPressureControlModeModifiable,
                                  IPressureTypeModifiable,
                                  IVentPressureModifiable,
                                  IVentable,
                                  ITemperatureMeasureValueReadable,
                                  IExternalPressureModuleSupportable,
                                  I24VStateChangable,
                                  IMeasureItemChangable_mA,
                                  IMeasureItemChangable_V,
                                  IMeasureItemChangable_mV,
                                  IMeasureItemChangable_Switch,
                                  IMeasureValueReadable,
                                  IMeasureValueReadable_mA,
                                  IMeasureValueReadable_V,
                                  IMeasureValueReadable_mV,
                                  IMeasureValueReadable_Switch
    {
        #region I24VStateChangable 成员
        /// <summary>
        /// 设置24V电源输出状态
        /// </summary>
        /// <param name="state">输出状态</param>
        /// <returns></returns>
        public iResponse Set24VState(Power24VState state)
        {
            // Gathers every device exchange, the state read first and then the set, so a caller
            // gets the full trace in the returned response and not just the last step.
            List<iResult> results = new List<iResult>();
            iResponse rtn;
            string setdata = string.Empty;
            // Each branch reads the current output state first. If the matching Is24V* check
            // succeeds, the output already has the requested state and that read response is
            // returned, so no set command goes out. A failed check, whether from a different state
            // or a failed read, falls through to the set path.
            if (state == Power24VState.Open)
            {
                rtn = Is24VOpen();
                if (rtn.IsCorrect)
                {
                    return rtn;
                }
                // Keyword for the command, and also the tail of the expected reply "OK;ON".
                setdata = "ON";
                results.AddRange(rtn.Content);
            }
            else if (state == Power24VState.Close)
            {
                rtn = Is24VClose();
                if (rtn.IsCorrect)
                {
                    return rtn;
                }
                setdata = "OFF";
                results.AddRange(rtn.Content);
            }
            else if (state == Power24VState.Bus)
            {
                rtn = Is24VBus();
                if (rtn.IsCorrect)
                {
                    return rtn;
                }
                setdata = "BUS";
                results.AddRange(rtn.Content);
            }
            else
            {
                // Any value other than Open, Close or Bus gets Fault4000 before the device is
                // contacted, so the results list is still empty.
                return new iResponse(results, iErrorCode.Fault4000);
            }


            // Worked trace for state Bus: cmd becomes "OUTPut:24V:STATe BUS", q is the state
            // query, and the expected reply passed below is "OK;BUS".
            string cmd = "OUTPut:24V:STATe " + setdata;
            string q = "OUTPut:24V:STATe?";
            // InnerSetParameter receives the expected reply, the set command and the query. Its
            // content is appended after the earlier read's content, which keeps the trace in call
            // order.
            rtn = InnerSetParameter("OK;" + setdata, cmd, q);
            results.AddRange(rtn.Content);
            if (rtn.IsCorrect)
            {
                return new iResponse(results);
            }
            // On failure the whole trace goes back together with the error code of the set step.
            return new iResponse(results, rtn.ErrorCode);
        }

        /// <summary>
        /// 打开24V电源
        /// </summary>
        /// <returns></returns>
        public iResponse Open24V()
        {
            // Wrappers exist only for Open and Close. Bus output is reached only through
            // Set24VState.
            return Set24VState(Power24VState.Open);
        }

        /// <summary>
        /// 关闭24V电源
        /// </summary>
        /// <returns></returns>
        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Close);
        }

        #endregion

        #region IVersionReadable 成员
        /// <summary>
        /// 获取应用程序的版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_Application()
        {
            // The selector is quoted inside the query. InnerGetString returns the reply as raw
            // text.
            string cmd = "SYSTem:VERSion? \"APPLication\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取压力控制器的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_Controller()
        {
            // Module selectors follow the pattern "MODULE:FIRMware" or "MODULE:HARDware". The
            // iVersion methods further down send these same queries.
            string cmd = "SYSTem:VERSion? \"CONTroller:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取压力控制器的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_Controller()
        {
            string cmd = "SYSTem:VERSion? \"CONTroller:HARDware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取多功能标准表的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_MultiMeter()
        {
            string cmd = "SYSTem:VERSion? \"MULTimeter:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取多功能标准表的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_MultiMeter()
        {
            string cmd = "SYSTem:VERSion? \"MULTimeter:HARDware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取信号发生器的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_Booster()
        {
            string cmd = "SYSTem:VERSion? \"BOOSter:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取信号发生器的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_Booster()
        {
            string cmd = "SYSTem:VERSion? \"BOOSter:HARDware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取现场总线的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_FieldBus()
        {
            string cmd = "SYSTem:VERSion? \"FIELDBus:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取现场总线的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_FieldBus()
        {
            string cmd = "SYSTem:VERSion? \"FIELDBus:HARDware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 读取内部压力模块版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_IPM()
        {
            // The internal, external, supply and vacuum pressure module versions use the
            // DIAGnostic:CONTROLLer tree instead of SYSTem:VERSion?, and none of them has an
            // iVersion counterpart here.
            string cmd = "DIAGnostic:CONTROLLer:INTERNal:VER?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 读取外部压力模块版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_EPM()
        {
            string cmd = "DIAGnostic:CONTROLLer:EXTERNal:VER?";
            return InnerGetString(cmd);
        }
        /// <summary>
        /// 读取供气压力模块版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_SPM()
        {
            string cmd = "DIAGnostic:CONTROLLer:SUPPly:VER?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 读取真空压力模块版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_VPM()
        {
            string cmd = "DIAGnostic:CONTROLLer:VACuum:VER?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取压力控制器的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_Controller()
        {
            // Sends the same query as GetVersion_Controller, but InnerGetiVersion turns the reply
            // into an iVersion instead of text.
            string cmd = "SYSTem:VERSion? \"CONTroller:FIRMware\"";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取压力控制器的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHardiVersion_Controller()
        {
            string cmd = "SYSTem:VERSion? \"CONTroller:HARDware\"";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取多功能标准表的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_MultiMeter()
        {
            string cmd = "SYSTem:VERSion? \"MULTimeter:FIRMware\"";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取多功能标准表的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHardiVersion_MultiMeter()
        {
            string cmd = "SYSTem:VERSion? \"MULTimeter:HARDware\"";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取信号发生器的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_Booster()
        {
            string cmd = "SYSTem:VERSion? \"BOOSter:FIRMware\"";
            // The booster firmware reply skips InnerGetiVersion. It is parsed by GetVersionFormat,
            // which is run through OnExecute.
            AnalyseReturnValueHandler<iVersion> anaHandler = GetVersionFormat;
            return OnExecute(anaHandler, cmd);
        }

        /// <summary>
        /// 获取信号发生器的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHardiVersion_Booster()
        {
            string cmd = "SYSTem:VERSion? \"BOOSter:HARDware\"";
            // Hardware uses its own parser, GetHardVersionFormat, not the one used for the booster
            // firmware.
            AnalyseReturnValueHandler<iVersion> anaHandler = GetHardVersionFormat;
            return OnExecute(anaHandler, cmd);
        }

        /// <summary>
        /// 获取现场总线的固件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_FieldBus()
        {
            string cmd = "SYSTem:VERSion? \"FIELDBus:FIRMware\"";
            return InnerGetiVersion(cmd);
        }

        /// <summary>
        /// 获取现场总线的硬件版本信息
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetHardiVersion_FieldBus()
        {
            string cmd = "SYSTem:VERSion? \"FIELDBus:HARDware\"";
            return InnerGetiVersion(cmd);
        }
        #endregion

        #region ISerialNumberModifiable 成员
        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode()
        {
            // GetCode and SetCode only forward to the serial-number methods. Those cover the
            // device as a whole, not a single module.
            return GetSerialNumber();
        }

        /// <summary>
        /// 设置序列号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetCode(string code)
        {
            return SetSerialNumber(code);
        }

        /// <summary>
        /// 获取压力控制器的序列号信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode_Controller()
        {
            // The controller, the multimeter and the booster each keep their own serial under
            // DIAGnostic:<module>:IDN. The query form ends in '?'.
            string cmd = "DIAGnostic:CONTroller:IDN?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置压力控制器的序列号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetCode_Controller(string code)
        {
            // The code is appended after one space with no quoting. For example, "A1" gives
            // "DIAGnostic:CONTroller:IDN A1", so a value with spaces or commas reaches the device
            // as separate tokens.
            string cmd = "DIAGnostic:CONTroller:IDN " + code;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取多功能标准表序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode_MultiMeter()
        {
            string cmd = "DIAGnostic:MULTimeter:IDN?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置多功能标准表序列号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetCode_MultiMeter(string code)
        {
            // Same layout as the controller setter, only under the MULTimeter node.
            string cmd = "DIAGnostic:MULTimeter:IDN " + code;
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// 获取信号发生的序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode_Booster()
        {
            string cmd = "DIAGnostic:BOOSter:IDN?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 设置信号发生器的序列号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetCode_Booster(string code)
        {
            string cmd = "DIAGnostic:BOOSter:IDN " + code;
            // Same layout as the other serial setters, under the BOOSter node.
            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region IDiagnosticCommunicable 成员

        public iResponse TestEthernet()
        {
            string cmd = "TEST:ETHernet";
            // The self-tests use the two-argument InnerSetParameter, which takes only the expected
            // reply "OK" and the command, with no separate state query.
            return InnerSetParameter("OK", cmd);
        }

        public iResponse TestSerial()
        {
            string cmd = "TEST:SERial";
            return InnerSetParameter("OK", cmd);
        }

        public iResponse TestWifi()
        {
            string cmd = "TEST:WLAN";
            return InnerSetParameter("OK", cmd);
        }

        /// <summary>
        /// 设置DHCP状态
        /// </summary>
        /// <param name="state">状态</param>
        /// <returns></returns>
        public iResponse SetWifiDHCPState(OpenCloseState state)
        {
            // Same read-before-write pattern as Set24VState, with "1" for open and "0" for closed.
            List<iResult> results = new List<iResult>();
            iResponse rtn;
            string setdata = string.Empty;
            if (state == OpenCloseState.Open)
            {
                rtn = IsWifiDHCPOpen();
                if (rtn.IsCorrect)
                {
                    return rtn;
                }
                setdata = "1";
                results.AddRange(rtn.Content);
            }
            else if (state == OpenCloseState.Close)
            {
                rtn = IsWifiDHCPClose();
                if (rtn.IsCorrect)
                {
                    return rtn;
                }
                setdata = "0";
                results.AddRange(rtn.Content);
            }
            else
            {
                // An OpenCloseState outside Open and Close gets Fault4000 before any traffic.
                return new iResponse(results, iErrorCode.Fault4000);
            }

            // The response returned comes from OnExecuteCheckError alone. The DHCP read gathered
            // in results above is not part of it.
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe " + setdata;
            return OnExecuteCheckError(cmd);
        }

        public iResponse OpenWifiDHCP()
        {
            return SetWifiDHCPState(OpenCloseState.Open);
        }

        public iResponse CloseWifiDHCP()
        {
            return SetWifiDHCPState(OpenCloseState.Close);
        }

        public iResponse<OpenCloseState> GetWifiDHCPState()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe?";
            // InnerGetOpenCloseState maps the reply onto OpenCloseState. IsWifiDHCPOpen and
            // IsWifiDHCPClose depend on this query.
            return InnerGetOpenCloseState(cmd);
        }

        public iResponse IsWifiDHCPOpen()
        {
            // Shared Is* shape: success with the read's content when the state matches, Fault3003
            // with that content when it doesn't, and the read's own error code when the read
            // fails. IsWifiOpen, IsWifiClose, IsWifiOnline, IsWifiOffline, IsApplicationRunning
            // and IsApplicationClose repeat this shape.
            iResponse<OpenCloseState> rtn = GetWifiDHCPState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OpenCloseState.Open)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }

        public iResponse IsWifiDHCPClose()
        {
            // Mirror of IsWifiDHCPOpen. It succeeds only on a Close reading.
            iResponse<OpenCloseState> rtn = GetWifiDHCPState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OpenCloseState.Close)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }


        /// <summary>
        /// 设置Wifi状态
        /// </summary>
        /// <param name="state">状态</param>
        /// <returns></returns>
        public iResponse SetWifiState(OpenCloseState state)
        {
            // Same structure as SetWifiDHCPState, but it targets WLAN:STATe and uses IsWifiOpen or
            // IsWifiClose as the pre-check.
            List<iResult> results = new List<iResult>();
            iResponse rtn;
            string setdata = string.Empty;
            if (state == OpenCloseState.Open)
            {
                rtn = IsWifiOpen();
                if (rtn.IsCorrect)
                {
                    return rtn;
                }
                setdata = "1";
                results.AddRange(rtn.Content);
            }
            else if (state == OpenCloseState.Close)
            {
                rtn = IsWifiClose();
                if (rtn.IsCorrect)
                {
                    return rtn;
                }
                setdata = "0";
                results.AddRange(rtn.Content);
            }
            else
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            // As with DHCP, only the set command's outcome is returned.
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:STATe " + setdata;
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 读取wifi状态(开/关)
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiLoadState()
        {
            // Reads from the DIAGnostic:Features tree, not the SYSTem:COMMunicate tree that
            // GetWifiState uses. The reply is parsed by the analyseReturnOpenCloseStateHandler
            // member through OnExecute.
            return OnExecute(analyseReturnOpenCloseStateHandler, "DIAGnostic:Features:WLAN?");
        }

        /// <summary>
        /// 设置开/关 wifi状态
        /// </summary>
        /// <param name="state">开/关</param>
        /// <returns></returns>
        public iResponse SetWifiLoadState(OpenCloseState state)
        {
            // Sends the enum's integer value, so what reaches the device depends on the numbers
            // behind the OpenCloseState members. No pre-read happens here.
            return OnExecuteCheckError(string.Format("DIAGnostic:Features:WLAN {0}", ((int)state)));
        }

        /// <summary>
        /// 读取现场总线状态(开/关)
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetPaState()
        {
            // Same feature-query pattern as GetWifiLoadState, for the PROFIBUS feature.
            return OnExecute(analyseReturnOpenCloseStateHandler, "DIAGnostic:Features:PROFIBUS?");
        }

        /// <summary>
        /// 设置开/关 现场总线状态
        /// </summary>
        /// <param name="state">开/关</param>
        /// <returns></returns>
        public iResponse SetPaState(OpenCloseState state)
        {
            // Like SetWifiLoadState, it sends the integer value of state and skips any pre-check.
            string cmd = string.Format("DIAGnostic:Features:PROFIBUS {0}", ((int)state));
            return OnExecuteCheckError(cmd);
        }

        public iResponse OpenWifi()
        {
            return SetWifiState(OpenCloseState.Open);
        }

        public iResponse CloseWifi()
        {
            return SetWifiState(OpenCloseState.Close);
        }

        public iResponse<OpenCloseState> GetWifiState()
        {
            // Reads WLAN:STATe, the value that SetWifiState writes and that IsWifiOpen and
            // IsWifiClose test.
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:STATe?";
            return InnerGetOpenCloseState(cmd);
        }

        public iResponse IsWifiOpen()
        {
            // GetWifiConnectState and SetWifiState both rely on this check.
            iResponse<OpenCloseState> rtn = GetWifiState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OpenCloseState.Open)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }

        public iResponse IsWifiClose()
        {
            iResponse<OpenCloseState> rtn = GetWifiState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OpenCloseState.Close)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }

        public iResponse<List<WifiNameAndConnector>> GetWifiList()
        {
            // The ALL argument asks for the full SSID list. This is the only query here that
            // passes an explicit iPolicy to OnExecute. The policy numbers are used as given.
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:SSID? ALL";
            AnalyseReturnValueHandler<List<WifiNameAndConnector>> anaHandler = GetWifiListFormat;
            return OnExecute(anaHandler, new iPolicy(5000, 50, 1, Policy.Eof), cmd);
        }

        public iResponse SetWifiConnect(string ssid, string encryptionMode, string password)
        {
            List<iResult> results = new List<iResult>();
            // For ssid "Lab", mode M and password "pw" the command is
            // SYSTem:COMMunicate:SOCKet:WLAN:CONNect "Lab",M,"pw". ssid and password go between
            // double quotes as given, so a value holding a quote changes the command's shape. The
            // single raw result is wrapped with no error code.
            iResult rtn = base.ExetuteNonQuery("SYSTem:COMMunicate:SOCKet:WLAN:CONNect \"" + ssid + "\"," + encryptionMode + ",\"" + password + "\"");
            results.Add(rtn);
            return new iResponse(results);
        }

        public iResponse SetWifiConnect(string ssid, string encryptionMode)
        {
            List<iResult> results = new List<iResult>();
            // Overload for connections without a password. The ssid is quoted, the mode follows
            // after a comma, and nothing comes after it.
            iResult rtn = base.ExetuteNonQuery("SYSTem:COMMunicate:SOCKet:WLAN:CONNect \"" + ssid + "\"," + encryptionMode);
            results.Add(rtn);
            return new iResponse(results);
        }

        public iResponse<OnOFFLineState> GetWifiConnectState()
        {
            List<iResult> results = new List<iResult>();
            // The connection is queried only while Wi-Fi is switched on. Otherwise IsWifiOpen's
            // content and error code, Fault3003 when the radio is off, are returned with a default
            // result value.
            iResponse rtn1 = IsWifiOpen();
            if (!rtn1.IsCorrect)
            {
                return new iResponse<OnOFFLineState>(rtn1.Content, rtn1.ErrorCode);
            }
            else
            {
                // Keeps the open check's exchange, so the final response shows both the state read
                // and the connection query.
                results.AddRange(rtn1.Content);
                string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:CONNect?";
                AnalyseReturnValueHandler<OnOFFLineState> anaHandler = GetWIFIConnectStateFormat;
                iResponse<OnOFFLineState> rtn2 = OnExecute(anaHandler, cmd);
                results.AddRange(rtn2.Content);
                if (rtn2.IsCorrect)
                {
                    // Success carries the OnOFFLineState that GetWIFIConnectStateFormat parsed
                    // from the reply.
                    return new iResponse<OnOFFLineState>(results, rtn2.Result);
                }
                return new iResponse<OnOFFLineState>(results, rtn2.ErrorCode);
            }
        }

        public iResponse IsWifiOnline()
        {
            // Errors from GetWifiConnectState pass through unchanged, including Fault3003 when
            // Wi-Fi is off. A reading of Offline also yields Fault3003, so callers cannot tell
            // these two cases apart by error code alone.
            iResponse<OnOFFLineState> rtn = GetWifiConnectState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OnOFFLineState.Online)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }

        public iResponse IsWifiOffline()
        {
            // Mirror of IsWifiOnline. Note that Wi-Fi being switched off produces an error here,
            // not an Offline success.
            iResponse<OnOFFLineState> rtn = GetWifiConnectState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OnOFFLineState.Offline)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }

        public iResponse<IPAddress> GetWifiIPAddress()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:ADDRess?";
            // GetWifiIPAddressFormat turns the reply into a System.Net.IPAddress.
            AnalyseReturnValueHandler<IPAddress> anaHandler = GetWifiIPAddressFormat;
            return OnExecute(anaHandler, cmd);
        }

        public iResponse<long> GetMemorySize()
        {
            // GetMemorySize and GetMemoryUsingSize send this same query and differ only in their
            // parser, so each derives its own figure from the same reply.
            string cmd = "MMEMory:FREE:ALL?";
            AnalyseReturnValueHandler<long> anaHandler = GetMemorySizeFormat;
            return OnExecute(anaHandler, cmd);
        }

        public iResponse<long> GetMemoryUsingSize()
        {
            string cmd = "MMEMory:FREE:ALL?";
            AnalyseReturnValueHandler<long> anaHandler = GetMemoryUsingSizeFormat;
            return OnExecute(anaHandler, cmd);
        }

        public iResponse<string> GetCatalogInMemory(string directory)
        {
            // The directory is wrapped in double quotes as given.
            string cmd = "MMEMory:CATalog? \"" + directory + "\"";
            return InnerGetString(cmd);
        }

        public iResponse IsFileExistInMemory(string path)
        {
            string cmd = "MMEMory:EXISt:FILE? \"" + path + "\"";
            AnalyseReturnValueHandler<bool> anaHandler = IsFileExistInMemoryFormat;
            // The bool reply is folded into a plain response. A failed read and a true result are
            // returned as they stand, and false becomes Fault3003 with the same content.
            iResponse<bool> response = OnExecute(anaHandler, cmd);
            if (!response.IsCorrect)
            {
                return response;
            }
            else if (response.Result)
            {
                return response;
            }
            else
            {
                return new iResponse(response.Content, iErrorCode.Fault3003);
            }
        }

        public iResponse IsDirectoryExistInMemory(string path)
        {
            string cmd = "MMEMory:EXISt:DIREctory? \"" + path + "\"";
            AnalyseReturnValueHandler<bool> anaHandler = IsDirectoryExistInMemoryFormat;
            // Same mapping as IsFileExistInMemory, but it tests for a directory.
            iResponse<bool> response = OnExecute(anaHandler, cmd);
            if (!response.IsCorrect)
            {
                return response;
            }
            else if (response.Result)
            {
                return response;
            }
            else
            {
                return new iResponse(response.Content, iErrorCode.Fault3003);
            }
        }

        public iResponse TestMemory_Controller(int index)
        {
            // The index is appended in decimal. For example, 2 gives
            // "DIAGnostic:CONTROLLer:FRAM:AUToTEST 2". The call succeeds only when the reply
            // matches "OK".
            string cmd = "DIAGnostic:CONTROLLer:FRAM:AUToTEST " + index.ToString();
            return InnerSetParameter("OK", cmd);
        }

        public iResponse TestMemory_Multimeter()
        {
            // The multimeter memory test takes no index.
            string cmd = "DIAGnostic:MULTimeter:FRAM:AUToTEST";
            return InnerSetParameter("OK", cmd);
        }

        public iResponse SetDecompressorView()
        {
            // Writes visible=true to the PressureRegulator section of app.config on the device,
            // using the two-argument MMEMory:CATalog form. The backslashes are escaped in C#, so
            // the device sees single ones.
            string cmd = "MMEMory:CATalog \"Hard Disk\\Ark\\apps\\app.config\",\"Section=PressureRegulator;key=visible;value=true\"";
            return OnExecuteCheckError(cmd);
        }

        public iResponse SetDecompressorNoView()
        {
            // Same write, but it sets value=false.
            string cmd = "MMEMory:CATalog \"Hard Disk\\Ark\\apps\\app.config\",\"Section=PressureRegulator;key=visible;value=false\"";
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetDecompressorView()
        {
            // The query omits value=. The stored value comes back as raw text and is not parsed
            // into a bool.
            string cmd = "MMEMory:CATalog? \"Hard Disk\\Ark\\apps\\app.config\",\"Section=PressureRegulator;key=visible\"";
            return InnerGetString(cmd);
        }

        public iResponse OpenApplication(ApplicationNames programName)
        {
            List<iResult> results = new List<iResult>();
            string cmd = "PROGram:RUN ";

            // Maps each program to a quoted path in a verbatim string. TouchPainter, for example,
            // gives PROGram:RUN "\Windows\pm-draw.exe","-ui", and DeadPixel passes no argument.
            // Any other name gets Fault4000 before any traffic.
            if (programName == ApplicationNames.TouchCALibration)
                cmd = cmd + @"""\Windows\pm-tchCalib.exe"",""-ui""";
            else if (programName == ApplicationNames.TouchPainter)
                cmd = cmd + @"""\Windows\pm-draw.exe"",""-ui""";
            else if (programName == ApplicationNames.DeadPixel) //死点检测
                cmd = cmd + @"""\hard disk\ark\App.DeadPixels.exe""";
            else
                return new iResponse(results, iErrorCode.Fault4000);

            string q = "PROGram:STATe?";

            //先关闭所有应用程序
            iResponse rtn = CloseApplication();
            // If closing fails, the close response is returned as is and the new program is never
            // started.
            if (!rtn.IsCorrect)
            {
                return rtn;
            }
            results.AddRange(rtn.Content);
            // Sends the run command and then checks PROGram:STATe? against "RUNNING". The trace
            // holds the close steps first, then the run steps.
            rtn = InnerSetParameter("RUNNING", cmd, q);
            results.AddRange(rtn.Content);
            if (rtn.IsCorrect)
            {
                return new iResponse(results);
            }
            return new iResponse(results, rtn.ErrorCode);
        }

        public iResponse CloseApplication()
        {
            List<iResult> results = new List<iResult>();
            string cmd = "PROGram:EXIT";
            string q = "PROGram:STATe?";
            // Returns at once if no program is running. Otherwise it sends PROGram:EXIT and
            // expects the state query to answer "EXITED".
            iResponse rtn = IsApplicationClose();
            if (rtn.IsCorrect)
            {
                return rtn;
            }
            results.AddRange(rtn.Content);
            rtn = InnerSetParameter("EXITED", cmd, q);
            results.AddRange(rtn.Content);
            if (rtn.IsCorrect)
            {
                return new iResponse(results);
            }
            return new iResponse(results, rtn.ErrorCode);
        }

        public iResponse<OpenCloseState> GetApplicationRunningState()
        {
            string cmd = "PROGram:STATe?";
            // Sends the same PROGram:STATe? query that OpenApplication and CloseApplication check
            // as raw text, but here the reply is mapped onto OpenCloseState.
            return InnerGetOpenCloseState(cmd);
        }

        public iResponse IsApplicationRunning()
        {
            // IsApplicationRunning succeeds only on an Open reading.
            iResponse<OpenCloseState> rtn = GetApplicationRunningState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OpenCloseState.Open)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }

        public iResponse IsApplicationClose()
        {
            // CloseApplication uses this check to skip sending PROGram:EXIT when no program is
            // running.
            iResponse<OpenCloseState> rtn = GetApplicationRunningState();
            if (rtn.IsCorrect)
            {
                if (rtn.Result == OpenCloseState.Close)
                {
                    return new iResponse(rtn.Content);
                }
                else
                {
                    return new iResponse(rtn.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(rtn.Content, rtn.ErrorCode);
            }
        }

        /// <summary>
        /// 读取压力显示小数位数
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDisplayDigits_Pressure()
        {
            string cmd = "SENSe:PRESsure:DIGit?";
            // The MINimum and MAXimum variants below return and set the limits the device reports.
            // The limits are not cached here.
            return InnerGetInt(cmd);
        }

        /// <summary>
        /// 设置压力输出小数位数
        /// </summary>
        /// <param name="bits"></param>
        /// <returns></returns>
        public iResponse SetDisplayDigits_Pressure(int bits)
        {
            // bits is sent in decimal with no range check in this code, so the device decides
            // whether the value is accepted.
            string cmd = "SENSe:PRESsure:DIGit " + bits.ToString();
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取压力显示小数位数最小值
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDisplayDigits_Pressure_Min()
        {
            string cmd = "SENSe:PRESsure:DIGit? MINimum";
            return InnerGetInt(cmd);
        }

        /// <summary>
        /// 设置压力窗口输出小数点÷最小位数
        /// </summary>
        /// <returns></returns>
        public iResponse SetDisplayDigits_Pressure_Min()
        {
            // MINimum is a SCPI keyword resolved on the device, so no number needs to be known
            // here.
            string cmd = "SENSe:PRESsure:DIGit MINimum";
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 获取压力显示小数位数最大值
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetDisplayDigits_Pressure_Max()
        {
            string cmd = "SENSe:PRESsure:DIGit? MAXimum";
            return InnerGetInt(cmd);
        }


        /// <summary>
        /// 设置压力窗口输出小数点÷最大位数
        /// </summary>
        /// <returns></returns>
        public iResponse SetDisplayDigits_Pressure_Max()
        {
            // MAXimum is likewise resolved on the device.
            string cmd = "SENSe:PRESsure:DIGit MAXimum";
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetDevName()
        {
            string cmd = "DIAGnostic:NAME?";
            // The name and the tag come back as raw text.
            return InnerGetString(cmd);
        }

        public iResponse SetDevName(string name)
        {
            // The name is appended after a space with no quoting, the same way as SetTag and the
            // serial setters.
            string cmd = "DIAGnostic:NAME " + name;
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetTag()
        {
            string cmd = "DIAGnostic:TAG?";
            return InnerGetString(cmd);
        }

        public iResponse SetTag(string tag)
        {
            // Same unquoted layout as SetDevName.
            string cmd = "DIAGnostic:TAG " + tag;
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetHost(int index)
        {
            // index selects which host entry to read and is sent in decimal.
            string cmd = "DIAGnostic:HOST? " + index.ToString();
            return InnerGetString(cmd);
        }

        public iResponse SetHost(int index, string data)
        {
            // For index 1 and data "x" the command is "DIAGnostic:HOST 1,x". data is not quoted,
            // so any comma inside it adds extra arguments.
            string cmd = "DIAGnostic:HOST " + index.ToString() + "," + data;
            return OnExecuteCheckError(cmd);
        }
        #endregion
    }
}
