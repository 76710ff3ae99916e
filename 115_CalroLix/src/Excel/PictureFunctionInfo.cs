/*
 * Picture field read from a comment: the function text with its cell row and column. RotateFlip
 * derives a rotation from the digits after the last "&", with a trailing ")" removed. This lets
 * the parenthesised form named in the Function summary work, unlike PictureCommentData, which does
 * not trim.
 */
using System.Drawing;

namespace CalroLix.Excel
{
    /// <summary>
    /// 图片字段信息
    /// </summary>
    public class PictureFunctionInfo
    {
        /// <summary>
        /// ExcelHelper.DATAFIELD_CROSS_AS_WHOLE + "(&90)"
        /// </summary>
        public string Function { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        /// <summary>
        /// 图片旋转信息
        /// </summary>
        public RotateFlipType RotateFlip
        {
            get
            {
                if (string.IsNullOrEmpty(this.Function) || !this.Function.Contains("&"))
                    return RotateFlipType.RotateNoneFlipNone;

                // For example, "X(&90)" gives "90)", which TrimEnd turns into "90", so the result
                // is Rotate90FlipNone. Without the trim, the suffix would fall through to no
                // rotation.
                string flip = this.Function.Substring(this.Function.LastIndexOf("&") + 1).TrimEnd(')');
                if ("90" == flip)
                    return RotateFlipType.Rotate90FlipNone;
                else if ("180" == flip)
                    return RotateFlipType.Rotate180FlipNone;
                else if ("270" == flip)
                    return RotateFlipType.Rotate270FlipNone;
                return RotateFlipType.RotateNoneFlipNone;
            }
        }

        public PictureFunctionInfo(string commentContent, int row, int column)
        {
            this.Function = commentContent;
            this.RowIndex = row;
            this.ColumnIndex = column;
        }
    }
}
