// Stand-in for the workbook model of Aspose.Cells (paid, not served here): NPOI reads and writes
// the .xls/.xlsx files, evaluates the formulas and gives the cell texts for CSV. Rendering to PDF
// is not available (NPOI has no renderer): a PDF save throws NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Cells.Drawing;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    /// <summary>
    /// A workbook.
    /// </summary>
    public class Workbook
    {
        /// <summary>
        /// A new .xlsx workbook with one empty sheet, "Sheet1".
        /// </summary>
        public Workbook()
        {
            Book = new XSSFWorkbook();
            Book.CreateSheet("Sheet1");
            Worksheets = new WorksheetCollection(this);
        }

        /// <summary>
        /// Opens the workbook file.
        /// </summary>
        public Workbook(string file)
            : this(file, new LoadOptions())
        {
        }

        /// <summary>
        /// Opens the workbook file with load options.
        /// </summary>
        public Workbook(string file, LoadOptions loadOptions)
        {
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Book = WorkbookFactory.Create(stream);
            }
            Worksheets = new WorksheetCollection(this);
        }

        /// <summary>
        /// Opens the workbook from a stream (.xls or .xlsx, told apart by its content).
        /// </summary>
        public Workbook(Stream stream)
        {
            Book = WorkbookFactory.Create(stream);
            Worksheets = new WorksheetCollection(this);
        }

        internal IWorkbook Book { get; }

        /// <summary>
        /// The worksheets.
        /// </summary>
        public WorksheetCollection Worksheets { get; }

        /// <summary>
        /// The file format of the workbook.
        /// </summary>
        public FileFormatType FileFormat
        {
            get { return Book is HSSFWorkbook ? FileFormatType.Excel97To2003 : FileFormatType.Xlsx; }
        }

        /// <summary>
        /// Recalculates every formula; with ignoreError a formula that fails keeps its old value.
        /// </summary>
        public void CalculateFormula(bool ignoreError)
        {
            IFormulaEvaluator evaluator = Book.GetCreationHelper().CreateFormulaEvaluator();
            for (int i = 0; i < Book.NumberOfSheets; i++)
            {
                foreach (IRow row in Book.GetSheetAt(i))
                {
                    foreach (ICell cell in row.Cells.Where(c => c.CellType == CellType.Formula))
                    {
                        try
                        {
                            evaluator.EvaluateFormulaCell(cell);
                        }
                        catch (Exception)
                        {
                            if (!ignoreError)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the workbook in its own format.
        /// </summary>
        public void Save(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Book.Write(stream);
            }
        }

        /// <summary>
        /// Saves the workbook as the options say: CSV writes the first sheet; PDF is not
        /// available here.
        /// </summary>
        public void Save(string fileName, SaveOptions saveOptions)
        {
            if (saveOptions is TxtSaveOptions txt && txt.SaveFormat == SaveFormat.CSV)
            {
                File.WriteAllText(fileName, ToCsv(Worksheets[0], txt), txt.Encoding);
                return;
            }
            if (saveOptions is PdfSaveOptions)
            {
                throw new NotSupportedException("Rendering a workbook to PDF is not available.");
            }
            Save(fileName);
        }

        /// <summary>
        /// Saves the workbook to a stream in its own format (.xls as Excel97To2003, .xlsx as
        /// Xlsx); converting between the two is not available here.
        /// </summary>
        public void Save(Stream stream, SaveFormat saveFormat)
        {
            SaveFormat own = Book is HSSFWorkbook ? SaveFormat.Excel97To2003 : SaveFormat.Xlsx;
            if (saveFormat != own)
            {
                throw new NotSupportedException("Saving a workbook in another format than its own is not available.");
            }
            Book.Write(stream);
        }

        private string ToCsv(Worksheet sheet, TxtSaveOptions options)
        {
            IFormulaEvaluator evaluator = Book.GetCreationHelper().CreateFormulaEvaluator();
            var formatter = new DataFormatter();
            var sb = new StringBuilder();
            int lastRow = sheet.Cells.MaxDataRow;
            for (int r = 0; r <= lastRow; r++)
            {
                IRow row = sheet.Sheet.GetRow(r);
                int lastCol = row == null ? 0 : row.LastCellNum;
                var values = new List<string>();
                for (int c = 0; c < lastCol; c++)
                {
                    ICell cell = row.GetCell(c);
                    string text = cell == null ? string.Empty : formatter.FormatCellValue(cell, evaluator);
                    bool quote = options.QuoteType == TxtValueQuoteType.Always
                        || (options.QuoteType == TxtValueQuoteType.Normal && text.IndexOfAny(new[] { options.Separator, '"', '\r', '\n' }) >= 0);
                    values.Add(quote ? "\"" + text.Replace("\"", "\"\"") + "\"" : text);
                }
                sb.Append(string.Join(options.Separator.ToString(), values));
                sb.Append("\r\n");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// The worksheets of a workbook.
    /// </summary>
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook _workbook;

        internal WorksheetCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>
        /// The number of worksheets.
        /// </summary>
        public int Count
        {
            get { return _workbook.Book.NumberOfSheets; }
        }

        /// <summary>
        /// The worksheet at the 0-based index.
        /// </summary>
        public Worksheet this[int index]
        {
            get { return new Worksheet(_workbook, _workbook.Book.GetSheetAt(index)); }
        }

        /// <summary>
        /// The worksheet with this name (case ignored, as Excel does); null when there is none.
        /// </summary>
        public Worksheet this[string sheetName]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    if (string.Equals(_workbook.Book.GetSheetName(i), sheetName, StringComparison.OrdinalIgnoreCase))
                    {
                        return this[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Adds an empty worksheet with this name at the end and returns its index.
        /// </summary>
        public int Add(string sheetName)
        {
            _workbook.Book.CreateSheet(sheetName);
            return Count - 1;
        }

        /// <summary>
        /// The worksheets in order.
        /// </summary>
        public IEnumerator<Worksheet> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A worksheet.
    /// </summary>
    public class Worksheet
    {
        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
        }

        internal Workbook Workbook { get; }

        internal ISheet Sheet { get; }

        internal int Index
        {
            get { return Workbook.Book.GetSheetIndex(Sheet); }
        }

        /// <summary>
        /// The sheet name.
        /// </summary>
        public string Name
        {
            get { return Sheet.SheetName; }
        }

        /// <summary>
        /// Whether the sheet is visible (neither hidden nor very hidden).
        /// </summary>
        public bool IsVisible
        {
            get { return !Workbook.Book.IsSheetHidden(Index) && !Workbook.Book.IsSheetVeryHidden(Index); }
        }

        /// <summary>
        /// The cells.
        /// </summary>
        public Cells Cells
        {
            get { return new Cells(Sheet); }
        }

        /// <summary>
        /// The page setup.
        /// </summary>
        public PageSetup PageSetup
        {
            get { return new PageSetup(this); }
        }

        /// <summary>
        /// The drawing shapes.
        /// </summary>
        public ShapeCollection Shapes
        {
            get { return new ShapeCollection(this); }
        }

        /// <summary>
        /// Replaces the contents of this sheet by the values of the source sheet (formulas are
        /// copied as their results, so the copy stands on its own in another workbook).
        /// </summary>
        public void Copy(Worksheet sourceSheet)
        {
            for (int r = Sheet.LastRowNum; r >= 0; r--)
            {
                IRow old = Sheet.GetRow(r);
                if (old != null)
                {
                    Sheet.RemoveRow(old);
                }
            }
            IFormulaEvaluator evaluator = sourceSheet.Workbook.Book.GetCreationHelper().CreateFormulaEvaluator();
            foreach (IRow sourceRow in sourceSheet.Sheet)
            {
                IRow row = Sheet.CreateRow(sourceRow.RowNum);
                foreach (ICell sourceCell in sourceRow.Cells)
                {
                    ICell cell = row.CreateCell(sourceCell.ColumnIndex);
                    CellType type = sourceCell.CellType;
                    if (type == CellType.Formula)
                    {
                        CellValue value = evaluator.Evaluate(sourceCell);
                        type = value == null ? CellType.Blank : value.CellType;
                        SetValue(cell, type, value?.NumberValue ?? 0, value?.StringValue, value?.BooleanValue ?? false, sourceCell);
                    }
                    else
                    {
                        SetValue(cell, type, type == CellType.Numeric ? sourceCell.NumericCellValue : 0,
                            type == CellType.String ? sourceCell.StringCellValue : null,
                            type == CellType.Boolean && sourceCell.BooleanCellValue, sourceCell);
                    }
                }
            }
        }

        private void SetValue(ICell cell, CellType type, double number, string text, bool flag, ICell source)
        {
            switch (type)
            {
                case CellType.Numeric:
                    cell.SetCellValue(number);
                    if (DateUtil.IsCellDateFormatted(source))
                    {
                        ICellStyle style = Workbook.Book.CreateCellStyle();
                        style.DataFormat = Workbook.Book.CreateDataFormat().GetFormat(source.CellStyle.GetDataFormatString());
                        cell.CellStyle = style;
                    }
                    break;
                case CellType.String:
                    cell.SetCellValue(text);
                    break;
                case CellType.Boolean:
                    cell.SetCellValue(flag);
                    break;
            }
        }
    }

    /// <summary>
    /// The cells of a worksheet.
    /// </summary>
    public class Cells
    {
        private readonly ISheet _sheet;

        internal Cells(ISheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>
        /// The 0-based index of the last row that holds data; -1 for an empty sheet.
        /// </summary>
        public int MaxDataRow
        {
            get { return _sheet.PhysicalNumberOfRows == 0 ? -1 : _sheet.LastRowNum; }
        }
    }

    /// <summary>
    /// The page setup of a worksheet.
    /// </summary>
    public class PageSetup
    {
        private readonly Worksheet _sheet;

        internal PageSetup(Worksheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>
        /// The print area as cell ranges, e.g. "A1:D20,F1:H5" (null: none); setting null
        /// removes it.
        /// </summary>
        public string PrintArea
        {
            get
            {
                string area = _sheet.Workbook.Book.GetPrintArea(_sheet.Index);
                if (area == null)
                {
                    return null;
                }
                // NPOI gives 'Sheet'!$A$1:$D$20 for each range.
                return string.Join(",", area.Split(',').Select(part => Regex.Replace(part, @"^.*!", string.Empty).Replace("$", string.Empty)));
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // The print area is the sheet's Print_Area name; it is removed as a name
                    // (NPOI's RemovePrintArea leaves it in an .xls file read from disk).
                    IWorkbook book = _sheet.Workbook.Book;
                    for (int i = book.NumberOfNames - 1; i >= 0; i--)
                    {
                        IName name = book.GetNameAt(i);
                        if (name.SheetIndex == _sheet.Index && name.NameName.EndsWith("Print_Area", StringComparison.OrdinalIgnoreCase))
                        {
                            book.RemoveName(i);
                        }
                    }
                }
                else
                {
                    _sheet.Workbook.Book.SetPrintArea(_sheet.Index, value);
                }
            }
        }
    }
}
