/*
 * Fold rule of type "FoldAll". The static constructor builds the TypeInstance prototype with only
 * Type set. CreateInstanceFromJson deserializes comment JSON into a CommentRuleFoldAll through the
 * base helper. CanCreateFromDataValue is the exact complement of the FoldPartial test on the "P"
 * marker. The two rules therefore never both accept the same data value.
 */
using NPOI.SS.UserModel;
using System;
using System.Linq;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// 折叠
    /// </summary>
    public class CommentRuleFoldAll : CommentRuleFold
    {
        public const string TYPE = "FoldAll";

        public const string VALUE_TRUE = "1";

        public const string VALUE_FALSE = "0";

        public static CommentRuleFoldAll TypeInstance;

        /// <summary>
        /// 静态构造
        /// </summary>
        static CommentRuleFoldAll()
        {
            // The prototype is only used to match a Type and to create real instances; its own
            // Group and location stay unset.
            CommentRuleFoldAll.TypeInstance = new CommentRuleFoldAll() { Type = TYPE };
        }

        /// <summary>
        /// The value must start with AFD or ALD, contain S or E anywhere, and contain no P; all
        /// checks are case-sensitive. For example, "AFDS" gives true and "ALDEP" gives false. A
        /// null value throws.
        /// </summary>
        protected override bool CanCreateFromDataValue(string commentDataValue)
        {
            bool can = false;
            if (commentDataValue.StartsWith(DATAFIELD_AFD) || commentDataValue.StartsWith(DATAFIELD_ALD))
            {
                if (commentDataValue.Contains(DATAFIELD_S) || commentDataValue.Contains(DATAFIELD_E))
                {
                    if (!commentDataValue.Contains(DATAFIELD_P))
                    {
                        can = true;
                    }
                }
            }
            return can;
        }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            return this.DeserializeCommentRuleJson<CommentRuleFoldAll>(commentJson);
        }
    }
}
