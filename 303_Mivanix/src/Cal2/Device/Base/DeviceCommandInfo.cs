/*
 * Turns configured command templates into device command strings, and turns returned text into a
 * list of values. CommandBuilder fills "{(n)}" placeholders in a template from the caller's
 * parameter list. A parameter is inserted either as given or through a name-to-device-value table
 * read from a relation XML fragment. A DataResolver subclass, created by name, cuts the returned
 * text into pieces by separator or by start and length. Each piece is then kept as it is, mapped
 * back to a standard name, or passed to a ReturnValueConvert subclass that is also created by
 * name. UserDeviceCommandInfo carries one command's built text, raw return and resolved values
 * between these steps.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;


namespace Cal2.Device.Base
{
    /// <summary>
    /// Holds one command's state as it moves from template to resolved values: the builder output
    /// goes to BuilderCommand, the raw return to OriginalReturnValue, and the resolver output to
    /// ResolverReturnValue.
    /// </summary>
    public class UserDeviceCommandInfo
    {

        /// <summary>
        /// True - user device has return value, False - no return value
        /// </summary>
        public bool HasReturnValue { get; set; }

        /// <summary>
        /// Text or Hex
        /// </summary>
        public DeviceCommandFormat CommandFormat { get; set; }

        /// <summary>
        /// Can create Command Text, and Build CMD string.
        /// </summary>
        public CommandBuilder CommandBuilder { get; set; }

        /// <summary>
        /// command string
        /// </summary>
        public string BuilderCommand { get; set; }

        /// <summary>
        /// Return string from device
        /// </summary>
        public object OriginalReturnValue { get; set; }

        /// <summary>
        /// Resolve the return value
        /// </summary>
        public DataResolver DataResolver { get; set; }

        /// <summary>
        /// Store the return value
        /// </summary>
        public List<object> ResolverReturnValue { get; set; }
    }

    #region   
    /// <summary>
    /// Builds the final command string and keeps no state, so one instance can serve any number of
    /// commands.
    /// </summary>
    public class CommandBuilder
    {
        #region methods
        /// <summary>
        /// Replaces each "{(n)}" placeholder in inputCommandText, left to right, using the rules in
        /// ParameterRelation. A rule "{n,0}" inserts CommandParameter[n] as it is. A rule
        /// "{n,1,Node}" looks CommandParameter[n] up by StandardName or UserAlias in the child Node
        /// of the relation XML and inserts that entry's CommandParameterValue. Example: template
        /// "SET {(0)} {(1)}", parameters ["5","High"], rules "{0,0}{1,1,Level}" and a Level entry
        /// mapping High to H give "SET 5 H". n must be a valid index into CommandParameter.
        /// </summary>
        public string CommandText(string inputCommandText, List<string> CommandParameter, string ParameterRelation, string xmlParameterRelation)
        {
            string output = inputCommandText;
            // Only the text between braces is captured; the character class also excludes '^', so
            // a brace group containing '^' is not matched.
            MatchCollection matches = Regex.Matches(ParameterRelation, @"\{([^\{^\}]*)\}");
            List<string> pramaterList = new List<string>();
            for (int i = 0; i < matches.Count; i++)
            {
                string param = matches[i].Captures[0].Value.Substring(1, matches[i].Captures[0].Value.Length - 2);
                double d = double.NaN;
                // Keeps only rules whose first character is a digit, so other brace groups in the
                // relation string are ignored.
                if (!string.IsNullOrEmpty(param) && double.TryParse(param[0].ToString(), out d))
                {
                    pramaterList.Add(param);
                }
            }
            // With no usable rule the template is returned untouched, placeholders included.
            if (pramaterList.Count == 0)
                return output;

            // Each pass rewrites the first remaining placeholder. The loop ends when none is left,
            // when a placeholder body is not an integer, or when a pass changes nothing.
            while (output.Contains("{("))
            {
                int start = output.IndexOf("{(");
                int end = output.IndexOf(")}");
                if (start == -1 || end == -1)
                    break;
                // The placeholder body, e.g. "1" in "{(1)}", is the index into CommandParameter.
                string commandParameterIndex = output.Substring(start + 2, end - start - 2);
                int commandIndex = 0;
                if (int.TryParse(commandParameterIndex, out commandIndex))
                {
                    string before = output;
                    for (int j = 0; j < pramaterList.Count; j++)
                    {
                        string[] splitArray = pramaterList[j].Split(',');
                        // Only the first rule for this index is applied; the break below stops the
                        // search even when that rule's mode is neither 0 nor 1 or its table lookup
                        // finds nothing.
                        if (splitArray[0] == commandIndex.ToString())
                        {
                            if (splitArray[1] == "0")
                                output = output.Substring(0, start) + CommandParameter[commandIndex] + output.Substring(end + 2, output.Length - end - 2);
                            else if (splitArray[1] == "1")
                            {
                                // splitArray[2] names the child element of the relation XML that
                                // holds the lookup table for this parameter.
                                List<CommandParameterRelation> commandParameterRelations = GetParameterRelationList(xmlParameterRelation, splitArray[2]);
                                if (commandParameterRelations != null)
                                {
                                    for (int k = 0; k < commandParameterRelations.Count; k++)
                                    {
                                        // The caller may pass either the standard name or the user
                                        // alias; the first matching entry wins.
                                        if (commandParameterRelations[k].StandardName == CommandParameter[commandIndex]
                                            || commandParameterRelations[k].UserAlias == CommandParameter[commandIndex])
                                        {
                                            output = output.Substring(0, start) + commandParameterRelations[k].CommandParameterValue + output.Substring(end + 2, output.Length - end - 2);
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                    // Without this check, a placeholder with no matching rule or no table match
                    // would be found again on every pass and the loop would never end.
                    if (output == before)
                        break;
                }
                else
                    break;
            }
            return output;
        }

        /// <summary>
        /// Parses the relation XML and returns the entries under the element named targetName,
        /// searched beneath the document's first node. Returns null when that element is absent,
        /// which callers treat as "no table". Each child must carry StandardName, UserAlias and
        /// CommandParameterValue attributes.
        /// </summary>
        public List<CommandParameterRelation> GetParameterRelationList(string xmlParameterRelation, string targetName)
        {
            List<CommandParameterRelation> commandParameterRelations = new List<CommandParameterRelation>();
            XmlDocument paraDoc = new XmlDocument();
            // With no resolver set, external resources referenced by the XML are not resolved.
            paraDoc.XmlResolver = null;
            paraDoc.LoadXml(xmlParameterRelation);
            // targetName is evaluated as an XPath relative to the first node, which for the
            // fragment EngineOperate passes in is the CommandParameterRelation element.
            XmlNode targetNode = paraDoc.FirstChild.SelectSingleNode(targetName);
            if (targetNode == null) return null;
            for (int i = 0; i < targetNode.ChildNodes.Count; i++)
            {
                CommandParameterRelation commandParameterRelation = new CommandParameterRelation();
                commandParameterRelation.StandardName = targetNode.ChildNodes[i].Attributes["StandardName"].Value;
                commandParameterRelation.UserAlias = targetNode.ChildNodes[i].Attributes["UserAlias"].Value;
                commandParameterRelation.CommandParameterValue = targetNode.ChildNodes[i].Attributes["CommandParameterValue"].Value;
                commandParameterRelations.Add(commandParameterRelation);
            }
            return commandParameterRelations;
        }

        #endregion
    }


    #endregion

    /// <summary>
    /// One table row: the standard name and user alias a caller may use, and the value the device
    /// sends or expects for it. It is used both to turn parameters into command text and to turn
    /// returned values back into StandardName.
    /// </summary>
    public struct CommandParameterRelation
    {
        public string StandardName { get; set; }
        public string UserAlias { get; set; }
        public string CommandParameterValue { get; set; }
    }



    /// <summary>
    /// Base for return-value resolvers, which are created by name from configuration; the defaults
    /// accept any argument and return null, so a subclass without an override yields no values.
    /// </summary>
    public abstract class DataResolver
    {
        #region methods
        /// <summary>
        /// Subclasses cut content into pieces according to inputArguments and post-process each
        /// piece with the rules in ParameterRelation; null means the arguments were rejected.
        /// </summary>
        public virtual List<object> Resolve(object content, string inputArguments, List<string> CommandParameter, string ParameterRelation, string xmlParameterRelation)
        {
            return null;
        }

        public virtual bool IsValidArguement(string inputArguments)
        {
            return true;
        }

        /// <summary>
        /// Returns the text inside every brace group, e.g. "{;}{0}{2}" gives [";","0","2"]. Returns
        /// null for null or empty input, or if any group is empty ("{}"), and an empty array when
        /// the text has no brace group at all.
        /// </summary>
        public virtual string[] GetParameters(string inputArguments)
        {
            if (string.IsNullOrEmpty(inputArguments))
                return null;
            MatchCollection matches = Regex.Matches(inputArguments, @"\{([^\{^\}]*)\}");
            List<string> outputList = new List<string>();
            for (int i = 0; i < matches.Count; i++)
            {
                string param = matches[i].Captures[0].Value;
                if (string.IsNullOrEmpty(param) || param.Length < 3)
                    return null;
                outputList.Add(param.Substring(1, param.Length - 2));
            }
            return outputList.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Splits the returned text on a separator and picks pieces by index.
    /// </summary>
    public class SplitDataResolver : DataResolver
    {
        #region methods
        /// <summary>
        /// inputArguments is "{sep}{i}{j}...": the first group is the separator and the rest are
        /// indexes into the split result, in output order. Each picked piece is matched to a rule
        /// in ParameterRelation by the count of values already output, not by its split index. Mode
        /// 0 keeps the piece, 1 maps a CommandParameterValue back to its StandardName, 2 runs a
        /// named converter, and 3 maps then converts. Example: content "OK;12;ON", arguments
        /// "{;}{1}{2}" and rules "{0,0}{1,1,State}" with ON mapped to Open give ["12","Open"].
        /// </summary>
        public override List<object> Resolve(object content, string inputArguments, List<string> CommandParameter, string ParameterRelation, string xmlParameterRelation)
        {
            List<object> outputResult = new List<object>();
            if (IsValidArguement(inputArguments))
            {
                string[] contentInputArguments = GetParameters(inputArguments);
                string[] contentParametResult = GetParameters(ParameterRelation);
                string splitString = contentInputArguments[0];
                // Empty entries are dropped, so consecutive separators do not shift the indexes:
                // "A;;B" split on ";" gives ["A","B"].
                string[] strSplit = content.ToString().Split(new string[] { splitString }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 1; i < contentInputArguments.Length; i++)
                {
                    int index = int.Parse(contentInputArguments[i]);
                    // Indexes past the end are skipped, leaving fewer values than requested.
                    if (index < strSplit.Length)
                    {
                        // With no rule string at all the piece is kept as it is; with rule text
                        // that holds no brace group the array is empty and nothing is added.
                        if (contentParametResult != null)
                        {
                            for (int j = 0; j < contentParametResult.Length; j++)
                            {
                                string[] array = contentParametResult[j].Split(',');
                                // If no rule matches the current output position the piece is
                                // dropped. A dropped piece (a failed lookup or a null conversion)
                                // leaves the position unchanged, so the next piece is matched
                                // against the same rule.
                                if (outputResult.Count.ToString() == array[0])
                                {
                                    if (array[1] == "0")
                                    {
                                        outputResult.Add(strSplit[index]);
                                    }
                                    else if (array[1] == "1")
                                    {
                                        List<CommandParameterRelation> commandParameterRelations = GetParameterRelationList(xmlParameterRelation, array[2]);
                                        if (commandParameterRelations != null)
                                        {
                                            for (int k = 0; k < commandParameterRelations.Count; k++)
                                            {
                                                if (strSplit[index] == commandParameterRelations[k].CommandParameterValue)
                                                {
                                                    outputResult.Add(commandParameterRelations[k].StandardName);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (array[1] == "2")
                                    {
                                        // The converter type is looked up by its name in the
                                        // Cal2.Device.Base namespace. The rule is split on commas,
                                        // so the converter argument array[3] is one comma-free
                                        // field.
                                        ReturnValueConvert artificialConvert = Activator.CreateInstance(Type.GetType("Cal2.Device.Base." + array[2])) as ReturnValueConvert;
                                        object result = artificialConvert.Convert(strSplit[index], array[3], CommandParameter);
                                        if (result != null)
                                            outputResult.Add(result);
                                    }
                                    else if (array[1] == "3")
                                    {
                                        // If the piece has no table entry, the converter still
                                        // runs and receives an empty string.
                                        string strParameter = string.Empty;
                                        List<CommandParameterRelation> commandParameterRelations = GetParameterRelationList(xmlParameterRelation, array[2]);
                                        if (commandParameterRelations != null)
                                        {
                                            for (int k = 0; k < commandParameterRelations.Count; k++)
                                            {
                                                if (strSplit[index] == commandParameterRelations[k].CommandParameterValue)
                                                {
                                                    strParameter = commandParameterRelations[k].StandardName;
                                                    break;
                                                }
                                            }
                                        }
                                        // In mode 3 the converter name is the fourth field and its
                                        // argument the fifth, one field later than in mode 2.
                                        ReturnValueConvert artificialConvert = Activator.CreateInstance(Type.GetType("Cal2.Device.Base." + array[3])) as ReturnValueConvert;
                                        object result = artificialConvert.Convert(strParameter, array[4], CommandParameter);
                                        if (result != null)
                                            outputResult.Add(result);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                            outputResult.Add(strSplit[index]);
                    }
                }
                return outputResult;
            }
            else
                return null;
        }

        /// <summary>
        /// Same table lookup as CommandBuilder.GetParameterRelationList, returning null when the
        /// named element is missing.
        /// </summary>
        public List<CommandParameterRelation> GetParameterRelationList(string xmlParameterRelation, string targetName)
        {
            List<CommandParameterRelation> commandParameterRelations = new List<CommandParameterRelation>();
            XmlDocument paraDoc = new XmlDocument();
            paraDoc.XmlResolver = null;
            paraDoc.LoadXml(xmlParameterRelation);
            XmlNode targetNode = paraDoc.FirstChild.SelectSingleNode(targetName);
            if (targetNode == null) return null;
            for (int i = 0; i < targetNode.ChildNodes.Count; i++)
            {
                CommandParameterRelation commandParameterRelation = new CommandParameterRelation();
                commandParameterRelation.StandardName = targetNode.ChildNodes[i].Attributes["StandardName"].Value;
                commandParameterRelation.UserAlias = targetNode.ChildNodes[i].Attributes["UserAlias"].Value;
                commandParameterRelation.CommandParameterValue = targetNode.ChildNodes[i].Attributes["CommandParameterValue"].Value;
                commandParameterRelations.Add(commandParameterRelation);
            }
            return commandParameterRelations;
        }

        /// <summary>
        /// Needs a separator plus at least one index, and every index must parse as an integer; the
        /// separator itself is not checked.
        /// </summary>
        public override bool IsValidArguement(string inputArguments)
        {
            string[] arrayGetArguement = GetParameters(inputArguments);
            if (arrayGetArguement == null || arrayGetArguement.Length < 2)
                return false;
            for (int i = 1; i < arrayGetArguement.Length; i++)
            {
                int d = 0;
                if (!int.TryParse(arrayGetArguement[i], out d))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Cuts the returned text by start position and length, producing one piece per argument group.
    /// </summary>
    public class SubStringDataResolver : DataResolver
    {
        #region methods

        /// <summary>
        /// Needs at least one group, and each group after the first must be "start,length" with two
        /// integers.
        /// </summary>
        public override bool IsValidArguement(string inputArguments)
        {
            string[] arrayGetArguement = GetParameters(inputArguments);
            if (arrayGetArguement == null || arrayGetArguement.Length < 1)
                return false;
            for (int i = 1; i < arrayGetArguement.Length; i++)
            {
                string[] array = arrayGetArguement[i].Split(',');
                int d = 0;
                if (!int.TryParse(array[0], out d) || !int.TryParse(array[1], out d))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// inputArguments is a list of "{start,length}" groups; content "AB1234OK" with
        /// "{2,4}{6,2}" gives ["1234","OK"] when no rule string is given. Pieces then go through
        /// the same position-keyed rules and modes 0 to 3 as in SplitDataResolver.Resolve. Returns
        /// null when the arguments are rejected.
        /// </summary>
        public override List<object> Resolve(object content, string inputArguments, List<string> CommandParameter, string ParameterRelation, string xmlParameterRelation)
        {
            List<object> outputResult = new List<object>();
            if (IsValidArguement(inputArguments))
            {
                string[] contentInputArguments = GetParameters(inputArguments);
                string[] contentParametResult = GetParameters(ParameterRelation);
                for (int i = 0; i < contentInputArguments.Length; i++)
                {
                    string[] array = (contentInputArguments[i]).Split(',');
                    int index = int.Parse(array[0]);
                    int length = int.Parse(array[1]);
                    // A group is used only if its range fits inside the text; for text of length
                    // 8, "{6,3}" is skipped because only 2 characters remain after position 6.
                    if (index >= 0 && length >= 0 && index <= content.ToString().Length && length <= content.ToString().Length - index)
                    {
                        string str = content.ToString().Substring(index, length);
                        if (contentParametResult != null)
                        {
                            for (int j = 0; j < contentParametResult.Length; j++)
                            {
                                string[] array1 = contentParametResult[j].Split(',');
                                // The rule is matched by output position, as in the split
                                // resolver, and pieces with no rule at that position are dropped.
                                if (outputResult.Count.ToString() == array1[0])
                                {
                                    if (array1[1] == "0")
                                    {
                                        outputResult.Add(str);
                                    }
                                    else if (array1[1] == "1")
                                    {
                                        List<CommandParameterRelation> commandParameterRelations = GetParameterRelationList(xmlParameterRelation, array1[2]);
                                        if (commandParameterRelations != null)
                                        {
                                            for (int k = 0; k < commandParameterRelations.Count; k++)
                                            {
                                                if (str == commandParameterRelations[k].CommandParameterValue)
                                                {
                                                    outputResult.Add(commandParameterRelations[k].StandardName);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (array1[1] == "2")
                                    {
                                        ReturnValueConvert artificialConvert = Activator.CreateInstance(Type.GetType("Cal2.Device.Base." + array1[2])) as ReturnValueConvert;
                                        object result = artificialConvert.Convert(str, array1[3], CommandParameter);
                                        if (result != null)
                                            outputResult.Add(result);
                                    }
                                    else if (array1[1] == "3")
                                    {
                                        // A piece with no table entry reaches the converter as an
                                        // empty string.
                                        string strParameter = string.Empty;
                                        List<CommandParameterRelation> commandParameterRelations = GetParameterRelationList(xmlParameterRelation, array1[2]);
                                        if (commandParameterRelations != null)
                                        {

                                            for (int k = 0; k < commandParameterRelations.Count; k++)
                                            {
                                                if (str == commandParameterRelations[k].CommandParameterValue)
                                                {
                                                    strParameter = commandParameterRelations[k].StandardName;
                                                    break;
                                                }
                                            }
                                        }
                                        ReturnValueConvert artificialConvert = Activator.CreateInstance(Type.GetType("Cal2.Device.Base." + array1[3])) as ReturnValueConvert;
                                        object result = artificialConvert.Convert(strParameter, array1[4], CommandParameter);
                                        if (result != null)
                                            outputResult.Add(result);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                            outputResult.Add(str);
                    }
                }
                return outputResult;
            }

            else
            {
                return null;
            }

        }

        /// <summary>
        /// Same table lookup as the other two copies, returning null when the named element is
        /// absent.
        /// </summary>
        public List<CommandParameterRelation> GetParameterRelationList(string xmlParameterRelation, string targetName)
        {
            List<CommandParameterRelation> commandParameterRelations = new List<CommandParameterRelation>();
            XmlDocument paraDoc = new XmlDocument();
            paraDoc.XmlResolver = null;
            paraDoc.LoadXml(xmlParameterRelation);
            XmlNode targetNode = paraDoc.FirstChild.SelectSingleNode(targetName);
            if (targetNode == null) return null;
            for (int i = 0; i < targetNode.ChildNodes.Count; i++)
            {
                CommandParameterRelation commandParameterRelation = new CommandParameterRelation();
                commandParameterRelation.StandardName = targetNode.ChildNodes[i].Attributes["StandardName"].Value;
                commandParameterRelation.UserAlias = targetNode.ChildNodes[i].Attributes["UserAlias"].Value;
                commandParameterRelation.CommandParameterValue = targetNode.ChildNodes[i].Attributes["CommandParameterValue"].Value;
                commandParameterRelations.Add(commandParameterRelation);
            }
            return commandParameterRelations;
        }
        #endregion
    }







    /// <summary>
    /// Base for converters created by name from a resolver rule. Convert receives the piece, the
    /// rule's argument field and the caller's command parameters; a null result means nothing is
    /// added to the output.
    /// </summary>
    public abstract class ReturnValueConvert
    {
        #region methods
        public virtual object Convert(object content, string inputArguments, List<string> CommandParameter)
        {
            return null;
        }

        public virtual bool IsValidArguement(string inputArguments)
        {
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Reports, as a boxed bool, whether the returned text contains an expected string.
    /// </summary>
    public class IsContainStringValidator : ReturnValueConvert
    {
        #region methods
        /// <summary>
        /// An argument of the form "(i,j,...)" requires the text to contain every CommandParameter
        /// at those indexes; entries that are not integers are ignored, so "()" yields true. Any
        /// other argument is taken literally as the substring. Example: text "READY V1", argument
        /// "(0)" and parameters ["READY"] give true. Returns null for a null or empty argument.
        /// </summary>
        public override object Convert(object content, string inputArguments, List<string> CommandParameter)
        {
            if (IsValidArguement(inputArguments))
            {
                object cell;
                bool isPass = true;
                // The parentheses mark the argument as a list of parameter indexes rather than a
                // literal string.
                if (inputArguments.StartsWith("(")&& inputArguments.EndsWith(")"))
                {
                    string content2 = inputArguments.Substring(1, inputArguments.Length - 2);
                    string[] array = content2.Split(',');
                    for (int i = 0; i < array.Length; i++)
                    {
                        int commandParameterIndex = 0;
                        if (int.TryParse(array[i], out commandParameterIndex))
                        {
                            // String.Contains compares ordinally, so the match is case-sensitive.
                            if (!content.ToString().Contains(CommandParameter[commandParameterIndex]))
                            {
                                isPass = false;
                            }
                        }
                    }
                }
                else
                {
                    if (content.ToString().Contains(inputArguments))
                    {
                        isPass = true;
                    }
                    else
                        isPass = false;                       
                }
                cell = isPass;
                return cell;
            }
            else
            {
                return null;
            }
        }

        public override bool IsValidArguement(string inputArguments)
        {
            if (inputArguments == null || inputArguments.Length < 1)
                return false;
            else return true;
        }
        #endregion
    }

    /// <summary>
    /// Reports, as a boxed bool, whether the returned text starts with an expected string.
    /// </summary>
    public class StartWithConverter : ReturnValueConvert
    {
        #region methods
        /// <summary>
        /// Takes the same argument forms as IsContainStringValidator: "(i,...)" requires every
        /// listed CommandParameter as a prefix, and anything else is the literal prefix. For
        /// example, text "OK 12" with argument "OK" gives true. A null or empty argument gives
        /// null.
        /// </summary>
        public override object Convert(object content, string inputArguments, List<string> CommandParameter)
        {
            if (IsValidArguement(inputArguments))
            {
                object cell;
                bool isPass = true;
                if (inputArguments.StartsWith("(") && inputArguments.EndsWith(")"))
                {
                    string content2 = inputArguments.Substring(1, inputArguments.Length - 2);
                    string[] array = content2.Split(',');
                    for (int i = 0; i < array.Length; i++)
                    {
                        int commandParameterIndex = 0;
                        if (int.TryParse(array[i], out commandParameterIndex))
                        {
                            // String.StartsWith(string) compares using the current culture, unlike
                            // the ordinal Contains in the other converter.
                            if (!content.ToString().StartsWith(CommandParameter[commandParameterIndex]))
                            {
                                isPass = false;
                            }
                        }
                    }
                }
                else
                {
                    if (content.ToString().StartsWith(inputArguments))
                        isPass = true;
                    else
                        isPass = false;
                }
                cell = isPass;
                return cell;
            }
            else
            {
                return null;
            }
        }

        public override bool IsValidArguement(string inputArguments)
        {
            if (inputArguments == null || inputArguments.Length < 1)
                return false;
            else return true;
        }
        #endregion
    }
}
