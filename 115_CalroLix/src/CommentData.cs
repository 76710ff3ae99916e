/*
 * Cell-comment holders and a column-letter converter. CommentData stores a comment's text with its
 * row and column. PictureCommentData reads a picture rotation from text after the last "&".
 * ExportCellCRToNumHelper converts between column letters and 1-based column numbers, and builds a
 * shifted "col,row" location string. The NPOIValue string constructor splits that string on ","
 * and turns it into zero-based indexes.
 */
using System;
using System.Drawing;
using System.Linq;

namespace CalroLix
{
    public class CommentData
    {
        public CommentData(string commentContent, int row, int column)
        {
            this.CommentContent = commentContent;
            this.RowIndex = row;
            this.ColumnIndex = column;
        }

        public string CommentContent { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }
    }

    /// <summary>
    /// 图片批注信息
    /// </summary>
    public class PictureCommentData : CommentData
    {
        public PictureCommentData(string commentContent, int row, int column)
            : base(commentContent, row, column)
        {

        }

        /// <summary>
        /// 图片旋转信息
        /// </summary>
        public RotateFlipType RotateFlip
        {
            get
            {
                // With no "&" in the text, or with empty text, the picture is left unrotated.
                if (string.IsNullOrEmpty(base.CommentContent) || !base.CommentContent.Contains("&"))
                    return RotateFlipType.RotateNoneFlipNone;

                // Only the text after the last "&" counts. For example, "Sig&90" gives "90", and
                // "a&180&270" gives "270".
                string flip = base.CommentContent.Substring(base.CommentContent.LastIndexOf("&") + 1);
                if ("90" == flip)
                    return RotateFlipType.Rotate90FlipNone;
                else if ("180" == flip)
                    return RotateFlipType.Rotate180FlipNone;
                else if ("270" == flip)
                    return RotateFlipType.Rotate270FlipNone;
                // Any other suffix, including "0" or "90)", falls back to no rotation.
                return RotateFlipType.RotateNoneFlipNone;
            }
        }
    }

    public class ExportCellCRToNumHelper
    {
        /// <summary>
        /// Converts a 1-based column number to letters, with A=1 through Z=26 and no zero digit. It
        /// returns an empty string for zero or negative input.
        /// </summary>
        public static string ToNumberSystem26(int n)
        {
            string s = string.Empty;
            while (n > 0)
            {
                int m = n % 26;
                // A remainder of 0 means the digit is Z, not a zero digit. For example, 26 gives
                // m=26 and "Z", then n becomes 0. Likewise, 52 gives "Z" and then n=1, which gives
                // "AZ".
                if (m == 0) m = 26;
                s = (char)(m + 64) + s;
                // Subtracting m before dividing keeps the numbering without a zero digit. For
                // example, 28 gives m=2 ("B"), then n=(28-2)/26=1, which gives "A", so the result
                // is "AB".
                n = (n - m) / 26;
            }
            return s;
        }

        /// <summary>
        /// Inverse of ToNumberSystem26, case-insensitive. Null, empty text, or any non-letter
        /// returns 0.
        /// </summary>
        public static int FromNumberSystem26(string S)
        {
            if (string.IsNullOrEmpty(S))
                return 0;
            int n = 0;
            for (int i = S.Length - 1, t = 1; i >= 0; i--, t *= 26)
            {
                char c = char.ToUpper(S[i]);

                if (c < 'A' || c > 'Z')
                    return 0;

                // The string is read from its last character, and each place weight is 26 times
                // the previous one. For example, "AB" gives 2*1 + 1*26 = 28. The multiplication is
                // unchecked, so very long strings overflow int.
                n += ((int)c - 64) * t;
            }
            return n;
        }

        /// <summary>
        /// 表达式获取
        /// </summary>
        /// <param name="oriCol">原始字母列数</param>
        /// <param name="length">拉长长度</param>
        /// <param name="times">左右扩展次数</param>
        /// <param name="row">公式所在行</param>
        /// <returns></returns>
        public static string GetTemplateLocationStr(string oriCol, int length, int times, int row)
        {
            // oriCol must not be null, since ToUpper is called on it before the null check inside
            // FromNumberSystem26.
            int ori_num_col = FromNumberSystem26(oriCol.ToUpper());
            // For example, oriCol "C" (3) with length 3 and times 2 gives column 9, which is "I".
            // With row 5 the method returns "I,5", and the row is passed through unchanged.
            int location_num_col = ori_num_col + (length * times);
            string location_col = ToNumberSystem26(location_num_col);

            return location_col + "," + row;
        }
    }
}
