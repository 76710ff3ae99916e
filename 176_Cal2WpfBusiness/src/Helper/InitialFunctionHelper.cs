/*
 * Reads a configuration worksheet whose rows each hold a function code, a target sheet, a start
 * and an end cell address, an enable flag, a value and a description, and applies those rows to a
 * workbook held by an ExcelBuilderAdapter. CallInitialFunction scans the sheet for one code and
 * runs a handler for each enabled row. GetAllInitialFunctionArgs instead collects every row with a
 * known code, enabled or not, so callers can filter the list themselves. The handlers write fixed
 * or regex-rewritten text into cell ranges, hide rows for calibration cycles and points a
 * certificate does not use, remove or rename sheets, and set sheet visibility. Sheet visibility
 * changes in three steps: read every sheet's state into a dictionary, overwrite entries from the
 * custom-state rows, then write the dictionary back.
 */
using AForge.Video.DirectShow;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using CalroLix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cal2.MetrologyBase;
using System.Windows;
using Cal2.Core;
using Cal2.SpreadSheet.Utils;
using Cal2.Device.Interfaces;
using System.Data.SqlClient;
using Cal2.DataAccess;
using System.Data;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// 初始化功能处理，包含解析和功能处理
    /// </summary>
    public class InitialFunctionHelper
    {
        /// <summary>
        /// initial函数的code名称
        /// 若是将此函数写在initial\reportConfig中则要留意名称不要重复了
        /// </summary>
        public static class InitialFunctionCodes
        {

            /// <summary>
            /// 共用记录页 
            /// </summary>
            public const string SHARED_RECORD_COVER = "SharedRecordCover"; 

            /// <summary>
            /// 正式证书页
            /// </summary>
            public static string CERTIFICATE_COVER
            {
                // The code depends on the current language: Japanese (ja-JP) uses
                // CertificateCover2, all others CertificateCover.
                get { return LanguageHelper.Instance.CurrentCulture == "ja-JP" ? "CertificateCover2" : "CertificateCover"; }
            }

            /// <summary>
            /// 获取模板里面的版本号
            /// </summary>
            public const string VERSION = "Version";

            /// <summary>
            /// 筛选
            /// </summary>
            public const string FILTER = "Filter";

            /// <summary>
            /// 折叠
            /// </summary>
            public const string FOLD = "Fold";

            /// <summary>
            /// 隐藏
            /// </summary>
            public const string HIDDEN_AREA = "HiddenArea";

            /// <summary>
            /// 替换
            /// </summary>
            public const string REPLACE = "Replace";

            /// <summary>
            /// 移除Sheet
            /// </summary>
            public const string REMOVE_SHEET = "RemoveSheet";

            /// <summary>
            /// 保留Sheet
            /// </summary>
            public const string KEEP_SHEET = "KeepSheet";

            /// <summary>
            /// 重命名Sheet
            /// </summary>
            public const string RENAME_SHEET = "RenameSheet";

            /// <summary>
            /// 设置额外sheet的显示/隐藏状态
            /// </summary>
            public const string SET_EXTRA_SHEETS_STATE = "SetExtraSheetsState";

            /// <summary>
            /// 触发自定义状态的开关
            /// </summary>
            public const string ENABLE_CUSTOM_STATE = "EnableCustomState";

            /// <summary>
            /// 自定义工作表状态function
            /// </summary>
            public const string CUSTOM_STATE_BY_CERTRESULT = "CustomStateByCertResult";

            /// <summary>
            /// 设置引用文件个数
            /// </summary>
            public const string SETUP_REFERENCED_WORKBOOK = "SetupReferencedWorkbook";

            /// <summary>
            /// 合并导出模板记录表
            /// </summary>
            public const string MERGE_EXPORT_RECORD = "MergeExportRecord";

            /// <summary>
            /// 合并导出模板证书
            /// </summary>
            public const string MERGE_EXPORT_CERT = "MergeExportCert";

            /// <summary>
            /// 合并导出支持的最大量身体数量
            /// </summary>
            public const string MERGE_EXPORT_MAX_DUT_NUMBERS = "MergeExportMaxDutCount";

            /// <summary>
            /// 计算字符串时的空白符替代字符
            /// </summary>
            public const string TEXT_FUNCTION_EMPTY_FILL_CHAR = "TextFunctionEmptyFillChar";

            /// <summary>
            /// 全字符串包含无字符报表sheet(合并导出时使用)
            /// </summary>
            public const string FULL_TEXT_FUNCTION_SHEET = "FullTextFunctionSheet";

            /// <summary>
            /// 清除原始Sheet内容(合并导出时使用)
            /// </summary>
            public const string REMOVE_RAW_SHEET = "RemoveRawSheet";

            /// <summary>
            /// 判斷抓取字段模式，文本键名，公式计算
            /// </summary>
            public const string FIELD_REFERENCE_TYPE = "FieldReferenceType";

            /// <summary>
            /// Membership in this list decides which rows GetAllInitialFunctionArgs keeps; rows
            /// whose first cell holds any other text are dropped before parsing, so a new code must
            /// be added both as a constant and to the list below.
            /// </summary>
            public static List<string> FunctionCodes
            {
                get { return functionCodes; }
            }

            /// <summary>
            /// CERTIFICATE_COVER is a property that depends on the current culture, but this static
            /// list reads it only once, when the list is first initialized, so the list holds
            /// whichever of CertificateCover or CertificateCover2 applied at that moment.
            /// </summary>
            private static readonly List<string> functionCodes = new List<string>()
            {
                CERTIFICATE_COVER,
                SHARED_RECORD_COVER,
                VERSION,
                FILTER,
                FOLD,
                HIDDEN_AREA,
                REPLACE,
                REMOVE_SHEET,
                KEEP_SHEET,
                RENAME_SHEET,
                SET_EXTRA_SHEETS_STATE,
                ENABLE_CUSTOM_STATE,
                CUSTOM_STATE_BY_CERTRESULT,
                SETUP_REFERENCED_WORKBOOK,
                MERGE_EXPORT_RECORD,
                MERGE_EXPORT_CERT,
                MERGE_EXPORT_MAX_DUT_NUMBERS,
                TEXT_FUNCTION_EMPTY_FILL_CHAR,
                FULL_TEXT_FUNCTION_SHEET,
                REMOVE_RAW_SHEET,
                FIELD_REFERENCE_TYPE
            };

            /// <summary>
            /// Codes that LoadCustomSheetState turns into sheet state changes; rows with other
            /// codes are passed over there even when enabled, and its switch handles exactly these
            /// three.
            /// </summary>
            public static readonly List<string> CustomStateFunctionCodes = new List<string>()
            {
                REMOVE_SHEET,
                KEEP_SHEET,
                CUSTOM_STATE_BY_CERTRESULT
            };
        }

        /// <summary>
        /// Row positions of fold markers, built from comment texts such as AFDS, AFD1S, AFD1PS,
        /// AFD1E and AFDE for as-found data and their ALD counterparts for as-left data. Each
        /// marker property holds the row index of the first comment with that exact text, or 0 when
        /// the text is absent, and SetRowZeroHeight treats 0 as not configured.
        /// </summary>
        private class InitialConfig
        {
            /// <summary>
            /// Row indexes of every comment starting with AFD, which includes the start, end and
            /// per-cycle markers as well as any other AFD-prefixed comment.
            /// </summary>
            public List<int> AsFoundDataRow { get; set; }
            public List<int> AsLeftDataRow { get; set; }
            public int AsFoundDataStartRow { get; set; }
            /// <summary>
            /// Cycle N occupies the rows from its start marker to its end marker; SetRowZeroHeight
            /// hides a whole pair when the certificate runs fewer than N cycles.
            /// </summary>
            public int AsFoundCycleOneStartRow { get; set; }
            public int AsFoundCycleOneEndRow { get; set; }
            public int AsFoundCycleTwoStartRow { get; set; }
            public int AsFoundCycleTwoEndRow { get; set; }
            public int AsFoundCycleThreeStartRow { get; set; }
            public int AsFoundCycleThreeEndRow { get; set; }
            public int AsFoundCycleFourStartRow { get; set; }
            public int AsFoundCycleFourEndRow { get; set; }
            public int AsFoundDataEndRow { get; set; }
            public int AsLeftDataStartRow { get; set; }
            public int AsLeftCycleOneStartRow { get; set; }
            public int AsLeftCycleOneEndRow { get; set; }
            public int AsLeftCycleTwoStartRow { get; set; }
            public int AsLeftCycleTwoEndRow { get; set; }
            public int AsLeftCycleThreeStartRow { get; set; }
            public int AsLeftCycleThreeEndRow { get; set; }
            public int AsLeftCycleFourStartRow { get; set; }
            public int AsLeftCycleFourEndRow { get; set; }
            public int AsLeftDataEndRow { get; set; }
            /// <summary>
            /// Data start rows (AFDnPS and ALDnPS) mark the first point row inside cycle N;
            /// SetRowZeroHeight adds the point count to this row to find the first unused point row
            /// and hides from there to the cycle's end marker.
            /// </summary>
            public int AsFoundCycleOneDataStartRow { get; set; }
            public int AsFoundCycleTwoDataStartRow { get; set; }
            public int AsFoundCycleThreeDataStartRow { get; set; }
            public int AsFoundCycleFourDataStartRow { get; set; }
            public int AsLeftCycleOneDataStartRow { get; set; }
            public int AsLeftCycleTwoDataStartRow { get; set; }
            public int AsLeftCycleThreeDataStartRow { get; set; }
            public int AsLeftCycleFourDataStartRow { get; set; }
            /// <summary>
            /// Splits the comments by prefix into the as-found and as-left groups and resolves each
            /// marker independently, so a template may define only some markers and every missing
            /// one stays 0. With no AFD comments at all, the as-found list is empty and every
            /// as-found marker is 0.
            /// </summary>
            public InitialConfig(List<CommentData> commentDataList)
            {
                #region 初始化配置使用的参数
                //获取极差数据行
                AsFoundDataRow = new List<int>();
                // The prefix match is case-sensitive, so lowercase markers such as afds are not
                // picked up.
                var kvpList = commentDataList.Where(t => t.CommentContent.StartsWith("AFD"));
                if (kvpList != null && kvpList.Count() > 0)
                {
                    // All is used only as a loop: it stops at the first false, so the lambda
                    // returns true to visit every comment.
                    kvpList.ToList().All(kvp =>
                    {
                        // Comments at row 0 are not collected, which keeps that row out of the
                        // per-row hiding loop in SetRowZeroHeight.
                        if (kvp.RowIndex != 0)
                            AsFoundDataRow.Add(kvp.RowIndex);
                        return true;
                    });
                    //AsFoundDataStartRow
                    AsFoundDataStartRow = InitialFoldCommentRowInfo(kvpList, "AFDS");

                    //AsFoundCycleOneStartRow
                    AsFoundCycleOneStartRow = InitialFoldCommentRowInfo(kvpList, "AFD1S");

                    //AsFoundCycleOneEndRow
                    AsFoundCycleOneEndRow = InitialFoldCommentRowInfo(kvpList, "AFD1E");

                    //AsFoundCycleTwoStartRow
                    AsFoundCycleTwoStartRow = InitialFoldCommentRowInfo(kvpList, "AFD2S");

                    //AsFoundCycleTwoEndRow
                    AsFoundCycleTwoEndRow = InitialFoldCommentRowInfo(kvpList, "AFD2E");

                    //AsFoundCycleThreeStartRow
                    AsFoundCycleThreeStartRow = InitialFoldCommentRowInfo(kvpList, "AFD3S");

                    //AsFoundCycleThreeEndRow
                    AsFoundCycleThreeEndRow = InitialFoldCommentRowInfo(kvpList, "AFD3E");

                    //AsFoundCycleFourStartRow
                    AsFoundCycleFourStartRow = InitialFoldCommentRowInfo(kvpList, "AFD4S");

                    //AsFoundCycleFourEndRow
                    AsFoundCycleFourEndRow = InitialFoldCommentRowInfo(kvpList, "AFD4E");

                    //AsFoundDataEndRow
                    AsFoundDataEndRow = InitialFoldCommentRowInfo(kvpList, "AFDE");

                    //AsFoundCycleOneDataStartRow
                    AsFoundCycleOneDataStartRow = InitialFoldCommentRowInfo(kvpList, "AFD1PS");

                    //AsFoundCycleTwoDataStartRow
                    AsFoundCycleTwoDataStartRow = InitialFoldCommentRowInfo(kvpList, "AFD2PS");

                    //AsFoundCycleThreeDataStartRow
                    AsFoundCycleThreeDataStartRow = InitialFoldCommentRowInfo(kvpList, "AFD3PS");

                    //AsFoundCycleFourDataStartRow
                    AsFoundCycleFourDataStartRow = InitialFoldCommentRowInfo(kvpList, "AFD4PS");
                }


                //获取校后值数据行
                AsLeftDataRow = new List<int>();
                // Same grouping for as-left comments; an empty AsLeftDataRow keeps the as-found
                // rows visible in SetRowZeroHeight when the certificate has as-left data.
                kvpList = commentDataList.Where(t => t.CommentContent.StartsWith("ALD"));
                if (kvpList != null && kvpList.Count() > 0)
                {
                    kvpList.ToList().All(kvp =>
                    {
                        if (kvp.RowIndex != 0)
                            AsLeftDataRow.Add(kvp.RowIndex);
                        return true;
                    });
                    //AsLeftDataStartRow
                    AsLeftDataStartRow = InitialFoldCommentRowInfo(kvpList, "ALDS");

                    //AsLeftCycleOneStartRow
                    AsLeftCycleOneStartRow = InitialFoldCommentRowInfo(kvpList, "ALD1S");

                    //AsLeftCycleOneEndRow
                    AsLeftCycleOneEndRow = InitialFoldCommentRowInfo(kvpList, "ALD1E");

                    //AsLeftCycleTwoStartRow
                    AsLeftCycleTwoStartRow = InitialFoldCommentRowInfo(kvpList, "ALD2S");

                    //AsLeftCycleTwoEndRow
                    AsLeftCycleTwoEndRow = InitialFoldCommentRowInfo(kvpList, "ALD2E");

                    //AsLeftCycleThreeStartRow
                    AsLeftCycleThreeStartRow = InitialFoldCommentRowInfo(kvpList, "ALD3S");

                    //AsLeftCycleThreeEndRow
                    AsLeftCycleThreeEndRow = InitialFoldCommentRowInfo(kvpList, "ALD3E");

                    //AsLeftCycleFourStartRow
                    AsLeftCycleFourStartRow = InitialFoldCommentRowInfo(kvpList, "ALD4S");

                    //AsLeftCycleFourEndRow
                    AsLeftCycleFourEndRow = InitialFoldCommentRowInfo(kvpList, "ALD4E");


                    //AsLeftDataEndRow
                    AsLeftDataEndRow = InitialFoldCommentRowInfo(kvpList, "ALDE");

                    //AsLeftCycleOneDataStartRow
                    AsLeftCycleOneDataStartRow = InitialFoldCommentRowInfo(kvpList, "ALD1PS");

                    //AsLeftCycleTwoDataStartRow
                    AsLeftCycleTwoDataStartRow = InitialFoldCommentRowInfo(kvpList, "ALD2PS");

                    //AsLeftCycleThreeDataStartRow
                    AsLeftCycleThreeDataStartRow = InitialFoldCommentRowInfo(kvpList, "ALD3PS");

                    //AsLeftCycleFourDataStartRow
                    AsLeftCycleFourDataStartRow = InitialFoldCommentRowInfo(kvpList, "ALD4PS");
                }
                #endregion
            }

            /// <summary>
            /// Exact, case-sensitive match against the whole comment text, so AFD1S does not match
            /// AFD1PS. When several comments carry the same text the first one wins; when none does
            /// the result is 0. Example: comments AFDS on row 8 and AFDE on row 30 give 8 for AFDS
            /// and 0 for AFD2S.
            /// </summary>
            private int InitialFoldCommentRowInfo(IEnumerable<CommentData> commentDatas, string commentContent)
            {
                var commentData = commentDatas.Where(t => t.CommentContent == commentContent).FirstOrDefault();
                if (commentData != null)
                    return commentData.RowIndex;
                else
                    return 0;
            }
        }


        /// <summary>
        /// One row of the configuration sheet converted to typed fields, plus the string constants
        /// its Value column may hold and static helpers that parse those strings.
        /// </summary>
        public class InitialFunctionArgs
        {
            /// <summary>
            /// Filled from columns 0 to 6 of the row, in order: code, sheet name, start address,
            /// end address, enable flag, value and description.
            /// </summary>
            public string FunctionCode;
            public string SheetName;
            /// <summary>
            /// The four index fields stay -1 unless both addresses were present and parsed; check
            /// IsValidAddress before using them.
            /// </summary>
            public int StartRow;
            public int StartColumn;
            public int EndRow;
            public int EndColumn;
            /// <summary>
            /// Raw text of the enable column; every enable comparison in this class accepts only
            /// the exact string 1.
            /// </summary>
            public string Enable;
            public string Value;
            public string Description;
            /// <summary>
            /// True only when both address cells are non-empty and ExcelBuildingTool parsed them
            /// together as one range.
            /// </summary>
            public bool IsValidAddress;

            /// <summary>
            /// Compared by ordinal equality, so values such as 1.0, TRUE or 1 with surrounding
            /// spaces leave a row disabled.
            /// </summary>
            public const string ENABLE_TRUE = "1";
            /// <summary>
            /// Separates the positional parts of a CustomStateByCertResult value: sheet state,
            /// certificate result, execution time.
            /// </summary>
            public const string VALUE_SEPARATOR = ",";
            public const char PATH_MARK = '\"';

            /// <summary>
            /// SheetStateNameToIndex maps Remove, Visible and Hidden to 0, 1 and 2, and Unchange to
            /// -1, which SetSheetsState skips.
            /// </summary>
            public const string SHEETS_STATE__VALUE__UNCHANGE = "Unchange";
            public const string SHEETS_STATE__VALUE__REMOVE = "Remove";
            public const string SHEETS_STATE__VALUE__HIDDEN = "Hidden";
            public const string SHEETS_STATE__VALUE__VISIBLE = "Visible";
            /// <summary>
            /// Pass and UnPass must equal the certificate's result; PassUnPass accepts a rule
            /// without comparing the result.
            /// </summary>
            public const string CERTRESULT__VALUE__PASS = "Pass";
            public const string CERTRESULT__VALUE__UNPASS = "UnPass";
            public const string CERTRESULT__VALUE__PASSUNPASS = "PassUnPass";
            /// <summary>
            /// Matched against the execTime argument passed to ExecuteCustomStateFunctions; a rule
            /// without this part applies only at After.
            /// </summary>
            public const string EXEC_TIME__VALUE__BEFORE = "Before";
            public const string EXEC_TIME__VALUE__AFTER = "After";

            /// <summary>
            /// Substrings looked for in a FieldReferenceType row value; both may appear in one
            /// value to set both flags.
            /// </summary>
            public const string FIELD_REFERENCE_TYPE__VALUE__TEXT_KEY = "TextKey";
            public const string FIELD_REFERENCE_TYPE__VALUE__FORMULA = "Formula";

            #region String Value to Other Type
            /// <summary>
            /// Case-insensitive match of the whole argument against the four state names; on
            /// success the canonical spelling is returned, e.g. hidden or HIDDEN gives Hidden. Any
            /// other text, including text with surrounding spaces, returns false and an empty
            /// state.
            /// </summary>
            public static bool TryParseToSheetsState(string arg, out string sheetState)
            {
                sheetState = string.Empty;
                bool isSet = false;
                string check = arg.ToUpper();
                if (check == SHEETS_STATE__VALUE__UNCHANGE.ToUpper())
                {
                    sheetState = SHEETS_STATE__VALUE__UNCHANGE;
                    isSet = true;
                }
                else if (check == SHEETS_STATE__VALUE__REMOVE.ToUpper())
                {
                    sheetState = SHEETS_STATE__VALUE__REMOVE;
                    isSet = true;
                }
                else if (check == SHEETS_STATE__VALUE__HIDDEN.ToUpper())
                {
                    sheetState = SHEETS_STATE__VALUE__HIDDEN;
                    isSet = true;
                }
                else if (check == SHEETS_STATE__VALUE__VISIBLE.ToUpper())
                {
                    sheetState = SHEETS_STATE__VALUE__VISIBLE;
                    isSet = true;
                }
                return isSet;
            }

            /// <summary>
            /// Converts a canonical state name to the index used by the adapter's sheet state
            /// calls: Remove 0, Visible 1, Hidden 2. The switch is case-sensitive, so only
            /// canonical names map to an index; Unchange, null and anything else give -1.
            /// </summary>
            public static int SheetStateNameToIndex(string stateName)
            {
                int index = -1;
                switch (stateName)
                {
                    case InitialFunctionArgs.SHEETS_STATE__VALUE__REMOVE:
                        index = 0;
                        break;
                    case InitialFunctionArgs.SHEETS_STATE__VALUE__VISIBLE:
                        index = 1;
                        break;
                    case InitialFunctionArgs.SHEETS_STATE__VALUE__HIDDEN:
                        index = 2;
                        break;
                    case InitialFunctionArgs.SHEETS_STATE__VALUE__UNCHANGE:
                    default:
                        break;
                }
                return index;
            }

            /// <summary>
            /// Inverse of SheetStateNameToIndex for 0, 1 and 2; -1 and every other index give null
            /// rather than Unchange, and null maps back to -1, so such sheets are left alone by
            /// SetSheetsState.
            /// </summary>
            public static string SheetStateIndexToName(int stateIndex)
            {
                string stateName = null;
                switch (stateIndex)
                {
                    case 0:
                        stateName = InitialFunctionArgs.SHEETS_STATE__VALUE__REMOVE;
                        break;
                    case 1:
                        stateName = InitialFunctionArgs.SHEETS_STATE__VALUE__VISIBLE;
                        break;
                    case 2:
                        stateName = InitialFunctionArgs.SHEETS_STATE__VALUE__HIDDEN;
                        break;
                    case -1:
                    default:
                        break;
                }
                return stateName;
            }

            /// <summary>
            /// Same pattern as TryParseToSheetsState for Pass, UnPass and PassUnPass; whole strings
            /// are compared, so UnPass never falls into the Pass branch.
            /// </summary>
            public static bool TryParseToCertResult(string arg, out string certResult)
            {
                certResult = string.Empty;
                bool isSet = false;
                string check = arg.ToUpper();
                if (check == CERTRESULT__VALUE__PASS.ToUpper())
                {
                    certResult = CERTRESULT__VALUE__PASS;
                    isSet = true;
                }
                else if (check == CERTRESULT__VALUE__UNPASS.ToUpper())
                {
                    certResult = CERTRESULT__VALUE__UNPASS;
                    isSet = true;
                }
                else if (check == CERTRESULT__VALUE__PASSUNPASS.ToUpper())
                {
                    certResult = CERTRESULT__VALUE__PASSUNPASS;
                    isSet = true;
                }
                return isSet;
            }

            /// <summary>
            /// Recognises Before and After case-insensitively and returns the canonical spelling,
            /// which DoCustomStateByCertResult_ExecTime then compares with the caller's execTime by
            /// ordinal equality.
            /// </summary>
            public static bool TryParseToExecTime(string arg, out string execTime)
            {
                execTime = string.Empty;
                bool isSet = false;
                string check = arg.ToUpper();
                if (check == EXEC_TIME__VALUE__BEFORE.ToUpper())
                {
                    execTime = EXEC_TIME__VALUE__BEFORE;
                    isSet = true;
                }
                else if (check == EXEC_TIME__VALUE__AFTER.ToUpper())
                {
                    execTime = EXEC_TIME__VALUE__AFTER;
                    isSet = true;
                }
                return isSet;
            }

            /// <summary>
            /// Unlike the other parsers this one tests for substrings and combines flags. Example:
            /// Formula gives Formula only, textkey;formula gives TextKey plus Formula (value 3),
            /// and a value containing neither returns false with None, which SetFieldData treats as
            /// no override.
            /// </summary>
            public static bool TryParseToFieldReferenceType(string arg, out FieldReferenceType fieldReferenceType)
            {
                fieldReferenceType = FieldReferenceType.None;
                bool isSet = false;

                string check = arg.ToUpper();
                if (check.Contains(FIELD_REFERENCE_TYPE__VALUE__TEXT_KEY.ToUpper()))
                {
                    fieldReferenceType |= FieldReferenceType.TextKey;
                    isSet = true;
                }
                // Not an else branch: a value naming both types keeps both bits.
                if (check.Contains(FIELD_REFERENCE_TYPE__VALUE__FORMULA.ToUpper()))
                {
                    fieldReferenceType |= FieldReferenceType.Formula;
                    isSet = true;
                }

                return isSet;
            }
            #endregion
        }

        /// <summary>
        /// Bit flags deciding which write paths SetFieldData runs; HasFlag tests individual bits.
        /// </summary>
        [Flags]
        public enum FieldReferenceType : int
        {
            None    = 0,
            TextKey = 1 << 0,
            Formula = 1 << 1,
            /// <summary>
            /// -1 has every bit set, so HasFlag returns true for both TextKey and Formula.
            /// </summary>
            All     = -1
        }
        /// <summary>
        /// Returns every row of the given sheet whose first cell holds a code listed in
        /// FunctionCodes, enabled or not, in sheet order; duplicate rows for one code are all kept,
        /// and callers filter on FunctionCode and Enable themselves.
        /// </summary>
        public static List<InitialFunctionArgs> GetAllInitialFunctionArgs(ExcelBuilderAdapter report, string initialSheetName)
        {
            var initialFunctionArgsList = new List<InitialFunctionArgs>();
            int totalRow = report.GetTotleRowNumber(initialSheetName);
            // Row 0 is skipped, so the first row of the configuration sheet is never read as a
            // function.
            for (int i = 1; i < totalRow; i++)
            {
                string functionCode = report.GetCellStrValue(initialSheetName, i, 0);
                // Unknown codes, including misspelled ones and codes that differ only in case, are
                // dropped without notice.
                if (string.IsNullOrEmpty(functionCode) || !InitialFunctionCodes.FunctionCodes.Contains(functionCode))
                {
                    continue;
                }
                string sheetName = report.GetCellStrValue(initialSheetName, i, 1);
                string startAddress = report.GetCellStrValue(initialSheetName, i, 2);
                string endAddress = report.GetCellStrValue(initialSheetName, i, 3);
                string enable = report.GetCellStrValue(initialSheetName, i, 4);
                string value = report.GetCellStrValue(initialSheetName, i, 5);
                string description = report.GetCellStrValue(initialSheetName, i, 6);

                bool hasValidAddress = false;
                int startRow = -1;
                int startCol = -1;
                int endRow = -1;
                int endCol = -1;
                // An address is parsed only when both cells are filled; a single-cell area needs
                // the same address in both columns, e.g. B5 and B5.
                if (!string.IsNullOrEmpty(startAddress) && !string.IsNullOrEmpty(endAddress))
                {
                    // Joined in Excel range form, e.g. start A2 and end C4 become A2:C4, then
                    // parsed into row and column indexes.
                    string rangeAddressString = startAddress + ":" + endAddress;
                    hasValidAddress = ExcelBuildingTool.TryParseStringAddressToIndexAddress(rangeAddressString, out startRow, out startCol, out endRow, out endCol);
                }
                // Enable is copied here so callers can filter the returned list on it.
                var args = new InitialFunctionArgs()
                {
                    FunctionCode = functionCode,
                    SheetName = sheetName,
                    StartRow = startRow,
                    StartColumn = startCol,
                    EndRow = endRow,
                    EndColumn = endCol,
                    Enable = enable,
                    Value = value,
                    Description = description,
                    IsValidAddress = hasValidAddress
                };
                initialFunctionArgsList.Add(args);
            }
            return initialFunctionArgsList;
        }

        /// <summary>
        /// 触发式外掛
        /// </summary>
        private delegate void InitialFunctionHandler(InitialFunctionArgs initialFunctionArgs);

        /// <summary>
        /// Runs the handler once for each enabled row whose code equals functionCode exactly, in
        /// sheet order, so two enabled rows of one code are applied one after the other and a later
        /// row can overwrite cells written by an earlier one.
        /// </summary>
        private static void CallInitialFunction(ExcelBuilderAdapter report, string initialSheetName, string functionCode, InitialFunctionHandler initialFunction)
        {
            int totalRow = report.GetTotleRowNumber(initialSheetName);
            for (int i = 1; i < totalRow; i++)
            {
                string currentFunctionCode = report.GetCellStrValue(initialSheetName, i, 0);
                if (string.IsNullOrEmpty(currentFunctionCode) || currentFunctionCode != functionCode)
                {
                    continue;
                }
                string enable = report.GetCellStrValue(initialSheetName, i, 4);
                // Disabled rows never reach the handler.
                if (enable != InitialFunctionArgs.ENABLE_TRUE)
                    continue;
                string sheetName = report.GetCellStrValue(initialSheetName, i, 1);                   // 作用页
                string startAddress = report.GetCellStrValue(initialSheetName, i, 2);                // 开始位置
                string endAddress = report.GetCellStrValue(initialSheetName, i, 3);                  // 结束位置
                string value = report.GetCellStrValue(initialSheetName, i, 5);
                string description = report.GetCellStrValue(initialSheetName, i, 6);

                bool hasValidAddress = false;
                int startRow = -1;
                int startCol = -1;
                int endRow = -1;
                int endCol = -1;
                if (!string.IsNullOrEmpty(startAddress) && !string.IsNullOrEmpty(endAddress))
                {
                    string rangeAddressString = startAddress + ":" + endAddress;
                    hasValidAddress = ExcelBuildingTool.TryParseStringAddressToIndexAddress(rangeAddressString, out startRow, out startCol, out endRow, out endCol);
                }
                // Enable is not filled in; every row passed to the handler has already passed the
                // enable check.
                var args = new InitialFunctionArgs()
                {
                    FunctionCode = currentFunctionCode,
                    SheetName = sheetName,
                    Value = value,
                    Description = description,
                    IsValidAddress = hasValidAddress,
                    StartRow = startRow,
                    StartColumn = startCol,
                    EndRow = endRow,
                    EndColumn = endCol
                };
                initialFunction(args);
            }
        }

        /// <summary>
        /// Executes the Filter function
        /// </summary>
        /// <param name="report"></param>
        /// <param name="initialSheetName"></param>
        public static void InitialFilterCellRange(ExcelBuilderAdapter report, string initialSheetName)
        {
            // Writes the row's Value into every cell of the address range on the row's sheet, one
            // NPOIValue per cell. Example: range A1:B2 with Value N/A produces four entries, all
            // set in one SetData call.
            CallInitialFunction(
                report,
                initialSheetName,
                InitialFunctionCodes.FILTER,
                (InitialFunctionArgs initialFunctionArgs) =>
                {
                    // Rows without a parsed range do nothing.
                    if (initialFunctionArgs.IsValidAddress)
                    {                        
                        List<NPOIValue> datas = new List<NPOIValue>();
                        // Both loops include the end row and the end column.
                        for (int r = initialFunctionArgs.StartRow; r <= initialFunctionArgs.EndRow; r++)
                        {
                            for (int c = initialFunctionArgs.StartColumn; c <= initialFunctionArgs.EndColumn; c++)
                            {
                                NPOIValue data = new NPOIValue()
                                {
                                    SheetName = initialFunctionArgs.SheetName,
                                    Row = r,
                                    Column = c,
                                    Value = initialFunctionArgs.Value,
                                    Description = initialFunctionArgs.Description
                                };
                                datas.Add(data);
                            }
                        }
                        if (datas.Count > 0)
                        {
                            report.SetData(datas, initialFunctionArgs.SheetName);
                        }
                    }
                });            
        }

        /// <summary>
        /// 初始化表格中的空白符替代字符串(合并导出时使用)
        /// </summary>        
        public static void InitialTextFunctionEmptyFillChar(ExcelBuilderAdapter report, string initialSheetName)
        {
            // Picks the first enabled TextFunctionEmptyFillChar row and stores its Value, as
            // written, in the static ExcelBuildingTool.EmptyFillChar; without such a row the field
            // is reset to a slash. Because the field is static, the value set here is shared with
            // every other user of that field.
            List<InitialFunctionArgs> allInitialFunctionArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(report, initialSheetName);
            var tempArgs1 = allInitialFunctionArgs.FirstOrDefault(a => a.FunctionCode == InitialFunctionCodes.TEXT_FUNCTION_EMPTY_FILL_CHAR && a.Enable == InitialFunctionArgs.ENABLE_TRUE);
            if (tempArgs1 != null)
            {
                ExcelBuildingTool.EmptyFillChar = tempArgs1.Value;
            }
            else
            {
                ExcelBuildingTool.EmptyFillChar = "/";
            }
        }

        /// <summary>
        /// 设置折叠行(校前校后)
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="report"></param>
        /// <param name="initialSheetName"></param>
        /// <param name="targetSheetName"></param>
        public static void InitialFoldRow(Certificate cert, ExcelBuilderAdapter report, string initialSheetName, string targetSheetName)
        {
            // Fold variant that reads its markers from the target sheet's JSON comment rules
            // instead of a range. Only the presence of an enabled Fold row matters: the row's
            // sheet name and address are not used, and each enabled Fold row repeats the same
            // hiding on targetSheetName.
            CallInitialFunction(
                report,
                initialSheetName,
                InitialFunctionCodes.FOLD,
                (InitialFunctionArgs initialFunctionArgs) =>
                {
                    var rules = report.GetSheetJsonCommentRules(targetSheetName, false);
                    // Only fold rules with non-empty text become CommentData, keeping their row
                    // and column so InitialConfig can resolve markers such as AFD1S to row
                    // numbers.
                    List<CommentData> infoList = rules.Where(r => r is CommentRuleFold && !string.IsNullOrEmpty(r.CommentString))
                                                     .Select(r => new CommentData(r.CommentString, r.RowIndex, r.ColumnIndex))
                                                     .ToList();

                    var config = new InitialConfig(infoList);
                    
                    SetRowZeroHeight(cert, config,report, targetSheetName);
                }
            );
        }

        /// <summary>
        /// Fold variant driven by the comment data report.GetCommentLocation returns for the row's
        /// own address range on the row's sheet; rows without a valid range are skipped.
        /// </summary>
        public static void InitialFoldRow(Certificate cert, ExcelBuilderAdapter report, string initialSheetName)
        {
            CallInitialFunction(
                report,
                initialSheetName,
                InitialFunctionCodes.FOLD,
                (InitialFunctionArgs initialFunctionArgs) =>
                {
                    if (initialFunctionArgs.IsValidAddress)
                    {
                        //获取行首说明
                        List<CommentData> commentDataList = report.GetCommentLocation(initialFunctionArgs.SheetName, initialFunctionArgs.StartRow, initialFunctionArgs.StartColumn, initialFunctionArgs.EndRow, initialFunctionArgs.EndColumn);
                        //处理设置参数
                        InitialConfig config = new InitialConfig(commentDataList);
                        //隐藏实做与校后表格
                        SetRowZeroHeight(cert, config, report, initialFunctionArgs.SheetName);
                    }
                }
            );
        }

        /// <summary>
        /// Hides rows by setting them to zero height according to which calibration data the
        /// certificate holds. A missing as-found or as-left block hides its whole marked area;
        /// otherwise the point count and cycle count decide which cycle blocks, and which trailing
        /// point rows inside used cycles, are hidden. Markers left at 0 are skipped through the
        /// product checks.
        /// </summary>
        private static ExcelBuilderAdapter SetRowZeroHeight(Certificate cert, InitialConfig config, ExcelBuilderAdapter report, string targetSheetName)
        {
            // foundValuesOffset is the number of points per cycle and cyclesOffset the number of
            // cycles; both stay 0 when no profile with points exists, and 0 cycles matches none of
            // the branches below.
            int foundValuesOffset = 0, cyclesOffset = 0;
            if (cert.CalRecord.AsFoundData == null)
            {
                // When the certificate has as-left data but the template defines no ALD marker
                // rows, the as-found rows stay visible.
                if (cert.CalRecord.AsLeftData != null && config.AsLeftDataRow.Count() == 0)
                {
                    //说明无需隐藏实做部分的
                }
                else
                {
                    // The product of two markers is non-zero only when both are set: start 12 and
                    // end 30 give 360 and the range 12 to 30 is passed on, while a missing end of
                    // 0 gives 0 and nothing is hidden.
                    if (config.AsFoundDataStartRow * config.AsFoundDataEndRow != 0)
                        report.SetRowZeroHeight(targetSheetName, config.AsFoundDataStartRow, config.AsFoundDataEndRow);

                    // Each AFD marker row is hidden on its own, passing the row and the row + 1 as
                    // bounds.
                    foreach (var item in config.AsFoundDataRow)
                    {
                        if (item > 0)
                            report.SetRowZeroHeight(targetSheetName, item, item + 1);
                    }
                    
                    
                }
            }
            else
            {
                if (cert.CalRecord.AsFoundData.Profile != null && cert.CalRecord.AsFoundData.Profile.Points != null)
                {
                    // Points per cycle, used below as the offset from each cycle's data start row
                    // to its first unused point row.
                    foundValuesOffset = cert.CalRecord.AsFoundData.Profile.Points.Count;
                    // For ISO17025 certificates of type P_SWITCHES the cycle count is taken from
                    // the point count instead of Profile.Cycles, so, for example, 3 points selects
                    // the three-cycle branch.
                    if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        cyclesOffset = cert.CalRecord.AsFoundData.Profile.Points.Count;
                    else
                        cyclesOffset = cert.CalRecord.AsFoundData.Profile.Cycles;
                }
            }

            // No as-left data: hide the ALDS to ALDE range when both are set, and also the span
            // from the smallest to the largest ALD-marked row.
            if (cert.CalRecord.AsLeftData == null)
            {
                if (config.AsLeftDataStartRow * config.AsLeftDataEndRow != 0)
                    report.SetRowZeroHeight(targetSheetName, config.AsLeftDataStartRow, config.AsLeftDataEndRow);

                if (config.AsLeftDataRow != null && config.AsLeftDataRow.Count > 0)
                {
                    // Example: ALD comments on rows 40, 45 and 62 give one range from 40 to 62,
                    // covering everything between them.
                    int maxAsLeftDataRow = config.AsLeftDataRow.Max();
                    int minAsLeftDataRow = config.AsLeftDataRow.Min();
                    report.SetRowZeroHeight(targetSheetName, minAsLeftDataRow, maxAsLeftDataRow);
                }
            }
            else
            {
                // When as-left points exist, these counts replace the as-found ones, so both
                // tables below are trimmed using the as-left point and cycle counts.
                if (cert.CalRecord.AsLeftData.Profile != null && cert.CalRecord.AsLeftData.Profile.Points != null)
                {
                    // Points is read here with the same null check used for as-found data.
                    foundValuesOffset = cert.CalRecord.AsLeftData.Profile.Points.Count;
                    if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        cyclesOffset = cert.CalRecord.AsLeftData.Profile.Points.Count;
                    else
                        cyclesOffset = cert.CalRecord.AsLeftData.Profile.Cycles;
                }
            }

            // One cycle: hide the blocks of cycles two to four, then the unused point rows of
            // cycle one; each as-found step is repeated for the as-left markers.
            if (cyclesOffset == 1)		//校验次数为 1 次
            {
                if (config.AsFoundCycleTwoStartRow * config.AsFoundCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsFoundCycleTwoStartRow, config.AsFoundCycleTwoEndRow);
                }
                if (config.AsFoundCycleThreeStartRow * config.AsFoundCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsFoundCycleThreeStartRow, config.AsFoundCycleThreeEndRow);
                }
                if (config.AsFoundCycleFourStartRow * config.AsFoundCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsFoundCycleFourStartRow, config.AsFoundCycleFourEndRow);
                }
                // Trailing point rows: with AFD1PS on row 10, 5 points and AFD1E on row 25, the
                // range from 15 to 25 is hidden, leaving rows 10 to 14 for the five points.
                if (config.AsFoundCycleOneDataStartRow * config.AsFoundCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleOneDataStartRow + foundValuesOffset), config.AsFoundCycleOneEndRow);
                }

                // As-left tables use the same foundValuesOffset, which holds the as-left point
                // count whenever as-left points exist.
                if (config.AsLeftCycleTwoStartRow * config.AsLeftCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsLeftCycleTwoStartRow, config.AsLeftCycleTwoEndRow);
                }
                if (config.AsLeftCycleThreeStartRow * config.AsLeftCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsLeftCycleThreeStartRow, config.AsLeftCycleThreeEndRow);
                }
                if (config.AsLeftCycleFourStartRow * config.AsLeftCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsLeftCycleFourStartRow, config.AsLeftCycleFourEndRow);
                }
                if (config.AsLeftCycleOneDataStartRow * config.AsLeftCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleOneDataStartRow + foundValuesOffset), config.AsLeftCycleOneEndRow);
                }
            }
            else if (cyclesOffset == 2)		//校验成绩 2 次
            {
                // Two cycles: hide cycles three and four and trim the point rows of cycles one and
                // two.
                if (config.AsFoundCycleThreeStartRow * config.AsFoundCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsFoundCycleThreeStartRow, config.AsFoundCycleThreeEndRow);
                }

                if (config.AsFoundCycleFourStartRow * config.AsFoundCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsFoundCycleFourStartRow, config.AsFoundCycleFourEndRow);
                }

                if (config.AsFoundCycleOneDataStartRow * config.AsFoundCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleOneDataStartRow + foundValuesOffset), config.AsFoundCycleOneEndRow);
                }

                if (config.AsFoundCycleTwoDataStartRow * config.AsFoundCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleTwoDataStartRow + foundValuesOffset), config.AsFoundCycleTwoEndRow);
                }

                if (config.AsLeftCycleThreeStartRow * config.AsLeftCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsLeftCycleThreeStartRow, config.AsLeftCycleThreeEndRow);
                }

                if (config.AsLeftCycleFourStartRow * config.AsLeftCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsLeftCycleFourStartRow, config.AsLeftCycleFourEndRow);
                }

                if (config.AsLeftCycleOneDataStartRow * config.AsLeftCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleOneDataStartRow + foundValuesOffset), config.AsLeftCycleOneEndRow);
                }

                if (config.AsLeftCycleTwoDataStartRow * config.AsLeftCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleTwoDataStartRow + foundValuesOffset), config.AsLeftCycleTwoEndRow);
                }


            }
            else if (cyclesOffset == 3)		//校验成绩 3 次
            {
                // Three cycles: hide cycle four and trim the point rows of cycles one to three.
                if (config.AsFoundCycleFourStartRow * config.AsFoundCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsFoundCycleFourStartRow, config.AsFoundCycleFourEndRow);
                }

                if (config.AsFoundCycleOneDataStartRow * config.AsFoundCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleOneDataStartRow + foundValuesOffset), config.AsFoundCycleOneEndRow);
                }

                if (config.AsFoundCycleTwoDataStartRow * config.AsFoundCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleTwoDataStartRow + foundValuesOffset), config.AsFoundCycleTwoEndRow);
                }

                if (config.AsFoundCycleThreeDataStartRow * config.AsFoundCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleThreeDataStartRow + foundValuesOffset), config.AsFoundCycleThreeEndRow);
                }

                if (config.AsLeftCycleFourStartRow * config.AsLeftCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, config.AsLeftCycleFourStartRow, config.AsLeftCycleFourEndRow);
                }

                if (config.AsLeftCycleOneDataStartRow * config.AsLeftCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleOneDataStartRow + foundValuesOffset), config.AsLeftCycleOneEndRow);
                }

                if (config.AsLeftCycleTwoDataStartRow * config.AsLeftCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleTwoDataStartRow + foundValuesOffset), config.AsLeftCycleTwoEndRow);
                }

                if (config.AsLeftCycleThreeDataStartRow * config.AsLeftCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleThreeDataStartRow + foundValuesOffset), config.AsLeftCycleThreeEndRow);
                }
            }
            else if (cyclesOffset == 4)		//校验成绩 4 次
            {
                // Four cycles: no whole block is hidden, only the unused point rows of every
                // cycle; a count above four hides no cycle rows at all.
                if (config.AsFoundCycleOneDataStartRow * config.AsFoundCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleOneDataStartRow + foundValuesOffset), config.AsFoundCycleOneEndRow);
                }
                if (config.AsFoundCycleTwoDataStartRow * config.AsFoundCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleTwoDataStartRow + foundValuesOffset), config.AsFoundCycleTwoEndRow);
                }
                if (config.AsFoundCycleThreeDataStartRow * config.AsFoundCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleThreeDataStartRow + foundValuesOffset), config.AsFoundCycleThreeEndRow);
                }
                if (config.AsFoundCycleFourDataStartRow * config.AsFoundCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsFoundCycleFourDataStartRow + foundValuesOffset), config.AsFoundCycleFourEndRow);
                }
                if (config.AsLeftCycleOneDataStartRow * config.AsLeftCycleOneEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleOneDataStartRow + foundValuesOffset), config.AsLeftCycleOneEndRow);
                }
                if (config.AsLeftCycleTwoDataStartRow * config.AsLeftCycleTwoEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleTwoDataStartRow + foundValuesOffset), config.AsLeftCycleTwoEndRow);
                }
                if (config.AsLeftCycleThreeDataStartRow * config.AsLeftCycleThreeEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleThreeDataStartRow + foundValuesOffset), config.AsLeftCycleThreeEndRow);
                }
                if (config.AsLeftCycleFourDataStartRow * config.AsLeftCycleFourEndRow != 0)
                {
                    report.SetRowZeroHeight(targetSheetName, (config.AsLeftCycleFourDataStartRow + foundValuesOffset), config.AsLeftCycleFourEndRow);
                }
            }
            // The callers in this class ignore the return value; the hiding is done on the report
            // passed in.
            return report;
        }

        /// <summary>
        /// 设置隐藏区域的Initialize(留空格使其隐藏)
        /// </summary>
        /// <param name="report"></param>
        /// <param name="initialSheetName"></param>
        public static void InitialHiddenArea(ExcelBuilderAdapter report, string initialSheetName)
        {
            // Overwrites every cell of each enabled row's range with a single space, whatever its
            // Value column says, so the cells show as blank while not being empty.
            CallInitialFunction(
                report,
                initialSheetName,
                InitialFunctionCodes.HIDDEN_AREA,
                initialFunctionArgs =>
                {
                    if (initialFunctionArgs.IsValidAddress)
                    {
                        List<NPOIValue> datas = new List<NPOIValue>();
                        for (int r = initialFunctionArgs.StartRow; r <= initialFunctionArgs.EndRow; r++)
                        {
                            for (int c = initialFunctionArgs.StartColumn; c <= initialFunctionArgs.EndColumn; c++)
                            {
                                // 固定 Value = " "
                                var data = new NPOIValue()
                                {
                                    SheetName = initialFunctionArgs.SheetName,
                                    Row = r,
                                    Column = c,
                                    Value = " ",
                                    Description = initialFunctionArgs.Description
                                };
                                datas.Add(data);
                            }
                        }
                        if (datas.Count > 0)
                        {
                            report.SetData(datas, initialFunctionArgs.SheetName);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// 初始值取代Excel公式的Initialize(将指定Excel公式字符串取代为另一公式字符串)
        /// </summary>
        /// <param name="report"></param>
        /// <param name="initialSheetName"></param>
        public static void InitialReplaceFunction(ExcelBuilderAdapter report, string initialSheetName)
        {
            // For each enabled row with a valid range, reads Value as From(pattern)To(replacement)
            // and rewrites every cell in the range whose text the pattern matches. Example:
            // From(kPa)To(MPa) turns 100 kPa into 100 MPa. Empty or non-matching cells are left
            // out of the write, and a Value not in this form does nothing.
            CallInitialFunction(
                report,
                initialSheetName,
                InitialFunctionCodes.REPLACE,
                (InitialFunctionArgs initialFunctionArgs) =>
                {
                    if (initialFunctionArgs.IsValidAddress)
                    {
                        // The from and to groups are greedy, so the from capture runs to the last
                        // closing parenthesis before To( and the to capture to the last one in the
                        // string: From(a(b))To(c) gives the pattern a(b), which as a regular
                        // expression matches ab, and the replacement c. The leading and trailing
                        // lookarounds always match and do not restrict the text.
                        string fromToPattern = "(?=.*?)From\\((?'from'.*)\\)(.*?)To\\((?'to'.*)\\)(?<=.*)";
                        var fromToRegex = new Regex(fromToPattern);
                        Match fromToMatch = fromToRegex.Match(initialFunctionArgs.Value);
                        if (fromToMatch.Success)
                        {
                            string fPattern = fromToMatch.Groups["from"].Value;
                            string tReplaceTarget = fromToMatch.Groups["to"].Value;
                            // The captured from text is compiled as a regular expression, so
                            // characters such as ( . $ keep their regex meaning and must be
                            // escaped in the template to match literally; text that is not a valid
                            // pattern makes the Regex constructor throw.
                            var fRegex = new Regex(fPattern);
                            List<NPOIValue> datas = new List<NPOIValue>();
                            for (int r = initialFunctionArgs.StartRow; r <= initialFunctionArgs.EndRow; r++)
                            {
                                for (int c = initialFunctionArgs.StartColumn; c <= initialFunctionArgs.EndColumn; c++)
                                {
                                    string targetString = report.GetCellStrValue(initialFunctionArgs.SheetName, r, c);
                                    if (!string.IsNullOrEmpty(targetString) && fRegex.IsMatch(targetString))
                                    {
                                        // Replaces every match in the cell text; the to text is a
                                        // .NET replacement string, so $1 or ${name} refer to
                                        // groups of the from pattern.
                                        string useTString = fRegex.Replace(targetString, tReplaceTarget);

                                        var data = new NPOIValue()
                                        {
                                            SheetName = initialFunctionArgs.SheetName,
                                            Row = r,
                                            Column = c,
                                            Value = useTString,
                                            Description = initialFunctionArgs.Description
                                        };
                                        datas.Add(data);
                                    }
                                }
                            }
                            if (datas.Count > 0)
                            {
                                report.SetData(datas, initialFunctionArgs.SheetName);
                            }
                        }
                    }

                }
            );
        }

        /// <summary>
        /// InitialRemoveSheet
        /// </summary>
        /// <param name="report"></param>
        /// <param name="initialSheetName"></param>
        public static void InitialRemoveSheet(ExcelBuilderAdapter report, string initialSheetName)
        {
            // Deletes the sheet named in each enabled RemoveSheet row if it exists; the row's
            // address and value are ignored, and blank or missing names are skipped.
            InitialFunctionHelper.CallInitialFunction(
                report,
                initialSheetName,
                InitialFunctionCodes.REMOVE_SHEET,
                (initialFunctionArgs) =>
                {
                    string sheetName = initialFunctionArgs.SheetName;
                    if (!string.IsNullOrWhiteSpace(sheetName))
                    {
                        if (report.IsExistSheet(sheetName))
                        {
                            report.RemoveSheet(sheetName);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// InitialRenameSheet
        /// </summary>
        /// <param name="report"></param>
        /// <param name="initialSheetName"></param>
        public static Dictionary<string, string> InitialRenameSheet(ExcelBuilderAdapter report, string initialSheetName)
        {
            // Renames each sheet named by an enabled RenameSheet row to the row's Value and
            // returns a map from old to new name. A second enabled row with the same old name
            // makes Dictionary.Add throw after SetSheetName has already been called for it.
            var sheetNameChange = new Dictionary<string, string>();
            InitialFunctionHelper.CallInitialFunction(
                report,
                initialSheetName,
                InitialFunctionCodes.RENAME_SHEET,
                (initialFunctionArgs) =>
                {
                    string sheetName = initialFunctionArgs.SheetName;
                    string sheetNameTarget = initialFunctionArgs.Value;
                    if (!string.IsNullOrEmpty(sheetName) && !string.IsNullOrEmpty(sheetNameTarget))
                    {
                        report.SetSheetName(sheetName, sheetNameTarget);
                        sheetNameChange.Add(sheetName, sheetNameTarget);
                    }
                }
            );

            return sheetNameChange;
        }

        /// <summary>
        /// Applies one state to the sheets outside necessarySheetWhiteList, chosen by the first
        /// enabled SetExtraSheetsState row. No such row, or the value Remove, passes 0; Visible
        /// passes 1 and Hidden 2, the same indexes SheetStateNameToIndex uses. The comparison is
        /// exact, so Unchange or a differently cased value makes no call at all.
        /// </summary>
        public static void InitialSetExtraSheetsState(ExcelBuilderAdapter report, string initialSheetName, IEnumerable<string> necessarySheetWhiteList, string activeSheetName)
        {
            List<InitialFunctionArgs> allInitialFunctionArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(report, initialSheetName);
            var args = allInitialFunctionArgs.FirstOrDefault(a => a.FunctionCode == InitialFunctionCodes.SET_EXTRA_SHEETS_STATE && a.Enable == InitialFunctionArgs.ENABLE_TRUE);
            if (args == null || args.Value == InitialFunctionArgs.SHEETS_STATE__VALUE__REMOVE)
            {
                report.SetOtherSheetsState(necessarySheetWhiteList, activeSheetName, 0);
            }
            else if (args.Value == InitialFunctionArgs.SHEETS_STATE__VALUE__VISIBLE)
            {
                report.SetOtherSheetsState(necessarySheetWhiteList, activeSheetName, 1);
            }
            else if (args.Value == InitialFunctionArgs.SHEETS_STATE__VALUE__HIDDEN)
            {
                report.SetOtherSheetsState(necessarySheetWhiteList, activeSheetName, 2);
            }
        }

        /// <summary>
        /// Capture the current state of every sheet, let the enabled RemoveSheet, KeepSheet and
        /// CustomStateByCertResult rows overwrite entries, then apply the result. execTime selects
        /// which CustomStateByCertResult rows apply and is compared with Before or After exactly.
        /// </summary>
        public static void ExecuteCustomStateFunctions(ExcelBuilderAdapter report, IEnumerable<InitialFunctionArgs> initialFunctionArgs, Certificate cert, string execTime)
        {
            var sheetName_StateName = ReadSheetsState(report);

            sheetName_StateName = LoadCustomSheetState(report, sheetName_StateName, initialFunctionArgs, cert, execTime);

            SetSheetsState(report, sheetName_StateName);
        }

        /// <summary>
        /// Works on a copy, so the dictionary passed in keeps the states read from the workbook.
        /// Rows are applied in sequence order and the last matching row for a sheet wins, e.g.
        /// RemoveSheet then KeepSheet for one sheet leaves it as Unchange.
        /// </summary>
        public static Dictionary<string, string> LoadCustomSheetState(ExcelBuilderAdapter report, Dictionary<string, string> sheetName_StateName, IEnumerable<InitialFunctionArgs> initialFunctionArgs, Certificate cert, string execTime)
        {
            var sheetName_StateNameCopy = new Dictionary<string, string>(sheetName_StateName);
            foreach (var args in initialFunctionArgs)
            {
                if (InitialFunctionCodes.CustomStateFunctionCodes.Contains(args.FunctionCode) && args.Enable == InitialFunctionArgs.ENABLE_TRUE)
                {
                    string sheetName = args.SheetName;
                    // Only sheets captured by ReadSheetsState can be changed; a row naming any
                    // other sheet has no effect.
                    if (sheetName_StateNameCopy.ContainsKey(sheetName))
                    {
                        bool isStateChanged = false;
                        string sheetState = string.Empty;
                        switch (args.FunctionCode)
                        {
                            case InitialFunctionCodes.REMOVE_SHEET:
                                sheetState = InitialFunctionArgs.SHEETS_STATE__VALUE__REMOVE;
                                isStateChanged = true;
                                break;
                            // Unchange maps to index -1 in SetSheetsState, so the sheet keeps the
                            // state it had, overriding an earlier RemoveSheet entry for it.
                            case InitialFunctionCodes.KEEP_SHEET:
                                sheetState = InitialFunctionArgs.SHEETS_STATE__VALUE__UNCHANGE;
                                isStateChanged = true;
                                break;
                            // May leave isStateChanged false, in which case the entry keeps its
                            // previous value.
                            case InitialFunctionCodes.CUSTOM_STATE_BY_CERTRESULT:
                                DoCustomStateByCertResult(out isStateChanged, out sheetState, args, cert, execTime);
                                break;
                        }
                        if (isStateChanged) sheetName_StateNameCopy[sheetName] = sheetState;
                    }
                }
            }
            return sheetName_StateNameCopy;
        }

        /// <summary>
        /// Maps every sheet name to its state name; an index outside 0 to 2 is stored as null,
        /// which SetSheetsState later skips.
        /// </summary>
        public static Dictionary<string, string> ReadSheetsState(ExcelBuilderAdapter report)
        {
            var sheetName_StateName = new Dictionary<string, string>();
            var allSheets = report.GetAllSheets();
            foreach (var sheet in allSheets)
            {
                int sheetState = report.GetSheetState(sheet);
                string sheetStateName = InitialFunctionArgs.SheetStateIndexToName(sheetState);
                sheetName_StateName.Add(sheet, sheetStateName);
            }
            return sheetName_StateName;
        }

        /// <summary>
        /// Writes each state whose name maps to 0, 1 or 2; Unchange, null and unknown names are
        /// skipped, so those sheets are not touched.
        /// </summary>
        public static void SetSheetsState(ExcelBuilderAdapter report, Dictionary<string, string> sheetStateList)
        {
            foreach (var kvp in sheetStateList)
            {
                string sheetName = kvp.Key;
                int sheetState = InitialFunctionArgs.SheetStateNameToIndex(kvp.Value);
                if (sheetState != -1)
                {
                    report.SetSheetState(sheetName, sheetState);
                }
            }
            // Runs after every state change, so the choice reflects the final visibility of all
            // sheets.
            report.ActiveFirstVisibleSheet();
        }

        /// <summary>
        /// Opens the template file into a fresh adapter and reports whether its sheet named Initial
        /// has an enabled MergeExportRecord row, for the record sheet type, or an enabled
        /// MergeExportCert row, for any other type.
        /// </summary>
        public static bool IsMergeExportTemplate(string templateFile, SheetType type)
        {
            string funcCode = type.ID == SheetType.Record.ID ? InitialFunctionCodes.MERGE_EXPORT_RECORD : InitialFunctionCodes.MERGE_EXPORT_CERT;

            ExcelBuilderAdapter report = new ExcelBuilderAdapter();
            report.InitializeWorkbook(templateFile);
            bool isMergeExport = InitialFunctionHelper.GetAllInitialFunctionArgs(report, "Initial").Exists(t => t.FunctionCode.Equals(funcCode) && t.Enable.Equals(InitialFunctionArgs.ENABLE_TRUE));
            return isMergeExport;
        }

        /// <summary>
        /// 清除原始Sheet内容
        /// </summary>
        /// <param name="report"></param>
        /// <param name="initialFunctionArgs"></param>
        public static void ClearRawSheet(ExcelBuilderAdapter report, IEnumerable<InitialFunctionArgs> initialFunctionArgs, Dictionary<string, List<string>> templateCloneSheets, List<string> remainWorkSheets)
        {            
            // Clears the raw sheets only when all of these hold: the global force-keep flag is
            // off, at least one enabled FullTextFunctionSheet row and one enabled RemoveRawSheet
            // row exist, and every remaining sheet is covered by a full-text row. Any failed check
            // returns without changing the workbook.
            if (GlobalParam.Instance.IsForceKeepHiddenSheetData) return;

            List<InitialFunctionArgs> fullTextFunctionSheetArgs = initialFunctionArgs.Where(t => t.FunctionCode == InitialFunctionCodes.FULL_TEXT_FUNCTION_SHEET && t.Enable == InitialFunctionArgs.ENABLE_TRUE).ToList();
            if (fullTextFunctionSheetArgs == null || fullTextFunctionSheetArgs.Count == 0) return;

            List<InitialFunctionArgs> removeSheetArgs = initialFunctionArgs.Where(t => t.FunctionCode == InitialFunctionCodes.REMOVE_RAW_SHEET && t.Enable == InitialFunctionArgs.ENABLE_TRUE).ToList();
            if (removeSheetArgs == null || removeSheetArgs.Count == 0) return;
            //保留项剥除工作表若为复制群组中的一员，则只有群组中的所有sheet皆为full text时才能清除原始Sheet
            if (templateCloneSheets != null && remainWorkSheets != null)
            {
                // With clone groups, a remaining sheet counts as covered when some group lists it
                // and that group's key sheet has a full-text row. Example: group Data holding Data
                // and Data (2), remaining sheet Data (2), and a full-text row for Data: the check
                // passes.
                if (!remainWorkSheets.All(t => templateCloneSheets.Any(s => s.Value.Contains(t) && fullTextFunctionSheetArgs.Any(f => f.SheetName == s.Key))))
                    return;
            }
            else
            {
                // Without clone groups, each remaining sheet must have a full-text row under its
                // own name.
                if (!remainWorkSheets.All(t => fullTextFunctionSheetArgs.Any(f => f.SheetName == t)))
                    return;
            }

            // Contents are cleared for every sheet named in an enabled RemoveRawSheet row.
            List<string> removeSheetNameList = removeSheetArgs.Select(t => t.SheetName).ToList();
            report.ClearSheetContent(removeSheetNameList);
            // With an empty remaining list the checks above pass trivially, content is cleared,
            // and no sheet is activated.
            if (remainWorkSheets.Count > 0)
            {
                report.SetActiveSheet(remainWorkSheets[0]);
            }
        }

        /// <summary>
        /// 设置数据值
        /// </summary>
        /// <param name="report"></param>
        /// <param name="initialFunctionArgs"></param>
        /// <param name="npoiValues"></param>
        public static void SetFieldData(ExcelBuilderAdapter report, IEnumerable<InitialFunctionArgs> initialFunctionArgs, List<NPOIValue> npoiValues)
        {
            // Chooses how npoiValues are written from the enabled FieldReferenceType rows that
            // have no sheet name; rows naming a sheet are not used here. The last such row wins,
            // and without one, or when its value names neither type, both write paths run.
            var fieldList = initialFunctionArgs.Where(a => a.FunctionCode == InitialFunctionCodes.FIELD_REFERENCE_TYPE && a.Enable == InitialFunctionArgs.ENABLE_TRUE);
            var fieldGlobal = fieldList.Where(a => string.IsNullOrEmpty(a.SheetName));
            FieldReferenceType fieldReferenceType = FieldReferenceType.All;
            var settingGlobal = fieldGlobal.LastOrDefault();
            if (settingGlobal != null)
            {                
                string rawValue = settingGlobal.Value;
                FieldReferenceType tempParsedType;
                if (InitialFunctionArgs.TryParseToFieldReferenceType(rawValue, out tempParsedType))
                {
                    fieldReferenceType = tempParsedType;                    
                }
            }

            // Formula path first, then the text-key path; with All both run on the same values.
            if (fieldReferenceType.HasFlag(FieldReferenceType.Formula))
            {
                report.SetData(npoiValues);   //两种方式不能相互排斥~ 因为可能会有取值为空无法填入的情况~
            }
            if (fieldReferenceType.HasFlag(FieldReferenceType.TextKey))
            {
                report.SetDataByKey(npoiValues);
            }
        }

        /// <summary>
        /// Evaluates a Value of the form state, result, time: the state must parse, the result
        /// filter must match the certificate, and the time filter must match execTime, checked in
        /// that order with the first failure ending the chain. Example: Remove,UnPass,Before sets
        /// Remove only for an UnPass certificate at execTime Before; Hidden alone applies for any
        /// result at After.
        /// </summary>
        private static void DoCustomStateByCertResult(out bool isStateChanged, out string sheetState, InitialFunctionArgs functionArgs, Certificate cert, string execTime)
        {
            isStateChanged = false;
            sheetState = string.Empty;
            // Empty entries are dropped, so positions shift: Hidden,,Before puts Before in the
            // result slot, where it fails to parse. Parts are not trimmed, so a space after a
            // comma makes the next part fail to match.
            string[] args = functionArgs.Value.Split(new string[] { InitialFunctionArgs.VALUE_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            bool isSuccess = false;
            // An empty or comma-only Value yields no parts and leaves the state unchanged.
            if ((args.Length >= 1)) isSuccess = DoCustomStateByCertResult_SheetState(args, out sheetState);
            if ((args.Length >= 1) && isSuccess) isSuccess = DoCustomStateByCertResult_CertResult(args, cert);
            if ((args.Length >= 1) && isSuccess) isSuccess = DoCustomStateByCertResult_ExecTime(args, execTime);
            isStateChanged = isSuccess;
        }

        /// <summary>
        /// The first part is required and must be one of the four state names, in any case.
        /// </summary>
        private static bool DoCustomStateByCertResult_SheetState(string[] argValue, out string sheetState)
        {
            sheetState = string.Empty;
            bool isSuccess = false;
            if ((argValue.Length >= 1))
            {
                string tempSheetState;
                if (InitialFunctionArgs.TryParseToSheetsState(argValue[0], out tempSheetState))
                {
                    sheetState = tempSheetState;
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// A missing second part accepts every certificate; a present but unrecognised one rejects
        /// the rule.
        /// </summary>
        private static bool DoCustomStateByCertResult_CertResult(string[] argValue, Certificate cert)
        {
            bool isSuccess = false;
            if ((argValue.Length >= 2))
            {
                string certResult;
                if (InitialFunctionArgs.TryParseToCertResult(argValue[1], out certResult))
                {
                    // Pass and UnPass compare with cert.CertResult; PassUnPass matches without
                    // reading it, so it also accepts certificates whose result is neither.
                    if (     (certResult == InitialFunctionArgs.CERTRESULT__VALUE__PASS && cert.CertResult == CalibrationRecordTestItemStatus.Pass)
                          || (certResult == InitialFunctionArgs.CERTRESULT__VALUE__UNPASS && cert.CertResult == CalibrationRecordTestItemStatus.UnPass)
                          || (certResult == InitialFunctionArgs.CERTRESULT__VALUE__PASSUNPASS)
                       )
                    {
                        isSuccess = true;
                    }
                    
                }
            }
            else
            {
                isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// A third part must name Before or After and equal execTime; without it the rule applies
        /// only when execTime is After, so callers must pass the canonical Before or After
        /// spelling.
        /// </summary>
        private static bool DoCustomStateByCertResult_ExecTime(string[] argValue, string execTime)
        {
            bool isSuccess = false;
            if ((argValue.Length >= 3))
            {
                string arg_execTime;
                if (InitialFunctionArgs.TryParseToExecTime(argValue[2], out arg_execTime))
                {
                    if (arg_execTime == execTime)
                    {
                        isSuccess = true;
                    }
                }
            }
            else
            {
                if (InitialFunctionArgs.EXEC_TIME__VALUE__AFTER == execTime)
                {
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

    }
}
