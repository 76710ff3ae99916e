/*
 * Checks the certificate cover path end to end: an empty template holding only the export class's
 * cover sheet goes in, and the UUT's name, model and factory number come out on the written
 * workbook's Info sheet. The temporary folder is removed whether or not the assertions pass.
 */
using System;
using System.IO;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.Business.Helper;
using CalroLix;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// A certificate cover exported the way CertificateFileHelper does it: the export class gives
    /// the cover data of a UUT, the NPOI workbook made from a template takes it and is written to
    /// a temp file, which is read back with NPOI.
    /// </summary>
    public class CoverExportTests
    {
        [Fact]
        public void CoverDataOfUutIsWrittenToInfoSheet()
        {
            // A GUID in the folder name keeps repeated or parallel runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "Cal2CoverExport_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ExportDataBase exportData = new ExportDataBase();
                string template = Path.Combine(dir, "Cover.xlsx");
                XSSFWorkbook book = new XSSFWorkbook();
                // The template holds nothing but the sheet whose name the export class gives for
                // cover data.
                book.CreateSheet(exportData.CoverHideSheetName);
                using (FileStream fs = File.Create(template))
                {
                    book.Write(fs);
                }

                UUTBaseInfo uut = new UUTBaseInfo { UUTName = "Pressure gauge", Model = "PG-100", FactoryNo = "F-0042" };
                GlobalParam.Instance.ExcelFileReadComponentType = ExcelComponentType.Npoi;
                ExcelBuilderAdapter report = CertificateFileHelper.CreateNpoiExcelInstance(template, ExcelComponentType.Npoi);
                report.SetData(exportData.GetCoverNPOIData(new CertificateExcelInfo(uut)));
                string output = Path.Combine(dir, "Out.xlsx");
                report.WriteToFile(output);

                using (FileStream fs = File.OpenRead(output))
                {
                    // NPOI indices are zero-based: GetRow(5).GetCell(1) is the sixth row, column
                    // B, and the other checks are two and four rows below it.
                    ISheet sheet = new XSSFWorkbook(fs).GetSheet("Info");
                    Assert.Equal("Pressure gauge", sheet.GetRow(5).GetCell(1).StringCellValue);
                    Assert.Equal("PG-100", sheet.GetRow(7).GetCell(1).StringCellValue);
                    Assert.Equal("F-0042", sheet.GetRow(9).GetCell(1).StringCellValue);
                }
            }
            finally
            {
                // The recursive delete takes the template and the output file with the folder.
                Directory.Delete(dir, true);
            }
        }
    }
}
