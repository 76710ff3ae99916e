/*
 * Drives a temperature controller over a serial or supplied comm link whose firmware dialect is
 * not known in advance, offering non-SCPI and SCPI variants of each operation. Each operation
 * family has a list property of candidate command functions, and a byte field records which list
 * entry to use. The public dispatchers call that entry, and any index at or beyond the list size,
 * such as the 255 sentinel, yields a Fault6000 response. AutoMatchCommandIndex probes the device
 * to fill these fields and returns them as a six-byte array that InitializeCommandIndex can later
 * restore without probing. The detected controller unit is cached in currentUnit, which the
 * setpoint writers and the bare-number reply parsers read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Text.RegularExpressions;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Device;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Device.Interface;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.FlukeTemperatureController
{
    /// <summary>
    /// 温度源
    /// </summary>
    public class UnknownTypeController : FlukeBaseDevice, ITemperatureController, IFlukeTemperatureControllerScanRate
    {
        #region 当前固件类型匹配

        /// <summary>
        /// Holds the position in the firmware-version list and, unlike the other indices, defaults
        /// to 0. GetVersion and GetDevType reuse it as their loop counter, so after those calls it
        /// holds the position of the reply that succeeded, or the list size when none did.
        /// </summary>
        private byte versionCommandIndex = 0; //（匹配）固件版本指令函数索引
        /// <summary>
        /// 255 means no matching command set. Every dispatcher compares its index against its list
        /// size, so 255 always falls through to a Fault6000 response. Positions 0, 1 and 2 select
        /// the first non-SCPI, second non-SCPI and SCPI entries of the unit lists.
        /// </summary>
        private byte temperatureUnitCommandIndex = 255; //（匹配）温度单位指令函数索引
        private byte currentTemperatureCommandIndex = 255; //（匹配）当前温度指令函数索引
        /// <summary>
        /// Also selects the setpoint read-back function, because the set and get setpoint lists
        /// share the same three-entry order.
        /// </summary>
        private byte targetTemperatureCommandIndex = 255; //（匹配）设定温度指令函数索引
        private byte controlRateCommandIndex = 255; //（匹配）控速指令函数索引
        /// <summary>
        /// Set by GetStandbyCommandIndex to 0 (non-SCPI) or 1 (SCPI) during matching; it stays 255
        /// only when matching stopped at an earlier stage.
        /// </summary>
        private byte standbyCommandIndex = 255; //（匹配）温度待机指令函数索引

        /// <summary>
        /// Cached controller unit, changed only after a unit command succeeds. When it reports
        /// empty, the SCPI reply parsers first ask the device for it and then fall back to Celsius.
        /// </summary>
        private Unit currentUnit = Unit.unknown; //当前实际温度单位

        /// <summary>
        /// 初始化通讯指令函数类型（初始化前需清除并禁用指令队列功能）
        /// </summary>
        /// <param name="commandIndexInfo">
        /// 若commandIndexInfo == null，清除指令队列(versionCommandIndex = 0)，返回false；
        /// 否则依次设置所有versionCommandIndex值，并访问温度单位指令，设置currentUnit，并返回true
        /// </param>
        public bool InitializeCommandIndex(params byte[] commandIndexInfo)
        {
            // Null is reached only when a caller passes null explicitly. Calling with no arguments
            // gives an empty array, which takes the path below and returns true with every
            // optional index at 255.
            if (commandIndexInfo == null)
            {
                versionCommandIndex = 0;
                return false;
            }

            int iLength = commandIndexInfo.Count();
            // A leading 255 is mapped to 0 rather than kept, so an array stored from a failed
            // match still leaves the version index at the first list entry. Example: {255, 2, 1}
            // gives version 0, unit 2 (SCPI), current temperature 1 (SCPI), and 255 for setpoint,
            // rate and standby.
            if (iLength > 0 && commandIndexInfo[0] != 255)
            {
                versionCommandIndex = commandIndexInfo[0];
            }
            else
            {
                versionCommandIndex = 0;
            }
            // Missing trailing entries default to 255, so a shorter array disables the later
            // operations instead of throwing.
            temperatureUnitCommandIndex = (iLength > 1) ? commandIndexInfo[1] : (byte)255;
            currentTemperatureCommandIndex = (iLength > 2) ? commandIndexInfo[2] : (byte)255;
            targetTemperatureCommandIndex = (iLength > 3) ? commandIndexInfo[3] : (byte)255;
            controlRateCommandIndex = (iLength > 4) ? commandIndexInfo[4] : (byte)255;
            standbyCommandIndex = (iLength > 5) ? commandIndexInfo[5] : (byte)255;
            // Reads the unit with the just-restored index so the cache matches the device. If the
            // read fails, currentUnit keeps its previous value, but the method still returns true.
            var tempUnit = GetTemperatureUnit();
            if (tempUnit.IsCorrect)
            {
                currentUnit = tempUnit.Result;
            }
            return true;
        }

        /// <summary>
        /// 通过访问所有的设备指令集，实现当前控制器固件类型的匹配
        /// 并定类型指令集存储index至versionCommandIndex等用于在指令调用函数列表时定位的类型指令集
        /// </summary>
        public byte[] AutoMatchCommandIndex()
        {
            // Resets all indices first, so any stage skipped because an earlier one failed reports
            // 255 in the returned array.
            versionCommandIndex =
                temperatureUnitCommandIndex =
                currentTemperatureCommandIndex =
                targetTemperatureCommandIndex =
                controlRateCommandIndex =
                standbyCommandIndex =
                255;

            // Nothing else is probed unless a version command answers.
            versionCommandIndex = GetVersionCommandIndex();
            if (versionCommandIndex != 255)
            {
                // Unit detection runs before the temperature probes because it fills currentUnit,
                // which the SCPI temperature parser uses to label the bare number it reads.
                temperatureUnitCommandIndex = GetTemperatureUnitCommandIndex();

                if (temperatureUnitCommandIndex != 255)
                {
                    Temperature currentTemperature;
                    // The reading returned here is reused as the probe setpoint below; if no
                    // current-temperature command answers, it stays Temperature.Empty.
                    currentTemperatureCommandIndex = GetCurrentTemperatureCommandIndex(out currentTemperature);
                    // Probing writes the current reading to the device as its new setpoint, so a
                    // successful match leaves the controller holding at roughly its present
                    // temperature. With an empty reading this step is skipped and 255 is kept.
                    targetTemperatureCommandIndex = GetTargetTemperatureCommandIndex(currentTemperature);

                    // Matched by reading the rate only, so no rate is written during detection.
                    controlRateCommandIndex = GetControlRateCommandIndex();
                    standbyCommandIndex = GetStandbyCommandIndex();
                }
            }

            // Element order matches the positions InitializeCommandIndex reads, so this array can
            // be stored and passed back later to skip probing.
            return new byte[] { versionCommandIndex, temperatureUnitCommandIndex, currentTemperatureCommandIndex, targetTemperatureCommandIndex,
                controlRateCommandIndex, standbyCommandIndex };
        }

        /// <summary>
        /// 获取固件版本获取指令Index（+方法内部赋值）
        /// </summary>
        private byte GetVersionCommandIndex()
        {
            // Returns the first entry whose reply parses, trying the non-SCPI query before the
            // SCPI one.
            for (byte i = 0; i < GetVersionCommands.Count; i++)
            {
                if (GetVersionCommands[i]().IsCorrect)
                {
                    return i;
                }
            }

            return 255;
        }

        /// <summary>
        /// 获取温度单位获取指令Index（+方法内部赋值）
        /// 通过先设置温度单位为F后再检验是否为F，再设置为C后再校验是否为C的方法来确定指令
        /// </summary>
        private byte GetTemperatureUnitCommandIndex()
        {
            // Each candidate must pass four steps in order: set F, read F, set C, read C. Any
            // failure moves on to the next candidate, so a candidate whose reader always reports
            // the same unit cannot pass both checks.
            byte i = 0;
            while (i < GetTemperatureUnitCommands.Count)
            {
                // The set and get lists are indexed together, so candidate i pairs the i-th setter
                // with the i-th reader. The loop is bounded by the get list, and both lists have
                // three entries.
                var setResult = SetTemperatureUnitCommands[i](TemperatureUnit.F);
                if (!setResult.IsCorrect)
                {
                    i++;
                    continue;
                }

                var getResult = GetTemperatureUnitCommands[i]();
                if (!getResult.IsCorrect || getResult.Result != TemperatureUnit.F)
                {
                    i++;
                    continue;
                }

                // After a successful match the device is left in Celsius, because C is the last
                // unit written.
                setResult = SetTemperatureUnitCommands[i](TemperatureUnit.C);
                if (!setResult.IsCorrect)
                {
                    i++;
                    continue;
                }

                getResult = GetTemperatureUnitCommands[i]();
                if (!getResult.IsCorrect || getResult.Result != TemperatureUnit.C)
                {
                    i++;
                    continue;
                }

                // Issues one more unit query to fill the cache, which reads C when the device
                // keeps the unit just verified.
                currentUnit = GetTemperatureUnitCommands[i]().Result;
                return i;
            }

            return 255;
        }

        /// <summary>
        /// 获取当前温度获取指令Index（+out当前温度）
        /// </summary>
        private byte GetCurrentTemperatureCommandIndex(out Temperature currentTemperature)
        {
            // Starts empty so the caller can tell that no candidate answered.
            currentTemperature = Temperature.Empty;

            for (byte i = 0; i < GetCurrentTemperatureCommands.Count; i++)
            {
                var getCurrentResult = GetCurrentTemperatureCommands[i]();
                if (getCurrentResult.IsCorrect)
                {
                    currentTemperature = getCurrentResult.Result;
                    return i;
                }
            }

            return 255;
        }

        /// <summary>
        /// 获取设定温度获取指令Index（+in设定温度）
        /// </summary>
        private byte GetTargetTemperatureCommandIndex(Temperature targetTemperature)
        {
            // An empty temperature means no current reading was obtained, so no setpoint is
            // written and the stage reports 255.
            if (targetTemperature.IsEmpty())
                return 255;

            for (byte i = 0; i < SetTargetTemperatureCommands.Count; i++)
            {
                // Each candidate writes the setpoint and then verifies it, and the first candidate
                // reporting correct is chosen. The writers return Fault5000 when the read-back
                // differs from the rounded value; the SCPI writer also requires the output state
                // to be on. Example: a reading of 24.567 C is written as 24.57.
                var setResult = SetTargetTemperatureCommands[i](targetTemperature);
                if (setResult.IsCorrect)
                {
                    return i;
                }
            }

            return 255;
        }

        /// <summary>
        /// 获取控速指令Index
        /// </summary>
        private byte GetControlRateCommandIndex()
        {
            // A rate reader is accepted as soon as its reply parses, without checking the value.
            for (byte i = 0; i < GetScanRateCommands.Count; i++)
            {
                var result = GetScanRateCommands[i]();
                if (result.IsCorrect)
                {
                    return i;
                }
            }

            return 255;
        }

        /// <summary>
        /// 获取温度待机指令Index
        /// </summary>
        private byte GetStandbyCommandIndex()
        {
            // Only the SCPI status query is probed. Any other outcome chooses the non-SCPI
            // standby, which writes a setpoint instead.
            if (GetStandbyStatusSCPI().IsCorrect)
                return 1;
            else
                return 0;
        }

        #endregion

        #region 构造

        /// <summary>
        /// 构造函数——以串口通讯对象信息构造
        /// </summary>
        public UnknownTypeController(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
                : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // Every constructor ends in ConstructDefaultInfo, so name, retry and terminator
            // settings are the same however the link is supplied.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数——以串口通讯对象信息构造
        /// </summary>
        public UnknownTypeController(string serialPortName)
                : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // Uses the same 9600-baud, 8-bit, one-stop-bit, no-parity defaults that
            // ConstructDefaultInfo registers.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数——以上位机/控制器安装包的形式构造(限公共项目内使用)
        /// </summary>
        public UnknownTypeController(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数——以上位机/控制器安装包的形式构造(限公共项目内使用)
        /// </summary>
        public UnknownTypeController(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 默认设备及指令基本信息的建立
        /// </summary>
        protected void ConstructDefaultInfo()
        {
            //设置设备通讯设置项的默认值(在公共项目环境下上位机通讯设置未传入值时，则采用该项设置)
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));

            Name = "FlukeX";
            SN = string.Empty;
            Tag = new object();
            // The arguments are passed as given; their meaning is defined by the policy type.
            Policy = new iPolicy(2000, 1000, 1);
            //此处以一组指令返回的终止符作为判断，若存在多种分隔符格式，则使用集合
            CmdPostfixs = new char[] { '\r' };

            // Retry count and pause between retries, both applied by the base device.
            RetryCount = 3;
            RetryTimeSpan = 300;
        }
        #endregion

        #region 设备信息

        public iResponse<string> GetVersion()
        {
            // Uses versionCommandIndex as its loop counter, so every call probes from the first
            // entry again and overwrites the matched index. Returns the first reply that parses.
            for (versionCommandIndex = 0; versionCommandIndex < GetVersionCommands.Count; versionCommandIndex++)
            {
                var response = GetVersionCommands[versionCommandIndex]();
                if (response.IsCorrect)
                {
                    return response;
                }
            }

            // Reached when every candidate fails; the per-command results are not carried into
            // this response.
            return new iResponse<string>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Built anew on each access. The order defines the index numbers: 0 for the non-SCPI query
        /// and 1 for SCPI.
        /// </summary>
        private List<Func<iResponse<string>>> GetVersionCommands
        {
            get
            {
                return new List<Func<iResponse<string>>>
                {
                    new Func<iResponse<string>>(GetVersionNonSCPI),
                    new Func<iResponse<string>>(GetVersionSCPI)
                };
            }
        }

        /// <summary>
        /// 非SCPI指令获取设备固件版本
        /// </summary>
        public iResponse<string> GetVersionNonSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<string>((string returnValue, out string result, out iErrorCode errorCode) =>
            {
                result = string.Empty;
                errorCode = iErrorCode.Empty;
                // Non-SCPI replies must begin with "ver", and the version is the second
                // comma-separated field. Example: "ver.ABC,1.23" yields "1.23".
                if (!returnValue.StartsWith("ver"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                var strs = returnValue.Split(',');
                if (strs.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                result = strs[1];
                return true;
            });
            return OnExecute(analyzer, "*ver");
        }

        /// <summary>
        /// SCPI指令获取设备固件版本
        /// </summary>
        public iResponse<string> GetVersionSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<string>((string returnValue, out string result, out iErrorCode errorCode) =>
            {
                result = string.Empty;
                errorCode = iErrorCode.Empty;
                // Any reply containing a comma is accepted, and the last field is taken. Example:
                // "A,B,C,1.0" yields "1.0".
                if (!returnValue.Contains(","))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                result = returnValue.Split(',').LastOrDefault();
                return true;
            });
            return OnExecute(analyzer, "*IDN?");
        }
        #endregion

        #region 设备类型

        public iResponse<string> GetDevType()
        {
            // Also loops on versionCommandIndex, so a type query moves the stored version position
            // too.
            for (versionCommandIndex = 0; versionCommandIndex < GetDevTypeCommands.Count; versionCommandIndex++)
            {
                var response = GetDevTypeCommands[versionCommandIndex]();
                if (response.IsCorrect)
                {
                    return response;
                }
            }

            return new iResponse<string>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Same two-entry order as the version list: 0 is non-SCPI, 1 is SCPI.
        /// </summary>
        private List<Func<iResponse<string>>> GetDevTypeCommands
        {
            get
            {
                return new List<Func<iResponse<string>>>
                {
                    new Func<iResponse<string>>(GetDevTypeNonSCPI),
                    new Func<iResponse<string>>(GetDevTypeSCPI)
                };
            }
        }

        public iResponse<string> GetDevTypeNonSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<string>((string returnValue, out string result, out iErrorCode errorCode) =>
            {
                result = string.Empty;
                errorCode = iErrorCode.Empty;
                if (!returnValue.StartsWith("ver"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                var strs = returnValue.Split(',');
                if (strs.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                // Takes the first field and strips the prefix. Example: "ver.ABC,1.23" yields
                // "ABC"; a reply without a comma fails with Fault2001 even when it starts with
                // "ver".
                result = strs[0].Replace("ver.", "");
                return true;
            });
            return OnExecute(analyzer, "*ver");
        }

        public iResponse<string> GetDevTypeSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<string>((string returnValue, out string result, out iErrorCode errorCode) =>
            {
                result = string.Empty;
                errorCode = iErrorCode.Empty;
                if (!returnValue.Contains(","))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                var strs = returnValue.Split(',');
                // Needs at least three fields and returns the third. Example: "A,B,C,1.0" yields
                // "C", while "A,B" fails with Fault2001.
                if (strs.Count() < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                result = strs[2];
                return true;
            });
            return OnExecute(analyzer, "*IDN?");
        }
        #endregion

        #region 温度单位

        public iResponse SetTemperatureUnit(Unit unit)
        {
            // With the 255 sentinel nothing is sent to the device.
            if (temperatureUnitCommandIndex < SetTemperatureUnitCommands.Count)
            {
                var response = SetTemperatureUnitCommands[temperatureUnitCommandIndex](unit);
                // The cache changes only on success, so after a failed write currentUnit still
                // reflects the last confirmed unit.
                if (response.IsCorrect) currentUnit = unit;
                return response;
            }

            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Three entries in the same order as GetTemperatureUnitCommands: two non-SCPI spellings
        /// and one SCPI form.
        /// </summary>
        private List<Func<Unit, iResponse>> SetTemperatureUnitCommands
        {
            get
            {
                return new List<Func<Unit, iResponse>>
                {
                    new Func<Unit, iResponse>(SetTemperatureUnitNonSCPI1),
                    new Func<Unit, iResponse>(SetTemperatureUnitNonSCPI2),
                    new Func<Unit, iResponse>(SetTemperatureUnitSCPI)
                };
            }
        }

        /// <summary>
        /// 非SCPI指令设置设备温度单位
        /// </summary>
        /// <param name="unit">温度单位</param>
        private iResponse SetTemperatureUnitNonSCPI1(Unit unit)
        {
            var results = new List<iResult>();
            // Only Celsius and Fahrenheit are accepted; any other unit returns Fault4000 without
            // contacting the device.
            if (unit != TemperatureUnit.C && unit != TemperatureUnit.F)
                return new iResponse(results, iErrorCode.Fault4000);

            if (unit == TemperatureUnit.C)
            {
                // The two non-SCPI setters differ only in using "=" or a space between the command
                // letter and the unit.
                results.Add(ExetuteNonQuery("u=C"));
            }
            else if (unit == TemperatureUnit.F)
            {
                results.Add(ExetuteNonQuery("u=F"));
            }

            return new iResponse(results);
        }

        /// <summary>
        /// 非SCPI指令设置设备温度单位
        /// </summary>
        /// <param name="unit">温度单位</param>
        private iResponse SetTemperatureUnitNonSCPI2(Unit unit)
        {
            var results = new List<iResult>();
            if (unit != TemperatureUnit.C && unit != TemperatureUnit.F)
                return new iResponse(results, iErrorCode.Fault4000);

            if (unit == TemperatureUnit.C)
            {
                results.Add(ExetuteNonQuery("u C"));
            }
            else if (unit == TemperatureUnit.F)
            {
                results.Add(ExetuteNonQuery("u F"));
            }

            return new iResponse(results);
        }

        /// <summary>
        /// SCPI指令设置设备温度单位
        /// </summary>
        /// <param name="unit">温度单位</param>
        private iResponse SetTemperatureUnitSCPI(Unit unit)
        {
            var results = new List<iResult>();
            // Same unit check as the non-SCPI setters; the SCPI form sends the unit letter after
            // "UNIT:TEMP".
            if (unit != TemperatureUnit.C && unit != TemperatureUnit.F)
                return new iResponse(results, iErrorCode.Fault4000);

            if (unit == TemperatureUnit.C)
            {
                results.Add(ExetuteNonQuery("UNIT:TEMP C"));
            }
            else if (unit == TemperatureUnit.F)
            {
                results.Add(ExetuteNonQuery("UNIT:TEMP F"));
            }

            return new iResponse(results);
        }

        public iResponse<Unit> GetTemperatureUnit()
        {
            // Dispatches on the stored unit position; 255 gives Fault6000 without contacting the
            // device.
            if (temperatureUnitCommandIndex < GetTemperatureUnitCommands.Count)
            {
                return GetTemperatureUnitCommands[temperatureUnitCommandIndex]();
            }
            else
            {
                return new iResponse<Unit>(new List<iResult>(), iErrorCode.Fault6000);
            }
        }

        private List<Func<iResponse<Unit>>> GetTemperatureUnitCommands
        {
            get
            {
                return new List<Func<iResponse<Unit>>>
                {
                    new Func<iResponse<Unit>>(GetTemperatureUnitNonSCPI1),
                    new Func<iResponse<Unit>>(GetTemperatureUnitNonSCPI2),
                    new Func<iResponse<Unit>>(GetTemperatureUnitSCPI)
                };
            }
        }

        /// <summary>
        /// 非SCPI获取温度单位
        /// </summary>
        private iResponse<Unit> GetTemperatureUnitNonSCPI1()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<Unit>((string returnValue, out Unit result, out iErrorCode errorCode) =>
            {
                result = Unit.unknown;
                errorCode = iErrorCode.Empty;
                // The reply must start with "u:". C is tested before F, so a reply containing both
                // letters reads as Celsius.
                if (!returnValue.StartsWith("u:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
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
            });
            return OnExecute(analyzer, "u");
        }

        private iResponse<Unit> GetTemperatureUnitNonSCPI2()
        {
            // Both non-SCPI dialects share the same "u" query, so list positions 0 and 1 read the
            // unit identically.
            return GetTemperatureUnitNonSCPI1();
        }

        /// <summary>
        /// SCPI获取温度单位
        /// </summary>
        private iResponse<Unit> GetTemperatureUnitSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<Unit>((string returnValue, out Unit result, out iErrorCode errorCode) =>
            {
                result = Unit.unknown;
                errorCode = iErrorCode.Empty;
                // No prefix is required here. Any reply containing C reads as Celsius, otherwise
                // one containing F reads as Fahrenheit, and anything else gives Fault2003.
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
            });
            return OnExecute(analyzer, "UNIT:TEMP?");
        }
        #endregion

        #region 当前设定温度

        public iResponse SetTargetTemperature(Temperature targetT)
        {
            // Uses the setpoint position found during matching; the same position also selects the
            // read-back in GetCurrentSetTemperature.
            if (targetTemperatureCommandIndex < SetTargetTemperatureCommands.Count)
            {
                return SetTargetTemperatureCommands[targetTemperatureCommandIndex](targetT);
            }

            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        private List<Func<Temperature, iResponse>> SetTargetTemperatureCommands
        {
            get
            {
                return new List<Func<Temperature, iResponse>>
                {
                    new Func<Temperature, iResponse>(SetTargetTemperatureNonSCPI1),
                    new Func<Temperature, iResponse>(SetTargetTemperatureNonSCPI2),
                    new Func<Temperature, iResponse>(SetTargetTemperatureSCPI)
                };
            }
        }

        private iResponse SetTargetTemperatureNonSCPI1(Temperature targetT)
        {
            // Variants 1 and 2 differ only in the separator between "s" and the value, and both
            // verify with the same "s" query.
            return SetTargetTemperatureNonSCPI(targetT, "s=");
        }

        private iResponse SetTargetTemperatureNonSCPI2(Temperature targetT)
        {
            return SetTargetTemperatureNonSCPI(targetT, "s ");
        }

        /// <summary>
        /// 非SCPI指令设置目标温度
        /// </summary>
        /// <param name="targetT">目标温度</param>
        private iResponse SetTargetTemperatureNonSCPI(Temperature targetT, string command)
        {
            var results = new List<iResult>();
            if (Temperature.IsEmpty(targetT))
                return new iResponse(results, iErrorCode.Fault4000);

            var tempTarT = targetT;
            // Units other than C and F are converted to Celsius before sending, since the device
            // is only ever switched between those two.
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F)
            {
                tempTarT = targetT.ToUnit(TemperatureUnit.C);
            }

            //保证温度单位与控制器单位相同
            if (tempTarT.Unit != currentUnit)
            {
                // On success SetTemperatureUnit updates currentUnit, so a later call with the same
                // unit skips this step.
                SetTemperatureUnit(tempTarT.Unit);
            }

            //保证温度精度相同
            tempTarT.Value = iAnalyzer.Round(tempTarT.Value, 2);

            // Example: 25.456 C rounds to 25.46 and is sent as "s=25.46" by variant 1 or "s 25.46"
            // by variant 2.
            results.Add(ExetuteNonQuery(command + tempTarT.Value.ToString()));

            //确认设置是否成功-通过获取当前设定温度值
            var currentSetTemp = GetCurrentSetTemperatureNonSCPI1();
            // Read-back results are appended, so the returned response carries both the write and
            // the query exchanges.
            results.AddRange(currentSetTemp.Content);

            // Success requires the parsed read-back to equal the rounded target, unit included;
            // otherwise Fault5000 is returned together with all results.
            if (tempTarT == currentSetTemp.Result)
                return new iResponse(results);
            else
                return new iResponse(results, iErrorCode.Fault5000);
        }

        /// <summary>
        /// SCPI指令设置目标温度
        /// </summary>
        /// <param name="targetT">目标温度</param>
        private iResponse SetTargetTemperatureSCPI(Temperature targetT)
        {
            var results = new List<iResult>();
            if (Temperature.IsEmpty(targetT))
                return new iResponse(results, iErrorCode.Fault4000);

            var tempTarT = targetT;
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F)
            {
                tempTarT = targetT.ToUnit(TemperatureUnit.C);
            }

            //保证温度单位与控制器单位相同
            if (tempTarT.Unit != currentUnit)
            {
                SetTemperatureUnit(tempTarT.Unit);
            }

            //保证温度精度相同
            tempTarT.Value = iAnalyzer.Round(tempTarT.Value, 2);

            // Same conversion and rounding as the non-SCPI path. Example: 25.456 C is sent as
            // "SOUR:SPO 25.46".
            results.Add(ExetuteNonQuery("SOUR:SPO " + tempTarT.Value.ToString()));

            //控温前需使设备退出待机状态
            results.Add(ExetuteNonQuery("OUTP:STAT 1"));

            //确认设置是否成功-通过获取当前设定温度值，设备工作状态
            var currentSetTemp = GetCurrentSetTemperatureSCPI();
            // The output state is read to confirm the device left standby, but only the setpoint
            // query's results are appended.
            var workStatus = GetStandbyStatusSCPI();
            results.AddRange(currentSetTemp.Content);

            // Both conditions must hold: the read-back equals the target, and the output state
            // reads as on.
            if (tempTarT == currentSetTemp.Result && workStatus.Result)
                return new iResponse(results);
            else
                return new iResponse(results, iErrorCode.Fault5000);
        }


        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            // Indexed by targetTemperatureCommandIndex, so it reads back in the same dialect the
            // setpoint was written in.
            if (targetTemperatureCommandIndex < GetCurrentSetTemperatureCommands.Count)
            {
                return GetCurrentSetTemperatureCommands[targetTemperatureCommandIndex]();
            }
            else
            {
                return new iResponse<Temperature>(new List<iResult>(), iErrorCode.Fault6000);
            }
        }

        private List<Func<iResponse<Temperature>>> GetCurrentSetTemperatureCommands
        {
            get
            {
                return new List<Func<iResponse<Temperature>>>
                {
                    new Func<iResponse<Temperature>>(GetCurrentSetTemperatureNonSCPI1),
                    new Func<iResponse<Temperature>>(GetCurrentSetTemperatureNonSCPI2),
                    new Func<iResponse<Temperature>>(GetCurrentSetTemperatureSCPI)
                };
            }
        }

        /// <summary>
        /// 非SCPI指令方式获取当前设定温度
        /// </summary>
        private iResponse<Temperature> GetCurrentSetTemperatureNonSCPI1()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<Temperature>((string returnValue, out Temperature result, out iErrorCode errorCode) =>
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;
                // Example: "set: 25.46 C" loses the prefix and the unit letter and is trimmed to
                // "25.46", giving 25.46 Celsius. C is tested before F.
                if (!returnValue.StartsWith("set:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                var resultString = returnValue.Replace("set:", "");
                string valString = string.Empty;
                if (resultString.Contains("C"))
                {
                    valString = resultString.Replace("C", "").Trim();
                    result.Unit = TemperatureUnit.C;
                }
                else if (resultString.Contains("F"))
                {
                    valString = resultString.Replace("F", "").Trim();
                    result.Unit = TemperatureUnit.F;
                }

                double val = double.NaN;
                if (!DataConverter.ICStringToDouble(valString, out val))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }
                result.Value = val;
                return true;
            });

            return OnExecute(analyzer, "s");
        }

        private iResponse<Temperature> GetCurrentSetTemperatureNonSCPI2()
        {
            return GetCurrentSetTemperatureNonSCPI1();
        }

        /// <summary>
        /// SCPI指令方式获取当前设定温度
        /// </summary>
        private iResponse<Temperature> GetCurrentSetTemperatureSCPI()
        {
            //设置设定温度监视单位为与系统温度单位相同
            var analyzer = new AnalyseReturnValueHandler_Fluke<Temperature>(ParseSetTemperatureValue);
            // The reply is a bare number, and ParseSetTemperatureValue adds the unit from
            // currentUnit.
            return OnExecute(analyzer, "SOUR:SPO?");
        }
        #endregion

        #region 当前工作温度

        public iResponse<Temperature> GetCurrentTemperature()
        {
            // Two-entry list: 0 is the non-SCPI "t" query and 1 is SCPI. These positions are not
            // shared with the unit or setpoint lists.
            if (currentTemperatureCommandIndex < GetCurrentTemperatureCommands.Count)
            {
                return GetCurrentTemperatureCommands[currentTemperatureCommandIndex]();
            }
            else
            {
                return new iResponse<Temperature>(new List<iResult>(), iErrorCode.Fault6000);
            }
        }

        private List<Func<iResponse<Temperature>>> GetCurrentTemperatureCommands
        {
            get
            {
                return new List<Func<iResponse<Temperature>>>
                {
                    new Func<iResponse<Temperature>>(GetCurrentTemperatureNonSCPI),
                    new Func<iResponse<Temperature>>(GetCurrentTemperatureSCPI)
                };
            }
        }

        /// <summary>
        /// 非SCPI指令方式获取显示温度
        /// </summary>
        public iResponse<Temperature> GetCurrentTemperatureNonSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<Temperature>((string returnValue, out Temperature result, out iErrorCode errorCode) =>
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;
                // Same parsing as the setpoint reader, but with the "t:" prefix. Example: "t:
                // 24.90 C" gives 24.90 Celsius.
                if (!returnValue.StartsWith("t:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                var resultString = returnValue.Replace("t:", "");
                string valString = string.Empty;
                if (resultString.Contains("C"))
                {
                    valString = resultString.Replace("C", "").Trim();
                    result.Unit = TemperatureUnit.C;
                }
                else if (resultString.Contains("F"))
                {
                    valString = resultString.Replace("F", "").Trim();
                    result.Unit = TemperatureUnit.F;
                }

                double val = double.NaN;
                if (!DataConverter.ICStringToDouble(valString, out val))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }
                result.Value = val;
                return true;
            });

            return OnExecute(analyzer, "t");
        }

        /// <summary>
        /// SCPI指令方式获取显示温度
        /// </summary>
        public iResponse<Temperature> GetCurrentTemperatureSCPI()
        {
            //设置工作温度监视单位为与系统温度单位相同
            var analyzer = new AnalyseReturnValueHandler_Fluke<Temperature>(ParseCurrentTemperatureValue);
            // The reply carries no unit, so ParseCurrentTemperatureValue labels it from
            // currentUnit.
            return OnExecute(analyzer, "SOUR:SENS:DATA?");
        }
        #endregion

        #region 温度待机

        public iResponse Standby()
        {
            // 0 selects StandbyNonSCPI and 1 selects StandbySCPI; an unmatched index returns
            // Fault6000 without contacting the device.
            if (standbyCommandIndex < StandbyCommands.Count)
            {
                return StandbyCommands[standbyCommandIndex]();
            }
            else
            {
                return new iResponse<Temperature>(new List<iResult>(), iErrorCode.Fault6000);
            }
        }

        /// <summary>
        /// Built on each access, in the order 0 non-SCPI and 1 SCPI, which matches the values
        /// GetStandbyCommandIndex returns.
        /// </summary>
        private List<Func<iResponse>> StandbyCommands
        {
            get
            {
                return new List<Func<iResponse>>
                {
                    new Func<iResponse>(StandbyNonSCPI),
                    new Func<iResponse>(StandbySCPI)
                };
            }
        }

        public virtual iResponse StandbyNonSCPI()
        {
            // Non-SCPI dialects are put on standby by holding a 30 C setpoint through the normal
            // setpoint path. It therefore depends on targetTemperatureCommandIndex and returns
            // Fault6000 when that index is unmatched.
            return SetTargetTemperature(new Temperature(30.0, TemperatureUnit.C));
        }

        public virtual iResponse StandbySCPI()
        {
            var results = new List<iResult>();

            //工作温度，先开启再关闭加快设置完成时间
            results.Add(Execute("OUTP:STAT 1"));
            // Blocks the calling thread for 500 ms between the two writes.
            System.Threading.Thread.Sleep(500);

            //待机
            results.Add(Execute("OUTP:STAT 0"));

            return new iResponse(results);
        }

        public virtual iResponse<bool> GetStandbyStatusSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<bool>((string returnValue, out bool result, out iErrorCode errorCode) =>
            {
                result = false;
                errorCode = iErrorCode.Empty;
                // "0" is tested first, so a reply containing both digits reads as off; a reply
                // with neither digit gives Fault2003.
                if (returnValue.Contains("0"))
                {
                    result = false;
                }
                else if (returnValue.Contains("1"))
                {
                    result = true;
                }
                else
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }
                return true;
            });
            return OnExecute(analyzer, "OUTP:STAT?");
        }
        #endregion

        #region IFlukeTemperatureControllerScanRate

        public iResponse SetScanFunction(bool isOpen)
        {
            // Sent directly without any index lookup, so the same non-SCPI text is used whatever
            // dialect was matched.
            var sc = isOpen ? "sc=on" : "sc=of";
            return new iResponse(new List<iResult> { Execute(sc) });
        }

        public iResponse SetScanRate(Temperature targetT)
        {
            // Set and get rate commands share controlRateCommandIndex: 0 is non-SCPI and 1 is
            // SCPI.
            if (controlRateCommandIndex < SetScanRateCommands.Count)
            {
                return SetScanRateCommands[controlRateCommandIndex](targetT);
            }

            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Same order as GetScanRateCommands, so a reader matched at position i pairs with the
        /// writer at position i.
        /// </summary>
        private List<Func<Temperature, iResponse>> SetScanRateCommands
        {
            get
            {
                return new List<Func<Temperature, iResponse>>
                {
                    new Func<Temperature, iResponse>(SetScanRateNonSCPI),
                    new Func<Temperature, iResponse>(SetScanRateSCPI)
                };
            }
        }

        /// <summary>
        /// 非SCPI指令设置控速
        /// </summary>
        /// <param name="targetT">控速</param>
        public iResponse SetScanRateNonSCPI(Temperature targetT)
        {
            var results = new List<iResult>();
            if (Temperature.IsEmpty(targetT))
                return new iResponse(results, iErrorCode.Fault4000);

            var tempTarT = targetT;
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F)
            {
                // Rates are converted with ToUnit_Span, whereas setpoints use ToUnit.
                tempTarT = targetT.ToUnit_Span(TemperatureUnit.C);
            }

            //保证精度相同
            tempTarT.Value = iAnalyzer.Round(tempTarT.Value, 3);

            //保证温度单位相同
            SetTemperatureUnit(tempTarT.Unit);

            // Example: 0.12345 C rounds to 0.123 and is sent after "sr=", formatted by
            // DoubleToICString. Unlike the setpoint writers, the unit is switched on every call,
            // not only when it differs from currentUnit.
            results.Add(Execute("sr=" + DataConverter.DoubleToICString(tempTarT.Value)));

            //确认控速是否设置成功
            var currentSetTemp = GetScanRateNonSCPI();
            results.AddRange(currentSetTemp.Content);

            // Verification compares both value and unit from the "sr" read-back; a mismatch gives
            // Fault5000.
            if (tempTarT == currentSetTemp.Result)
                return new iResponse(results);
            else
                return new iResponse(results, iErrorCode.Fault5000);
        }

        /// <summary>
        /// SCPI指令设置控速
        /// </summary>
        /// <param name="targetT">控速</param>
        public iResponse SetScanRateSCPI(Temperature targetT)
        {
            var results = new List<iResult>();
            if (Temperature.IsEmpty(targetT))
                return new iResponse(results, iErrorCode.Fault4000);

            var tempTarT = targetT;
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F)
            {
                tempTarT = targetT.ToUnit_Span(TemperatureUnit.C);
            }

            //保证精度相同
            tempTarT.Value = iAnalyzer.Round(tempTarT.Value, 3);

            //保证温度单位相同
            SetTemperatureUnit(tempTarT.Unit);

            // Same rounding as the non-SCPI path; the value is sent after "SOUR:RATE".
            results.Add(Execute("SOUR:RATE " + DataConverter.DoubleToICString(tempTarT.Value)));

            //确认控速是否设置成功
            var currentSetTemp = GetScanRateSCPI();
            results.AddRange(currentSetTemp.Content);

            // The read-back takes its unit from GetTemperatureUnit, so this comparison also
            // depends on temperatureUnitCommandIndex.
            if (tempTarT == currentSetTemp.Result)
                return new iResponse(results);
            else
                return new iResponse(results, iErrorCode.Fault5000);
        }


        public iResponse<Temperature> GetScanRate()
        {
            // Dispatches on controlRateCommandIndex, which AutoMatchCommandIndex sets from the
            // first reader in this list that answers.
            if (controlRateCommandIndex < GetScanRateCommands.Count)
            {
                return GetScanRateCommands[controlRateCommandIndex]();
            }
            else
            {
                return new iResponse<Temperature>(new List<iResult>(), iErrorCode.Fault6000);
            }
        }

        private List<Func<iResponse<Temperature>>> GetScanRateCommands
        {
            get
            {
                return new List<Func<iResponse<Temperature>>>
                {
                    new Func<iResponse<Temperature>>(GetScanRateNonSCPI),
                    new Func<iResponse<Temperature>>(GetScanRateSCPI)
                };
            }
        }

        /// <summary>
        /// 非SCPI指令读取控速
        /// </summary>
        public iResponse<Temperature> GetScanRateNonSCPI()
        {
            var analyzer = new AnalyseReturnValueHandler_Fluke<Temperature>((string returnValue, out Temperature result, out iErrorCode errorCode) =>
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;
                // Example: "srat: 0.5 C" trims to "0.5 C", sets Celsius and parses the first
                // space-separated token, "0.5". A reply without a unit letter keeps the unit from
                // Temperature.Empty.
                if (!returnValue.StartsWith("srat:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                var resultString = returnValue.Replace("srat:", "").Trim();

                if (resultString.Contains("C"))
                {
                    result.Unit = TemperatureUnit.C;
                }
                else if (resultString.Contains("F"))
                {
                    result.Unit = TemperatureUnit.F;
                }

                var valString = resultString.Split(' ');
                double val = double.NaN;
                if (valString.Count() == 0 || !DataConverter.ICStringToDouble(valString[0], out val))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }
                result.Value = val;
                return true;
            });

            return OnExecute(analyzer, "sr");
        }

        /// <summary>
        /// SCPI指令方式读取控速
        /// </summary>
        public iResponse<Temperature> GetScanRateSCPI()
        {
            var results = new List<iResult>();
            // The SCPI rate reply is a bare number and is parsed here as a double; the unit comes
            // from a separate query below.
            var analyzer = new AnalyseReturnValueHandler_Fluke<double>((string returnValue, out double result, out iErrorCode errorCode) =>
            {
                result = double.NaN;
                errorCode = iErrorCode.Empty;
                var resultString = returnValue.Trim();

                double val = double.NaN;
                if (!DataConverter.ICStringToDouble(resultString, out val))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                result = val;
                return true;
            });

            //获取控速值，获取单位
            iResponse<double> retDouble = OnExecute(analyzer, "SOUR:RATE?");
            // Results from both queries are accumulated, so a failure at either step returns the
            // exchanges so far along with that step's error code.
            results.AddRange(retDouble.Content);
            if (!retDouble.IsCorrect) return new iResponse<Temperature>(results, retDouble.ErrorCode);
            // Dispatches on temperatureUnitCommandIndex, so an unmatched unit index makes this
            // fail with Fault6000 even after the rate was read.
            var retUnit = GetTemperatureUnit();
            results.AddRange(retUnit.Content);
            if (!retUnit.IsCorrect) return new iResponse<Temperature>(results, retUnit.ErrorCode);
            // Combines the two reads; for example, 0.5 with unit C gives a rate of 0.5 Celsius.
            return new iResponse<Temperature>(results, new Temperature(retDouble.Result, retUnit.Result));
        }
        #endregion

        public override void Initialize()
        {
            // Adds nothing to the base initialization, and the command indices are not reset here.
            base.Initialize();
        }


        public override bool IsExist()
        {
            // The device counts as present when either version query answers; the call also
            // overwrites versionCommandIndex through GetVersion.
            var result = GetVersion();
            if (result.IsCorrect)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Parser for the SCPI setpoint query. After trimming, the reply must be a bare number.
        /// </summary>
        private bool ParseSetTemperatureValue(string returnValue, out Temperature result, out iErrorCode errorCode)
        {
            result = Temperature.Empty;
            errorCode = iErrorCode.Empty;

            // Example: a reply of " 25.46 " with currentUnit F yields 25.46 Fahrenheit.
            var val = returnValue.Trim();
            double doubleVal = double.NaN;
            if (!DataConverter.ICStringToDouble(val, out doubleVal))
            {
                errorCode = iErrorCode.Fault2003;
                return false;
            }

            // When no unit is cached, another query is sent from inside the parser. Its Result is
            // stored as returned, and if the unit still reports empty the value is labelled
            // Celsius below.
            if (currentUnit.IsEmpty())
            {
                currentUnit = GetTemperatureUnit().Result;
            }

            Unit unit = currentUnit.IsEmpty() ? TemperatureUnit.C : currentUnit;
            result = new Temperature(doubleVal, unit);

            return true;
        }

        /// <summary>
        /// Parser for the SCPI current-temperature query. Unlike the setpoint parser, it extracts
        /// the first decimal number with a regex, so text around the number is tolerated.
        /// </summary>
        private bool ParseCurrentTemperatureValue(string returnValue, out Temperature result, out iErrorCode errorCode)
        {
            result = Temperature.Empty;
            errorCode = iErrorCode.Empty;

            // Null or empty replies fail with Fault2002 before any unit query is made.
            if (string.IsNullOrEmpty(returnValue))
            {
                errorCode = iErrorCode.Fault2002;
                return false;
            }

            if (currentUnit.IsEmpty())
            {
                currentUnit = GetTemperatureUnit().Result;
            }

            result.Unit = currentUnit.IsEmpty() ? TemperatureUnit.C : currentUnit;

            double val = double.NaN;
            // The pattern needs a literal decimal point, with optional leading signs and optional
            // digits on either side. Example: "+24.903" matches in full, while "25" has no point,
            // does not match, and gives Fault2003.
            var match = Regex.Match(returnValue, @"\+*\-*\d*\.\d*");
            if (!match.Success || !DataConverter.ICStringToDouble(match.Value, out val))
            {
                errorCode = iErrorCode.Fault2003;
                return false;
            }

            // The unit was assigned before parsing, so the result carries it once the value is
            // filled.
            result.Value = val;

            return true;
        }
    }
}
