using System.IO;
using Aspose.Cells;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.AsposeExcel
{
    /// <summary>
    /// The Aspose engine of the certificate workbook builder: a template is read by Aspose.Cells
    /// (the Excel read component chosen in the settings) and then filled and written as the NPOI
    /// builder does.
    /// </summary>
    public class AsposeExcelBuilder : NpoiExcelBuilder
    {
        public override void InitializeWorkbook(Stream stream, ExcelFormat excelFormat)
        {
            InitializeWorkbook(stream);
        }

        public override void InitializeWorkbook(Stream stream)
        {
            Workbook workbook = new Workbook(stream);
            bool isXls = workbook.FileFormat == FileFormatType.Excel97To2003;
            using (MemoryStream read = new MemoryStream())
            {
                workbook.Save(read, isXls ? SaveFormat.Excel97To2003 : SaveFormat.Xlsx);
                read.Position = 0;
                base.InitializeWorkbook(read, isXls ? ExcelFormat.Excel2003 : ExcelFormat.Excel2007);
            }
        }
    }
}
