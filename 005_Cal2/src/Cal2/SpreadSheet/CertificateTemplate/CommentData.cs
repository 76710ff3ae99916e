namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// The text of a cell comment with the 0-based row and column of the cell it belongs to.
    /// </summary>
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
}
