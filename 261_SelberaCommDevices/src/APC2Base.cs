/*
 * Sends diagnostic, test and version commands to a device as text command strings and turns the
 * replies into typed responses. Set methods build a command and pass it to OnExecuteCheckError.
 * Query methods pass a lambda to OnExecute, or call InnerGetString. Each lambda receives the reply
 * fields as a string array, writes the typed value to its out parameter and returns whether
 * parsing succeeded. GetSafePressure is the one multi-step path: for the two internal modules it
 * first checks the module's online state, then sends its own pressure query and parses a
 * three-field reply, falling back to zero kPa when any step fails.
 */
using System;

using System.Collections.Generic;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain.DataProcessing;
using Selbera.IO;

using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices
{
    using Selbera.Comm.Data.Common;
    using APC2.Data;
    using Domain.Mechanics;
    using Domain;

    /// <summary>
    /// 一型二代设备
    /// </summary>
    public partial class APC2Base : SCPI_ECHO_BaseDevice
    {
        #region Test

        /// <summary>
        /// 获取压力控制器在线的信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetPressureInfo()
        {
            // The first reply field is returned unchanged, and the lambda returns true on every
            // path, so any reply text counts as a result, including an empty one.
            string cmd = "DIAGnostic:LIQuid:SENSor?";
            return OnExecute((string[] returnValue, out string result) =>
            {
                result = string.Empty;
                result = returnValue[0];
                return true;
            }, cmd);
        }

        public iResponse SetSelfCheck(CheckType Tpye, CheckDo doing)
        {
            // Both enums are sent as their integer codes separated by a comma; for example, type 2
            // with action 1 gives "DIAGnostic:CONTroller:TEST 2,1".
            string cmd = "DIAGnostic:CONTroller:TEST " + Convert.ToInt32(Tpye).ToString() + "," + Convert.ToInt32(doing).ToString();
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetSelfCheckError(CheckType Tpye)
        {
            // Same TEST command as SetSelfCheck, but the second argument is fixed at 4 instead of
            // a CheckDo value; the first reply field is returned raw.
            string cmd = "DIAGnostic:CONTroller:TEST " + Convert.ToInt32(Tpye).ToString() + ",4";
            return OnExecute((string[] returnValue, out string result) =>
            {
                result = string.Empty;
                result = returnValue[0];
                return true;
            }, cmd);
        }

        public iResponse<string> GetSelfCheck(CheckType Tpye)
        {
            // Same as GetSelfCheckError except that the second argument is fixed at 3.
            string cmd = "DIAGnostic:CONTroller:TEST " + Convert.ToInt32(Tpye).ToString() + ",3";
            return OnExecute((string[] returnValue, out string result) =>
            {
                result = string.Empty;
                result = returnValue[0];
                return true;
            }, cmd);
        }

        #endregion

        public iResponse<double> GetRulerValue()
        {
            string cmd = "DIAGnostic:CONTroller:INFomation? 0";
            return OnExecute((string[] returnValue, out double result) =>
            {
                // An empty first field is reported as a parse failure with result 0.
                if (returnValue[0].Length > 0)
                {
                    // The converter's own return value is not checked, so success is reported
                    // whenever the field is non-empty.
                    DataConverter.ICStringToDouble(returnValue[0], out result);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            }, cmd);
        }

        public iResponse SetBumpRun(double value)
        {
            // The double is formatted with the invariant culture, so 0.5 is always sent as "0.5".
            string cmd = string.Format(string.Format(System.Globalization.CultureInfo.InvariantCulture, "DIAGnostic:CONTroller:Liquid:PISTon:OUTPut {0}", value));
            return OnExecuteCheckError(cmd);
        }

        public iResponse SetRepairVent()
        {
            // There are no placeholders, so the format call leaves the text unchanged.
            string cmd = string.Format("DIAGnostic:TEST:CONTroller:MODE 4");
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetDeviceDDT()
        {
            string cmd = "HART:DDLibrary:VERSion?";
            return OnExecute((string[] returnValue, out string result) =>
            {
                result = returnValue[0];
                return true;
            }, cmd);
        }



        public iResponse<List<double>> GetBigPreTestInfo()
        {
            string cmd = "DIAGnostic:LIQuid:BOOSter?";
            return OnExecute((string[] returnValue, out List<double> result) =>
            {
                result = new List<double>();
                // An empty first field returns false with an empty list.
                if (returnValue[0].Length > 0)
                {
                    // Only the first two comma-separated fields are read. Each field that fails
                    // double.TryParse, which uses the current culture, is skipped. The list can
                    // therefore hold zero, one or two values while still reporting success; for
                    // example, "1.5,abc" yields [1.5].
                    string[] data = returnValue[0].Split(',');

                    double value;
                    if (double.TryParse(data[0], out value))
                    {
                        result.Add(value);
                    }
                    if (double.TryParse(data[1], out value))
                    {
                        result.Add(value);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }, cmd);
        }

        public iResponse SetPreTestInfo(PreWho PW, double OpenOrClose)
        {
            // PreWho is cast to its integer code and the double is formatted with the current
            // culture; for example, component 1 with 1.0 gives "DIAGnostic:LIQuid:COMPonent 1,1".
            string cmd = string.Format("DIAGnostic:LIQuid:COMPonent {0},{1}", (int)PW, OpenOrClose);
            return OnExecuteCheckError(cmd);
        }

        public iResponse<bool> GetIsSupportCPS()
        {
            string cmd = "DIAGnostic:CONTroller:CPS?";
            return OnExecute((string[] returnValue, out bool result) =>
            {
                result = false;
                // The reply is parsed as an integer, and only a value of exactly 3 gives true.
                // Non-numeric text makes Convert.ToInt32 throw inside the lambda.
                int value = Convert.ToInt32(returnValue[0]);
                result = value == 3 ? true : false;
                return true;
            }, cmd);
        }

        public iResponse<OnOFFLineState> GetCPSOnlineState()
        {
            string cmd = "DIAGnostic:CONTroller:CPS?";
            return OnExecute((string[] returnValue, out OnOFFLineState result) =>
            {
                result = OnOFFLineState.UnKnown;
                // Sends the same query as GetIsSupportCPS, with the same test: 3 maps to OnLine
                // and any other integer to OffLine. UnKnown is overwritten before the lambda
                // returns.
                int CPSState = Convert.ToInt32(returnValue[0]);
                result = CPSState == 3 ? OnOFFLineState.OnLine : OnOFFLineState.OffLine;
                return true;
            }, cmd);
        }


        /// <summary>
        /// 获取控制器异常信息
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse<string> GetControllerException(double state)
        {
            string cmd = string.Format("DIAGnostic:EXCEption {0}", state);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取模块信息
        /// </summary>
        /// <param name="moduleNumber">模块编号</param>
        /// <returns></returns>
        public iResponse<string> GetModuleInfo(double moduleNumber)
        {
            // The module number follows MODule with no separator; for example, 2 gives
            // "PRESsure:MODule2:INFO?".
            string cmd = string.Format("PRESsure:MODule{0}:INFO?", moduleNumber);
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取WIFI通讯固件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_WIFI()
        {
            // The selector is quoted inside the command with escaped double quotes; the four
            // version queries differ only in this selector.
            string cmd = "SYSTem:VERSion? \"WIFI:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取蓝牙通讯固件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_BT()
        {
            string cmd = "SYSTem:VERSion? \"BT:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取主板固件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_PA()
        {
            string cmd = "SYSTem:VERSion? \"PA:FIRMware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取PA主板硬件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_PA()
        {
            string cmd = "SYSTem:VERSion? \"PA:HARDware\"";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// 获取蓝牙的MAC地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBlueToothMAC()
        {
            string cmd = "SYSTem:BLUEtooth:MAC?";
            return InnerGetString(cmd);
        }

        public iResponse SetSwitchValveState(int v1, int v2, int v3, int v4, int v5, int v6, int v7, int v8)
        {
            // Each argument becomes 1 only when it is exactly 1, and any other value becomes 0, so
            // each one occupies a single bit.
            v1 = (v1 == 1) ? 1 : 0;
            v2 = (v2 == 1) ? 1 : 0;
            v3 = (v3 == 1) ? 1 : 0;
            v4 = (v4 == 1) ? 1 : 0;
            v5 = (v5 == 1) ? 1 : 0;
            v6 = (v6 == 1) ? 1 : 0;
            v7 = (v7 == 1) ? 1 : 0;
            v8 = (v8 == 1) ? 1 : 0;
            // v1 is bit 0 and v8 is bit 7, and shifts bind tighter than OR; for example, v1, v3
            // and v8 set gives 1 + 4 + 128 = 133.
            int calResult = v1 | v2 << 1 | v3 << 2 | v4 << 3 | v5 << 4 | v6 << 5 | v7 << 6 | v8 << 7;
            string cmd = string.Format(string.Format("DIAGnostic:CONTroller:VALVe {0}", calResult));
            return OnExecuteCheckError(cmd);
        }

        public iResponse SetDumpCurrent(int current)
        {
            string cmd = "DIAGnostic:PUMP:STALl:CURRent " + current.ToString();
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetDumpCurrent()
        {
            string cmd = "DIAGnostic:PUMP:STALl:CURRent?";
            // Uses the OnExecute overload that takes only the command, unlike the parsing queries
            // above.
            return OnExecute(cmd);
        }

        public iResponse SetDumpStallingCurrent()
        {
            // Writes a fixed key and value into a configuration path on the device, so the method
            // takes no argument.
            string cmd = "MMEMory:VALue \"/FlashDisk/APC/userdata/Profiles/APC.Configuration.Host\",\"Section=System;Key=MaxPumpStallingCurrentUpper;Value=10\"";
            return OnExecuteCheckError(cmd);
        }

        public iResponse SetPumpState(int value)
        {
            // Any value other than 0 or 1 is rejected locally with "Fault4000" and an empty
            // command list, and nothing is sent.
            if (value < 0 || value > 1) return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            string cmd = string.Format("DIAGnostic:CONTroller:PUMP {0} ", value);
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetPumpElectric()
        {
            string cmd = "DIAGnostic:CONTroller:PUMP:AMPHERE?";
            return OnExecute(cmd);
        }

        public iResponse SetControlValveState(int value)
        {
            // Accepts -1, 0 and 1; anything else is rejected locally in the same way as
            // SetPumpState.
            if (value < -1 || value > 1) return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            string cmd = string.Format("DIAGnostic:CONTroller:CTRLingValve {0}", value);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// 设置压力控制模块的压力控制范围
        /// </summary>
        /// <returns></returns>
        public iResponse SetControlPressureModelRange(int value)
        {
            // Only 0 or 1 is accepted.
            if (value != 0 && value != 1) return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));

            string cmd = string.Format(string.Format("PRESsure:MODule:CONTrol {0}", value));
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetTemperature()
        {
            string cmd = "DIAGnostic:SYSTem:TEMPerature?";
            return OnExecute(cmd);
        }

        public iResponse<RoundedPressure> GetSafePressure(PressureModel pressureModel)
        {
            // Collects the iResult of the pressure query for the response. The online check's
            // results are not added, so an early offline return carries an empty list.
            List<iResult> commands = new List<iResult>();
            if (pressureModel == PressureModel.InterHighPressure || pressureModel == PressureModel.InterLowPressure)
            {
                // Only the two internal modules are checked for online state; every other model
                // goes straight to the query.
                OnLinePressureModelType onLinePressureModelType = pressureModel == PressureModel.InterHighPressure ? OnLinePressureModelType.High : OnLinePressureModelType.LOW;

                iResponse<OnOFFLineState> res = GetPressureModelOnlineState(onLinePressureModelType);

                // A failed check or a module that is not online yields zero kPa with the default
                // PressureType, and no error code is passed.
                if (!res.IsCorrect || !res.Result.Equals(OnOFFLineState.OnLine))
                {
                    return new iResponse<RoundedPressure>(commands, new RoundedPressure(new Pressure(0, Domain.Mechanics.PressureUnit.kPa), default(PressureType)));
                }
            }

            // The model's integer code selects the channel; for example, code 2 gives
            // "PRESsure2?".
            string cmd = string.Format("PRESsure{0}?", (int)pressureModel);

            iResult result = Execute(cmd);
            commands.Add(result);
            string pressureText;
            iErrorCode errorCode;
            // When AnalyseResult returns false, control falls through to the zero-kPa return at
            // the end.
            if (AnalyseResult(out pressureText, out errorCode, result))
            {
                string[] strTexts = pressureText.Split(',');//解析成功则解析测量值,使用模块单位,类型
                // Any field count other than three returns zero kPa.
                if (strTexts.Length != 3)
                {
                    return new iResponse<RoundedPressure>(commands, new RoundedPressure(new Pressure(0, Domain.Mechanics.PressureUnit.kPa), default(PressureType)));//测量值格式错
                }
                double pressureValue;
                int pressureUnit;
                if (!iAnalyzer.ICStringToDouble(strTexts[0], out pressureValue))
                {
                    strTexts[0] = "0";
                }
                // The unit field must parse as an integer before it is mapped through
                // PressureUnit.Parse, and the third field goes through ParsePressureType. A
                // non-integer unit falls through to the zero-kPa return.
                if (int.TryParse(strTexts[1], out pressureUnit))
                {
                    return new iResponse<RoundedPressure>(commands, new RoundedPressure(new Pressure(pressureValue, Domain.Mechanics.PressureUnit.Parse(pressureUnit)), ParsePressureType(strTexts[2])));
                }
            }
            return new iResponse<RoundedPressure>(commands, new RoundedPressure(new Pressure(0, Domain.Mechanics.PressureUnit.kPa), default(PressureType)));
        }

        /// <summary>
        /// 获得所有阀门状态
        /// </summary>
        public iResponse<string> GetAllValveState()
        {
            string cmd = "DIAGnostic:CONTroller:PUMP:STATus?";
            return InnerGetString(cmd);
        }

        /// <summary>
        /// This double overload has no range check; calls with an int argument bind to the int
        /// overload, which checks the range.
        /// </summary>
        public iResponse SetControlValveState(double state)
        {
            string cmd = string.Format("DIAGnostic:CONTroller:CTRLingValve {0}", state);
            return OnExecuteCheckError(cmd);
        }

        static int _vid = 0x045E;
        static int _pid = 0x00ce;
        private bool FilterFunc(string[] returnValue, out iVersion result)
        {
            // Matches the parser signature used with OnExecute: it converts the first reply field
            // to an iVersion and returns true only when isAPC2 accepts its Prefix; result is set
            // in both cases.
            result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
            if (isAPC2(result.Prefix)) return true;
            else return false;
        }
    }
}
