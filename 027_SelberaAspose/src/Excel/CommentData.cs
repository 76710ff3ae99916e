/*
 * Holds data read from cell comments and turns comment text into rules. CommentData is a plain
 * holder for a comment's content, cell position, size and span. CommentRule parses "name:value"
 * lines into Type, Key, Value and an Args dictionary, and counts as valid only when a Type was
 * found. CommentRuleBase carries the source text, sheet, cell and type, and declares hooks that
 * return false or null unless a subclass overrides them. CommentRuleSignature overrides the
 * data-value hooks: it accepts values that start with one of three signature field names, maps
 * each to a role value, and reads an optional rotation after the last '&', which its setter turns
 * into a RotateFlipType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;

namespace Selbera.Aspose.Excel
{
    /// <summary>
    /// The constructor fills content, cell index, size and span; RotateAngle, WidthProportion and
    /// HeightProportion keep their defaults (null and 0) until set.
    /// </summary>
    public class CommentData
    {
        public CommentData(string commentContent, int row, int column, double w, double h, int rowSpan, int columnSpan)
        {
            this.CommentContent = commentContent;
            this.RowIndex = row;
            this.ColumnIndex = column;
            this.Width = w;
            this.Height = h;
            this.RowSpan = rowSpan;
            this.ColumnSpan = columnSpan;
        }

        public string CommentContent { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public string RotateAngle { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public int RowSpan { get; set; }

        public int ColumnSpan { get; set; }

        /// <summary>
        /// 批注控件在单元格的宽度百分比：0~100，0 代表不区分
        /// </summary>
        public int WidthProportion { get; set; }

        /// <summary>
        /// 批注控件在单元格的高度百分比：0~100，0 代表不区分
        /// </summary>
        public int HeightProportion { get; set; }
    }

    /// <summary>
    /// The constants name rule types, keys and the "1"/"0" flag values; the parsing constructor
    /// stores whatever strings it finds without comparing them to these constants.
    /// </summary>
    public class CommentRule
    {
        public const string FORMULA_PREFIX = "=";
        public const string TYPE_END = "End";
        public const string TYPE_FOLD = "Fold";
        public const string TYPE_SIGNATURE = "Signature";

        public const string KEY_ENABLEFOLDROW = "EnableFoldRow";
        public const string KEY_VERIFIER = "Verifier";
        public const string KEY_AUDITOR = "Auditor";
        public const string KEY_APPROVER = "Approver";

        public const string VALUE_TRUE = "1";
        public const string VALUE_FALSE = "0";

        public string Type { get; set; }
        public string Group { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Null unless an "args" line was parsed, in which case it holds that line's name=value
        /// pairs.
        /// </summary>
        public Dictionary<string, string> Args { get; set; }
        public string Tag { get; set; }

        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }

        /// <summary>
        /// A rule is valid once a non-empty Type was parsed; Key, Value and Args may still be null.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(this.Type);
            }
        }

        public CommentRule()
        {

        }

        public CommentRule(string comment, int rowIndex, int colIndex)
        {
            // Splitting on both '\r' and '\n' and dropping empty entries treats CRLF, LF and blank
            // lines alike; a null comment throws here.
            string[] lines = comment.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var line in lines)
            {
                // Only the first colon splits a line, so "value:a:b" gives the value "a:b"; a line
                // with no colon (-1) or starting with one (0) is skipped.
                int index = line.IndexOf(':');
                if (index <= 0 || index >= line.Length)
                {
                    continue;
                }

                string item = line.Substring(0, index);
                string value = line.Substring(index + 1);

                // Names match without regard to case, values are kept as written, including
                // spaces; unknown names are ignored and a repeated name overwrites the earlier
                // value.
                switch (item.ToLower())
                {
                    case "type":
                        this.Type = value;
                        break;
                    case "key":
                        this.Key = value;
                        break;
                    case "value":
                        this.Value = value;
                        break;
                    case "args":
                        // Each args line replaces the whole dictionary. Pairs are split on commas;
                        // a pair with no '=' or with more than one is dropped, and for a repeated
                        // name the first value wins, so "a=1,b=2,a=3,c" gives {a:1, b:2}.
                        string[] argsArray = value.Split(new char[] { ',' });
                        this.Args = new Dictionary<string, string>();
                        foreach (var argItem in argsArray)
                        {
                            string[] temp = argItem.Split(new char[] { '=' });
                            if (temp.Length == 2)
                                if (!this.Args.ContainsKey(temp[0])) this.Args.Add(temp[0], temp[1]);
                        }
                        break;
                }
            }

            // The cell position is set after parsing and never depends on the comment text.
            this.RowIndex = rowIndex;
            this.ColumnIndex = colIndex;
        }
    }


    /// <summary>
    /// The protected hooks here return false or null, so a rule kind can be built from a data value
    /// or JSON only when it overrides them.
    /// </summary>
    public class CommentRuleBase
    {
        private static List<CommentRuleBase> _RuleTypes { get; set; }

        /// <summary>
        /// Source comment string
        /// </summary>
        public string CommentString { get; set; }

        public string SheetName { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }

        /// <summary>
        /// 规则类型
        /// </summary>
        public virtual string Type { get; set; }

        #region 通用设置

        public string Value { get; set; }
        #endregion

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
    }


    #region Signature

    /// <summary>
    /// 签名图片
    /// </summary>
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

        /// <summary>
        /// A shared instance with only Type set, created once by the static constructor when the
        /// class is first used.
        /// </summary>
        public static CommentRuleSignature TypeInstance;
        static CommentRuleSignature()
        {
            TypeInstance = new CommentRuleSignature()
            {
                Type = CommentRuleSignature.TYPE,
            };
        }

        private string _Rotate;
		
        /// <summary>
        /// Setting Rotate also sets RotateFlip: "90", "180" and "270" map to the matching rotation,
        /// and any other text, including null or "45", means no rotation.
        /// </summary>
        public string Rotate 
		{
			get { return _Rotate; }
            set
            {
                _Rotate = value;

                switch (_Rotate)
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
                    default:
                        this.RotateFlip = RotateFlipType.RotateNoneFlipNone;
                        break;
                }
            }
        }

        /// <summary>
        /// A case-sensitive prefix test against the three signature field names, so
        /// "VerifierSignature&amp;90" qualifies and "verifierSignature" does not.
        /// </summary>
        protected override bool CanCreateFromDataValue(string commentDataValue)
        {
            bool value = false;

            if (commentDataValue.StartsWith(CommentRuleSignature.DATAFIELD_VERIFIER)
                || commentDataValue.StartsWith(CommentRuleSignature.DATAFIELD_AUDITOR)
                || commentDataValue.StartsWith(CommentRuleSignature.DATAFIELD_APPROVER))
                value = true;

            return value;
        }

        /// <summary>
        /// For "AuditorSignature&amp;90" the text after the last '&amp;' gives Rotate "90" and the
        /// prefix gives Value "Auditor". Input matching no prefix still returns a rule whose Value
        /// stays null; null or empty input returns null.
        /// </summary>
        protected override CommentRuleBase CreateInstanceFromDataValue(string commentDataValue)
        {
            CommentRuleSignature rule = null;
            if (!string.IsNullOrEmpty(commentDataValue))
            {
                rule = new CommentRuleSignature();

                // if dataValue contains '&', then this it should be rotated
                if (commentDataValue.Contains("&"))
                {
                    // Only the text after the last '&' is used, so "ApproverSignature&x&180"
                    // rotates by 180.
                    rule.Rotate = commentDataValue.Substring(commentDataValue.LastIndexOf("&") + 1);
                }

                if (commentDataValue.StartsWith(CommentRuleSignature.DATAFIELD_VERIFIER))
                    rule.Value = CommentRuleSignature.VALUE_VERIFIER;
                else if (commentDataValue.StartsWith(CommentRuleSignature.DATAFIELD_AUDITOR))
                    rule.Value = CommentRuleSignature.VALUE_AUDITOR;
                else if (commentDataValue.StartsWith(CommentRuleSignature.DATAFIELD_APPROVER))
                    rule.Value = CommentRuleSignature.VALUE_APPROVER;
            }
            return rule;
        }

        /// <summary>
        /// Defaults to no rotation, so a data value without '&amp;' leaves the image unrotated.
        /// </summary>
        public System.Drawing.RotateFlipType RotateFlip { get; set; } = RotateFlipType.RotateNoneFlipNone;
    }
    #endregion
}
