/*
 * Builds Excel certificate workbooks by filling one shared template per calibration record or
 * certificate and copying each item's sheets into output workbooks. Build takes the template,
 * export-data class, scripts and comment rules from the first item and fills a separate template
 * copy per item. It then copies each item's kept sheets into the current output workbook under
 * names suffixed with the item's sequence number, placing signatures and hiding rows by comment
 * rule, and starts a new workbook when the sheet cap would be passed. Save writes the list to
 * disk. The other static helpers insert seals, barcodes and diagrams, expand uncertainty blocks
 * and fill custom values from comment rules keyed by sheet name.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.TemplateScripts;
using Cal2.Wpf.ModuleBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
using Cal2.SpreadSheet.Components;
using Cal2.SpreadSheet.Utils;
using Cal2.DataAccess.DataClass;
using CalroLix;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.ComponentModel;
using Cal2.Wpf.Business.ExportData;
using Cal2.SpreadSheet.Interfaces;

using System.Drawing;


namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Holds no state: every member is static and works only on the ExcelBuilderAdapter workbooks
    /// and rule dictionaries passed to it.
    /// </summary>
    public class CertificateExcelBuilder
    {

        /// <summary>
        /// Cap on sheets per output workbook. When the sheets already in the current workbook plus
        /// one certificate's copies would pass it, Build finishes that workbook and opens another,
        /// so one call can produce several files.
        /// </summary>
        private const int MAX_SHEET_NUM = 255;

        /// <summary>
        /// Wraps each certificate in a CertificateExcelInfo, builds the workbooks and writes them
        /// beside the given path. The sequence is materialized as a List because Build reads it by
        /// position and takes its first item separately.
        /// </summary>
        public static void BuildAndSave(IEnumerable<Certificate> certificates, string savePathFileFullName)
        {
            List<CertificateExcelInfo> certificateInfos = certificates.Select(c => new CertificateExcelInfo(c)).ToList();
            List<ExcelBuilderAdapter> excels = Build(certificateInfos);
            Save(excels, savePathFileFullName);
        }
        /// <summary>
        /// Same path as the certificate overload; the two differ only in how CertificateExcelInfo
        /// is constructed from the input.
        /// </summary>
        public static void BuildAndSave(IEnumerable<CalibrationRecord> calibrationRecords, string savePathFileFullName)
        {
            List<CertificateExcelInfo> certificateInfos = calibrationRecords.Select(r => new CertificateExcelInfo(r)).ToList();
            List<ExcelBuilderAdapter> excels = Build(certificateInfos);
            Save(excels, savePathFileFullName);
        }
        /// <summary>
        /// Writes nothing for an empty sequence. The directory and base name come from
        /// savePathFileFullName, but the extension always comes from the first workbook's
        /// Extension, so the extension given in the path is dropped. One workbook is saved as name
        /// plus extension. Several are numbered from 1: a path ending in Cert.xlsx with three
        /// workbooks whose first reports .xls gives Cert_1.xls, Cert_2.xls and Cert_3.xls, all with
        /// the first workbook's extension.
        /// </summary>
        public static void Save(IEnumerable<ExcelBuilderAdapter> excels, string savePathFileFullName)
        {
            int count = excels.Count();
            if (count > 0)
            {
                ExcelBuilderAdapter excel = excels.First();
                string saveDirectoryName = Path.GetDirectoryName(savePathFileFullName);
                string fileNameNoExtension = Path.GetFileNameWithoutExtension(savePathFileFullName);
                string extensionName = excel.Extension;
                if (count == 1)
                {
                    // A literal backslash joins the directory and the file name.
                    string certificateFileName = string.Format(@"{0}\{1}{2}", saveDirectoryName, fileNameNoExtension, extensionName);
                    excel.WriteToFile(certificateFileName);
                }
                else
                {
                    int index = 0;
                    foreach (ExcelBuilderAdapter appray in excels)
                    {
                        index++;
                        // index is incremented before it is used, so numbering starts at 1 and
                        // follows the enumeration order of excels, which for Build's result is the
                        // order the workbooks were created.
                        string certificateFileName = string.Format(@"{0}\{1}_{2}{3}", saveDirectoryName, fileNameNoExtension, index, extensionName);
                        appray.WriteToFile(certificateFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when certificateInfos is null or empty. The template
        /// path, export-data class, script helper, initial functions, comment rules and the
        /// pass/fail status that picks the cover all come from the first item, so every item is
        /// expected to share its template. Each item is given its own filled template in
        /// TemplateExcel and its list of sheet copies in SheetInfos. The returned list holds the
        /// output workbooks in creation order.
        /// </summary>
        public static List<ExcelBuilderAdapter> Build(List<CertificateExcelInfo> certificateInfos)
        {
            List<ExcelBuilderAdapter> generatedCertificates = null;
            Dictionary<string, TemplateFileScriptHelper> scriptMaps = null;

            // True when NLog's global threshold is Debug or a lower level such as Trace. Only then
            // is each certificate's filled template copy also written to a temp folder.
            bool isDebug = NLog.LogManager.GlobalThreshold.CompareTo(NLog.LogLevel.Debug) <= 0;

            string extension = null;
            string debugDirectory = null;
            string tempFileName = null;
            if (certificateInfos != null && certificateInfos.Count() > 0)
            {
                generatedCertificates = new List<ExcelBuilderAdapter>();
                scriptMaps = new Dictionary<string, TemplateFileScriptHelper>();

                // get the first one
                CertificateExcelInfo info = certificateInfos.First();
                CalibrationRecord record = info.Record;
                Certificate cert = info.Certificate;

                #region Get the the calibration record host data

                //Get export data
                ExportDataBase exportDataBase = null;
                // The export-data class is resolved by name: the UUT configuration's
                // XlsTemplateConfigFile value is used as a class name in the
                // Cal2.Wpf.Business.ExportData namespace of the Cal2.Wpf.Business.Base assembly.
                // Its InitialSheetName, sheet selection and cover names steer the rest of Build.
                Type type = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", record.UUTConfiguration.XlsTemplateConfigFile));
                exportDataBase = Activator.CreateInstance(type) as ExportDataBase;
                #endregion

                #region (1) Get Template File and script rule data
                // (1) Get Template File and script rule data

                #region Get Template Information
                // Get the template file path
                string templateFilePath = null;
                // Local user templates are refreshed before the first record's template path is
                // looked up.
                TemplateTypeHelper.RefreshLocalUserTemplates();
                templateFilePath = TemplateTypeHelper.GetCertificateBodyTemplateFilePath(record);
                if (isDebug)
                {
                    extension = Path.GetExtension(templateFilePath);
                    // Debug copies go to a folder named after the export type under the
                    // application's temp path, one file per certificate named Cert plus the
                    // sequence number plus the template's extension, such as Cert2.xlsx.
                    debugDirectory = Path.Combine(Cal2FileSystem.Instance.TempsPath, info.ExportType.Name);
                }
                #endregion

                // (1.1) Create generated ExcelBuilderAdapter
                ExcelBuilderAdapter generatedCertificate = null;
                // This is the first output workbook. It starts as a full copy of the template, and
                // its original sheets are the source sheets that CopyNSheet duplicates for each
                // certificate in the second pass.
                generatedCertificate = new ExcelBuilderAdapter();
                generatedCertificate.InitializeWorkbook(templateFilePath);
                generatedCertificates.Add(generatedCertificate);

                // backup all sheet name because generatedCertificate.GetAllSheets() unless  when adding new Sheet.
                List<string> allSheetNames = generatedCertificate.GetAllSheets();

                // (1.2) Initial speical function informations
                TemplateFileScriptHelper scriptManager = null;
                // scriptMaps is created fresh in each Build call and receives a single entry here.
                // The helper built from the output workbook is then reused to run scripts on every
                // certificate's template copy.
                if (scriptMaps.ContainsKey(templateFilePath))
                {
                    scriptManager = scriptMaps[templateFilePath];
                }
                else
                {
                    scriptManager = new TemplateFileScriptHelper(generatedCertificate);
                    scriptMaps.Add(templateFilePath, scriptManager);
                }
                List<InitialFunctionHelper.InitialFunctionArgs> functionArgs = null;
                // Initial-function arguments are read from the output workbook's InitialSheetName
                // sheet. They feed the custom-state check below and the cover check at the end,
                // unless custom state replaces them per certificate.
                functionArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(generatedCertificate, exportDataBase.InitialSheetName);

                // Is Enable Custom State
                bool isEnableCustomState = false;
                // Custom state is on only when an EnableCustomState function is present with
                // Enable exactly "1"; any other text leaves it off. It decides whether the kept
                // sheets come from sheet states or from the export-data class.
                isEnableCustomState = functionArgs.Any(a => a.FunctionCode == "EnableCustomState"
                    && a.Enable == "1");
                #endregion

                #region (2) Write Data and Post-processing
                // (2) Write Data and Post-processing & Distince Sheet for one or more certificates

                // For Comment template rules
                Dictionary<string, List<CommentRuleBase>> comments = null;
                // Comment rules are read only from the sheets returned for state 0, keyed by sheet
                // name. The same dictionary is later passed to signature insertion and row
                // folding, which look rules up by source sheet name.
                List<string> shownTemplateSheetNames = generatedCertificate.GetSheetNamesWithState(0);
                comments = generatedCertificate.GetSheetJsonCommentRules(shownTemplateSheetNames, false);

                // Text functions in rule values are resolved once, against the first certificate's
                // data converted into a lookup dictionary. Every certificate's signature and fold
                // rules therefore use these resolved values, not its own data.
                List<NPOIValue> npoiData = info.DataValues;
                Dictionary<object, object> npoiDataDicts = ExcelBuildingTool.Convert(npoiData);
                // All serves only to visit every rule: each lambda returns true, so enumeration
                // never stops early, and each rule's Value is overwritten in place.
                comments.Values.All(t =>
                {
                    t.All(r =>
                    {
                        r.Value = ExcelBuildingTool.ParseTextFunction(npoiDataDicts, r.Value);
                        return true;
                    });
                    return true;
                });

                // Each rule's comment is deleted from its cell in the output workbook. The same
                // loop over sheetsComments runs again for every workbook started later, so none of
                // them keep these comments.
                List<List<CommentRuleBase>>
                    sheetsComments = comments.Values.ToList();
                foreach (List<CommentRuleBase> sheetComments in sheetsComments)
                {
                    foreach (CommentRuleBase comment in sheetComments)
                    {
                        generatedCertificate.DeleteComment(comment.SheetName, comment.RowIndex, comment.ColumnIndex);
                    }
                }

                // First pass: every certificate gets its own filled and post-processed template
                // copy, and its list of sheet copies is decided. Nothing is copied into the output
                // yet, so the second pass can check the sheet cap per certificate.
                int totalCertificateCount = certificateInfos.Count;
                for (int i = 0; i < totalCertificateCount; i++)
                {
                    CertificateExcelInfo certificateInfo = certificateInfos.ElementAt(i);
                    // Sequence numbers are 1-based and follow list order. They name both the debug
                    // file and the target sheets.
                    certificateInfo.SequenceNumber = i + 1;

                    #region (2.1) Open Template File and do pre-processing

                    certificateInfo.TemplateFilePath = templateFilePath;

                    // Open Template File
                    certificateInfo.TemplateExcel = new ExcelBuilderAdapter();
                    // Each certificate gets a new copy of the template, so data written, sheets
                    // renamed and scripts run for one certificate stay out of another's copy.
                    certificateInfo.TemplateExcel.InitializeWorkbook(templateFilePath);

                    if (isDebug)
                    {
                        string debugFileName = string.Format("Cert{0}{1}", certificateInfo.SequenceNumber, extension);
                        tempFileName = Path.Combine(debugDirectory, debugFileName);
                    }

                    ExcelBuilderAdapter templateExcel = certificateInfo.TemplateExcel;

                    // Execuate Script before writing data
                    scriptManager.ExecuteScript(templateExcel, ScriptInvokePoint.BeforeWritingData);

                    // Initial speical function informations
                    InitialFunctionHelper.InitialFilterCellRange(templateExcel, exportDataBase.InitialSheetName);

                    // Write Common data
                    InitialFunctionHelper.InitialTextFunctionEmptyFillChar(templateExcel, exportDataBase.InitialSheetName);

                    // Values are written by cell location and then by key. Both writes come after
                    // the before-writing script and the filter-range and empty-fill-character
                    // setup have run on this copy.
                    templateExcel.SetDataByLocation(certificateInfo.DataValues);

                    templateExcel.SetDataByKey(certificateInfo.DataValues);

                    #endregion

                    #region (2.2) Prepare all Sheet Names

                    // Ends up as the sheets of this certificate's copy that are written out, in
                    // list order. Without custom state, the export-data class chooses them for
                    // this certificate.
                    List<string> templateSheetNames = null;
                    // Get remain all visiable template sheets
                    if (isEnableCustomState)
                    {
                        // Update Sheet' state after setting data value
                        functionArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(templateExcel, exportDataBase.InitialSheetName);
                        // functionArgs is overwritten here with this certificate's re-read list.
                        // After the loops, the cover check reads the list left by the last
                        // certificate.
                        InitialFunctionHelper.ExecuteCustomStateFunctions(templateExcel, functionArgs, certificateInfo.Certificate, "After");

                        // Read new Sheet State, then, remain visible template sheets
                        Dictionary<string, string> remainTemplateSheetState = InitialFunctionHelper.ReadSheetsState(templateExcel);
                        // Only sheets whose state text is exactly "Visible" after the "After"
                        // custom-state functions have run are kept.
                        templateSheetNames = remainTemplateSheetState.Where(kv => kv.Value == "Visible").Select(kv => kv.Key).ToList();
                    }
                    else
                    {
                        // Get remain all visiable template sheets
                        templateSheetNames = exportDataBase.GetRemainingTemplateSheetNames(certificateInfo);
                    }

                    #endregion

                    #region (2.3) Do post-processing
                    // Initial speical function informations
                    InitialFunctionHelper.InitialReplaceFunction(templateExcel, exportDataBase.InitialSheetName);
                    // Execuate Script after writing data
                    Dictionary<string, string> sheetNameMap = InitialFunctionHelper.InitialRenameSheet(templateExcel, exportDataBase.InitialSheetName);
                    // Renames reported by the rename function are applied to the kept list, so
                    // later steps address sheets by their new names. Names missing from the map
                    // stay as they are, and order is kept. For example, kept ["Cover", "Data"]
                    // with the map {"Data" -> "Result"} becomes ["Cover", "Result"].
                    if (sheetNameMap.Count > 0)
                    {
                        List<string> newTemplateSheetNames = new List<string>(templateSheetNames.Count);
                        foreach (string sheetName in templateSheetNames)
                        {
                            string newSheetName = null;
                            if (sheetNameMap.TryGetValue(sheetName, out newSheetName))
                            {
                                newTemplateSheetNames.Add(newSheetName);
                            }
                            else
                            {
                                newTemplateSheetNames.Add(sheetName);
                            }
                        }
                        templateSheetNames = newTemplateSheetNames;
                    }

                    // The after-writing script runs after renames and before the debug write, so
                    // the debug file holds the copy in the state the second pass copies from.
                    scriptManager.ExecuteScript(templateExcel, ScriptInvokePoint.AfterWritingData);

                    if (isDebug)
                    {
                        // tempFileName was set for this certificate earlier under the same isDebug
                        // condition.
                        templateExcel.WriteToFile(tempFileName);
                    }



                    #endregion

                    #region (3) Generate one certificate for every template
                    // Each kept sheet of this certificate's copy is evaluated and overwritten in
                    // place before the second pass, which copies only cell values from here into
                    // the output.
                    foreach (string sheetName in templateSheetNames)
                    {
                        templateExcel.EvaluateAndOverwriteCells(sheetName);
                    }

                    // Each kept sheet maps to a copy named with the sequence number in
                    // parentheses, so sheet "Data" of the second certificate becomes "Data(2)".
                    certificateInfo.SheetInfos = templateSheetNames.Select(n =>
                    {
                        // the default name format is "XXX", the target format is "XXX(2)"
                        return new CertificateExcelInfo.SheetInfo() { SourceSheetName = n, TargetSheetName = string.Format("{0}({1})", n, certificateInfo.SequenceNumber) };
                    }).ToList();
                    #endregion
                }

                // Second pass: copies every certificate's sheets into the current output workbook
                // in sequence order.
                for (int i = 0; i < totalCertificateCount; i++)
                {
                    CertificateExcelInfo certificateInfo = certificateInfos.ElementAt(i);

                    #region (3) Generate one certificate for every template
                    // The count is taken anew each time, so it includes the template sheets and
                    // every copy already added to the current workbook. Example: 250 sheets
                    // present leave 5 free. A certificate needing 6 copies closes this workbook
                    // and opens a new one, while one needing 5 still fits.
                    int allSheetCount = generatedCertificate.GetAllSheets().Count;
                    int availableSheetCount = MAX_SHEET_NUM - allSheetCount;
                    // Before the switch, the full workbook is finished the way the last one is at
                    // the end of Build, without the cover: template sheets set to state 0, first
                    // visible sheet activated, and sheets protected when configured.
                    if (availableSheetCount < certificateInfo.SheetInfos.Count)
                    {
                        // Active First Visibile Sheet, and Protected Workbook
                        generatedCertificate.SetSheetState(allSheetNames, 0);
                        // Active First Visibile Sheet, and Protected Workbook
                        generatedCertificate.ActiveFirstVisibleSheet();
                        // Active First Visibile Sheet, and Protected Workbook
                        if (GlobalParam.Instance.IsProtectExcelWorksheet)
                        {
                            generatedCertificate.ProtectAllNotHiddenSheet(GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
                        }

                        // The new workbook is again a full template copy and has its rule comments
                        // deleted the same way. The check runs before a certificate's first copy,
                        // so all of one certificate's sheets go into one workbook.
                        generatedCertificate = new ExcelBuilderAdapter();
                        generatedCertificate.InitializeWorkbook(templateFilePath);
                        generatedCertificates.Add(generatedCertificate);

                        foreach (List<CommentRuleBase> sheetComments in sheetsComments)
                        {
                            foreach (CommentRuleBase comment in sheetComments)
                            {
                                generatedCertificate.DeleteComment(comment.SheetName, comment.RowIndex, comment.ColumnIndex);
                            }
                        }
                    }

                    // Values come from this certificate's filled copy, while CopyNSheet duplicates
                    // the source sheet inside the output workbook itself. The rule steps below
                    // look rules up by source sheet name and write to the target name.
                    ExcelBuilderAdapter templateExcel = certificateInfo.TemplateExcel;
                    int copycount = certificateInfo.SheetInfos.Count;
                    for (int j = 0; j < copycount; j++)
                    {
                        CertificateExcelInfo.SheetInfo sheetInfo = certificateInfo.SheetInfos[j];
                        string sourceSheetName = sheetInfo.SourceSheetName;
                        string targetSheetName = sheetInfo.TargetSheetName;

                        generatedCertificate.CopyNSheet(sourceSheetName, targetSheetName);
                        // copy cell value
                        ExcelBuildingTool.CopyCellValue(templateExcel, sourceSheetName, generatedCertificate, targetSheetName);

                        InsertCalibrationSignatures(generatedCertificate, certificateInfo, sourceSheetName, targetSheetName, comments);

                        // Do FoldAllAndFoldPartial
                        DoFoldRow(generatedCertificate, certificateInfo, sourceSheetName, targetSheetName, comments);
                        // Set per target sheet after folding, so any rows hidden by fold rules are
                        // already hidden when the page count is set.
                        generatedCertificate.SetPageCount(new List<string>() { targetSheetName });
                    }
                }

                #endregion
                #endregion

                // Only the sheet names captured before any copy was added are set to state 0, so
                // the certificate copies keep their own state. This and the steps below apply only
                // to the last workbook in the list; earlier ones were finished in the split
                // branch.
                generatedCertificate.SetSheetState(allSheetNames, 0);

                // The cover is handled only when the first item's export type is the certificate
                // sheet type.
                var exportType = info.ExportType;

                // add the certificate cover
                if (exportType.ID == SheetType.Certificate.ID)
                {
                    bool isExistCover = false;
                    // The cover is added only when a CERTIFICATE_COVER function is enabled with
                    // "1" in functionArgs. That is the output workbook's list or, under custom
                    // state, the last certificate's re-read list.
                    isExistCover = functionArgs.Any(a => a.FunctionCode == InitialFunctionHelper.InitialFunctionCodes.CERTIFICATE_COVER && a.Enable == "1");
                    if (isExistCover)
                    {
                        string coverSheetName = null;
                        // The first record's calibration result picks the cover. Pass selects the
                        // certificate cover sheet and every other status the notification cover
                        // sheet, so a mixed batch gets one cover for all.
                        if (record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                        {
                            coverSheetName = exportDataBase.CertificateCoverSheetName;
                        }
                        else
                        {
                            coverSheetName = exportDataBase.NotificationCoverSheetName;
                        }
                        // A sheet that already has the cover's name is left alone. Otherwise the
                        // cover is copied from a separate cover file, chosen by whether the
                        // template's extension is ".xlsx", and placed relative to the first
                        // visible sheet.
                        if (!generatedCertificate.IsExistSheet(coverSheetName))
                        {
                            string baseSheetName = generatedCertificate.GetFirstVisibleSheetName();
                            string coverFileName = Path.GetExtension(templateFilePath) == ".xlsx" ? exportDataBase.CoverFileNameXlsx : exportDataBase.CoverFileName;
                            CertificateFileHelper.CopyCoverToWorkbook(generatedCertificate, cert, coverFileName, coverSheetName, baseSheetName, exportDataBase);
                        }
                    }
                }


                // Active First Visibile Sheet, and Protected Workbook(If Config)
                generatedCertificate.ActiveFirstVisibleSheet();
                // Active First Visibile Sheet, and Protected Workbook
                if (GlobalParam.Instance.IsProtectExcelWorksheet)
                {
                    generatedCertificate.ProtectAllNotHiddenSheet(GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
                }
            }
            // Null when there was no input; otherwise the list holds at least one workbook.
            return generatedCertificates;
        }

        /// <summary>
        /// Overload for writing into the same sheet the rules were read from.
        /// </summary>
        public static void InsertCalibrationSignatures(ExcelBuilderAdapter targetApp, CertificateExcelInfo excelInfo, string sheetName, Dictionary<string, List<CommentRuleBase>> comments)
        {
            InsertCalibrationSignatures(targetApp, excelInfo, sheetName, sheetName, comments);
        }

        /// <summary>
        /// Rules are looked up by sheetName, and only signature rules with a non-empty Value, the
        /// role, are used; results go to targetSheetName at each rule's row and column. The global
        /// ElectronicSignatureTypeSelectedIndex picks the mode: 0 inserts the role's signature
        /// image, 1 writes the role's name from the record, and any other value does nothing. Roles
        /// other than Verifier, Auditor and Approver are skipped in both modes.
        /// </summary>
        public static void InsertCalibrationSignatures(ExcelBuilderAdapter targetApp, CertificateExcelInfo excelInfo, string sheetName, string targetSheetName, Dictionary<string, List<CommentRuleBase>> comments)
        {
            List<CommentRuleBase> orderComments = null;
            if (comments.TryGetValue(sheetName, out orderComments))
            {
                List<CommentRuleSignature> sigComments = orderComments.FindAll(r => r is CommentRuleSignature && !string.IsNullOrEmpty(r.Value)).ConvertAll(r => r as CommentRuleSignature);

                foreach (CommentRuleSignature sigComment in sigComments)
                {
                    bool hasESeal = false;
                    bool hasENumber = false;
                    string geneFilePath = string.Empty;
                    string geneSignStr = string.Empty;
                    // Image mode: when the role's file path is empty, nothing is inserted and the
                    // cell keeps its text.
                    if (GlobalParam.Instance.ElectronicSignatureTypeSelectedIndex == 0)
                    {
                        hasESeal = true;
                        switch (sigComment.Value)
                        {
                            case "Verifier":
                                if (!string.IsNullOrEmpty(excelInfo.VerifierESFilePath))
                                    geneFilePath = excelInfo.VerifierESFilePath;
                                break;
                            case "Auditor":
                                if (!string.IsNullOrEmpty(excelInfo.AuditorESFilePath))
                                    geneFilePath = excelInfo.AuditorESFilePath;
                                break;
                            case "Approver":
                                if (!string.IsNullOrEmpty(excelInfo.ApproverESFilePath))
                                    geneFilePath = excelInfo.ApproverESFilePath;
                                break;
                            default:
                                break;
                        }
                        if (string.IsNullOrEmpty(geneFilePath))
                            hasESeal = false;
                    }
                    else if (GlobalParam.Instance.ElectronicSignatureTypeSelectedIndex == 1)
                    {
                        // Text mode writes the record's name for any of the three known roles,
                        // even when that name is null or empty.
                        hasENumber = true;
                        switch (sigComment.Value)
                        {
                            case "Verifier":
                                geneSignStr = excelInfo.Record.CalibrationInfo.Verifier;
                                break;
                            case "Auditor":
                                geneSignStr = excelInfo.Record.CalibrationInfo.Auditor;
                                break;
                            case "Approver":
                                geneSignStr = excelInfo.Record.CalibrationInfo.Approver;
                                break;
                            default:
                                hasENumber = false;
                                break;
                        }
                    }

                    // Once the image is placed at the rule's anchor, the cell's text is cleared.
                    if (hasESeal)
                    {
                        targetApp.InsertCommentPicture(targetSheetName, sigComment, geneFilePath);
                        targetApp.SetCellValue(targetSheetName, sigComment.RowIndex, sigComment.ColumnIndex, string.Empty);
                    }
                    if (hasENumber)
                        targetApp.SetCellValue(targetSheetName, sigComment.RowIndex, sigComment.ColumnIndex, geneSignStr);
                }
            }
        }

        /// <summary>
        /// Overload for writing into the same sheet the rules were read from.
        /// </summary>
        public static void InsertESeal(ExcelBuilderAdapter targetApp, CertificateExcelInfo excelInfo, string sheetName, Dictionary<string, List<CommentRuleBase>> comments)
        {
            InsertESeal(targetApp, excelInfo, sheetName, sheetName, comments);
        }

        /// <summary>
        /// Fetches one seal image for the certificate's lab and business type and returns at once
        /// when there is none. The image is placed on every seal rule whose Value is exactly
        /// "Seal", and only when the verifier's signature file path is set. Unlike signature
        /// images, the cell text is left as it is.
        /// </summary>
        public static void InsertESeal(ExcelBuilderAdapter targetApp, CertificateExcelInfo excelInfo, string sheetName, string targetSheetName, Dictionary<string, List<CommentRuleBase>> comments)
        {
            System.Drawing.Image bitmap = ESealHelper.GetSealBitmap(excelInfo.Certificate.CalRecord.CalibrationInfo.LabInfo.NewLabID, excelInfo.Certificate.CalRecord.CalibrationInfo.BusinessType);
            if (bitmap == null) return;
            List<CommentRuleBase> orderComments = null;
            if (comments.TryGetValue(sheetName, out orderComments))
            {
                List<CommentRuleSeal> sealComments = orderComments.FindAll(r => r is CommentRuleSeal && !string.IsNullOrEmpty(r.Value)).ConvertAll(r => r as CommentRuleSeal);
                foreach (var sealComment in sealComments)
                {
                    bool hasESeal = false;
                    if (sealComment.Value == "Seal" && !string.IsNullOrEmpty(excelInfo.VerifierESFilePath))
                    {
                        hasESeal = true;
                    }
                    if (hasESeal)
                    {
                        targetApp.InsertCommentPicture(targetSheetName, sealComment, bitmap);
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to temperature-field certificates: returns for a null certificate or any
        /// other UUT class. Signature rules with Value "TempFieldModel" receive a rendered image of
        /// the field model. Nothing is inserted when the profile is not a temperature-field profile
        /// or no model can be found.
        /// </summary>
        public static void InsertTempFieldModelPicture(ExcelBuilderAdapter targetApp, Certificate cert, string sheetName, string targetSheetName, Dictionary<string, List<CommentRuleBase>> comments)
        {
            List<CommentRuleBase> orderComments = null;

            if (cert == null || cert.CalRecord.UUTInfo.UUTType.ClassID != UUTClassificationConstant.TEMP_FEILD_TEST) return;
            if (comments.TryGetValue(sheetName, out orderComments))
            {
                List<CommentRuleSignature> sigComments = orderComments.FindAll(r => r is CommentRuleSignature && !string.IsNullOrEmpty(r.Value)).ConvertAll(r => r as CommentRuleSignature);
                if (sigComments.Any(t => t.Value == "TempFieldModel"))
                {
                    var calProfile = cert.CalRecord.TestData.Profile as Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldCalibrationProfile;
                    if (calProfile == null) return;
                    var fieldModel = calProfile.TempFieldModel;
                    if (fieldModel == null)
                    {
                        // When the profile does not carry the model, it is loaded by the profile's
                        // TempFieldModelID.
                        fieldModel = Cal2.DataAccess.DataClass.FieldModelDAO.GetDataByID(calProfile.TempFieldModelID);
                        if (fieldModel == null) return;
                    }

                    // The resource dictionary is loaded from a XAML file in the Cal2 assembly and
                    // passed to GetImageStream for rendering.
                    ResourceDictionary resource = new ResourceDictionary()
                    {
                        Source = new Uri("pack://application:,,,/Cal2;component/Views/SpaceTemperatureField/TempFieldModelResource.xaml", UriKind.Absolute)
                    };
                    SpaceModel.SpaceModel viewModelFieldModel = ConceptualFieldModelDiagramHelper.GetSpaceModel(fieldModel.FieldModelConfig as Cal2.DomainModel.TestConfiguration.FieldModelConfig.ConceptualFieldModelConfig);
                    // UpdateLayout runs before rendering so the model view has been measured and
                    // arranged.
                    viewModelFieldModel.UpdateLayout();
                    // Rendered at 1000 by 1000. One bitmap is built and placed at every matching
                    // rule while the stream is still open, since a System.Drawing image created
                    // from a stream keeps reading that stream for its lifetime.
                    using (var ps = viewModelFieldModel.GetImageStream(1000, 1000, resource))
                    {
                        System.Drawing.Image bitmap = Bitmap.FromStream(ps);
                        foreach (var sigComment in sigComments)
                        {
                            if (sigComment.Value == "TempFieldModel")
                            {
                                targetApp.InsertCommentPicture(targetSheetName, sigComment, bitmap);
                                targetApp.SetCellValue(targetSheetName, sigComment.RowIndex, sigComment.ColumnIndex, string.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only barcode picture rules of the sheet are used. Each rule with a non-empty Value gets
        /// a newly encoded barcode image stored on the rule itself. Rules with an empty Value keep
        /// whatever Picture they already had, and InsertPicture skips those whose Picture is null.
        /// Pictures go to each rule's own SheetName, not to a separate target sheet.
        /// </summary>
        public static void InsertBarcodePicture(ExcelBuilderAdapter targetApp, CertificateExcelInfo excelInfo, string sheetName, Dictionary<string, List<CommentRuleBase>> comments)
        {
            List<CommentRuleBase> orderComments = null;
            if (comments.TryGetValue(sheetName, out orderComments))
            {
                List<CommentRulePictureBarcode> picComments = orderComments.OfType<CommentRulePictureBarcode>().ToList();
                foreach (CommentRulePictureBarcode pictureComment in picComments)
                {
                    if (!string.IsNullOrEmpty(pictureComment.Value))
                    {
                        var writer = CommentBarcodeWriterToBarcodeWriter(pictureComment.Writer);
                        var bitmap = writer.Write(pictureComment.Value);
                        pictureComment.Picture = bitmap;
                    }
                }
                InsertPicture(targetApp, picComments.Cast<CommentRulePicture>());
            }
        }

        /// <summary>
        /// Maps the rule's writer settings to ZXing. The format is converted by numeric value, so
        /// the format numbers of CommentBarcodeWriter have to line up with ZXing.BarcodeFormat.
        /// Height, width and margin are copied into the encoding options.
        /// </summary>
        private static ZXing.BarcodeWriter CommentBarcodeWriterToBarcodeWriter(CommentBarcodeWriter source)
        {
            ZXing.BarcodeFormat format = (ZXing.BarcodeFormat)source.Format;
            ZXing.Common.EncodingOptions options = new ZXing.Common.EncodingOptions() { Height = source.Options.Height, Width = source.Options.Width, Margin = source.Options.Margin };

            ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter() { Format = format, Options = options };

            return writer;
        }

        /// <summary>
        /// Rules without a Picture are skipped. Each picture is anchored by its rule: the two cell
        /// corners Col1/Row1 and Col2/Row2, plus the Dx/Dy offsets within those cells. The last
        /// argument is always false here.
        /// </summary>
        public static void InsertPicture(ExcelBuilderAdapter targetApp, IEnumerable<CommentRulePicture> commentRules)
        {
            foreach (CommentRulePicture picComment in commentRules)
            {
                if (picComment.Picture != null)
                {
                    targetApp.InsertPicture(picComment.SheetName, picComment.Anchor.Dx1, picComment.Anchor.Dy1, picComment.Anchor.Dx2, picComment.Anchor.Dy2, picComment.Anchor.Col1, picComment.Anchor.Row1, picComment.Anchor.Col2, picComment.Anchor.Row2, picComment.Picture, false);
                }
            }
        }

        /// <summary>
        /// Renders a WPF Grid to PNG. The grid is painted through a VisualBrush into a rectangle of
        /// its Width and Height, and that drawing is rasterized at 96 DPI into a bitmap sized by
        /// ActualWidth and ActualHeight, truncated to whole pixels. The grid must already be laid
        /// out, or its actual size is zero. The caller owns the returned MemoryStream, whose
        /// Position is left at the end of the PNG data, so it has to be rewound before reading.
        /// </summary>
        public static Stream GetImageStream(Grid vbx)
        {
            MemoryStream memoryStream = null;


            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                VisualBrush visualBrush = new VisualBrush(vbx) { Stretch = Stretch.None };
                drawingContext.DrawRectangle(visualBrush, null, new Rect(0, 0, vbx.Width, vbx.Height));
                drawingContext.Close();
            }

            RenderTargetBitmap bmp = new RenderTargetBitmap((int)vbx.ActualWidth, (int)vbx.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);

            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(bmp));
            memoryStream = new MemoryStream();
            pngEncoder.Save(memoryStream);
            return memoryStream;
        }

        /// <summary>
        /// Hides rows on the target sheet according to fold rules read for the source sheet. Rules
        /// are grouped by Group. In each group, the first rule with a non-empty IsGroupEnd marks
        /// the end row and the first with a non-empty Value holds the fold expression; a group
        /// missing either is skipped. Expressions that read as formulas are evaluated in the
        /// certificate's own TemplateExcel, not in targetApp. Each group runs in its own try, so a
        /// failing group is logged and the rest still run.
        /// </summary>
        public static void DoFoldRow(ExcelBuilderAdapter targetApp, CertificateExcelInfo excelInfo, string sourceSheetName, string targetSheetName, Dictionary<string, List<CommentRuleBase>> comments, int specifyValue = 0)
        {
            try
            {
                List<CommentRuleBase> orderComments = null;
                if (comments.TryGetValue(sourceSheetName, out orderComments))
                {

                    #region FoldAll
                    List<CommentRuleFoldAll> allTemps = orderComments.FindAll(r => r is CommentRuleFoldAll).ConvertAll(r => r as CommentRuleFoldAll);
                    // GroupBy keeps the order in which groups and their rules first appear, so
                    // "first" in the lookups below means first in rule order.
                    var groupFoldAlls = allTemps.GroupBy(r => r.Group);
                    foreach (var groupFoldAll in groupFoldAlls)
                    {
                        try
                        {
                            var foldEnd = groupFoldAll.FirstOrDefault(r => !string.IsNullOrEmpty(r.IsGroupEnd));
                            if (foldEnd == null)
                            {
                                continue;
                            }

                            var foldStart = groupFoldAll.FirstOrDefault(r => !string.IsNullOrEmpty(r.Value));
                            if (foldStart == null)
                            {
                                continue;
                            }

                            string oriString = foldStart.Value;
                            string curStr = oriString;

                            // 转为表格计算
                            ExcelBuilderAdapter excel = excelInfo.TemplateExcel;
                            string formulaReportStr = null;
                            // TryReadAsFormula decides whether the Value is a formula. When it is
                            // not, the raw text itself is the result.
                            if (excel.TryReadAsFormula(oriString, out formulaReportStr))
                            {
                                const string tempSheetName = "CalculateTempSheet";
                                curStr = CalculateFormulaValue(excel, formulaReportStr, tempSheetName, 0, 0);
                            }

                            // FoldAll hides the whole range unless the result is exactly the
                            // string "0"; any other text, including "0.0" or an empty result,
                            // folds. Example: start row 10, end row 14 and value 1 hide rows 10 to
                            // 14 and remove page breaks from row 9 to 14.
                            if (curStr != "0")
                            {
                                int startRow = foldStart.RowIndex;
                                int endRow = foldEnd.RowIndex;
                                int rowStart = Math.Min(startRow, endRow);
                                int rowEnd = Math.Max(startRow, endRow);
                                targetApp.SetRowZeroHeight(targetSheetName, rowStart, rowEnd);
                                int tempRowStart = rowStart;
                                // Break removal starts one row above the range, so a break just
                                // before the folded block is removed too, except at row 0, which
                                // has no row above.
                                if (rowStart > 0)
                                {
                                    tempRowStart = rowStart - 1;
                                }
                                targetApp.RemoveRowBreak(targetSheetName, tempRowStart, rowEnd);
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(new Exception("DoFoldRow Error in FoldAll Group [" + groupFoldAll.Key + "]: " + ex.Message, ex));
                        }
                    }
                    #endregion

                    #region FoldPartial

                    List<CommentRuleFoldPartial> partialTemps = orderComments.FindAll(r => r is CommentRuleFoldPartial).ConvertAll(r => r as CommentRuleFoldPartial);

                    var groupp = partialTemps.GroupBy(r => r.Group);
                    foreach (var gItems in groupp)
                    {
                        try
                        {
                            var foldEnd = gItems.FirstOrDefault(r => !string.IsNullOrEmpty(r.IsGroupEnd));
                            if (foldEnd == null)
                            {
                                continue;
                            }

                            var foldStart = gItems.FirstOrDefault(r => !string.IsNullOrEmpty(r.Value));
                            if (foldStart == null)
                            {
                                continue;
                            }

                            string oriString = foldStart.Value;

                            // The literal text SpecifyValue in the expression is replaced by the
                            // caller's specifyValue, 0 by default, before evaluation.
                            if (oriString.Contains("SpecifyValue"))
                                oriString = oriString.Replace("SpecifyValue", specifyValue.ToString());

                            string curStr = oriString;

                            // 转为表格计算
                            ExcelBuilderAdapter excel = excelInfo.TemplateExcel;
                            string formulaReportStr = null;
                            if (excel.TryReadAsFormula(oriString, out formulaReportStr))
                            {
                                const string tempSheetName = "CalculateTempSheet";
                                curStr = CalculateFormulaValue(excel, formulaReportStr, tempSheetName, 0, 0);
                            }

                            int startFoldCount;
                            // A result that is not an integer skips the group, and negative counts
                            // are raised to 0 below.
                            if (!int.TryParse(curStr, out startFoldCount))
                            {
                                continue;
                            }

                            startFoldCount = Math.Max(startFoldCount, 0);

                            int foldCount;
                            // Span is the number of rows per kept item, 1 when missing or not an
                            // integer. The first count times Span rows stay, and the rest of the
                            // range is hidden. Example: rows 20 to 29, result 3, Span 2 give
                            // foldLength 6, so rows 26 to 29 are hidden and breaks are removed
                            // from row 19 to 29. A result of 0 hides the whole range, and a
                            // foldLength past the end, such as 12 (row 32), hides nothing.
                            if (!int.TryParse(foldEnd.Span, out foldCount)) foldCount = 1;
                            int foldLength = startFoldCount * foldCount;

                            int startRow = foldStart.RowIndex;
                            int endRow = foldEnd.RowIndex;
                            int rowStart = Math.Min(startRow, endRow);
                            int rowEnd = Math.Max(startRow, endRow);
                            int tempRowStart = rowStart + foldLength;
                            if (tempRowStart >= rowStart && tempRowStart <= rowEnd)
                            {
                                // rowStart为0时，不能为-1，不然包括整张表了
                                targetApp.SetRowZeroHeight(targetSheetName, tempRowStart, rowEnd);
                                int tempRowStart2 = rowStart;
                                if (rowStart > 0)
                                {
                                    tempRowStart2 = rowStart - 1;
                                }
                                targetApp.RemoveRowBreak(targetSheetName, tempRowStart2, rowEnd);
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(new Exception("DoFoldRow Error in FoldPartial Group [" + gItems.Key + "]: " + ex.Message, ex));
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-group handlers, such as in reading the rules, are logged
                // and end the method.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Same folding as the overload above, with these differences: formulas are evaluated in
        /// targetApp itself, there is no SpecifyValue substitution, and negative counts are not
        /// raised to 0. A single try covers all groups, so an exception in one group stops the
        /// remaining groups and is logged.
        /// </summary>
        public static void DoFoldRow(ExcelBuilderAdapter targetApp,
            string sourceSheetName, string targetSheetName,
            Dictionary<string, List<CommentRuleBase>> comments)
        {
            try
            {
                List<CommentRuleBase> orderComments = null;
                if (comments.TryGetValue(sourceSheetName, out orderComments))
                {

                    #region FoldAll

                    List<CommentRuleFoldAll> allTemps = orderComments.FindAll(r => r is CommentRuleFoldAll).ConvertAll(r => r as CommentRuleFoldAll);

                    var groupFoldAlls = allTemps.GroupBy(r => r.Group);
                    foreach (var groupFoldAll in groupFoldAlls)
                    {
                        var foldEnd = groupFoldAll.FirstOrDefault(r => !string.IsNullOrEmpty(r.IsGroupEnd));
                        if (foldEnd == null)
                        {
                            continue;
                        }

                        var foldStart = groupFoldAll.FirstOrDefault(r => !string.IsNullOrEmpty(r.Value));
                        if (foldStart == null)
                        {
                            continue;
                        }

                        string oriString = foldStart.Value;
                        string curStr = oriString;

                        // 转为表格计算
                        string formulaReportStr = null;
                        if (targetApp.TryReadAsFormula(oriString, out formulaReportStr))
                        {
                            const string tempSheetName = "CalculateTempSheet";
                            curStr = CalculateFormulaValue(targetApp, formulaReportStr, tempSheetName, 0, 0);
                        }

                        if (curStr != "0")
                        {
                            int startRow = foldStart.RowIndex;
                            int endRow = foldEnd.RowIndex;
                            int rowStart = Math.Min(startRow, endRow);
                            int rowEnd = Math.Max(startRow, endRow);
                            targetApp.SetRowZeroHeight(targetSheetName, rowStart, rowEnd);
                            int tempRowStart = rowStart;
                            if (rowStart > 0)
                            {
                                tempRowStart = rowStart - 1;
                            }
                            targetApp.RemoveRowBreak(targetSheetName, tempRowStart, rowEnd);
                        }
                    }
                    #endregion

                    #region FoldPartial

                    List<CommentRuleFoldPartial> partialTemps = orderComments.FindAll(r => r is CommentRuleFoldPartial).ConvertAll(r => r as CommentRuleFoldPartial);

                    var groupp = partialTemps.GroupBy(r => r.Group);
                    foreach (var gItems in groupp)
                    {
                        var foldEnd = gItems.FirstOrDefault(r => !string.IsNullOrEmpty(r.IsGroupEnd));
                        if (foldEnd == null)
                        {
                            continue;
                        }

                        var foldStart = gItems.FirstOrDefault(r => !string.IsNullOrEmpty(r.Value));
                        if (foldStart == null)
                        {
                            continue;
                        }

                        string oriString = foldStart.Value;
                        string curStr = oriString;

                        // 转为表格计算
                        string formulaReportStr = null;
                        if (targetApp.TryReadAsFormula(oriString, out formulaReportStr))
                        {
                            const string tempSheetName = "CalculateTempSheet";
                            curStr = CalculateFormulaValue(targetApp, formulaReportStr, tempSheetName, 0, 0);
                        }

                        int startFoldCount;
                        if (!int.TryParse(curStr, out startFoldCount))
                        {
                            continue;
                        }

                        int foldCount;
                        if (!int.TryParse(foldEnd.Span, out foldCount)) foldCount = 1;
                        // Without clamping, a negative count puts tempRowStart above rowStart,
                        // which the range check rejects, so nothing is hidden for that group.
                        // Example: count -1, Span 1 and rowStart 20 give 19, which lies outside 20
                        // to 29.
                        int foldLength = startFoldCount * foldCount;

                        int startRow = foldStart.RowIndex;
                        int endRow = foldEnd.RowIndex;
                        int rowStart = Math.Min(startRow, endRow);
                        int rowEnd = Math.Max(startRow, endRow);
                        int tempRowStart = rowStart + foldLength;
                        if (tempRowStart >= rowStart && tempRowStart <= rowEnd)
                        {
                            // rowStart为0时，不能为-1，不然包括整张表了
                            targetApp.SetRowZeroHeight(targetSheetName, tempRowStart, rowEnd);
                            int tempRowStart2 = rowStart;
                            if (rowStart > 0)
                            {
                                tempRowStart2 = rowStart - 1;
                            }
                            targetApp.RemoveRowBreak(targetSheetName, tempRowStart2, rowEnd);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 加载公式将其转转为数值
        /// </summary>
        private static string CalculateFormulaValue(ExcelBuilderAdapter app, string formulaValue, string tempSheetName, int tempRowIndex, int tempColumnIndex)
        {
            // Evaluates a formula by writing it into a scratch sheet and reading the cell back as
            // text, then removes the scratch sheet so it does not stay in the workbook. The value
            // is always read from row 0, column 0; every caller passes 0 and 0 as the position, so
            // that is the cell just written.
            app.SetCellFormula(tempSheetName, tempRowIndex, tempColumnIndex, formulaValue);
            var curStr = app.GetCellStrValue(tempSheetName, 0, 0);

            // 清理document
            app.RemoveSheet(tempSheetName);

            return curStr;
        }

        /// <summary>
        /// Expands an uncertainty sheet from template blocks marked by source rules. For each
        /// component of the selected set point, the block for its kind is inserted above the
        /// templates: TypeA, TypeB or compound TypeC, each lying between a Start and an End rule of
        /// that Group. Each "!" in the inserted cells is replaced by the component's code.
        /// Sub-components of a compound are inserted inside its block, two columns in, and one more
        /// nested level four columns in. Errors are logged, and the method returns true in every
        /// case.
        /// </summary>
        public static bool DynamicCreateUncertaintyTemplate(ExcelBuilderAdapter report, string sheetName, UncertaintyEvaluationRecord record, Dictionary<string, List<CommentRuleBase>> comments, Dictionary<object, object> dataDics)
        {
            try
            {
                List<CommentRuleBase> orderComments = null;
                if (comments.TryGetValue(sheetName, out orderComments))
                {
                    // sourceRules and decomposes hold the same rules. The outer loop runs once per
                    // source rule, so each such rule repeats the whole expansion from the row
                    // above it.
                    var sourceRules = orderComments.Where(t => t is CommentRuleSource).ToList();
                    var decomposes = orderComments.Where(t => t is CommentRuleSource).ToList();
                    foreach (var rule in sourceRules)
                    {
                        var metroRec = record.EvaluationData;

                        // Insertion starts one row above the rule's row. targetRow moves past each
                        // inserted block, and addCount totals every row inserted by this
                        // expansion.
                        int targetRow = rule.RowIndex - 1;
                        //复制表头
                        int addCount = 0;
                        foreach (var eachData in record.EvaluationData.SelectedSetPointData.ComponentDatas)
                        {
                            if (eachData is TypeAEvaluationData)
                            {
                                var start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeA" && t.Value == "Start");
                                var end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeA" && t.Value == "End");
                                if (start != null && end != null)
                                {
                                    CopySpecifyRange(report, sheetName, sheetName, ref targetRow, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, eachData.Component.Code, dataDics);
                                }
                            }
                            else if (eachData is TypeBEvaluationData)
                            {
                                var start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeB" && t.Value == "Start");
                                var end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeB" && t.Value == "End");
                                if (start != null && end != null)
                                {
                                    CopySpecifyRange(report, sheetName, sheetName, ref targetRow, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, eachData.Component.Code, dataDics);
                                }
                            }
                            else if (eachData is TypeCompoundEvaluationData)
                            {
                                var start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeC" && t.Value == "Start");
                                var subStart = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "Sub" && t.Value == "Start");
                                var end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeC" && t.Value == "End");
                                if (start != null && end != null)
                                {
                                    CopySpecifyRange(report, sheetName, sheetName, ref targetRow, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, eachData.Component.Code, dataDics);
                                    // subRow lands one row below the copied Sub Start row. With
                                    // the TypeC block at rows 40 to 45 and Sub Start at 43, a copy
                                    // at rows 10 to 15 leaves targetRow at 16 and subRow at 16 - 2
                                    // = 14, the row after copied row 13.
                                    var subRow = targetRow - (end.RowIndex - subStart.RowIndex);
                                    //复制括弧
                                    foreach (var subData in (eachData as TypeCompoundEvaluationData).SubDatas)
                                    {
                                        if (subData is TypeAEvaluationData)
                                        {
                                            start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeA" && t.Value == "Start");
                                            end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeA" && t.Value == "End");
                                            if (start != null && end != null)
                                            {
                                                CopySpecifyRange(report, sheetName, sheetName, ref subRow, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, subData.Component.Code, dataDics, 2);
                                                // Each sub-block is inserted at subRow inside the
                                                // compound block. That pushes everything below,
                                                // including the row targetRow points to, down by the
                                                // block's height, so targetRow moves by the same
                                                // amount to stay just past the compound block.
                                                targetRow += (end.RowIndex - start.RowIndex + 1);
                                            }
                                        }
                                        else if (subData is TypeBEvaluationData)
                                        {
                                            start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeB" && t.Value == "Start");
                                            end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeB" && t.Value == "End");
                                            if (start != null && end != null)
                                            {
                                                CopySpecifyRange(report, sheetName, sheetName, ref subRow, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, subData.Component.Code, dataDics, 2);
                                                targetRow += (end.RowIndex - start.RowIndex + 1);
                                            }
                                        }
                                        else if (subData is TypeCompoundEvaluationData)
                                        {
                                            start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeC" && t.Value == "Start");
                                            subStart = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "Sub" && t.Value == "Start");
                                            end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeC" && t.Value == "End");
                                            if (start != null && end != null)
                                            {
                                                CopySpecifyRange(report, sheetName, sheetName, ref subRow, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, subData.Component.Code, dataDics, 2);
                                                targetRow += (end.RowIndex - start.RowIndex + 1);
                                                // Nested compound: subRow0 is derived from subRow
                                                // the same way, its items go in four columns in, and
                                                // both targetRow and subRow move down by each
                                                // inserted height because both lie below that
                                                // insertion point. Only TypeA and TypeB items are
                                                // handled at this depth.
                                                var subRow0 = subRow - (end.RowIndex - subStart.RowIndex);
                                                foreach (var subData0 in (subData as TypeCompoundEvaluationData).SubDatas)
                                                {
                                                    if (subData0 is TypeAEvaluationData)
                                                    {
                                                        start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeA" && t.Value == "Start");
                                                        end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeA" && t.Value == "End");
                                                        if (start != null && end != null)
                                                        {
                                                            CopySpecifyRange(report, sheetName, sheetName, ref subRow0, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, subData0.Component.Code, dataDics, 4);
                                                            targetRow += (end.RowIndex - start.RowIndex + 1);
                                                            subRow += (end.RowIndex - start.RowIndex + 1);
                                                        }
                                                    }
                                                    else if (subData0 is TypeBEvaluationData)
                                                    {
                                                        start = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeB" && t.Value == "Start");
                                                        end = decomposes.FirstOrDefault(t => (t as CommentRuleSource).Group == "TypeB" && t.Value == "End");
                                                        if (start != null && end != null)
                                                        {
                                                            CopySpecifyRange(report, sheetName, sheetName, ref subRow0, start.RowIndex, end.RowIndex, ref addCount, 0, start.ColumnIndex, subData0.Component.Code, dataDics, 4);
                                                            targetRow += (end.RowIndex - start.RowIndex + 1);
                                                            subRow += (end.RowIndex - start.RowIndex + 1);
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        // The inserted area is padded to 40 rows: when fewer were added,
                        // everything from targetRow down is shifted by the difference, so 12
                        // inserted rows add a 28-row gap. Forty or more rows get no padding.
                        if (addCount < 40)
                        {
                            var nsheet = report.GetNSheet(sheetName);
                            nsheet.ShiftRows(targetRow, nsheet.LastRowNum, 40 - addCount, true, true);
                        }
                    }

                    //获取所有组件
                    var chartTypes = report.GetSheetJsonCommentRules(sheetName, true).Where(t => t is CommentRuleSource).ToList();
                    // Rules are re-read from the sheet because the insertions have moved every
                    // marker. The rows from the TypeA Start marker to the TypeC End marker are
                    // then hidden. If either marker is missing, the resulting exception is caught
                    // and logged.
                    var valueRule = chartTypes.FirstOrDefault(t => t is CommentRuleSource && (t as CommentRuleSource).Group == "TypeA" && t.Value == "Start") as CommentRuleSource;
                    var endRule = chartTypes.FirstOrDefault(t => t is CommentRuleSource && (t as CommentRuleSource).Group == "TypeC" && t.Value == "End") as CommentRuleSource;
                    var nsheet0 = report.GetNSheet(sheetName);
                    report.SetRowZeroHeight(sheetName, valueRule.RowIndex, endRule.RowIndex);

                }

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return true;
        }

        /// <summary>
        /// Inserts one copy of template rows startRow to endRow at targetRow. The sheet is first
        /// shifted down from targetRow by the block height, and addCount grows by that height. The
        /// source rows are then read at startRow + addCount to endRow + addCount, because every
        /// insertion so far lay above the template block and pushed it down by the running total.
        /// The copy covers columns startColumn to endColumn and lands at targetColumn, and
        /// targetRow ends just past it.
        /// </summary>
        private static void CopySpecifyRange(ExcelBuilderAdapter report, string targetSheet, string sourceSheet, ref int targetRow, int startRow, int endRow, ref int addCount, int startColumn, int endColumn, string code, Dictionary<object, object> dataDics, int targetColumn = 0)
        {
            var targetNSheet = report.GetNSheet(targetSheet);
            targetNSheet.ShiftRows(targetRow, targetNSheet.LastRowNum, endRow - startRow + 1, true, true);

            addCount += endRow - startRow + 1;
            // Example: template block at rows 30 to 32 (height 3), targetRow 10 and addCount 0.
            // Rows from 10 down move by 3, addCount becomes 3, rows 33 to 35 are copied to row 10,
            // and targetRow becomes 13. The offset is right only while the template block lies at
            // or below every insertion point.
            report.CopyRange(sourceSheet, new CellRangeAddress(startRow + addCount, endRow + addCount, startColumn, endColumn), targetSheet, targetRow, targetColumn);
            report.ForEach(cell =>
            {
                var value = report.GetCellStrValue(targetSheet, cell.RowIndex, cell.ColumnIndex);
                // Each "!" in the text of the new rows, in columns 0 to endColumn, is replaced by
                // the component code and written back.
                var newValue = value.Replace("!", code);
                report.SetCellValue(targetSheet, cell.RowIndex, cell.ColumnIndex, newValue);
            }, targetSheet, targetRow, 0, targetRow + endRow - startRow, endColumn);

            targetRow += (endRow - startRow + 1);
        }

        #region 自定义数据替换
        /// <summary>
        /// Fills cells marked by SetValue rules on the state-0 sheets of an existing report, for
        /// export or print. It returns without change when report or certificate is null, when no
        /// rule has a Value, when the export-data class cannot be resolved, or when that class
        /// yields no data.
        /// </summary>
        public static void SetCustomValue(ExcelBuilderAdapter report, Cal2.DomainModel.Calibration.Certificate certificate, Cal2.DomainModel.ReportOperationType operationType)
        {
            if (report == null || certificate == null) return;

            Dictionary<string, List<CommentRuleBase>> comments = report.GetSheetJsonCommentRules(report.GetSheetNamesWithState(0), false);
            if (comments?.Count > 0)
            {
                List<CommentRuleSetValue> commentRules = new List<CommentRuleSetValue>();
                foreach (var item in comments.Values)
                {
                    commentRules.AddRange(item.FindAll(r => r is CommentRuleSetValue && !string.IsNullOrEmpty(r.Value)).ConvertAll(r => r as CommentRuleSetValue));
                }

                if (commentRules.Count > 0)
                {
                    // The export-data class name is derived from the record's
                    // XlsTemplateConfigFile through PressureExportHelper, unlike Build, which uses
                    // that value directly. With null-conditional access, a missing record or
                    // configuration passes null into that conversion.
                    var type1 = Cal2.DataAccess.PressureExportHelper.ConvertXMLConfigToExport(
                        certificate.CalRecord?.UUTConfiguration?.XlsTemplateConfigFile);
                    Type type = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", type1));
                    if (type == null)
                    {
                        return;
                    }
                    ExportDataBase exportDataBase = Activator.CreateInstance(type) as ExportDataBase;
                    List<NPOIValue> NPOIData = exportDataBase?.GetNPOIData(certificate);
                    if (NPOIData == null)
                    {
                        return;
                    }

                    Dictionary<object, object> NPOIDataDicts = ExcelBuildingTool.Convert(NPOIData);

                    string operationTypeStr = string.Empty;

                    // Operation types other than Export and Print leave the string empty, so a
                    // Custom rule then matches only an entry whose Type is empty.
                    switch (operationType)
                    {
                        case Cal2.DomainModel.ReportOperationType.Export:
                            operationTypeStr = "Export";
                            break;
                        case Cal2.DomainModel.ReportOperationType.Print:
                            operationTypeStr = "Print";
                            break;
                        default:
                            break;
                    }

                    foreach (CommentRuleSetValue commentRule in commentRules)
                    {
                        string value = string.Empty;
                        // A Custom rule takes the value of its first entry whose Type matches the
                        // operation, ignoring case, and replaces every occurrence of each key from
                        // GetRuleKeys with that key's parsed text. Without a matching entry, the
                        // cell is left as it is. Any other rule's Value is parsed as a whole.
                        if (commentRule.Value == "Custom")
                        {
                            var rule = commentRule.SetValueRules.FirstOrDefault(t => t.Type.Equals(operationTypeStr, StringComparison.OrdinalIgnoreCase));
                            if (rule == null)
                            {
                                continue;
                            }
                            value = rule.Value;
                            var keys = commentRule.GetRuleKeys(rule);
                            if (keys.Count > 0)
                            {
                                foreach (var key in keys)
                                {
                                    value = value.Replace(key, ExcelBuildingTool.ParseTextFunction(NPOIDataDicts, key));
                                }
                            }
                        }
                        else
                        {
                            value = ExcelBuildingTool.ParseTextFunction(NPOIDataDicts, commentRule.Value);
                        }
                        // The result is written to the rule's own sheet and cell, even when the
                        // resolved text is empty.
                        report.SetCellValue(commentRule.SheetName, commentRule.RowIndex, commentRule.ColumnIndex, value);
                    }
                }
            }
        }
        #endregion
    }
}
