/*
 * Turns device methods described by interface attributes and optional XML into commands sent to a
 * device, then shapes the replies. The static loader reflects over a device type's interfaces and
 * merges an XML config into an XDeviceInfo. At run time, RunMethod passes each argument through
 * its converter script, ExecuteCommand fills each command's placeholders and sends it, keeping
 * replies by command index, and GetReturnValues maps those replies to declared return values
 * through processor scripts. Every instance lookup searches DeviceMethodList, which must be filled
 * before any method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.Device.Base.Core;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.XDeviceEngine.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Reflection;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;

namespace Cal2.XDeviceEngine
{
    public class DeviceEngine : SimpleViewModel
    {
        #region 欄位
        /// <summary>
        /// Runs the converter scripts attached to inputs and the data-processor scripts attached to
        /// return values.
        /// </summary>
        private ScriptEngine scriptEngine = new ScriptEngine();

        /// <summary>
        /// Every name lookup in the instance methods searches this list, and the static loader does
        /// not fill it.
        /// </summary>
        private ObservableCollection<XDeviceMethod> deviceMethodList = new ObservableCollection<XDeviceMethod>();
        private List<ScriptMethod> scriptMethodList = new List<ScriptMethod>();
        #endregion

        #region 屬性
        public ObservableCollection<XDeviceMethod> DeviceMethodList
        {
            get { return deviceMethodList; }
            set { SetPropertyValue(ref deviceMethodList, value, "DeviceMethodList"); }
        }

        /// <summary>
        /// 指列印機命令結束字元
        /// </summary>
        private char[] _Eofs;
        /// <summary>
        /// 指列印機命令結束字元
        /// </summary>
        public char[] Eofs
        {
            // Used as the terminators of every text command built by CreateICommCommand, together
            // with the ASCII encoding that nothing in this class changes; hex commands ignore
            // both.
            get { return _Eofs; }
            set { SetPropertyValue(ref _Eofs, value, "Eofs"); }
        }

        /// <summary>
        /// 裝置資料編碼
        /// </summary>
        private System.Text.Encoding _DeviceEncoding = System.Text.Encoding.ASCII;
        #endregion

        public DeviceEngine()
        {
        }

        #region static 方法
        /// <summary>
        /// 載入裝置方法(會將internal XDeviceConfig Xml設定)
        /// </summary>
        /// <param name="configXml"></param>
        /// <returns></returns>
        public static XDeviceInfo LoadXDeviceConfigXml(Type xdeviceType, String configXml)
        {
            #region xdevice Attribute(method,input,return)
            // The loader scans only methods declared on the interfaces the type implements, so it
            // never reads attributes placed on the class's own methods.
            List<XDeviceMethodAttribute> deviceMethodAttributes = new List<XDeviceMethodAttribute>();
            List<InputParameterAttribute> inputParameterAttributes = new List<InputParameterAttribute>();
            List<ReturnValueAttribute> returnValueAttributes = new List<ReturnValueAttribute>();

            var interfaces = xdeviceType.GetInterfaces();
            foreach (Type i in interfaces)
            {
                var methods = i.GetMethods();
                foreach (MethodInfo m in methods)
                {
                    // Each attribute kind is pooled across all interface methods, so inputs and
                    // return values are later paired to methods by name, not by the method they
                    // sit on.
                    XDeviceMethodAttribute[] attribute = m.GetCustomAttributes(typeof(XDeviceMethodAttribute), true) as XDeviceMethodAttribute[];
                    InputParameterAttribute[] inputParameters = m.GetCustomAttributes(typeof(InputParameterAttribute), true) as InputParameterAttribute[];
                    ReturnValueAttribute[] returnValues = m.GetCustomAttributes(typeof(ReturnValueAttribute), true) as ReturnValueAttribute[];
                    if (attribute != null)
                        deviceMethodAttributes.AddRange(attribute);
                    if (inputParameters != null)
                        inputParameterAttributes.AddRange(inputParameters);
                    if (returnValues != null)
                        returnValueAttributes.AddRange(returnValues);
                }

            }

            var query = deviceMethodAttributes.Select(t => t.Method);
            ObservableCollection<XDeviceMethod> deviceMethodList = new ObservableCollection<XDeviceMethod>(query);
            foreach (var method in deviceMethodList)
            {
                // Flattens every attribute's InputParameterList and keeps entries whose MethodName
                // equals this method's name (case-sensitive); return values are matched the same
                // way below.
                var inputQuery = inputParameterAttributes
                    .SelectMany(t => t.InputParameterList, (t, p) =>
                    new { t = t, p = p }).Where(i => i.p.MethodName.Equals(method.Name))
                    .Select(i => i.p);
                // A LINQ query is never null, so InputParameters is always replaced, with an empty
                // collection when nothing matches.
                if (inputQuery != null)
                    method.InputParameters = new ObservableCollection<XDeviceInputParameter>(inputQuery);

                var returnValueQuery = returnValueAttributes
                    .SelectMany(t => t.ReturnValueList, (t, r) => new { t = t, r = r })
                    .Where(i => i.r.MethodName.Equals(method.Name))
                    .Select(i => i.r);
                if (returnValueQuery != null)
                    method.ReturnValues = new ObservableCollection<XDeviceReturnValue>(returnValueQuery);
            }
            #endregion

            #region 裝置組態載入(, config中的 xdevice config優先權較高)
            XDeviceInfo result = new XDeviceInfo() { EofChar = TextCommandEof.NULL };
            // Necessary methods come first because true sorts above false in descending order,
            // then SerialNumber decides; necessary 3, optional 1 and necessary 1 end up as
            // necessary 1, necessary 3, optional 1.
            result.MethodList = new ObservableCollection<XDeviceMethod>(deviceMethodList.OrderByDescending(t => t.IsNecessary).ThenBy(t => t.SerialNumber));

            if (string.IsNullOrEmpty(configXml))
                return result;

            XDeviceInfo xmlxDeviceInfo = Cal2.Device.Base.Core.XDeviceInfo.Deserialize(configXml);
            // A config with no methods is treated like no config, and the reflected list is
            // returned.
            if (xmlxDeviceInfo == null
                || xmlxDeviceInfo.MethodList == null || xmlxDeviceInfo.MethodList.Count == 0)
                return result;

            // Each reflected method is replaced by the XML entry of the same name, but IsNecessary
            // still comes from the attribute; XML entries with no reflected counterpart are
            // dropped.
            for (int i = 0; i < deviceMethodList.Count; i++)
            {
                XDeviceMethod dm = xmlxDeviceInfo.MethodList.FirstOrDefault(t => t.Name.Equals(deviceMethodList[i].Name));
                if (dm != null)
                {
                    dm.IsNecessary = deviceMethodList[i].IsNecessary;
                    deviceMethodList[i] = dm;
                }
            }
            // This list keeps reflection order, not the necessity and SerialNumber order used when
            // no XML is given.
            xmlxDeviceInfo.MethodList = deviceMethodList;

            // All other settings, including the end character, come from the XML object.
            return xmlxDeviceInfo;
            #endregion
        }
        #endregion

        /// <summary>
        /// 執行 裝置 方法
        /// </summary>
        /// <param name="deviceInstance"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public List<Object> RunMethod(XBaseDevice deviceInstance, String methodName)
        {
            // No arguments are passed, so any {n} placeholder stays in the command text literally.
            var dicReturnValues = this.ExecuteCommand(deviceInstance, methodName);

            return GetReturnValues(methodName, dicReturnValues);
        }

        /// <summary>
        /// 執行 裝置 方法
        /// </summary>
        /// <param name="deviceInstance"></param>
        /// <param name="methodName"></param>
        /// <param name="inputParameterList"></param>
        /// <returns></returns>
        public List<Object> RunMethod(XBaseDevice deviceInstance, String methodName, Dictionary<String, Object> inputParameterList)
        {
            // Arguments take positions in the dictionary's enumeration order, and that position
            // decides which {n} placeholder each one fills.
            List<object> args = new List<object>();
            foreach (KeyValuePair<String, Object> kp in inputParameterList)
            {
                var arg = ConvertInputParameter(methodName, kp.Key, kp.Value);
                args.Add(arg);
            }

            var dicReturnValues = this.ExecuteCommand(deviceInstance, methodName, args.ToArray());

            return GetReturnValues(methodName, dicReturnValues);
        }

        public Boolean ContainMethod(String methodName)
        {
            var deviceMethod = deviceMethodList.Where(t => t.Name.Equals(methodName)).FirstOrDefault();
            return deviceMethod != null;
        }

        public Object ConvertInputParameter(String methodName, String parameterName, Object value)
        {
            var method = deviceMethodList.Where(t => t.Name.Equals(methodName)).FirstOrDefault();
            // Unknown methods pass the value through unchanged, and so do parameters without a
            // converter.
            if (method == null)
                return value;

            var inputParameter = method.InputParameters.Where(t => t.Name.Equals(parameterName)).FirstOrDefault();
            Object result = value;
            if (inputParameter != null && inputParameter.Converter != null)
            {
                // The converter's entry method receives the value as its only argument, and its
                // result replaces the value.
                result = scriptEngine.Run(inputParameter.Converter.EntryMethod, new Object[] { result }, inputParameter.Converter.ScriptCode);
            }
            return result;
        }

        public Dictionary<Int32, Object> ExecuteCommand(XBaseDevice deviceInstance, String methodName, params Object[] args)
        {
            var method = deviceMethodList.Where(t => t.Name.Equals(methodName)).FirstOrDefault();
            // Null means the method is unknown, which also makes GetReturnValues return null; a
            // method with no commands gives an empty dictionary.
            if (method == null)
                return null;

            Dictionary<Int32, Object> dicReturnValues = new Dictionary<Int32, Object>();
            // Commands run one after another in list order, and each one gets the same argument
            // array.
            foreach (var cmd in method.Commands)
            {
                iCommand iCommcommand = CreateICommCommand(cmd, args);

                // A reply is stored as raw bytes for hex commands and as a string for text
                // commands, keyed by the command's Index; a repeated Index makes Dictionary.Add
                // throw.
                if (cmd.HasReturnValue)
                {
                    var result = deviceInstance.Execute(iCommcommand);
                    if (cmd.IsHexCommand)
                    {
                        dicReturnValues.Add(cmd.Index, result.Data);
                    }
                    else
                    {
                        dicReturnValues.Add(cmd.Index, result.GetResultString());
                    }
                }
                else
                {
                    deviceInstance.ExetuteNonQuery(iCommcommand);
                    // The null entry still records the index, so a return value that points at
                    // this command finds its key.
                    dicReturnValues.Add(cmd.Index, null);
                }
            }

            return dicReturnValues;
        }

        public iCommand CreateICommCommand(XDeviceUserCommand usrCmd, params Object[] args)
        {
            // Placeholders are numbered by argument position: Content "SET {0},{1}" with args 5
            // and "A" becomes "SET 5,A".
            String cmdText = usrCmd.Content;
            for (int i = 0; i < args.Length; i++)
            {
                cmdText = cmdText.Replace(String.Format("{{{0}}}", i), args[i].ToString());
            }
            if (usrCmd.IsHexCommand)
            {
                int discarded;
                // Text such as "1B 40" loses its space and becomes the bytes 0x1B and 0x40.
                byte[] bytes = GetBytes(cmdText, out discarded);
                iBinaryCommand command = new iBinaryCommand(bytes);
                return command;
            }
            else
            {
                iTextCommand command = new iTextCommand(cmdText, Eofs, _DeviceEncoding);
                return command;
            }
        }

        public List<Object> GetReturnValues(String methodName, Dictionary<Int32, Object> cmdReturnValues)
        {
            var method = deviceMethodList.Where(t => t.Name.Equals(methodName)).FirstOrDefault();
            if (method == null)
                return null;

            List<Object> returnValues = new List<object>();
            // The output has one entry per declared return value, in declaration order, not one
            // per command.
            foreach (var rv in method.ReturnValues)
            {
                // A CommandIndex that no command stored throws KeyNotFoundException.
                Object cmdResult = cmdReturnValues[rv.CommandIndex];

                if (rv.DataProcessorList != null && rv.DataProcessorList.Count > 0)
                {
                    // Processors form a chain: each gets the previous output plus a list of its
                    // parameters' DemoValue values, and null entries are skipped.
                    foreach (var script in rv.DataProcessorList)
                    {
                        if (script != null)
                        {
                            List<Object> parameters = new List<object>();
                            foreach (ScriptMethodParameter p in script.ParameterList)
                            {
                                parameters.Add(p.DemoValue);
                            }
                            cmdResult = scriptEngine.Run(script.EntryMethod, new Object[] { cmdResult, parameters }, script.ScriptCode);
                        }
                    }
                    returnValues.Add(cmdResult);
                }
                else
                {
                    returnValues.Add(cmdResult);
                }
            }

            return returnValues;
        }

        /// <summary>
        /// 來自印表機延伸模組
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string ToHexString(byte[] bytes)
        {
            string data = string.Empty;
            if (bytes != null)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Two uppercase digits per byte, so 0x1B, 0x40 gives "1B40"; a null array
                    // gives an empty string.
                    sb.Append(bytes[i].ToString("X2"));
                }
                data = sb.ToString();
            }
            return data;
        }

        /// <summary>
        /// 來自印表機延伸模組
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="discarded"></param>
        /// <returns></returns>
        public static byte[] GetBytes(string hexString, out int discarded)
        {
            // Uri.IsHexDigit accepts 0-9, a-f and A-F, and every other character is counted in
            // discarded.
            discarded = 0;
            string newString = "";
            char c;
            // remove all none A-F, 0-9, characters
            for (int i = 0; i < hexString.Length; i++)
            {
                c = hexString[i];
                if (Uri.IsHexDigit(c))
                    newString += c;
                else
                    discarded++;
            }
            // if odd number of characters, discard last character
            if (newString.Length % 2 != 0)
            {
                // For "A-B-C", the dashes leave "ABC" with discarded 2; the odd C is then dropped,
                // discarded becomes 3, and the result is the single byte 0xAB.
                discarded++;
                newString = newString.Substring(0, newString.Length - 1);
            }

            // Input with no hex digits reaches HexToByte empty and comes back as one zero byte.
            return HexToByte(newString);
        }

        /// <summary>
        /// 來自印表機延伸模組
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] HexToByte(String hexString)
        {
            // Empty or null input is read as "00", so the result is one zero byte rather than an
            // empty array.
            if (String.IsNullOrEmpty(hexString)) { hexString = "00"; }

            // Integer division drops a trailing odd digit, and Convert.ToByte with base 16 accepts
            // either letter case.
            byte[] byteArray = new byte[hexString.Length / 2];
            for (int i = 0; i < byteArray.Length; i++)
                byteArray[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return byteArray;
        }

    }

}
