/*
 * Describes a set-value comment rule built in one of two ways. A plain data value starting with
 * "SetValue" is stored as '#'-wrapped text. A JSON object whose "Rules" list holds value/type
 * pairs is stored with Value set to "Custom". GetRuleKeys then pulls the distinct #...# tokens out
 * of one rule's value.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.Components;
using Cal2.SpreadSheet.CertificateTemplate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class CommentRuleSetValue : CommentRuleBase
    {
        public const string TYPE = "SetValue";
        public const string CUSTOM_VALUE = "Custom";

        public const string OPERATIONTYPE_PRINT = "Print";
        public const string OPERATIONTYPE_EXPORT = "Export";

        /// <summary>
        /// Expands to "#((?!#).)*#". It matches a '#', then a run of characters that are not '#',
        /// then a closing '#'. The '#' marks are part of each match.
        /// </summary>
        private string KeyRegex = string.Format("{0}((?!{1}).)*{2}", "#", "#", "#");

        private const char ControlChar = '#';

        static CommentRuleSetValue() { TypeInstance = new CommentRuleSetValue() { Type = TYPE }; }
        public static CommentRuleSetValue TypeInstance;

        [JsonProperty("Rules")]
        public List<SetValueRule> SetValueRules { get; set; }

        protected override bool CanCreateFromDataValue(string commentDataValue)
        {
            // Only the prefix is checked, so "SetValueX" qualifies even without a colon.
            return (!string.IsNullOrEmpty(commentDataValue)
                && commentDataValue.StartsWith(TYPE));
        }

        protected override CommentRuleBase CreateInstanceFromDataValue(string commentDataValue)
        {
            // For example, "SetValue:Temp" becomes "#Temp#". Every occurrence of "SetValue:" is
            // removed, not only the leading one. Input without the colon, such as "SetValueX",
            // becomes "#SetValueX#".
            return new CommentRuleSetValue()
            {
                Value = string.Format("{0}{1}{2}", ControlChar, commentDataValue.Replace("SetValue:", ""), ControlChar)
            };
        }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            CommentRuleSetValue res = this.DeserializeCommentRuleJson<CommentRuleSetValue>(commentJson);
            if (res != null)
            {
                res.Value = CUSTOM_VALUE;
            }
            return res;
        }

        public List<string> GetRuleKeys(SetValueRule setValueRule)
        {
            // Returns null for a null or empty value. It returns an empty list when the value
            // holds no '#'-pair at all. setValueRule itself must be non-null.
            if (string.IsNullOrEmpty(setValueRule.Value))
            {
                return null;
            }

            // Matches do not overlap and keep first-seen order. For example, "#A#+#B#*#A#" gives
            // "#A#", "#B#" and "#A#", which deduplicate to ["#A#", "#B#"].
            var matches = Regex.Matches(setValueRule.Value, this.KeyRegex);

            var keys = new List<string>();
            foreach (Match match in matches)
            {
                if (!keys.Contains(match.Value))
                {
                    keys.Add(match.Value);
                }
            }
            return keys;
        }
    }

    /// <summary>
    /// Holds one entry of the JSON "Rules" array. Only Value is read by GetRuleKeys.
    /// </summary>
    public class SetValueRule
    {
        public string Value { get; set; }
        public string Type { get; set; }
    }
}
