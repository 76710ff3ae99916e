/*
 * Describes a seal comment rule that carries an end cell and a rotation. Setting Rotate also sets
 * RotateFlip. GetCellIndex turns EndCell, given in R1C1 or A1 form, into zero-based row and column
 * indexes that sit one row and one column past the named cell. GetCellIndex is not called by
 * anything here, so EndCell must be assigned before calling it. Otherwise EndRowIndex and
 * EndColumnIndex keep their previous values. Instances come from JSON through the base
 * deserializer.
 */
using System;
using System.Linq;
using Cal2.SpreadSheet.Components;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Drawing;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class CommentRuleSeal : CommentRuleBase
    {
        public const string TYPE = "Seal";
        public const string VALUE_SEAL = "Seal";
        public const string ROTATE_0 = "0";
        public const string ROTATE_90 = "90";
        public const string ROTATE_180 = "180";
        public const string ROTATE_270 = "270";

        /// <summary>
        /// Both parts are 1, so each parsed index is moved one step down and right. For example,
        /// R5C3 becomes row 5 and column 3 rather than 4 and 2, which makes the stored end
        /// exclusive of the named cell.
        /// </summary>
        protected static readonly System.Drawing.Point RIGHT_BOTTOM_POINT_CORRECTION_OFFSET = new System.Drawing.Point(1, 1);
        static CommentRuleSeal() { TypeInstance = new CommentRuleSeal() { Type = TYPE }; }
        public static CommentRuleSeal TypeInstance;

        public string EndCell;
        public int EndRowIndex { get; set; }
        public int EndColumnIndex { get; set; }
        /// <summary>
        /// Stays at no rotation until Rotate is assigned, or until RotateFlip is set directly.
        /// </summary>
        public RotateFlipType RotateFlip { get; set; } = RotateFlipType.RotateNoneFlipNone;

        private string _Rotate;
        public string Rotate
        {
            get { return _Rotate; }
            set
            {
                _Rotate = value;
                // The match is an exact string comparison. "90", "180" and "270" select a
                // rotation, while "0", null, " 90" or any other text fall to no rotation.
                switch (_Rotate)
                {
                    case ROTATE_90:
                        RotateFlip = RotateFlipType.Rotate90FlipNone;
                        break;

                    case ROTATE_180:
                        RotateFlip = RotateFlipType.Rotate180FlipNone;
                        break;

                    case ROTATE_270:
                        RotateFlip = RotateFlipType.Rotate270FlipNone;
                        break;

                    case ROTATE_0:
                    default:
                        RotateFlip = RotateFlipType.RotateNoneFlipNone;
                        break;
                }
            }
        }

        public void GetCellIndex()
        {
            if (string.IsNullOrEmpty(EndCell)) return;

            // The pattern is not anchored, so it succeeds if R<digits>C<digits> appears anywhere
            // in the text. The match ignores case, and the text is upper-cased before the split.
            var isMatch = Regex.IsMatch(EndCell, @"R[1-9][0-9]*C[1-9][0-9]*", RegexOptions.IgnoreCase);
            if (isMatch)
            {
                // Parts 1 and 2 are read as the 1-based row and column. They are used only when
                // the split yields at least three parts.
                var cellAddress = EndCell.ToUpper().Split('R', 'C');
                if (cellAddress.Count() >= 3)
                {
                    this.EndRowIndex = int.Parse(cellAddress[1]) - 1;
                    this.EndRowIndex = this.EndRowIndex + RIGHT_BOTTOM_POINT_CORRECTION_OFFSET.Y;
                    this.EndColumnIndex = int.Parse(cellAddress[2]) - 1;
                    this.EndColumnIndex = this.EndColumnIndex + RIGHT_BOTTOM_POINT_CORRECTION_OFFSET.X;
                }
            }
            else
            {
                // This is the A1 branch. It is also unanchored, so a letter followed by a nonzero
                // digit anywhere in the text is enough to enter it.
                var isMatch2 = Regex.IsMatch(EndCell, @"[A-Z][1-9][0-9]*", RegexOptions.IgnoreCase);
                if (isMatch2)
                {
                    // Removes every digit and keeps everything else, so "ab12" yields "AB".
                    string colReference = Regex.Replace(EndCell, "[0-9]", "", RegexOptions.IgnoreCase).ToUpper();
                    //column
                    this.EndColumnIndex = CellReference.ConvertColStringToIndex(colReference);
                    this.EndColumnIndex = this.EndColumnIndex + RIGHT_BOTTOM_POINT_CORRECTION_OFFSET.X;

                    // Removes every letter, so "AB12" yields "12". That gives row 12 - 1 + 1 = 12.
                    // int.Parse throws if anything other than digits remains.
                    string idx = Regex.Replace(EndCell, "[A-Z]", "", RegexOptions.IgnoreCase);
                    //row
                    this.EndRowIndex = int.Parse(idx) - 1;
                    this.EndRowIndex = this.EndRowIndex + RIGHT_BOTTOM_POINT_CORRECTION_OFFSET.Y;
                }
            }
        }

        protected override CommentRuleBase CreateInstanceFromJson(string commentJson)
        {
            CommentRuleSeal res = this.DeserializeCommentRuleJson<CommentRuleSeal>(commentJson);
            return res;
        }
    }
}
