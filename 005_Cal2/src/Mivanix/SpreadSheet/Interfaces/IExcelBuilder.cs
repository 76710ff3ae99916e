/*
 * Defines the contract for building and editing spreadsheet workbooks in terms of the N-prefixed
 * model types (NWorkbook, NSheet, NRow, NCell). IExcelBuilder combines the sheet, row and cell
 * builders and adds workbook-level work: initializing from a format, a template file or a stream,
 * filling data, managing sheet visibility, handling comment-driven rules and pictures, querying
 * cells, and writing the result. Sheets are addressed by name throughout, and rows and columns by
 * integer index.
 */
using Cal2.SpreadSheet.Components;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Cal2.SpreadSheet.Interfaces
{
    public interface IExcelBuilder : ISheetBuilder, IRowBuilder, ICellBuilder
    {
        /// <summary>
        /// The generic ConvertTo methods accept a source object of any type T at compile time, so
        /// which source types actually convert is decided only by the implementation.
        /// </summary>
        NWorkbook ConvertToNWorbook<T>(T sourceWorkbook);
        NSheet ConvertToNSheet<T>(T sourceSheet);
        NRow ConvertToNRow<T>(T sourceRow);
        NCell ConvertToNCell<T>(T sourceCell);

        NWorkbook GetNWorkbook();

        /// <summary>
        /// The data setters report their outcome as a bool rather than throwing through the
        /// signature. SetDataByKey takes object keys and values, so nothing here constrains what a
        /// key may be.
        /// </summary>
        bool SetData(List<NPOIValue> data, string sheetName);
        bool SetData(List<NPOIValue> data);
        bool SetDataByLocation(List<NPOIValue> data);
        bool SetDataByKey(Dictionary<object, object> data, string sheetName);

        void SetPageCount(List<string> pcSheets);

        //属性
        string WorkbookFilePath { get; }
        /// <summary>
        /// Format and Extension are read-only here, so they can only reflect whatever an
        /// InitializeWorkbook overload or the implementation set.
        /// </summary>
        ExcelFormat Format { get; }
        string Extension { get; }

        //构建excel
        void InitializeWorkbook(ExcelFormat excelFormat);
        /// <summary>
        /// The template and stream overloads that take no ExcelFormat leave the choice of format to
        /// the implementation.
        /// </summary>
        void InitializeWorkbook(string templateFileName);
        void InitializeWorkbook(string templateFileName, ExcelFormat excelFormat);
        void InitializeWorkbook(Stream stream, ExcelFormat excelFormat);
        void InitializeWorkbook(Stream stream);

        //写入文件
        void WriteToFile(string fileName);
        void Write(Stream stream);

        //sheet相关
        void MoveSheetToFront(string sourceSheetName, string targetSheetName);
        bool RemoveSheet(string sheetName);
        /// <summary>
        /// Sheet state is a plain int that these methods share, so GetSheetNamesWithState must be
        /// given the same values that SetSheetState writes.
        /// </summary>
        int GetSheetState(string sheetName);
        bool SetSheetState(IEnumerable<string> sheetNames, int state);
        List<string> GetSheetNamesWithState(int state);
        string GetFirstVisibleSheetName();
        string GetFirstVisibleSheetName(IEnumerable<string> sheetNames);
        void ActiveFirstVisibleSheet();
        bool SetOtherSheetsState(IEnumerable<string> necessarySheetNames, string activeSheetName, int state);
        bool InsertSheet(string sheetName, int index);
        List<string> GetAllSheets();
        List<string> GetAllDisplaySheets();

        void SetActiveSheet(string sheetName);

        /// <summary>
        /// reLoad defaults to false. In C#, an optional value comes from the declaration the call
        /// is bound to, so calls made through this interface get false even if an implementing
        /// class declares another default.
        /// </summary>
        Dictionary<string, List<CommentRuleBase>> GetSheetJsonCommentRules(IEnumerable<string> sheetNames, bool reLoad = false);

        List<CommentRuleBase> GetSheetJsonCommentRules(string sheetName, bool reLoad = false);

        List<CommentData> GetCommentLocation(string sheetName, int startRow, int startColumn, int endRow, int endColumn);

        void DeleteComment(string sheetName, int rowIndex, int columnIndex);

        void ClearComment(string sheetName);

        /// <summary>
        /// Three overloads are chosen by rule type and picture source: a signature rule with a file
        /// path, a signature rule with an Image, and a seal rule with an Image.
        /// </summary>
        void InsertCommentPicture(string sheetName, CommentRuleSignature rule, string pictureFilePath);

        void InsertCommentPicture(string sheetName, CommentRuleSignature rule, Image image);

        void InsertCommentPicture(string sheetName, CommentRuleSeal rule, Image sealImage);

        //批量设置数据
        /// <summary>
        /// 设置一行的标题，知道多少个就设置多少个
        /// </summary>
        bool SetNoStyleTitleValue(int rowNum, string[] columns, string sheetName);

        /// <summary>
        /// 设置带单元格样式的标题
        /// </summary>
        bool SetStyleTitleValue(int rowNum, int column, string[] columns, string sheetName);


        #region 事件

        /// <summary>
        /// A null sheet name and -1 bounds are only defaults marking arguments the caller left out.
        /// The interface itself does not define which sheet or range they select.
        /// </summary>
        void ForEach(System.Action<NCell> cellAction,
            string sheetName = null,
            int firstRowIndex = -1,
            int firstColumnIndex = -1,
            int lastRowIndex = -1,
            int lastColumnIndex = -1);

        /// <summary>
        /// FirstOrDefault and Where test NPOIValue items, while ForEach acts directly on NCell
        /// objects.
        /// </summary>
        NPOIValue FirstOrDefault(System.Predicate<NPOIValue> predicate,
            string sheetName = null,
            int firstRowIndex = -1,
            int firstColumnIndex = -1,
            int lastRowIndex = -1,
            int lastColumnIndex = -1);

        List<NPOIValue> Where(System.Predicate<NPOIValue> predicate,
            string sheetName = null,
            int firstRowIndex = -1,
            int firstColumnIndex = -1,
            int lastRowIndex = -1,
            int lastColumnIndex = -1);

        #endregion
    }

    public interface IRowBuilder
    {
        int GetRowLastCellNumber(string sheetName, int rowIndex);
        int GetLastCellIndex(string sheetName, int rowIndex);
    }

    public interface ISheetBuilder
    {
        NSheet GetNSheet(string sheetName);
        NSheet CreateNSheet(string sheetName);
        NSheet GetOrCreateNSheet(string sheetName);

        bool IsExistSheet(string sheetName);

        void SetSheetName(string sourceName, string targetName);

        /// <summary>
        /// 复制SHEET
        /// </summary>
        /// <param name="sourceSheetName">来源SHEET</param>
        /// <param name="newSheetName">目标SHEET</param>
        NSheet CopyNSheet(string sourceSheetName, string newSheetName);

        bool IsExistSheetAndNoHidden(string sheetName);

        /// <summary>
        /// 获取sheet的总行数（从0开始）
        /// </summary>
        int GetTotleRowNumber(string sheetName);

        /// <summary>
        /// 获取sheet的最后一行行号（从0开始）
        /// </summary>
        int GetSheetLastRowNumber(string sheetName);

        /// <summary>
        /// The parameters follow the NPOI client-anchor layout: col1/row1 and col2/row2 are the
        /// corner cells, and dx1/dy1/dx2/dy2 are offsets inside those cells.
        /// </summary>
        void InsertPicture(string sheetName, int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2, Image picture, bool isResize);

        void InsertPicture(CommentRulePicture commentRulePicture);

        /// <summary>
        /// Separate type parameters TX and TY let a series use different types for its X and Y
        /// values.
        /// </summary>
        void CreateScatterChart<TX, TY>(string sheetName,
            int firstRowIndex, int firstColumnIndex,
            int lastRowIndex, int lastColumnIndex,
            IEnumerable<string> seriesTitles,
            IEnumerable<IEnumerable<TX>> seriesXs,
            IEnumerable<IEnumerable<TY>> seriesYs);

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="cellInsertIndex">插入列的起始索引</param>
        /// <param name="list">数据</param>
        void InsertColumn(string sheetName, int cellInsertIndex, List<object> list);

        /// <summary>
        /// 插入空行
        /// </summary>
        void InsertEmptyRows(string sheetName, int insertRowIndex, int insertRowCount, bool? isTopOrBottomStyle);

        /// <summary>
        /// The nullable bool gives three choices: true, false, or null.
        /// </summary>
        void InsertEmptyColumns(string sheetName, int insertColumnIndex, int insertColumnCount, bool? isLeftOrRightStyle);

        void InsertColumnWithHeader(string sheetName, int cellInsertIndex, List<object> list, object header, int headerRowIndex);

        /// <summary>
        /// 隐藏指定行
        /// </summary>
        void SetRowZeroHeight(string sheetName, int startRowIndex, int endRowIndex);

        void RemoveRowBreak(string sheetName, int startRowIndex, int endRowIndex);

        void FitToPages(string sheetName, int widthPages, int heightPages);

        void SetColumnWidth(string sheetName, int columnIndex, int width);

         /// <summary>
         /// A single password is passed for every sheet this call protects.
         /// </summary>
         void ProtectAllNotHiddenSheet(string password);

        /// <summary>
        /// 范围复制
        /// </summary>
        void CopyRange(string fromSheetName, CellRangeAddress fromRange, string toSheetName, int verticalOffset, int horizontalOffset, int copyTimes);

        /// <summary>
        /// This overload copies once to a target row and column. The other overload takes offsets
        /// and a repeat count instead.
        /// </summary>
        void CopyRange(string fromSheetName, CellRangeAddress fromRange, string toSheetName, int toRowIndex, int toColumnIndex);

        void ClearSheetContent(List<string> sheets);
    }
}
