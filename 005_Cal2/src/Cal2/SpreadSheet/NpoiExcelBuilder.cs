using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Components;
using Cal2.SpreadSheet.Interfaces;
using Cal2.SpreadSheet.Utils;
using NPOI;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.UserModel.Charts;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using CellRangeAddress = Cal2.SpreadSheet.Compatible.NPOI.SS.Util.CellRangeAddress;
using NpoiCellRangeAddress = NPOI.SS.Util.CellRangeAddress;
using NCellType = Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel.CellType;
using NpoiClientAnchor = NPOI.SS.UserModel.IClientAnchor;

namespace Cal2.SpreadSheet
{
    /// <summary>
    /// The NPOI engine of the certificate workbook builder: one .xls (HSSF) or .xlsx (XSSF)
    /// workbook, filled by cell position or by the "#...#" text functions of the template, with
    /// its sheets, comment rules, pictures, inserted rows and columns and copied ranges. The
    /// text functions themselves are worked out by ExcelBuildingTool.
    /// </summary>
    public class NpoiExcelBuilder : IExcelBuilder
    {
        private IWorkbook _Workbook;
        private IFormulaEvaluator _FormulaEvaluator;
        private string _WorkbookFilePath;
        private ExcelFormat _Format = ExcelFormat.Excel2003;
        private string _Extension;

        /// <summary>
        /// Picture data already added to the workbook, by the MD5 that the caller put in the
        /// image's Tag, so the same signature or seal is stored once.
        /// </summary>
        private readonly Dictionary<string, int> _WorkbookPictureIndexes = new Dictionary<string, int>();

        /// <summary>
        /// The comment rules read from each sheet.
        /// </summary>
        private readonly Dictionary<string, List<CommentRuleBase>> _SheetCommentRules = new Dictionary<string, List<CommentRuleBase>>();

        /// <summary>
        /// Whether an .xls template keeps the records NPOI does not understand.
        /// </summary>
        public bool IsExcel2003PreserveNodes { get; set; } = false;

        /// <summary>
        /// The NPOI workbook; a new empty one of Format when none was initialized.
        /// </summary>
        public IWorkbook Workbook
        {
            get
            {
                if (_Workbook == null)
                {
                    InitializeWorkbook(Format);
                }
                return _Workbook;
            }
        }

        public string WorkbookFilePath
        {
            get { return _WorkbookFilePath; }
        }

        public ExcelFormat Format
        {
            get { return _Format; }
        }

        public string Extension
        {
            get
            {
                if (_Extension == null)
                {
                    return _Format == ExcelFormat.Excel2007 ? ExcelBuildingTool.EXCEL2007_EXTENSION : ExcelBuildingTool.EXCEL2003_EXTENSION;
                }
                return _Extension;
            }
        }

        #region Workbook

        public void InitializeWorkbook(ExcelFormat excelFormat)
        {
            if (excelFormat == ExcelFormat.Excel2003)
            {
                _Workbook = new HSSFWorkbook();
            }
            else
            {
                _Workbook = new XSSFWorkbook();
            }
            OnWorkbookLoaded(excelFormat);
        }

        public void InitializeWorkbook(string templateFileName)
        {
            InitializeWorkbook(templateFileName, ExcelBuildingTool.GetExcelFormat(templateFileName));
        }

        public void InitializeWorkbook(string templateFileName, ExcelFormat excelFormat)
        {
            // The template may be open in another program, so it is read with shared access.
            using (Stream stream = new FileStream(templateFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                InitializeWorkbook(stream, excelFormat);
            }
            _WorkbookFilePath = templateFileName;
            _Extension = Path.GetExtension(templateFileName).ToLower();
        }

        public virtual void InitializeWorkbook(Stream stream, ExcelFormat excelFormat)
        {
            if (excelFormat == ExcelFormat.Excel2003)
            {
                _Workbook = new HSSFWorkbook(stream, IsExcel2003PreserveNodes);
            }
            else
            {
                _Workbook = new XSSFWorkbook(stream);
            }
            OnWorkbookLoaded(excelFormat);
        }

        public virtual void InitializeWorkbook(Stream stream)
        {
            _Workbook = WorkbookFactory.Create(stream);
            OnWorkbookLoaded(_Workbook is XSSFWorkbook ? ExcelFormat.Excel2007 : ExcelFormat.Excel2003);
        }

        /// <summary>
        /// Marks a new or loaded workbook as a certificate and makes its formula evaluator; the
        /// cached pictures and comment rules belong to the previous workbook and are dropped.
        /// </summary>
        private void OnWorkbookLoaded(ExcelFormat excelFormat)
        {
            if (_Workbook is HSSFWorkbook hssf)
            {
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "Telveria";
                hssf.DocumentSummaryInformation = dsi;
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Subject = "Certificate";
                hssf.SummaryInformation = si;
            }
            else if (_Workbook is XSSFWorkbook xssf)
            {
                POIXMLProperties properties = xssf.GetProperties();
                properties.CoreProperties.Subject = "Certificate";
                properties.CoreProperties.Created = DateTime.Now;
            }
            _Format = excelFormat;
            if (_Extension != null && ExcelBuildingTool.ExtensionToExcelFormat(_Extension) != excelFormat)
            {
                _Extension = null;
            }
            _FormulaEvaluator = WorkbookFactory.CreateFormulaEvaluator(_Workbook);
            _FormulaEvaluator.IgnoreMissingWorkbooks = true;
            _WorkbookPictureIndexes.Clear();
            _SheetCommentRules.Clear();
        }

        public NWorkbook GetNWorkbook()
        {
            return ConvertToNWorbook(Workbook);
        }

        /// <summary>
        /// Formulas are evaluated before the workbook is written and are recalculated again when
        /// the file is opened.
        /// </summary>
        public void WriteToFile(string fileName)
        {
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                Write(stream);
            }
        }

        public void Write(Stream stream)
        {
            RecalculateAll();
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
            {
                Workbook.GetSheetAt(i).ForceFormulaRecalculation = true;
            }
            Workbook.Write(stream);
        }

        private void RecalculateAll()
        {
            _FormulaEvaluator.ClearAllCachedResultValues();
            try
            {
                _FormulaEvaluator.EvaluateAll();
            }
            catch (Exception)
            {
                // A formula NPOI cannot evaluate keeps its cached value; Excel recalculates it on
                // opening.
            }
        }

        #endregion

        #region Conversions to the engine-neutral components

        public NWorkbook ConvertToNWorbook<T>(T sourceWorkbook)
        {
            IWorkbook workbook = sourceWorkbook as IWorkbook;
            if (workbook == null)
            {
                return null;
            }
            NWorkbook nWorkbook = new NWorkbook() { WorkbookInstance = workbook, Sheets = new List<NSheet>() };
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                NSheet nSheet = ConvertToNSheet(workbook.GetSheetAt(i));
                nSheet.Workbook = nWorkbook;
                nWorkbook.Sheets.Add(nSheet);
            }
            return nWorkbook;
        }

        public NSheet ConvertToNSheet<T>(T sourceSheet)
        {
            ISheet sheet = sourceSheet as ISheet;
            if (sheet == null)
            {
                return null;
            }
            NSheet nSheet = new NSheet()
            {
                SheetInstance = sheet,
                SheetName = sheet.SheetName,
                FirstRowNum = sheet.FirstRowNum,
                LastRowNum = sheet.LastRowNum,
            };
            nSheet.GetRow = rowIndex =>
            {
                NRow nRow = ConvertToNRow(sheet.GetRow(rowIndex));
                if (nRow != null)
                {
                    nRow.Sheet = nSheet;
                }
                return nRow;
            };
            nSheet.ShiftRows = (startRow, endRow, n, copyRowHeight, resetOriginalRowHeight) =>
            {
                sheet.ShiftRows(startRow, endRow, n, copyRowHeight, resetOriginalRowHeight);
                nSheet.FirstRowNum = sheet.FirstRowNum;
                nSheet.LastRowNum = sheet.LastRowNum;
            };
            return nSheet;
        }

        public NRow ConvertToNRow<T>(T sourceRow)
        {
            IRow row = sourceRow as IRow;
            if (row == null)
            {
                return null;
            }
            NRow nRow = new NRow()
            {
                RowInstance = row,
                RowNum = row.RowNum,
                FirstCellNum = row.FirstCellNum,
                LastCellNum = row.LastCellNum,
                ZeroHeight = row.ZeroHeight,
                Height = row.Height,
            };
            nRow.GetCell = columnIndex =>
            {
                NCell nCell = ConvertToNCell(row.GetCell(columnIndex));
                if (nCell != null)
                {
                    nCell.Row = nRow;
                    nCell.Sheet = nRow.Sheet;
                }
                return nCell;
            };
            return nRow;
        }

        public NCell ConvertToNCell<T>(T sourceCell)
        {
            ICell cell = sourceCell as ICell;
            if (cell == null)
            {
                return null;
            }
            NCell nCell = new NCell(cell, cell.Sheet.SheetName, cell.RowIndex, cell.ColumnIndex)
            {
                CellType = (NCellType)(int)cell.CellType,
            };
            switch (cell.CellType)
            {
                case CellType.Numeric:
                    nCell.NumericCellValue = cell.NumericCellValue;
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        nCell.DateCellValue = cell.DateCellValue;
                    }
                    break;
                case CellType.String:
                    nCell.StringCellValue = cell.StringCellValue;
                    break;
                case CellType.Formula:
                    nCell.CellFormula = cell.CellFormula;
                    break;
                case CellType.Boolean:
                    nCell.BooleanCellValue = cell.BooleanCellValue;
                    break;
                case CellType.Error:
                    nCell.ErrorCellValue = cell.ErrorCellValue;
                    break;
            }
            return nCell;
        }

        #endregion

        #region Data

        /// <summary>
        /// Writes each value at its row and column of the named sheet; false when the sheet is
        /// missing.
        /// </summary>
        public bool SetData(List<NPOIValue> data, string sheetName)
        {
            if (data == null || data.Count == 0)
            {
                return true;
            }
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return false;
            }
            foreach (NPOIValue value in data)
            {
                SetCellValue(GetOrCreateCell(sheet, value.Row, value.Column), value);
            }
            return true;
        }

        /// <summary>
        /// Writes each value at its row and column of its own sheet; values of missing sheets are
        /// skipped.
        /// </summary>
        public bool SetData(List<NPOIValue> data)
        {
            if (data == null || data.Count == 0)
            {
                return true;
            }
            foreach (NPOIValue value in data)
            {
                if (string.IsNullOrEmpty(value.SheetName) || value.Row < 0 || value.Column < 0)
                {
                    continue;
                }
                ISheet sheet = Workbook.GetSheet(value.SheetName);
                if (sheet == null)
                {
                    continue;
                }
                SetCellValue(GetOrCreateCell(sheet, value.Row, value.Column), value);
            }
            return true;
        }

        /// <summary>
        /// Writes the values that carry a sheet, row and column, creating the sheet when needed.
        /// </summary>
        public bool SetDataByLocation(List<NPOIValue> data)
        {
            if (data == null || data.Count == 0)
            {
                return true;
            }
            foreach (NPOIValue value in data)
            {
                if (string.IsNullOrEmpty(value.SheetName) || value.Row < 0 || value.Column < 0)
                {
                    continue;
                }
                SetCellValue(GetOrCreateCell(GetOrCreateSheet(value.SheetName), value.Row, value.Column), value);
            }
            return true;
        }

        /// <summary>
        /// Replaces the text functions ("#KEY#", "#S1A3#", ...) in every text cell of the sheet by
        /// their values; a cell whose text does not change is left as it is.
        /// </summary>
        public bool SetDataByKey(Dictionary<object, object> data, string sheetName)
        {
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return false;
            }
            for (int rowIndex = 0; rowIndex <= sheet.LastRowNum; rowIndex++)
            {
                IRow row = sheet.GetRow(rowIndex);
                if (row == null || row.FirstCellNum < 0)
                {
                    continue;
                }
                for (int columnIndex = row.FirstCellNum; columnIndex < row.LastCellNum; columnIndex++)
                {
                    ICell cell = row.GetCell(columnIndex);
                    if (cell == null || cell.CellType != CellType.String)
                    {
                        continue;
                    }
                    string original = cell.StringCellValue;
                    if (string.IsNullOrEmpty(original) || original.Length <= 2)
                    {
                        continue;
                    }
                    string text = ExcelBuildingTool.ParseTextFunction(data, original);
                    if (text != original)
                    {
                        SetCellValue(cell, text);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Numbers the pages of the given sheets: each "#PI#" (page index) field gets its number
        /// in the order met, each "#PC#" (page count) field the number of page count fields of its
        /// group ("#PC:S1#" is group S1). An "H" ("#PIH#", "#PCH#") hides the number. Rows of zero
        /// height are skipped.
        /// </summary>
        public void SetPageCount(List<string> pcSheets)
        {
            const string defaultGroup = "DEFAULT";
            Dictionary<string, List<PageIndexFunctionInfo>> pageCountFields = new Dictionary<string, List<PageIndexFunctionInfo>>();
            Dictionary<string, int> pageIndexes = new Dictionary<string, int>();
            Dictionary<string, int> pageCounts = new Dictionary<string, int>();

            foreach (string sheetName in pcSheets)
            {
                ISheet sheet = Workbook.GetSheet(sheetName);
                if (sheet == null)
                {
                    return;
                }
                for (int rowIndex = 0; rowIndex <= sheet.LastRowNum; rowIndex++)
                {
                    IRow row = sheet.GetRow(rowIndex);
                    if (row == null || row.FirstCellNum < 0 || row.Height == 0 || row.ZeroHeight)
                    {
                        continue;
                    }
                    for (int columnIndex = row.FirstCellNum; columnIndex < row.LastCellNum; columnIndex++)
                    {
                        ICell cell = row.GetCell(columnIndex);
                        if (cell == null || cell.CellType != CellType.String || string.IsNullOrWhiteSpace(cell.StringCellValue) || cell.StringCellValue.Length <= 2)
                        {
                            continue;
                        }
                        string originalText = cell.StringCellValue;
                        string text = originalText;
                        foreach (Match match in Regex.Matches(originalText, ExcelBuildingTool.TextFunctionPattern))
                        {
                            string key = match.Value.Substring(1, match.Length - 2);
                            if (Regex.IsMatch(key, ExcelBuildingTool.PageCountTextPattern))
                            {
                                GroupCollection groups = Regex.Match(key, ExcelBuildingTool.PageCountTextPattern).Groups;
                                string group = string.IsNullOrWhiteSpace(groups["pageGroup"].Value) ? defaultGroup : groups["pageGroup"].Value;
                                if (!pageCountFields.ContainsKey(group))
                                {
                                    pageCountFields.Add(group, new List<PageIndexFunctionInfo>());
                                    pageCounts.Add(group, 0);
                                }
                                pageCountFields[group].Add(new PageIndexFunctionInfo(sheetName, key, rowIndex, columnIndex, groups["hide"].Value.Equals("H")));
                                pageCounts[group]++;
                            }
                            else if (Regex.IsMatch(key, ExcelBuildingTool.PageIndexTextPattern))
                            {
                                GroupCollection groups = Regex.Match(key, ExcelBuildingTool.PageIndexTextPattern).Groups;
                                string group = string.IsNullOrWhiteSpace(groups["pageGroup"].Value) ? defaultGroup : groups["pageGroup"].Value;
                                if (!pageIndexes.ContainsKey(group))
                                {
                                    pageIndexes.Add(group, 1);
                                }
                                // A hidden page index clears the whole cell but still counts.
                                text = groups["hide"].Value.Equals("H") ? string.Empty : text.Replace(match.Value, pageIndexes[group].ToString());
                                pageIndexes[group]++;
                            }
                        }
                        if (text != originalText)
                        {
                            SetCellValue(sheetName, rowIndex, columnIndex, text);
                        }
                    }
                }
            }

            // The page counts are known only once every sheet is scanned.
            foreach (KeyValuePair<string, List<PageIndexFunctionInfo>> group in pageCountFields)
            {
                foreach (PageIndexFunctionInfo field in group.Value)
                {
                    string text = GetCellStrValue(field.SheetName, field.RowIndex, field.ColIndex);
                    string field1 = string.Format("{0}{1}{0}", ExcelBuildingTool.ControlChar, field.Key);
                    SetCellValue(field.SheetName, field.RowIndex, field.ColIndex, text.Replace(field1, field.IsHide ? string.Empty : pageCounts[group.Key].ToString()));
                }
            }
        }

        /// <summary>
        /// Writes the titles in row rowNum from the first column on, without style.
        /// </summary>
        public bool SetNoStyleTitleValue(int rowNum, string[] columns, string sheetName)
        {
            IRow row = GetOrCreateRow(GetOrCreateSheet(sheetName), rowNum);
            for (int i = 0; i < columns.Length; i++)
            {
                SetCellValue(GetOrCreateCell(row, i), new NPOIValue(rowNum, i, columns[i]));
            }
            return true;
        }

        /// <summary>
        /// Writes the titles in row rowNum from the first column on, each with the style of the
        /// cell at the given column.
        /// </summary>
        public bool SetStyleTitleValue(int rowNum, int column, string[] columns, string sheetName)
        {
            IRow row = GetOrCreateRow(GetOrCreateSheet(sheetName), rowNum);
            ICell styleCell = GetOrCreateCell(row, column);
            for (int i = 0; i < columns.Length; i++)
            {
                ICell cell = GetOrCreateCell(row, i);
                cell.CellStyle = styleCell.CellStyle;
                SetCellValue(cell, new NPOIValue(rowNum, i, columns[i]));
            }
            return true;
        }

        #endregion

        #region Sheets

        public void MoveSheetToFront(string sourceSheetName, string targetSheetName)
        {
            int index = Workbook.GetSheetIndex(targetSheetName);
            Workbook.SetSheetOrder(sourceSheetName, index);
            Workbook.SetActiveSheet(index);
            Workbook.SetSelectedTab(index);
            // A print area left at that position would belong to the wrong sheet now.
            Workbook.RemovePrintArea(index);
        }

        public bool RemoveSheet(string sheetName)
        {
            int index = Workbook.GetSheetIndex(sheetName);
            if (index >= 0)
            {
                Workbook.RemoveSheetAt(index);
                _SheetCommentRules.Remove(sheetName);
            }
            return index >= 0;
        }

        /// <summary>
        /// 1 visible, 2 hidden, 3 very hidden, -1 when the sheet does not exist.
        /// </summary>
        public int GetSheetState(string sheetName)
        {
            int index = Workbook.GetSheetIndex(sheetName);
            if (index < 0)
            {
                return -1;
            }
            if (Workbook.IsSheetVeryHidden(index))
            {
                return 3;
            }
            return Workbook.IsSheetHidden(index) ? 2 : 1;
        }

        /// <summary>
        /// Sets the state of the named sheets: 0 removes them, 1 shows, 2 hides, 3 hides them
        /// very; the first visible sheet stays the active one.
        /// </summary>
        public bool SetSheetState(IEnumerable<string> sheetNames, int state)
        {
            int sheetCount = Workbook.NumberOfSheets;
            if (sheetCount == 0)
            {
                return false;
            }
            string activeSheetName = GetFirstVisibleSheetName();
            // From the last sheet back, so a removal does not move the sheets still to visit.
            for (int i = sheetCount - 1; i >= 0; i--)
            {
                string sheetName = Workbook.GetSheetName(i);
                if (!sheetNames.Contains(sheetName))
                {
                    continue;
                }
                SetSheetStateAt(i, state);
            }
            SetActiveSheet(activeSheetName);
            return true;
        }

        /// <summary>
        /// Names of the sheets in a state: 0 visible, 1 hidden, 2 very hidden.
        /// </summary>
        public List<string> GetSheetNamesWithState(int state)
        {
            List<string> result = new List<string>();
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
            {
                bool veryHidden = Workbook.IsSheetVeryHidden(i);
                bool hidden = Workbook.IsSheetHidden(i);
                if ((state == 0 && !hidden && !veryHidden) || (state == 1 && hidden) || (state == 2 && veryHidden))
                {
                    result.Add(Workbook.GetSheetName(i));
                }
            }
            return result;
        }

        /// <summary>
        /// The first visible sheet; the first sheet when none is visible.
        /// </summary>
        public string GetFirstVisibleSheetName()
        {
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
            {
                if (IsVisible(i))
                {
                    return Workbook.GetSheetName(i);
                }
            }
            return Workbook.NumberOfSheets > 0 ? Workbook.GetSheetName(0) : null;
        }

        /// <summary>
        /// The first visible sheet among the names, else the first visible sheet.
        /// </summary>
        public string GetFirstVisibleSheetName(IEnumerable<string> sheetNames)
        {
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
            {
                string sheetName = Workbook.GetSheetName(i);
                if (sheetNames.Contains(sheetName) && IsVisible(i))
                {
                    return sheetName;
                }
            }
            return GetFirstVisibleSheetName();
        }

        public void ActiveFirstVisibleSheet()
        {
            int index = Workbook.GetSheetIndex(GetFirstVisibleSheetName());
            Workbook.SetActiveSheet(index);
            // Only the selected sheet shows when the file is opened.
            Workbook.SetSelectedTab(index);
        }

        /// <summary>
        /// Keeps the necessary sheets and sets every other sheet to the state (0 removed, 1
        /// visible, 2 hidden), then activates the named sheet.
        /// </summary>
        public bool SetOtherSheetsState(IEnumerable<string> necessarySheetNames, string activeSheetName, int state)
        {
            int sheetCount = Workbook.NumberOfSheets;
            if (sheetCount == 0)
            {
                return false;
            }
            for (int i = sheetCount - 1; i >= 0; i--)
            {
                if (necessarySheetNames.Contains(Workbook.GetSheetName(i)))
                {
                    continue;
                }
                SetSheetStateAt(i, state);
            }
            SetActiveSheet(activeSheetName);
            return true;
        }

        private void SetSheetStateAt(int index, int state)
        {
            switch (state)
            {
                case 0:
                    _SheetCommentRules.Remove(Workbook.GetSheetName(index));
                    Workbook.RemoveSheetAt(index);
                    break;
                case 1:
                    Workbook.SetSheetHidden(index, SheetState.Visible);
                    break;
                case 2:
                    Workbook.SetSheetHidden(index, SheetState.Hidden);
                    break;
                case 3:
                    Workbook.SetSheetHidden(index, SheetState.VeryHidden);
                    break;
            }
        }

        /// <summary>
        /// Creates the sheet and moves it to the index; false when it exists already.
        /// </summary>
        public bool InsertSheet(string sheetName, int index)
        {
            if (Workbook.GetSheet(sheetName) != null)
            {
                return false;
            }
            Workbook.CreateSheet(sheetName);
            Workbook.SetSheetOrder(sheetName, Math.Max(0, Math.Min(index, Workbook.NumberOfSheets - 1)));
            return true;
        }

        public List<string> GetAllSheets()
        {
            List<string> result = new List<string>();
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
            {
                result.Add(Workbook.GetSheetName(i));
            }
            return result;
        }

        public List<string> GetAllDisplaySheets()
        {
            List<string> result = new List<string>();
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
            {
                if (IsVisible(i))
                {
                    result.Add(Workbook.GetSheetName(i));
                }
            }
            return result;
        }

        /// <summary>
        /// Activates and selects the named sheet, or the next visible one after it when it is
        /// hidden.
        /// </summary>
        public void SetActiveSheet(string sheetName)
        {
            int index = sheetName == null ? -1 : Workbook.GetSheetIndex(sheetName);
            if (index < 0)
            {
                return;
            }
            int sheetCount = Workbook.NumberOfSheets;
            for (int i = 0; i < sheetCount; i++)
            {
                int candidate = (index + i) % sheetCount;
                if (IsVisible(candidate))
                {
                    index = candidate;
                    break;
                }
            }
            Workbook.SetActiveSheet(index);
            Workbook.SetSelectedTab(index);
        }

        private bool IsVisible(int index)
        {
            return !Workbook.IsSheetHidden(index) && !Workbook.IsSheetVeryHidden(index);
        }

        public NSheet GetNSheet(string sheetName)
        {
            return ConvertToNSheet(Workbook.GetSheet(sheetName));
        }

        public NSheet CreateNSheet(string sheetName)
        {
            return ConvertToNSheet(Workbook.CreateSheet(sheetName));
        }

        public NSheet GetOrCreateNSheet(string sheetName)
        {
            return ConvertToNSheet(GetOrCreateSheet(sheetName));
        }

        public bool IsExistSheet(string sheetName)
        {
            return Workbook.GetSheetIndex(sheetName) >= 0;
        }

        public bool IsExistSheetAndNoHidden(string sheetName)
        {
            int index = Workbook.GetSheetIndex(sheetName);
            return index >= 0 && IsVisible(index);
        }

        /// <summary>
        /// Renames the sheet when it exists and the new name is free.
        /// </summary>
        public void SetSheetName(string sourceName, string targetName)
        {
            int sourceIndex = Workbook.GetSheetIndex(sourceName);
            if (sourceIndex > -1 && Workbook.GetSheetIndex(targetName) < 0)
            {
                Workbook.SetSheetName(sourceIndex, targetName);
                _SheetCommentRules.Remove(sourceName);
            }
        }

        /// <summary>
        /// Clones the sheet (cells, styles, merged regions, comments, pictures) under the new
        /// name; null when the source does not exist.
        /// </summary>
        public NSheet CopyNSheet(string sourceSheetName, string newSheetName)
        {
            int sourceIndex = Workbook.GetSheetIndex(sourceSheetName);
            if (sourceIndex < 0)
            {
                return null;
            }
            ISheet newSheet = Workbook.CloneSheet(sourceIndex);
            Workbook.SetSheetName(Workbook.GetSheetIndex(newSheet), newSheetName);
            return ConvertToNSheet(newSheet);
        }

        /// <summary>
        /// The number of rows (the last row index plus one).
        /// </summary>
        public int GetTotleRowNumber(string sheetName)
        {
            ISheet sheet = Workbook.GetSheet(sheetName);
            return sheet == null ? 0 : sheet.LastRowNum + 1;
        }

        public int GetSheetLastRowNumber(string sheetName)
        {
            return GetOrCreateSheet(sheetName).LastRowNum;
        }

        public void ProtectAllNotHiddenSheet(string password)
        {
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
            {
                if (IsVisible(i))
                {
                    Workbook.GetSheetAt(i).ProtectSheet(password);
                }
            }
        }

        /// <summary>
        /// Empties the sheets: merged regions removed, every cell blank and unstyled, the empty
        /// rows below the first one shifted away.
        /// </summary>
        public void ClearSheetContent(List<string> sheets)
        {
            foreach (string sheetName in sheets)
            {
                ISheet sheet = GetOrCreateSheet(sheetName);
                for (int i = sheet.NumMergedRegions - 1; i >= 0; i--)
                {
                    sheet.RemoveMergedRegion(i);
                }
                for (int rowIndex = 0; rowIndex <= sheet.LastRowNum; rowIndex++)
                {
                    IRow row = sheet.GetRow(rowIndex);
                    if (row == null || row.FirstCellNum < 0)
                    {
                        continue;
                    }
                    for (int columnIndex = row.FirstCellNum; columnIndex < row.LastCellNum; columnIndex++)
                    {
                        ICell cell = row.GetCell(columnIndex);
                        if (cell == null)
                        {
                            continue;
                        }
                        cell.SetCellType(CellType.Blank);
                        cell.CellStyle = Workbook.GetCellStyleAt(0);
                    }
                }
                // The first row (the column titles) stays in place.
                for (int i = sheet.LastRowNum - 1; i >= 1; i--)
                {
                    sheet.ShiftRows(i, i + 1, -1);
                }
            }
        }

        #endregion

        #region Rows and columns

        public int GetRowLastCellNumber(string sheetName, int rowIndex)
        {
            return GetOrCreateRow(GetOrCreateSheet(sheetName), rowIndex).LastCellNum;
        }

        /// <summary>
        /// The row's LastCellNum; -1 when the sheet or row does not exist.
        /// </summary>
        public int GetLastCellIndex(string sheetName, int rowIndex)
        {
            IRow row = Workbook.GetSheet(sheetName)?.GetRow(rowIndex);
            return row == null ? -1 : row.LastCellNum;
        }

        /// <summary>
        /// Moves the values right of the index one column further and writes the list, one item a
        /// row from the first row, into the freed column.
        /// </summary>
        public void InsertColumn(string sheetName, int cellInsertIndex, List<object> list)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            for (int rowIndex = 0; rowIndex <= sheet.LastRowNum; rowIndex++)
            {
                IRow row = GetOrCreateRow(sheet, rowIndex);
                ShiftValuesRight(row, cellInsertIndex);
                if (list != null && rowIndex < list.Count)
                {
                    SetCellValue(GetOrCreateCell(row, cellInsertIndex), new NPOIValue(list[rowIndex]));
                }
            }
        }

        /// <summary>
        /// As InsertColumn, from the header row down: the header goes in the header row and the
        /// list below it. A negative header row means no header.
        /// </summary>
        public void InsertColumnWithHeader(string sheetName, int cellInsertIndex, List<object> list, object header, int headerRowIndex)
        {
            bool hasHeader = headerRowIndex >= 0;
            if (!hasHeader)
            {
                headerRowIndex = 0;
            }
            ISheet sheet = GetOrCreateSheet(sheetName);
            int listIndex = 0;
            for (int rowIndex = headerRowIndex; rowIndex <= sheet.LastRowNum; rowIndex++)
            {
                IRow row = GetOrCreateRow(sheet, rowIndex);
                ShiftValuesRight(row, cellInsertIndex);
                if (hasHeader && rowIndex == headerRowIndex)
                {
                    SetCellValue(GetOrCreateCell(row, cellInsertIndex), new NPOIValue(header));
                }
                else
                {
                    if (list != null && listIndex < list.Count)
                    {
                        SetCellValue(GetOrCreateCell(row, cellInsertIndex), new NPOIValue(list[listIndex]));
                    }
                    listIndex++;
                }
            }
        }

        /// <summary>
        /// Moves the values (not the styles) of the row right of the index one column to the
        /// right, the last one first.
        /// </summary>
        private void ShiftValuesRight(IRow row, int cellInsertIndex)
        {
            for (int j = row.LastCellNum; j > cellInsertIndex; j--)
            {
                ICell target = GetOrCreateCell(row, j);
                ICell source = GetOrCreateCell(row, j - 1);
                SetCellValue(target, GetCellValue(source));
                SetCellValue(source, string.Empty);
            }
        }

        /// <summary>
        /// Inserts empty rows at the index: the rows below move down (values, styles, heights and
        /// merged regions), the new rows take the style of the row above (true), of the row at the
        /// index (false) or none (null).
        /// </summary>
        public void InsertEmptyRows(string sheetName, int insertRowIndex, int insertRowCount, bool? isTopOrBottomStyle)
        {
            if (insertRowIndex < 0 || insertRowCount < 1)
            {
                return;
            }
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return;
            }
            InsertInMergedRegions(sheet, insertRowIndex, insertRowCount, -1, -1);

            int styleRowIndex = isTopOrBottomStyle == true ? insertRowIndex - 1 : (isTopOrBottomStyle == false ? insertRowIndex : -1);
            IRow styleRow = styleRowIndex < 0 ? null : sheet.GetRow(styleRowIndex);
            short styleHeight = styleRow == null ? (short)-1 : styleRow.Height;
            ICellStyle[] styles = null;
            if (styleRow != null && styleRow.FirstCellNum >= 0)
            {
                styles = new ICellStyle[styleRow.LastCellNum];
                for (int c = styleRow.FirstCellNum; c < styleRow.LastCellNum; c++)
                {
                    styles[c] = styleRow.GetCell(c)?.CellStyle;
                }
            }

            // From the bottom up, so each row is read before a copy lands on it.
            for (int rowIndex = sheet.LastRowNum; rowIndex >= insertRowIndex; rowIndex--)
            {
                IRow source = GetOrCreateRow(sheet, rowIndex);
                IRow target = GetOrCreateRow(sheet, rowIndex + insertRowCount);
                target.Height = source.Height;
                if (source.FirstCellNum < 0)
                {
                    continue;
                }
                int lastCell = source.LastCellNum;
                for (int c = source.FirstCellNum; c < lastCell; c++)
                {
                    CopyCell(GetOrCreateCell(source, c), GetOrCreateCell(target, c));
                }
            }

            for (int rowIndex = insertRowIndex + insertRowCount - 1; rowIndex >= insertRowIndex; rowIndex--)
            {
                IRow old = sheet.GetRow(rowIndex);
                if (old != null)
                {
                    sheet.RemoveRow(old);
                }
                IRow row = sheet.CreateRow(rowIndex);
                if (styleHeight > -1)
                {
                    row.Height = styleHeight;
                }
                if (styles != null)
                {
                    for (int c = 0; c < styles.Length; c++)
                    {
                        if (styles[c] != null)
                        {
                            row.CreateCell(c).CellStyle = styles[c];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts empty columns at the index: the cells right of it move right (with styles and
        /// widths), the new columns take the style and width of the column on the left (true), at
        /// the index (false) or none (null).
        /// </summary>
        public void InsertEmptyColumns(string sheetName, int insertColumnIndex, int insertColumnCount, bool? isLeftOrRightStyle)
        {
            if (insertColumnIndex < 0 || insertColumnCount < 1)
            {
                return;
            }
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return;
            }
            InsertInMergedRegions(sheet, -1, -1, insertColumnIndex, insertColumnCount);

            int styleColumnIndex = isLeftOrRightStyle == true ? insertColumnIndex - 1 : (isLeftOrRightStyle == false ? insertColumnIndex : -1);
            int styleWidth = styleColumnIndex < 0 ? -1 : sheet.GetColumnWidth(styleColumnIndex);
            int lastColumnIndex = -1;

            for (int rowIndex = sheet.FirstRowNum; rowIndex <= sheet.LastRowNum; rowIndex++)
            {
                IRow row = sheet.GetRow(rowIndex);
                if (row == null)
                {
                    continue;
                }
                lastColumnIndex = Math.Max(lastColumnIndex, row.LastCellNum);
                ICellStyle style = styleColumnIndex < 0 ? null : row.GetCell(styleColumnIndex)?.CellStyle;
                for (int c = row.LastCellNum - 1; c >= insertColumnIndex; c--)
                {
                    CopyCell(GetOrCreateCell(row, c), GetOrCreateCell(row, c + insertColumnCount));
                }
                for (int c = insertColumnIndex + insertColumnCount - 1; c >= insertColumnIndex; c--)
                {
                    ICell cell = row.GetCell(c);
                    if (cell != null)
                    {
                        row.RemoveCell(cell);
                    }
                    cell = row.CreateCell(c);
                    if (style != null)
                    {
                        cell.CellStyle = style;
                    }
                }
            }

            for (int c = lastColumnIndex - 1; c >= insertColumnIndex; c--)
            {
                sheet.SetColumnWidth(c + insertColumnCount, sheet.GetColumnWidth(c));
            }
            if (styleWidth > -1)
            {
                for (int c = insertColumnIndex; c < insertColumnIndex + insertColumnCount; c++)
                {
                    sheet.SetColumnWidth(c, styleWidth);
                }
            }
        }

        /// <summary>
        /// A merged region that spans the inserted rows (columns) grows, one below (right of) them
        /// moves.
        /// </summary>
        private static void InsertInMergedRegions(ISheet sheet, int insertRowIndex, int insertRowCount, int insertColumnIndex, int insertColumnCount)
        {
            List<NpoiCellRangeAddress> regions = new List<NpoiCellRangeAddress>();
            for (int i = sheet.NumMergedRegions - 1; i >= 0; i--)
            {
                regions.Add(sheet.GetMergedRegion(i));
                sheet.RemoveMergedRegion(i);
            }
            foreach (NpoiCellRangeAddress range in regions)
            {
                if (insertRowIndex >= 0 && insertRowCount > 0)
                {
                    if (range.FirstRow < insertRowIndex && insertRowIndex <= range.LastRow)
                    {
                        range.LastRow += insertRowCount;
                    }
                    else if (insertRowIndex <= range.FirstRow)
                    {
                        range.FirstRow += insertRowCount;
                        range.LastRow += insertRowCount;
                    }
                }
                if (insertColumnIndex >= 0 && insertColumnCount > 0)
                {
                    if (range.FirstColumn < insertColumnIndex && insertColumnIndex <= range.LastColumn)
                    {
                        range.LastColumn += insertColumnCount;
                    }
                    else if (insertColumnIndex <= range.FirstColumn)
                    {
                        range.FirstColumn += insertColumnCount;
                        range.LastColumn += insertColumnCount;
                    }
                }
                sheet.AddMergedRegion(range);
            }
        }

        /// <summary>
        /// Hides the rows (zero height in .xls, the hidden flag in .xlsx).
        /// </summary>
        public void SetRowZeroHeight(string sheetName, int startRowIndex, int endRowIndex)
        {
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return;
            }
            for (int i = Math.Min(startRowIndex, endRowIndex); i <= Math.Max(startRowIndex, endRowIndex); i++)
            {
                IRow row = GetOrCreateRow(sheet, i);
                if (Format == ExcelFormat.Excel2003)
                {
                    row.Height = 0;
                }
                else
                {
                    row.ZeroHeight = true;
                }
            }
        }

        public void RemoveRowBreak(string sheetName, int startRowIndex, int endRowIndex)
        {
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return;
            }
            for (int i = startRowIndex; i <= endRowIndex; i++)
            {
                if (sheet.IsRowBroken(i))
                {
                    sheet.RemoveRowBreak(i);
                }
            }
        }

        /// <summary>
        /// Prints the sheet on the given number of pages across and down.
        /// </summary>
        public void FitToPages(string sheetName, int widthPages, int heightPages)
        {
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return;
            }
            sheet.FitToPage = true;
            sheet.PrintSetup.FitWidth = (short)widthPages;
            sheet.PrintSetup.FitHeight = (short)heightPages;
        }

        public void SetColumnWidth(string sheetName, int columnIndex, int width)
        {
            Workbook.GetSheet(sheetName)?.SetColumnWidth(columnIndex, width);
        }

        #endregion

        #region Ranges

        /// <summary>
        /// Copies the range copyTimes times, each copy the offsets further from the previous one;
        /// nothing when the last copy would lie before the first row or column.
        /// </summary>
        public void CopyRange(string fromSheetName, CellRangeAddress fromRange, string toSheetName, int verticalOffset, int horizontalOffset, int copyTimes)
        {
            if (fromRange == null || copyTimes < 0 || !IsExistSheetAndNoHidden(fromSheetName))
            {
                return;
            }
            int row = fromRange.FirstRow;
            int column = fromRange.FirstColumn;
            if (row + verticalOffset * copyTimes < 0 || column + horizontalOffset * copyTimes < 0)
            {
                return;
            }
            for (int i = 0; i < copyTimes; i++)
            {
                row += verticalOffset;
                column += horizontalOffset;
                CopyRange(fromSheetName, fromRange, toSheetName, row, column);
            }
        }

        /// <summary>
        /// Copies the range (widened to the merged regions it touches) with its merged regions,
        /// row heights, values and styles so its top-left cell lands at the row and column. A
        /// paste starting inside the source range of the same sheet is skipped.
        /// </summary>
        public void CopyRange(string fromSheetName, CellRangeAddress fromRange, string toSheetName, int toRowIndex, int toColumnIndex)
        {
            if (fromRange == null || toRowIndex < 0 || toColumnIndex < 0)
            {
                return;
            }
            ISheet sheet = Workbook.GetSheet(fromSheetName);
            if (sheet == null)
            {
                return;
            }
            if (fromSheetName == toSheetName
                && toRowIndex >= fromRange.FirstRow && toRowIndex <= fromRange.LastRow
                && toColumnIndex >= fromRange.FirstColumn && toColumnIndex <= fromRange.LastColumn)
            {
                return;
            }
            ISheet toSheet = GetOrCreateSheet(toSheetName);

            int firstRow = fromRange.FirstRow, lastRow = fromRange.LastRow;
            int firstColumn = fromRange.FirstColumn, lastColumn = fromRange.LastColumn;
            List<NpoiCellRangeAddress> mergedRegions = new List<NpoiCellRangeAddress>();
            for (int i = 0; i < sheet.NumMergedRegions; i++)
            {
                NpoiCellRangeAddress region = sheet.GetMergedRegion(i);
                bool touches = region.FirstRow <= lastRow && region.LastRow >= firstRow
                    && region.FirstColumn <= lastColumn && region.LastColumn >= firstColumn;
                if (touches)
                {
                    firstRow = Math.Min(firstRow, region.FirstRow);
                    lastRow = Math.Max(lastRow, region.LastRow);
                    firstColumn = Math.Min(firstColumn, region.FirstColumn);
                    lastColumn = Math.Max(lastColumn, region.LastColumn);
                    mergedRegions.Add(region);
                }
            }

            int rowOffset = toRowIndex - firstRow;
            int columnOffset = toColumnIndex - firstColumn;
            foreach (NpoiCellRangeAddress region in mergedRegions)
            {
                toSheet.AddMergedRegion(new NpoiCellRangeAddress(region.FirstRow + rowOffset, region.LastRow + rowOffset,
                    region.FirstColumn + columnOffset, region.LastColumn + columnOffset));
            }
            for (int r = firstRow; r <= lastRow; r++)
            {
                IRow sourceRow = sheet.GetRow(r);
                if (sourceRow == null)
                {
                    continue;
                }
                IRow targetRow = GetOrCreateRow(toSheet, r + rowOffset);
                targetRow.Height = sourceRow.Height;
                for (int c = firstColumn; c <= lastColumn; c++)
                {
                    ICell sourceCell = sourceRow.GetCell(c);
                    if (sourceCell != null)
                    {
                        CopyCell(sourceCell, GetOrCreateCell(targetRow, c + columnOffset));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the style, hyperlink and value (formula, number, text, flag or error) of one
        /// cell to another of the same workbook.
        /// </summary>
        private static void CopyCell(ICell from, ICell to)
        {
            if (from.CellStyle != null)
            {
                to.CellStyle = from.CellStyle;
            }
            if (from.Hyperlink != null)
            {
                to.Hyperlink = from.Hyperlink;
            }
            to.SetCellType(CellType.Blank);
            switch (from.CellType)
            {
                case CellType.Numeric:
                    to.SetCellValue(from.NumericCellValue);
                    break;
                case CellType.String:
                    to.SetCellValue(from.RichStringCellValue.String);
                    break;
                case CellType.Formula:
                    to.SetCellFormula(from.CellFormula);
                    break;
                case CellType.Boolean:
                    to.SetCellValue(from.BooleanCellValue);
                    break;
                case CellType.Error:
                    to.SetCellErrorValue(from.ErrorCellValue);
                    break;
            }
        }

        #endregion

        #region Cells

        public object GetCellValue(NCell cell)
        {
            return GetCellValue(cell?.CellInstance as ICell);
        }

        public string GetCellStrValue(NCell cell)
        {
            return GetCellValue(cell)?.ToString();
        }

        public string GetCellStrValue(string sheetName, int rowIndex, int columnIndex)
        {
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return null;
            }
            return GetCellValue(GetOrCreateCell(sheet, rowIndex, columnIndex))?.ToString();
        }

        /// <summary>
        /// The value of a cell: text, number, date (a number in date format), flag or error code;
        /// a formula gives its evaluated value, a blank cell an empty text.
        /// </summary>
        private object GetCellValue(ICell cell)
        {
            return cell == null ? null : GetCellValue(cell, cell.CellType);
        }

        private object GetCellValue(ICell cell, CellType cellType)
        {
            switch (cellType)
            {
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        return cell.DateCellValue;
                    }
                    return cell.NumericCellValue;
                case CellType.Formula:
                    // Values written since the last read take part in the result.
                    _FormulaEvaluator.ClearAllCachedResultValues();
                    return GetCellValue(cell, _FormulaEvaluator.EvaluateFormulaCell(cell));
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                case CellType.Error:
                    return cell.ErrorCellValue;
                default:
                    return string.Empty;
            }
        }

        public void SetCellValue(string sheetName, int rowIndex, int cellIndex, object value)
        {
            SetCellValue(GetOrCreateCell(GetOrCreateSheet(sheetName), rowIndex, cellIndex), value);
        }

        /// <summary>
        /// Writes the table's rows (the named columns) from the first data row down, each row
        /// taking the height and cell styles of the first data row.
        /// </summary>
        public bool SetCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName)
        {
            return SetTableValues(data, dataFirstRowNum, columns, sheetName, false);
        }

        /// <summary>
        /// As SetCellValue, every cell taking the style of the first cell of the first data row.
        /// </summary>
        public bool SetStyleCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName)
        {
            return SetTableValues(data, dataFirstRowNum, columns, sheetName, true);
        }

        public bool SetCellValue(DataTable data, int dataFirstRowNum, string sheetName)
        {
            string[] columns = data == null ? new string[0] : data.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            return SetTableValues(data, dataFirstRowNum, columns, sheetName, false);
        }

        private bool SetTableValues(DataTable data, int dataFirstRowNum, string[] columns, string sheetName, bool oneStyle)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (data == null || data.Rows.Count == 0)
            {
                return true;
            }
            IRow firstRow = GetOrCreateRow(sheet, dataFirstRowNum);
            ICellStyle firstStyle = GetOrCreateCell(firstRow, 0).CellStyle;
            for (int i = 0; i < data.Rows.Count; i++)
            {
                IRow row = GetOrCreateRow(sheet, dataFirstRowNum + i);
                row.Height = firstRow.Height;
                for (int j = 0; j < columns.Length; j++)
                {
                    ICell cell = GetOrCreateCell(row, j);
                    cell.CellStyle = oneStyle ? firstStyle : GetOrCreateCell(firstRow, j).CellStyle;
                    SetCellValue(cell, new NPOIValue(row.RowNum, j, data.Rows[i][columns[j]]));
                }
            }
            return true;
        }

        public void SetCellFormula(string sheetName, int rowIndex, int colIndex, string cellFormulaString)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            GetOrCreateCell(sheet, rowIndex, colIndex).SetCellFormula(cellFormulaString);
            sheet.ForceFormulaRecalculation = true;
        }

        /// <summary>
        /// A text starting with "=" is a formula: true with the formula after the "=".
        /// </summary>
        public bool TryReadAsFormula(object cellValue, out string formulaValue)
        {
            formulaValue = null;
            string text = cellValue as string;
            if (text != null && text.StartsWith(FormulaPrefix))
            {
                formulaValue = text.Substring(FormulaPrefix.Length);
                return true;
            }
            return false;
        }

        private const string FormulaPrefix = "=";

        /// <summary>
        /// Replaces every formula of the sheet by its value.
        /// </summary>
        public void EvaluateAndOverwriteCells(string sheetName)
        {
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return;
            }
            for (int rowIndex = sheet.FirstRowNum; rowIndex <= sheet.LastRowNum; rowIndex++)
            {
                IRow row = sheet.GetRow(rowIndex);
                if (row == null || row.FirstCellNum < 0)
                {
                    continue;
                }
                for (int c = row.FirstCellNum; c < row.LastCellNum; c++)
                {
                    ICell cell = row.GetCell(c);
                    if (cell != null && cell.CellType == CellType.Formula)
                    {
                        _FormulaEvaluator.ClearAllCachedResultValues();
                        _FormulaEvaluator.EvaluateInCell(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a template value: nothing for null or empty text; a text starting with "=" as a
        /// formula; otherwise as the other overload (RoundDigits gives a number the format with
        /// that many decimals).
        /// </summary>
        private void SetCellValue(ICell cell, NPOIValue value)
        {
            if (value.Value == null || (value.Value is string && string.IsNullOrEmpty((string)value.Value)))
            {
                return;
            }
            string formula;
            if (TryReadAsFormula(value.Value, out formula))
            {
                cell.SetCellFormula(formula);
                return;
            }
            SetCellValue(cell, value.Value);
            if (cell.CellType == CellType.Numeric && value.RoundDigits != int.MinValue)
            {
                SetNumericFormat(cell, value.RoundDigits);
            }
        }

        /// <summary>
        /// Writes a value by its type: text ("°C" written "℃" in the regular templates), dates as
        /// short date text, flags, numbers (NaN gives a blank cell); an empty text clears the cell.
        /// </summary>
        private void SetCellValue(ICell cell, object value)
        {
            if (value == null)
            {
                return;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.DateTime:
                    cell.SetCellValue(((DateTime)value).ToShortDateString());
                    break;
                case TypeCode.Boolean:
                    cell.SetCellValue((bool)value);
                    break;
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    cell.SetCellValue(System.Convert.ToDouble(value));
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    double number = System.Convert.ToDouble(value);
                    if (double.IsNaN(number))
                    {
                        cell.SetCellType(CellType.Blank);
                    }
                    else
                    {
                        cell.SetCellValue(number);
                    }
                    break;
                case TypeCode.DBNull:
                    cell.SetCellType(CellType.Blank);
                    break;
                default:
                    string text = value.ToString();
                    if (ExcelBuildingTool.IsConST)
                    {
                        text = text.Replace("°C", "℃").Replace("°F", "℉");
                    }
                    cell.SetCellValue(text);
                    break;
            }
        }

        /// <summary>
        /// Gives the cell a style of its own (alignment, borders and fill of its old one) with the
        /// number format "0.00…" of the decimals.
        /// </summary>
        private void SetNumericFormat(ICell cell, int digits)
        {
            if (digits <= 0)
            {
                return;
            }
            string format = "0.".PadRight(digits + 2, '0');
            ICellStyle style = Workbook.CreateCellStyle();
            style.CloneStyleFrom(cell.CellStyle);
            style.DataFormat = Workbook.CreateDataFormat().GetFormat(format);
            cell.CellStyle = style;
        }

        #endregion

        #region Comments

        public Dictionary<string, List<CommentRuleBase>> GetSheetJsonCommentRules(IEnumerable<string> sheetNames, bool reLoad = false)
        {
            Dictionary<string, List<CommentRuleBase>> rules = new Dictionary<string, List<CommentRuleBase>>();
            foreach (string sheetName in sheetNames ?? GetAllSheets())
            {
                List<CommentRuleBase> sheetRules = GetSheetJsonCommentRules(sheetName, reLoad);
                if (sheetRules != null && sheetRules.Count > 0)
                {
                    rules.Add(sheetName, sheetRules);
                }
            }
            return rules;
        }

        /// <summary>
        /// The rules of the sheet's comments (see CommentRuleBase.LoadComment), read once and kept
        /// unless reLoad; null when the sheet does not exist.
        /// </summary>
        public List<CommentRuleBase> GetSheetJsonCommentRules(string sheetName, bool reLoad = false)
        {
            List<CommentRuleBase> rules;
            if (!reLoad && _SheetCommentRules.TryGetValue(sheetName, out rules))
            {
                return rules;
            }
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return null;
            }
            rules = new List<CommentRuleBase>();
            foreach (IComment comment in GetComments(sheet))
            {
                string text = comment.String?.String;
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                NpoiClientAnchor anchor = comment.ClientAnchor;
                CommentInfo info = new CommentInfo()
                {
                    SheetName = sheetName,
                    RowIndex = comment.Row,
                    ColumnIndex = comment.Column,
                    Note = text,
                    Anchor = anchor == null ? null : new Compatible.NPOI.SS.UserModel.ClientAnchor(anchor.Dx1, anchor.Dy1, anchor.Dx2, anchor.Dy2, anchor.Col1, anchor.Row1, anchor.Col2, anchor.Row2),
                };
                CommentRuleBase rule = CommentRuleBase.LoadComment(info);
                if (rule != null)
                {
                    rules.Add(rule);
                }
            }
            _SheetCommentRules[sheetName] = rules;
            return rules;
        }

        /// <summary>
        /// The comments of the sheet, row by row up to the widest row.
        /// </summary>
        private static IEnumerable<IComment> GetComments(ISheet sheet)
        {
            int lastColumn = -1;
            for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row != null)
                {
                    lastColumn = Math.Max(lastColumn, row.LastCellNum);
                }
            }
            for (int i = 0; i <= sheet.LastRowNum; i++)
            {
                for (int j = 0; j <= lastColumn; j++)
                {
                    IComment comment = sheet.GetCellComment(i, j);
                    if (comment != null)
                    {
                        yield return comment;
                    }
                }
            }
        }

        /// <summary>
        /// The data fields of the comments in the range: the text between the first two '#' of
        /// each comment, without spaces and line breaks.
        /// </summary>
        public List<CommentData> GetCommentLocation(string sheetName, int startRow, int startColumn, int endRow, int endColumn)
        {
            List<CommentData> result = new List<CommentData>();
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
            {
                return result;
            }
            for (int i = startRow; i <= endRow; i++)
            {
                for (int j = startColumn; j <= endColumn; j++)
                {
                    IComment comment = sheet.GetCellComment(i, j);
                    if (comment == null || comment.String == null)
                    {
                        continue;
                    }
                    string[] parts = comment.String.String.Split(ExcelBuildingTool.ControlChar);
                    if (parts.Length > 1)
                    {
                        result.Add(new CommentData(parts[1].Replace("\r\n", "").Replace(" ", "").Trim(), i, j));
                    }
                }
            }
            return result;
        }

        public void DeleteComment(string sheetName, int rowIndex, int columnIndex)
        {
            GetOrCreateCell(GetOrCreateSheet(sheetName), rowIndex, columnIndex).RemoveCellComment();
        }

        /// <summary>
        /// Removes the comments that hold rules.
        /// </summary>
        public void ClearComment(string sheetName)
        {
            List<CommentRuleBase> rules = GetSheetJsonCommentRules(sheetName, false);
            if (rules != null)
            {
                foreach (CommentRuleBase rule in rules)
                {
                    DeleteComment(rule.SheetName, rule.RowIndex, rule.ColumnIndex);
                }
            }
            _SheetCommentRules.Remove(sheetName);
        }

        #endregion

        #region Pictures and charts

        public void InsertCommentPicture(string sheetName, CommentRuleSignature rule, string pictureFilePath)
        {
            if (!File.Exists(pictureFilePath))
            {
                return;
            }
            // A bitmap of its own, so the file stays free and the picture can be turned.
            Bitmap signature = new Bitmap(pictureFilePath);
            signature.Tag = ExcelBuildingTool.ComputeImageMd5(signature, ImageFormat.Png);
            InsertCommentPicture(sheetName, rule, signature);
        }

        /// <summary>
        /// Places the signature, turned as the rule says, over the merged area of the comment's
        /// cell.
        /// </summary>
        public void InsertCommentPicture(string sheetName, CommentRuleSignature rule, Image image)
        {
            if (image == null)
            {
                return;
            }
            int rowSpan;
            int columnSpan;
            GetMergedSpan(sheetName, rule.RowIndex, rule.ColumnIndex, out rowSpan, out columnSpan);
            image.RotateFlip(rule.RotateFlip);
            InsertPicture(sheetName, 5, 5, 5, 246, rule.ColumnIndex, rule.RowIndex, rule.ColumnIndex + columnSpan, rule.RowIndex + rowSpan - 1, image, false, ImageFormat.Png);
        }

        /// <summary>
        /// Places the seal, turned as the rule says, from the comment's cell to the rule's end
        /// cell.
        /// </summary>
        public void InsertCommentPicture(string sheetName, CommentRuleSeal rule, Image sealImage)
        {
            if (sealImage == null)
            {
                return;
            }
            sealImage.RotateFlip(rule.RotateFlip);
            sealImage.Tag = ExcelBuildingTool.ComputeImageMd5(sealImage, ImageFormat.Png);
            rule.GetCellIndex();
            InsertPicture(sheetName, 5, 5, 5, 246, rule.ColumnIndex, rule.RowIndex, rule.EndColumnIndex, rule.EndRowIndex, sealImage, false, ImageFormat.Png);
        }

        /// <summary>
        /// The rows and columns of the merged region that starts at the cell (1 and 1 when none
        /// does).
        /// </summary>
        private void GetMergedSpan(string sheetName, int rowIndex, int columnIndex, out int rowSpan, out int columnSpan)
        {
            rowSpan = 1;
            columnSpan = 1;
            ISheet sheet = GetOrCreateSheet(sheetName);
            for (int i = 0; i < sheet.NumMergedRegions; i++)
            {
                NpoiCellRangeAddress range = sheet.GetMergedRegion(i);
                if (range.FirstRow == rowIndex && range.FirstColumn == columnIndex)
                {
                    rowSpan = range.LastRow - range.FirstRow + 1;
                    columnSpan = range.LastColumn - range.FirstColumn + 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Adds a PNG picture over the cells from (col1, row1) to (col2, row2); isResize gives it
        /// its own size from the top-left cell.
        /// </summary>
        public void InsertPicture(string sheetName, int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2, Image picture, bool isResize)
        {
            InsertPicture(sheetName, 0, 0, 0, 0, col1, row1, col2, row2, picture, isResize, ImageFormat.Png);
        }

        /// <summary>
        /// Adds the rule's picture at its anchor on its sheet.
        /// </summary>
        public void InsertPicture(CommentRulePicture commentRulePicture)
        {
            if (commentRulePicture?.Picture == null || commentRulePicture.Anchor == null)
            {
                return;
            }
            Compatible.NPOI.SS.UserModel.IClientAnchor a = commentRulePicture.Anchor;
            InsertPicture(commentRulePicture.SheetName, a.Dx1, a.Dy1, a.Dx2, a.Dy2, a.Col1, a.Row1, a.Col2, a.Row2, commentRulePicture.Picture, false, ImageFormat.Png);
        }

        private void InsertPicture(string sheetName, int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2, Image picture, bool isResize, ImageFormat imageFormat)
        {
            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                picture.Save(stream, imageFormat);
                bytes = stream.ToArray();
            }
            PictureType pictureType = imageFormat.Equals(ImageFormat.Jpeg) ? PictureType.JPEG : PictureType.PNG;
            int pictureIndex;
            string tag = picture.Tag?.ToString();
            if (tag == null || !_WorkbookPictureIndexes.TryGetValue(tag, out pictureIndex))
            {
                pictureIndex = Workbook.AddPicture(bytes, pictureType);
                if (tag != null)
                {
                    _WorkbookPictureIndexes.Add(tag, pictureIndex);
                }
            }
            IDrawing drawing = GetOrCreateDrawing(GetOrCreateSheet(sheetName));
            NpoiClientAnchor anchor = drawing.CreateAnchor(dx1, dy1, dx2, dy2, col1, row1, col2, row2);
            IPicture shape = drawing.CreatePicture(anchor, pictureIndex);
            if (isResize)
            {
                shape.Resize();
            }
        }

        private static IDrawing GetOrCreateDrawing(ISheet sheet)
        {
            return sheet.DrawingPatriarch ?? sheet.CreateDrawingPatriarch();
        }

        /// <summary>
        /// A scatter chart over the cells of the range, one series a title, with a time axis at
        /// the bottom and a value axis on the left (charts exist in .xlsx only).
        /// </summary>
        public void CreateScatterChart<TX, TY>(string sheetName, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex, IEnumerable<string> seriesTitles, IEnumerable<IEnumerable<TX>> seriesXs, IEnumerable<IEnumerable<TY>> seriesYs)
        {
            IDrawing drawing = GetOrCreateDrawing(GetOrCreateSheet(sheetName));
            NpoiClientAnchor anchor = drawing.CreateAnchor(0, 0, 0, 0, firstColumnIndex, firstRowIndex, lastColumnIndex + 1, lastRowIndex + 1);
            IChart chart = drawing.CreateChart(anchor);
            chart.GetOrCreateLegend().Position = LegendPosition.Bottom;
            IScatterChartData<TX, TY> data = chart.ChartDataFactory.CreateScatterChartData<TX, TY>();

            IChartAxis bottomAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Bottom);
            bottomAxis.MajorTickMark = AxisTickMark.Out;
            bottomAxis.Crosses = AxisCrosses.Min;
            bottomAxis.NumberFormat = "[$-F400]h:mm:ss AM/PM";
            IChartAxis leftAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Left);
            leftAxis.MajorTickMark = AxisTickMark.Out;
            leftAxis.MinorTickMark = AxisTickMark.In;
            leftAxis.Crosses = AxisCrosses.Min;

            List<string> titles = seriesTitles.ToList();
            List<IEnumerable<TX>> xs = seriesXs.ToList();
            List<IEnumerable<TY>> ys = seriesYs.ToList();
            for (int i = 0; i < titles.Count; i++)
            {
                IScatterChartSeries<TX, TY> series = data.AddSeries(DataSources.FromArray(xs[i].ToArray()), DataSources.FromArray(ys[i].ToArray()));
                series.SetTitle(titles[i]);
            }
            chart.Plot(data, bottomAxis, leftAxis);
        }

        #endregion

        #region Enumeration

        public void ForEach(Action<NCell> cellAction, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            ExcelBuildingTool.ForEach(this, cellAction, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
        }

        public NPOIValue FirstOrDefault(Predicate<NPOIValue> predicate, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            return ExcelBuildingTool.FirstOrDefault(this, predicate, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
        }

        public List<NPOIValue> Where(Predicate<NPOIValue> predicate, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            return ExcelBuildingTool.Where(this, predicate, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
        }

        #endregion

        #region Helpers

        private ISheet GetOrCreateSheet(string sheetName)
        {
            return Workbook.GetSheet(sheetName) ?? Workbook.CreateSheet(sheetName);
        }

        private static IRow GetOrCreateRow(ISheet sheet, int rowIndex)
        {
            return sheet.GetRow(rowIndex) ?? sheet.CreateRow(rowIndex);
        }

        private static ICell GetOrCreateCell(IRow row, int columnIndex)
        {
            return row.GetCell(columnIndex) ?? row.CreateCell(columnIndex);
        }

        private static ICell GetOrCreateCell(ISheet sheet, int rowIndex, int columnIndex)
        {
            return GetOrCreateCell(GetOrCreateRow(sheet, rowIndex), columnIndex);
        }

        #endregion
    }
}
