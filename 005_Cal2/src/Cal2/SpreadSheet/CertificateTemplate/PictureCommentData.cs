/*
 * Extends CommentData with a rotation derived from the comment text. The part after the last '&'
 * selects a RotateFlipType.
 */
using System.Drawing;
using Cal2.SpreadSheet.Components;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class PictureCommentData : CommentData
    {
        public PictureCommentData(string commentContent, int row, int column)
            : base(commentContent, row, column)
        {
        }
        public RotateFlipType RotateFlip
        {
            get
            {
                // Recomputed on every read. Null or empty content, or content with no '&', means
                // no rotation.
                if (string.IsNullOrEmpty(this.CommentContent)
                    || !this.CommentContent.Contains("&"))
                    return RotateFlipType.RotateNoneFlipNone;
                var suffix = this.CommentContent.Substring(this.CommentContent.LastIndexOf("&") + 1);
                // Exact comparisons only. For example, "Photo&270" gives Rotate270FlipNone, while
                // "Photo&45" or "Photo& 90" gives no rotation.
                if ("90" == suffix)
                    return RotateFlipType.Rotate90FlipNone;
                else if ("180" == suffix)
                    return RotateFlipType.Rotate180FlipNone;
                else if ("270" == suffix)
                    return RotateFlipType.Rotate270FlipNone;
                else
                    return RotateFlipType.RotateNoneFlipNone;
            }
        }
    }
}
