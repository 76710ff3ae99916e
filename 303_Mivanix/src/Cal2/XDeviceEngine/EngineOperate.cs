/*
 * Parses a device configuration XML once. For a named interface and method it builds every
 * configured command, resolves each command's configured return text, and picks the requested
 * values out of the results. The constructor caches the Common settings (command format,
 * terminators, parameter relation table), which GetReturnValue then uses on every call. Each
 * command's values become one list, kept in command order. The method's GroupRuturnParameter
 * attribute then selects items from these lists as command-index and value-index pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Cal2.Device.Base;
using System.Text.RegularExpressions;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.XDeviceEngine
{
    /// <summary>
    /// Holds one parsed configuration; an instance is created from a configuration string and can
    /// serve any number of GetReturnValue calls.
    /// </summary>
    public class EngineOperate
    {
        private XmlDocument XMLDeviceConfigurationDoc { get; set; }
        private string XMLCommandParameterRelation { get; set; }
        private bool IsBinaryCommand { get; set; }
        private List<string> TerminatorList { get; set; }
        
        /// <summary>
        /// When the Common node is missing, the format stays text and both the terminator list and
        /// the relation table stay null.
        /// </summary>
        public EngineOperate(string xmlDeviceConfiguration)
        {
            XMLDeviceConfigurationDoc = new XmlDocument();
            XMLDeviceConfigurationDoc.XmlResolver = null;
            XMLDeviceConfigurationDoc.LoadXml(xmlDeviceConfiguration);

            XmlNode commonNode = XMLDeviceConfigurationDoc.DocumentElement.SelectSingleNode("Common");
            if (commonNode != null)
            {
                //CommandFormat of Root Common Node
                XmlNode commandFormatNode = commonNode.SelectSingleNode("CommandFormat");
                if (commandFormatNode != null)
                {
                    // Any CommandFormat value other than "0" selects Hex commands; a missing
                    // CommandFormat node leaves text.
                    if (commandFormatNode.InnerText == "0")
                        IsBinaryCommand = false;
                    else
                        IsBinaryCommand = true;
                }

                //Terminator of Root Common Node
                TerminatorList = new List<string>();
                XmlNode terminatorNode = commonNode.SelectSingleNode("Terminator");
                if (terminatorNode != null)
                {
                    // Terminators are written as brace groups, e.g. "{A}{B}" gives ["A","B"];
                    // empty groups are skipped.
                    MatchCollection matches = Regex.Matches(terminatorNode.InnerText, @"\{([^\{^\}]*)\}");
                    for (int i = 0; i < matches.Count; i++)
                    {
                        if (string.IsNullOrEmpty(matches[i].Captures[0].Value)||matches[i].Captures[0].Value.Length<3)
                            continue;
                        TerminatorList.Add(matches[i].Captures[0].Value.Substring(1, matches[i].Captures[0].Value.Length - 2));
                    }

                }

                //CommandParameterRelation of Root Common Node
                XmlNode commandParameterRelationNode = commonNode.SelectSingleNode("CommandParameterRelation");
                if (commandParameterRelationNode != null)
                {
                    // The whole element, tags included, is kept so CommandBuilder and the
                    // resolvers can reload it and search its children by name.
                    XMLCommandParameterRelation = commandParameterRelationNode.OuterXml;
                }
            }         
        }

        /// <summary>
        /// GetReturnValue
        /// </summary>
        /// <param name="interfaceName">user device interface name</param>
        /// <param name="methodName">invoked method name </param>
        /// <param name="commandParameter">Containes the command parameters</param>
        /// <param name="Command">Return the 'Command xxx xxx xxx' used to upload to backend</param>
        /// <param name="ReturnValue">Xmldbs defined return value</param>
        /// <param name="ResoveName">Resolve method name which is defined in resolve node</param>
        /// <returns>Return List of object, in the order given by the group return parameter</returns>
        public List<object> GetReturnValue(string interfaceName, string methodName, List<string> commandParameter,  out string Command,out string ReturnValue, out string ResoveName)
       {
           // The out strings start empty and grow by one localized segment per command, with no
           // separator between commands.
           Command = string.Empty;
           ReturnValue = string.Empty;
           ResoveName = string.Empty;
            // Interface and method names are evaluated as XPath beneath the root; a missing
            // interface, method or CommandDefinations node returns null with the out strings left
            // empty.
            XmlNode userInterfaceNode = XMLDeviceConfigurationDoc.DocumentElement.SelectSingleNode(interfaceName);
            if (userInterfaceNode == null)
                return null;
            XmlNode methodDefinationsNode = userInterfaceNode.SelectSingleNode(methodName);
            if (methodDefinationsNode == null)
                return null;
            XmlNode commandDefinationsNode = methodDefinationsNode.SelectSingleNode("CommandDefinations");
            if (commandDefinationsNode == null)
                return null;

            List<object> tempOutputList = new List<object>();        
            for (int i = 0; i < commandDefinationsNode.ChildNodes.Count; i++)
            {
                // Children with no inner XML are skipped and get no slot in tempOutputList, so
                // command numbers in GroupRuturnParameter count only non-empty command nodes.
                if (string.IsNullOrEmpty(commandDefinationsNode.ChildNodes[i].InnerXml)) continue;
                XmlNode commandNode = commandDefinationsNode.ChildNodes[i];
                UserDeviceCommandInfo userDeviceCommandInfo = new UserDeviceCommandInfo();             
                //set command format
                if (!IsBinaryCommand)
                    userDeviceCommandInfo.CommandFormat = DeviceCommandFormat.Text;
                else
                    userDeviceCommandInfo.CommandFormat = DeviceCommandFormat.Hex;
                //set hasReturnValue   
                if (commandNode.SelectSingleNode("HasReturnValue").InnerText == "1")
                    userDeviceCommandInfo.HasReturnValue = true;
                else
                    userDeviceCommandInfo.HasReturnValue = false;
                // set command text & parameter
                userDeviceCommandInfo.CommandBuilder = new CommandBuilder();
        
                userDeviceCommandInfo.BuilderCommand = userDeviceCommandInfo.CommandBuilder.CommandText(commandNode.SelectSingleNode("CommandText").InnerText, commandParameter, commandNode.SelectSingleNode("ParameterRelation").InnerText, XMLCommandParameterRelation);
                Command += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_COMMAND") + userDeviceCommandInfo.BuilderCommand;
                // set returnvalue
                userDeviceCommandInfo.OriginalReturnValue = commandDefinationsNode.ChildNodes[i].SelectSingleNode("Descrption").InnerText;
                ReturnValue += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_RETURN") + ":" + userDeviceCommandInfo.OriginalReturnValue;
                // load custom resolver
                Type resolverType = Type.GetType("Cal2.Device.Base." + commandNode.SelectSingleNode("ResolverName").InnerText);
                // An empty or unknown ResolverName gives a null type, and the raw text then
                // becomes this command's only value.
                if (resolverType != null)
                {
                    userDeviceCommandInfo.DataResolver = Activator.CreateInstance(resolverType) as DataResolver;
                    ResoveName += commandNode.SelectSingleNode("ResolverName").InnerText + LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_PARAMETER") + commandNode.SelectSingleNode("ResolverArgument").InnerText;
                    // Each command's own ResolverArgument and ReturnParameterRelation drive the
                    // resolver; a resolver that rejects its arguments returns null here.
                    userDeviceCommandInfo.ResolverReturnValue = userDeviceCommandInfo.DataResolver.Resolve(userDeviceCommandInfo.OriginalReturnValue, commandNode.SelectSingleNode("ResolverArgument").InnerText, commandParameter, commandNode.SelectSingleNode("ReturnParameterRelation").InnerText, XMLCommandParameterRelation);
                }
                else
                {
                    userDeviceCommandInfo.ResolverReturnValue = new List<object>();
                    userDeviceCommandInfo.ResolverReturnValue.Add(userDeviceCommandInfo.OriginalReturnValue);
                }
                // One entry per non-empty command, in document order, each a list of that
                // command's values.
                tempOutputList.Add(userDeviceCommandInfo.ResolverReturnValue);
            }

            XmlNode groupReturnParameterNode = methodDefinationsNode.SelectSingleNode("ResultDefinations");
            List<object> outputList = new List<object>();
            // GroupRuturnParameter holds "{cmd,value}" pairs: "{0,1}{1,0}" returns the second
            // value of command 0, then the first value of command 1.
            MatchCollection matches = Regex.Matches(groupReturnParameterNode.SelectSingleNode("ReturnValue").Attributes["GroupRuturnParameter"].Value, @"\{([^\{^\}]*)\}");
            for (int i = 0; i < matches.Count; i++)
            {
                // A group shorter than five characters, such as "{0}", cannot hold two numbers and
                // makes the whole result null; a non-integer field does the same below.
                if (string.IsNullOrEmpty(matches[i].Captures[0].Value)||matches[i].Captures[0].Value.Length<5)
                    return null;
                string[] arraySplit = matches[i].Captures[0].Value.Substring(1, matches[i].Captures[0].Value.Length - 2).Split(',');
                int cmdnumber = 0;
                int resultnumber = 0;
                if (int.TryParse(arraySplit[0], out cmdnumber) && int.TryParse(arraySplit[1], out resultnumber))
                {
                    List<object> trans = (List<object>)tempOutputList[cmdnumber];
                    // A value index past the end of that command's list is skipped, so the output
                    // can be shorter than the number of groups.
                    if (resultnumber < trans.Count)
                        outputList.Add(trans[resultnumber]);
                }
                else
                {
                    return null;
                }
            }
            return outputList;
        }
    }
}
