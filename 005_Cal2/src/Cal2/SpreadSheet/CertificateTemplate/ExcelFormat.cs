namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// Values are implicit (Excel2003 = 0, Excel2007 = 1), so member order matters.
    /// </summary>
    public enum ExcelFormat
    {
        /// <summary>
        /// for xls
        /// </summary>
        Excel2003,

        /// <summary>
        /// for xlsx
        /// </summary>
        Excel2007
    }
}
