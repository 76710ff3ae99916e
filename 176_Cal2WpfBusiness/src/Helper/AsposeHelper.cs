/*
 * Wraps Aspose.Cells for several spreadsheet jobs: PDF export, per-sheet CSV export, a demo
 * watermark, conversion into an ExcelBuilderAdapter, and reading or clearing print areas. The
 * static constructor applies the Aspose licence before any of these run. The watermark and
 * print-area methods save the workbook back to the path they read from, so the source file is
 * changed in place.
 */
using Aspose.Cells;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using CalroLix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Cells.Drawing;
using Selbera.Aspose.Excel;

namespace Cal2.Wpf.Business.Helper
{
    public class AsposeHelper
    {
        /// <summary>
        /// Runs once before the first static member is used, so every operation runs under the
        /// licence from the path given by Cal2FileSystem.
        /// </summary>
        static AsposeHelper()
        {
            Aspose.Cells.License licenseExcel = new Aspose.Cells.License();
            licenseExcel.SetLicense(Cal2FileSystem.Instance.AsposeLic);
        }

        public static void SaveExcelToPDF(string sourceFile, string targetFile)
        {
            Workbook wb = new Workbook(sourceFile);
            // Formulas are recalculated before saving, so the PDF shows current values.
            wb.CalculateFormula(true);
            PdfSaveOptions pdfSaveOptios = new PdfSaveOptions();
            // Output is fixed to PDF 1.4 compliance, and font substitution works per character
            // rather than per run of text.
            pdfSaveOptios.Compliance = Aspose.Cells.Rendering.PdfCompliance.Pdf14;
            pdfSaveOptios.IsFontSubstitutionCharGranularity = true;
            
            string fontFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts);
            // Registers the system fonts folder as a font source before rendering. FontConfigs is
            // static, so this setting applies process-wide rather than to this workbook only.
            FontConfigs.SetFontFolders(new string[] { fontFolder }, true);
            wb.Save(targetFile, pdfSaveOptios);
        }

        public static void SaveExcelToCSV(string sourceFile, string targetFile)
        {
            LoadOptions lo = new LoadOptions();
            // MemoryPreference trades speed for lower memory use while loading.
            lo.MemorySetting = MemorySetting.MemoryPreference;
            Workbook wb = new Workbook(sourceFile, lo);
            wb.CalculateFormula(true);
            TxtSaveOptions saveOption = new TxtSaveOptions(SaveFormat.CSV);
            // Output is GB2312-encoded, comma-separated, and quotes every value.
            saveOption.Encoding = System.Text.Encoding.GetEncoding("GB2312");
            saveOption.QuoteType = Aspose.Cells.TxtValueQuoteType.Always;
            saveOption.Separator = ',';
            Workbook newWb = null;
            // Each visible sheet becomes its own CSV, and targetFile itself is never written, only
            // siblings named after it. For example, a target of C:\out\report.csv with a sheet
            // named Data gives C:\out\report_Data.csv. If every sheet is hidden, no file is
            // produced.
            foreach (Worksheet sheet in wb.Worksheets)
            {
                if (!sheet.IsVisible) continue;
                newWb = new Workbook();
                // Copying into a fresh one-sheet workbook is what limits each CSV to a single
                // sheet.
                newWb.Worksheets[0].Copy(sheet);
                string csvFile = Path.GetFileNameWithoutExtension(targetFile) + "_" + sheet.Name + ".csv";//文件名
                csvFile = Path.Combine(Path.GetDirectoryName(targetFile), csvFile);
                newWb.Save(csvFile, saveOption);                
            }
        }

        public static void AddWaterMark(string sourceExcelFile)
        {
            // Only the sales demo build is watermarked; otherwise the file is left untouched.
            if (ACalProductInfo.IsSalesDemoVersion)
            {
                string text = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_DEMOVERSIONLABEL");
                try
                {
                    Aspose.Cells.Workbook excel = new Aspose.Cells.Workbook(sourceExcelFile);
                    for (int i = 0; i < excel.Worksheets.Count; i++)
                    {
                        //水印从第2行开始，每隔30行添加一个完整大小的水印
                        int startRow = 0;
                        int maxRow = excel.Worksheets[i].Cells.MaxDataRow; //Excel最大行数
                        int row = startRow + 1;
                        // For example, a MaxDataRow of 100 places marks at rows 1, 31 and 61,
                        // because the loop stops before row 90. A MaxDataRow of 11 or less gives
                        // no mark on that sheet.
                        while (row < maxRow + startRow - 10)
                        {
                            AddWaterMarkInSheet(excel.Worksheets[i], MsoPresetTextEffect.TextEffect2, text, "", 50, false, true, row, 0, 1, 0, 100, 500);
                            row += 30;
                        }
                    }
                    // Any exception, including one from the save, is swallowed, so callers get no
                    // signal that watermarking failed.
                    excel.Save(sourceExcelFile);
                }
                catch (Exception) { }
            }
        }

        private static void AddWaterMarkInSheet(Worksheet worksheet, MsoPresetTextEffect effect, string text, string fontName, int size,
           bool fontBold, bool fontItalic, int upperLeftRow, int top, int upperLeftColumn, int left, int height, int width)
        {
            // The mark is anchored at upperLeftRow and column 1, at the 100 by 500 size passed by
            // AddWaterMark.
            Shape shape = worksheet.Shapes.AddTextEffect(effect, text, fontName, size, fontBold, fontItalic,
                upperLeftRow, top, upperLeftColumn, left, height, width);
            MsoFillFormat Fillshape = shape.FillFormat;
            Fillshape.ForeColor = System.Drawing.Color.Red;
            // The red fill at 0.9 transparency with no outline keeps the mark faint, and the locks
            // below stop it being selected, moved, resized or edited.
            Fillshape.Transparency = 0.9;
            MsoLineFormat Lineshape = shape.LineFormat;
            Lineshape.IsVisible = false;
            shape.SetLockedProperty(ShapeLockType.Selection, true);
            shape.SetLockedProperty(ShapeLockType.ShapeType, true);
            shape.SetLockedProperty(ShapeLockType.Move, true);
            shape.SetLockedProperty(ShapeLockType.Resize, true);
            shape.SetLockedProperty(ShapeLockType.Text, true);
        }
     
        public static ExcelBuilderAdapter CreateNpoiInstance(string sourceFilePath)
        {
            // There are three attempts with one adapter. The first loads from a stream. After an
            // ArgumentException, the second loads from a stream with an explicit format. After any
            // other exception, the last goes through a temporary file.
            ExcelBuilderAdapter npoiBuilder = new ExcelBuilderAdapter();
            try
            {
                var excel = new Selbera.Aspose.Excel.AsposeExcel(sourceFilePath);
                using (Stream stream = new MemoryStream())
                {
                    excel.Write(stream);
                    npoiBuilder.InitializeWorkbook(stream);
                }

            }
            catch (ArgumentException)
            {
                var excel = new Selbera.Aspose.Excel.AsposeExcel(sourceFilePath);
                var fileFormatType = excel._workbook.FileFormat;
                // Only the 97-2003 binary format maps to Excel2003; every other format is treated
                // as Excel2007.
                ExcelFormat format = fileFormatType == FileFormatType.Excel97To2003 ? ExcelFormat.Excel2003 : ExcelFormat.Excel2007;
                using (Stream stream = new MemoryStream())
                {
                    excel.Write(stream);
                    npoiBuilder.InitializeWorkbook(stream, format);
                }
            }
            catch (Exception)
            {
                var fileName = Path.GetFileName(sourceFilePath);
                // This fallback writes a copy to a label temp path built from the file name and
                // loads the adapter from that file. Exceptions here are not caught and reach the
                // caller.
                var labelMapPath = CertificateFileHelper.BuildLabelTempFilePath(fileName);
                var excel = new Selbera.Aspose.Excel.AsposeExcel(sourceFilePath);
                var fileFormatType = excel._workbook.FileFormat;
                ExcelFormat format = fileFormatType == FileFormatType.Excel97To2003 ? ExcelFormat.Excel2003 : ExcelFormat.Excel2007;
                excel.WriteToFile(labelMapPath);
                npoiBuilder.InitializeWorkbook(labelMapPath, format);
            }


            return npoiBuilder;
        }

        /// <summary>
        /// 获取 Excel 的打印范围
        /// </summary>
        /// <param name="sourceFilePath">源 Excel 路径</param>
        /// <param name="sheetNames">所指定的 sheetName 列表。若是 null，则查询所有工作表；若不是 null 则只查询指定的工作表。</param>
        /// <param name="sheetName_CellRangeReferenceString_Pairs">String 为 SheetName， String 为 cell range reference，如 C1:D20,A1:BC3</param>
        /// <returns>true，如果搜索成功；false，搜索失败。</returns>
        public static bool TryGetPrintArea(
            string sourceFilePath, 
            IEnumerable<string> sheetNames,
            out Dictionary<string, string> sheetName_CellRangeReferenceString_Pairs)
        {
            bool isFound = false;
            sheetName_CellRangeReferenceString_Pairs = null;

            var asposeExcel = new Selbera.Aspose.Excel.AsposeExcel(sourceFilePath);
            var workbook = asposeExcel._workbook;

            // The search starts with every worksheet. A non-null sheetNames narrows it to exact
            // name matches, and requested names that are not in the workbook simply do not appear.
            var worksheets = (IEnumerable<Worksheet>)workbook.Worksheets;
            if (sheetNames != null)
            {
                worksheets = workbook.Worksheets.Where(s => sheetNames.Contains(s.Name));
            }


            sheetName_CellRangeReferenceString_Pairs = new Dictionary<string, string>();
            foreach (var sheet in worksheets)
            {
                // Sheets without a print area are left out. When none has one, the dictionary is
                // empty rather than null and the method returns false.
                if (sheet.PageSetup.PrintArea != null)
                {
                    isFound = true;
                    string sheetName = sheet.Name;
                    string printarea = sheet.PageSetup.PrintArea;
                    sheetName_CellRangeReferenceString_Pairs.Add(sheetName, printarea);
                }
            }

            // The workbook is written back to the source path even though this method only reads
            // it.
            asposeExcel.WriteToFile(sourceFilePath);
            return isFound;
        }

        /// <summary>
        /// 删除模板中打印范围
        /// </summary>
        /// <param name="sourceFilePath">源 Excel 路径</param>
        /// <param name="sheetNames">所指定的 sheetName 列表。若是 null，则查询所有工作表；若不是 null 则只查询指定的工作表。</param>
        public static void RemovePrintArea(
            string sourceFilePath,
            IEnumerable<string> sheetNames)
        {
            var asposeExcel = new Selbera.Aspose.Excel.AsposeExcel(sourceFilePath);
            var workbook = asposeExcel._workbook;

            var worksheets = (IEnumerable<Worksheet>)workbook.Worksheets;
            if (sheetNames != null)
            {
                worksheets = workbook.Worksheets.Where(s => sheetNames.Contains(s.Name));
            }


            // remove the print area.
            foreach (var sheet in worksheets)
            {
                // Null clears the print area; with sheetNames null, every sheet is cleared.
                sheet.PageSetup.PrintArea = null;
            }

            asposeExcel.WriteToFile(sourceFilePath);
        }
    }
}
