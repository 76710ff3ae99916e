/*
 * Wraps a spreadsheet-building engine behind one shared object and forwards workbook, sheet, row,
 * cell and comment operations to it. Each new adapter picks its engine from the static EngineType.
 * Changing EngineType drops the cached Instance, so the next Instance read builds a fresh adapter
 * with a new engine, while adapters already held keep their old one. Almost every member passes
 * straight through to ExcelBuilder, cast to the sheet, row or cell builder interface where needed.
 * Its own logic lies in the SetDataByKey overloads, which convert value lists to a dictionary once
 * and apply it sheet by sheet, and in the engine-specific IsExcel2003PreserveNodes switch.
 */
namespace CalroLix
{
    using Cal2.AsposeExcel;
    using Cal2.SpreadSheet;
    using Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
    using Cal2.SpreadSheet.Components;
    using Cal2.SpreadSheet.Interfaces;
    using Cal2.SpreadSheet.Utils;
    using CalroLix.Adapter;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Implements all four builder interfaces itself, so callers can hold the adapter wherever any
    /// of them is expected; the members satisfy them by passing through to ExcelBuilder.
    /// </summary>
    public class ExcelBuilderAdapter : IExcelBuilder, ISheetBuilder, IRowBuilder, ICellBuilder
    {
        /// <summary>
        /// Cached shared adapter; null until Instance is first read, and null again after each
        /// EngineType assignment.
        /// </summary>
        private static ExcelBuilderAdapter _Instance;

        /// <summary>
        /// Engine selector read by each new adapter's ExcelBuilder initializer. Its starting value,
        /// Default, maps to no engine in CreateExcelBuilderInstance.
        /// </summary>
        private static ExcelBuilderEngineType _EngineType = ExcelBuilderEngineType.Default;

        /// <summary>
        /// Set once per adapter, at construction, from the EngineType in effect at that moment;
        /// later EngineType changes do not reach an existing adapter. It can also be assigned
        /// directly, which is how a builder gets supplied when CreateExcelBuilderInstance yields
        /// null.
        /// </summary>
        public IExcelBuilder ExcelBuilder { get; set; } = CreateExcelBuilderInstance(EngineType);

        /// <summary>
        /// Lazily created shared adapter. The setter lets callers install an adapter of their own,
        /// for example one whose ExcelBuilder was assigned by hand.
        /// </summary>
        public static ExcelBuilderAdapter Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ExcelBuilderAdapter();
                }
                return _Instance;
            }
            set
            {
                _Instance = value;
            }
        }

        public static ExcelBuilderEngineType EngineType
        {
            get =>
                _EngineType;
            set
            {
                _EngineType = value;
                // Clearing the cache is what makes the new engine type take effect: the next
                // Instance read constructs an adapter whose ExcelBuilder initializer sees the new
                // value. Adapter references taken earlier still use the old engine.
                _Instance = null;
            }
        }

        /// <summary>
        /// Maps Npoi to an NpoiExcelBuilder and Aspose to an AsposeExcelBuilder; any other value,
        /// including the initial Default, returns null. With a null builder the forwarding members
        /// throw NullReferenceException on use, except IsExcel2003PreserveNodes, which falls back
        /// to false, and MatchAndEvaluateTextFunctions, which never touches the builder.
        /// </summary>
        private static IExcelBuilder CreateExcelBuilderInstance(ExcelBuilderEngineType engineType)
        {
            IExcelBuilder builder = null;
            if (engineType == ExcelBuilderEngineType.Npoi)
            {
                builder = new NpoiExcelBuilder();
            }
            else if (engineType == ExcelBuilderEngineType.Aspose)
            {
                builder = new AsposeExcelBuilder();
            }
            return builder;
        }

        /// <summary>
        /// The body is empty because the ExcelBuilder initializer has already chosen the engine by
        /// the time it runs.
        /// </summary>
        public ExcelBuilderAdapter()
        {
        }

        /// <summary>
        /// Applies the same key-based values to every sheet that GetSheetNamesWithState reports for
        /// state 0. The list is converted once, outside the loop, and the dictionary overload is
        /// called per sheet. A false result leads to the same next iteration as success, so this
        /// overload returns true even when a sheet fails or no sheet matches.
        /// </summary>
        public bool SetDataByKey(List<NPOIValue> data)
        {
            // The target sheet names are read before any data is written, so the set of sheets is
            // fixed for the whole call.
            List<string> sheetNamesWithState = this.GetSheetNamesWithState(0);
            Dictionary<object, object> data2 = ExcelBuildingTool.Convert(data);
            using (List<string>.Enumerator enumerator = sheetNamesWithState.GetEnumerator())
            {
                while (true)
                {
                    if (!enumerator.MoveNext())
                    {
                        break;
                    }
                    string sheetName = enumerator.Current;
                    if (!this.SetDataByKey(data2, sheetName))
                    {
                        continue;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Like the overload above, but first merges the key/value pairs from dics into the
        /// converted dictionary; dics itself is only read.
        /// </summary>
        public bool SetDataByKey(List<NPOIValue> data, Dictionary<object, object> dics)
        {
            List<string> sheetNamesWithState = this.GetSheetNamesWithState(0);
            Dictionary<object, object> dicts = ExcelBuildingTool.Convert(data);
            // All serves only to visit every entry, and the delegate always returns true so the
            // enumeration never stops early. Dictionary.Add throws ArgumentException when a key
            // from dics is already present among the converted values, so the two sources must not
            // share a key; a duplicate aborts the call before any sheet is written.
            dics.All<KeyValuePair<object, object>>(delegate (KeyValuePair<object, object> t)
            {
                dicts.Add(t.Key, t.Value);
                return true;
            });
            using (List<string>.Enumerator enumerator = sheetNamesWithState.GetEnumerator())
            {
                while (true)
                {
                    if (!enumerator.MoveNext())
                    {
                        break;
                    }
                    string sheetName = enumerator.Current;
                    // As above, per-sheet failures do not change the result.
                    if (!this.SetDataByKey(dicts, sheetName))
                    {
                        continue;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Single-sheet form: it converts the list and hands it to the dictionary overload, which
        /// forwards straight to the engine, so unlike the looping overloads it returns the engine's
        /// own result.
        /// </summary>
        public bool SetDataByKey(List<NPOIValue> data, string sheetName)
        {
            Dictionary<object, object> data2 = ExcelBuildingTool.Convert(data);
            return this.SetDataByKey(data2, sheetName);
        }

        public void SetPageCount(List<string> pcSheets)
        {
            this.ExcelBuilder.SetPageCount(pcSheets);
        }

        /// <summary>
        /// Takes effect only with the NPOI engine. For any other engine, or when no builder is set,
        /// the getter reports false and the setter does nothing.
        /// </summary>
        public bool IsExcel2003PreserveNodes
        {
            get
            {
                NpoiExcelBuilder npoiBuilder = this.ExcelBuilder as NpoiExcelBuilder;
                if (npoiBuilder != null)
                {
                    return npoiBuilder.IsExcel2003PreserveNodes;
                }
                return false;
            }
            set
            {
                NpoiExcelBuilder npoiBuilder = this.ExcelBuilder as NpoiExcelBuilder;
                if (npoiBuilder != null)
                {
                    npoiBuilder.IsExcel2003PreserveNodes = value;
                }
            }
        }

        /// <summary>
        /// From here on, arguments and results pass through unchanged; validation, index bases and
        /// failure behaviour are those of the selected engine.
        /// </summary>
        public bool SetData(List<NPOIValue> data, string sheetName) => 
            this.ExcelBuilder.SetData(data, sheetName);

        public bool SetData(List<NPOIValue> data) => 
            this.ExcelBuilder.SetData(data);

        public bool SetDataByLocation(List<NPOIValue> data) => 
            this.ExcelBuilder.SetDataByLocation(data);

        public bool SetDataByKey(Dictionary<object, object> data, string sheetName) => 
            this.ExcelBuilder.SetDataByKey(data, sheetName);

        public NWorkbook ConvertToNWorbook<T>(T sourceWorkbook) => 
            this.ExcelBuilder.ConvertToNWorbook<T>(sourceWorkbook);

        public NSheet ConvertToNSheet<T>(T sourceSheet) => 
            this.ExcelBuilder.ConvertToNSheet<T>(sourceSheet);

        public NRow ConvertToNRow<T>(T sourceRow) => 
            this.ExcelBuilder.ConvertToNRow<T>(sourceRow);

        public NCell ConvertToNCell<T>(T sourceCell) => 
            this.ExcelBuilder.ConvertToNCell<T>(sourceCell);

        public NWorkbook GetNWorkbook() => 
            this.ExcelBuilder.GetNWorkbook();

        public string WorkbookFilePath =>
            this.ExcelBuilder.WorkbookFilePath;

        public ExcelFormat Format =>
            this.ExcelBuilder.Format;

        public string Extension =>
            this.ExcelBuilder.Extension;

        public void InitializeWorkbook(ExcelFormat excelFormat)
        {
            this.ExcelBuilder.InitializeWorkbook(excelFormat);
        }

        public void InitializeWorkbook(string templateFileName)
        {
            this.ExcelBuilder.InitializeWorkbook(templateFileName);
        }

        public void InitializeWorkbook(string templateFileName, ExcelFormat excelFormat)
        {
            this.ExcelBuilder.InitializeWorkbook(templateFileName, excelFormat);
        }

        public void InitializeWorkbook(Stream stream, ExcelFormat excelFormat)
        {
            this.ExcelBuilder.InitializeWorkbook(stream, excelFormat);
        }

        public void InitializeWorkbook(Stream stream)
        {
            this.ExcelBuilder.InitializeWorkbook(stream);
        }

        public void WriteToFile(string fileName)
        {
            this.ExcelBuilder.WriteToFile(fileName);
        }

        public void Write(Stream stream)
        {
            this.ExcelBuilder.Write(stream);
        }

        public void MoveSheetToFront(string sourceSheetName, string targetSheetName)
        {
            this.ExcelBuilder.MoveSheetToFront(sourceSheetName, targetSheetName);
        }

        public bool RemoveSheet(string sheetName) => 
            this.ExcelBuilder.RemoveSheet(sheetName);

        public int GetSheetState(string sheetName) => 
            this.ExcelBuilder.GetSheetState(sheetName);

        /// <summary>
        /// Wraps the single name in a one-element list and calls the engine's multi-sheet form,
        /// returning whatever it reports for that list.
        /// </summary>
        public bool SetSheetState(string sheetName, int state) => 
            this.ExcelBuilder.SetSheetState(new List<string> { sheetName }, state);

        public bool SetSheetState(IEnumerable<string> sheetNames, int state) => 
            this.ExcelBuilder.SetSheetState(sheetNames, state);

        public List<string> GetSheetNamesWithState(int state) => 
            this.ExcelBuilder.GetSheetNamesWithState(state);

        public string GetFirstVisibleSheetName() => 
            this.ExcelBuilder.GetFirstVisibleSheetName();

        public string GetFirstVisibleSheetName(IEnumerable<string> sheetNames) => 
            this.ExcelBuilder.GetFirstVisibleSheetName(sheetNames);

        public void ActiveFirstVisibleSheet()
        {
            this.ExcelBuilder.ActiveFirstVisibleSheet();
        }

        public bool SetOtherSheetsState(IEnumerable<string> necessarySheetNames, string activeSheetName, int state) => 
            this.ExcelBuilder.SetOtherSheetsState(necessarySheetNames, activeSheetName, state);

        public bool InsertSheet(string sheetName, int index) => 
            this.ExcelBuilder.InsertSheet(sheetName, index);

        public List<string> GetAllSheets() => 
            this.ExcelBuilder.GetAllSheets();

        public List<string> GetAllDisplaySheets() => 
            this.ExcelBuilder.GetAllDisplaySheets();

        public void SetActiveSheet(string sheetName)
        {
            this.ExcelBuilder.SetActiveSheet(sheetName);
        }

        /// <summary>
        /// Sheet operations reach the engine through an explicit cast to ISheetBuilder, because
        /// ExcelBuilder is typed as IExcelBuilder; if the engine does not implement ISheetBuilder,
        /// these calls throw InvalidCastException. The row and cell groups further down cast to
        /// IRowBuilder and ICellBuilder in the same way.
        /// </summary>
        public NSheet GetNSheet(string sheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).GetNSheet(sheetName);

        public NSheet CreateNSheet(string sheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).CreateNSheet(sheetName);

        public NSheet GetOrCreateNSheet(string sheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).GetOrCreateNSheet(sheetName);

        public bool IsExistSheet(string sheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).IsExistSheet(sheetName);

        public void SetSheetName(string sourceName, string targetName)
        {
            ((ISheetBuilder) this.ExcelBuilder).SetSheetName(sourceName, targetName);
        }

        public NSheet CopyNSheet(string sourceSheetName, string newSheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).CopyNSheet(sourceSheetName, newSheetName);

        public bool IsExistSheetAndNoHidden(string sheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).IsExistSheetAndNoHidden(sheetName);

        public int GetTotleRowNumber(string sheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).GetTotleRowNumber(sheetName);

        public int GetSheetLastRowNumber(string sheetName) => 
            ((ISheetBuilder) this.ExcelBuilder).GetSheetLastRowNumber(sheetName);

        public void InsertPicture(string sheetName, int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2, Image picture, bool isResize)
        {
            ((ISheetBuilder) this.ExcelBuilder).InsertPicture(sheetName, dx1, dy1, dx2, dy2, col1, row1, col2, row2, picture, isResize);
        }

        public void InsertPicture(CommentRulePicture commentRulePicture)
        {
            ((ISheetBuilder) this.ExcelBuilder).InsertPicture(commentRulePicture);
        }

        /// <summary>
        /// The series collections are handed on as enumerables, so any deferred query behind them
        /// runs only when the engine enumerates it.
        /// </summary>
        public void CreateScatterChart<TX, TY>(string sheetName, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex, IEnumerable<string> seriesTitles, IEnumerable<IEnumerable<TX>> seriesXs, IEnumerable<IEnumerable<TY>> seriesYs)
        {
            ((ISheetBuilder) this.ExcelBuilder).CreateScatterChart<TX, TY>(sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, seriesTitles, seriesXs, seriesYs);
        }

        public void InsertColumn(string sheetName, int cellInsertIndex, List<object> list)
        {
            ((ISheetBuilder) this.ExcelBuilder).InsertColumn(sheetName, cellInsertIndex, list);
        }

        public void InsertEmptyRows(string sheetName, int insertRowIndex, int insertRowCount, bool? isTopOrBottomStyle = null)
        {
            ((ISheetBuilder) this.ExcelBuilder).InsertEmptyRows(sheetName, insertRowIndex, insertRowCount, isTopOrBottomStyle);
        }

        public void InsertEmptyColumns(string sheetName, int insertColumnIndex, int insertColumnCount, bool? isLeftOrRightStyle = null)
        {
            ((ISheetBuilder) this.ExcelBuilder).InsertEmptyColumns(sheetName, insertColumnIndex, insertColumnCount, isLeftOrRightStyle);
        }

        public void InsertColumnWithHeader(string sheetName, int cellInsertIndex, List<object> list, object header, int headerRowIndex)
        {
            ((ISheetBuilder) this.ExcelBuilder).InsertColumnWithHeader(sheetName, cellInsertIndex, list, header, headerRowIndex);
        }

        public void SetRowZeroHeight(string sheetName, int startRowIndex, int endRowIndex)
        {
            ((ISheetBuilder) this.ExcelBuilder).SetRowZeroHeight(sheetName, startRowIndex, endRowIndex);
        }

        public void RemoveRowBreak(string sheetName, int startRowIndex, int endRowIndex)
        {
            ((ISheetBuilder) this.ExcelBuilder).RemoveRowBreak(sheetName, startRowIndex, endRowIndex);
        }

        public void FitToPages(string sheetName, int widthPages, int heightPages)
        {
            ((ISheetBuilder) this.ExcelBuilder).FitToPages(sheetName, widthPages, heightPages);
        }

        public void SetColumnWidth(string sheetName, int columnIndex, int width)
        {
            ((ISheetBuilder) this.ExcelBuilder).SetColumnWidth(sheetName, columnIndex, width);
        }

        public void ProtectAllNotHiddenSheet(string password)
        {
            ((ISheetBuilder) this.ExcelBuilder).ProtectAllNotHiddenSheet(password);
        }

        /// <summary>
        /// The two CopyRange overloads give the target differently: offsets with a repeat count
        /// here, an absolute target row and column in the next.
        /// </summary>
        public void CopyRange(string fromSheetName, CellRangeAddress fromRange, string toSheetName, int verticalOffset, int horizontalOffset, int copyTimes)
        {
            ((ISheetBuilder) this.ExcelBuilder).CopyRange(fromSheetName, fromRange, toSheetName, verticalOffset, horizontalOffset, copyTimes);
        }

        public void CopyRange(string fromSheetName, CellRangeAddress fromRange, string toSheetName, int toRowIndex, int toColumnIndex)
        {
            ((ISheetBuilder) this.ExcelBuilder).CopyRange(fromSheetName, fromRange, toSheetName, toRowIndex, toColumnIndex);
        }

        public void ClearSheetContent(List<string> sheets)
        {
            ((ISheetBuilder) this.ExcelBuilder).ClearSheetContent(sheets);
        }

        public int GetRowLastCellNumber(string sheetName, int rowIndex) => 
            ((IRowBuilder) this.ExcelBuilder).GetRowLastCellNumber(sheetName, rowIndex);

        public int GetLastCellIndex(string sheetName, int rowIndex) => 
            ((IRowBuilder) this.ExcelBuilder).GetLastCellIndex(sheetName, rowIndex);

        /// <summary>
        /// Cell reads and writes go through ICellBuilder; no conversion of values or indexes
        /// happens here.
        /// </summary>
        public object GetCellValue(NCell cell) => 
            ((ICellBuilder) this.ExcelBuilder).GetCellValue(cell);

        public string GetCellStrValue(NCell cell) => 
            ((ICellBuilder) this.ExcelBuilder).GetCellStrValue(cell);

        public string GetCellStrValue(string sheetName, int rowIndex, int columnIndex) => 
            ((ICellBuilder) this.ExcelBuilder).GetCellStrValue(sheetName, rowIndex, columnIndex);

        public void SetCellValue(string sheetName, int rowIndex, int cellIndex, object value)
        {
            ((ICellBuilder) this.ExcelBuilder).SetCellValue(sheetName, rowIndex, cellIndex, value);
        }

        /// <summary>
        /// The three DataTable overloads differ in which engine method they reach: plain values
        /// with a column list, styled values with a column list, or values without one.
        /// </summary>
        public bool SetCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName) => 
            ((ICellBuilder) this.ExcelBuilder).SetCellValue(data, dataFirstRowNum, columns, sheetName);

        public bool SetStyleCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName) => 
            ((ICellBuilder) this.ExcelBuilder).SetStyleCellValue(data, dataFirstRowNum, columns, sheetName);

        public bool SetCellValue(DataTable data, int dataFirstRowNum, string sheetName) => 
            ((ICellBuilder) this.ExcelBuilder).SetCellValue(data, dataFirstRowNum, sheetName);

        public void SetCellFormula(string sheetName, int rowIndex, int colIndex, string cellFormulaString)
        {
            ((ICellBuilder) this.ExcelBuilder).SetCellFormula(sheetName, rowIndex, colIndex, cellFormulaString);
        }

        /// <summary>
        /// Because formulaValue is an out parameter, the engine call must assign it whatever it
        /// returns.
        /// </summary>
        public bool TryReadAsFormula(object cellValue, out string formulaValue) => 
            ((ICellBuilder) this.ExcelBuilder).TryReadAsFormula(cellValue, out formulaValue);

        public void EvaluateAndOverwriteCells(string sheetName)
        {
            ((ICellBuilder) this.ExcelBuilder).EvaluateAndOverwriteCells(sheetName);
        }

        /// <summary>
        /// The comment-rule, comment and picture members call ExcelBuilder without a cast, so they
        /// belong to IExcelBuilder itself; reLoad is passed through as given.
        /// </summary>
        public Dictionary<string, List<CommentRuleBase>> GetSheetJsonCommentRules(IEnumerable<string> sheetNames, bool reLoad = false) => 
            this.ExcelBuilder.GetSheetJsonCommentRules(sheetNames, reLoad);

        public List<CommentRuleBase> GetSheetJsonCommentRules(string sheetName, bool reLoad = false) => 
            this.ExcelBuilder.GetSheetJsonCommentRules(sheetName, reLoad);

        public List<CommentData> GetCommentLocation(string sheetName, int startRow, int startColumn, int endRow, int endColumn) => 
            this.ExcelBuilder.GetCommentLocation(sheetName, startRow, startColumn, endRow, endColumn);

        public void DeleteComment(string sheetName, int rowIndex, int columnIndex)
        {
            this.ExcelBuilder.DeleteComment(sheetName, rowIndex, columnIndex);
        }

        public void ClearComment(string sheetName)
        {
            this.ExcelBuilder.ClearComment(sheetName);
        }

        public void InsertCommentPicture(string sheetName, CommentRuleSignature rule, string pictureFilePath)
        {
            this.ExcelBuilder.InsertCommentPicture(sheetName, rule, pictureFilePath);
        }

        public void InsertCommentPicture(string sheetName, CommentRuleSignature rule, Image image)
        {
            this.ExcelBuilder.InsertCommentPicture(sheetName, rule, image);
        }

        public void InsertCommentPicture(string sheetName, CommentRuleSeal rule, Image sealImage)
        {
            this.ExcelBuilder.InsertCommentPicture(sheetName, rule, sealImage);
        }

        public bool SetNoStyleTitleValue(int rowNum, string[] columns, string sheetName) => 
            this.ExcelBuilder.SetNoStyleTitleValue(rowNum, columns, sheetName);

        public bool SetStyleTitleValue(int rowNum, int column, string[] columns, string sheetName) => 
            this.ExcelBuilder.SetStyleTitleValue(rowNum, column, columns, sheetName);

        /// <summary>
        /// Unlike every other member, this one ignores ExcelBuilder and calls the static
        /// ExcelBuildingTool, so it behaves the same under any engine type, even when no builder
        /// exists.
        /// </summary>
        public List<NPOIValue> MatchAndEvaluateTextFunctions(IEnumerable<NPOIValue> sourceNpoiValues, IEnumerable<NPOIValue> npoiValueToEvaluate) => 
            ExcelBuildingTool.MatchAndEvaluateTextFunctions(sourceNpoiValues, npoiValueToEvaluate);

        /// <summary>
        /// The null sheet name and the -1 bounds reach the engine unchanged, and the engine decides
        /// what they select; FirstOrDefault and Where below pass the same range parameters in the
        /// same order.
        /// </summary>
        public void ForEach(Action<NCell> cellAction, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            this.ExcelBuilder.ForEach(cellAction, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
        }

        public NPOIValue FirstOrDefault(Predicate<NPOIValue> predicate, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1) => 
            this.ExcelBuilder.FirstOrDefault(predicate, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);

        public List<NPOIValue> Where(Predicate<NPOIValue> predicate, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1) => 
            this.ExcelBuilder.Where(predicate, sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
    }
}
