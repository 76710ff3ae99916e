/*
 * Plain data holder that pairs a sheet name and a key with a row index, a column index and a hide
 * flag. All of these are set by the constructor and stay writable through properties over private
 * fields.
 */
namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class PageIndexFunctionInfo
    {
        /// <summary>
        /// Values are stored as given, without any checks. This class does not establish whether
        /// the indexes are zero- or one-based.
        /// </summary>
        public PageIndexFunctionInfo(string sheet, string key, int row, int col, bool hide)
        {
            this.SheetName = sheet;
            this.Key = key;
            this.RowIndex = row;
            this.ColIndex = col;
            this.IsHide = hide;
        }

        private string _SheetName;

        public string SheetName
        {
            get { return _SheetName; }
            set { _SheetName = value; }
        }

        private string _Key;

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        private int _RowIndex;

        public int RowIndex
        {
            get { return _RowIndex; }
            set { _RowIndex = value; }
        }

        private int _ColIndex;

        public int ColIndex
        {
            get { return _ColIndex; }
            set { _ColIndex = value; }
        }

        private bool _IsHide;

        public bool IsHide
        {
            get { return _IsHide; }
            set { _IsHide = value; }
        }
    }
}
