namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// Picks which certificate XML kind is handled, told apart by file extension.
    /// </summary>
    public enum CertficateXmlFileType
    {
        /// <summary>
        /// CalRecord xml file. ex) { FileName }.rxml
        /// </summary>
        CalRecord,
        /// <summary>
        /// CertificateXml file. ex) { FileName }.cxml
        /// </summary>
        Certificate
    }
}
