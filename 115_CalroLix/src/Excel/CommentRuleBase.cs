/*
 * Registry and factory for JSON comment rules. The static constructor reads DataFieldFlag from a
 * new NPOIExcelReport and registers the Signature, FoldAll and FoldPartial prototypes. LoadComment
 * deserializes the comment text once as CommentRuleBase, only to read Type, then picks the
 * prototype with that exact (case-sensitive) Type. That prototype's CreateInstance deserializes
 * the text again into its concrete subclass through the virtual CreateInstanceFromJson.
 * SetCommentLocation then stamps the sheet name, row and column.
 */
using Newtonsoft.Json;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalroLix.Excel
{
    /// <summary>
    /// 批注规则
    /// </summary>
    public class CommentRuleBase
    {
        private readonly static string DataFieldFlag;

        static CommentRuleBase()
        {
            DataFieldFlag = new NPOIExcelReport().DataFieldFlag;
            // Each entry is a subclass TypeInstance whose Type is a distinct constant, so
            // FirstOrDefault in LoadComment matches at most one.
            _RuleTypes = new List<CommentRuleBase>() { CommentRuleSignature.TypeInstance, CommentRuleFoldAll.TypeInstance, CommentRuleFoldPartial.TypeInstance };
        }

        #region 静态成员

        /// <summary>
        /// 可用规则类型
        /// </summary>
        private static List<CommentRuleBase> _RuleTypes { get; set; }

        /// <summary>
        /// 加载批注
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public static CommentRuleBase LoadComment(string sheetName, IComment comment)
        {
            CommentRuleBase commentRuleInstance = null;
            string commentStr = comment.String.String;
            try
            {
                // Fields in the JSON other than the base properties are ignored at this step,
                // because this object is only used for its Type.
                var instance = JsonConvert.DeserializeObject<CommentRuleBase>(commentStr);
                if (instance != null)
                {
                    string commentType = instance.Type;
                    var commentRule = _RuleTypes.FirstOrDefault(r => r.Type == commentType);
                    if (commentRule != null)
                    {
                        commentRuleInstance = commentRule.CreateInstance(sheetName, comment);
                    }
                }
            }
            catch (Exception)
            {

            }
            // The method returns null when the text is not JSON, when the JSON is null, when no
            // prototype has the Type, or when anything inside the try throws, since the catch
            // block swallows every exception.
            return commentRuleInstance;
        }

        /// <summary>
        /// 加载批注
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public static List<CommentRuleBase> LoadComments(string sheetName, IComment comment)
        {
            List<CommentRuleBase> instances = null;
            string commentStr = comment.String.String;

            return instances;
        }
        #endregion 静态成员

        /// <summary>
        /// 所在Sheet名称
        /// </summary>
        public string SheetName
        {
            get;
            set;
        }

        /// <summary>
        /// 所在行索引
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// 所在列索引
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// 批注类型
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// 批注值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public virtual CommentRuleBase CreateInstance(string sheetName, IComment comment)
        {
            CommentRuleBase ruleInstance = null;
            string commentText = comment.String.String;

            if (ruleInstance == null)
            {
                // The subclass override picks the concrete type. On a plain CommentRuleBase this
                // base version returns null, so CreateInstance returns null too.
                ruleInstance = this.CreateInstanceFromJson(commentText);
            }

            if (ruleInstance != null)
            {
                // Location values in the JSON are overwritten with the comment's real sheet, row
                // and column.
                ruleInstance = this.SetCommentLocation(ruleInstance, sheetName, comment);
            }

            return ruleInstance;
        }

        /// <summary>
        /// By default the base accepts no data value, and CreateInstanceFromDataValue builds
        /// nothing.
        /// </summary>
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

        protected T DeserializeCommentRuleJson<T>(string jsonCommentRule) where T: CommentRuleBase, new()
        {
            // Malformed JSON throws out of this call, and the literal null returns null.
            return JsonConvert.DeserializeObject<T>(jsonCommentRule);
        }

        /// <summary>
        /// This mutates the given rule and returns that same object.
        /// </summary>
        protected CommentRuleBase SetCommentLocation(CommentRuleBase commentRule, string sheetName, IComment comment)
        {
            commentRule.SheetName = sheetName;
            commentRule.RowIndex = comment.Row;
            commentRule.ColumnIndex = comment.Column;
            return commentRule;
        }
    }
}
