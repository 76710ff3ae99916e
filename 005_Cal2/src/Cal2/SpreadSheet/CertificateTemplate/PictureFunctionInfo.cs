/*
 * Holds a picture function's text and its cell position. It derives a rotation from the part of
 * the text after the last '&'.
 */
using System;
using System.Linq;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class PictureFunctionInfo
    {
        public string Function { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        /// <summary>
        /// The comment text is stored unchanged as Function, angle suffix included.
        /// </summary>
        public PictureFunctionInfo(string commentContent, int row, int column)
        {
            Function = commentContent;
            RowIndex = row;
            ColumnIndex = column;
        }

        public System.Drawing.RotateFlipType RotateFlip
        {
            get
            {
                // Recomputed on every read. Null or empty text, or text without '&', means no
                // rotation.
                if (string.IsNullOrEmpty(this.Function)
                    || !this.Function.Contains("&"))
                    return System.Drawing.RotateFlipType.RotateNoneFlipNone;
                // Only the last '&' counts. "Logo&180" gives Rotate180FlipNone, but "Logo&90&x"
                // yields "x" and so no rotation.
                var suffix = this.Function.Substring(Function.LastIndexOf("&") + 1);
                if ("90" == suffix)
                    return System.Drawing.RotateFlipType.Rotate90FlipNone;
                else if ("180" == suffix)
                    return System.Drawing.RotateFlipType.Rotate180FlipNone;
                else if ("270" == suffix)
                    return System.Drawing.RotateFlipType.Rotate270FlipNone;
                else
                    return System.Drawing.RotateFlipType.RotateNoneFlipNone;
            }
        }
    }
}
