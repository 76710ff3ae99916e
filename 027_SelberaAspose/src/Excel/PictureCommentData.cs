/*
 * Adds to CommentData a fill flag and a mapping from the string RotateAngle to a System.Drawing
 * rotation.
 */
using System.Drawing;
namespace Selbera.Aspose.Excel
{
    public class PictureCommentData : CommentData
    {
        public PictureCommentData(string commentContent, int row, int column, double w, double h, int rowSpan, int columnSpan) : base(commentContent, row, column, w,  h, rowSpan, columnSpan){}
        /// <summary>
        /// 是否撑满
        /// </summary>
        public bool IsFull { get; set; }

        /// <summary>
        /// Compares RotateAngle exactly with "90", "180" and "270". Any other text, "-90" or null
        /// included, gives no rotation and no flip.
        /// </summary>
        public RotateFlipType RotateFlip
        {
            get
            {
                if ("90" == RotateAngle)
                    return RotateFlipType.Rotate90FlipNone;
                else if ("180" == RotateAngle)
                    return RotateFlipType.Rotate180FlipNone;
                else if ("270" == RotateAngle)
                    return RotateFlipType.Rotate270FlipNone;
                return RotateFlipType.RotateNoneFlipNone;
            }
        }
    }


}
