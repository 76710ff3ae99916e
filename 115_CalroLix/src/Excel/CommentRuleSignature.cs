/*
 * Signature rule that tells which signer slot (Verifier, Auditor or Approver) a cell belongs to
 * and how its picture is rotated. Instances come either from comment JSON, through the base
 * CreateInstance, or from a data value such as "VerifierSignature&90" in
 * CreateInstanceFromDataValue. The Rotate setter keeps RotateFlip in step with the rotation text.
 * So a Rotate field in JSON and an "&" suffix in a data value both end up setting RotateFlip.
 */
using NPOI.SS.UserModel;
using System;
using System.Drawing;
using System.Linq;

namespace CalroLix.Excel
{
    /// <summary>
    /// 数据字段规则
    /// </summary>
    public class CommentRuleSignature : CommentRuleBase
    {
        /// <summary>
        /// 类型
        /// </summary>
        public const string TYPE = "Signature";
        /// <summary>
        /// 复核
        /// </summary>
        public const string VALUE_VERIFIER = "Verifier";

        /// <summary>
        /// 审核
        /// </summary>
        public const string VALUE_AUDITOR = "Auditor";

        /// <summary>
        /// 审批
        /// </summary>
        public const string VALUE_APPROVER = "Approver";

        /// <summary>
        /// 旋转0度
        /// </summary>
        public const string ROTATE_0 = "0";

        /// <summary>
        /// 旋转90度
        /// </summary>
        public const string ROTATE_90 = "90";

        /// <summary>
        /// 旋转180度
        /// </summary>
        public const string ROTATE_180 = "180";

        /// <summary>
        /// 旋转270度（-90）
        /// </summary>
        public const string ROTATE_270 = "270";

        /// <summary>
        /// Data-value prefixes that CanCreateFromDataValue and CreateInstanceFromDataValue look
        /// for. Each one maps to the VALUE_ constant of the same signer.
        /// </summary>
        public const string DATAFIELD_VERIFIER = "VerifierSignature";

        public const string DATAFIELD_AUDITOR = "AuditorSignature";

        public const string DATAFIELD_APPROVER = "ApproverSignature";

        public static CommentRuleSignature TypeInstance;

        /// <summary>
        /// 静态构造
        /// </summary>
        static CommentRuleSignature()
        {
            // Prototype used by the base class registry, both for matching Type "Signature" and
            // for creating real instances.
            CommentRuleSignature.TypeInstance = new CommentRuleSignature() { Type = TYPE };
        }

        /// <summary>
        /// The raw text is kept as given. For example, "180" sets Rotate180FlipNone, while "0",
        /// "45" or null set RotateNoneFlipNone.
        /// </summary>
        public string Rotate
        {
            get
            {
                return this._Rotate;
            }
            set
            {
                this._Rotate = value;
                switch (this._Rotate)
                {
                    case ROTATE_90:
                        this.RotateFlip = RotateFlipType.Rotate90FlipNone;
                        break;
                    case ROTATE_180:
                        this.RotateFlip = RotateFlipType.Rotate180FlipNone;
                        break;
                    case ROTATE_270:
                        this.RotateFlip = RotateFlipType.Rotate270FlipNone;
                        break;
                    case ROTATE_0:
                    default:
                        this.RotateFlip = RotateFlipType.RotateNoneFlipNone;
                        break;
                }
            }
        }

        /// <summary>
        /// Rotate is the only writer. When Rotate is never assigned, this keeps the enum default,
        /// which is RotateNoneFlipNone.
        /// </summary>
        public RotateFlipType RotateFlip { get; private set; }

        private string _Rotate;

        /// <summary>
        /// The prefix match is case-sensitive, and a null value throws.
        /// </summary>
        protected override bool CanCreateFromDataValue(string commentDataValue)
        {
            bool can = false;
            if (commentDataValue.StartsWith(DATAFIELD_VERIFIER) || commentDataValue.StartsWith(DATAFIELD_AUDITOR) || commentDataValue.StartsWith(DATAFIELD_APPROVER))
                can = true;
            return can;
        }

        /// <summary>
        /// Null or empty input returns null. Any other text gives an instance, even if no prefix
        /// matches, in which case Value stays null.
        /// </summary>
        protected override CommentRuleBase CreateInstanceFromDataValue(string commentDataValue)
        {
            CommentRuleSignature instance = null;
            if (!string.IsNullOrEmpty(commentDataValue))
            {
                instance = new CommentRuleSignature();
                if (commentDataValue.Contains("&"))
                {
                    // Only text after the last "&" is used. For example, "AuditorSignature&270"
                    // sets Rotate to "270", and "X&90&180" sets it to "180". Without "&", Rotate
                    // stays null.
                    instance.Rotate = commentDataValue.Substring(commentDataValue.LastIndexOf("&") + 1);
                }
                // The three prefixes are distinct and none starts another, so at most one branch
                // applies. For example, "AuditorSignature&270" gets Value "Auditor".
                if (commentDataValue.StartsWith(DATAFIELD_VERIFIER))
                    instance.Value = VALUE_VERIFIER;
                else if (commentDataValue.StartsWith(DATAFIELD_AUDITOR))
                    instance.Value = VALUE_AUDITOR;
                else if (commentDataValue.StartsWith(DATAFIELD_APPROVER))
                    instance.Value = VALUE_APPROVER;
            }
            return instance;
        }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            return this.DeserializeCommentRuleJson<CommentRuleSignature>(commentJson);
        }
    }
}
