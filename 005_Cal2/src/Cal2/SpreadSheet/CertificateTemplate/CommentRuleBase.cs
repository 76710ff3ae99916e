using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// A rule that a template cell comment carries. The comment is either JSON with a "Type"
    /// field, e.g. {"Type":"Signature","Value":"Verifier","Rotate":"90"}, or a data value such as
    /// "SetValue:Temp" or "VerifierSignature&amp;90", optionally between '#' marks. Each rule type
    /// keeps a TypeInstance that recognises its own comments.
    /// </summary>
    public class CommentRuleBase
    {
        public const string JSON_FLAG = "{";
        public const char DATA_FIELD_FLAG = '#';

        private static List<CommentRuleBase> _RuleTypes;

        /// <summary>
        /// The rule types a comment is matched against, in this order. Built on first use, after
        /// every rule type has made its TypeInstance.
        /// </summary>
        private static List<CommentRuleBase> RuleTypes
        {
            get
            {
                if (_RuleTypes == null)
                {
                    _RuleTypes = new List<CommentRuleBase>()
                    {
                        CommentRuleSignature.TypeInstance,
                        CommentRuleSeal.TypeInstance,
                        CommentRuleSetValue.TypeInstance,
                        CommentRuleSource.TypeInstance,
                        CommentRulePictureBarcode.TypeInstance,
                        CommentRuleFoldAll.TypeInstance,
                        CommentRuleFoldPartial.TypeInstance,
                    };
                }
                return _RuleTypes;
            }
        }

        /// <summary>
        /// Reads the rule of one comment; null when the comment holds no known rule or its JSON
        /// does not parse. Sheet, row and column come from the comment, not from its text.
        /// </summary>
        public static CommentRuleBase LoadComment(CommentInfo commentInfo)
        {
            if (commentInfo == null || string.IsNullOrWhiteSpace(commentInfo.Note))
            {
                return null;
            }
            string note = commentInfo.Note.Trim();
            CommentRuleBase rule = null;
            try
            {
                if (note.StartsWith(JSON_FLAG))
                {
                    // The first pass reads only the Type; the matching rule type then reads the
                    // whole JSON into its own class.
                    CommentRuleBase typeOnly = JsonConvert.DeserializeObject<CommentRuleBase>(note);
                    if (typeOnly != null)
                    {
                        CommentRuleBase ruleType = RuleTypes.FirstOrDefault(r => r.Type == typeOnly.Type);
                        if (ruleType != null)
                        {
                            rule = ruleType.CreateInstanceFromJson(note);
                        }
                    }
                }
                else
                {
                    string dataValue = note.Trim(DATA_FIELD_FLAG);
                    CommentRuleBase ruleType = RuleTypes.FirstOrDefault(r => r.CanCreateFromDataValue(dataValue));
                    if (ruleType != null)
                    {
                        rule = ruleType.CreateInstanceFromDataValue(dataValue);
                        if (rule != null && string.IsNullOrEmpty(rule.Type))
                        {
                            rule.Type = ruleType.Type;
                        }
                    }
                }
            }
            catch (Exception)
            {
                rule = null;
            }

            if (rule != null)
            {
                rule.CommentString = commentInfo.Note;
                rule.SheetName = commentInfo.SheetName;
                rule.RowIndex = commentInfo.RowIndex;
                rule.ColumnIndex = commentInfo.ColumnIndex;
                rule.CommentAnchor = commentInfo.Anchor;
                rule = rule.Initialize();
            }
            return rule;
        }

        /// <summary>
        /// The comment text the rule was read from.
        /// </summary>
        [JsonIgnore]
        public string CommentString { get; set; }

        public string SheetName { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        /// <summary>
        /// Where the comment box lies, as the engine gave it (null if not given).
        /// </summary>
        [JsonIgnore]
        public Compatible.NPOI.SS.UserModel.IClientAnchor CommentAnchor { get; set; }

        public virtual string Type { get; set; }

        public string Value { get; set; }

        protected virtual bool CanCreateFromDataValue(string commentDataValue)
        {
            return false;
        }

        protected virtual CommentRuleBase CreateInstanceFromDataValue(string commentDataValue)
        {
            return null;
        }

        protected virtual CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            return null;
        }

        /// <summary>
        /// Completes a rule once its location is set; rule types fill their defaults here.
        /// </summary>
        protected virtual CommentRuleBase Initialize()
        {
            return this;
        }

        protected T DeserializeCommentRuleJson<T>(string jsonCommentRule) where T : CommentRuleBase, new()
        {
            return JsonConvert.DeserializeObject<T>(jsonCommentRule);
        }
    }
}
