/*
 * Fold rule of type "FoldPartial", which adds a Span string. It is chosen for data values that
 * carry the "P" marker, while FoldAll takes the same values without it. Instances come from
 * comment JSON, deserialized as CommentRuleFoldPartial.
 */
using NPOI.SS.UserModel;
using System;
using System.Linq;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// 折叠
    /// </summary>
    public class CommentRuleFoldPartial : CommentRuleFold
    {
        public const string TYPE = "FoldPartial";

        public static CommentRuleFoldPartial TypeInstance;

        /// <summary>
        /// 静态构造
        /// </summary>
        static CommentRuleFoldPartial()
        {
            CommentRuleFoldPartial.TypeInstance = new CommentRuleFoldPartial() { Type = TYPE };
        }

        /// <summary>
        /// 范围
        /// </summary>
        public string Span { get; set; }

        /// <summary>
        /// Same prefix and S/E tests as FoldAll, but this one requires a P. For example, "AFDSP"
        /// gives true and "AFDS" gives false.
        /// </summary>
        protected override bool CanCreateFromDataValue(string commentDataValue)
        {
            bool can = false;
            if (commentDataValue.StartsWith(DATAFIELD_AFD) || commentDataValue.StartsWith(DATAFIELD_ALD))
            {
                if (commentDataValue.Contains(DATAFIELD_S) || commentDataValue.Contains(DATAFIELD_E))
                {
                    if (commentDataValue.Contains(DATAFIELD_P))
                    {
                        can = true;
                    }
                }
            }
            return can;
        }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            return this.DeserializeCommentRuleJson<CommentRuleFoldPartial>(commentJson);
        }
    }
}
