/*
 * Describes a signature comment rule that records which role's signature goes into a cell
 * (verifier, auditor or approver) and how it is rotated. It can be built from a data value that
 * starts with one of the three "...Signature" field names, optionally followed by "&" and an
 * angle. It can also be built from JSON. Setting Rotate also sets RotateFlip, and
 * CanCreateFromDataValue decides whether the data-value path applies.
 */
using System;
using System.Linq;
using Cal2.SpreadSheet.Components;
using Newtonsoft.Json;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class CommentRuleSignature : CommentRuleBase
    {
        public const string TYPE = "Signature";
        public const string VALUE_VERIFIER = "Verifier";
        public const string VALUE_AUDITOR = "Auditor";
        public const string VALUE_APPROVER = "Approver";
        public const string VALUE_TEMPFIELDMODEL = "TempFieldModel";

        public const string ROTATE_0 = "0";
        public const string ROTATE_90 = "90";
        public const string ROTATE_180 = "180";
        public const string ROTATE_270 = "270";

        public const string DATAFIELD_VERIFIER = "VerifierSignature";
        public const string DATAFIELD_AUDITOR = "AuditorSignature";
        public const string DATAFIELD_APPROVER = "ApproverSignature";
        static CommentRuleSignature() { TypeInstance = new CommentRuleSignature() { Type = TYPE }; }
        public static CommentRuleSignature TypeInstance;

        /// <summary>
        /// Stays at no rotation until Rotate is assigned or RotateFlip is set directly.
        /// </summary>
        public System.Drawing.RotateFlipType RotateFlip { get; set; } = System.Drawing.RotateFlipType.RotateNoneFlipNone;

        private string _Rotate;
        public string Rotate
        {
            get { return _Rotate; }
            set
            {
                _Rotate = value;
                // The comparison is exact. "90", "180" and "270" select a rotation, while "0",
                // null and any other text mean no rotation.
                switch (_Rotate)
                {
                    case ROTATE_90:
                        RotateFlip = System.Drawing.RotateFlipType.Rotate90FlipNone;
                        break;

                    case ROTATE_180:
                        RotateFlip = System.Drawing.RotateFlipType.Rotate180FlipNone;
                        break;

                    case ROTATE_270:
                        RotateFlip = System.Drawing.RotateFlipType.Rotate270FlipNone;
                        break;

                    case ROTATE_0:
                    default:
                        RotateFlip = System.Drawing.RotateFlipType.RotateNoneFlipNone;
                        break;
                }
            }
        }

        protected override bool CanCreateFromDataValue(string commentDataValue)
        {
            bool res = false;
            // These are case-sensitive prefix tests. Text such as "ApproverSignatureOld" also
            // qualifies because only the start is compared.
            if (commentDataValue.StartsWith(DATAFIELD_VERIFIER) || commentDataValue.StartsWith(DATAFIELD_AUDITOR) || commentDataValue.StartsWith(DATAFIELD_APPROVER))
                res = true;
            return res;
        }

        protected override CommentRuleBase CreateInstanceFromDataValue(string commentDataValue)
        {
            CommentRuleSignature res = null;
            // Null or empty input returns null instead of an instance.
            if (!string.IsNullOrEmpty(commentDataValue))
            {
                res = new CommentRuleSignature();

                // Only the text after the last '&' becomes the angle. "ApproverSignature&90" gives
                // Rotate "90", which is Rotate90FlipNone. "X&a&270" gives "270".
                if (commentDataValue.Contains("&"))
                {
                    res.Rotate = commentDataValue.Substring(commentDataValue.LastIndexOf("&") + 1);
                }
                // Checked in this order. If none of the prefixes match, Value stays null but the
                // instance is still returned.
                if (commentDataValue.StartsWith(DATAFIELD_VERIFIER))
                    res.Value = VALUE_VERIFIER;
                else if (commentDataValue.StartsWith(DATAFIELD_AUDITOR))
                    res.Value = VALUE_AUDITOR;
                else if (commentDataValue.StartsWith(DATAFIELD_APPROVER))
                    res.Value = VALUE_APPROVER;
            }
            return res;
        }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            CommentRuleSignature res = this.DeserializeCommentRuleJson<CommentRuleSignature>(commentJson);
            return res;
        }
    }
}
