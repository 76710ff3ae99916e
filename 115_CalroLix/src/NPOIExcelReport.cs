/*
 * Wraps one NPOI workbook, HSSF for .xls or XSSF for .xlsx/.xlsm, and fills report templates with
 * it. It opens or creates the workbook, writes typed values into cells, expands #...# text macros
 * from a key/value dictionary, numbers pages, reads cell-comment rules, places pictures and
 * charts, shifts rows and columns, and sets sheet visibility before writing out. An
 * InitializeWorkbook overload sets the shared state: iworkbook, Format, Extension and the formula
 * evaluator. Many methods read iworkbook directly, so a workbook must be loaded or created first.
 * Macro filling starts from a list of NPOIValue, goes through Convert, which builds a dictionary
 * keyed by plain keys, cell addresses and sheet-abbreviated addresses, and then through
 * TryEvaluateExpression, which rewrites each macro in a cell's text. Page macros survive that pass
 * and are filled later by SetPageCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NPOI;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.HSSF.UserModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using NPOI.XSSF.UserModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Components;
using NPOI.HPSF;
using NPOI.SS.UserModel.Charts;
using Cal2.Util;

namespace CalroLix
{
	/// <summary>
	/// NpoPOI 操作类
	/// </summary>
	[Obsolete("老版本 Excel 构造类，已弃用，用 CalroLix.ExcelBuilderAdapter 代替。", true)]
	public class NPOIExcelReport
	{
        const string EXCEL2003_EXTENSION = ".xls";
        const string EXCEL2007_EXTENSION = ".xlsx";
        const string EXCEL2007_MACROENABLED_WORKBOOK_EXTENSION = ".xlsm";
        /// <summary>
        /// Maps a lowercase file extension to the NPOI format family, so .xlsx and .xlsm both open
        /// as Excel2007. ExtensionToExcelFormat lowercases its argument before the lookup and
        /// returns Excel2003 for any extension that isn't listed here, including an empty one.
        /// </summary>
        public static Dictionary<string, ExcelFormat> SupportedCertificateExtensionExcelFormats = new Dictionary<string, ExcelFormat>()
        {
            {EXCEL2003_EXTENSION, ExcelFormat.Excel2003},
            {EXCEL2007_EXTENSION, ExcelFormat.Excel2007},
            {EXCEL2007_MACROENABLED_WORKBOOK_EXTENSION, ExcelFormat.Excel2007}
        };

        public const string ASPOSE_LICENSE_SHEETNAME = "Evaluation Warning";

        /// <summary>
        /// Separates the two halves of a function macro, one carrying a key and the other a format
        /// code. TryEvaluateExpression splits on it and gives both halves to KeyValueData, whose
        /// Format part selects the D, N, M, A or R function. The page patterns also accept it as an
        /// optional separator before a page-group name.
        /// </summary>
        private char _EscapeCodeAndKeySplitChar = ':';
        public char EscapeCodeAndKeySplitChar
        {
            get { return _EscapeCodeAndKeySplitChar; }
            set { _EscapeCodeAndKeySplitChar = value; }
        }
        /// <summary>
        /// A 格式函数中优先使用的值分隔字符。
        /// </summary>
        public const char TABCHARACTER = '┊';
        /// <summary>
        /// A 格式函数中默认的值分隔字符。
        /// </summary>
        public const char SEPARATOR = '|';
        /// <summary>
        /// 这个字符用于指示文本宏的开始和结束<para />
        /// #CS#, #WDATE#
        /// </summary>
        public const char ControlChar = '#';

        /// <summary>
        /// Stays null until an InitializeWorkbook overload runs or the Workbook getter creates an
        /// empty workbook. Members that read this field instead of Workbook rely on one of those
        /// having happened first.
        /// </summary>
        private NPOI.SS.UserModel.IWorkbook iworkbook = null;
        /// <summary>
        /// Only the path-based InitializeWorkbook sets this; loading from a stream leaves it as it
        /// was. SetupReferencedWorkbooks takes its file name to register the current workbook among
        /// the referenced ones.
        /// </summary>
        private string _WorkbookFilePath;
        /// <summary>
        /// Every InitializeWorkbook overload creates a new evaluator here for the current workbook.
        /// GetCellValue, RecalculationAll and EvaluateAndOverwriteCells clear its cache before
        /// evaluating, so values written since the last evaluation are seen.
        /// </summary>
        private IFormulaEvaluator iFormulaEvaluator;
        private bool enableReferencedWorkbook;
        /// <summary>
        /// Paths of other workbooks whose formulas this one may reference. The list exists only
        /// after EnableReferencedWorkbook has been set to true, and SetupReferencedWorkbooks reads
        /// it.
        /// </summary>
        private List<string> _ReferencedWorkbookFilePaths;

        /// <summary>
        /// Maps an image Tag string to the workbook picture index; InsertCommentPicture sets that
        /// tag to the MD5 of the encoded image. Identical tagged images are therefore stored once,
        /// and each repeat only adds a new anchor.
        /// </summary>
        private Dictionary<string, int> WorkbookPictureIndexDicts = new Dictionary<string, int>();
        /// <summary>
        /// Per-sheet cache of parsed comment rules, filled by GetSheetJsonCommentRules.
        /// ClearComment removes a sheet's entry after deleting its comments, so the next read scans
        /// the sheet again.
        /// </summary>
        private Dictionary<string, List<CommentRuleBase>> SheetCommentRulesDicts = new Dictionary<string, List<CommentRuleBase>>();

        // 新建工作表时用到的 HSSF 样式。
        private Dictionary<string, ICellStyle> CustomHSSFCellStyles = new Dictionary<string, ICellStyle>();

	    /// <summary>
	    /// Separator for the key list of the M (aggregate) function. With the default '|', a key
	    /// list A|B|C is split into three keys.
	    /// </summary>
	    public char Compart
	    {
	        get { return mCompart; }
	        set { mCompart = value; }
	    }


        /// <summary>
        /// Marks a data placeholder: a cell whose whole text is the flag, a key, and the flag
        /// again, such as "#Temp#" with the default "#". The GetCommentLocation family uses only
        /// its first character when splitting comment text.
        /// </summary>
        public string DataFieldFlag
        {
            get { return _DataFieldFlag; }
            set { _DataFieldFlag = value; }
        }

        /// <summary>
        /// The first read without a loaded workbook creates an empty one of the current Format, for
        /// example after new NPOIExcelReport(ExcelFormat.Excel2007).
        /// </summary>
        public NPOI.SS.UserModel.IWorkbook Workbook
        {
            get
            {
                if (null == iworkbook)
                {
                    InitializeWorkbook(Format);
                }
                return iworkbook;
            }
        }

        /// <summary>
        /// 工作簿路径
        /// </summary>
        public string WorkbookFilePath
        {
            get { return _WorkbookFilePath; }
        }

        public IFormulaEvaluator FormulaEvaluator
        {
            get { return iFormulaEvaluator; }
        }

        /// <summary>
        /// Turning this on creates ReferencedWorkbookFilePaths if it doesn't exist yet. Turning it
        /// off keeps any existing list and its contents.
        /// </summary>
        public bool EnableReferencedWorkbook
        {
            get { return this.enableReferencedWorkbook; }
            set
            {
                this.enableReferencedWorkbook = value;

                if (this.EnableReferencedWorkbook && _ReferencedWorkbookFilePaths == null)
                {
                    _ReferencedWorkbookFilePaths = new List<string>();
                }
            }
        }

        public List<string> ReferencedWorkbookFilePaths
        {
            get { return _ReferencedWorkbookFilePaths; }
        }

        private ExcelFormat _Format = ExcelFormat.Excel2003;

        /// <summary>
        /// Format and Extension set each other. Setting Format fills Extension only while Extension
        /// is still null, and setting Extension recomputes Format. Trace for new
        /// NPOIExcelReport(Excel2007): Format becomes Excel2007; Extension is null, so it becomes
        /// ".xlsx", which sets Format to Excel2007 again; Extension now has a value, so the chain
        /// stops. After Extension has a value, later Format changes leave it unchanged.
        /// </summary>
        public ExcelFormat Format
        {
            get { return _Format; }
            private set
            {
                _Format = value;

                // 更改格式时修改后缀名，以便保存时自动保存为正确的格式。
                if (Extension == null)
                {
                    if (_Format == ExcelFormat.Excel2007)
                        Extension = EXCEL2007_EXTENSION;
                    else
                        Extension = EXCEL2003_EXTENSION;
                }
            }
        }

        string _Extension = null;

        /// <summary>
        /// Lowercase extension, either recorded from a template path or derived from Format. Its
        /// private setter also sets Format through ExtensionToExcelFormat, so an unknown extension
        /// such as ".csv" gives Excel2003.
        /// </summary>
        public string Extension
        {
            get { return _Extension; }
            private set
            {
                _Extension = value;

                Format = ExtensionToExcelFormat(_Extension);
            }
        }

        /// <summary>
        /// 计算公式函数的正则。纯文本公式前后用 # 分隔。
        /// </summary>
        public string TextFunctionPattern { get { return @"#(.*?)#"; } }


        public const string NORMALTEXTFUNCTION_GROUPNAME = "key";
        public const string NORMALTEXTFUNCTION_SHEET_ABBR_GROUPNAME = "sheetAbbr";
        public const string NORMALTEXTFUNCTION_SHEET_INDEX_GROUPNAME = "sheetIndex";
        public const string NORMALTEXTFUNCTION_CELL_GROUPNAME = "cell";

        /// <summary>
        /// Cache for NormalTextFunctionPattern, built on first use. It is static because the
        /// pattern depends only on constants.
        /// </summary>
        private static string _NormalTextFunctionPattern = null;

        /// <summary>
        /// 表名！单元格地址 引用正则表达式。组名：
        /// key, 地址字符串
        /// sheetAbbr, 工作表缩写
        /// sheetIndex, 重名工作表的序号
        /// cell, 单元格地址
        /// </summary>
        public static string NormalTextFunctionPattern
        {
            get
            {
                if (_NormalTextFunctionPattern == null)
                {
                    // With ControlChar '#' this matches macros such as #S2B3#. The parts are an
                    // optional R, optional digits, one uppercase sheet-abbreviation letter (S),
                    // optional sheet-index digits (2) and an uppercase cell address (B3). #AB1# is
                    // read as abbreviation A and cell B1. A bare #A1# doesn't match, because both
                    // an abbreviation letter and a column letter are required. Matching is
                    // case-sensitive.
                    _NormalTextFunctionPattern = string.Format(@"{0}(?<{1}>(R?)(\d*)(?<{2}>[A-Z])(?<{3}>\d*)(?<{4}>[A-Z]+\d+)){5}", ControlChar, NORMALTEXTFUNCTION_GROUPNAME, NORMALTEXTFUNCTION_SHEET_ABBR_GROUPNAME, NORMALTEXTFUNCTION_SHEET_INDEX_GROUPNAME, NORMALTEXTFUNCTION_CELL_GROUPNAME, ControlChar);
                }

                return _NormalTextFunctionPattern;
            }
        }

        /// <summary>
        /// 使用通配符的表名！单元格地址 引用正则表达式。
        /// 组名：key, 地址字符串
        /// </summary>
        public string UncertaintyNormalTextFunctionPattern
        {
            get
            {
                // Matches macros that have an extra C-plus-digits segment before the cell address.
                // In #S1C2A1#, S1 fills the letter-and-digits part, C2 the C segment and A1 the
                // address. Only the whole match is captured, in the key group.
                return string.Format(@"{0}(?<{1}>(R?)(\d*)([A-Z]\d*)(C\d+)([A-Z]+\d+)){2}", ControlChar, NORMALTEXTFUNCTION_GROUPNAME, ControlChar);
            }
        }

        /// <summary>
        /// 文本计算公式 —— 带转义编码前缀
        /// </summary>
        public string TextFunctionWithEscapeCharPattern
        {
            // Not anchored. IsMatch succeeds when any run of letters, digits, dots or '!' is
            // followed by the split character and at least one letter or digit, so a key such as
            // X:N2 qualifies. TryEvaluateExpression tests it only after the direct dictionary
            // lookup and both page patterns have failed.
            get { return @"([A-Z]|[a-z]|[0-9]|\.|!)+" + this.EscapeCodeAndKeySplitChar.ToString() + @"([A-Z]|[a-z]|[0-9])+"; }
        }

        /// <summary>
        /// 文本计算公式 —— 页码求值表达式
        /// </summary>
        public string PageIndexTextPattern
        {
            // Matches page-number macro bodies: PI, an optional H (hide the number), an optional
            // split character, and optional letters or digits naming a page group. Examples are
            // PI, PIH and PI:S1. TryEvaluateExpression wraps it in ^...$; SetPageCount uses it
            // unanchored.
            get { return @"PI(?<hide>H)?" + string.Format(@"({0})?(?<pageGroup>[A-Z]|[a-z]|[0-9])*", this.EscapeCodeAndKeySplitChar); }
        }

        /// <summary>
        /// 文本计算公式 —— 页数求值表达式
        /// </summary>
        public string PageCountTextPattern
        {
            // Same shape as PageIndexTextPattern but with PC, for the total page count.
            // SetPageCount tests this pattern before the PI one.
            get { return @"PC(?<hide>H)?" + string.Format(@"({0})?(?<pageGroup>[A-Z]|[a-z]|[0-9])*", this.EscapeCodeAndKeySplitChar); }
        }

        /// <summary>
        /// Text written for an empty value when a macro starts with R (row mode). For example,
        /// #RTEMP# with an empty TEMP becomes "/".
        /// </summary>
        private string _EmptyFillChar = "/";
        public string EmptyFillChar
        {
            get { return _EmptyFillChar; }
            set { _EmptyFillChar = value; }
        }

        /// <summary>
        /// Computed once and cached in _IsConST. It reads key CN in section Product of
        /// Configs\SysProfile.dll, beside the executing assembly, through INIFile.ReadINIValue, and
        /// is true only when that text equals "100". When true, string writes and ConvertToDicts
        /// replace °C and °F with the single characters ℃ and ℉.
        /// </summary>
        public static bool IsConST
        {
            get
            {
                if (!_IsConST.HasValue)
                {
                    string SysProfilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Configs\\SysProfile.dll";
                    string ConnectionStr = INIFile.ReadINIValue(SysProfilePath, "Product", "CN");
                    if (ConnectionStr == "100")
                        _IsConST = true;
                    else
                        _IsConST = false;

                }

                return _IsConST.Value;
            }
        }

        /// <summary>
        /// Taken from the current thread culture when the instance is created. Later culture
        /// changes don't reach an existing instance unless this property is set.
        /// </summary>
        private DateTimeFormatInfo datetimeCultureFormat = DateTimeFormatInfo.CurrentInfo;

        public DateTimeFormatInfo DatetimeCultureFormat
        {
            get { return datetimeCultureFormat; }
            set { datetimeCultureFormat = value; }
        }

        public string DefualtDatetimeFormat
        {
            // Built from the culture's date separator: "/" gives yyyy/MM/dd and "-" gives
            // yyyy-MM-dd. Used for DateTime values in direct macro lookups and in
            // GetDictionaryValue.
            get { return string.Format("yyyy{0}MM{0}dd", datetimeCultureFormat.DateSeparator); }
        }

        private char mCompart = '|';
        private string _DataFieldFlag = "#";
        private static bool? _IsConST = null;

        /// <summary>
        /// Passed to the HSSFWorkbook constructor when an .xls stream is read with an explicit
        /// Excel2003 format. The other loading paths ignore it.
        /// </summary>
        public bool IsExcel2003PreserveNodes { get; set; } = false;

        public NPOIExcelReport() { }

        /// <summary>
        /// Records the format only. The workbook itself is created on the first read of Workbook.
        /// </summary>
        public NPOIExcelReport(ExcelFormat format)
            : this()
        {
            Format = format;
        }

        /// <summary>
        /// Loads the template file immediately, choosing HSSF or XSSF from its extension.
        /// </summary>
        public NPOIExcelReport(string fileName)
            : this()
        {
            InitializeWorkbook(fileName);
        }

        /// <summary>
        /// Goes through GetOrCreateSheet, so an unknown name adds an empty sheet to the workbook
        /// and returns that sheet's LastRowNum, the 0-based index of the last row.
        /// </summary>
        public int GetSheetLastRowNumber(string sheetName)
        {
            ISheet sheet1 = GetOrCreateSheet(sheetName);

            return sheet1.LastRowNum;
        }

        /// <summary>
        /// Creates a blank workbook and sets document properties: a fixed company name and subject
        /// for HSSF, or a subject and the current creation time for XSSF. Format is set after the
        /// workbook exists, and then a new evaluator replaces any earlier one.
        /// </summary>
        public void InitializeWorkbook(ExcelFormat excelFormat)
        {
            if (ExcelFormat.Excel2003 == excelFormat)
            {
                iworkbook = new HSSFWorkbook();

                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "Telveria";
                (iworkbook as HSSFWorkbook).DocumentSummaryInformation = dsi;

                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Subject = "Certificate";
                (iworkbook as HSSFWorkbook).SummaryInformation = si;
            }
            else
            {
                iworkbook = new XSSFWorkbook();
                POIXMLProperties xmlProperties = (iworkbook as XSSFWorkbook).GetProperties();
                xmlProperties.CoreProperties.Subject = "Certificate";
                xmlProperties.CoreProperties.Created = DateTime.Now;
            }

            Format = excelFormat;
            iFormulaEvaluator = WorkbookFactory.CreateFormulaEvaluator(iworkbook);
            // With IgnoreMissingWorkbooks on, formulas that reference external workbooks not set
            // up for the evaluator use their cached results instead of failing evaluation.
            FormulaEvaluator.IgnoreMissingWorkbooks = true;
        }

        /// <summary>
        /// Chooses the format from the extension only. For report.XLSM, ".XLSM" is lowercased to
        /// ".xlsm", which gives Excel2007.
        /// </summary>
        public void InitializeWorkbook(string templateFileName)
        {
            ExcelFormat excelFormat = GetExcelFormat(templateFileName);

            InitializeWorkbook(templateFileName, excelFormat);
        }

        public void InitializeWorkbook(string templateFileName, ExcelFormat excelFormat)
        {
            // The path and extension are recorded before reading. The Extension setter sets Format
            // as well, and the stream overload then sets Format again from excelFormat.
            _WorkbookFilePath = templateFileName;
            Extension = Path.GetExtension(templateFileName).ToLower();

            // Read access with FileShare.ReadWrite lets the template open while another process
            // has it open for writing. The stream is closed once NPOI has read it.
            using (Stream fileStream = new FileStream(templateFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                InitializeWorkbook(fileStream, excelFormat);
            }
        }

        /// <summary>
        /// 使用指定的值初始化或重新初始化 Excel 工作簿。
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="excelFormat"></param>
        public void InitializeWorkbook(Stream stream, ExcelFormat excelFormat)
        {
            // The caller's excelFormat alone decides which parser reads the stream; the content
            // isn't inspected. For HSSF, new property sets replace any the file already had.
            if (ExcelFormat.Excel2003 == excelFormat)
            {
                iworkbook = new HSSFWorkbook(stream, IsExcel2003PreserveNodes);

                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "Telveria";
                (iworkbook as HSSFWorkbook).DocumentSummaryInformation = dsi;

                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Subject = "Certificate";
                (iworkbook as HSSFWorkbook).SummaryInformation = si;
            }
            else
            {
                iworkbook = new XSSFWorkbook(stream);

                POIXMLProperties xmlProperties = (iworkbook as XSSFWorkbook).GetProperties();
                xmlProperties.CoreProperties.Subject = "Certificate";
                xmlProperties.CoreProperties.Created = DateTime.Now;
            }

            Format = excelFormat;
            iFormulaEvaluator = WorkbookFactory.CreateFormulaEvaluator(iworkbook);
            iFormulaEvaluator.IgnoreMissingWorkbooks = true;
        }

        public void InitializeWorkbook(Stream stream)
        {
            // WorkbookFactory.Create detects the format from the content; anything that isn't HSSF
            // or XSSF is treated as Excel2003. Extension isn't touched here, so if it is still
            // null the Format setter fills it from the detected format.
            iworkbook = WorkbookFactory.Create(stream);

            ExcelFormat excelFormat;
            if (iworkbook is HSSFWorkbook)
            {
                excelFormat = ExcelFormat.Excel2003;
            }
            else if (iworkbook is XSSFWorkbook)
            {
                excelFormat = ExcelFormat.Excel2007;
            }
            else
            {
                excelFormat = ExcelFormat.Excel2003;
            }
            Format = excelFormat;
            iFormulaEvaluator = WorkbookFactory.CreateFormulaEvaluator(iworkbook);
            iFormulaEvaluator.IgnoreMissingWorkbooks = true;
        }

        public static ExcelFormat GetExcelFormat(string exelFilePath)
        {
            string extension = Path.GetExtension(exelFilePath);
            ExcelFormat excelFormat = ExtensionToExcelFormat(extension);

            return excelFormat;
        }

        /// <summary>
        /// A null extension throws on ToLower. A file name without an extension gives "" from
        /// Path.GetExtension, which maps to Excel2003.
        /// </summary>
        public static ExcelFormat ExtensionToExcelFormat(string workbookExtension)
        {
            string extension = workbookExtension.ToLower();
            ExcelFormat excelFormat;
            if (!SupportedCertificateExtensionExcelFormats.TryGetValue(extension, out excelFormat))
            {
                excelFormat = ExcelFormat.Excel2003;
            }
            return excelFormat;
        }

        /// <summary>
        /// 按位置设置工作表中的值。
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="data">上下文</param>
        public bool SetData(List<NPOIValue> data, string sheetName)
        {
            // Null or empty input returns true without touching the workbook. The sheet is looked
            // up but never created, so a missing sheet returns false. Each value goes to its own
            // Row and Column, creating the row and cell as needed. The NPOIValue overload of
            // SetCellValue leaves the cell unchanged for null or empty-string values.
            if (data == null || data.Count == 0)
                return true;

            ISheet sheet1 = Workbook.GetSheet(sheetName);
            if (null == sheet1)
                return false;

            for (int i = 0; i < data.Count; i++)
            {
                NPOIValue value = data[i];

                IRow row = GetOrCreateRow(sheet1, value.Row);
                ICell cell = GetOrCreateColumn(row, value.Column);
                SetCellValue(cell, value);
            }
            return true;
        }

        /// <summary>
        /// Each value names its own sheet. Values whose sheet doesn't exist are skipped, and the
        /// method returns true in every case.
        /// </summary>
        public bool SetData(List<NPOIValue> data)
        {
            if (data == null || data.Count == 0)
                return true;

            for (int i = 0; i < data.Count; i++)
            {
                NPOIValue value = data[i];

                ISheet sheet1 = Workbook.GetSheet(value.SheetName);
                if (sheet1 == null)
                    continue;

                IRow row = GetOrCreateRow(sheet1, value.Row);
                ICell cell = GetOrCreateColumn(row, value.Column);
                SetCellValue(cell, value);
            }
            return true;
        }

        /// <summary>
        /// Replaces whole-cell placeholders on one sheet. With DataFieldFlag "#", a cell holding
        /// "#Temp#" gives the key "Temp". A matching entry is written with its own type, and a
        /// missing key writes "---". A placeholder mixed with other text is not touched. The sheet
        /// is created if it doesn't exist.
        /// </summary>
        public bool SetDictionaryData(Dictionary<string, NPOIValue> data, string sheetName)
        {
            ISheet sheet1 = GetOrCreateSheet(sheetName);
            if (null == sheet1)
                return false;

            int rowCount = sheet1.LastRowNum;

            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = sheet1.GetRow(currentRow);

                if (null == row)
                    continue;

                // LastCellNum is one past the last cell index, so the final iteration finds no
                // cell and the null check skips it.
                for (int currentColumn = row.FirstCellNum; currentColumn <= row.LastCellNum; currentColumn++)
                {
                    ICell cell = row.GetCell(currentColumn);
                    if (null == cell)
                        continue;

                    if (cell.CellType == CellType.String && !string.IsNullOrEmpty(cell.StringCellValue))
                    {
                        // The length check rejects a lone flag such as "#", which would otherwise
                        // both start and end with it. "##" passes and gives an empty key.
                        if (cell.StringCellValue.Length >= DataFieldFlag.Length * 2 && cell.StringCellValue.StartsWith(DataFieldFlag) && cell.StringCellValue.EndsWith(DataFieldFlag))
                        {
                            string key = cell.StringCellValue.Substring(DataFieldFlag.Length, cell.StringCellValue.Length - DataFieldFlag.Length * 2);

                            // 找到了数据中有的 Key，设置单元格的值。
                            if (data.ContainsKey(key))
                            {
                                SetCellValue(cell, data[key]);
                            }
                            else
                            {
                                cell.SetCellValue("---");
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 根据指定的位置更新工作表单元格值。
        /// </summary>
        /// <param name="data">源数据。</param>
        public bool SetDataByLocation(List<NPOIValue> data)
        {
            // Values without a sheet name, or with Row or Column equal to -1, have no location and
            // are skipped. The target sheet is created when missing.
            for (int i = 0; i < data.Count; i++)
            {
                NPOIValue value = data[i];

                if (string.IsNullOrEmpty(value.SheetName) || value.Row == -1 || value.Column == -1)
                    continue;

                ISheet sheet1 = GetOrCreateSheet(value.SheetName);
                if (null == sheet1)
                    return false;

                if (data == null || data.Count == 0)
                    return true;

                IRow row = GetOrCreateRow(sheet1, value.Row);
                ICell cell = GetOrCreateColumn(row, value.Column);
                SetCellValue(cell, value);
            }
            return true;
        }

        /// <summary>
        /// 根据指定的关键字设置工作表单元格。
        /// </summary>
        /// <param name="data">源数据。</param>
        public bool SetDataByKey(List<NPOIValue> data)
        {
            // 获取可计算的工作表。
            List<string> sheetNames = GetSheetNamesWithState(0);

            // Only sheets that are neither hidden nor very hidden are filled (state 0 of
            // GetSheetNamesWithState). The dictionary is built once for all sheets. The per-sheet
            // result doesn't affect the return value, which is always true.
            Dictionary<object, object> dataDictionary = Convert(data);

            foreach (string sheetName in sheetNames)
            {
                if (!SetDataByKey(dataDictionary, sheetName))
                {
                    // 含有无法解析的值的工作表
                }
                else
                {

                }
            }

            return true;
        }

        /// <summary>
        /// 根据指定的关键字设置工作表单元格。
        /// </summary>
        /// <param name="data">源数据。</param>
        public bool SetDataByKey(List<NPOIValue> data, System.Collections.Generic.Dictionary<object, object> dics)
        {
            // 获取可计算的工作表。
            List<string> sheetNames = GetSheetNamesWithState(0);

            // Extra entries are added with Dictionary.Add, so a key in dics that Convert already
            // produced throws ArgumentException; the extra keys must differ from the generated
            // ones. Extra entries also skip Convert's second-pass macro resolution.
            System.Collections.Generic.Dictionary<object, object> dataDictionary = this.Convert(data);

            dics.All(t =>
            {
                dataDictionary.Add(t.Key, t.Value);
                return true;
            });

            foreach (string sheetName in sheetNames)
            {
                if (!SetDataByKey(dataDictionary, sheetName))
                {
                    // 含有无法解析的值的工作表
                }
                else
                {

                }
            }
            bool success = true;
            return success;
        }

        /// <summary>
        /// Builds a new dictionary through Convert for a single sheet. Callers that fill several
        /// sheets save work with the list overloads, which convert once.
        /// </summary>
        public bool SetDataByKey(List<NPOIValue> data, string sheetName)
        {
            System.Collections.Generic.Dictionary<object, object> dataDictionary = this.Convert(data);
            return SetDataByKey(dataDictionary, sheetName);
        }

        /// <summary>
        /// Rewrites each string cell longer than two characters through ParseTextFunction; the
        /// shortest possible macro is #x#. A cell is written back only when its text changed, so
        /// cells without macros keep their type and content. If evaluation throws,
        /// ParseTextFunction returns "", which differs from the original and so empties the cell.
        /// </summary>
        public bool SetDataByKey(Dictionary<object, object> data, string sheetName)
        {
            ISheet sheet1 = GetOrCreateSheet(sheetName);
            if (null == sheet1)
                return false;

            int rowCount = sheet1.LastRowNum;

            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = sheet1.GetRow(currentRow);
                // Rows with no cells report FirstCellNum and LastCellNum as -1 and are skipped.
                if (row == null || row.FirstCellNum < 0 || row.LastCellNum < 0)
                    continue;

                int cellCount = row.FirstCellNum;

                while (cellCount <= row.LastCellNum)
                {
                    ICell cell = row.GetCell(cellCount);
                    if (null == cell)
                    {
                        cellCount++;
                        continue;
                    }

                    // 对字符串值，解析文本宏。
                    if (cell.CellType == CellType.String && !string.IsNullOrEmpty(cell.StringCellValue) && cell.StringCellValue.Length > 2)
                    {
                        string text = ParseTextFunction(data, cell.StringCellValue);
                        if (text != cell.StringCellValue)
                            SetCellValue(cell, text);
                    }

                    cellCount++;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects every cell-address macro (NormalTextFunctionPattern) in input into a list. The
        /// out list stays null when there are none.
        /// </summary>
        public static bool TryMatchesTextFunction(string input, out List<Match> matchedTextFunctions)
        {
            bool tryMatchesTextFunction = false;
            matchedTextFunctions = null;
            MatchCollection matches = Regex.Matches(input, NormalTextFunctionPattern);
            if (matches.Count > 0)
            {
                tryMatchesTextFunction = true;
                matchedTextFunctions = new List<Match>();
                foreach (Match match in matches)
                {
                    matchedTextFunctions.Add(match);
                }
            }
            return tryMatchesTextFunction;
        }

        /// <summary>
        /// 解析一串字符串中的文本求值表达式。
        /// </summary>
        /// <param name="data">数据环境。</param>
        /// <param name="text">文本。</param>
        /// <returns></returns>
        public string ParseTextFunction(Dictionary<object, object> data, string text)
        {
            // Returns the evaluated text, or the input unchanged when no macro was evaluated.
            // Returns "" when evaluation throws, for example on a missing key in an M-function
            // list or an unparsable rounding digit.
            try
            {
                string evaluatedResult;
                if (!TryEvaluateExpression(data, text, out evaluatedResult))
                {
                    evaluatedResult = text;
                }
                return evaluatedResult;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 解析计算表达式。文本宏的格式为 # 文本宏 #
        /// </summary>
        /// <param name="dataFileds"></param>
        /// <param name="originalExpression"></param>
        /// <param name="evaluatedResult">解析后的字符串。</param>
        /// <returns>是否对传入的表达式进行了计算。</returns>
        public bool TryEvaluateExpression(Dictionary<object, object> dataFileds, string originalExpression, out string evaluatedResult)
        {
            // Null or whitespace input returns false with a null result, and ParseTextFunction
            // then keeps the original text.
            bool tryEvaluateExpression = false;
            evaluatedResult = null;
            if (string.IsNullOrWhiteSpace(originalExpression))
            {
                return tryEvaluateExpression;
            }
            string emptyFillChar = EmptyFillChar;

            // Each #...# run is matched non-greedily, so "a#K1#b#K2#" gives #K1# and #K2#.
            // Replacement uses String.Replace on the whole text. Every copy of an identical macro
            // is therefore replaced when the first one is processed, and later copies find nothing
            // left to replace.
            MatchCollection Matches = System.Text.RegularExpressions.Regex.Matches(originalExpression, this.TextFunctionPattern);
            string resultText = originalExpression;
            for (int i = 0; i < Matches.Count; i++)
            {
                // The key is the text between the delimiters, uppercased: #rTemp# gives "RTEMP".
                // Only dictionary keys stored in uppercase can match.
                string strKey = Matches[i].Value.Substring(1, Matches[i].Length - 2).ToUpper();

                // A leading R turns on row mode, in which an empty result becomes EmptyFillChar
                // instead of "". The R is removed from every key that starts with it, so #RTEMP#
                // and #TEMP# both look up TEMP.
                bool isRow = strKey.StartsWith("R");
                if (isRow)
                    strKey = strKey.Substring(1);

                object dictObj = null;
                // On a direct hit, null or whitespace values remove the macro (or fill it in row
                // mode). DateTime values are written in DefualtDatetimeFormat, and anything else
                // uses ToString.
                if (dataFileds.TryGetValue(strKey, out dictObj))
                {
                    string strValue = dictObj == null ? string.Empty : dictObj.ToString();
                    if (dictObj == null || string.IsNullOrWhiteSpace(strValue))
                    {
                        // 空值用指定符号填充。
                        resultText = resultText.Replace(Matches[i].Value, isRow ? emptyFillChar : string.Empty);
                    }
                    else
                    {
                        // 将日期类型，转换成标准化字符串。
                        if (dictObj is DateTime)
                        {
                            strValue = ((DateTime)dictObj).ToString(DefualtDatetimeFormat);
                        }
                        // 如果常规 Key，替换公式为字段值
                        resultText = resultText.Replace(Matches[i].Value, strValue);
                    }
                    // A direct hit counts as evaluated even when the value was empty. The page
                    // macros tested next are also reported as evaluated but stay in the text
                    // unchanged, so SetPageCount can find and number them later.
                    tryEvaluateExpression = true;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(strKey, "^(?:" + PageIndexTextPattern + ")$"))
                {
                    // 页码
                    tryEvaluateExpression = true;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(strKey, "^(?:" + PageCountTextPattern + ")$"))
                {
                    // 页数
                    tryEvaluateExpression = true;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(strKey, TextFunctionWithEscapeCharPattern))
                {
                    // 表达式
                    string[] strTemp = strKey.Split(this.EscapeCodeAndKeySplitChar);

                    // The pattern requires the split character, so strTemp has at least two parts;
                    // any parts after a second split character are ignored. Because strKey was
                    // uppercased, the format letters arrive in uppercase.
                    KeyValueData<string, string> keyValueData = new KeyValueData<string, string>(strTemp[0], strTemp[1]);

                    string str = string.Empty;

                    // An empty format leaves str empty, which removes the macro (or fills it in
                    // row mode).
                    if (keyValueData.Format.Length > 0)
                    {
                        // The first format character selects the function. The second character,
                        // or for A and R the rest of the format, selects its style.
                        switch (keyValueData.Format.Substring(0, 1).ToString().ToUpper())
                        {
                            // D formats a date. A DateTime value is used directly; other values
                            // are parsed with DateTime.TryParse. Text that doesn't parse is
                            // written as it is, and a missing key gives "".
                            case "D":
                                String style = "";
                                if (keyValueData.Format.Length > 1)
                                    style = keyValueData.Format.Substring(1, 1);

                                object dateTimeObj = GetDictionaryValueObject(dataFileds, keyValueData.Key);
                                DateTime dateTime = DateTime.MinValue;
                                bool isDateTime = true;
                                if (dateTimeObj is DateTime)
                                {
                                    dateTime = (DateTime)dateTimeObj;
                                }
                                else if (!DateTime.TryParse(dateTimeObj.ToString(), out dateTime))
                                {
                                    str = dateTimeObj.ToString();
                                    isDateTime = false;
                                }

                                if (isDateTime)
                                {
                                    try
                                    {
                                        // Styles: Y is the year; M and D are the two-digit month
                                        // and day (month 3 gives "03"); Z joins year, month and
                                        // day with 年, 月 and 日 without padding. A is the culture's
                                        // short date, or yyyy/MM/dd when the third format
                                        // character is 2, with '/' becoming the culture's
                                        // separator. B is the long date, F the full date and time,
                                        // T the long time. Any other style gives the current
                                        // culture's short date.
                                        if (style == "Y")
                                        {
                                            str = dateTime.Year.ToString();
                                        }
                                        else if (style == "M")
                                        {
                                            str = dateTime.Month.ToString("D2");
                                        }
                                        else if (style == "D")
                                        {
                                            str = dateTime.Day.ToString("D2");
                                        }
                                        else if (style == "Z")
                                        {
                                            str = dateTime.Year + "年" + dateTime.Month + "月" + dateTime.Day + "日";
                                        }
                                        else if (style == "A") //年月日
                                        {
                                            str = dateTime.ToString("d", this.DatetimeCultureFormat);
                                            if (keyValueData.Format.Length > 2)
                                                if (keyValueData.Format.Substring(2, 1) == "2")
                                                    str = dateTime.ToString("yyyy/MM/dd", this.DatetimeCultureFormat);
                                        }
                                        else if (style == "B")
                                        {
                                            str = dateTime.ToString("D", this.DatetimeCultureFormat);
                                        }
                                        else if (style == "F")
                                        {
                                            str = dateTime.ToString("F", this.DatetimeCultureFormat);
                                        }
                                        else if (style == "T")
                                        {
                                            str = dateTime.ToString("T", this.DatetimeCultureFormat);
                                        }
                                        else
                                        {
                                            str = dateTime.ToShortDateString();
                                        }
                                    }
                                    catch
                                    {
                                        str = dateTimeObj.ToString();
                                    }
                                }
                                break;
                            // N reformats a number while keeping the decimal count of its text.
                            // "-1.250" has three decimals, so style A gives
                            // DecimalDigitsRound.Round(1.25, 3), S gives the same with a ± prefix,
                            // and P adds a + prefix for positive values only. Text that doesn't
                            // parse, zero or negative values under P, and other styles keep the
                            // original text.
                            case "N":
                                //数字格式函数处理
                                string style1 = "";
                                if (keyValueData.Format.Length > 1)
                                    style1 = keyValueData.Format.Substring(1, 1);
                                str = GetDictionaryValue(dataFileds, keyValueData.Key);
                                if (str.Trim() != "")
                                {
                                    double temp = 0;
                                    if (!double.TryParse(str, out temp))
                                    {
                                        break;
                                    }
                                    int decimalDigits = 0;

                                    if (str.Contains('.'))
                                    {
                                        decimalDigits = str.Length - str.IndexOf('.') - 1;
                                    }

                                    if (style1 == "A") //输出绝对值
                                    {
                                        str = (DecimalDigitsRound.Round(Math.Abs(temp), decimalDigits));
                                    }
                                    else if (style1 == "S") //±
                                    {
                                        str = "±" + (DecimalDigitsRound.Round(Math.Abs(temp), decimalDigits));
                                    }
                                    else if (style1 == "P") //正号"+"
                                    {
                                        if (temp > 0)
                                        {
                                            str = "+" + DecimalDigitsRound.Round(temp, decimalDigits);
                                        }
                                    }
                                    else //常规小数位处理
                                    {
                                    }
                                }
                                break;
                            case "M":
                                //集合函数：平均值、最大值、最小值
                                string style2 = "";
                                if (keyValueData.Format.Length > 1)
                                {
                                    style2 = keyValueData.Format.Substring(1, 1);
                                }

                                string[] strs = keyValueData.Key.Split(this.Compart);
                                if (style2 == "A") //平均值
                                {
                                    str = GetAverage(dataFileds, strs, t => t);
                                }
                                else if (style2 == "B") //绝对平均值
                                {
                                    str = GetAverage(dataFileds, strs, t => Math.Abs(t));
                                }
                                else if (style2 == "M")//取集合中最大的,取到带有正负号的值
                                {
                                    str = GetExtremum(dataFileds, strs, (a, b) => a > b);
                                }
                                else if (style2 == "I")//取集合中最小的,取到带有正负号的值
                                {
                                    str = GetExtremum(dataFileds, strs, (a, b) => a < b);
                                }
                                else if (style2 == "N")//取集合中绝对值最大的,取带有正负号的值
                                {
                                    str = GetExtremum(dataFileds, strs, (a, b) => Math.Abs(a) > Math.Abs(b), false);
                                }
                                else if (style2 == "J")//取集合中绝对值最小的,取带有正负号的值
                                {
                                    str = GetExtremum(dataFileds, strs, (a, b) => Math.Abs(a) < Math.Abs(b), false);
                                }
                                else if (style2 == "P")//取集合中绝对值最大的,取绝对值
                                {
                                    str = GetExtremum(dataFileds, strs, (a, b) => Math.Abs(a) > Math.Abs(b), true);
                                }
                                else if (style2 == "K")//取集合中绝对值最小的,取绝对值
                                {
                                    str = GetExtremum(dataFileds, strs, (a, b) => Math.Abs(a) < Math.Abs(b), true);
                                }


                                break;
                            // A picks one item from a list value; the rest of the format is a
                            // 1-based position. With value "1.2|3.4|5.6" and format A2 the result
                            // is "3.4". The list is split on '┊' when the value contains it,
                            // otherwise on '|'. A position past the end gives null. A non-numeric
                            // or zero position throws inside the try and leaves str empty. Both
                            // cases remove the macro or fill it in row mode.
                            case "A":
                                string style3 = "";
                                if (keyValueData.Format.Length > 1)
                                    style3 = keyValueData.Format.Substring(1, keyValueData.Format.Length - 1);

                                string s1 = GetDictionaryValue(dataFileds, keyValueData.Key);
                                if (s1.Trim() != "")
                                {
                                    try
                                    {
                                        char splitChar = s1.Contains(TABCHARACTER) ? TABCHARACTER : SEPARATOR;
                                        string[] s = s1.Split(splitChar);
                                        if (s == null || s.Count() == 0)
                                            break;
                                        int actualIndex = 0;
                                        int.TryParse(style3, out actualIndex);

                                        if (actualIndex - 1 < s.Count())
                                            str = s[actualIndex - 1];
                                        else
                                            str = null;
                                    }
                                    catch
                                    {
                                    }
                                }
                                break;
                            // R rounds a number to a digit count taken from the format. R2 rounds
                            // to 2 decimals. R(KEY) reads the count from the dictionary by turning
                            // the parentheses into DataFieldFlag and evaluating #KEY#. Only a
                            // single digit or a parenthesised key is accepted; any other format
                            // leaves str empty.
                            case "R":
                                string style4 = "";
                                if (keyValueData.Format.Length > 1)
                                    style4 = keyValueData.Format.Substring(1);

                                string s2 = GetDictionaryValue(dataFileds, keyValueData.Key);
                                if (s2.Trim() != "")
                                {
                                    int decimalDigits = 0;
                                    string dataDigits = "";
                                    // RL and RM round only under a condition, with the count after
                                    // the two letters, as in RL3. RL rounds only when the value
                                    // has fewer decimals than the target, as reported by
                                    // DecimalDigitsRound.GetDataDigits. RM rounds only when it has
                                    // more. Otherwise the original text is kept.
                                    if (style4.StartsWith("L") || style4.StartsWith("M"))
                                    {
                                        dataDigits = keyValueData.Format.Substring(2);

                                        if (dataDigits.Length == 1)
                                        {
                                            decimalDigits = int.Parse(dataDigits);
                                        }
                                        else if (dataDigits.Length > 1 && dataDigits.StartsWith("(") && dataDigits.EndsWith(")"))
                                        {
                                            decimalDigits = int.Parse(this.ParseTextFunction(dataFileds, dataDigits.Replace("(", DataFieldFlag).Replace(")", DataFieldFlag)));
                                        }
                                        else
                                        {
                                            break;
                                        }

                                        int originalDecimalDigits = DecimalDigitsRound.GetDataDigits(double.Parse(s2));
                                        if ((style4.StartsWith("L") && originalDecimalDigits < decimalDigits)
                                            || (style4.StartsWith("M") && originalDecimalDigits > decimalDigits))
                                        {
                                            str = DecimalDigitsRound.Round(double.Parse(s2), decimalDigits);
                                        }
                                        else
                                        {
                                            str = s2;
                                        }
                                        break;
                                    }

                                    if (style4.Length == 1)
                                    {
                                        decimalDigits = int.Parse(style4);
                                    }
                                    else if (style4.Length > 1 && style4.StartsWith("(") && style4.EndsWith(")"))
                                    {
                                        decimalDigits = int.Parse(this.ParseTextFunction(dataFileds, style4.Replace("(", DataFieldFlag).Replace(")", DataFieldFlag)));
                                    }
                                    else
                                    {
                                        break;
                                    }

                                    str = DecimalDigitsRound.Round(double.Parse(s2), decimalDigits);
                                }
                                break;
                            // Any other leading letter reads the key's value as plain text.
                            default:
                                str = GetDictionaryValue(dataFileds, keyValueData.Key);
                                break;
                        }
                    }

                    // In row mode an empty result becomes EmptyFillChar. Otherwise a null result
                    // makes String.Replace delete the macro.
                    if (string.IsNullOrWhiteSpace(str) && isRow)
                        str = emptyFillChar;

                    resultText = resultText.Replace(Matches[i].Value, str);
                    tryEvaluateExpression = true;
                }
                else
                {
                    // A key that matched no dictionary entry, page pattern or function is removed
                    // (or filled) when it has the shape of a cell-address reference, plain or with
                    // a C segment, because that reference didn't resolve. Other unrecognised
                    // macros stay in the text and don't count as evaluated.
                    if (System.Text.RegularExpressions.Regex.IsMatch(Matches[i].Value, NormalTextFunctionPattern))
                    {
                        // 单元格地址引用，去除文本宏。
                        resultText = resultText.Replace(Matches[i].Value, isRow ? emptyFillChar : string.Empty);
                        tryEvaluateExpression = true;
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(Matches[i].Value, UncertaintyNormalTextFunctionPattern))
                    {
                        // 单元格地址引用，去除文本宏。
                        resultText = resultText.Replace(Matches[i].Value, isRow ? emptyFillChar : string.Empty);
                        tryEvaluateExpression = true;
                    }
                }
            }

            evaluatedResult = resultText;

            // True when at least one macro was replaced or recognised; evaluatedResult then holds
            // the rewritten text.
            return tryEvaluateExpression;
        }

        /// <summary>
        /// Averages func(value) over the keys whose text parses as a double, rounding to the
        /// largest decimal count seen. Example: "1.5", "2.25" and "x" give a sum of 3.75 over 2
        /// values and a mean of 1.875, which DecimalDigitsRound.Round rounds to 2 decimals. Every
        /// key must exist in the dictionary. If no value parses, the count is 0 and the mean is
        /// NaN.
        /// </summary>
        private string GetAverage(Dictionary<object, object> dataFileds, string[] keys, Func<double, double> func)
        {
            double sum = 0;
            // Average 使用原数据中的最大小数位数。
            int maxDecimals = 0;
            int validCount = 0;
            for (int i = 0; i < keys.Length; i++)
            {
                string s = dataFileds[keys[i]].ToString();
                double d;
                if (double.TryParse(s, out d))
                {
                    sum += func(d);
                    validCount++;

                    if (s.Contains('.'))
                    {
                        var decimalsCount = s.Length - s.IndexOf('.') - 1;
                        if (decimalsCount > maxDecimals)
                        {
                            maxDecimals = decimalsCount;
                        }
                    }
                }
            }


            double average = sum / validCount;

            return DecimalDigitsRound.Round(average, maxDecimals);
        }

        /// <summary>
        /// 从字典源中查找目标集合中的极值。
        /// </summary>
        /// <param name="dataFileds">字典源。</param>
        /// <param name="keys">目标键数组。</param>
        /// <param name="func">判断逻辑。</param>
        /// <param name="absoluteResult">返回的值是否取绝对值。</param>
        /// <returns></returns>
        private string GetExtremum(Dictionary<object, object> dataFileds, string[] keys, Func<double, double, bool> func, bool absoluteResult = false)
        {
            // Keeps the first parsable value, then replaces it whenever func(candidate, current)
            // is true, so ties keep the earlier key. The original text is returned, with its sign
            // and trailing zeros. For "-3.50" and "2", the greater-absolute-value test returns
            // "-3.50"; with absoluteResult it returns DecimalDigitsRound.Round(3.5, 2). With no
            // parsable value the result is "".
            string result = string.Empty;
            double resultD = double.NaN;
            bool hasExtremum = false;

            for (int i = 0; i < keys.Length; i++)
            {
                string temp = dataFileds[keys[i]].ToString();
                double d;
                if (double.TryParse(temp, out d))
                {
                    if (!hasExtremum || func(d, resultD))
                    {
                        result = temp;
                        resultD = d;
                        hasExtremum = true;
                    }
                }
            }

            if (absoluteResult && !double.IsNaN(resultD))
            {
                int decimalsCound = result.Contains('.') ? result.Length - result.IndexOf('.') - 1 : 0;
                result = DecimalDigitsRound.Round(Math.Abs(double.Parse(result)), decimalsCound);
            }

            return result;
        }

        /// <summary>
        /// 解析一串字符串中的文本求值表达式。
        /// </summary>
        /// <param name="data">数据环境。</param>
        /// <param name="text">文本。</param>
        /// <returns></returns>
        public string ParseTextFunction(List<NPOIValue> data, string text)
        {
            // Builds the dictionary with Convert on every call. For many texts, convert once and
            // use the dictionary overload.
            Dictionary<object, object> dictionary = Convert(data);
            return ParseTextFunction(dictionary, text);
        }

        /// <summary>
        /// Missing keys and null values both give "". DateTime values use DefualtDatetimeFormat, so
        /// they print the same way as in direct macro lookups.
        /// </summary>
        private string GetDictionaryValue(Dictionary<object, object> gData, object key)
        {
            if (gData.ContainsKey(key))
            {
                object obj = gData[key];
                if (obj != null)
                {
                    if (obj is DateTime)
                    {
                        return ((DateTime)obj).ToString(this.DefualtDatetimeFormat);
                    }
                    else
                        return obj.ToString();
                }
                else
                {
                    return "";
                }
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Like GetDictionaryValue, but returns the original object so the D function can use a
        /// DateTime directly. Missing keys and null values both become "", never null.
        /// </summary>
        private object GetDictionaryValueObject(Dictionary<object, object> gData, object key)
        {
            if (gData.ContainsKey(key))
            {
                object obj = gData[key];
                if (obj != null)
                    return obj;
                else
                    return "";
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 创建以 A1 和 二次地址分隔符为键，并以值为值的表达式解析环境。
        /// </summary>
        /// <param name="npoiValues"></param>
        /// <returns></returns>
        public static Dictionary<object, object> CreateKeyNpoiValueDictionary(IEnumerable<NPOIValue> npoiValues)
        {
            // Static version of Convert's first pass, without the second-pass macro resolution.
            // Direct values are stored under their own key, and the first one wins. Cell values
            // are stored twice: under their uppercased cell name, and under the name rebuilt with
            // a short sheet abbreviation. For these keys the last value wins, so equal addresses
            // on different sheets overwrite each other in the plain form.
            Dictionary<object, object> dictionary = new Dictionary<object, object>();

            // 如果名称相同 Sheet1 和 Sheet1，二次表达式解析会出现错误。

            Dictionary<string, string> sheetDictionary = new Dictionary<string, string>();
            foreach (NPOIValue value in npoiValues)
            {
                NPOIValue tempNpoiValue = value;

                if (value.Type == NPOIValueType.Direct)
                {
                    if (!dictionary.ContainsKey(value.Key))
                    {
                        dictionary.Add(value.Key, value.Value);
                    }
                }
                else
                {
                    // 键有不同的表达形式：
                    // A1 [Sheet1]Sheet1!A1
                    int iCount = 1;

                    // Values with DataIndex below 0 or equal to 1 get a second pass with DataIndex
                    // swapped (negative becomes 1, 1 becomes -1), so GetCellName produces keys for
                    // both DataIndex values. Other DataIndex values are added once.
                    if (tempNpoiValue.DataIndex < 0 || tempNpoiValue.DataIndex == 1)
                    {
                        iCount = 2;
                    }

                    for (int i = 0; i < iCount; i++)
                    {
                        if (i == 1)
                        {
                            if (tempNpoiValue.DataIndex < 0)
                            {
                                tempNpoiValue.DataIndex = 1;
                            }
                            else if (tempNpoiValue.DataIndex == 1)
                            {
                                tempNpoiValue.DataIndex = -1;
                            }
                        }

                        // 添加  A1 Key
                        string key2 = tempNpoiValue.GetCellName().ToUpper();
                        // 如果在不同的工作表里遇见同名的单元格地址，将被覆盖。
                        if (!dictionary.ContainsKey(key2)) dictionary.Add(key2, tempNpoiValue.Value);
                        else dictionary[key2] = tempNpoiValue.Value;

                        // 添加工作表缩写词 Key，优先重载工作表缩写词。
                        if (!sheetDictionary.ContainsKey(tempNpoiValue.SheetName))
                        {
                            // The abbreviation is the uppercased first letter of the sheet name,
                            // numbered when that letter is already in use. Sheets "Sheet1",
                            // "Summary" and "Sheet2" become S, S2 and S3, because each number
                            // comes from the count of existing abbreviations starting with the
                            // same letter. A sheet keeps its first abbreviation for the rest of
                            // the loop.
                            int conflictCount = sheetDictionary.Values.Count(t => t.StartsWith(tempNpoiValue.SheetName.Substring(0, 1).ToUpper()));
                            if (conflictCount == 0)
                                sheetDictionary.Add(tempNpoiValue.SheetName, tempNpoiValue.SheetName.Substring(0, 1).ToUpper());
                            else
                                sheetDictionary.Add(tempNpoiValue.SheetName, tempNpoiValue.SheetName.Substring(0, 1).ToUpper() + (conflictCount + 1));
                        }

                        NPOIValue value2 = tempNpoiValue;
                        value2.SheetName = sheetDictionary[tempNpoiValue.SheetName];

                        // The key is the sheet-qualified name with the abbreviation in place of
                        // the sheet, uppercased, with '!' and single quotes removed.
                        string key = value2.GetCellName().ToUpper().Replace("!", "").Replace("'", "");
                        if (!dictionary.ContainsKey(key)) dictionary.Add(key, value2.Value);
                        else dictionary[key] = value2.Value;
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Returns a copy of npoiValueToEvaluate in which each value's text has its cell-address
        /// macros replaced by the values of the matching source cells. Values without a resolvable
        /// macro stay as they were. The source cells are indexed once and shared across all values.
        /// </summary>
        public static List<NPOIValue> MatchAndEvaluateTextFunctions(IEnumerable<NPOIValue> sourceNpoiValues, IEnumerable<NPOIValue> npoiValueToEvaluate)
        {
            List<NPOIValue> result = npoiValueToEvaluate.ToList();

            List<CellAddressNpoiValue> cellAddressCache = new List<CellAddressNpoiValue>();
            cellAddressCache.AddRange(sourceNpoiValues.Select(n => new CellAddressNpoiValue() { CellName = n.GetCellNameWithoutSheet(), SheetName = n.SheetName, NpoiValue = n }));

            for (int i = 0; i < result.Count; i++)
            {
                NPOIValue npoiValue = result[i];

                string npoiValueText = npoiValue.Value == null ? string.Empty : npoiValue.Value.ToString();
                string evaluatedText;

                if (TryMatchAndEvaluateTextFunction(sourceNpoiValues, npoiValueText, out evaluatedText, cellAddressCache))
                {
                    npoiValue.Value = evaluatedText;
                    result[i] = npoiValue;
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves each NormalTextFunctionPattern match against the cache. A source cell matches
        /// when its cell name equals the macro's cell group and its sheet name starts with the
        /// abbreviation letter.
        /// </summary>
        private static bool TryMatchAndEvaluateTextFunction(IEnumerable<NPOIValue> sourceNpoiValues, string textToEvaluate, out string evaluatedText, List<CellAddressNpoiValue> cellAddressCache = null)
        {
            bool tryEvalateTextFunction = false;
            evaluatedText = null;

            if (string.IsNullOrWhiteSpace(textToEvaluate))
            {
                return tryEvalateTextFunction;
            }
            string originalText = textToEvaluate;

            List<Match> matchedTextFunctions;
            if (TryMatchesTextFunction(originalText, out matchedTextFunctions))
            {
                if (cellAddressCache == null)
                {
                    cellAddressCache = new List<CellAddressNpoiValue>();
                }

                if (cellAddressCache.Count == 0)
                {
                    cellAddressCache.AddRange(sourceNpoiValues.Select(n => new CellAddressNpoiValue() { CellName = n.GetCellNameWithoutSheet(), SheetName = n.SheetName, NpoiValue = n }));
                }

                // Matches are replaced from last to first because ReplaceWord splices by position.
                // Replacing a later match first keeps the recorded Index of earlier matches valid,
                // even when the new text has a different length.
                for (int i = matchedTextFunctions.Count - 1; i >= 0; i--)
                {
                    Match match = matchedTextFunctions[i];

                    string matchedSheetAbbr = match.Groups[NORMALTEXTFUNCTION_SHEET_ABBR_GROUPNAME].Value;
                    string matchedCellName = match.Groups[NORMALTEXTFUNCTION_CELL_GROUPNAME].Value;

                    var cellList = cellAddressCache.Where(a => a.CellName == matchedCellName && a.SheetName.StartsWith(matchedSheetAbbr)).ToList();
                    if (cellList.Count == 1)
                    {
                        // 存在惟一的地址
                        string txt = cellList.FirstOrDefault().NpoiValue.Value == null ? string.Empty : cellList.FirstOrDefault().NpoiValue.Value.ToString();
                        originalText = ReplaceWord(match, originalText, txt);

                        tryEvalateTextFunction = true;
                    }
                    else if (cellList.Count > 1)
                    {
                        // 有多个同名的工作表，应根据序号判断引用的是哪个工作表。
                        var sheetIndex = match.Groups[NORMALTEXTFUNCTION_SHEET_INDEX_GROUPNAME].Value;
                        int index;
                        if (int.TryParse(sheetIndex, out index))
                        {
                            // 如果序号在同名工作表的范围内。
                            if (index < cellList.Count)
                            {
                                string txt = cellList[index].NpoiValue.Value == null ? string.Empty : cellList[index].NpoiValue.Value.ToString();
                                originalText = ReplaceWord(match, originalText, txt);

                                tryEvalateTextFunction = true;
                            }
                            else
                            {
                                // 工作表引用错误
                            }
                        }
                        else
                        {
                            // 工作表序号无效
                        }
                    }
                    else
                    {
                        // 不存在，忽略。
                    }
                }
            }
            if (tryEvalateTextFunction)
            {
                evaluatedText = originalText;
            }
            // evaluatedText stays null unless at least one macro was replaced.
            return tryEvalateTextFunction;
        }

        /// <summary>
        /// 用新文本替换匹配到的单元格地址引用。
        /// </summary>
        /// <param name="match"></param>
        /// <param name="originalString"></param>
        /// <param name="newWord"></param>
        /// <returns></returns>
        private static string ReplaceWord(Match match, string originalString, string newWord)
        {
            // Splices newWord over exactly the matched span, so identical text elsewhere is kept.
            // Replacing the match at index 2, length 5, in "ab#SA1#cd" with "7" gives "ab7cd".
            if (match.Success)
            {
                int index = match.Index;
                int length = match.Length;
                return originalString.Substring(0, index) + newWord + originalString.Substring(index + length);
            }
            else
                return originalString;
        }

        /// <summary>
        /// 转换为表达式解析用的字典。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Dictionary<object, object> Convert(List<NPOIValue> data)
        {
            // Builds the evaluation dictionary for TryEvaluateExpression. The first pass is the
            // same as CreateKeyNpoiValueDictionary: direct keys (first wins), plus plain and
            // sheet-abbreviated cell keys (last wins). The second pass resolves cell-address
            // macros found inside stored values against the same dictionary, one level deep.
            Dictionary<object, object> dicts = new Dictionary<object, object>();
            Dictionary<string, string> SheetDicts = new Dictionary<string, string>();

            // All with a predicate that always returns true is used as a loop over every value.
            data.All(value =>
            {
                if (value.Type == NPOIValueType.Direct)
                {
                    if (!dicts.ContainsKey(value.Key))
                    {
                        dicts.Add(value.Key, value.Value);
                    }
                    return true;
                }

                int iCount = 1;
                if (value.DataIndex < 0 || value.DataIndex == 1)
                {
                    iCount = 2;
                }

                for (int i = 0; i < iCount; i++)
                {
                    if (i == 1)
                    {
                        if (value.DataIndex < 0)
                        {
                            value.DataIndex = 1;
                        }
                        else if (value.DataIndex == 1)
                        {
                            value.DataIndex = -1;
                        }
                    }

                    // 两种表达式（A1 和 [Sheet1]Sheet1!A1）
                    string key1 = value.GetCellName().ToUpper();
                    if (!dicts.ContainsKey(key1)) dicts.Add(key1, value.Value); else dicts[key1] = value.Value;

                    // 优先重载工作表缩写词。
                    if (!SheetDicts.ContainsKey(value.SheetName))
                    {
                        // Same abbreviation rule as CreateKeyNpoiValueDictionary: first letter
                        // uppercased, plus (count + 1) when other abbreviations already start with
                        // that letter.
                        int conflictCount = SheetDicts.Values.Count(t => t.StartsWith(value.SheetName.Substring(0, 1).ToUpper()));
                        if (conflictCount == 0)
                            SheetDicts.Add(value.SheetName, value.SheetName.Substring(0, 1).ToUpper());
                        else
                            SheetDicts.Add(value.SheetName, value.SheetName.Substring(0, 1).ToUpper() + (conflictCount + 1));
                    }

                    NPOIValue value2 = value;
                    value2.SheetName = SheetDicts[value.SheetName];

                    string key2 = value2.GetCellName().ToUpper().Replace("!", "").Replace("'", "");
                    if (!dicts.ContainsKey(key2)) dicts.Add(key2, value2.Value); else dicts[key2] = value2.Value;
                }

                return true;
            });

            // Results are collected in a separate dictionary and applied after the loop, because
            // assigning into dicts while enumerating it would throw InvalidOperationException.
            Dictionary<object, object> replaceTextFunctionDictionary = new Dictionary<object, object>();

            // 此环节进行二次属性值解析。
            foreach (var item in dicts)
            {
                string text = (item.Value == null ? string.Empty : item.Value.ToString());

                List<Match> matchedTextFunctions;

                // Only values that contain a NormalTextFunctionPattern macro are rewritten; each
                // match is evaluated on its own and substituted. A substitution that produces
                // another macro is not evaluated again.
                if (TryMatchesTextFunction(text, out matchedTextFunctions))
                {
                    foreach (Match match in matchedTextFunctions)
                    {
                        string result;
                        if (TryEvaluateExpression(dicts, match.Value, out result))
                        {
                            var result2 = (result == null ? string.Empty : result.ToString());

                            text = text.Replace(match.Value, result2);
                        }
                    }

                    replaceTextFunctionDictionary.Add(item.Key, text);
                }
            }

            foreach (var item in replaceTextFunctionDictionary)
            {
                dicts[item.Key] = item.Value;
            }

            return dicts;
        }

        /// <summary>
        /// 将 NPOINValue 的集合根据 SheetName 转换成各工作表中的键值对的集合。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <remarks>
        /// 工作表 -> 键值对
        /// </remarks>
        public static Dictionary<string, Dictionary<string, string>> ConvertToDicts(List<NPOIValue> data)
        {
            // Groups values by sheet name into cell-name/text pairs, keyed by
            // GetCellNameWithoutSheet. Values without a sheet name are skipped, the first value
            // for a cell wins, and null becomes "". Under IsConST the degree signs are replaced.
            // Null or empty input gives an empty dictionary.
            Dictionary<string, Dictionary<string, string>> dicts = new Dictionary<string, Dictionary<string, string>>();

            if (data?.Count > 0)
            {
                string str = "";
                for (int i = 0; i < data.Count; i++)
                {
                    if (string.IsNullOrEmpty(data[i].SheetName))
                        continue;

                    if (!dicts.ContainsKey(data[i].SheetName))
                        dicts.Add(data[i].SheetName, new Dictionary<string, string>());

                    string keyStr = data[i].GetCellNameWithoutSheet();
                    if (!dicts[data[i].SheetName].ContainsKey(keyStr))
                    {
                        str = data[i].Value != null ? data[i].Value.ToString() : "";

                        if (IsConST)
                            str = str.Replace("°C", "℃").Replace("°F", "℉");

                        dicts[data[i].SheetName].Add(keyStr, str);
                    }
                }
            }
            return dicts;
        }

        /// <summary>
        /// Numbers pages across the listed sheets, in the order given. The first pass walks rows
        /// with non-zero height: each PI macro gets a running number for its page group, starting
        /// at 1, and each PC macro is recorded with its position and counted for its group. The
        /// second pass writes each group's PC count into its recorded PC cells. Three sheets each
        /// holding #PI# and #PC# give 1, 2 and 3, with 3 in all three PC cells. Macros without a
        /// group name use DEFAULT.
        /// </summary>
        public void SetPageCount(List<string> pcSheets)
        {
            Dictionary<string, List<PageIndexFunctionInfo>> dic = new Dictionary<string, List<PageIndexFunctionInfo>>();

            // 两种分组，一种按工作表名称，一种按页码域扩展名。
            Dictionary<string, int> piSheetGroupDicts = new Dictionary<string, int>();

            Dictionary<string, int> pcCountDicts = new Dictionary<string, int>();

            string defalutGroup = "DEFAULT";

            foreach (string sheetName in pcSheets)
            {
                ISheet sheet = GetOrCreateSheet(sheetName);
                if (null == sheet)
                    return;

                int rowCount = sheet.LastRowNum;

                for (int currentRow = 0; currentRow <= rowCount; currentRow++)
                {
                    IRow row = sheet.GetRow(currentRow);

                    // Rows of height 0 are skipped, so macros on rows hidden that way don't use up
                    // page numbers.
                    if (null == row || row.FirstCellNum < 0 || row.LastCellNum < 0 || row.Height == 0)
                        continue;

                    int cellCount = row.FirstCellNum;

                    while (cellCount <= row.LastCellNum)
                    {
                        ICell cell = row.GetCell(cellCount);

                        if (null == cell)
                        {
                            cellCount++;
                            continue;
                        }

                        if (cell.CellType == CellType.String && !string.IsNullOrEmpty(cell.StringCellValue) && cell.StringCellValue.Length > 2)
                        {
                            // 域表达式：
                            // #PI#
                            // #PC#
                            // #PIS1#
                            // #PCS1#
                            // #PI:S1#
                            // #PC:S1#
                            string originalText = cell.StringCellValue;

                            if (string.IsNullOrWhiteSpace(originalText))
                            {
                                cellCount++;
                                continue;
                            }

                            try
                            {
                                MatchCollection matchCollection = Regex.Matches(originalText, this.TextFunctionPattern);
                                string replaceOriginalText = originalText;
                                for (int i = 0; i < matchCollection.Count; i++)
                                {
                                    // The key isn't uppercased here, unlike in
                                    // TryEvaluateExpression, so page macros must be written in
                                    // uppercase.
                                    string strKey = matchCollection[i].Value.Substring(1, matchCollection[i].Length - 2);


                                    // PC is tested first. The patterns are unanchored here, so a
                                    // key that contains PC anywhere counts as a page-count macro.
                                    if (Regex.IsMatch(strKey, this.PageCountTextPattern))
                                    {
                                        // 页数计算
                                        // #PC#
                                        // #PCHS1#
                                        // #PC:S1#
                                        // #PC:HS1#
                                        var groups = Regex.Match(strKey, this.PageCountTextPattern).Groups;

                                        string groupName = "";

                                        if (string.IsNullOrWhiteSpace(groups["pageGroup"].Value))
                                        {
                                            groupName = defalutGroup;
                                        }
                                        else
                                        {
                                            groupName = groups["pageGroup"].Value;
                                        }

                                        if (!dic.ContainsKey(groupName))
                                        {
                                            dic.Add(groupName, new List<PageIndexFunctionInfo>());
                                        }

                                        // The position and key are stored because the total isn't
                                        // known until every listed sheet has been scanned.
                                        dic[groupName].Add(new PageIndexFunctionInfo(sheetName, strKey, currentRow, cellCount, groups["hide"].Value.Equals("H")));

                                        if (!pcCountDicts.ContainsKey(groupName))
                                        {
                                            pcCountDicts.Add(groupName, 0);
                                        }
                                        // A group's total is the number of PC macros found for it.
                                        pcCountDicts[groupName]++;
                                    }
                                    else if (Regex.IsMatch(strKey, this.PageIndexTextPattern))
                                    {
                                        // 处理页码
                                        var groups = Regex.Match(strKey, this.PageIndexTextPattern).Groups;

                                        string groupName = "";

                                        if (string.IsNullOrWhiteSpace(groups["pageGroup"].Value))
                                        {
                                            groupName = defalutGroup;
                                        }
                                        else
                                        {
                                            groupName = groups["pageGroup"].Value;
                                        }

                                        // Each group's counter starts at 1 and keeps counting
                                        // across all listed sheets.
                                        if (!piSheetGroupDicts.ContainsKey(groupName))
                                            piSheetGroupDicts.Add(groupName, 1);

                                        // With the hide flag the whole cell text is cleared, not
                                        // just the macro. The counter still advances, so later
                                        // pages keep their numbers.
                                        if (groups["hide"].Value.Equals("H"))
                                        {
                                            replaceOriginalText = "";
                                        }
                                        else
                                        {
                                            replaceOriginalText = replaceOriginalText.Replace(matchCollection[i].Value, piSheetGroupDicts[groupName].ToString());
                                        }
                                        piSheetGroupDicts[groupName]++;
                                    }
                                }

                                // The cell is written back only when something changed. The
                                // surrounding try/catch stops one bad cell from ending the scan.
                                if (replaceOriginalText != cell.StringCellValue)
                                    SetCellValue(sheetName, currentRow, cellCount, replaceOriginalText);
                            }
                            catch
                            {
                            }
                        }

                        cellCount++;
                    }
                }
            }

            dic.All(t =>
            {
                t.Value.All(p =>
                {
                    // Rereads each recorded cell and replaces the exact "#key#" text with the
                    // group total, or with "" under the hide flag. The literal '#' is used here
                    // rather than ControlChar.
                    SetCellValue(p.SheetName, p.RowIndex, p.ColIndex, GetCellStrValue(p.SheetName, p.RowIndex, p.ColIndex).Replace(string.Format("#{0}#", p.Key), p.IsHide ? "" : pcCountDicts[t.Key].ToString()));
                    return true;
                });
                return true;
            });
        }

        /// <summary>
        /// 拷贝工作表的值到目标工作表
        /// </summary>
        /// <param name="sourceApp">源文件</param>
        /// <param name="sourceSheetName">拷贝的工作表名</param>
        /// <param name="targetApp">目标文件</param>
        /// <param name="targetSheetName">拷贝到的工作表名（源工作表和目标工作表都必须存在）</param>
        public static void CopyCellValue(NPOIExcelReport sourceApp, string sourceSheetName, NPOIExcelReport targetApp, string targetSheetName)
        {
            // Copies evaluated values, not formulas or styles. Each source cell is read as text
            // through GetCellStrValue, which evaluates formulas, and written to the same row and
            // column of the target sheet, so a number 1.5 arrives as the text "1.5". Nothing
            // happens unless both sheets exist.
            if (!sourceApp.IsExistSheet(sourceSheetName) || !targetApp.IsExistSheet(targetSheetName))
                return;

            ISheet sourceSheet = sourceApp.GetOrCreateSheet(sourceSheetName);
            int rowCount = sourceSheet.LastRowNum;
            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = sourceSheet.GetRow(currentRow);
                if (null == row)
                    continue;

                int cellCount = row.FirstCellNum;
                while (cellCount <= row.LastCellNum)
                {
                    ICell cell = row.GetCell(cellCount);
                    if (null == cell)
                    {
                        cellCount++;
                        continue;
                    }

                    string value = sourceApp.GetCellStrValue(cell);
                    targetApp.SetCellValue(targetSheetName, currentRow, cellCount, value);

                    cellCount++;
                }
            }
        }

        /// <summary>
        /// 编辑工作表网格资源
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellIndex"></param>
        /// <param name="value"></param>
        public void SetCellValue(string sheetName, int rowIndex, int cellIndex, object value)
        {
            // Creates the sheet, row and cell when missing and writes through the object overload.
            // An empty string therefore clears the value, and null leaves the cell untouched.
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return;

            IRow row = GetOrCreateRow(sheet, rowIndex);

            ICell cell = GetOrCreateColumn(row, cellIndex);
            SetCellValue(cell, value);
        }

        /// <summary>
        /// 查找工作表中的批注规则。
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public List<CommentRule> GetSheetCommentRules(string sheetName)
        {
            // Visits every row up to LastRowNum and every column before that row's LastCellNum.
            // GetRowLastCellNumber and GetOrCreateRow create any missing rows, so the scan adds
            // empty rows to the sheet. Comments whose text forms a valid CommentRule are returned
            // in row-then-column order.
            List<CommentRule> commentRuleList = new List<CommentRule>();
            ISheet sheet = GetOrCreateSheet(sheetName);
            for (int i = 0; i <= sheet.LastRowNum; i++)
            {
                int lastCellNumer = GetRowLastCellNumber(sheetName, i);
                
                IRow row = GetOrCreateRow(sheet, i);
                for (int j = 0; j < lastCellNumer; j++)
                {
                    var comment = sheet.GetCellComment(i, j);
                    if (comment == null)
                        continue;

                    var richTxt = comment.String;
                    if (string.IsNullOrEmpty(richTxt.String))
                        continue;

                    CommentRule commentRule = new CommentRule(richTxt.String, i, j);
                    if (commentRule.IsValid)
                    {
                        commentRuleList.Add(commentRule);
                    }
                }
            }

            return commentRuleList;
        }

        /// <summary>
        /// 获取包括Json的批注规则的字典。
        /// </summary>
        /// <param name="sheetNames">工作表的名称集合</param>
        /// <param name="reLoad"></param>
        /// <returns></returns>
        public Dictionary<string, List<CommentRuleBase>> GetSheetJsonCommentRules(IEnumerable<string> sheetNames, bool reLoad = false)
        {
            // A null name list means every sheet, hidden ones included. Sheets without rules are
            // left out of the result.
            var commentRules = new Dictionary<string, List<CommentRuleBase>>();

            if (sheetNames == null)
            {
                sheetNames = this.GetAllSheets();
            }

            foreach (var sheetName in sheetNames)
            {
                var rules = this.GetSheetJsonCommentRules(sheetName, reLoad);
                if (rules != null && rules.Count > 0)
                {
                    commentRules.Add(sheetName, rules);
                }
            }

            return commentRules;
        }

        /// <summary>
        /// 加载工作表的批注规则。
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="reLoad"></param>
        /// <returns></returns>
        public List<CommentRuleBase> GetSheetJsonCommentRules(string sheetName, bool reLoad = false)
        {
            // Returns the cached list unless reLoad is set. A missing sheet returns null and isn't
            // cached. Otherwise a new list is cached before scanning, so a sheet without comments
            // is cached as an empty list.
            List<CommentRuleBase> commentRules = null;
            if (!reLoad)
            {
                if (this.SheetCommentRulesDicts.ContainsKey(sheetName))
                {
                    commentRules = this.SheetCommentRulesDicts[sheetName];
                    return commentRules;
                }
            }

            ISheet sheet = iworkbook.GetSheet(sheetName);

            if (sheet != null)
            {
                commentRules = new List<CommentRuleBase>();
                if (this.SheetCommentRulesDicts.ContainsKey(sheetName))
                    this.SheetCommentRulesDicts[sheetName] = commentRules;
                else
                    this.SheetCommentRulesDicts.Add(sheetName, commentRules);

                int rowCount = sheet.LastRowNum;
                if (rowCount < 0)
                    return commentRules;

                // The column bound is the largest LastCellNum over all rows, so the scan covers a
                // rectangle as wide as the widest row. Rows are visited bottom-up here only to
                // find that width.
                int cellCount = -1;
                for (int i = rowCount; i >= 0; i--)
                {
                    IRow row = sheet.GetRow(i);
                    if (row == null)
                        continue;

                    var lastCellNumCandidate = row.LastCellNum;
                    if (cellCount < lastCellNumCandidate)
                        cellCount = lastCellNumCandidate;
                }

                if (cellCount < 0)
                    return commentRules;

                for (int i = 0; i <= rowCount; i++)
                {
                    // Probes every cell position in the rectangle, including column index
                    // LastCellNum. It keeps the rules that CommentRuleBase.LoadComment builds from
                    // non-empty comment text.
                    for (int j = 0; j <= cellCount; j++)
                    {
                        var comment = sheet.GetCellComment(i, j);
                        if (comment == null)
                        {
                            continue;
                        }

                        string text = comment.String.String;
                        if (string.IsNullOrEmpty(text))
                            continue;

                        CommentInfo commentInfo = new CommentInfo()
                        {
                            SheetName = sheetName,
                            RowIndex = comment.Row,
                            ColumnIndex = comment.Column,
                            Note = comment.String.String
                        };
                        var commentRule = CommentRuleBase.LoadComment(commentInfo);
                        if (commentRule != null)
                            commentRules.Add(commentRule);
                    }
                }
            }

            return commentRules;
        }

        /// <summary>
        /// 获取每一行最后一个列的标号
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="rowIndex">行号</param>
        /// <returns>最后一个列的标号</returns>
        public int GetRowLastCellNumber(string sheetName, int rowIndex)
        {
            // Creates the row when it is missing; an empty row reports -1. The value is one past
            // the last cell index, so cells in A to C give 3.
            ISheet sheet = GetOrCreateSheet(sheetName);
            IRow row = GetOrCreateRow(sheet, rowIndex);
            return row.LastCellNum;
        }

        /// <summary>
        /// Does nothing when the file is missing. The image is loaded as a Bitmap so
        /// rule.RotateFlip can rotate or flip it before insertion. It is then tagged with its MD5
        /// so InsertPicture reuses the workbook picture for identical images. The anchor starts at
        /// the rule cell and ends at column + colSpan and row + rowSpan - 1 of the merged area
        /// there. A 2-row, 3-column area at row 5, column 1 anchors columns 1 to 4 and rows 5 to 6.
        /// </summary>
        public void InsertCommentPicture(string sheetName, CommentRuleSignature rule, string pictureFilePath)
        {
            if (File.Exists(pictureFilePath))
            {
                int span1;
                int span2;
                var isMerged = this.IsMergedCell(sheetName, rule.ColumnIndex, rule.RowIndex, out span1, out span2);

                ImageFormat imageFormat = ImageFormat.Png;

                Bitmap signatureImage = new Bitmap(pictureFilePath);

                // 不直接创建 Image 是为了实现图片旋转。
                signatureImage.RotateFlip(rule.RotateFlip);

                var md5 = ComputeImageMd5(signatureImage, imageFormat);
                signatureImage.Tag = md5;

                this.InsertPicture(sheetName, 5, 5, 5, 246, rule.ColumnIndex, rule.RowIndex, rule.ColumnIndex + span2, rule.RowIndex + span1 - 1, signatureImage, false, imageFormat);
            }
        }

        /// <summary>
        /// Same placement as the file overload, but it rotates the caller's image in place and
        /// doesn't set its Tag. Reuse of picture data therefore depends on a Tag the caller may
        /// have set.
        /// </summary>
        public void InsertCommentPicture(string sheetName, CommentRuleSignature rule, System.Drawing.Image image)
        {
            if (image != null)
            {
                int span1;
                int span2;
                var isMerged = this.IsMergedCell(sheetName, rule.ColumnIndex, rule.RowIndex, out span1, out span2);

                image.RotateFlip(rule.RotateFlip);               

                this.InsertPicture(sheetName, 5, 5, 5, 246, rule.ColumnIndex, rule.RowIndex, rule.ColumnIndex + span2, rule.RowIndex + span1 - 1, image, false, ImageFormat.Png);
            }
        }

        /// <summary>
        /// Rotates the seal image in place and tags it with its MD5 for picture reuse.
        /// rule.GetCellIndex runs before the rule's start and end indices are read for the anchor.
        /// </summary>
        public void InsertCommentPicture(string sheetName, CommentRuleSeal rule, System.Drawing.Image sealImage)
        {
            ImageFormat imageFormat = ImageFormat.Png;

            sealImage.RotateFlip(rule.RotateFlip);

            var md5 = ComputeImageMd5(sealImage, imageFormat);
            sealImage.Tag = md5;

            rule.GetCellIndex();

            this.InsertPicture(sheetName, 5, 5, 5, 246, rule.ColumnIndex, rule.RowIndex, rule.EndColumnIndex, rule.EndRowIndex, sealImage, false, imageFormat);
        }

        

        /// <summary>
        /// Writes a header row from column 0 with centred, bold text. Each call adds a new font and
        /// cell style to the workbook, and all cells of that call share them.
        /// </summary>
        public bool SetTitleValue(int rowNum, string[] columns, string sheetName)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return false;

            IRow row = GetOrCreateRow(sheet, rowNum);
            if (null == row)
                return false;

            IFont font = iworkbook.CreateFont();
            font.FontName = "宋体";
            font.Boldweight = (short)FontBoldWeight.Bold;

            ICellStyle cs = iworkbook.CreateCellStyle();
            cs.Alignment = HorizontalAlignment.Center;
            cs.VerticalAlignment = VerticalAlignment.Center;
            cs.SetFont(font);

            for (int i = 0; i < columns.Length; i++)
            {
                ICell cell = GetOrCreateColumn(row, i);
                cell.CellStyle = cs;
                SetCellValue(cell, new NPOIValue(rowNum, cell.ColumnIndex, columns[i]));
            }
            return true;
        }

        /// <summary>
        /// Writes header values from column 0 and keeps whatever styles the cells already have.
        /// </summary>
        public bool SetNoStyleTitleValue(int rowNum, string[] columns, string sheetName)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return false;

            IRow row = GetOrCreateRow(sheet, rowNum);
            if (null == row)
                return false;

            for (int i = 0; i < columns.Length; i++)
            {
                ICell cell = GetOrCreateColumn(row, i);
                SetCellValue(cell, new NPOIValue(rowNum, cell.ColumnIndex, columns[i]));
            }
            return true;
        }

        /// <summary>
        /// Copies the style of the cell at (rowNum, column) to each header cell written from column
        /// 0 in the same row. tRow is the same row object as row.
        /// </summary>
        public bool SetStyleTitleValue(int rowNum, int column, string[] columns, string sheetName)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return false;

            IRow row = GetOrCreateRow(sheet, rowNum);
            if (null == row)
                return false;

            IRow tRow = GetOrCreateRow(sheet, rowNum);
            ICell cys = GetOrCreateColumn(tRow, column);

            //模板单元格格式一致
            for (int i = 0; i < columns.Length; i++)
            {
                ICell cell = GetOrCreateColumn(row, i);
                cell.CellStyle = cys.CellStyle;
                SetCellValue(cell, new NPOIValue(rowNum, cell.ColumnIndex, columns[i]));
            }
            return true;
        }

        /// <summary>
        /// Writes the named DataTable columns, in the given order, from column 0, one sheet row per
        /// table row starting at dataFirstRowNum. Each written row takes the height of the first
        /// data row, and each cell takes the style of the same column in that row, so a styled
        /// template row sets the look. Null values and empty strings leave cells untouched; DBNull
        /// blanks them.
        /// </summary>
        public bool SetCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return false;

            if (data == null || data.Rows.Count == 0)
                return true;

            IRow rowFirst = GetOrCreateRow(sheet, dataFirstRowNum);

            for (int i = 0; i < data.Rows.Count; i++)
            {
                IRow row = GetOrCreateRow(sheet, i + dataFirstRowNum);
                row.Height = rowFirst.Height;

                for (int j = 0; j < columns.Length; j++)
                {
                    ICell cellFirst = GetOrCreateColumn(rowFirst, j);
                    ICell cell = GetOrCreateColumn(row, j);
                    cell.CellStyle = cellFirst.CellStyle;

                    SetCellValue(cell, new NPOIValue(row.RowNum, cell.ColumnIndex, data.Rows[i][columns[j]]));
                }
            }
            return true;
        }

        /// <summary>
        /// 行存在合并时，采用这种样式赋值有问题
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataFirstRowNum"></param>
        /// <param name="columns"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public bool SetStyleCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName)
        {
            // Same as the previous overload, except that every cell takes the single style of
            // column 0 in the first data row.
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return false;

            if (data == null || data.Rows.Count == 0)
                return true;

            IRow rowFirst = GetOrCreateRow(sheet, dataFirstRowNum);
            ICell cellFirst = GetOrCreateColumn(rowFirst, 0);
            for (int i = 0; i < data.Rows.Count; i++)
            {
                IRow row = GetOrCreateRow(sheet, i + dataFirstRowNum);
                row.Height = rowFirst.Height;

                for (int j = 0; j < columns.Length; j++)
                {
                    ICell cell = GetOrCreateColumn(row, j);
                    cell.CellStyle = cellFirst.CellStyle;

                    SetCellValue(cell, new NPOIValue(row.RowNum, cell.ColumnIndex, data.Rows[i][columns[j]]));
                }
            }
            return true;
        }

        /// <summary>
        /// Writes all DataTable columns by position from column 0, with per-column styles and the
        /// row height taken from the first data row.
        /// </summary>
        public bool SetCellValue(DataTable data, int dataFirstRowNum, string sheetName)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return false;

            if (data == null || data.Rows.Count == 0)
                return true;

            IRow rowFirst = GetOrCreateRow(sheet, dataFirstRowNum);

            for (int i = 0; i < data.Rows.Count; i++)
            {
                IRow row = GetOrCreateRow(sheet, i + dataFirstRowNum);
                row.Height = rowFirst.Height;

                for (int j = 0; j < data.Columns.Count; j++)
                {
                    ICell cellFirst = GetOrCreateColumn(rowFirst, j);
                    ICell cell = GetOrCreateColumn(row, j);
                    cell.CellStyle = cellFirst.CellStyle;

                    SetCellValue(cell, new NPOIValue(row.RowNum, cell.ColumnIndex, data.Rows[i][j]));
                }
            }
            return true;
        }

        /// <summary>
        /// Typed write used for template filling; null and empty-string values leave the cell as it
        /// was. The switch uses the runtime type name. DateTime is stored as the current culture's
        /// short date text, not as a date number. Int16, Int32, Int64 and Byte go through
        /// Int32.TryParse, so an Int64 outside the Int32 range is written as 0. A NaN double and
        /// DBNull blank the cell.
        /// </summary>
        private void SetCellValue(ICell cell, NPOIValue p)
        {
            object value = p.Value;
            if (null == value || (value is string && string.IsNullOrEmpty(value as string)))
                return;

            switch (p.Value.GetType().ToString())
            {
                case "System.String":
                    if (IsConST)
                        cell.SetCellValue(value.ToString().Replace("°C", "℃").Replace("°F", "℉"));
                    else
                        cell.SetCellValue(value.ToString());
                    cell.SetCellType(CellType.String);
                    break;
                case "System.DateTime":
                    cell.SetCellValue(DateTime.Parse(value.ToString()).ToShortDateString());
                    cell.SetCellType(CellType.String);
                    break;
                case "System.Boolean":
                    bool b = false;
                    Boolean.TryParse(p.Value.ToString(), out b);
                    cell.SetCellValue(b);
                    cell.SetCellType(CellType.Boolean);
                    break;
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.Byte":
                    var int32 = 0;
                    Int32.TryParse(p.Value.ToString(), out int32);
                    cell.SetCellValue(int32);
                    cell.SetCellType(CellType.Numeric);
                    break;
                case "System.Decimal":
                case "System.Double":
                case "System.Single":
                    if (value is double && double.IsNaN((double)value))
                    {
                        cell.SetCellValue("");
                        cell.SetCellType(CellType.Blank);
                    }
                    else
                    {
                        double doublevalue = 0;
                        double.TryParse(p.Value.ToString(), out doublevalue);
                        cell.SetCellValue(doublevalue);
                        cell.SetCellType(CellType.Numeric);

                        // Int32.MinValue means no rounding was requested. Any other value applies
                        // a display format with that many decimals; the stored number is
                        // unchanged.
                        if (p.RoundDigits != Int32.MinValue)
                        {
                            SetNumericCell(cell, p.RoundDigits);
                        }
                    }
                    break;
                case "System.DBNull":
                    cell.SetCellValue("");
                    cell.SetCellType(CellType.Blank);
                    break;
                default:
                    if (IsConST)
                        cell.SetCellValue(value.ToString().Replace("°C", "℃").Replace("°F", "℉"));
                    else
                        cell.SetCellValue(value.ToString());
                    cell.SetCellType(CellType.String);
                    break;
            }
        }

        /// <summary>
        /// Untyped write used for copying and clearing cells. Null leaves the cell unchanged, but
        /// any value whose text is empty writes an empty string; InsertColumn clears the cell it
        /// moved from this way. Types are handled as in the NPOIValue overload, except that no
        /// rounding format is applied.
        /// </summary>
        private void SetCellValue(ICell cell, object p)
        {
            if (null == p)
                return;

            if (p.ToString() == string.Empty)
            {
                cell.SetCellValue("");
                cell.SetCellType(CellType.String);
                return;
            }


            switch (p.GetType().ToString())
            {
                case "System.String":
                    if (IsConST)
                        cell.SetCellValue(p.ToString().Replace("°C", "℃").Replace("°F", "℉"));
                    else
                        cell.SetCellValue(p.ToString());

                    cell.SetCellType(CellType.String);
                    break;
                case "System.DateTime":
                    cell.SetCellValue(DateTime.Parse(p.ToString()).ToShortDateString());
                    cell.SetCellType(CellType.String);
                    break;
                case "System.Boolean":
                    bool b = false;
                    Boolean.TryParse(p.ToString(), out b);
                    cell.SetCellValue(b);
                    cell.SetCellType(CellType.Boolean);
                    break;
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.Byte":
                    var int32 = 0;
                    Int32.TryParse(p.ToString(), out int32);
                    cell.SetCellValue(int32);
                    cell.SetCellType(CellType.Numeric);
                    break;
                case "System.Decimal":
                case "System.Double":
                case "System.Single":
                    if (p is double && double.IsNaN((double)p))
                    {
                        cell.SetCellValue("");
                        cell.SetCellType(CellType.Blank);
                    }
                    else
                    {
                        double value = 0;
                        double.TryParse(p.ToString(), out value);
                        cell.SetCellValue(value);
                        cell.SetCellType(CellType.Numeric);
                    }
                    break;
                case "System.DBNull":
                    cell.SetCellValue("");
                    cell.SetCellType(CellType.Blank);
                    break;
                default:
                    if (IsConST)
                        cell.SetCellValue(p.ToString().Replace("°C", "℃").Replace("°F", "℉"));
                    else
                        cell.SetCellValue(p.ToString());

                    cell.SetCellType(CellType.String);
                    break;
            }
        }

        /// <summary>
        /// Applies a fixed-decimal display format: digits 2 pads "0." to "0.00", and digits 3 gives
        /// "0.000". Zero or negative digits leave the cell alone. Each call creates a new style
        /// that copies alignment, borders, fills, rotation and vertical alignment from the current
        /// style. Font, wrapping and protection are not carried over.
        /// </summary>
        public void SetNumericCell(ICell cell, int digits)
        {
            if (digits <= 0) return;

            string format = "0.".PadRight(digits + 2, '0');
            short dataFormat = Workbook.CreateDataFormat().GetFormat(format);
            ICellStyle cellStyle1 = null;
            IDataFormat datatimeFormat = iworkbook.CreateDataFormat();
            cellStyle1 = iworkbook.CreateCellStyle();
            cellStyle1.Alignment = cell.CellStyle.Alignment;
            cellStyle1.BorderBottom = cell.CellStyle.BorderBottom;
            cellStyle1.BorderLeft = cell.CellStyle.BorderLeft;
            cellStyle1.BorderRight = cell.CellStyle.BorderRight;
            cellStyle1.BorderTop = cell.CellStyle.BorderTop;
            cellStyle1.BottomBorderColor = cell.CellStyle.BottomBorderColor;
            cellStyle1.FillBackgroundColor = cell.CellStyle.FillBackgroundColor;
            cellStyle1.FillForegroundColor = cell.CellStyle.FillForegroundColor;
            cellStyle1.FillPattern = cell.CellStyle.FillPattern;
            cellStyle1.LeftBorderColor = cell.CellStyle.LeftBorderColor;
            cellStyle1.RightBorderColor = cell.CellStyle.RightBorderColor;
            cellStyle1.Rotation = cell.CellStyle.Rotation;
            cellStyle1.TopBorderColor = cell.CellStyle.TopBorderColor;
            cellStyle1.VerticalAlignment = cell.CellStyle.VerticalAlignment;

            // GetFormat returns the format's index, adding the format when it is new. A
            // non-positive index triggers a second lookup through another IDataFormat instance.
            if (dataFormat > 0)
            {
                cellStyle1.DataFormat = dataFormat;
            }
            else
            {
                cellStyle1.DataFormat = datatimeFormat.GetFormat(format);
            }

            cell.CellStyle = cellStyle1;
        }
        /// <summary>
        /// 日期类型样式
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="datatimeFormat"></param>
        public void SetDateCell(ICell cell, string datatimeFormat)
        {
            // Uses a style cached in CustomHSSFCellStyles under the format string when there is
            // one. Otherwise it creates a new style with only the data format set and doesn't add
            // it to the cache. The cell's previous borders and font are replaced in either case.
            ICellStyle cellStyle1 = null;
            if (CustomHSSFCellStyles.ContainsKey(datatimeFormat))
            {
                cellStyle1 = CustomHSSFCellStyles[datatimeFormat];
            }
            else
            {
                cellStyle1 = iworkbook.CreateCellStyle();
                IDataFormat format = iworkbook.CreateDataFormat();
                cellStyle1.DataFormat = format.GetFormat(datatimeFormat);
            }
            cell.CellStyle = cellStyle1;
        }

        /// <summary>
        /// 获取单元格的文本内容
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="columnIndex">列号</param>
        /// <returns>文本</returns>
        public string GetCellStrValue(string sheetName, int rowIndex, int columnIndex)
        {
            // Returns null when the sheet is missing. Otherwise it creates the row and cell as
            // needed and returns their value as text, with formulas evaluated, so a new blank cell
            // gives "".
            string m_strValue = null;
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (null == sheet)
                return m_strValue;

            IRow row = GetOrCreateRow(sheet, rowIndex);

            ICell cell = GetOrCreateColumn(row, columnIndex);

            m_strValue = GetCellValue(cell).ToString();
            return m_strValue;
        }

        private string GetCellStrValue(ICell cell)
        {
            return GetCellValue(cell).ToString();
        }

        /// <summary>
        /// Dispatches on the cell's stored type; the private overload resolves formula cells.
        /// </summary>
        internal object GetCellValue(ICell cell)
        {
            return GetCellValue(cell, cell.CellType);
        }

        /// <summary>
        /// Returns null for a null cell and "" for blank and unknown types. Date-formatted numbers
        /// give a DateTime and other numbers a double; booleans give a bool and errors their error
        /// code. A formula is evaluated, and its result is read by calling this method again with
        /// the result type.
        /// </summary>
        private object GetCellValue(ICell cell, CellType cellType)
        {
            object value = null;
            if (null == cell)
            {
                value = null;
            }
            else
            {
                switch (cellType)
                {
                    case CellType.Blank:
                        value = "";
                        break;
                    case CellType.String:
                        value = cell.StringCellValue;
                        break;
                    case CellType.Numeric:
                        if (DateUtil.IsCellDateFormatted(cell))
                        {
                            value = cell.DateCellValue;
                        }
                        else
                        {
                            value = cell.NumericCellValue;
                        }
                        break;
                    case CellType.Formula:
                        // Clearing the cache first lets the evaluation see every value written
                        // since the last one, at the cost of re-evaluating the formula's
                        // precedents on each read.
                        FormulaEvaluator.ClearAllCachedResultValues();
                        CellType formualCellType = FormulaEvaluator.EvaluateFormulaCell(cell);
                        value = GetCellValue(cell, formualCellType);
                        break;
                    case CellType.Boolean:
                        value = cell.BooleanCellValue;
                        break;
                    case CellType.Error:
                        value = cell.ErrorCellValue;
                        break;
                    default:
                        value = "";
                        break;
                }
            }
            return value;
        }

        /// <summary>
        /// Creates the sheet, row and cell as needed. The formula text has no leading '='.
        /// ForceFormulaRecalculation makes the spreadsheet application recalculate the sheet on
        /// open, because setting a formula doesn't compute its result.
        /// </summary>
        public void SetCellFormula(string sheetName, int rowIndex, int colIndex, string cellFormulaString)
        {
            ISheet sheet1 = GetOrCreateSheet(sheetName);
            IRow row = GetOrCreateRow(sheet1, rowIndex);
            ICell cell = GetOrCreateColumn(row, colIndex);
            cell.SetCellFormula(cellFormulaString);

            sheet1.ForceFormulaRecalculation = true;
        }

        /// <summary>
        /// 尝试将参数的值读取为公式字符串。
        /// </summary>
        /// <param name="cellValue"></param>
        /// <param name="formulaValue"></param>
        /// <returns></returns>
        public bool TryReadAsFormula(object cellValue, out string formulaValue)
        {
            // Treats a string starting with '=' as a formula: "=SUM(A1:A2)" gives "SUM(A1:A2)" and
            // true. Non-strings and other text return false with a null result.
            string formulaTag = "=";

            formulaValue = null;
            bool tryReadAsFormula = false;
            if (cellValue is string)
            {
                var cellStrValue = cellValue as string;
                if (cellStrValue.StartsWith(formulaTag))
                {
                    formulaValue = cellStrValue.Substring(formulaTag.Length);
                    tryReadAsFormula = true;
                }
            }
            return tryReadAsFormula;
        }

        /// <summary>
        /// 尝试将参数的值读取为字符串（以'作为前缀）。
        /// </summary>
        /// <param name="cellValue"></param>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        public bool TryReadAsString(object cellValue, out string stringValue)
        {
            // Treats a leading apostrophe as a forced-text marker: "'0012" gives "0012" and true.
            string stringTag = "'";

            stringValue = null;
            bool tryReadAsString = false;
            if (cellValue is string)
            {
                var cellStrValue = cellValue as string;
                if (cellStrValue.StartsWith(stringTag))
                {
                    stringValue = cellStrValue.Substring(stringTag.Length);
                    tryReadAsString = true;
                }
            }
            return tryReadAsString;
        }

        #region 获取或创建

        /// <summary>
        /// 创建工作表，工作表已存在时返回 false。
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <returns>是否新建</returns>
        public bool CreateSheet(string sheetName)
        {
            // Returns true only when a sheet had to be created; an existing sheet is left
            // unchanged.
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (null == sheet)
            {
                sheet = iworkbook.CreateSheet(sheetName);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Looks the sheet up by name and creates it when missing, so the named sheet exists after
        /// the call.
        /// </summary>
        public ISheet GetOrCreateSheet(string sheetName)
        {
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (null == sheet)
            {
                sheet = iworkbook.CreateSheet(sheetName);
            }
            return sheet;
        }

        /// <summary>
        /// Returns the existing row or creates it, so reads through this helper add rows to the
        /// sheet.
        /// </summary>
        public IRow GetOrCreateRow(ISheet sheet, int rowIndex)
        {
            IRow row = sheet.GetRow(rowIndex);
            if (null == row)
                row = sheet.CreateRow(rowIndex);
            return row;
        }

        /// <summary>
        /// Returns the existing cell or creates an empty one at colIndex.
        /// </summary>
        public ICell GetOrCreateColumn(IRow row, int colIndex)
        {
            ICell cell = row.GetCell(colIndex);
            if (null == cell)
                cell = row.CreateCell(colIndex);
            return cell;
        }

        #endregion

        #region 批注位置

        /// <summary>
        /// 获取工作表中批注的位置（检查每行前 60 列）。
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <returns>批注数据</returns>
        public List<CommentData> GetCommentLocation(string sheetName)
        {
            // Scans the first 60 columns of each row for comments. The key is the text between the
            // first and second occurrence of DataFieldFlag's first character, with line breaks and
            // spaces removed: the comment "Note: #Temp Value#" gives "TempValue". Comments without
            // that character are ignored.
            List<CommentData> commentDataList = new List<CommentData>();
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (sheet != null)
            {
                for (int i = 0; i <= sheet.LastRowNum; i++)
                {
                    for (int j = 0; j < 60; j++)
                    {
                        IComment comment = sheet.GetCellComment(i, j);
                        if (comment == null)
                            continue;

                        IRichTextString richTxt = comment.String;
                        string[] parts = richTxt.String.Split(DataFieldFlag.ToCharArray()[0]);
                        if (parts.Length > 1)
                        {
                            string key = parts[1].Replace("\r\n", "").Replace(" ", "").Trim();
                            commentDataList.Add(new CommentData(key, i, j));
                        }
                    }
                }
            }
            return commentDataList;
        }

        /// <summary>
        /// 获取指定区域中批注的位置。
        /// </summary>
        public List<CommentData> GetCommentLocation(string sheetName, int startRow, int startColumn, int endRow, int endColumn)
        {
            // Same key extraction as the sheet-wide scan, over the inclusive rectangle
            // startRow..endRow by startColumn..endColumn.
            List<CommentData> commentDataList = new List<CommentData>();
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (sheet != null)
            {
                for (int i = startRow; i <= endRow; i++)
                {
                    for (int j = startColumn; j <= endColumn; j++)
                    {
                        IComment comment = sheet.GetCellComment(i, j);
                        if (comment == null)
                            continue;

                        IRichTextString richTxt = comment.String;
                        string[] parts = richTxt.String.Split(DataFieldFlag.ToCharArray()[0]);
                        if (parts.Length > 1)
                        {
                            string key = parts[1].Replace("\r\n", "").Replace(" ", "").Trim();
                            commentDataList.Add(new CommentData(key, i, j));
                        }
                    }
                }
            }
            return commentDataList;
        }

        /// <summary>
        /// 获取批注关键字与单元格位置（行，列）的字典（检查每行前 50 列）。
        /// </summary>
        public Dictionary<string, int[]> GetCellCommentLocation(string sheetName)
        {
            // Maps each key to {row, column} over the first 50 columns of every row, creating
            // missing rows, and the sheet itself if needed. Keys are added with Dictionary.Add, so
            // two comments with the same key throw ArgumentException.
            Dictionary<string, int[]> locations = new Dictionary<string, int[]>();
            ISheet sheet = GetOrCreateSheet(sheetName);
            for (int i = 0; i <= sheet.LastRowNum; i++)
            {
                IRow row = GetOrCreateRow(sheet, i);
                for (int j = 0; j < 50; j++)
                {
                    IComment comment = sheet.GetCellComment(i, j);
                    if (comment == null)
                        continue;

                    IRichTextString richTxt = comment.String;
                    string[] parts = richTxt.String.Split(DataFieldFlag.ToCharArray()[0]);
                    if (parts.Length > 1)
                    {
                        string key = parts[1].Replace("\r\n", "").Replace(" ", "").Trim();
                        locations.Add(key, new int[] { i, j });
                    }
                }
            }
            return locations;
        }

        /// <summary>
        /// 获取以指定文本开头的图片批注位置（检查每行前 50 列）。
        /// </summary>
        public List<PictureCommentData> GetPictureCellCommentLocation(string sheetName, string commentStr)
        {
            // Returns only the comments whose extracted key starts with commentStr, scanning 50
            // columns per row and creating missing rows. A missing sheet gives an empty list.
            List<PictureCommentData> pictureCommentList = new List<PictureCommentData>();
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (sheet != null)
            {
                for (int i = 0; i <= sheet.LastRowNum; i++)
                {
                    IRow row = GetOrCreateRow(sheet, i);
                    for (int j = 0; j < 50; j++)
                    {
                        IComment comment = sheet.GetCellComment(i, j);
                        if (comment == null)
                            continue;

                        IRichTextString richTxt = comment.String;
                        string[] parts = richTxt.String.Split(DataFieldFlag.ToCharArray()[0]);
                        if (parts.Length > 1)
                        {
                            string key = parts[1].Replace("\r\n", "").Replace(" ", "").Trim();
                            if (key.StartsWith(commentStr))
                                pictureCommentList.Add(new PictureCommentData(key, i, j));
                        }
                    }
                }
            }
            return pictureCommentList;
        }

        /// <summary>
        /// 判断单元格是否为合并单元格，并返回以该单元格开始的合并区域的行数和列数。
        /// </summary>
        public bool IsMergedCell(string sheetName, int colNum, int rowNum, out int rowSpan, out int colSpan)
        {
            // Spans come only from a merged region whose top-left cell is exactly (rowNum,
            // colNum). Region B2:D3 queried at row 1, column 1 gives rowSpan 2 and colSpan 3; any
            // other position reports 1 and 1. The return value is the cell's own IsMergedCell
            // flag, or false when the row or cell doesn't exist, because that exception is
            // swallowed. The column argument comes before the row.
            ISheet sheet = GetOrCreateSheet(sheetName);
            bool isMerged = false;
            rowSpan = 1;
            colSpan = 1;
            int mergedRegionCount = sheet.NumMergedRegions;
            for (int i = 0; i < mergedRegionCount; i++)
            {
                CellRangeAddress range = sheet.GetMergedRegion(i);
                sheet.IsMergedRegion(range);
                if (range.FirstRow == rowNum && range.FirstColumn == colNum)
                {
                    rowSpan = range.LastRow - range.FirstRow + 1;
                    colSpan = range.LastColumn - range.FirstColumn + 1;
                    break;
                }
            }

            try
            {
                isMerged = sheet.GetRow(rowNum).GetCell(colNum).IsMergedCell;
            }
            catch
            {
            }
            return isMerged;
        }

        /// <summary>
        /// Creates the row and cell if needed, then removes any comment on the cell.
        /// </summary>
        public void DeleteComment(string sheetName, int rowIndex, int columnIndex)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            IRow row = GetOrCreateRow(sheet, rowIndex);
            ICell cell = GetOrCreateColumn(row, columnIndex);
            cell.RemoveCellComment();
        }

        /// <summary>
        /// 删除工作表中所有规则批注。
        /// </summary>
        public void ClearComment(string sheetName)
        {
            // Uses the cached rules when present and deletes each rule's comment. It then drops
            // the cache entry, so a later read scans the sheet again.
            List<CommentRuleBase> commentRules = GetSheetJsonCommentRules(sheetName, false);
            foreach (CommentRuleBase rule in commentRules)
            {
                DeleteComment(rule.SheetName, rule.RowIndex, rule.ColumnIndex);
            }

            if (SheetCommentRulesDicts.ContainsKey(sheetName))
            {
                SheetCommentRulesDicts.Remove(sheetName);
            }
        }

        #endregion

        #region 保存

        /// <summary>
        /// The zoom is numerator/denominator, for example 3 and 4 for 75%.
        /// </summary>
        public void ZoomSheet(ISheet sheet, int numerator, int denominator)
        {
            sheet.SetZoom(numerator, denominator);
        }

        public void WriteToFile(string fileName)
        {
            WriteToFile(fileName, true);
        }

        /// <summary>
        /// Creates the target directory when missing and overwrites any existing file. calc chooses
        /// whether formulas are recalculated before writing.
        /// </summary>
        public void WriteToFile(string fileName, bool calc)
        {
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                Write(fileStream, calc);
            }
        }

        public void Write(Stream stream)
        {
            Write(stream, true);
        }

        /// <summary>
        /// With calc set, every formula is evaluated, and each sheet is flagged so the spreadsheet
        /// application recalculates again when the file is opened. RecalculationAll discards
        /// evaluation errors.
        /// </summary>
        public void Write(Stream stream, bool calc)
        {
            if (calc)
            {
                RecalculationAll();
                SetAllSheetsForceFormulaRecalculation(true);
            }
            iworkbook.Write(stream);
        }

        /// <summary>
        /// Sets or clears the recalculate-on-open flag on every sheet in the workbook.
        /// </summary>
        public void SetAllSheetsForceFormulaRecalculation(bool isRecalculate)
        {
            for (int i = 0; i < iworkbook.NumberOfSheets; i++)
                iworkbook.GetSheetAt(i).ForceFormulaRecalculation = isRecalculate;
        }

        #endregion

        #region 工作表操作

        /// <summary>
        /// 复制工作表
        /// </summary>
        /// <param name="sourceReport">源文件</param>
        /// <param name="sourceSheetName">拷贝的工作表名</param>
        public void CopySheetToWorkbook(NPOIExcelReport sourceReport, string sourceSheetName)
        {
            // For Excel2003, the sheet and its pictures are copied under the same name through
            // CopyHSSFSheetToHSSFWorkbook. For Excel2007, any sheet with that name is removed and
            // an empty sheet with the name is created. The branch follows this workbook's Format,
            // and sourceReport must hold the same kind of workbook.
            if (Format == ExcelFormat.Excel2003)
            {
                var excelap = sourceReport.Workbook as HSSFWorkbook;
                var newExcelap = (HSSFWorkbook)Workbook;
                CopyHSSFSheetToHSSFWorkbook(excelap, sourceSheetName, newExcelap, sourceSheetName);
            }
            else if (Format == ExcelFormat.Excel2007)
            {
                var excelap = sourceReport.Workbook as XSSFWorkbook;
                var newExcelap = (XSSFWorkbook)Workbook;
                var sheet = newExcelap.GetSheet(sourceSheetName) as XSSFSheet;
                if (sheet != null)
                {
                    RemoveSheet(sourceSheetName);
                }
                newExcelap.CreateSheet(sourceSheetName);
            }
        }

        /// <summary>
        /// Replaces any existing target sheet with a copy of the source sheet, then repairs picture
        /// references. Picture indices are 1-based. Each picture the target held before the copy is
        /// looked up in the picture list after the copy, and added if absent, so its old index maps
        /// to its current one.
        /// </summary>
        public void CopyHSSFSheetToHSSFWorkbook(HSSFWorkbook sourceWorkbook, string sourceSheetName, HSSFWorkbook targetWorkbook, string targetSheetName)
        {
            var picturesCollection = targetWorkbook.GetAllPictures() as IList<HSSFPictureData>;
            var sourceSheet = sourceWorkbook.GetSheet(sourceSheetName) as HSSFSheet;
            var sheet = targetWorkbook.GetSheet(targetSheetName) as HSSFSheet;
            if (sheet != null)
            {
                RemoveSheet(targetSheetName);
            }

            // CopyTo appends the sheet with both boolean flags set. The picture list is read again
            // afterwards because the copy may change it.
            sourceSheet.CopyTo(targetWorkbook, targetSheetName, true, true);
            var pictureIndexMapping = new Dictionary<int, int>();

            var copiedPicturesCollection = targetWorkbook.GetAllPictures() as IList<HSSFPictureData>;
            foreach (var picture in picturesCollection)
            {
                var originalPictureIndex = picturesCollection.IndexOf(picture) + 1;

                int copiedPictureIndex = copiedPicturesCollection.IndexOf(picture) + 1;
                if (copiedPictureIndex < 1)
                {
                    copiedPictureIndex = targetWorkbook.AddPicture(picture.Data, picture.PictureType);
                }
                pictureIndexMapping.Add(originalPictureIndex, copiedPictureIndex);
            }

            sheet = targetWorkbook.GetSheet(targetSheetName) as HSSFSheet;

            List<HSSFSheet> sheets = new List<HSSFSheet>() { sheet };
            // Pictures on the copied sheet are recreated at their own indices; pictures on every
            // other sheet are recreated with the mapped indices.
            RefreshHSSFPicture(sheets, null);

            var otherSheets = GetSheets(targetWorkbook, null).Select(s => s as HSSFSheet).ToList();
            otherSheets.Remove(sheet);

            // 清除无效的图片索引。
            RefreshHSSFPicture(otherSheets, pictureIndexMapping);
        }

        /// <summary>
        /// 刷新工作表图片。该处理用于修正 HSSFWorkbook.CopySheet 后的图像持有问题。（CopySheet 后，会残留源工作簿的图像内容。）
        /// </summary>
        /// <param name="sheets"></param>
        /// <param name="pictureIndexMapping"></param>
        private void RefreshHSSFPicture(List<HSSFSheet> sheets, Dictionary<int, int> pictureIndexMapping)
        {
            // Each picture is removed and recreated at the same anchor, with its mapped index or,
            // when no mapping applies, its own index. The shape list is copied first because
            // removing shapes changes the patriarch's collection during iteration.
            if (sheets == null)
                return ;

            foreach (var sheet in sheets)
            {
                var drawingPatriarch = sheet.DrawingPatriarch as HSSFPatriarch;
                if (drawingPatriarch != null)
                {
                    var shapes = drawingPatriarch.GetShapes();
                    List<HSSFShape> shapeList = new List<HSSFShape>(shapes);
                    foreach (var shape in shapeList)
                    {
                        if (shape is HSSFPicture)
                        {
                            var picture = shape as HSSFPicture;
                            int sourcePictureIndex = picture.PictureIndex;
                            int targetPictureIndex;
                            // 如果字典为空，则不会进行替换操作，直接删除和重建。
                            if (pictureIndexMapping == null
                                || !pictureIndexMapping.TryGetValue(sourcePictureIndex, out targetPictureIndex))
                            {
                                targetPictureIndex = sourcePictureIndex;
                            }

                            drawingPatriarch.RemoveShape(picture);
                            drawingPatriarch.CreatePicture(
                                picture.ClientAnchor,
                                targetPictureIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将指定的工作表移动到另外一张指定的工作表的位置，并激活该位置。
        /// </summary>
        /// <param name="sourceSheetName"></param>
        /// <param name="targetSheetName"></param>
        public void MoveSheetToFront(string sourceSheetName, string targetSheetName)
        {
            // Moves the source sheet to the index the target sheet holds now, then makes that
            // index the active and selected tab and removes the print area at that index.
            var toTheFrontSheetIndex = iworkbook.GetSheetIndex(targetSheetName);
            iworkbook.SetSheetOrder(sourceSheetName, toTheFrontSheetIndex);
            iworkbook.SetActiveSheet(toTheFrontSheetIndex);
            iworkbook.SetSelectedTab(toTheFrontSheetIndex);

            // 如果有打印区，先清空打印区。
            iworkbook.RemovePrintArea(toTheFrontSheetIndex);
        }

        /// <summary>
        /// Replaces every formula on the sheet with its computed value through EvaluateInCell, so
        /// the formulas are gone afterwards. A missing sheet is ignored, and an evaluator is
        /// created when none exists.
        /// </summary>
        public void EvaluateAndOverwriteCells(string sheetName)
        {
            ISheet sheet1 = Workbook.GetSheet(sheetName);
            if (null == sheet1)
                return;

            IFormulaEvaluator temporaryEvaluator = FormulaEvaluator;
            if (temporaryEvaluator == null)
                temporaryEvaluator = WorkbookFactory.CreateFormulaEvaluator(Workbook);

            for (int currentRow = sheet1.FirstRowNum; currentRow <= sheet1.LastRowNum; currentRow++)
            {
                IRow row = sheet1.GetRow(currentRow);
                if (null == row)
                    continue;

                int cellCount = row.FirstCellNum;
                while (cellCount <= row.LastCellNum)
                {
                    ICell cell = row.GetCell(cellCount);
                    if (null == cell)
                    {
                        cellCount++;
                        continue;
                    }

                    if (cell.CellType == CellType.Formula)
                    {
                        temporaryEvaluator.ClearAllCachedResultValues();
                        temporaryEvaluator.EvaluateInCell(cell);
                    }

                    cellCount++;
                }
            }
        }

        public void RemovePrintArea(string sheetName)
        {
            var sheetIndex = iworkbook.GetSheetIndex(sheetName);
            iworkbook.RemovePrintArea(sheetIndex);
        }

        /// <summary>
        /// Returns true with the print-area reference text when the sheet has a print area,
        /// otherwise false with null.
        /// </summary>
        public bool TryGetPrintArea(string sheetName, out string cellRangeAddressListString)
        {
            cellRangeAddressListString = null;
            var sheetIndex = iworkbook.GetSheetIndex(sheetName);
            var printArea = iworkbook.GetPrintArea(sheetIndex);
            var result = !string.IsNullOrEmpty(printArea);
            if (result)
            {
                cellRangeAddressListString = printArea;
            }
            return result;
        }

        /// <summary>
        /// 将名称为 sourceName 的工作表改成 targetName，sourceName 必须存在，targetName 必须不存在。
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="targetName"></param>
        public void SetSheetName(string sourceName, string targetName)
        {
            // Renames only when the source exists and the new name is unused. Otherwise nothing
            // happens, and nothing reports it.
            int sourceSheetIndex = iworkbook.GetSheetIndex(sourceName);
            int targetSheetIndex = iworkbook.GetSheetIndex(targetName);
            if (sourceSheetIndex > -1 && targetSheetIndex < 0)
            {
                iworkbook.SetSheetName(sourceSheetIndex, targetName);
            }
        }

        /// <summary>
        /// Clones the sheet, which appends the clone under a generated name, and then renames it.
        /// Returns null when the source doesn't exist. Exceptions from cloning or renaming reach
        /// the caller.
        /// </summary>
        public ISheet CopySheet(string sourceSheetName, string newSheetName)
        {
            int sourceSheetIndex = iworkbook.GetSheetIndex(sourceSheetName);
            if (sourceSheetIndex < 0)
            {
                return null;
            }

            try
            {
                ISheet newSheet = iworkbook.CloneSheet(sourceSheetIndex);
                int newSheetIndex = iworkbook.GetSheetIndex(newSheet);
                iworkbook.SetSheetName(newSheetIndex, newSheetName);
                return newSheet;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Excel中是否存在并非隐藏的该工作表
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <returns>是否存在</returns>
        public bool IsExistSheetAndNoHidden(string sheetName)
        {
            // True when the sheet exists and IsSheetHidden reports false for it.
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet != null && !Workbook.IsSheetHidden(Workbook.GetSheetIndex(sheet)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Excel中是否存在该工作表
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public bool IsExistSheet(string sheetName)
        {
            return Workbook.GetSheetIndex(sheetName) >= 0;
        }

        /// <summary>
        /// 获取Excel中工作表的行数
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <returns>行数</returns>
        public int GetTotleRowNumber(string sheetName)
        {
            // Returns LastRowNum + 1, or 0 when the sheet is missing.
            int result = 0;
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (null == sheet)
                return result;
            result = sheet.LastRowNum + 1;
            return result;
        }

        /// <summary>
        /// Returns the row's LastCellNum, one past its last cell index, or -1 when the sheet or row
        /// is missing.
        /// </summary>
        public int GetLastCellIndex(string sheetName, int rowIndex)
        {
            int result = -1;
            ISheet sheet = iworkbook.GetSheet(sheetName);
            if (null == sheet)
                return result;

            IRow currentRow = sheet.GetRow(rowIndex);
            if (null == currentRow)
                return result;

            result = currentRow.LastCellNum;
            return result;
        }
        #endregion

        #region 批注
        /// <summary>
        /// Builds the anchor and rich text for the workbook's format, applies the font to the whole
        /// comment text and attaches the comment to the cell. Visibility is set after the comment
        /// is attached.
        /// </summary>
        public void SetCellComment(IDrawing patr, ICell cell, int startRow, int startCol, int endRow, int endCol, string commentContent, IFont font, bool isVisible)
        {
            IClientAnchor ca = null;
            IRichTextString richStringComment = null;

            if (Format == ExcelFormat.Excel2003)
            {
                ca = new HSSFClientAnchor(0, 0, 0, 0, startRow, startCol, endRow, endCol);
                richStringComment = new HSSFRichTextString(commentContent);
            }
            else if (Format == ExcelFormat.Excel2007)
            {
                ca = new XSSFClientAnchor(0, 0, 0, 0, startRow, startCol, endRow, endCol);
                richStringComment = new XSSFRichTextString(commentContent);
            }

            IComment commentObj = patr.CreateCellComment(ca);
            commentObj.String = richStringComment;
            commentObj.String.ApplyFont(font);
            cell.CellComment = commentObj;

            cell.CellComment.Visible = isVisible;
        }

        #endregion

        /// <summary>
        /// In each whole-cell placeholder, replaces every occurrence of oldFieldPrefix with
        /// newFieldPrefix: "#OLD_Temp#" with OLD_ and NEW_ becomes "#NEW_Temp#".
        /// </summary>
        public void UpdateSheetDataFields(ISheet sheet, string oldFieldPrefix, string newFieldPrefix)
        {
            int rowCount = sheet.LastRowNum;
            for (int rowIndex = 0; rowIndex <= rowCount; rowIndex++)
            {
                IRow row = sheet.GetRow(rowIndex);
                if (null == row)
                    continue;

                for (int currentColumn = row.FirstCellNum; currentColumn <= row.LastCellNum; currentColumn++)
                {
                    ICell cell = row.GetCell(currentColumn);
                    if (null == cell)
                        continue;

                    if (cell.CellType == CellType.String && !string.IsNullOrEmpty(cell.StringCellValue))
                    {
                        if (cell.StringCellValue.StartsWith(DataFieldFlag) && cell.StringCellValue.EndsWith(DataFieldFlag))
                        {
                            cell.SetCellValue(cell.StringCellValue.Replace(oldFieldPrefix, newFieldPrefix));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds placeholder cells whose key is in startFields and returns their positions as
        /// Point(X = row, Y = column), sorted by row and then column. Keys at (4,1) and (4,3) give
        /// [(4,1),(4,3)]. Null is returned when nothing matches, or when the matches are not all on
        /// the first match's row, as with (4,1) and (5,2). The sheet is created if it doesn't
        /// exist.
        /// </summary>
        public List<Point> GetStartDataRowLocation(string sheetName, List<string> startFields)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return null;

            List<Point> tableLocationPoints = new List<Point>();

            int rowCount = sheet.LastRowNum;
            for (int rowIndex = 0; rowIndex <= rowCount; rowIndex++)
            {
                IRow row = sheet.GetRow(rowIndex);
                if (null == row)
                    continue;

                for (int currentColumn = row.FirstCellNum; currentColumn <= row.LastCellNum; currentColumn++)
                {
                    ICell cell = row.GetCell(currentColumn);
                    if (null == cell)
                        continue;

                    if (cell.CellType == CellType.String && !string.IsNullOrEmpty(cell.StringCellValue))
                    {
                        if (cell.StringCellValue.Length >= DataFieldFlag.Length * 2 && cell.StringCellValue.StartsWith(DataFieldFlag) && cell.StringCellValue.EndsWith(DataFieldFlag))
                        {
                            string key = cell.StringCellValue.Substring(DataFieldFlag.Length, cell.StringCellValue.Length - DataFieldFlag.Length * 2);
                            if (startFields.Contains(key))
                            {
                                tableLocationPoints.Add(new Point(rowIndex, currentColumn));
                            }
                        }
                    }
                }
            }

            if (tableLocationPoints.Count == 0)
                return null;

            var startPoint = tableLocationPoints[0];
            var columnDetectCount = tableLocationPoints.Count(p => startPoint.X == p.X);
            if (tableLocationPoints.Count != columnDetectCount)
                return null;

            tableLocationPoints.Sort((p1, p2) =>
            {
                if (p1.X == p2.X)
                    return p1.Y.CompareTo(p2.Y);
                else
                    return p1.X.CompareTo(p2.X);
            });

            return tableLocationPoints;
        }

        /// <summary>
        /// Replaces the cell's style with a new one that has only the four border styles, cast from
        /// their numeric codes. The old style's font, fill and number format are dropped, and each
        /// call adds a style to the workbook.
        /// </summary>
        public void SetCellBorder(string sheetName, int rowIndex, int cellIndex, short top, short bottom, short left, short right)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            if (null == sheet)
                return;

            IRow row = GetOrCreateRow(sheet, rowIndex);
            if (null == row)
                return;

            ICell cell = GetOrCreateColumn(row, cellIndex);
            if (null == cell)
                return;

            ICellStyle style = Workbook.CreateCellStyle();
            style.BorderTop = (NPOI.SS.UserModel.BorderStyle)top;
            style.BorderBottom = (NPOI.SS.UserModel.BorderStyle)bottom;
            style.BorderLeft = (NPOI.SS.UserModel.BorderStyle)left;
            style.BorderRight = (NPOI.SS.UserModel.BorderStyle)right;
            cell.CellStyle = style;
        }

        #region NPOI

        /// <summary>
        /// 删除工作表
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <returns>成功与否</returns>
        public bool RemoveSheet(string sheetName)
        {
            // Returns whether the sheet existed and was removed.
            int index = Workbook.GetSheetIndex(sheetName);
            if (index >= 0)
                Workbook.RemoveSheetAt(index);
            return index >= 0;
        }

        /// <summary>
        /// Codes: -1 missing, 1 visible, 2 hidden, 3 very hidden. They match SetSheetState's 1 to
        /// 3, but not GetSheetNamesWithState, where 0 means visible.
        /// </summary>
        public int GetSheetState(string sheetName)
        {
            int state = -1;
            int index = Workbook.GetSheetIndex(sheetName);
            if (index > -1)
            {
                if (Workbook.IsSheetHidden(index))
                    state = 2;
                else if (Workbook.IsSheetVeryHidden(index))
                    state = 3;
                else
                    state = 1;
            }
            return state;
        }

        /// <summary>
        /// 设置工作表状态
        /// </summary>
        /// <param name="sheetName">工作表名称</param>
        /// <param name="state">工作表状态 0:删除表，1:显示，2:隐藏，3:非常隐藏</param>
        /// <returns>成功与否</returns>
        public bool SetSheetState(string sheetName, int state)
        {
            return SetSheetState(new List<string>() { sheetName }, state);
        }

        /// <summary>
        /// 批量设置多个工作表的状态。
        /// </summary> 
        /// <param name="state">工作表状态 0:删除表，1:显示，2:隐藏，3:非常隐藏</param>
        /// <returns>成功与否</returns>
        public bool SetSheetState(IEnumerable<string> sheetNames, int state)
        {
            // Returns false only for an empty workbook. Sheets are walked from the last index
            // down, so deleting one (state 0) doesn't shift the indices still to be visited. Names
            // not in the workbook and unknown states do nothing, and errors on a sheet are
            // swallowed. Afterwards the previously first visible sheet is activated again, or the
            // next visible sheet after it if it was just hidden; nothing is activated if it was
            // deleted.
            int sheetCount = Workbook.NumberOfSheets;

            if (sheetCount == 0)
                return false;

            string currentActiveSheetName = GetFirstVisibleSheetName();

            for (int i = sheetCount - 1; i >= 0; i--)
            {
                try
                {
                    var sheetName = this.Workbook.GetSheetName(i);

                    // 如果工作簿中有 sheetNames 中的工作表名。
                    if (!sheetNames.Contains(sheetName))
                        continue;

                    switch (state)
                    {
                        case 0:
                            Workbook.RemoveSheetAt(i);
                            break;
                        case 1:
                            Workbook.SetSheetHidden(i, SheetState.Visible);
                            break;
                        case 2:
                            Workbook.SetSheetHidden(i, SheetState.Hidden);
                            break;
                        case 3:
                            // 非常隐藏
                            Workbook.SetSheetHidden(i, SheetState.VeryHidden);
                            break;
                    }
                }
                catch
                {
                }
            }

            SetActiveSheet(currentActiveSheetName);

            return true;
        }

        /// <summary>
        /// 获取指定状态的工作表名称集合
        /// </summary>
        /// <param name="state">0:显示的工作表，1:隐藏的工作表，2:非常隐藏的工作表</param>
        /// <returns>命名集合</returns>
        public List<string> GetSheetNamesWithState(int state)
        {
            // Codes: 0 visible (neither hidden nor very hidden), 1 hidden, 2 very hidden. Any
            // other code returns an empty list.
            List<string> result = new List<string>();
            int count = Workbook.NumberOfSheets;
            for (int i = 0; i < count; i++)
            {
                switch (state)
                {
                    case 0:
                        if (!Workbook.IsSheetHidden(i) && !Workbook.IsSheetVeryHidden(i)) result.Add(Workbook.GetSheetName(i));
                        break;
                    case 1:
                        if (Workbook.IsSheetHidden(i)) result.Add(Workbook.GetSheetName(i));
                        break;
                    case 2:
                        if (Workbook.IsSheetVeryHidden(i)) result.Add(Workbook.GetSheetName(i));
                        break;
                    default:
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取首个显示的工作表名称。
        /// </summary>
        /// <returns></returns>
        public string GetFirstVisibleSheetName()
        {
            // Returns the first sheet that is neither hidden nor very hidden, or the sheet at
            // index 0 when every sheet is hidden.
            int firstVisibleSheetIndex = 0;
            int sheetCount = Workbook.NumberOfSheets;
            for (int i = 0; i < sheetCount; i++)
            {
                // 获取第一个显示的工作表名称。
                if (!Workbook.IsSheetHidden(i) && !Workbook.IsSheetVeryHidden(i))
                {
                    firstVisibleSheetIndex = i;
                    break;
                }
            }

            var result = Workbook.GetSheetName(firstVisibleSheetIndex);

            return result;
        }

        /// <summary>
        /// Returns the first sheet, in workbook order, that is both in sheetNames and visible. When
        /// none qualifies, it falls back to the first visible sheet of the whole workbook.
        /// </summary>
        public string GetFirstVisibleSheetName(IEnumerable<string> sheetNames)
        {
            string result = null;
            int indexTemp = -1;
            bool detectedSheet = false;
            int count = Workbook.NumberOfSheets;
            for (int i = 0; i < count; i++)
            {
                indexTemp = i;
                result = Workbook.GetSheetName(indexTemp);
                // 获取第一个显示的工作表名称
                if (sheetNames.Contains(result) && !Workbook.IsSheetHidden(indexTemp) && !Workbook.IsSheetVeryHidden(indexTemp))
                {
                    detectedSheet = true;
                    break;
                }
            }

            if (!detectedSheet)
            {
                result = GetFirstVisibleSheetName();
            }

            return result;
        }

        /// <summary>
        /// Makes the first visible sheet both the active sheet and the selected tab.
        /// </summary>
        public void ActiveFirstVisibleSheet()
        {
            string firstVisibleSheetName = GetFirstVisibleSheetName();
            int firstVisibleSheetIndex = Workbook.GetSheetIndex(firstVisibleSheetName);
            
            Workbook.SetActiveSheet(firstVisibleSheetIndex);
            // 选择的工作表，否则其它工作表将无法显示，甚至重新打开后仍然无法显示。
            Workbook.SetSelectedTab(firstVisibleSheetIndex);
        }

        /// <summary>
        /// 试图保留一组工作表名称，将其他的工作表配置为指定的状态。
        /// </summary>
        /// <param name="necessarySheetNames"></param>
        /// <param name="activeSheetName"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool SetOtherSheetsState(IEnumerable<string> necessarySheetNames, string activeSheetName, int state)
        {
            // Applies state to every sheet not named in necessarySheetNames, walking from the last
            // index so deletions don't shift sheets still to be visited. Only 0 (delete), 1
            // (visible) and 2 (hidden) are handled. It then activates activeSheetName, or the next
            // visible sheet after it.
            int sheetCount = Workbook.NumberOfSheets;

            if (sheetCount == 0)
                return false;

            // 反向处理工作表（确保前面的工作表索引不会发生改变）
            for (int i = sheetCount - 1; i >= 0; i--)
            {
                string sheetName = Workbook.GetSheetName(i);
                if (necessarySheetNames.Contains(sheetName))
                {
                    continue;
                }

                switch (state)
                {
                    case 0:
                        Workbook.RemoveSheetAt(i);
                        break;
                    case 1:
                        Workbook.SetSheetHidden(i, SheetState.Visible);
                        break;
                    case 2:
                        Workbook.SetSheetHidden(i, SheetState.Hidden);
                        break;
                }
            }

            SetActiveSheet(activeSheetName);

            return true;
        }

        /// <summary>
        /// 插入工作表
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="index">索引</param>
        public bool InsertSheet(string sheetName, int index)
        {
            // Returns false if the name already exists. The new sheet is created at the end and
            // moved into place by pushing each sheet at or after index one position later, from
            // the back. With A, B, C and index 1: C goes to 3, then B to 2, which leaves A, X, B,
            // C.
            ISheet in_sheet = iworkbook.GetSheet(sheetName);
            if (null != in_sheet)
                return false;

            ISheet newSheet = iworkbook.CreateSheet(sheetName);
            for (int i = iworkbook.NumberOfSheets - 2; i >= 0; i--)
            {
                if (i >= index)
                {
                    string nm1 = Workbook.GetSheetName(i);
                    iworkbook.SetSheetOrder(nm1, i + 1);
                }
            }

            return true;
        }

        /// <summary>
        /// 获取所有的工作表名称（包括隐藏的）
        /// </summary>
        /// <returns>工作表名称集合</returns>
        public List<string> GetAllSheets()
        {
            List<string> result = new List<string>();
            int count = Workbook.NumberOfSheets;
            for (int i = 0; i < count; i++)
            {
                result.Add(Workbook.GetSheetName(i));
            }
            return result;
        }

        /// <summary>
        /// 获取所有的可见工作表名称（不包括隐藏的）
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllDisplaySheets()
        {
            List<string> result = new List<string>();
            int count = Workbook.NumberOfSheets;
            for (int i = 0; i < count; i++)
            {
                if (!Workbook.IsSheetHidden(i) && !Workbook.IsSheetVeryHidden(i))
                {
                    result.Add(Workbook.GetSheetName(i));
                }
            }
            return result;
        }

        /// <summary>
        /// Hides each sheet whose name is in the list. Other sheets keep their state, and names not
        /// in the workbook are ignored. Returns false only for an empty workbook.
        /// </summary>
        public bool SetSheetsHidden(List<string> hideSheetsName)
        {
            int sheetCount = Workbook.NumberOfSheets;
            if (sheetCount == 0)
                return false;

            for (int i = sheetCount - 1; i >= 0; i--)
            {
                string sheetName = Workbook.GetSheetName(i);
                if (!string.IsNullOrEmpty(hideSheetsName.Where(t => t == sheetName).FirstOrDefault()))
                {
                    Workbook.SetSheetHidden(i, SheetState.Hidden);
                }
            }
            return true;
        }

        

        /// <summary>
        /// 校正工作表显示状态。
        /// </summary>
        /// <param name="sheetName"></param>
        public void SetActiveSheet(string sheetName)
        {
            // Starting at the named sheet and wrapping around, activates and selects the first
            // sheet that is neither hidden nor very hidden. With four sheets where indices 2 and 3
            // are hidden, asking for index 2 ends on 0. If every sheet is hidden, the last index
            // tried is used. A missing name does nothing.
            ISheet currActiveSheet = Workbook.GetSheet(sheetName);
            if (currActiveSheet != null)
            {
                int currActiveIndex = Workbook.GetSheetIndex(currActiveSheet);

                int sheetCount = Workbook.NumberOfSheets;
                for (int i = 0; i < sheetCount; i++)
                {
                    currActiveIndex = (Workbook.GetSheetIndex(currActiveSheet) + i) % sheetCount;
                    if (!Workbook.IsSheetHidden(currActiveIndex) && !Workbook.IsSheetVeryHidden(currActiveIndex))
                    {
                        break;
                    }
                }

                Workbook.SetActiveSheet(currActiveIndex);
                Workbook.SetSelectedTab(currActiveIndex);
            }
        }

        #endregion

        #region 插入图片

        /// <summary>
        /// 向工作表添加图片（默认为 Png 格式）
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="snapShot"></param>
        /// <param name="isResize"></param>
        public void InsertPicture(string sheetName, int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2, System.Drawing.Image snapShot, bool isResize)
        {
            // Delegates to the overload that takes an image format, using PNG.
            this.InsertPicture(sheetName, 0, 0, 0, 0, col1, row1, col2, row2, snapShot, isResize, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// Encodes the image in imageFormat. When the image has a Tag, its workbook picture index
        /// is reused from WorkbookPictureIndexDicts, or added and remembered. Untagged images are
        /// added to the workbook on every call. The anchor type follows Format, and isResize lets
        /// NPOI resize the picture to its natural size from the anchor's top-left.
        /// </summary>
        public void InsertPicture(string sheetName, int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2, System.Drawing.Image snapShot, bool isResize, ImageFormat imageFormat)
        {
            using (MemoryStream oStream = new MemoryStream())
            {
                snapShot.Save(oStream, imageFormat);
                byte[] bytes = oStream.ToArray();

                int pictureDataIndex = -1;
                if (snapShot.Tag != null)
                {
                    var tagString = snapShot.Tag.ToString();
                    if (WorkbookPictureIndexDicts.ContainsKey(tagString))
                    {
                        pictureDataIndex = WorkbookPictureIndexDicts[tagString];
                    }
                    else
                    {
                        PictureType pictureType = ImageFormatToPictureType(imageFormat);
                        pictureDataIndex = Workbook.AddPicture(bytes, pictureType);
                        WorkbookPictureIndexDicts.Add(tagString, pictureDataIndex);
                    }
                }

                if (pictureDataIndex < 0)
                {
                    PictureType pictureType = ImageFormatToPictureType(imageFormat);
                    pictureDataIndex = Workbook.AddPicture(bytes, pictureType);
                }

                ISheet sheet1 = GetOrCreateSheet(sheetName);

                IDrawing patriarch = sheet1.CreateDrawingPatriarch();

                IClientAnchor hssfAnchor = null;
                if (Format == ExcelFormat.Excel2003)
                {
                    hssfAnchor = new NPOI.HSSF.UserModel.HSSFClientAnchor(dx1, dy1, dx2, dy2, col1, row1, col2, row2);
                }
                else if (Format == ExcelFormat.Excel2007)
                {
                    hssfAnchor = new NPOI.XSSF.UserModel.XSSFClientAnchor(dx1, dy1, dx2, dy2, col1, row1, col2, row2);
                }

                IPicture pictureHandle = patriarch.CreatePicture(hssfAnchor, pictureDataIndex);
                if (isResize)
                    pictureHandle.Resize();
            }
        }

        /// <summary>
        /// Null gives the enum's default value. Image formats without a matching NPOI picture type
        /// give PictureType.None.
        /// </summary>
        private PictureType ImageFormatToPictureType(ImageFormat imageFormat)
        {
            PictureType pictureType;
            if (imageFormat == null)
            {
                pictureType = default(PictureType);
            }
            else if (imageFormat.Equals(ImageFormat.Bmp))
            {
                pictureType = PictureType.BMP;
            }
            else if (imageFormat.Equals(ImageFormat.Emf))
            {
                pictureType = PictureType.EMF;
            }
            else if (imageFormat.Equals(ImageFormat.Gif))
            {
                pictureType = PictureType.GIF;
            }
            else if (imageFormat.Equals(ImageFormat.Jpeg))
            {
                pictureType = PictureType.JPEG;
            }
            else if (imageFormat.Equals(ImageFormat.Png))
            {
                pictureType = PictureType.PNG;
            }
            else if (imageFormat.Equals(ImageFormat.Tiff))
            {
                pictureType = PictureType.TIFF;
            }
            else if (imageFormat.Equals(ImageFormat.Wmf))
            {
                pictureType = PictureType.WMF;
            }
            else
            {
                pictureType = PictureType.None;
            }

            return pictureType;
        }

        /// <summary>
        /// Hashes the bytes of the image encoded in imageFormat, so images whose encoded bytes are
        /// equal get the same tag.
        /// </summary>
        public static string ComputeImageMd5(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, imageFormat);
                byte[] buffer1 = ms.ToArray();

                string md5 = MD5Hash.GetMd5Hash(buffer1);

                return md5;
            }
        }

        #endregion

        /// <summary>
        /// Reuses the sheet's existing drawing, so a chart is added next to earlier shapes; a
        /// drawing is created only when the sheet has none.
        /// </summary>
        private IDrawing GetOrCreateDrawingPatriarch(string sheetName)
        {
            ISheet sheet = GetOrCreateSheet(sheetName);
            IDrawing drawing = sheet.DrawingPatriarch;
            if (drawing == null)
            {
                drawing = sheet.CreateDrawingPatriarch();
            }
            return drawing;
        }

        #region 图表

        /// <summary>
        /// XSSF Chart (see XSSFChart) usage is currently styled for scatter plots
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="firstRowIndex"></param>
        /// <param name="firstColumnIndex"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="lastColumnIndex"></param>
        /// <param name="seriesTitles"></param>
        /// <param name="seriesXs"></param>
        /// <param name="seriesYs"></param>
        public void CreateScatterChart<TX, TY>(string sheetName, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex, IEnumerable<string> seriesTitles, IEnumerable<IEnumerable<TX>> seriesXs, IEnumerable<IEnumerable<TY>> seriesYs)
        {
            // Anchors the chart over rows firstRowIndex..lastRowIndex and columns
            // firstColumnIndex..lastColumnIndex inclusive. The +1 on the end indices is needed
            // because the anchor ends at the top-left of its second cell. The number of series
            // comes from seriesTitles, and the X and Y sequences are taken at the same positions,
            // so each needs at least as many entries as there are titles.
            IDrawing drawing = GetOrCreateDrawingPatriarch(sheetName);

            IClientAnchor createAnchor = drawing.CreateAnchor(0, 0, 0, 0, firstColumnIndex, firstRowIndex, lastColumnIndex + 1, lastRowIndex + 1);
            IChart chart1 = drawing.CreateChart(createAnchor);
            IChartLegend chartLegend = chart1.GetOrCreateLegend();
            chartLegend.Position = LegendPosition.Bottom;
            IScatterChartData<TX, TY> data = chart1.ChartDataFactory.CreateScatterChartData<TX, TY>();

            IChartAxis bottomAxis = chart1.ChartAxisFactory.CreateValueAxis(AxisPosition.Bottom);
            bottomAxis.MajorTickMark = AxisTickMark.Outside;
            bottomAxis.Crosses = AxisCrosses.Minimum;
            bottomAxis.NumberFormat = "[$-F400]h:mm:ss AM/PM";

            IChartAxis leftAxis = chart1.ChartAxisFactory.CreateValueAxis(AxisPosition.Left);
            leftAxis.MajorTickMark = AxisTickMark.Outside;
            leftAxis.MinorTickMark = AxisTickMark.Inside;
            leftAxis.Crosses = AxisCrosses.Minimum;

            int seriesCount = seriesTitles.Count();
            for (int i = 0; i < seriesCount; i++)
            {
                string seriesTitle = seriesTitles.ElementAt(i);
                IEnumerable<TX> seriesX = seriesXs.ElementAt(i);
                IEnumerable<TY> seriesY = seriesYs.ElementAt(i);

                IChartDataSource<TX> xs = DataSources.FromArray(seriesX.ToArray());
                IChartDataSource<TY> ys1 = DataSources.FromArray(seriesY.ToArray());
                IScatterChartSeries<TX, TY> series1 = data.AddSeries(xs, ys1);
                series1.SetTitle(seriesTitle);
            }

            chart1.Plot(data, bottomAxis, leftAxis);
        }

        #endregion

        #region 扩充工作表行

        /// <summary>
        /// 尾部扩充列
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="cellInsertIndex"></param>
        public void InsertColumn(string sheetName, int cellInsertIndex)
        {
            // Shifts values one column right from cellInsertIndex in every row up to LastRowNum,
            // creating missing rows. Only values move: formulas as their evaluated results, dates
            // as text. Styles stay where they are. Example: for a row with A to C (LastCellNum 3)
            // and index 1, D takes C, C takes B, and B is cleared.
            ISheet sheet1 = GetOrCreateSheet(sheetName);
            int rowCount = sheet1.LastRowNum;


            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = GetOrCreateRow(sheet1, currentRow);
                int cellCount = row.LastCellNum;

                for (int j = cellCount; j > cellInsertIndex; j--)
                {
                    ICell desCell = GetOrCreateColumn(row, j);
                    ICell srcCell = GetOrCreateColumn(row, j - 1);
                    SetCellValue(desCell, GetCellValue(srcCell));
                    // An empty string clears the source cell through SetCellValue(ICell, object).
                    SetCellValue(srcCell, (object)"");
                }
            }
        }

        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="cellInsertIndex"></param>
        /// <param name="list"></param>
        public void InsertColumn(string sheetName, int cellInsertIndex, List<object> list)
        {
            // Same shift as the single-argument overload, then writes list[row] into the freed
            // cell for rows that have a list entry. The list is indexed by row number from 0, and
            // null or empty entries leave the cell blank.
            ISheet sheet1 = GetOrCreateSheet(sheetName);
            int rowCount = sheet1.LastRowNum;


            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = GetOrCreateRow(sheet1, currentRow);
                int cellCount = row.LastCellNum;

                for (int j = cellCount; j > cellInsertIndex; j--)
                {
                    ICell desCell = GetOrCreateColumn(row, j);
                    ICell srcCell = GetOrCreateColumn(row, j - 1);
                    SetCellValue(desCell, GetCellValue(srcCell));
                    SetCellValue(srcCell, (object)"");
                }

                if (list != null && currentRow < list.Count)
                {
                    ICell srcCell = GetOrCreateColumn(row, cellInsertIndex);
                    SetCellValue(srcCell, new NPOIValue(list[currentRow]));
                }
            }
        }

        public void InsertEmptyRow(string sheetName, int insertRowIndex)
        {
            InsertEmptyRows(sheetName, insertRowIndex, 1, true);
        }

        /// <summary>
        /// Inserts insertRowCount empty rows at insertRowIndex. Merged regions are adjusted first.
        /// Rows from the last one up to the insert index are copied insertRowCount rows lower,
        /// bottom-up, so each source is copied before it is overwritten. isTopOrBottomStyle picks
        /// the style row: true the row above, false the row at the insert index (taken before the
        /// shift), null none. Inserting 2 rows at 3 with last row 5 copies 5→7, 4→6 and 3→5, then
        /// creates rows 4 and 3.
        /// </summary>
        public void InsertEmptyRows(string sheetName, int insertRowIndex, int insertRowCount, bool? isTopOrBottomStyle)
        {
            if (insertRowIndex < 0 || insertRowCount < 1)
                return;

            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
                return;

            // 调整合并单元格
            this.InsertRowAndColumnInMergedRegions(sheet, insertRowIndex, insertRowCount, -1, -1);

            int firstRowIndex = sheet.FirstRowNum;
            int lastRowIndex = sheet.LastRowNum;

            // 样式来源行：true 取插入位置上方的行，false 取插入位置的行。
            int sourceStyleRowIndex = -1;

            if (isTopOrBottomStyle == true)
            {
                int styleIndex = insertRowIndex - 1;
                sourceStyleRowIndex = styleIndex < 0 ? -1 : styleIndex;
            }
            else if (isTopOrBottomStyle == false)
            {
                sourceStyleRowIndex = insertRowIndex;
            }

            IRow sourceStyleRow = null;
            if (sourceStyleRowIndex > -1)
                sourceStyleRow = sheet.GetRow(sourceStyleRowIndex);

            short cellHeight = -1;
            if (sourceStyleRow != null)
                cellHeight = sourceStyleRow.Height;

            if (insertRowIndex <= lastRowIndex)
            {
                for (int currentRowIndex = lastRowIndex; currentRowIndex >= insertRowIndex; currentRowIndex--)
                {
                    int targetRowIndex = currentRowIndex + insertRowCount;

                    IRow sourceRow = sheet.GetRow(currentRowIndex);
                    if (sourceRow == null)
                        sourceRow = sheet.CreateRow(currentRowIndex);

                    IRow targetRow = sheet.GetRow(targetRowIndex);
                    if (targetRow == null)
                        targetRow = sheet.CreateRow(targetRowIndex);

                    // 复制行高
                    targetRow.Height = sourceRow.Height;

                    int firstCellIndex = sourceRow.FirstCellNum;
                    int lastCellIndex = sourceRow.LastCellNum;
                    // Rows without cells get only their height copied.
                    if (firstCellIndex < 0 || lastCellIndex < 0)
                        continue;

                    for (int columnIndex = firstCellIndex; columnIndex <= lastCellIndex; columnIndex++)
                    {
                        ICell sourceCell = sourceRow.GetCell(columnIndex);
                        if (sourceCell == null)
                            sourceCell = sourceRow.CreateCell(columnIndex);

                        ICell targetCell = targetRow.GetCell(columnIndex);
                        if (targetCell == null)
                            targetCell = targetRow.CreateCell(columnIndex);

                        CopyCell(sourceCell, ref targetCell);
                    }
                }
            }

            // 创建插入的空行
            int lastInsertRowIndex = insertRowIndex + insertRowCount - 1;
            // CreateRow gives a new empty row even where a row existed, so the old contents at the
            // insert positions are dropped; their copies already sit lower down.
            for (int i = lastInsertRowIndex; i >= insertRowIndex; i--)
            {
                IRow row = sheet.CreateRow(i);

                // 在存在样式来源行时才复制。
                if (cellHeight > -1)
                    row.Height = cellHeight;

                if (sourceStyleRow != null)
                {
                    int firstCellIndex = sourceStyleRow.FirstCellNum;
                    int lastCellIndex = sourceStyleRow.LastCellNum;
                    for (int columnIndex = firstCellIndex; columnIndex <= lastCellIndex; columnIndex++)
                    {
                        ICell sourceStyleCell = sourceStyleRow.GetCell(columnIndex);
                        if (sourceStyleCell == null)
                            continue;

                        ICell insertEmptyCell = row.GetCell(columnIndex);
                        if (insertEmptyCell == null)
                            insertEmptyCell = row.CreateCell(columnIndex);

                        insertEmptyCell.CellStyle = sourceStyleCell.CellStyle;
                    }
                }
            }
        }

        public void InsertEmptyColumn(string sheetName, int insertColumnIndex)
        {
            InsertEmptyColumns(sheetName, insertColumnIndex, 1, true);
        }

        /// <summary>
        /// Column version of InsertEmptyRows. Merged regions are adjusted, each row's cells from
        /// LastCellNum down to the insert index are copied insertColumnCount places right, and the
        /// inserted cells are created again. Their style comes from the column left of the
        /// insertion (true), the column at it (false, read before shifting) or nowhere (null).
        /// Column widths are then shifted right, and the inserted columns take the style column's
        /// width.
        /// </summary>
        public void InsertEmptyColumns(string sheetName, int insertColumnIndex, int insertColumnCount, bool? isLeftOrRightStyle)
        {
            if (insertColumnIndex < 0 || insertColumnCount < 1)
                return;

            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
                return;

            // 调整合并单元格
            this.InsertRowAndColumnInMergedRegions(sheet, -1, -1, insertColumnIndex, insertColumnCount);

            int overallFirstColumnIndex = -1;
            int overallLastColumnIndex = -1;

            int sourceStyleColumnIndex = -1;

            // 样式来源列：true 取插入位置左侧的列，false 取插入位置的列。
            if (isLeftOrRightStyle == true)
            {
                int columnIndex = insertColumnIndex - 1;
                sourceStyleColumnIndex = columnIndex < 0 ? -1 : columnIndex;
            }
            else if (isLeftOrRightStyle == false)
            {
                sourceStyleColumnIndex = insertColumnIndex;
            }

            int cellWidth = -1;
            if (sourceStyleColumnIndex > -1)
                cellWidth = sheet.GetColumnWidth(sourceStyleColumnIndex);

            int firstRowIndex = sheet.FirstRowNum;
            int lastRowIndex = sheet.LastRowNum;
            for (int currentRowIndex = firstRowIndex; currentRowIndex <= lastRowIndex; currentRowIndex++)
            {
                IRow row = sheet.GetRow(currentRowIndex);
                if (null == row)
                    continue;

                int firstCellIndex = row.FirstCellNum;
                int lastCellIndex = row.LastCellNum;

                if (firstCellIndex < overallFirstColumnIndex)
                    overallFirstColumnIndex = firstCellIndex;

                if (lastCellIndex > overallLastColumnIndex)
                    overallLastColumnIndex = lastCellIndex;

                ICell insertRangeSourceCell = null;
                if (sourceStyleColumnIndex > -1)
                    insertRangeSourceCell = row.GetCell(sourceStyleColumnIndex);

                // Copying runs from right to left, so each source is copied before it is
                // overwritten. Starting at LastCellNum, one past the last cell, first creates an
                // empty cell there and copies it as blank.
                if (insertColumnIndex <= lastCellIndex)
                {
                    for (int j = lastCellIndex; j >= insertColumnIndex; j--)
                    {
                        int insertedCellIndex = j + insertColumnCount;
                        ICell originalCell = row.GetCell(j);
                        if (originalCell == null)
                            originalCell = row.CreateCell(j);

                        ICell insertedCell = row.GetCell(insertedCellIndex);
                        if (insertedCell == null)
                            insertedCell = row.CreateCell(insertedCellIndex);

                        CopyCell(originalCell, ref insertedCell);
                    }
                }

                // 创建插入的空单元格
                int lastInsertColumnIndex = insertColumnIndex + insertColumnCount - 1;
                for (int i = lastInsertColumnIndex; i >= insertColumnIndex; i--)
                {
                    ICell sourceEmptyCell = row.CreateCell(i);

                    // 在存在样式来源单元格时才复制样式。
                    if (insertRangeSourceCell != null)
                        sourceEmptyCell.CellStyle = insertRangeSourceCell.CellStyle;
                }
            }

            // 插入列宽
            if (insertColumnIndex <= overallLastColumnIndex)
            {
                // Widths move from right to left for the same reason as the cells. The loop starts
                // at the largest LastCellNum seen in any row.
                for (int columnIndex = overallLastColumnIndex; columnIndex >= insertColumnIndex; columnIndex--)
                {
                    // 位移插入列后的所有列，改变列宽。
                    int insertedCellIndex = columnIndex + insertColumnCount;

                    int columnWidth = sheet.GetColumnWidth(columnIndex);
                    sheet.SetColumnWidth(insertedCellIndex, columnWidth);
                }
            }

            if (cellWidth > -1)
            {
                int lastInsertColumnIndex = insertColumnIndex + insertColumnCount - 1;
                for (int columnIndex = lastInsertColumnIndex; columnIndex >= insertColumnIndex; columnIndex--)
                {
                    sheet.SetColumnWidth(columnIndex, cellWidth);
                }
            }
        }

        /// <summary>
        /// Adjusts merged regions for inserted rows, columns or both; pass -1 to skip one of them.
        /// A region that starts before the insertion point and reaches it grows, and a region
        /// starting at or after it moves. Inserting 2 rows at row 3: region 2..4 becomes 2..6, 3..4
        /// becomes 5..6, and 0..1 stays. All regions are then removed, from the end, and the
        /// adjusted addresses added back.
        /// </summary>
        private void InsertRowAndColumnInMergedRegions(ISheet sheet, int insertRowIndex, int insertRowCount, int insertColumnIndex, int insertColumnCount)
        {
            List<CellRangeAddress> ranges = new List<CellRangeAddress>();
            for (int i = 0; i < sheet.NumMergedRegions; i++)
            {
                CellRangeAddress range = sheet.GetMergedRegion(i);
                ranges.Add(range);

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
            }

            for (int i = sheet.NumMergedRegions - 1; i >= 0; i--)
                sheet.RemoveMergedRegion(i);
            foreach (CellRangeAddress range in ranges)
                sheet.AddMergedRegion(range);
        }

        /// <summary>
        /// 插入列，并且可以设置标题
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="cellInsertIndex">插入的列的索引</param>
        /// <param name="list">根据行插入的列值</param>
        /// <param name="header">插入的列的标题</param>
        /// <param name="headerRowIndex">标题行索引，小于 0 时没有标题</param>
        public void InsertColumnWithHeader(string sheetName, int cellInsertIndex, List<object> list, object header, int headerRowIndex)
        {
            // Shifts cells right as InsertColumn does, but only from headerRowIndex down, or from
            // row 0 when headerRowIndex is negative (no header). The header goes into the header
            // row, and list items fill the following rows in order, using a counter separate from
            // the row index. With header row 2, row 2 gets the header, row 3 list[0] and row 4
            // list[1].
            bool hasHeader = headerRowIndex >= 0;
            if (!hasHeader) headerRowIndex = 0;

            ISheet sheet1 = GetOrCreateSheet(sheetName);
            int rowCount = sheet1.LastRowNum;

            int listItemCounter = 0;

            for (int currentRow = headerRowIndex; currentRow <= rowCount; currentRow++)
            {
                IRow row = GetOrCreateRow(sheet1, currentRow);
                int cellCount = row.LastCellNum;

                for (int j = cellCount; j > cellInsertIndex; j--)
                {
                    ICell desCell = GetOrCreateColumn(row, j);
                    ICell srcCell = GetOrCreateColumn(row, j - 1);
                    SetCellValue(desCell, GetCellValue(srcCell));
                    SetCellValue(srcCell, (object)"");
                }

                if (hasHeader && currentRow == headerRowIndex)
                {
                    ICell srcCell = GetOrCreateColumn(row, cellInsertIndex);
                    SetCellValue(srcCell, new NPOIValue(header));
                }
                else
                {
                    if (list != null && listItemCounter < list.Count)
                    {
                        ICell srcCell = GetOrCreateColumn(row, cellInsertIndex);
                        SetCellValue(srcCell, new NPOIValue(list[listItemCounter]));
                    }

                    listItemCounter++;
                }
            }
        }

        #endregion

        /// <summary>
        /// 获取代表某字段名占位符的行号，行号索引从 0 开始
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public int GetRowIndexByFieldName(string sheetName, string fieldName)
        {
            // Scans top to bottom and left to right for a cell whose whole text is DataFieldFlag +
            // fieldName + DataFieldFlag and returns its row. Returns -1 when the sheet or the
            // field is missing.
            ISheet sheet1 = Workbook.GetSheet(sheetName);
            if (sheet1 == null)
                return -1;

            int rowCount = sheet1.LastRowNum;
            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = sheet1.GetRow(currentRow);

                if (null == row)
                    continue;

                for (int currentColumn = row.FirstCellNum; currentColumn <= row.LastCellNum; currentColumn++)
                {
                    ICell cell = row.GetCell(currentColumn);
                    if (null == cell)
                        continue;

                    if (cell.CellType == CellType.String && !string.IsNullOrEmpty(cell.StringCellValue))
                    {
                        if (cell.StringCellValue.StartsWith(DataFieldFlag) && cell.StringCellValue.EndsWith(DataFieldFlag))
                        {
                            if (cell.StringCellValue.Equals(string.Format("{0}{1}{2}", DataFieldFlag, fieldName, DataFieldFlag)))
                                return currentRow;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Exact, case-sensitive match on string cells. Returns -1 when nothing matches or the
        /// sheet is missing.
        /// </summary>
        public int GetRowIndexByCellValue(string sheetName, string cellValue)
        {
            ISheet sheet1 = Workbook.GetSheet(sheetName);
            if (sheet1 == null)
                return -1;

            int rowCount = sheet1.LastRowNum;
            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = sheet1.GetRow(currentRow);

                if (null == row)
                    continue;

                for (int currentColumn = row.FirstCellNum; currentColumn <= row.LastCellNum; currentColumn++)
                {
                    ICell cell = row.GetCell(currentColumn);
                    if (null == cell)
                        continue;

                    if (cell.CellType == CellType.String && !string.IsNullOrEmpty(cell.StringCellValue))
                    {
                        if (cell.StringCellValue == cellValue)
                        {
                            return currentRow;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// 获取可能多行的行号（差异性：返回行号集合）
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public HashSet<int> GetRowIndexListByFieldName(string sheetName, string fieldName)
        {
            // Recalculates the whole workbook first so cached formula results are current. It then
            // collects rows where a formula's string result is a placeholder equal to fieldName.
            // fieldName is compared with the whole text, flags included ("#KEY#"), whereas
            // GetRowIndexByFieldName adds the flags itself. A missing sheet returns null, not an
            // empty set.
            HashSet<int> rowIndexList = new HashSet<int>();

            ISheet sheet1 = Workbook.GetSheet(sheetName);
            if (sheet1 == null)
                return null;

            RecalculationAll();

            int rowCount = sheet1.LastRowNum;

            for (int currentRow = 0; currentRow <= rowCount; currentRow++)
            {
                IRow row = sheet1.GetRow(currentRow);

                if (null == row)
                    continue;

                for (int currentColumn = row.FirstCellNum; currentColumn <= row.LastCellNum; currentColumn++)
                {
                    ICell cell = row.GetCell(currentColumn);
                    if (null == cell)
                        continue;

                    if (cell.CellType == CellType.Formula && cell.CachedFormulaResultType == CellType.String)
                    {
                        if (!string.IsNullOrEmpty(cell.StringCellValue))
                        {
                            if (cell.StringCellValue.StartsWith(DataFieldFlag) && cell.StringCellValue.EndsWith(DataFieldFlag))
                            {
                                if (cell.StringCellValue.Equals(fieldName))
                                    rowIndexList.Add(currentRow);
                            }
                        }
                    }
                }
            }

            return rowIndexList;
        }

        /// <summary>
        /// 配置工作簿的引用工作簿环境，处理引用其他工作簿的公式。
        /// </summary>
        /// <param name="currentFormulaEvaluator"></param>
        private void SetupReferencedWorkbooks(IFormulaEvaluator currentFormulaEvaluator)
        {
            // Needs ReferencedWorkbookFilePaths, which exists only after EnableReferencedWorkbook
            // has been set to true. Each referenced file is read into its own workbook and
            // evaluator, and the current workbook takes the last slot of the arrays. Evaluators
            // are keyed by file name without directory, so two referenced files with the same
            // name, or one named like the current workbook, make Dictionary.Add throw.
            int workbookCount = ReferencedWorkbookFilePaths.Count;
            string[] paths = new string[workbookCount + 1];
            string[] fileNames = new string[workbookCount + 1];
            IFormulaEvaluator[] formulaEvaluators = new IFormulaEvaluator[workbookCount + 1];
            Dictionary<string, IFormulaEvaluator> referenceWorkbookDictionary = new Dictionary<string, IFormulaEvaluator>();

            for (int i = 0; i < workbookCount; i++)
            {
                paths[i] = ReferencedWorkbookFilePaths[i];
                IWorkbook referenceWorkbook;
                // The stream is closed right after parsing; the workbook stays in memory for its
                // evaluator.
                using (FileStream stream = new FileStream(paths[i], FileMode.Open, FileAccess.Read, FileShare.Delete))
                {
                    referenceWorkbook = WorkbookFactory.Create(stream);
                }

                formulaEvaluators[i] = WorkbookFactory.CreateFormulaEvaluator(referenceWorkbook);

                string fileName = Path.GetFileName(paths[i]);

                fileNames[i] = fileName;
                referenceWorkbookDictionary.Add(fileName, formulaEvaluators[i]);
            }

            paths[workbookCount] = WorkbookFilePath;
            formulaEvaluators[workbookCount] = currentFormulaEvaluator;

            string currentWorkbookFileName = Path.GetFileName(paths[workbookCount]);
            fileNames[workbookCount] = currentWorkbookFileName;
            referenceWorkbookDictionary.Add(currentWorkbookFileName, currentFormulaEvaluator);

            if (Format == ExcelFormat.Excel2003)
            {
                // For HSSF the static environment also receives the paths, in the same order as
                // the evaluators.
                NPOI.HSSF.UserModel.HSSFFormulaEvaluator.SetupEnvironment(paths, formulaEvaluators.Select(e => e as NPOI.HSSF.UserModel.HSSFFormulaEvaluator).ToArray());
            }
            currentFormulaEvaluator.SetupReferencedWorkbooks(referenceWorkbookDictionary);
        }

        /// <summary>
        /// Clears the evaluator cache and evaluates every formula. Any exception from EvaluateAll
        /// is discarded, so writing continues even when some formula can't be evaluated.
        /// </summary>
        public void RecalculationAll()
        {
            FormulaEvaluator.ClearAllCachedResultValues();
            try
            {
                FormulaEvaluator.EvaluateAll();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 设定工作表从指定行开始标识为 0 高
        /// </summary>
        /// <param name="sheetName">工作表</param>
        /// <param name="startRowIndex">设置为0的开始行索引</param>
        public void SetRowZeroHeight(string sheetName, int startRowIndex)
        {
            // Hides rows from startRowIndex through the last row; a missing sheet is ignored.
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
                return;

            int lastRowNum = sheet.LastRowNum;

            this.SetRowZeroHeight(sheet, startRowIndex, lastRowNum);
        }

        /// <summary>
        /// Takes the bounds in either order, so (10, 4) hides rows 4 to 10.
        /// </summary>
        public void SetRowZeroHeight(string sheetName, int startRowIndex, int endRowIndex)
        {
            int smallIndex = Math.Min(startRowIndex, endRowIndex);
            int bigIndex = Math.Max(startRowIndex, endRowIndex);

            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
                return;

            this.SetRowZeroHeight(sheet, smallIndex, bigIndex);
        }

        /// <summary>
        /// Creates missing rows so that each index in the range is hidden. HSSF rows get height 0,
        /// which SetPageCount skips; XSSF rows get the Hidden flag.
        /// </summary>
        private void SetRowZeroHeight(ISheet sheet, int startRowIndex, int endRowIndex)
        {
            for (int i = startRowIndex; i <= endRowIndex; i++)
            {
                IRow row = sheet.GetRow(i);
                if (row == null)
                {
                    row = sheet.CreateRow(i);
                }

                if (Format == ExcelFormat.Excel2003)
                {
                    row.Height = 0;
                }
                else if (Format == ExcelFormat.Excel2007)
                {
                    row.Hidden = true;
                }
            }
        }


        /// <summary>
        /// 清除分页符
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="startRowIndex">开始行</param>
        /// <param name="endRowIndex">结束行</param>
        public void RemoveRowBreak(string sheetName, int startRowIndex, int endRowIndex)
        {
            // Removes the row break at each index in the inclusive range that has one.
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (null == sheet)
                return;

            for (int i = startRowIndex; i <= endRowIndex; i++)
            {
                if (sheet.IsRowBroken(i))
                {
                    sheet.RemoveRowBreak(i);
                }
            }
        }

        /// <summary>
        /// 判断该列在Excel中是否隐藏
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="columnIndex">列号</param>
        /// <returns>是否隐藏</returns>
        public bool IsHideColumn(string sheetName, int columnIndex)
        {
            // Throws ArgumentException for a missing sheet rather than returning false.
            ISheet sheet = Workbook.GetSheet(sheetName);
            if (sheet == null)
                throw new ArgumentException();

            return sheet.IsColumnHidden(columnIndex);
        }

        /// <summary>
        /// 设置某一工作表列宽
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="columnIndex">列号</param>
        /// <param name="width">列宽</param>
        public void SetColumnWidth(string sheetName, int columnIndex, int width)
        {
            // The width is in 1/256 of a character width, so 20 * 256 is about 20 characters.
            ISheet sheet = this.Workbook.GetSheet(sheetName);

            sheet.SetColumnWidth(columnIndex, width);
        }

        /// <summary>
        /// 获取某一工作表列宽
        /// </summary>
        /// <param name="sheetName">工作表名</param>
        /// <param name="columnIndex">列号</param>
        /// <returns></returns>
        public int GetColumnWidth(string sheetName, int columnIndex)
        {
            ISheet sheet = this.Workbook.GetSheet(sheetName);

            int width = sheet.GetColumnWidth(columnIndex);

            return width;
        }

        /// <summary>
        /// 设置工作表保护
        /// </summary>
        /// <param name="sheetName"></param>
        public void ProtectSheet(string sheetName, string password)
        {
            // Ignored when the sheet is missing; the password is applied as given.
            var sheet = Workbook.GetSheet(sheetName);
            if (sheet != null)
                sheet.ProtectSheet(password);
        }


        /// <summary>
        /// 设置所有未隐藏工作表的保护
        /// </summary>
        /// <param name="password">密码</param>
        public void ProtectAllNotHiddenSheet(string password)
        {
            // Protects every sheet that is neither hidden nor very hidden with the same password.
            int count = Workbook.NumberOfSheets;
            for (int i = 0; i < count; i++)
            {
                if (!Workbook.IsSheetHidden(i) && !Workbook.IsSheetVeryHidden(i))
                {
                    ISheet sheet = Workbook.GetSheetAt(i);
                    sheet.ProtectSheet(password);
                }
            }
        }

        #region 单元格区域操作

        /// <summary>
        /// 按偏移量多次复制区域
        /// </summary>
        /// <param name="fromSheetName">复制工作表名称</param>
        /// <param name="fromRange">复制区域</param>
        /// <param name="toSheetName">粘贴工作表名称</param>
        /// <param name="verticalOffset">每次复制的行偏移</param>
        /// <param name="horizontalOffset">每次复制的列偏移</param>
        /// <param name="copyTimes">复制次数</param>
        public void CopyRange(string fromSheetName, CellRangeAddress fromRange,
                                     string toSheetName, int verticalOffset, int horizontalOffset, int copyTimes)
        {
            // Pastes the range copyTimes times, each copy one step further on. A range starting at
            // row 2 with verticalOffset 3 and copyTimes 2 lands at rows 5 and 8. Nothing happens
            // when the last paste would start at a negative row or column, when copyTimes is
            // negative, when the range is null, or when the source sheet is missing or hidden.
            if (fromRange == null || copyTimes < 0 || !IsExistSheetAndNoHidden(fromSheetName))
                return;

            int fromFirstRow = fromRange.FirstRow;
            int fromFirstColumn = fromRange.FirstColumn;

            if (fromFirstRow + verticalOffset * copyTimes < 0 || fromFirstColumn + horizontalOffset * copyTimes < 0)
                return;

            for (int i = 0; i < copyTimes; i++)
            {
                fromFirstRow += verticalOffset;
                fromFirstColumn += horizontalOffset;

                this.CopyRange(fromSheetName, fromRange, toSheetName, fromFirstRow, fromFirstColumn);
            }
        }

        /// <summary>
        /// Copies a range and its merged regions to another position, creating the target sheet if
        /// needed. On the same sheet, a destination whose top-left lies inside the source range is
        /// refused. The range first grows to cover every merged region it touches, so merged blocks
        /// aren't cut. Source B2:C3 touching merged A2:B2 becomes A2:C3. With destination row index
        /// 10 and column index 5, that merged block lands at row 10, columns 5 to 6.
        /// </summary>
        public void CopyRange(string fromSheetName, CellRangeAddress fromRange, string toSheetName, int toRowIndex, int toColumnIndex)
        {
            if (toRowIndex < 0 || toColumnIndex < 0)
                return;

            ISheet sheet = Workbook.GetSheet(fromSheetName);
            if (sheet == null)
                return;

            ISheet toSheet = Workbook.GetSheet(toSheetName);
            if (toSheet == null)
                toSheet = Workbook.CreateSheet(toSheetName);

            if (fromRange == null)
                return;

            CellRangeAddress checkSource = fromRange.Copy();
            if (fromSheetName == toSheetName && (toRowIndex >= fromRange.FirstRow && toRowIndex <= fromRange.LastRow
                && toColumnIndex >= fromRange.FirstColumn && toColumnIndex <= fromRange.LastColumn))
                return;

            // 记录剪切板中的合并区域，以便之后进行粘贴合并区域操作。
            List<CellRangeAddress> mergedRegionList = new List<CellRangeAddress>();

            int mergedRegionCount = sheet.NumMergedRegions;
            // Merged regions are checked in sheet order against the range as grown so far; a
            // region counts when any of its cells lies inside it.
            for (int i = 0; i < mergedRegionCount; i++)
            {
                CellRangeAddress tempRegion = sheet.GetMergedRegion(i);

                bool isInRange = false;
                for (int m = tempRegion.FirstRow; m <= tempRegion.LastRow && !isInRange; m++)
                {
                    for (int n = tempRegion.FirstColumn; n <= tempRegion.LastColumn && !isInRange; n++)
                    {
                        if (checkSource.IsInRange(m, n))
                        {
                            checkSource = UnionCellRangeAddress(checkSource, tempRegion);
                            mergedRegionList.Add(tempRegion);
                            isInRange = true;
                        }
                    }
                }
            }
            // Offsets are measured from the grown range, so toRowIndex and toColumnIndex give
            // where its top-left cell lands.
            int rowOffset = toRowIndex - checkSource.FirstRow;
            int columnOffset = toColumnIndex - checkSource.FirstColumn;
            foreach (CellRangeAddress address in mergedRegionList)
            {
                CellRangeAddress newAddress = new CellRangeAddress(address.FirstRow+ rowOffset, address.LastRow+ rowOffset,
                    address.FirstColumn+ columnOffset, address.LastColumn+ columnOffset);

                toSheet.AddMergedRegion(newAddress);
            }
            //从源区域行遍历
            for (int i = checkSource.FirstRow; i <= checkSource.LastRow; i++)
            {
                // Only existing source cells are copied, and target rows take the source row
                // heights.
                IRow sourceRow = sheet.GetRow(i);
                if (sourceRow == null)
                    continue;
                IRow targetRow = null;
                targetRow = toSheet.GetRow(i + rowOffset);

                if (targetRow == null)
                    targetRow = toSheet.CreateRow(i + rowOffset);

                //从源区域列遍历
                targetRow.Height = sourceRow.Height;
                for (int j = checkSource.FirstColumn; j <= checkSource.LastColumn; j++)
                {
                    ICell sourceCell = sourceRow.GetCell(j);
                    if (sourceCell == null)
                        continue;

                    ICell targetCell = null;
                    targetCell = targetRow.GetCell(j + columnOffset);

                    if (targetCell == null)
                        targetCell = targetRow.CreateCell(j + columnOffset);

                    CopyCell(sourceCell, ref targetCell);
                }
            }
        }


        /// <summary>
        /// 拷贝单元格
        /// </summary>
        /// <param name="fromCell">复制单元格</param>
        /// <param name="toCell">粘贴单元格</param>
        private void CopyCell(ICell fromCell, ref ICell toCell)
        {
            // Copies the comment, style and hyperlink by reference, then the value according to
            // the source type. The target type is reset to Blank first, so the type change doesn't
            // clash with its old value. Formulas are copied as text, so relative references aren't
            // adjusted: =A1 copied anywhere still reads =A1.
            if (null == fromCell || null == toCell)
                return;

            if (fromCell.CellComment != null)
            {
                toCell.CellComment = fromCell.CellComment;
            }

            if (fromCell.CellStyle != null)
            {
                toCell.CellStyle = fromCell.CellStyle;
            }

            if (fromCell.Hyperlink != null)
            {
                toCell.Hyperlink = fromCell.Hyperlink;
            }

            // 先清空类型，避免类型不匹配错误
            toCell.SetCellType(CellType.Blank);
            toCell.SetCellType(fromCell.CellType);

            CellType fromCellType = fromCell.CellType;
            switch (fromCellType)
            {
                case CellType.Unknown:
                    break;
                case CellType.Numeric:
                    toCell.SetCellValue(fromCell.NumericCellValue);
                    break;
                case CellType.String:
                    toCell.SetCellValue(fromCell.RichStringCellValue);
                    break;
                case CellType.Formula:
                    toCell.SetCellFormula(fromCell.CellFormula);
                    break;
                case CellType.Blank:
                    toCell.SetCellValue(fromCell.StringCellValue);
                    break;
                case CellType.Boolean:
                    toCell.SetCellValue(fromCell.BooleanCellValue);
                    break;
                case CellType.Error:
                    toCell.SetCellErrorValue(fromCell.ErrorCellValue);
                    break;
            }
        }

        /// <summary>
        /// 合并区域
        /// </summary>
        /// <param name="firstRange"></param>
        /// <param name="secondRange"></param>
        /// <returns></returns>
        private CellRangeAddress UnionCellRangeAddress(CellRangeAddress firstRange, CellRangeAddress secondRange)
        {
            // Returns the bounding box of both ranges: A1:B2 with D4:D5 gives A1:D5.
            int firstRow = Math.Min(firstRange.FirstRow, secondRange.FirstRow);
            int lastRow = Math.Max(firstRange.LastRow, secondRange.LastRow);
            int firstCol = Math.Min(firstRange.FirstColumn, secondRange.FirstColumn);
            int lastCol = Math.Max(firstRange.LastColumn, secondRange.LastColumn);

            return new CellRangeAddress(firstRow, lastRow, firstCol, lastCol);
        }

        #endregion

        #region 区域地址解析

        /// <summary>
        /// 将区域 A1:C5 中的起始列和末尾列名转换成索引。
        /// </summary>
        /// <param name="reference">A 或 AC 或 BC 等类似格式的值。</param>
        /// <returns></returns>
        public static int ConvertColStringToIndex(string reference)
        {
            // Converts a column name to a 0-based index after trimming and uppercasing: " ac"
            // gives 28 (A=0, Z=25, AA=26). Null or blank input gives -1.
            if (string.IsNullOrWhiteSpace(reference))
                return -1;

            reference = reference.Trim().ToUpper();

            return CellReference.ConvertColStringToIndex(reference);
        }

        /// <summary>
        /// Requires a colon-separated pair and a range that isn't a full row or full column. The
        /// corners may come in any order: "C5:A1" gives rows 0..4 and columns 0..2. Any parse error
        /// returns false with all outputs -1.
        /// </summary>
        public static bool TryParseStringAddressToIndexAddress(string addressString,
            out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
        {
            lastColumn = lastRow = firstColumn = firstRow = -1;

            try
            {
                string[] addresses = addressString.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                if (addresses.Length < 2)
                    return false;

                CellRangeAddress rangeAddress = CellRangeAddress.ValueOf(addressString);
                if (rangeAddress.IsFullRowRange || rangeAddress.IsFullColumnRange || rangeAddress.NumberOfCells < 1)
                {
                    return false;
                }

                firstRow = Math.Min(rangeAddress.FirstRow, rangeAddress.LastRow);
                lastRow = Math.Max(rangeAddress.FirstRow, rangeAddress.LastRow);
                firstColumn = Math.Min(rangeAddress.FirstColumn, rangeAddress.LastColumn);
                lastColumn = Math.Max(rangeAddress.FirstColumn, rangeAddress.LastColumn);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region 获取操作单元格列表

        /// <summary>
        /// 按行序优先枚举各单元格。
        /// </summary>
        /// <param name="cellAction">输出单元格操作。</param>
        /// <param name="sheetName">空：当前工作簿；实名：工作簿中的单个工作表操作。</param>
        /// <param name="firstRowIndex">有效在：有效的索引起始行；无效值时：根据所在工作表的实际值确定。</param>
        /// <param name="firstColumnIndex">有效在：有效的索引起始列；无效值时：根据所在行的实际值确定。</param>
        /// <param name="lastRowIndex">有效在：有效的索引结束行；无效值时：根据所在工作表的实际值确定。</param>
        /// <param name="lastColumnIndex">有效在：有效的索引结束列；无效值时：根据所在行的实际值确定。</param>
        /// <remarks>
        /// 场景：
        /// 替换模板中的纯文本占位符。
        /// </remarks>
        public void ForEach(Action<ICell> cellAction, string sheetName = null, int firstRowIndex = -1, int firstColumnIndex = -1, int lastRowIndex = -1, int lastColumnIndex = -1)
        {
            // Runs cellAction on each existing cell, sheet by sheet and row by row. Negative
            // bounds fall back to each sheet's or row's own extent, and a null sheetName covers
            // every sheet.
            foreach (var cell in this.GetCellsByRowFirst(sheetName, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex))
            {
                cellAction(cell);
            }
        }

        /// <summary>
        /// 从工作簿获取指定名称的工作表。
        /// </summary>
        /// <param name="workbook">工作簿。</param>
        /// <param name="sheetNames">要尝试获取的工作表名称，为空时返回全部工作表。</param> 
        /// <returns></returns>
        /// <remarks>
        /// 场景：
        /// 批量替换工作表中的文本。
        /// </remarks>
        public IEnumerable<ISheet> GetSheets(IWorkbook workbook, IEnumerable<string> sheetNames)
        {
            // Lazy: nothing is read until the result is enumerated. A null list yields every
            // sheet, and names that don't exist are skipped without notice.
            if (sheetNames == null)
                foreach (ISheet sheet in workbook)
                {
                    yield return sheet;
                }
            else
                foreach (string sheetName in sheetNames)
                {
                    ISheet sheet = workbook.GetSheet(sheetName);
                    if (null == sheet)
                    {
                        continue;
                    }

                    yield return sheet;
                }
        }

        /// <summary>
        /// 从系统绑定的工作簿获取指定名称的工作表。
        /// </summary>
        /// <param name="sheetNames">要尝试获取的工作表名称集合。</param> 
        /// <returns></returns>
        /// <remarks>
        /// 场景：
        /// 批量替换工作表中的文本。
        /// </remarks>
        public IEnumerable<ISheet> GetSheets(IEnumerable<string> sheetNames)
        {
            // Reads iworkbook directly, so a workbook must already be loaded.
            return GetSheets(iworkbook, sheetNames);
        }

        /// <summary>
        /// Negative bounds fall back to the sheet's FirstRowNum and LastRowNum; missing rows are
        /// skipped.
        /// </summary>
        public IEnumerable<IRow> GetRows(string sheetName, int firstRowIndex, int lastRowIndex)
        {
            foreach (var sheet in this.GetSheets(sheetName != null ? new string[] { sheetName } : null))
            {
                int firstRowIndexTemp = sheet.FirstRowNum;
                int lastRowIndexTemp = sheet.LastRowNum;

                if (firstRowIndex >= 0)
                {
                    firstRowIndexTemp = firstRowIndex;
                }

                if (lastRowIndex >= 0)
                {
                    lastRowIndexTemp = lastRowIndex;
                }

                for (var i = firstRowIndexTemp; i <= lastRowIndexTemp; i++)
                {
                    var row = sheet.GetRow(i);
                    if (row == null)
                        continue;

                    yield return row;
                }
            }
        }

        /// <summary>
        /// 按行序优先枚举符合要求的单元格。
        /// </summary>
        /// <param name="sheetName">空：当前工作簿；实名：工作簿中的单个工作表操作。</param>
        /// <param name="firstRowIndex">有效在：有效的索引起始行；无效值时：根据所在工作表的实际值确定。</param>
        /// <param name="firstColumnIndex">有效在：有效的索引起始列；无效值时：根据所在行的实际值确定。</param>
        /// <param name="lastRowIndex">有效在：有效的索引结束行；无效值时：根据所在工作表的实际值确定。</param>
        /// <param name="lastColumnIndex">有效在：有效的索引结束列；无效值时：根据所在行的实际值确定。</param>
        /// <returns></returns>
        /// <remarks>
        /// 场景：
        /// 取决于调用方。
        /// </remarks>
        public IEnumerable<ICell> GetCellsByRowFirst(string sheetName, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            // Negative column bounds fall back to the row's FirstCellNum and LastCellNum. Because
            // LastCellNum is one past the last cell, that index finds no cell and is skipped like
            // any gap.
            foreach (var row in this.GetRows(sheetName, firstRowIndex, lastRowIndex))
            {
                int currentFirstColumnIndex = row.FirstCellNum;
                int currentLastColumnIndex = row.LastCellNum;

                if (firstColumnIndex >= 0)
                {
                    currentFirstColumnIndex = firstColumnIndex;
                }

                if (lastColumnIndex >= 0)
                {
                    currentLastColumnIndex = lastColumnIndex;
                }

                for (int j = currentFirstColumnIndex; j <= currentLastColumnIndex; j++)
                {
                    var cell = row.GetCell(j);

                    if (cell == null)
                        continue;

                    yield return cell;
                }
            }
        }

        #endregion

        #region 处理批注

        /// <summary>
        /// Wraps an NPOI cell in an NCell together with its sheet name and indices.
        /// </summary>
        static Cal2.SpreadSheet.Components.NCell ConvertToNCell(ICell sourceCell)
        {
            Cal2.SpreadSheet.Components.NCell nCell = new Cal2.SpreadSheet.Components.NCell(
                sourceCell,
                sourceCell.Sheet.SheetName,
                sourceCell.RowIndex,
                sourceCell.ColumnIndex);

            return nCell;
        }

        /// <summary>
        /// Reads the wrapped instance as an ICell and returns its value, with formulas evaluated.
        /// </summary>
        public object GetCellValue(NCell cell)
        {
            return this.GetCellValue(cell.CellInstance as NPOI.SS.UserModel.ICell);
        }

        #endregion

        #region 清空工作表内容

        /// <summary>
        /// 清除工作表的数据，包括合并区域。
        /// </summary>
        /// <param name="sheets">要被清除的工作表列表</param>
        /// <remarks>
        /// 除合并区域外的约束信息无法清除（如区域权限，公式链接，注释点）。
        /// </remarks>
        public void ClearSheetContent(List<string> sheets)
        {
            // For each sheet: removes all merged regions, blanks every cell and resets its style,
            // then shifts rows upward from the bottom to row 1, keeping row 0. Missing sheets are
            // created. An exception on any sheet ends the whole call, and later sheets are left
            // untouched.
            try
            {
                foreach (string sheetName in sheets)
                {
                    ISheet sheet = GetOrCreateSheet(sheetName);
                    if (null == sheet)
                        return;
                    // 移除合并单元格后清空单元格
                    int mergedCount = sheet.NumMergedRegions;
                    for (int j = mergedCount - 1; j >= 0; j--)
                        sheet.RemoveMergedRegion(j);
                    int rowCount = sheet.LastRowNum;
                    for (int currentRow = 0; currentRow <= rowCount; currentRow++)
                    {
                        IRow row = sheet.GetRow(currentRow);
                        if (row == null || row.FirstCellNum < 0 || row.LastCellNum < 0)
                            continue;

                        int cellCount = row.FirstCellNum;
                        while (cellCount <= row.LastCellNum)
                        {
                            ICell cell = row.GetCell(cellCount);
                            if (null == cell)
                            {
                                cellCount++;
                                continue;
                            }

                            cell.SetCellValue("");
                            cell.SetCellType(CellType.Blank);
                            cell.CellStyle = null;

                            cellCount++;
                        }
                    }
                    // 删除空白行，必须放到清空每行的单元格之后操作。
                    for (int i = sheet.LastRowNum - 1; i >= 1; i--) // 不移列标题行
                    {
                        // Each call moves rows i and i+1 up by one. Because this runs after the
                        // cells are blanked, only empty rows are moved.
                        sheet.ShiftRows(i, i + 1, -1);
                    }
                }
            }

            catch
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// Cache entry for TryMatchAndEvaluateTextFunction. It holds a source value with its cell
        /// name (without sheet) and its sheet name, so lookups compare strings instead of
        /// rebuilding names.
        /// </summary>
        private class CellAddressNpoiValue
        {
            public string CellName { get; set; }

            public string SheetName { get; set; }

            public NPOIValue NpoiValue { get; set; }
        }
    }
}
