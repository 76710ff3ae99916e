/*
 * Drives a multimeter-style instrument over a text command link. Most public methods build one
 * command string, send it through the inherited OnExecute or OnExecuteCheckError, and turn the
 * reply text into a typed iResponse. Queries give OnExecute a parsing delegate that receives the
 * reply as a string array and returns false when the text cannot be read. Every constructor calls
 * ConstructDefaultInfo, which sets the line terminator, default policy, retry settings and
 * connection encoding that all later calls share. Channel configurations and readings travel
 * either as JSON, whose type names are rewritten by ConvertToXmasTypeName and then filtered by
 * DMMDataBinder, or as Base64 protobuf data checked by a CRC. Unit IDs are translated in both
 * directions by GetUnitByID and GetUnitID.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.Interface;
using System.IO;
using Selbera.IO.USB;
using Newtonsoft.Json;
using Selbera.Comm.Devices.DMM.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using ProtoBuf;
using Selbera.Domain.Electricity;
using Selbera.Domain.Percent;
using Selbera.Comm.Data.Common;
using System.Text.RegularExpressions;
using System.Linq;

namespace Selbera.Comm.Devices.DMM.Base
{
    /// <summary>
    /// Device class for the meter. The shared state used by every command (Name, SN, Tag,
    /// CmdPostfixs, Policy, RetryCount, RetryTimeSpan, IsSupportECHO and the CommInstance settings)
    /// is held in the base class and filled in by ConstructDefaultInfo. Any constructor added here
    /// must also call that method, or commands will run with the base class defaults.
    /// </summary>
    [Serializable]
    public class DMMBase : SCPI_ECHO_BaseDevice , IResettable,
                                                  IVersionStringReadable,
                                                  ISerialNumberModifiable,
                                                  IDevTypeModifiable,
                                                  IKeyboardLockable,
                                                  ISystemDateTimeModifiable                                                 
                                                  
    {


        #region 构造方法
        /// <summary>
        /// Network constructor. isConnectionOriented goes to the base unchanged, and the shared DMM
        /// defaults are applied afterwards.
        /// </summary>
        public DMMBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // This runs after the base constructor, so its values replace whatever the base chose.
            // A subclass override of ConstructDefaultInfo runs here, before the subclass's own
            // constructor body.
            ConstructDefaultInfo();
        }

        public DMMBase(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with explicit line settings. ConstructDefaultInfo then registers its
        /// own default serial settings through SetDefaultDeviceCommSettings.
        /// </summary>
        public DMMBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) 
            :base(serialPortName,baudrate,databits,stopBits,parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor that takes only a port name. It supplies the same line settings that
        /// ConstructDefaultInfo registers: 9600 baud, 8 data bits, two stop bits, no parity.
        /// </summary>
        public DMMBase(string serialPortName):base(serialPortName,new DefaultDeviceCommSettings(true,true,true,9600,8,StopBits.Two,Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// USB constructor. vid, pid and location are passed to the base as given; GetUSB_Location
        /// can supply location strings for this meter.
        /// </summary>
        public DMMBase(ushort vid, ushort pid, string location) : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        public DMMBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DMMBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        /// <summary>
        /// 设置默认的通讯参数、命令结束符和执行策略
        /// </summary>
        protected virtual void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, two stop bits and no parity as the default serial
            // settings. The three leading flags are passed to DefaultDeviceCommSettings as given.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings (true, true, true, 9600, 8, StopBits.Two, Parity.None));
            // Placeholder name and empty SN. They stay in place until GetName or GetSN gets a
            // correct reply and overwrites them.
            base.Name = "DMM";
            base.SN = string.Empty;
            base.Tag = new object();

            // Every reply is taken to end at '\n'. The same array becomes the default policy's
            // terminator set, and the per-call policies built elsewhere copy it through
            // this.Policy.Eof, so replacing it here changes framing for every command.
            base.CmdPostfixs = new char[] { '\n' };
            // Default policy for OnExecute calls that pass none: 2000, 100, 1 plus the
            // terminators. InnerGetInt32, InnerGetDouble and several setters build their own
            // policies, often with 5000 or 3000 as the first argument.
            base.Policy = new iPolicy(2000, 100, 1, base.CmdPostfixs);

            // No retries by default. OnExecuteCheckError2 sets RetryCount to 3 when it runs and
            // does not restore it, so later calls on the same object see 3.
            this.RetryCount = 0;   //重试次数
            this.RetryTimeSpan = 300;  //重试间隔时间          

            // Commands and replies are encoded as UTF-8. The write buffer is set to 409600 bytes
            // before the edited Settings object is handed back through SetCommSettings.
            CommInstance.Settings.Encoding = Encoding.UTF8;
            CommInstance.Settings.WriteBufferSize = 409600;
            CommInstance.SetCommSettings(CommInstance.Settings);            
        }


        /// <summary>
        /// Case-insensitive substring test, so "dmm 1.2" and "XDMM" both pass. ToUpper uses the
        /// current culture, and a null argument throws.
        /// </summary>
        private bool isDMM(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("DMM")) return true; else return false;
        }
        /// <summary>
        /// Raw string query. The commands go straight to the inherited OnExecute without a parsing
        /// delegate or a custom policy.
        /// </summary>
        private iResponse<string> InnerGetString(params string[] cmd)
        {
            return OnExecute(cmd);
        }
        /// <summary>
        /// Integer query with a 5000 policy. An empty first reply gives 0 and false. Any other text
        /// goes to Convert.ToInt32, so a value such as "12" gives 12, while text such as "1.5" or
        /// "ON" throws instead of returning false.
        /// </summary>
        private iResponse<int> InnerGetInt32(params string[] cmd)
        {
            AnalyseReturnValueHandler<int> handle = delegate(string[] returnValue, out int result)
            {
                if (returnValue[0].Length > 0)
                {
                    result = Convert.ToInt32(returnValue[0]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            // Per-call policy: 5000, 100, 1, and the same '\n' terminators as the default policy.
            iPolicy policy = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute<int>(handle, policy, cmd);
        }
        /// <summary>
        /// Floating-point query with a 5000 policy. An empty first reply gives 0 and false;
        /// otherwise the text is converted by DataConverter.ICStringToDouble.
        /// </summary>
        private iResponse<double> InnerGetDouble(params string[] cmd)
        {
            AnalyseReturnValueHandler<double> handle = delegate(string[] returnValue, out double result)
            {
                if (returnValue[0].Length > 0)
                {
                    DataConverter.ICStringToDouble(returnValue[0], out result);
                    return true;
                }
                else
                {
                    result = 0.0f;
                    return false;
                }
            };
            iPolicy policy = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return OnExecute<double>(handle, policy, cmd);
        }

        /// <summary>
        /// Version query that succeeds only when the parsed iVersion's Prefix contains "DMM",
        /// ignoring case. IsExist applies the same DMM check to the raw reply of GetVersion.
        /// </summary>
        private iResponse<iVersion> InnerGetiVersion(string cmd)
        {
            AnalyseReturnValueHandler<iVersion> handle = delegate(string[] returnValue, out iVersion result)
            {
                // The first reply element is converted by iAnalyzer.SELVENOVersionToiVersion;
                // result is set before the prefix test, so it is filled in even when the handler
                // returns false.
                result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                if (isDMM(result.Prefix)) return true;
                else return false;
            };
            return OnExecute<iVersion>(handle, cmd);
        }

        /// <summary>
        /// Maps the instrument's on/off wording onto OpenCloseState. "1", "ON" and "RUNNING" (any
        /// case) give Close; "0", "OFF" and "EXITED" give Open. Anything else gives Unkonwn and
        /// false. Across this class, Close stands for on or enabled and Open for off.
        /// </summary>
        private iResponse<OpenCloseState> InnerGetOpenCloseState(string cmd)
        {
            AnalyseReturnValueHandler<OpenCloseState> handle = delegate(string[] returnValue, out OpenCloseState result)
            {
                if (returnValue[0].Equals("1") || returnValue[0].ToUpper().Equals("ON") || returnValue[0].ToUpper().Equals("RUNNING"))
                {
                    // Close is the "on" side, so a reply of "running" yields Close with success.
                    result = OpenCloseState.Close;
                    return true;
                }
                else if (returnValue[0].Equals("0") || returnValue[0].ToUpper().Equals("OFF") || returnValue[0].ToUpper().Equals("EXITED"))
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                else
                {
                    result = OpenCloseState.Unkonwn;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(handle, cmd);
        }

        /// <summary>
        /// Serializes the object to JSON for the JSON command family. Null properties are left out,
        /// and TypeNameHandling.All writes a $type entry on every object and collection. The
        /// device-side type names in replies are mapped back by ConvertToXmasTypeName.
        /// </summary>
        private string SetDMMData<T>(T t) where T :class
        {
            JsonSerializerSettings Settings = new JsonSerializerSettings();
            Settings.NullValueHandling = NullValueHandling.Ignore;
            // All, not Auto: every nested object carries its type name, so the instrument can tell
            // channel subclasses apart even when the declared type is a base class.
            Settings.TypeNameHandling = TypeNameHandling.All;
            string str= JsonConvert.SerializeObject(t,Settings);
            return str;
        }

        /// <summary>
        /// 获取数据接口
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private iResponse<T> GetDMMData<T>(string cmd) where T :class
        {
            // Generic JSON query used for channel configuration and scan information. An empty
            // reply array gives default(T) and false. Otherwise the first element is rewritten by
            // ConvertToXmasTypeName, deserialized with DMMDataBinder, and reported as success even
            // if the deserializer returned null.
            AnalyseReturnValueHandler<T> handle = delegate(string[] returnValue, out T result)
            {
                result = default(T);
                if (returnValue.Length != 0)
                {
                    JsonSerializerSettings Settings = new JsonSerializerSettings();
                    Settings.NullValueHandling = NullValueHandling.Ignore;
                    // Auto reads $type only where it appears in the JSON, and the binder below
                    // decides whether that type may be created at all.
                    Settings.TypeNameHandling = TypeNameHandling.Auto;
                    // A binder rejection throws JsonSerializationException from inside this
                    // handler instead of making it return false.
                    Settings.SerializationBinder = new DMMDataBinder();
                    result = JsonConvert.DeserializeObject<T>(ConvertToXmasTypeName(returnValue[0]), Settings);
                    return true;
                }
                else return false;

            };
            return OnExecute<T>(handle, cmd);
        }

        /// <summary>
        /// Rewrites device-side type names in a JSON reply into the local data types so that $type
        /// entries can be resolved. For example, "DMM.Module.Channels.DI.DIReading,
        /// DMM.Module.Channels" becomes the DIReading type of the local DMM.Data namespace and
        /// assembly; text outside such matches is left as it is.
        /// </summary>
        private string ConvertToXmasTypeName(string tauJson)
        {
            // Group 2 captures the bare class name, \w+, which is the only part kept in the
            // replacement.
            string key = @"(DMM.Module.Channels.DI.)(\w+)(, DMM.Module.Channels)";
            Regex RE = new Regex(key, RegexOptions.Compiled);
            // The Regex is built on every call, with RegexOptions.Compiled, each time a JSON reply
            // is converted.
            return RE.Replace(tauJson, "Selbera.Comm.Devices.DMM.Data.$2,Selbera.Comm.Devices.DMM");
        }

        /// <summary>
        /// 仪器回复中的 $type 只能指向 ConvertToXmasTypeName 映射到的 DMM 数据类型（或这些类型、基元类型的 List），其他类型一律拒绝创建
        /// </summary>
        private sealed class DMMDataBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            /// <summary>
            /// Type names from the reply are first resolved by the default binder, then accepted
            /// only if IsDMMData approves the result. Any other type raises
            /// JsonSerializationException, naming the rejected type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = base.BindToType(assemblyName, typeName);
                if (IsDMMData(type)) return type;
                throw new JsonSerializationException(string.Format("Type '{0}' is not a DMM data type.", typeName));
            }

            /// <summary>
            /// Accepts a type when it sits in the same assembly and namespace as DIClassName, or
            /// when it is List&lt;T&gt; and T is primitive or accepted in turn. For example,
            /// List&lt;List&lt;DIReading&gt;&gt; passes through two levels of recursion.
            /// List&lt;string&gt; is refused because string is not a primitive.
            /// </summary>
            private static bool IsDMMData(Type type)
            {
                // Only List<> is unwrapped here. Arrays, dictionaries and other generic
                // collections fall through to the namespace test, which they fail.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type item = type.GetGenericArguments()[0];
                    return item.IsPrimitive || IsDMMData(item);
                }
                return type.Assembly == typeof(DIClassName).Assembly && type.Namespace == typeof(DIClassName).Namespace;
            }
        }

        /// <summary>
        /// Maps the instrument's numeric unit code to a Unit. Text that is not an integer, and
        /// integers not in the table, return false and leave unit as Unit.unknown. For example,
        /// "1240" gives VoltageUnit.V and true, and "1234" gives false.
        /// </summary>
        public bool GetUnitByID(string unitID, out Unit unit)
        {
            unit = Unit.unknown;
            int id;
            // int.TryParse rejects null, empty text and values outside the int range, so none of
            // these throw.
            if (!int.TryParse(unitID, out id)) return false;
            else
            {
                // Order is not significant: every code appears once, and kOhm is 1284 while MOhm
                // is 1283.
                if (id == 1000) unit = TemperatureUnit.K;
                else if (id == 1001) unit = TemperatureUnit.C;
                else if (id == 1002) unit = TemperatureUnit.F;
                else if (id == 1003) unit = TemperatureUnit.R;
                else if (id == 999) unit = TemperatureUnit.Re;
                else if (id == 1209) unit = CurrentUnit.A;
                else if (id == 1211) unit = CurrentUnit.mA;
                else if (id == 1212) unit = CurrentUnit.uA;
                else if (id == 1240) unit = VoltageUnit.V;
                else if (id == 1241) unit = VoltageUnit.MV;
                else if (id == 1243) unit = VoltageUnit.mV;
                else if (id == 1281) unit = ResistanceUnit.Ohm;
                else if (id == 1284) unit = ResistanceUnit.kOhm;
                else if (id == 1283) unit = ResistanceUnit.MOhm;
                else if (id == 1342) unit = PercentUnit.Percent;
                else if (id == 32767) unit = Unit.unknown;
                else return false;
                // 32767 falls through to here with unit already Unit.unknown, so an explicit
                // "unknown" code counts as a successful parse.
                return true;
            }
        }

        /// <summary>
        /// Inverse of GetUnitByID for the same fifteen units. Any other unit, including
        /// Unit.unknown, gives "32767", which GetUnitByID reads back as Unit.unknown with success.
        /// SetTemperatureUnit sends whatever this returns.
        /// </summary>
        public static string GetUnitID(Unit unit)
        {
            if (unit == TemperatureUnit.K)
            {
                return "1000";
            }
            else if (unit == TemperatureUnit.C)
            {
                return "1001";
            }
            else if (unit == TemperatureUnit.F)
            {
                return "1002";
            }
            else if (unit == TemperatureUnit.R)
            {
                return "1003";
            }
            else if (unit == TemperatureUnit.Re)
            {
                return "999";
            }
            else if (unit == CurrentUnit.A)
            {
                return "1209";
            }
            else if (unit == CurrentUnit.mA)
            {
                return "1211";
            }
            else if (unit == CurrentUnit.uA)
            {
                return "1212";
            }
            else if (unit == VoltageUnit.V)
            {
                return "1240";
            }
            else if (unit == VoltageUnit.MV)
            {
                return "1241";
            }
            else if (unit == VoltageUnit.mV)
            {
                return "1243";
            }
            else if (unit == ResistanceUnit.Ohm)
            {
                return "1281";
            }
            else if (unit == ResistanceUnit.MOhm)
            {
                return "1283";
            }
            else if (unit == ResistanceUnit.kOhm)
            {
                return "1284";
            }
            else if (unit == PercentUnit.Percent)
            {
                return "1342";
            }
            else
            {
                // Catch-all code; it also covers units that GetUnitByID never produces.
                return "32767";
            }
        }

        /// <summary>
        /// 执行命令到仪器上，并检查其是否出错
        /// </summary>
        /// <param name="policy"></param>
        /// <param name="commands"></param>
        /// <returns></returns>
        private iResponse OnExecuteCheckError2(iPolicy policy, params string[] commands)
        {
            // Set-and-verify loop used for slow operations (ConnectWifiToHotspot,
            // SetChannelConfig). It holds ExecuteLock for the whole run, so other commands on this
            // object that take ExecuteLock wait until it ends. Each attempt clears errors, drains
            // pending input, sends the commands, waits 5000 ms and asks ERR(policy) for the error
            // state. The policy argument is used only for that error query.
            lock (this.ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                int count = 0;
                // Overwrites the shared retry count. Because the loop stops once count exceeds 3,
                // there are up to four attempts.
                this.RetryCount = 3;
                while (true)
                {
                    //发送清除错误队列命令
                    iResponse response1 = this.CLS();
                    // Results of every step in every attempt are gathered, so a failed run still
                    // returns the full history next to the last error code.
                    results.AddRange(response1.Content);
                    Thread.Sleep(50);
                    //读取缓存区数据
                    iResult readResult = this.ExecuteScalar();
                    results.Add(readResult);
                    Thread.Sleep(50);
                    //发送命令
                    readResult = this.ExetuteNonQuery(commands);
                    results.Add(readResult);
                    Thread.Sleep(5000);
                    //查询错误信息
                    response1 = this.ERR(policy);
                    results.AddRange(response1.Content);
                    if (response1.IsCorrect) return new iResponse(results);
                    else errorCode = response1.ErrorCode;
                    count++;
                    // count is raised before this test. After attempts 1 to 3 the loop sleeps
                    // RetryTimeSpan (300 ms by default) and tries again; after attempt 4 it
                    // breaks. The worst case blocks for about 4 × 5100 ms + 3 × 300 ms ≈ 21.3 s,
                    // plus communication time.
                    if (count > this.RetryCount)
                    {
                        break;
                    }
                    Thread.Sleep(this.RetryTimeSpan);
                }
                // Reached only after every attempt failed; the error code is the one from the last
                // ERR query.
                return new iResponse(results, errorCode);
            }
        }

        public override void Initialize()
        {
            // Probe that asks whether the instrument supports echo mode. A reply such as
            // "255:F:OVER:ECHO" splits into four parts, with "F" and "OVER" in the middle and
            // "ECHO" in the last part, and switches IsSupportECHO on. Any other reply, or a failed
            // call, leaves the flag unchanged; this method never sets it to false.
            string cmd = "255:R:OVER";
            iResponse<string> response = this.InnerGetString(cmd);
            //判断是否返回正确
            if (response.IsCorrect)
            {
                string[] strs = response.Result.Split(':');
                // At least four colon-separated parts are needed before strs[3] can be read; a
                // shorter reply leaves the flag unchanged.
                if (strs.Length > 3)
                {
                    if (strs[1] == "F" && strs[2] == "OVER")
                    {
                        if (strs[3].Contains("ECHO"))
                        {
                            base.IsSupportECHO = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否存在指定的的仪器
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {            
            // Presence check: the device counts as present only when GetVersion answers correctly
            // and the text contains "DMM", ignoring case. A timeout and a non-DMM reply both give
            // false.
            iResponse<string> response = this.GetVersion();
            if (response.IsCorrect)
            {
                if (isDMM(response.Result)) return true;
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 获取仪器的名称
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            // Asks for the model with DIAGnostic:MODel? and caches the answer in Name. On failure
            // it returns an empty string and keeps the previous Name.
            iResponse<string> response = this.GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            else return string.Empty;
        }

        /// <summary>
        /// 获取仪器的SN
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            // Reads the serial number through GetSerialNumber and caches it in SN. A failed query
            // returns an empty string and leaves SN as it was.
            iResponse<string> response = this.GetSerialNumber();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            else return string.Empty;
        }
        #region iResettable命令
        /// <summary>
        /// 清除状态寄存器值
        /// </summary>
        /// <returns></returns>
        public iResponse ClearRegister()
        {
            // Sends *CLS without querying the error state afterwards, and returns a response that
            // wraps only the send result.
            List<iResult> originalResults = new List<iResult>();
            iResult res2 = this.ExetuteNonQuery(new string[] { "*CLS" });
            originalResults.Add(res2);
            return new iResponse(originalResults);
        }

        /// <summary>
        /// 获取可以标记ESR的事件寄存器
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetCanMakeEnableRegisterValue()
        {
            // Returns the *ESE? reply parsed as an integer through the 5000 policy of
            // InnerGetInt32.
            string cmd = "*ESE?";
            return this.InnerGetInt32(cmd);
        }

        /// <summary>
        /// 设置可以标记ESR的事件寄存器
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public iResponse SetCanMakeEnableRegisterValue(int val)
        {
            // The value is formatted in decimal, for example 32 becomes "*ESE 32". Range checks
            // are left to the instrument's error reply.
            string cmd = string.Format("*ESE {0}", val);
            return this.OnExecuteCheckError(new string[] { cmd});
        }

        /// <summary>
        /// 获取事件状态寄存器值
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetEnableRegisterValue()
        {
            string cmd = "*ESR?";
            return this.InnerGetInt32(cmd);
        }
        /// <summary>
        /// 获取仪器的识别号
        /// </summary>
        /// <returns></returns>
        public iResponse<List<string>> GetInstrumentIdentify()
        {
            // Splits the *IDN? reply on commas into its fields, in order. String.Split always
            // yields at least one element, so an empty reply gives a list holding one empty
            // string.
            string cmd = "*IDN?";
            AnalyseReturnValueHandler<List<string>> handle = delegate(string[] returnvalue, out List<string> result)
            {
                 result = new List<string>();
                string[] strs = returnvalue[0].Split(new char[]{','});
                if(strs.Length!=0)
                {
                    foreach(var item in strs)
                    {
                       result.Add(item);
                    }
                     return true;
                }
                else return false;
            };
            return this.OnExecute<List<string>>(handle, cmd);
        }

        /// <summary>
        /// 命令指示操作完成
        /// </summary>
        /// <returns></returns>
        public iResponse SetOperationComplete()
        {
            // Sets the operation-complete flag through the error-checked path. The query form,
            // GetOperationComplete, goes through InnerGetInt32.
            string cmd = "*OPC";
            return this.OnExecuteCheckError(new string[] {cmd});
        }

        /// <summary>
        /// 查询是否完全执行
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetOperationComplete()
        {
            string cmd = "*OPC?";
            return this.InnerGetInt32(cmd);
        }

        /// <summary>
        /// 重置所有设置为出厂默认值
        /// </summary>
        /// <returns></returns>
        public iResponse ProgramReset()
        {
            // Error-checked reset. Reset sends the same *RST without an error query.
            string cmd = "*RST";
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 设置可使STB标记事件寄存器
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public iResponse SetCanMakeStatusByteValue(int val)
        {
            // Formats the value in decimal into *SRE, for example 16 becomes "*SRE 16".
            string cmd = string.Format("*SRE {0}",val);
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 获取能使STB标记事件寄存器的值
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetCanMakeStatusByteValue()
        {
            string cmd = "*SRE?";
            return this.InnerGetInt32(cmd);
        }

        /// <summary>
        ///  返回狀態字節寄存器的值
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetStatusByteValue()
        {
            string cmd = "*STB?";
            return this.InnerGetInt32(cmd);
        }

        /// <summary>
        /// 指示下次操作继续
        /// </summary>
        /// <returns></returns>
        public iResponse WaitOperationCompleted()
        {
            // Sent through the error-checked path like the other setters.
            string cmd = "*WAI";
            return this.OnExecuteCheckError(new string[] {cmd});
        }


        /// <summary>
        /// 返回仪器以太网的IP地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEthemetIPAddress()
        {
            // Returns the address reply text unparsed.
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess?";
            return this.InnerGetString(cmd);
        }
        #endregion
        #region  文件管理

        /// <summary>
        /// 进行软件的更新
        /// </summary>
        /// <param name="fileName">途径名称</param>
        /// <returns></returns>
        public iResponse SoftwareUpgrade(string fileName)
        {
            // Sends the update command with the file name in double quotes and no error query, so
            // the response reflects only the write. A name that contains a double quote ends the
            // quoted argument early.
            List<iResult> originalResults = new List<iResult>();
            iResult res2 = this.ExetuteNonQuery(string.Format("DIAGnostic:SYSTem:UPDAte \"{0}\"", fileName));
            originalResults.Add(res2);            
            return new iResponse(originalResults);
        }
        /// <summary>
        /// 判断某个文件是否存在
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public iResponse<bool> QueryfileExists(string filename)
        {
            // Convert.ToBoolean accepts only "True" or "False" in any case. "1" or other text
            // throws, and an empty reply gives false with a failed parse.
            string cmd = string.Format("MMEMory:EXISt:FILE? \"{0}\"", filename);
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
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
            return OnExecute<bool>(handle, cmd);
        }

        /// <summary>
        /// 判断某个目录是否存在
        /// </summary>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        public iResponse<bool> QueryDirectoryExists(string directoryName)
        {
            // Same parsing as QueryfileExists, but with the directory form of the command.
            string cmd = string.Format("MMEMory:EXISt:DIREctory? \"{0}\"", directoryName);
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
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
            return this.OnExecute<bool>(handle, cmd);
        }

        /// <summary>
        /// 解压缩文件到指定的目录(升级服务器文件时设备存储的存放目录：文件名与目录如下设置：filename:/Disk0/down.cz，path:/Disk0, password:&lt;password&gt;)。解压压缩包这条命令需要的时间与压缩包的大小有关系。
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="path"></param>
        /// <param name="password"></param>
        /// <param name="filesize"></param>
        /// <returns></returns>
        public iResponse UnzipfileSpecifiedDirectory(string filename, string path, string password,int filesize)
        {
            // The three arguments are quoted and separated by commas. The wait scales with
            // filesize: 15 000 per unit, so filesize 4 gives 60 000 as the policy's first
            // argument. filesize above 143165 goes past int.MaxValue in this multiplication.
            string cmd = string.Format("MMEMory:UNPAck \"{0}\",\"{1}\",\"{2}\"", filename, path, password);
            int time = (filesize *15 ) * 1000;
            // Policy 200 and 3 for this call only; the default policy is not changed.
            return this.OnExecuteCheckError(new iPolicy(time, 200, 3), new string[] { cmd });
        }

        /// <summary>
        /// 删除某个文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public iResponse<string> Delfile(string fileName)
        {
            // Uses a string query rather than the error-checked path, so the instrument's reply
            // text is returned to the caller as is.
            string cmd = string.Format("MMEMory:DELete \"{0}\"", fileName);
            return this.InnerGetString(cmd);
        }

        /// <summary>
        /// 写入某个CALIBraition目录下的配置文件中的数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public iResponse WriteDataInConfiguration(string fileName, string data)
        {
            // Neither argument is quoted here, unlike GetDataInConfiguration, so commas inside
            // data become extra arguments to the instrument.
            string cmd=string.Format("MMEMory:VALue {0},{1}", fileName,data);
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 读取某个CALIBraition目录下的配置文件中某个字段的值
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public iResponse<string> GetDataInConfiguration(string fileName, string key)
        {
            // Both arguments are quoted, and the format has two spaces after the '?'.
            string cmd=string.Format("MMEMory:VALue?  \"{0}\",\"{1}\"", fileName,key);
            return this.InnerGetString(cmd);
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <param name="crc"></param>
        /// <returns></returns>
        public iResponse WriteFile(string fileName,string data,string crc)
        {
            // Name, data and CRC are sent unquoted and separated by commas. The CRC is passed
            // through as given, not computed here.
            string cmd=string.Format("MMEMory:FILE {0},{1},{2}", fileName,data,crc);
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 计算文件校验码
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="checkOut"></param>
        /// <returns></returns>
        public iResponse CalculationFileCheckCode(string fileName, string checkOut)
        {
            // Although this is a query, it goes through the error-checked path, so no checksum
            // value is parsed out for the caller.
            string cmd=string.Format("MMEMory:CHECk? {0},{1}",fileName,checkOut);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        #endregion
        #region 设备资料命令
        /// <summary>
        /// 复位设置为出厂默认值
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        {
            // Sends *RST with no error query. ProgramReset sends the same command through
            // OnExecuteCheckError.
            List<iResult> originalResults = new List<iResult>();
            iResult res2 = this.ExetuteNonQuery("*RST");
            originalResults.Add(res2);
            return new iResponse(originalResults);
        }
        /// <summary>
        /// 获取版本信息 主机主程序的版本 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // IsExist relies on this reply containing "DMM".
            string cmd = "DIAGnostic:VERSion?";
            return InnerGetString(new string[]{ cmd});
        }
        /// <summary>
        /// 主机的序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            // Keeps the first comma-separated field, with single quotes removed and surrounding
            // spaces trimmed, so "'A123' ,rest" gives "A123". Since Split always yields at least
            // one element, any reply succeeds, even an empty one.
            string cmd = "DIAGnostic:IDN?";
            AnalyseReturnValueHandler<string> handle = delegate(string[] returnValue, out string result)
            {
                string[] strs = returnValue[0].Split(',');
                if(strs.Length>=1)
                {
                    result = strs[0].Replace("'", "").Trim();
                    return true;
                }
                else
                {
                    result = string.Empty;
                    return false;
                }                
            };
            return this.OnExecute<string>(handle, cmd);
        }

        public iResponse SetSerialNumber(string SN)
        {
            // The serial number is appended unquoted, so spaces or commas in it reach the
            // instrument as separate tokens.
            string cmd = "DIAGnostic:IDN " + SN;
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 电测模块的序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEMMSerialNumber()
        {
            // Unlike the host serial, this reply is cut at the first backslash, not at a comma,
            // then quotes are stripped and the result trimmed.
            string cmd = "DIAGnostic:ELECtricity:IDN?";
            AnalyseReturnValueHandler<string> handle = delegate(string[] returnValue, out string result)
            {
                string[] strs = returnValue[0].Split('\\');
                if (strs.Length >= 1)
                {
                    result = strs[0].Replace("'", "").Trim();
                    return true;
                }
                else
                {
                    result = string.Empty;
                    return false;
                }
            };
            return this.OnExecute<string>(handle, cmd);
        }
        public iResponse SetEMMSerialNumber(string SN)
        {
            // The module serial number is wrapped in double quotes, while SetSerialNumber sends
            // the host one bare.
            string cmd = string.Format("DIAGnostic:ELECtricity:IDN \"{0}\"", SN);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取设备Tag信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceTagInfo()
        {
            // Same first-field rule as GetSerialNumber: text up to the first comma, quotes removed
            // and trimmed.
            string cmd = "DIAGnostic:TAG?";
            AnalyseReturnValueHandler<string> handle = delegate(string[] returnValue, out string result)
            {
                string[] strs = returnValue[0].Split(',');
                if (strs.Length >= 1)
                {
                    result = strs[0].Replace("'", "").Trim();
                    return true;
                }
                else
                {
                    result = string.Empty;
                    return false;
                }
            };
            return this.OnExecute<string>(handle, cmd);
        }

        public iResponse SetDeviceTagInfo(string Tag)
        {
            // The tag is appended unquoted after a space.
            string cmd = "DIAGnostic:TAG " + Tag;
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 获取主机的设备名称
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceName()
        {
            // Same first-field, quote-stripping rule as the other DIAGnostic identity queries.
            string cmd = "DIAGnostic:NAME?";
            AnalyseReturnValueHandler<string> handle = delegate(string[] returnValue, out string result)
            {
                string[] strs = returnValue[0].Split(',');
                if (strs.Length >= 1)
                {
                    result = strs[0].Replace("'", "").Trim();
                    return true;
                }
                else
                {
                    result = string.Empty;
                    return false;
                }
            };
            return this.OnExecute<string>(handle, cmd);
        }

        public iResponse SetDeviceName(string name)
        {
            string cmd = "DIAGnostic:NAME " + name;
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 获取设备的GUID信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceGUID()
        {
            // Returns the first comma field with quotes removed; the GUID text is not checked for
            // format.
            string cmd = "DIAGnostic:GUID?";
            AnalyseReturnValueHandler<string> handle = delegate(string[] returnValue, out string result)
            {
                string[] strs = returnValue[0].Split(',');
                if (strs.Length >= 1)
                {
                    result = strs[0].Replace("'", "").Trim();
                    return true;
                }
                else
                {
                    result = string.Empty;
                    return false;
                }
            };
            return this.OnExecute<string>(handle, cmd);
        }

        public iResponse SetDeviceGUID(string Guid)
        {
            string cmd = "DIAGnostic:GUID " + Guid;
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // GetName also uses this query and stores the reply in Name.
            string cmd = "DIAGnostic:MODel?";
            return InnerGetString(new string[] { cmd });
        }
        /// <summary>
        /// The model text is appended unquoted; GetName only picks up the new value the next time
        /// it is called.
        /// </summary>
        public iResponse SetDevType(string devType)
        {
            string cmd = "DIAGnostic:MODel " + devType;
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取按键状态      0 Unlock       1 　Blocking
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetKeyboardState()
        {
            string cmd = "SYSTem:KLOCk?";
            // KLOCk replies go through the shared on/off mapping, so "1" gives Close (locked) and
            // "0" gives Open.
            var response = InnerGetOpenCloseState(cmd);
            if (response.Result == OpenCloseState.Close) response.Result = OpenCloseState.Close;
            else if (response.Result == OpenCloseState.Open) response.Result = OpenCloseState.Open;
            return response;
        }
        /// <summary>
        /// 设置按键状态  0 Unlock       1 　Blocking
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Checks the current state first and returns that check's success response when the
            // keyboard is already in the requested state, so no command is sent. Otherwise Close
            // sends "SYSTem:KLOCk 1" and Open sends "SYSTem:KLOCk 0"; any other state fails with
            // Fault4000 before anything is sent.
            List<iResult> originalResults = new List<iResult>();

            iResponse response = null;
            string str = string.Empty;
            if (state == OpenCloseState.Close)
            {
                response = this.IsKeyboardLocked();
                // A correct IsKeyboardLocked response means the keyboard already reports Close, so
                // the method stops here.
                if (response.IsCorrect) return response;
                str = "1";
                originalResults.AddRange(response.Content);
            }
            else if (state == OpenCloseState.Open)
            {
                response = this.IsKeyboardUnlocked();
                if (response.IsCorrect) return response;
                str = "0";
                originalResults.AddRange(response.Content);
            }
            else
            {
                // The failure response carries an empty result list.
                return new iResponse(originalResults, iErrorCode.Fault4000);
            }
            string cmd = "SYSTem:KLOCk " + str;
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        public iResponse LockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }

        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// Succeeds only when the keyboard state query works and reports Close. An Open or unknown
        /// reading gives Fault3003, and a failed query passes its own error code on, with the
        /// query's raw results attached in every case.
        /// </summary>
        public iResponse IsKeyboardLocked()
        {
            var response = GetKeyboardState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Close) return new iResponse(response.Content);
                else return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }
        /// <summary>
        /// Mirror of IsKeyboardLocked: success only when the reading is Open, Fault3003 for any
        /// other reading.
        /// </summary>
        public iResponse IsKeyboardUnlocked()
        {
            var response = GetKeyboardState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Open) return new iResponse(response.Content);
                else return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }
        /// <summary>
        /// 设置触碰音状态        
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetTouchToneState(OpenCloseState state)
        {
            // Close sends ON and Open sends OFF, matching the shared on/off mapping. Any other
            // state returns Fault4000 with an empty result list and sends nothing.
            List<iResult> originalResults = new List<iResult>();
            string str = string.Empty;
            if (state == OpenCloseState.Close)
                str = "ON";
            else if (state == OpenCloseState.Open)
                str = "OFF";
            else
            {
                return new iResponse(originalResults, iErrorCode.Fault4000);
            }
            string cmd = "SYSTem:BEEPer:TOUCh " + str;
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 设置报警状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetAlarmState(OpenCloseState state)
        {
            // Same mapping as SetTouchToneState, but for the alarm beeper: Close becomes ON, Open
            // becomes OFF, and anything else becomes Fault4000.
            List<iResult> originalResults = new List<iResult>();

            string str = string.Empty;
            if (state == OpenCloseState.Close)
                str = "ON";
            else if (state == OpenCloseState.Open)
                str = "OFF";
            else
            {
                return new iResponse(originalResults, iErrorCode.Fault4000);
            }
            string cmd = "SYSTem:BEEPer:ALARm " + str;
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 设置无线网的开关
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetWifiState(OpenCloseState state)
        {
            // Sends the new WLAN state, then reads it back. If the reading differs from the
            // requested state, the call returns Fault5000 with an empty result list, even when the
            // send itself reported success.
            List<iResult> originalResults = new List<iResult>();
            string str = string.Empty;
            if (state == OpenCloseState.Close)
                str = "ON";
            else if (state == OpenCloseState.Open)
                str = "OFF";
            else
            {
                return new iResponse(originalResults, iErrorCode.Fault4000);
            }
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:STATe " + str;            
            // Uses a 3000 policy with the default terminators for this command only.
            iResponse res = this.OnExecuteCheckError(new iPolicy(3000,100,1,this.Policy.Eof), new string[] { cmd });
            // The read-back runs even when the send failed, and an unreadable reply (Unkonwn) also
            // counts as a mismatch.
            iResponse<OpenCloseState> res1 = this.GetWifiState();
            if (res1.Result != state) return new iResponse(originalResults, iErrorCode.Fault5000);
            return res;
        }
        /// <summary>
        /// 获取无线网的开关状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetWifiState()
        {
            // The WLAN state goes through the same on/off mapping: Close means enabled.
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:STATe?";
            var response = InnerGetOpenCloseState(cmd);
            if (response.Result == OpenCloseState.Close) response.Result = OpenCloseState.Close;
            else if (response.Result == OpenCloseState.Open) response.Result = OpenCloseState.Open;
            return response;
        }
        /// <summary>
        /// 设置WIFI的设备的IP地址
        /// </summary>
        /// <param name="IPaddress"></param>
        /// <returns></returns>
        public iResponse SetWifiIPAddress(string IPaddress)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:ADDRess {0}", IPaddress);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取WIFI设备的IP地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWifiIPAddress()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:ADDRess?";
            return this.InnerGetString(cmd);
        }

        public iResponse SetWifiMask(string IPaddress)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:MASK {0}", IPaddress);
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        public iResponse<string> GetWifiMask()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:MASK?";
            return InnerGetString(new string[] { cmd });
        }

        public iResponse SetWifiGateway(string IPaddress)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:GATeway {0}", IPaddress);
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        public iResponse<string> GetWifiGateway()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:GATeway?";
            return InnerGetString(new string[] { cmd });
        }

        public iResponse<string> GetWiFiAddress()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:MAC?";
            return this.InnerGetString(cmd);
        }

        public iResponse SetWifiDhcp(OpenCloseState switchState)
        {
            // The enum's numeric value is sent as given, unlike SetDHCPState, which maps Close to
            // 1 explicitly.
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe {0}", (int)switchState);
            return OnExecuteCheckError(new string[] { cmd });
        }

        public iResponse<OpenCloseState> GetWifiDhcp()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DHCP:STATe?";
            return InnerGetOpenCloseState(cmd);
        }

        public iResponse<string> GetWifiSSID()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:SSID?";
            return InnerGetString(new string[] { cmd });
        }

        /// <summary>
        /// SSID, encryption mode and password are each wrapped in double quotes. The command goes
        /// through the retry loop of OnExecuteCheckError2, so a rejected connection can block for
        /// about 21 s and holds ExecuteLock the whole time.
        /// </summary>
        public iResponse ConnectWifiToHotspot(string ssid, string encryptionMode, string password)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:WLAN:CONNect \"{0}\",\"{1}\",\"{2}\"", ssid, encryptionMode, password);
            return OnExecuteCheckError2(new iPolicy(5000, 100, 1, this.Policy.Eof), new string[] { cmd });
        }

        public iResponse<string> GetConnectWifiState()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:CONNect?";
            return InnerGetString(new string[] { cmd });
        }

        public iResponse DisconnectWifiConnection()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DISConnect";
            return OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取WIFI信号强度
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetWifiDBM()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:WLAN:DBM?";
            // Parses the signal level with int.TryParse, so "-67" gives -67. Non-numeric text
            // gives 0 and false instead of throwing, unlike InnerGetInt32.
            AnalyseReturnValueHandler<int> handle= delegate(string[] returnValue, out int result)
            {
                
                if (int.TryParse(returnValue[0],out result))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return OnExecute<int>(handle,cmd);
        }        
        public iResponse<OpenCloseState> GetDHCPState()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:DHCP?";
            return InnerGetOpenCloseState(cmd);
        }
        public iResponse SetDHCPState(OpenCloseState switchState)
        {
            // Only Close is sent as 1; Open and any other value, including Unkonwn, are sent as 0.
            string str = "0";
            if (switchState == OpenCloseState.Close) str = "1";
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:DHCP {0}", str);
            return OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        ///  设置静态以太网的IP地址
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <returns></returns>
        public iResponse SetStaticETHemetIPAddress(string ipaddress)
        {
            // The address is sent unquoted and is not checked here.
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:ADDRess {0}", ipaddress);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取以太网的掩码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetETHemetMASK()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:MASK?";
            return this.InnerGetString(cmd);
        }

        public iResponse SetStaticEFHemetMASK(string mask)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:MASK {0}", mask);
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        public iResponse<string> GetEFHemetGateway()
        {
            string cmd = "SYSTem:COMMunicate:SOCKet:ETHernet:GATeway?";
            return this.InnerGetString(cmd);
        }

        public iResponse<string> SetStaticEFHemetGateway(string gateway)
        {
            string cmd = string.Format("SYSTem:COMMunicate:SOCKet:ETHernet:GATeway {0}", gateway);
            return this.InnerGetString(cmd);
        }

        public iResponse InitiateRegistry()
        {
            string cmd = "SYSTem:REGistry:INITiate";
            return this.OnExecuteCheckError(new string[] {cmd});
        }

        public iResponse SetKeyValuesRegistry(string path,string keyName,string keyValue,string type)
        {
            // Path, key name and key value are quoted; type is appended bare. The format puts no
            // space between DATA and the first quote.
            string cmd = string.Format("SYSTem:REGistry:DATA\"{0}\",\"{1}\",\"{2}\",{3}", path, keyName, keyValue, type);
            return this.OnExecuteCheckError(new string[] {cmd});
        }

        public iResponse<string> GetKeyValuesRegistry(string path, string keyName)
        {
            // Both arguments are quoted, and the stored value comes back as raw text.
            string cmd = string.Format("SYSTem:REGistry:DATA? \"{0}\",\"{1}\"",path,keyName);
            return this.InnerGetString(cmd);
        }

        public iResponse DelKeyValuesRegistry(string path,string keyName)
        {
            // Like SetKeyValuesRegistry, there is no space between the command and the first
            // quoted argument.
            string cmd = string.Format("SYSTem:REGistry:DELete\"{0}\",\"{1}\"", path, keyName);
            return this.OnExecuteCheckError(new string[] {cmd});
        }

        public iResponse<string> SaveRegistry()
        {
            string cmd = "SYSTem:REGistry:SAVE HKEY_LOCAL_MACHINE|HKEY_CLASSES_ROOT|HKEY_CURRENT_USER|HKEY_USERS|ALL";
            return this.InnerGetString(cmd);
        }
        /// <summary>
        /// 更改用户的密码
        /// </summary>
        /// <param name="oldPwd">输入老的密码</param>
        /// <param name="newPwd">输入新的设备密码</param>
        /// <param name="newPwdRepeat">重复新的设备密码,  以上三个的密码均是8位纯数字</param>
        /// <returns></returns>
        public iResponse EditUserPassword(UInt64 oldPwd, UInt64 newPwd, UInt64 newPwdRepeat)
        {
            // The three values are formatted as plain decimal numbers separated by commas.
            string cmd = string.Format("SYSTem:PASSword:EDIT {0},{1},{2}", oldPwd, newPwd, newPwdRepeat);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取传感器密码保护是否开启
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetPassWordProtectIsOpenBySensor()
        {
            string cmd = "SYSTem:PASSword:ENABle:SENSor?";
            return InnerGetOpenCloseState(cmd);
        }
        /// <summary>
        /// 设置传感器的密码保护开关
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSensorPasswordProtect(OpenCloseState state)
        {
            // The enum's numeric value is sent; GetPassWordProtectIsOpenBySensor reads the state
            // back through the on/off mapping.
            string cmd = string.Format("SYSTem:PASSword:ENABle:SENSor {0}", (int)state);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 开启或者关闭蓝牙
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetBlueToothState(OpenCloseState state)
        {
            // Close sends 1 and Open sends 0, then the state is read back; a mismatch or
            // unreadable reply returns Fault5000 with an empty result list. Other input states
            // return Fault4000 without sending.
            List<iResult> originalResults = new List<iResult>();

            string str = string.Empty;
            if (state == OpenCloseState.Close)
                str = "1";
            else if (state == OpenCloseState.Open)
                str = "0";
            else
            {
                return new iResponse(originalResults, iErrorCode.Fault4000);
            }
            string cmd = "SYSTem:COMMunicate:BLUEtooth:STATe " + str;
            var response= this.OnExecuteCheckError(new string[] {cmd});
            var response1 = GetBlueToothState();
            if ( response1.Result != state) return new iResponse(originalResults, iErrorCode.Fault5000);
            return response;
        }
        public iResponse<OpenCloseState> GetBlueToothState()
        {
            string cmd = "SYSTem:COMMunicate:BLUEtooth:STATe?";
            var response = InnerGetOpenCloseState(cmd);
            if (response.Result == OpenCloseState.Close) response.Result = OpenCloseState.Close;
            else if (response.Result == OpenCloseState.Open) response.Result = OpenCloseState.Open;
            return response;
        }        
        public iResponse<string> GetBlueToothName()
        {
            string cmd = "SYSTem:COMMunicate:BLUEtooth:NAMe?";
            return this.InnerGetString(cmd);
        }
        public iResponse SetBlueToothName(string name)
        {
            string cmd = string.Format("SYSTem:COMMunicate:BLUEtooth:NAMe {0}", name);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取系统音量大小
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetSystemVolume()
        {
            string cmd = "SYSTem:VOLume?";
            return this.InnerGetInt32(cmd);
        }        
        /// <summary>
        /// The volume is sent as given, without clamping.
        /// </summary>
        public iResponse SetSystemVolume(int per)
        {
            string cmd = string.Format("SYSTem:VOLume {0}", per);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 取器固件的版本(主机)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_System()
        {
            // The quoted section name selects which version the instrument reports; the reply is
            // returned unparsed.
            string cmd = "SYSTem:VERSion? \"OS:FIRMware\"";
            return this.InnerGetString(cmd);
        }
        /// <summary>
        /// 获取硬件版本(主机)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_System()
        {
            string cmd = "SYSTem:VERSion? \"OS:HARDware\"";
            return this.InnerGetString(cmd);
        }
        /// <summary>
        /// 获取仪器固件的版本(电测模块)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_Electricity()
        {
            string cmd = "SYSTem:VERSion? \"ElECtricity:FIRMware\"";
            return this.InnerGetString(cmd);
        }
        /// <summary>
        /// 读取仪器硬件的版本(电测模块)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion_Electricity()
        {
            string cmd = "SYSTem:VERSion? \"ElECtricity:HARDware\"";
            return this.InnerGetString(cmd);
        }
        /// <summary>
        /// 读取仪器应用程序的版本
        /// </summary>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion_Application()
        {
            // Unlike the other version queries, this reply is parsed into an iVersion and must
            // have a prefix containing "DMM".
            string cmd = "SYSTem:VERSion? \"APPLication\"";
            return this.InnerGetiVersion(cmd);
        }

        #endregion

        #region 时间命令

        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDateTime()
        {
            // Sends the date and time queries together and joins the two replies. Commas become
            // '/' in the date and ':' in the time, so "Y,M,D" and "h,m,s" become "Y/M/D h:m:s",
            // which DateTime.TryParse reads with the current culture.
            string cmd1 = "SYSTem:DATE?";
            string cmd2 = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> handle = delegate(string[] returnValue, out DateTime result)
            {
                string str = returnValue[0].Replace(",", "/") + " " + returnValue[1].Replace(",", ":");
                result = DateTime.MinValue;
                if (DateTime.TryParse(str, out result)) return true;
                else return false;
            };
            // The 2 is passed along with the two queries; the handler reads returnValue[0] for the
            // date and returnValue[1] for the time.
            return this.OnExecute<DateTime>(handle, 2, new string[] { cmd1, cmd2 });
        }
        /// <summary>
        /// 设置系统的时间
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            // DateTime.ToString() uses the current culture's format, so the text sent in quotes
            // depends on the regional settings of the computer.
            return this.OnExecuteCheckError(new string[] {"SYSTem:RTC \"" + dateTime.ToString() + "\"" });
        }
        /// <summary>
        /// 获取系统的日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDate()
        {
            string cmd = "SYSTem:DATE?";
            AnalyseReturnValueHandler<DateTime> handle = delegate(string[] returnValue, out DateTime result)
            {
                // Only the date reply is read. The commas become slashes before parsing, and a
                // failure leaves DateTime.MinValue.
                string str = returnValue[0].Replace(",", "/");
                result = DateTime.MinValue;
                if (DateTime.TryParse(str, out result)) return true;
                else return false;
            };
            return this.OnExecute<DateTime>(handle, cmd);
        }

        public iResponse SetSystemDate(DateTime dateTime)
        {
            // Parts are joined without padding, so month 3 and day 7 are sent as "3" and "7", not
            // "03" and "07".
            string str = dateTime.Year + "," + dateTime.Month + "," + dateTime.Day;
            return this.OnExecuteCheckError(new string[] {"SYSTem:DATE " + str});
        }

        /// <summary>
        /// 读取系统的时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemTime()
        {
            string cmd = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> handle = delegate(string[] returnValue, out DateTime result)
            {
                // A time-only string such as "h:m:s" is parsed by TryParse onto today's date.
                string str = returnValue[0].Replace(",", ":");
                result = DateTime.MinValue;
                if (DateTime.TryParse(str, out result)) return true;
                else return false;
            };
            return this.OnExecute<DateTime>(handle, cmd);
        }

        public iResponse SetSystemTime(DateTime dateTime)
        {
            // Hour, minute and second are sent unpadded and separated by commas.
            string str = dateTime.Hour + "," + dateTime.Minute + "," + dateTime.Second;
            return this.OnExecuteCheckError(new string[] { "SYSTem:TIME " + str });
        }
        public iResponse SetDateTime(DateTime dateTime)
        {
                // Builds the same two strings as SetSystemDate and SetSystemTime and sends them in
                // one error-checked call, date first.
                string cmd1 = string.Format("SYSTem:DATE {0}",  dateTime.Year + "," + dateTime.Month + "," + dateTime.Day);
                string cmd2 = string.Format("SYSTem:TIME {0}", dateTime.Hour+ "," + dateTime.Minute + "," + dateTime.Second);
                string[] cmds=new string[]{cmd1,cmd2};
                return this.OnExecuteCheckError(cmds);
        }
        /// <summary>
        /// 设置制造日期
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public iResponse SetManufactureDate(DateTime dateTime)
        {
            // Uses '-' separators, unlike SetSystemDate, and sends the date as the second argument
            // after the MfrDate key.
            string str = dateTime.Year + "-" + dateTime.Month + "-" + dateTime.Day;
            return this.OnExecuteCheckError(new string[] { "DIAGnostic:HOST MfrDate," + str });
        }

        public iResponse<DateTime> GetManufactureDate()
        {
            string cmd = "DIAGnostic:HOST? MfrDate";
            AnalyseReturnValueHandler<DateTime> handle = delegate(string[] returnValue, out DateTime result)
            {
                // The MaxValue start is overwritten: DateTime.TryParse sets its out value to
                // DateTime.MinValue when parsing fails.
                result = DateTime.MaxValue;
                if (DateTime.TryParse(returnValue[0], out result)) return true;
                else return false;
            };
            return this.OnExecute<DateTime>(handle, cmd);
        }
        #endregion
        #region 斜线自检
        public bool RTCCheck(DateTime time)
        {
            // Sets the instrument clock (the result of that call is not checked), reads it back,
            // and returns true only when the read-back lies strictly between 0 and 20 seconds from
            // this computer's current time in either direction. A difference of exactly 0 s, 20 s
            // or more, or an unreadable time (DateTime.MinValue) gives false.
            SetSystemDateTime(time);
            iResponse<DateTime> res1 = this.GetSystemDateTime();
            if (Math.Abs((res1.Result - DateTime.Now).TotalSeconds) < TimeSpan.FromSeconds(20).TotalSeconds && Math.Abs((res1.Result - DateTime.Now).TotalSeconds) >
            TimeSpan.FromSeconds(0).TotalSeconds)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region 系统设置
        /// <summary>
        /// 设置日期格式
        /// </summary>
        /// <param name="dataFormat">0代表MM/DD/YYYY,1代表MM-DD-YYYY,2代表DD/MM/YYYY ,3代表DD-MM-YYYY,4代表YYYY/MM/DD,5代表YYYY-MM-DD</param>
        /// <param name="pointFormat">0代表“.”,1代表“:”，2代表“,”，3代表“/”，4代表“空格,5代表“-”</param>
        /// <returns></returns>
        public iResponse SetDataFormat(int dataFormat,int pointFormat)
        {
            // Both numbers are sent as given; their meanings are listed in the parameter comments.
            string cmd = string.Format("SYSTem:DATE:FORMat {0},{1}", dataFormat, pointFormat);
            return OnExecuteCheckError(new string[] { cmd});
        }
        /// <summary>
        /// 设置时间格式
        /// </summary>
        /// <param name="is24hour">为true代表24小时制</param>
        /// <param name="UTCnum">
        /// 代表为要设置的UTC时间偏移值,默认为0
        /// 如[-1200],超出[-12]的超出部分为超出值;[1400],超出[14]的超出部分为超出值
        /// </param>
        /// <returns></returns>
        public iResponse SetTimeFormate(bool is24hour ,int UTCnum)
        {
            // Convert.ToInt32 turns the bool into 1 or 0, so 24-hour mode with offset 8 sends
            // "SYSTem:TIME:FORMat 1,8".
            string cmd = string.Format("SYSTem:TIME:FORMat {0},{1}", Convert.ToInt32(is24hour),UTCnum);
            return OnExecuteCheckError(new string[] { cmd });
        }
        #endregion
        #region DMM数据写入
        /// <summary>
        /// 读取数字输入通道的配置
        /// </summary>
        /// <returns></returns>
        public iResponse<List<DIFunctionChannelConfig>> GetChannelConfig()
        {
            // Reads the channel configuration list as JSON through GetDMMData, which applies the
            // type-name rewrite and the binder checks.
            string cmd = string.Format("JSON:MODule:CONFig?");                        
            return this.GetDMMData<List<DIFunctionChannelConfig>>(cmd);            
        }

        /// <summary>
        /// 把数字输入多通道的配置信息以JSON格式的字符流发送到仪器，该命令是用来配置扫描测试时需要哪些数字输入通道的类型和测量单位
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public iResponse StartScanChannel(DIScanInfo info)
        {
            // The JSON from SetDMMData, including a $type on every object, is placed between
            // double quotes without escaping its own quotes.
            string cmd = string.Format("JSON:SCAN:STARt \"{0}\"", SetDMMData<DIScanInfo>(info));
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 返回数字输入卡某个通道的扫描测量信息（测量结果为当前读数或连续读数：用户可选择何种读数）
        /// </summary>
        /// <returns></returns>
        public iResponse<DIScanInfo> GetScanChannel()
        {
            // Reads one scan information object back as JSON; GetAllScanChannel adds " 1" to get
            // the list form.
            string cmd = string.Format("JSON:SCAN:STARt?");
            return GetDMMData<DIScanInfo>(cmd);
        }
        /// <summary>
        /// 获取所有数字信号通道的配置信息（返回数字输入卡所有已经打开的通道的扫描测量信息）
        /// </summary>
        /// <returns></returns>
        public iResponse<List<DIScanInfo>> GetAllScanChannel()
        {
            // Adding the argument 1 makes the reply a JSON list, which GetDMMData reads as
            // List<DIScanInfo>.
            string cmd = string.Format("JSON:SCAN:STARt? 1");
            return GetDMMData<List<DIScanInfo>>(cmd);
        }
        /// <summary>
        /// 在数字输入单通道扫描测量模式下停止运行，使设备进入空闲状态后等待接受其他指令操作
        /// </summary>
        /// <returns></returns>
        public iResponse StopScan()
        {
            string cmd = string.Format("SCAN:STOP");
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 返回数字输入多通道扫描测量模式中最近的通道扫描测量信息，可以用于单通道扫描测量模式读取测量读数。
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetScanData(bool isShowTime = false)
        {
            // Returns the latest scan reading as raw text; isShowTime appends the argument " 2".
            string cmd = string.Format("SCAN:DATA:Last?");
            if (isShowTime)
            {
                cmd += " 2";
            }
            return InnerGetString(cmd);
            
        }
        /// <summary>
        /// 从数字输入多通道扫描测量中获取空间最新的通道测量信息。
        /// </summary>
        /// <returns></returns>
        public iResponse<DIReading> GetMeasureValue(int count)
        {
            // count is at least 1, so 0 or -5 both request one reading.
            if (count < 1) count = 1;
            string cmd = string.Format("JSON:SCAN:DATA? {0}",count);
            // The reply is read as a JSON list of DIReading and only the first element is
            // returned. An empty reply array, a null list or an empty list gives null and false. A
            // type rejected by DMMDataBinder throws instead.
            AnalyseReturnValueHandler<DIReading> handle = delegate(string[] returnValue, out DIReading result)
            {
                List<DIReading> Temp = null;
                if (returnValue.Length != 0)
                {
                    JsonSerializerSettings Settings = new JsonSerializerSettings();
                    Settings.NullValueHandling = NullValueHandling.Ignore;
                    Settings.TypeNameHandling = TypeNameHandling.Auto;
                    Settings.SerializationBinder = new DMMDataBinder();
                    Temp = JsonConvert.DeserializeObject<List<DIReading>>(ConvertToXmasTypeName(returnValue[0]), Settings);
                }
                if (Temp == null || Temp.Count == 0)
                {
                    result = null;
                    return false;
                }

                // With count 5 the instrument may send five readings, but only index 0 is kept;
                // GetAllMeasureValue returns the whole list.
                result = Temp[0];
                
                return true;
            };
            return OnExecute<DIReading>(handle, cmd);
        }
        /// <summary>
        /// 获取当前通道值
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse<DIReading> GetCurrentCHMeaValue(int count)
        {
            // Same parsing as GetMeasureValue, but with an explicit 2000 policy and the default
            // terminators.
            if (count < 1) count = 1;
            string cmd = string.Format("JSON:SCAN:DATA? {0}", count);
            AnalyseReturnValueHandler<DIReading> handle = delegate(string[] returnValue, out DIReading result)
            {
               List<DIReading> Temp = null;
               
                if (returnValue.Length != 0)
                {
                    JsonSerializerSettings Settings = new JsonSerializerSettings();
                    Settings.NullValueHandling = NullValueHandling.Ignore;
                    Settings.TypeNameHandling = TypeNameHandling.Auto;
                    Settings.SerializationBinder = new DMMDataBinder();
                    Temp = JsonConvert.DeserializeObject<List<DIReading>>(ConvertToXmasTypeName(returnValue[0]), Settings);
                }
                if (Temp == null || Temp.Count == 0)
                {
                    result = null;
                    return false;
                }

                result = Temp[0];

                return true;
            };
            iPolicy policy = new iPolicy(2000, 100, 1, this.Policy.Eof);
            return OnExecute<DIReading>(handle,policy, cmd);
        }
        /// <summary>
        /// 从数字输入多通道的扫描测量中获取最近的N个通道的测量信息
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse<List<DIReading>> GetAllMeasureValue(int count)
        {
            // Returns every reading in the JSON list. count below 1 is raised to 1, and an empty
            // list counts as failure, not as an empty success.
            if (count < 1) count = 1;
            string cmd = string.Format("JSON:SCAN:DATA? {0}", count);
            AnalyseReturnValueHandler<List<DIReading>> handle = delegate(string[] returnValue, out List<DIReading> result)
            {
                List<DIReading> Temp = null;
                if (returnValue.Length != 0)
                {
                    JsonSerializerSettings Settings = new JsonSerializerSettings();
                    Settings.NullValueHandling = NullValueHandling.Ignore;
                    Settings.TypeNameHandling = TypeNameHandling.Auto;
                    Settings.SerializationBinder = new DMMDataBinder();
                    Temp = JsonConvert.DeserializeObject<List<DIReading>>(ConvertToXmasTypeName(returnValue[0]), Settings);
                }
                if (Temp == null || Temp.Count == 0)
                {
                    result = null;
                    return false;
                }

                result = Temp;

                return true;
            };
            return OnExecute<List<DIReading>>(handle, cmd);
        }
        /// <summary>
        /// 获取自该日期时间后更新的所有测量数据。其中 TimeDate 为 ticks 表示的日期。
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse<List<DIReading>> GetAllMeasureValue(DateTime time)
        {            
            // Requests readings newer than the given time, passed as DateTime.Ticks (units of 100
            // ns since the start of year 1), together with a fixed first argument of 100. The
            // parse rules are the same as the count form, so no new data gives failure.
            string cmd = string.Format("JSON:SCAN:DATA? {0},{1}", 100, time.Ticks);
            AnalyseReturnValueHandler<List<DIReading>> handle = delegate(string[] returnValue, out List<DIReading> result)
            {
                List<DIReading> Temp = null;
                if (returnValue.Length != 0)
                {
                    JsonSerializerSettings Settings = new JsonSerializerSettings();
                    Settings.NullValueHandling = NullValueHandling.Ignore;
                    Settings.TypeNameHandling = TypeNameHandling.Auto;
                    Settings.SerializationBinder = new DMMDataBinder();
                    Temp = JsonConvert.DeserializeObject<List<DIReading>>(ConvertToXmasTypeName(returnValue[0]), Settings);
                }
                if (Temp == null || Temp.Count == 0)
                {
                    result = null;
                    return false;
                }

                result = Temp;

                return true;
            };
            return OnExecute<List<DIReading>>(handle, cmd);
        }

        /// <summary>
        /// 纯数据版本，请求序列化后以 BASE64 编码传输的数据，不包含 JSON 结构（用于数字卡数据发布中转服务器后终端获取实时数据）
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse<List<DIReading>> GetAllMeasureValuePBData(int count)
        {
            // Binary form of the reading query. The reply must be exactly "name,base64,crc";
            // Base64 never contains a comma, so splitting on commas is reliable. The CRC field is
            // parsed as an int, so non-numeric text throws.
            if (count < 1) count = 1;
            string cmd = string.Format("PB:MEASure:SCAN:SDATa? {0}", count);
            AnalyseReturnValueHandler<List<DIReading>> handle = delegate(string[] returnValue, out List<DIReading> result)
            {
                result = null;
                if (returnValue.Length != 0)
                {
    
                    var Data = returnValue[0].Split(',');
                    if(Data.Length==3)
                    {
                        string name = Data[0];
                        string base64Str = Data[1];
                        int CRC = (Convert.ToInt32(Data[2]));
                        char[] base64 = base64Str.ToCharArray();
                        // An empty Base64 field means there are no readings, and it gives an empty
                        // list with success, unlike the JSON queries.
                        if (base64.Length == 0)
                        {
                            result = new List<DIReading>();
                            return true;
                        }
                        byte[] byteData = Convert.FromBase64CharArray(base64, 0, base64.Length);
                        // The CRC-CCITT sum from CRCEntity is computed over the decoded bytes, not
                        // over the Base64 text, and must equal the transmitted integer.
                        CRCEntity CRCe = new CRCEntity(CRCCoding.Ccitt);
                        if (CRCe.SumCcitt(byteData) == CRC)
                        {
                            Stream fileStream = new MemoryStream(byteData);
                            // Only when the checksums match is the byte stream deserialized as a
                            // protobuf List<DIReading>. A mismatch falls through to the final
                            // false with a null result.
                            result =  ProtoBuf.Serializer.Deserialize(typeof(List<DIReading>), fileStream) as List<DIReading>;
                            return true;
                        }
                    }
                }              
                return false;
            };
            return OnExecute<List<DIReading>>(handle, cmd);
        }
        /// <summary>
        /// 获取自该日期时间后更新的所有测量数据。其中 TimeDate 为 ticks 表示的日期。
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse<List<DIReading>> GetAllMeasureValuePBData(DateTime time)
        {
            // Time-filtered version of the binary query: the fixed 100 and the Ticks value form
            // the arguments, and the reply is checked and decoded exactly as in the count form.
            string cmd = string.Format("PB:MEASure:SCAN:SDATa? {0},{1}", 100, time.Ticks);
            AnalyseReturnValueHandler<List<DIReading>> handle = delegate(string[] returnValue, out List<DIReading> result)
            {
                result = null;
                if (returnValue.Length != 0)
                {

                    var Data = returnValue[0].Split(',');
                    if (Data.Length == 3)
                    {
                        string name = Data[0];
                        string base64Str = Data[1];
                        int CRC = (Convert.ToInt32(Data[2]));
                        char[] base64 = base64Str.ToCharArray();
                        if (base64.Length == 0)
                        {
                            result = new List<DIReading>();
                            return true;
                        }
                        byte[] byteData = Convert.FromBase64CharArray(base64, 0, base64.Length);
                        CRCEntity CRCe = new CRCEntity(CRCCoding.Ccitt);
                        if (CRCe.SumCcitt(byteData) == CRC)
                        {
                            Stream fileStream = new MemoryStream(byteData);
                            result = ProtoBuf.Serializer.Deserialize(typeof(List<DIReading>), fileStream) as List<DIReading>;
                            return true;
                        }
                    }
                }
                return false;
            };
            return OnExecute<List<DIReading>>(handle, cmd);
        }
        #endregion
        #region DMM数据表

        /// <summary>
        /// 把数字输入多通道的配置信息以JSON格式的字符流发送到仪器，该命令是用来配置扫描测试时需要哪些数字输入通道的类型和测量单位
        /// </summary>
        /// <param name="configs"></param>
        /// <returns></returns>
        public iResponse SetChannelConfig(List<DIFunctionChannelConfig> configs)
        {
            // Sends the channel list as quoted JSON with $type on every object, through the retry
            // loop of OnExecuteCheckError2. A rejected configuration can block for about 21 s.
            string cmd = string.Format("JSON:CHANnel:CONFig \"{0}\"", SetDMMData<List<DIFunctionChannelConfig>>(configs));
            return this.OnExecuteCheckError2(new iPolicy(5000, 100, 1, this.Policy.Eof), new string[] { cmd });
        }
        /// <summary>
        /// 打开电流零位
        /// </summary>
        /// <returns></returns>
        public iResponse OpenCurrentChannelZero()
        {
            return SetCurrentChannelZeroStatus(true);
        }

        /// <summary>
        /// 关闭电流零位
        /// </summary>
        /// <returns></returns>
        public iResponse CloseCurrentChannelZero()
        {
            return SetCurrentChannelZeroStatus(false);
        }
        /// <summary>
        /// 设置电流零位状态
        /// </summary>
        /// <returns></returns>
        public iResponse SetCurrentChannelZeroStatus(bool isEnable)
        {
            // The flag is sent as 1 or 0. OpenCurrentChannelZero and CloseCurrentChannelZero both
            // go through this method.
            string cmd = string.Format("CHANnel:ZERo {0}", isEnable ? 1 : 0);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 设置参考测量档位：NPLC sysnchronous切换与测量滤波器显示位数 。滤波器通道可设置600及600以下位数，RDT的通道数可设置10000及以下位数。
        /// </summary>
        /// <param name="digits"></param>
        /// <param name="tempDigits"></param>
        /// <param name="type"></param>
        /// <param name="filterNum"></param>
        /// <returns></returns>
        public iResponse SetDisplayParams(int digits, int tempDigits, NPLCType type, int filterNum)
        {
            // The NPLC choice is sent as its numeric enum value, and the other three numbers are
            // sent as given, without clamping.
            string cmd = string.Format("SYSTem:DISPlaysetting {0},{1},{2},{3}", digits, tempDigits, Convert.ToInt32(type), filterNum);
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 表格配置显示切换
        /// </summary>
        /// <param name="singleChannelType">单通道切换, 0代表竖屏, 1代表竖屏单通道表格, 2代表横屏单通道表格,4代表竖屏单通道表格双屏，5代表横屏单通道表格双屏</param>
        /// <param name="channelType">多通道切换,6代表竖屏多通道表格, 7代表横屏多通道表格，8代表竖屏单通道表格双屏，9代表横屏单通道表格双屏</param>
        /// <returns></returns>
        public iResponse SetChartType(int singleChannelType, int channelType)
        {
            // Two commands in one error-checked call: the single-channel layout first, then the
            // multi-channel layout.
            string cmd = string.Format("PATTern:SCMM:CHARttype {0}", singleChannelType);
            string cmd2 = string.Format("PATTern:DTM:CHARttype {0}", channelType);
            string[] cmds = new string[] { cmd, cmd2 };
            return this.OnExecuteCheckError(cmds);
        }

        /// <summary>
        /// 获取所有记录名
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetAllLog()
        {
            string cmd = "TRACe:CATalog?";
            AnalyseReturnValueHandler<string[]> handle = delegate(string[] returnValue, out string[] result)
            {
                // An empty reply gives null and false; otherwise the record names are split on
                // commas with empty entries kept.
                if (returnValue[0] != string.Empty)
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
            return this.OnExecute<string[]>(handle, cmd);
        }

        /// <summary>
        /// 获取记录数据
        /// </summary>
        /// <param name="trace"></param>
        /// <returns></returns>
        public iResponse<string> GetLogData(int trace)
        {
            // The trace number is placed in the command header, so trace 2 gives "TRACe2:DATA?".
            string cmd = string.Format("TRACe{0}:DATA?", trace);
            return this.InnerGetString(cmd);

        }
        /// <summary>
        /// 开始记录
        /// </summary>
        /// <returns></returns>
        public iResponse StartLogging()
        {
            string cmd = "TRACe:STARt";
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 停止记录
        /// </summary>
        /// <returns></returns>
        public iResponse StopLogging()
        {
            string cmd = "TRACe:STOP";
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 查询记录状态
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetLogState()
        {
            string cmd = "TRACe:STATe?";
            return this.InnerGetString(cmd);

        }
        /// <summary>
        /// 设置UI界面切换功能
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetUIFunction(UIFunctionType type)
        {
            // The enum member name, not its number, is sent, for example "PATTern:MAIN:PATTerns
            // DMM".
            string cmd = string.Format("PATTern:MAIN:PATTerns {0}", type.ToString());
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 获取UI界面切换功能
        /// </summary>
        /// <returns></returns>
        public iResponse<UIFunctionType> GetUIFunction()
        {
            string cmd = "PATTern:MAIN:PATTerns?";
            // Matches the reply against the UIFunctionType member names, ignoring case, so "dmm"
            // gives UIFunctionType.DMM. Without a match the result stays DMM and the handler
            // returns false.
            AnalyseReturnValueHandler<UIFunctionType> handle = delegate(string[] returnValue, out UIFunctionType result)
            {
                result = UIFunctionType.DMM;
                string temp = returnValue[0];
                Dictionary<string, int> results = new Dictionary<string, int>();

                Array enums = Enum.GetValues(typeof(UIFunctionType));
                foreach (object item in enums)
                {
                    // Each member's GetHashCode is stored as its value and cast back to
                    // UIFunctionType below.
                    results.Add(item.ToString(), item.GetHashCode());
                }
                string temp_key = results.Keys.FirstOrDefault(t => t.ToUpper().Equals(temp.ToUpper()));            
                if (!string.IsNullOrEmpty(temp_key))
                {
                    result = (UIFunctionType)results[temp_key];                    
                    return true;
                }

                return false;
            };
            return this.OnExecute<UIFunctionType>(handle, cmd);
        }
        /// <summary>
        /// 获取测量档位
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureGearConfig> GetREF1MeasureGearConfig()
        {
            string cmd = "DMM:CHANnel:CONfig?";
            AnalyseReturnValueHandler<MeasureGearConfig> handle = delegate(string[] returnValue, out MeasureGearConfig result)
            {
                /*
                  测量类型――DCV | 2W | 4W| DCI
                  补偿类型――0 | 1
                  高阻――0 | 1
                  仿流――0 | 1
                 */
                result = new MeasureGearConfig();
                // The reply is "type,second,offset" with an optional fourth flag, for example
                // "DCV,x,0,1". GearItem.Parse receives the first two fields, and OpenOffset is
                // true only when the third field is "1".
                string[] strs = returnValue[0].Split(new char[] { ',' });
                if (strs.Length >= 3)
                {
                    result.Item = GearItem.Parse(strs[0], strs[1]);
                    result.OpenOffset = (strs[2] == "1");
                    // The fourth field is read only when there are exactly four fields. It sets
                    // HighImpedance for DCV and CurrentFantasy for 4W; for 2W and DCI it is
                    // ignored.
                    if (strs.Length == 4)
                    {
                        if (strs[0] == "DCV") result.HighImpedance = (strs[3] == "1");
                        else if (strs[0] == "4W") result.CurrentFantasy = (strs[3] == "1");
                    }
                    return true;
                }
                else return false;

            };
            return this.OnExecute<MeasureGearConfig>(handle, cmd);
        }

        /// <summary>
        /// 设置测量档位
        /// </summary>
        /// <returns></returns>
        public iResponse SetREF1MeasureGearConfig(MeasureGearConfig config)
        {
            string cmd = string.Format("DMM:CHANnel:CONfig {0}", config.GetCommandString());

            return this.OnExecuteCheckError(new string[] { cmd });
        }

        /// <summary>
        /// 获取参考测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureValue> GetREF1MeasureValue()
        {
            string cmd = "DMM:DATA:Last?";
            AnalyseReturnValueHandler<MeasureValue> handle = delegate(string[] returnValue, out MeasureValue result)
            {
                result = new MeasureValue();
                // The reply is "value,unitID" with an optional offset, for example "1.23,1240"
                // giving 1.23 in volts. A value that ICStringToDouble rejects gives false. A unit
                // field that is not an integer throws from Convert.ToInt32.
                string[] strs = returnValue[0].Split(new char[] { ',' });
                if (strs.Length >= 2)
                {
                    double val;
                    if (DataConverter.ICStringToDouble(strs[0], out val))
                    {
                        result.Value = val;
                        result.Unit = Unit.Parse(Convert.ToInt32(strs[1]));
                        // The offset is used only when there are exactly three fields; an
                        // unreadable offset is skipped without failing the reading.
                        if (strs.Length == 3)
                        {
                            double offset;
                            if (DataConverter.ICStringToDouble(strs[2], out offset)) result.OffsetValue = offset;
                        }
                        return true;
                    }
                }
                return false;


            };
            return this.OnExecute<MeasureValue>(handle, cmd);
        }
        /// <summary>
        /// 获取参考测量NPLC
        /// </summary>
        /// <returns></returns>
        public iResponse<NPLCType> GetREF1NPLCType()
        {
            string cmd = "DMM:DISPlay:CONfig? 0";
            AnalyseReturnValueHandler<NPLCType> handle = delegate(string[] returnValue, out NPLCType result)
            {
                result = NPLCType.Fast;
                // Exactly one reply element is required. Enum.TryParse accepts either a member
                // name or a number, and on failure result becomes the enum's zero value, not the
                // Fast set above.
                if (returnValue.Length == 1)
                {
                    if (Enum.TryParse(returnValue[0], out result)) return true;
                }
                return false;
            };
            return this.OnExecute<NPLCType>(handle, cmd);
        }
        /// <summary>
        /// 设置参考测量NPLC
        /// </summary>
        /// <returns></returns>
        public iResponse SetREF1NPLCType(NPLCType nplc)
        {
            // Selector 0 of DMM:DISPlay:CONfig is the NPLC; the enum is sent through a ushort cast
            // as its number.
            string cmd = string.Format("DMM:DISPlay:CONfig 0,{0}", (ushort)nplc);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取参考测量位数
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetREF1DisplayDights()
        {
            string cmd = "DMM:DISPlay:CONfig? 1";
            return this.InnerGetInt32(cmd);
        }
        /// <summary>
        /// 设置参考测量位数
        /// </summary>
        /// <returns></returns>
        public iResponse SetREF1DisplayDights(int dights)
        {
            // Clamped to the range 6 to 9, so 4 sends 6 and 12 sends 9.
            if (dights < 6) dights = 6;
            else if (dights > 9) dights = 9;
            string cmd = string.Format("DMM:DISPlay:CONfig 1,{0}", dights);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取参考测量滤波器指数
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetREF1Filters()
        {
            string cmd = "DMM:DISPlay:CONfig? 2";
            return this.InnerGetInt32(cmd);
        }
        /// <summary>
        /// 设置参考测量滤波器指数
        /// </summary>
        /// <returns></returns>
        public iResponse SetREF1Filters(int filters)
        {
            // Clamped to the range 1 to 999, so 0 sends 1 and 5000 sends 999.
            if (filters < 1) filters = 1;
            else if (filters > 999) filters = 999;
            string cmd = string.Format("DMM:DISPlay:CONfig 2,{0}", filters);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取参考标准表补偿开关
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetOffsetEnableState()
        {
            string cmd = "DMM:CHANnel:OFFSetenable?";
            return this.InnerGetOpenCloseState(cmd);
        }
        /// <summary>
        /// 设置参考标准表补偿开关
        /// </summary>
        /// <returns></returns>
        public iResponse SetOffsetEnableState(OpenCloseState state)
        {
            // The enum's numeric value is sent; GetOffsetEnableState reads it back through the
            // on/off mapping.
            string cmd = string.Format("DMM:CHANnel:OFFSetenable {0}", (int)state);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 设置实时数据上传，返回CSV格式的实时数据流，但需要在仪器上操作。
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        public iResponse StartDataAutoUpload(int interval)
        {
            // Clamped to the range 100 to 10000, so 50 sends 100 and 20000 sends 10000.
            if (interval < 100) interval = 100;
            else if (interval > 10000) interval = 10000;
            string cmd = string.Format("DMM:DATAupload 1,{0}", interval);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        public iResponse CloseDataAutoUpload()
        {
            // Argument 0 turns off the upload that StartDataAutoUpload starts with argument 1.
            string cmd = "DMM:DATAupload 0";
            return this.OnExecuteCheckError(new string[] { cmd });
        }

        public iResponse<List<string>> GetUSB_Location()
        {
            string cmd = string.Format("DIAGnostic:SYSTem:VPID?");
            AnalyseReturnValueHandler<List<string>> handle = delegate(string[] returnvalue, out List<string>result)
            {
                result = new List<string>();
                // The reply is "vid,pid" in hexadecimal without a prefix, and both must parse as
                // ushort. USBDevice.Find is called with the pid before the vid. The result lists
                // each DeviceLocation once, in the order found.
                var temp = returnvalue[0].Split(new char[]
                                                {
                                                    ','
                                                });
                string vid = temp[0];
                string pid = temp[1];
                ushort vidValue, pidValue;
                if (ushort.TryParse(pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pidValue)
                    && ushort.TryParse(vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vidValue))
                {
                    
                    List<DeviceProperties> infos = new List<DeviceProperties>();
                    bool isExit = false;
                    if (USBDevice.Find(pidValue, vidValue, ref infos))
                    {
                        foreach (var value in infos)
                        {
                            // Duplicate locations from several matching entries are added only
                            // once.
                            if (!result.Contains(value.DeviceLocation))
                            {
                                
                                result.Add(value.DeviceLocation);
                                isExit = true;
                            }
                        }
                        if (!isExit)
                        {
                            result.Add(infos[0].DeviceLocation);
                        }
                        return true;
                    }
                }
                return false;
            };
            return OnExecute<List<string>>(handle, cmd);
        }

        /// <summary>
        /// 通过U盘将文件进行读取
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public iResponse<string> ReadDatatoUSB(string fileName)
        {
            // Prefixes the instrument's "\Hard Disk\" folder and reads the file through
            // GetFileData.
            string FileName = string.Format(@"\Hard Disk\{0}", fileName);
            return this.GetFileData(FileName);
        }
        /// <summary>
        /// 通过U盘向文件进行写入
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileData"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse AddDatatoUSB(string fileName,string fileData, FileWriteType type)
        {
            string FileName = string.Format(@"\Hard Disk\{0}", fileName);
            return this.WriteDataToFile(FileName,fileData,type);
        }
        /// <summary>
        /// 从SD卡上读取数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public iResponse<string> DataReadtoStorageCard(string fileName)
        {
            // Same as ReadDatatoUSB but under "\Storage_Card\".
            string FileName = string.Format(@"\Storage_Card\{0}", fileName);
            return this.GetFileData(FileName);
        }
        /// <summary>
        /// 将数据写入到SD卡
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileData"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse<bool> DataAddtoStorageCard(string fileName, string fileData, FileWriteType type)
        {
            string FileName = string.Format(@"\Storage_Card\{0}", fileName);
            return this.WriteDataToFile(FileName,fileData,type);
        }
        /// <summary>
        /// 存储卡是否被占用
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> StorageCardState()
        {
            // Only an exact, case-sensitive "TRUE" counts as true; "True" or "1" give false but
            // still a successful parse. An empty reply fails.
            string cmd = "MMEMory:EXISt:DIREctory? \"\\Storage_Card\"";
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    if (returnValue[0] == "TRUE") result = true;
                    else result = false;
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return this.OnExecute<bool>(handle, cmd);
        }
        /// <summary>
        /// U盘是否被占用
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> USBdriveState()
        {
            string cmd = "MMEMory:EXISt:DIREctory? \"\\Hard Disk\"";
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    // Convert.ToBoolean is case-insensitive here, unlike StorageCardState, but
                    // text other than True or False throws.
                    result = Convert.ToBoolean(returnValue[0]);
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return this.OnExecute<bool>(handle, cmd);
        }
        public iResponse<bool> GetSystem5V()
        {
            // The same voltage query serves three methods. At least three comma fields are
            // required. The 5 V flag is field 1 and is true only when it is "1".
            string cmd = "DIAGnostic:SYSTem:INFOs:VOLTages?";
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
            {
                string[] strs = returnValue[0].Split(new char[] { ',' });
                if (strs.Length >= 3)
                {

                    result = (strs[1] == "1");
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return this.OnExecute<bool>(handle, cmd);
        }

        public iResponse<double> GetSystem12V()
        {
            string cmd = "DIAGnostic:SYSTem:INFOs:VOLTages?";
            AnalyseReturnValueHandler<double> handle = delegate(string[] returnValue, out double result)
            {
                string[] strs = returnValue[0].Split(new char[] { ',' });
                if (strs.Length >= 3)
                {

                    result =Convert.ToDouble(strs[0]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.OnExecute<double>(handle, cmd);

        }

        public iResponse<bool> GetSystem3_3V()
        {
            string cmd = "DIAGnostic:SYSTem:INFOs:VOLTages?";
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
            {
                string[] strs = returnValue[0].Split(new char[] { ',' });
                if (strs.Length >= 3)
                {

                    // The 3.3 V flag is field 2, true only when it is "1".
                    result = (strs[2] == "1");
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return this.OnExecute<bool>(handle, cmd);
        }
        /// <summary>
        /// 设置LCD背光亮度
        /// </summary>
        /// <param name="type">0代表LCD1背光,1代表LCD2背光</param>
        /// <param name="level">0代表关，1为6.25%亮度，2为12.5%，3为18.75%，....15为100%</param>
        /// <returns></returns>
        public iResponse SetBrightness(BrightnessType type,string level)
        {
            // string.Format writes the BrightnessType enum by member name, not by number; level is
            // sent as the text given.
            string cmd = string.Format("DISPlay:BRIGhtness {0},{1}", type, level);
            return OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取LCD背光亮度
        /// </summary>
        /// <param name="type">0代表LCD1背光,1代表LCD2背光</param>
        /// <returns>0代表关，1为6.25%亮度，2为12.5%，3为18.75%，....15为100%</returns>
        public iResponse<string> GetBrightness(BrightnessType type)
        {
            string cmd = string.Format("DISPlay:BRIGhtness? {0}", type);
            return InnerGetString(new string[] { cmd });
        }
        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public iResponse DisplayDialogBox(string Message)
        {
            string cmd = string.Format("DISPlay:MESSagebox \"{0}\"", Message);
            // Policy 6000, 300, 1 for this call only, presumably while the message box is shown.
            return this.OnExecuteCheckError(new iPolicy(6000,300,1), new string[] { cmd });
        }
        /// <summary>
        /// 判断设备是否在主界面
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetDeviceIsShowMainForm()
        {
            string cmd = "DISPlay:HOME?";
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
            {
                // Only "0" and "1" are accepted; any other reply gives false with a failed parse.
                if(returnValue[0].Equals("0"))
                {
                    result=false;
                    return true;
                }
                else if(returnValue[0].Equals("1"))
                {
                    result=true;
                    return true;
                }
                else
                {
                    result=false;
                    return false;
                }
                
            };
            return this.OnExecute<bool>(handle, cmd);
        }
        /// <summary>
        /// 执行从设置或任何其他菜单的主屏幕
        /// </summary>
        /// <returns></returns>
        public iResponse SetDeviceGoBackToMainForm()
        {
            string cmd = "DISPlay:HOME";
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取系统颜色模式
        /// </summary>
        /// <returns></returns>
        public iResponse<SystemThemeModel> GetSystemTheme()
        {
            string cmd = "DISPlay:THEMe?";
            AnalyseReturnValueHandler<SystemThemeModel> handle = delegate(string[] returnValue, out SystemThemeModel result)
            {
                // The reply is compared case-sensitively, so "dark" gives Unknow and false.
                if (returnValue[0] == "Dark")
                {
                    result = SystemThemeModel.Dark;
                    return true;
                }
                else if (returnValue[0] == "Light")
                {
                    result = SystemThemeModel.Light;
                    return true;
                }
                else
                {
                    result =SystemThemeModel.Unknow;
                    return false;
                }
            };
            return this.OnExecute<SystemThemeModel>(handle, cmd);
        }
        /// <summary>
        /// 设置系统颜色模式
        /// </summary>
        /// <param name="model"></param>
        /// <param name="restartSwitch"></param>
        /// <returns></returns>
        public iResponse SetSystemTheme(SystemThemeModel model,OpenCloseState restartSwitch)
        {
            string cmd = string.Empty;
            // Any model other than Light, including Unknow, sends Dark; the restart flag is sent
            // as the enum's number.
            if (model == SystemThemeModel.Light)
                cmd = string.Format("DISPlay:THEMe Light,{0}", Convert.ToInt32(restartSwitch));
            else
                cmd = string.Format("DISPlay:THEMe Dark,{0}", Convert.ToInt32(restartSwitch));
            return this.OnExecuteCheckError(new string[] { cmd});
        }
        /// <summary>
        /// 获取所有样式名称
        /// </summary>
        /// <returns></returns>
        public iResponse<List<string>> GetAllThemeName()
        {
            string cmd = "DISPlay:THEMe:ALLNames?";
            AnalyseReturnValueHandler<List<string>> handle = delegate(string[] returnValue, out List<string> result)
            {
                result = new List<string>();
                // Theme names are split on commas; an empty reply gives a list with one empty
                // string, still reported as success.
                string[] strs = returnValue[0].Split(',');
                if (strs.Length != 0)
                {
                    foreach (var item in strs)
                    {
                        result.Add(item);
                    }
                    return true;
                }
                else return false;
            };
            return this.OnExecute<List<string>>(handle, cmd);
        }
        /// <summary>
        /// 设置温度单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetTemperatureUnit(Unit unit)
        {
            // The unit is sent as its code from GetUnitID, so TemperatureUnit.C sends
            // "UNIT:TEMPerature 1001".
            string cmd = string.Format("UNIT:TEMPerature {0}", GetUnitID(unit));
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 获取温度单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetTemperatureUnit()
        {
            string cmd = "UNIT:TEMPerature?";
            AnalyseReturnValueHandler<Unit> handle = delegate(string[] returnValue, out Unit unit)
            {                
                unit = TemperatureUnit.unknown;
                // The unit code is the second comma field, so a reply such as "x,1002" gives
                // TemperatureUnit.F. Fewer than two fields, or a code that GetUnitByID rejects,
                // give false.
                var temp = returnValue[0].Split(',');
                if (temp.Length >= 2)
                {
                    if (GetUnitByID(temp[1], out unit))
                    {
                        return true;
                    }                    
                }                              
                return false;
            };
            return this.OnExecute<Unit>(handle, cmd);
        }
        #endregion
        #region 磁盘管理

        /// <summary>
        /// 获取磁盘信息
        /// </summary>
        /// <returns></returns>
        public iResponse<int[]> MemorySize()
        {
            string cmd = "MMEMory:FREE:ALL?";
            AnalyseReturnValueHandler<int[]> handle = delegate(string[] returnValue, out int[] result)
            {
                var temp = returnValue[0].Split(',');
                // A two-element array is returned even on failure, holding zeros. Non-numeric
                // fields throw from Convert.ToInt32.
                result = new int[2];
                if (temp.Length >= 2)
                {
                    result[0] = Convert.ToInt32(temp[0]);
                    result[1] = Convert.ToInt32(temp[1]);
                    return true;
                }
                return false;
            };
            return this.OnExecute<int[]>(handle, cmd);
        }
        /// <summary>
        /// 获取内存使用信息
        /// </summary>
        /// <param name="diskName"></param>
        /// <returns></returns>
        public iResponse<long[]> DiskSize(string diskName)
        {
            string cmd = string.Format("MMEMory:DISK:FREE? {0}", diskName);
            AnalyseReturnValueHandler<long[]> handle = delegate(string[] returnValue, out long[] result)
            {
                var temp = returnValue[0].Split(',');
                // Same two-field layout as MemorySize, but parsed as Int64, so disk values above
                // int.MaxValue fit.
                result = new long[2];
                if (temp.Length >= 2)
                {
                    result[0] = Convert.ToInt64(temp[0]);
                    result[1] = Convert.ToInt64(temp[1]);
                    return true;
                }
                return false;
            };
            return this.OnExecute<long[]>(handle, cmd);
        }
        /// <summary>
        /// 获取目录信息
        /// </summary>
        /// <param name="directotyName"></param>
        /// <returns></returns>
        public iResponse<int[]> MemoryCatalog(string directotyName)
        {
            // The directory name is quoted; the first two reply fields are parsed as int, as in
            // MemorySize.
            string cmd = string.Format("MMEMory:CATalog? \"{0}\"", directotyName);
            AnalyseReturnValueHandler<int[]> handle = delegate(string[] returnValue, out int[] result)
            {
                var temp = returnValue[0].Split(',');
                result = new int[2];
                if (temp.Length >= 2)
                {
                    result[0] = Convert.ToInt32(temp[0]);
                    result[1] = Convert.ToInt32(temp[1]);
                    return true;
                }
                return false;
            };
            return this.OnExecute<int[]>(handle, cmd);
        }
        /// <summary>
        /// 向文件写入文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public iResponse<bool> WriteDataToFile(string filename, string data, FileWriteType type)
        {
            // Any non-empty reply is a successful parse. Only an exact "OK" gives true, so a
            // rejected write shows up as false inside a correct response. The write mode is sent
            // by enum member name.
            string cmd = string.Format("MMEMory:DATA \"{0}\",{1},{2}", filename,data,type.ToString());
            AnalyseReturnValueHandler<bool> handle = delegate(string[] returnValue, out bool result)
            {
                if (returnValue.Length != 0)
                {
                    if (returnValue[0] == "OK") result = true;
                    else result = false;
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return this.OnExecute<bool>(handle, cmd);
        }
        /// <summary>
        /// 获取参考内存文件的数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public iResponse<string> GetFileData(string fileName)
        {
            // The file name is quoted, and the contents come back as raw text.
            string cmd = string.Format("MMEMory:DATA? \"{0}\"", fileName);
            return InnerGetString(new string[] { cmd });
        }
        #endregion
        #region 启动界面控制
        public iResponse SetChangeStartLogo()
        {
            // Always sends the fixed file name bootLogo.bmp, in double quotes.
            string path=("bootLogo.bmp");
            string str = "DIAGnostic:BLOGo \"" + path + "\"";
            return this.OnExecuteCheckError(new string[] { str });
        }

        /// <summary>
        /// 获取所有logo图片
        /// </summary>
        /// <returns></returns>
        public iResponse<List<string>> GetAllLogoImage()
        {
            string cmd = "DIAGnostic:LOGO?";
            // Logo names are split on commas, in reply order.
            AnalyseReturnValueHandler<List<string>> handle = delegate(string[] returnValue, out List<string> result)
            {
                result = new List<string>();
                string[] strs = returnValue[0].Split(',');
                if (strs.Length >= 1)
                {
                    for (int i = 0; i < strs.Length; i++)
                    {
                        result.Add(strs[i]);
                    }
                    return true;
                }
                else return false;
            };
            return this.OnExecute<List<string>>(handle, cmd);

        }

        public iResponse SetDeviceBootLogo(CompanyName Company)
        {
            List<iResult> originalResults = new List<iResult>();

            string str = string.Empty;
            // Each of the two recognised enum members maps to its own .bmp name. Any other value
            // returns Fault4000 with an empty result list and sends nothing.
            if (Company == CompanyName.ConST)
                str = "ConST.bmp";
            else if (Company == CompanyName.Telveria)
                str = "Telveria.bmp";
            else
            {
                return new iResponse(originalResults, iErrorCode.Fault4000);
            }
            // The bitmap name goes in single quotes, unlike SetChangeStartLogo, which uses double
            // quotes.
            string cmd = "DIAGnostic:LOGO '" + str + "'";
            return OnExecuteCheckError(new string[] {cmd});
        }

        public iResponse DelDeviceBootLogo(CompanyName Company)
        {
            List<iResult> originalResults = new List<iResult>();

            string str = string.Empty;
            if (Company == CompanyName.ConST)
                str = "ConST.bmp";
            else if (Company == CompanyName.Telveria)
                str = "Telveria.bmp";
            else
            {
                return new iResponse(originalResults, iErrorCode.Fault4000);
            }
            // Same name mapping as SetDeviceBootLogo, sent with the DELete form of the command.
            string cmd = "DIAGnostic:LOGO:DELete '" + str + "'";
            return this.OnExecuteCheckError(new string[] {cmd});
        }

        public iResponse SetDeviceReset()
        {
            List<iResult> originalResults = new List<iResult>();
            // Sends the restore command with its fixed arguments, then blocks the caller for 22000
            // ms whatever the result, before returning the first response.
            string cmd = "DIAGnostic:SYSTem:RESTore Manufactor,3721";
            var res1= this.OnExecuteCheckError(new string[] { cmd });
            Thread.Sleep(22000);
            return res1;
        }
        #endregion
        #region 功能使能
        /// <summary>
        /// 获取主机固件的版本（通过固件名称）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public iResponse<iVersion> GetHostSoftwareVersionNumberByName(string fileName)
        {
            // The file name is appended unquoted; the reply must parse into an iVersion with a DMM
            // prefix.
            string cmd = string.Format("DIAGnostic:VERSion? {0}", fileName);
            return this.InnerGetiVersion(cmd);
        }
        /// <summary>
        /// 获取功能使能的状态
        /// </summary>
        /// <returns></returns>
        public iResponse<List<bool>> GetFunctionState(ProjectType pjcType)
        {
            // The project type is sent as its number. The reply is split on commas with empty
            // entries removed, and only "1" counts as enabled, so "1,0,,1" gives [true, false,
            // true]. An empty reply gives null and false.
            string cmd = "DIAGnostic:FEATures:ENABle? " + (int)pjcType;
            AnalyseReturnValueHandler<List<bool>> handle = delegate(string[] returnValue, out List<bool> result)
            {
                string temp = returnValue[0];
                if (temp.Length > 0)
                {
                    result = new List<bool>();
                    string[] results = temp.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var item in results)
                    {
                        if (item.Equals("1"))
                            result.Add(true);
                        else
                            result.Add(false);
                    }
                    return true;
                }
                else
                {
                    result = null;
                    return false;
                }
            };
            return this.OnExecute<List<bool>>(handle, cmd);
        }
        /// <summary>
        /// 设置功能使能的状态
        /// </summary>
        /// <param name="pjcType"></param>
        /// <param name="state"></param>
        public iResponse SetFunctionState(ProjectType pjcType,OpenCloseState state)
        {
            // Both enums are sent as their numeric values, separated by a comma.
            string cmd = string.Format("DIAGnostic:FEATures:ENABle {0},{1}",(int)pjcType,(int)state);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        #endregion
        #region 功能添加
        /// <summary>
        /// 获取证书码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetEquipmentVPID()
        {
            string cmd = string.Format("DIAGnostic:SYSTem:VPID?");
            return this.InnerGetString(new string[] { cmd });
        }
        /// <summary>
        /// 固定的证书码
        /// </summary>
        /// <returns></returns>
        public iResponse SetEquipmentVPID()
        {
            string cmd = "DIAGnostic:SYSTem:VPID TelveRia";
            return OnExecuteCheckError(new string[] { cmd});
        }
        #endregion
        #region 语言设置命令
        /// <summary>
        /// 读语言设置
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetLanguage()
        {            
            string cmd = string.Format("DIAGnostic:LANGuage?");
            return this.InnerGetString(new string[] { cmd });
        }
        /// <summary>
        /// 设置语言环境
        /// </summary>
        /// <param name="icid">EN-AU 澳大利亚的英语。; EN-GB 英国的英语; EN-US 美国英语; FR-FR 法国; DE-DE 德国; ZH-CN 中文简体中文; ZH-HK 中国繁体中文(香港); ZH-TW 中国繁体简体中文; JAVA - 日常;</param>
        /// <returns></returns>
        public iResponse SetLanguage(string icid)
        {
            // The locale code is sent as given; the parameter comment lists the accepted forms.
            string cmd = string.Format("DIAGnostic:LANGuage {0}", icid);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 设置语言环境
        /// </summary>
        /// <param name="icid">EN-AU 澳大利亚的英语。; EN-GB 英国的英语; EN-US 美国英语; FR-FR 法国; DE-DE 德国; ZH-CN 中文简体中文; ZH-HK 中国繁体中文(香港); ZH-TW 中国繁体简体中文; JAVA - 日常;</param>
        /// <param name="reboot"></param>
        /// <returns></returns>
        public iResponse SetLanguage(string icid, bool reboot)
        {
            // The reboot flag is sent as 1 or 0 after the locale code.
            string cmd = string.Format("DIAGnostic:LANGuage {0},{1}", icid, reboot?1:0);
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        #endregion

        #region 自动化检测


        /// <summary>
        /// 获取系统电压
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetSystemVoltage()
        {
            // Same query as GetSystem5V, but the whole reply, commas included, is handed to
            // ICStringToDouble; an empty reply gives 0 and false.
            string cmd = "DIAGnostic:SYSTem:INFOs:VOLTages?";
            AnalyseReturnValueHandler<double> handle = delegate(string[] returnValue, out double result)
            {
                if (returnValue[0].Length > 0)
                {
                    DataConverter.ICStringToDouble(returnValue[0], out result);
                    return true;
                }
                else
                {
                    result = 0.0f;
                    return false;
                }
            };
            return this.OnExecute<double>(handle, cmd);
        }

        /// <summary>
        /// 对时机com口进行检测
        /// </summary>
        /// <returns></returns>
        public iResponse<string> CheckSerialPortCom0()
        {
            // The port-check result comes back as raw text.
            string cmd = "DIAGnostic:COM:CHECker COM0";
            return this.InnerGetString(cmd);
        }
        /// <summary>
        /// 对时钟com口进行检测
        /// </summary>
        /// <returns></returns>
        public iResponse<string> CheckSerialPortCom3()
        {
            string cmd = "DIAGnostic:COM:CHECker COM3";
            return this.InnerGetString(cmd);
        }
        /// <summary>
        /// 关闭检测器
        /// </summary>
        /// <returns></returns>
        public iResponse SetCheckerClose()
        {
            // Argument 0 of the checker command stops the test. 1 starts a test, 2 selects one,
            // and 3 queries its state.
            string cmd = "DIAGnostic:SCREen:CHECker 0";
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 设置运行检测器
        /// </summary>
        /// <returns></returns>
        public iResponse SetCheckerOpen(ProgramFunction function)
        {
            // Starts the test picked by the enum's numeric value, with a 3000, 300, 3 policy for
            // this call.
            string cmd = string.Format("DIAGnostic:SCREen:CHECker 1,{0}",Convert.ToInt32(function));
            return this.OnExecuteCheckError(new Selbera.Comm.Commander.iPolicy(3000, 300, 3), new string[] { cmd });
        }
        /// <summary>
        /// 设置上传检测器状态
        /// </summary>
        /// <returns></returns>
        public iResponse SetCheckerSelect(ProgramFunction function)
        {
            // Argument 2 with the function's number selects the test for reporting.
            string cmd = string.Format("DIAGnostic:SCREen:CHECker 2,{0}",Convert.ToInt32(function));
            return this.OnExecuteCheckError(new string[] { cmd });
        }
        /// <summary>
        /// 查询检测器状态
        /// </summary>
        /// <returns></returns>
        public iResponse<List<string>> GetCheckerState()
        {
            // The reply is Base64 and must decode to at least three bytes. Byte 0 names the test
            // (0 to 7; other values add no name), byte 1 is 0 while testing and any other value
            // when done, and byte 2 is 0 on failure. For example, bytes {3,1,1} give
            // ["LAN","TestCompletion","TestSuccess"].
            string cmd = "DIAGnostic:SCREen:CHECker 3";
            AnalyseReturnValueHandler<List<string>> handle= delegate(string[] returnValue, out List<string> result)
            {
               result=new List<string>();
               // Convert.FromBase64String throws on text that is not valid Base64, rather than
               // returning false.
               byte[] words=Convert.FromBase64String(returnValue[0]);
               if (words.Length >= 3)
               {
                   if (words[0] == 0)
                   {
                       result.Add("Badpixel");
                   }
                   else if (words[0] == 1)
                   {
                       result.Add("Touch");
                   }
                   else if (words[0] == 2)
                   {
                       result.Add("Speaker");
                   }
                   else if (words[0] == 3)
                   {
                       result.Add("LAN");
                   }
                   else if (words[0] == 4)
                   {
                       result.Add("Wifi");
                   }
                   else if (words[0] == 5)
                   {
                       result.Add("ABButton");
                   }
                   else if (words[0] == 6)
                   {
                       result.Add("USBPrincipal");
                   }
                   else if (words[0] == 7)
                   {
                       result.Add("BLE");
                   }
                   if (words[1] == 0) result.Add("BeingTested");
                   else result.Add("TestCompletion");
                   if (words[2] == 0) result.Add("TestFailure");
                   else result.Add("TestSuccess");
                   return true;
               }
               else
               {
                   return false;
               }
                
            };
            return this.OnExecute<List<string>>(handle,cmd);
        }
        #endregion
    }
}
