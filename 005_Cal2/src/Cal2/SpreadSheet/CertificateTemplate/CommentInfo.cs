using Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// A cell comment as a spreadsheet engine reads it, handed to CommentRuleBase.LoadComment.
    /// </summary>
    public class CommentInfo
    {
        public string SheetName { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        /// <summary>
        /// The comment text.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Where the comment box lies, if the engine gives it; picture rules place their picture
        /// there. Null means the comment's own cell.
        /// </summary>
        public IClientAnchor Anchor { get; set; }
    }
}
