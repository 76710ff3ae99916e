using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.SpreadSheet.Utils
{
    /// <summary>
    /// A cell value with its address split into sheet name and cell name, for looking up cell
    /// references in text functions.
    /// </summary>
    internal class CellAddressNpoiValue
    {
        public string CellName { get; set; }

        public string SheetName { get; set; }

        public NPOIValue NpoiValue { get; set; }
    }
}
