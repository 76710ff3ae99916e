/*
 * Describes a source comment rule that carries only a Group name on top of the base rule. It is
 * created solely by deserializing JSON, and TypeInstance is its prototype tagged "Source".
 */
using Cal2.SpreadSheet.Components;
using Newtonsoft.Json;
using System;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class CommentRuleSource : CommentRuleBase
    {
        public const string TYPE = "Source";

        static CommentRuleSource() { TypeInstance = new CommentRuleSource() { Type = TYPE }; }
        public static CommentRuleSource TypeInstance;

        /// <summary>
        /// Taken from JSON as given. Nothing here checks it for null or empty.
        /// </summary>
        public string Group { get; set; }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            CommentRuleSource res = this.DeserializeCommentRuleJson<CommentRuleSource>(commentJson);
            return res;
        }
    }
}
