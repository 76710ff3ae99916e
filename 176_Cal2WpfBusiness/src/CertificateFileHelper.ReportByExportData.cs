/*
 * Builds a filled calibration certificate or record workbook from a template. The template is
 * filled through an ExportDataBase subclass whose type name comes from the record's configuration.
 * CreateNPOIReportByExportData opens the template and runs the before-writing script. It then sets
 * sheet visibility by one of three routes: a combined template, SheetConfig.xml, or custom-state
 * initial functions. After that it writes the data values, adds error graphs, barcodes,
 * signatures, seals and pictures, folds rows, runs the after-writing script and can protect the
 * sheets. GenerateMergeExcel takes a list of certificates, chooses a merge builder from the first
 * certificate's config file extension, writes the result to a file and watermarks it. The
 * tscriptHelpers cache, keyed by template path, is read here, and a new helper is built only when
 * the path is missing from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Cal2.DomainModel.Calibration;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using CalroLix;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ExportData;
using Cal2.Device.Interfaces;
using System.Xml.Linq;
using System.Data;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.SpreadSheet.Utils;
using Cal2.UserPlugs.UserPlugsBase;
using System.Drawing;
using Cal2.UserPlugin;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.TemplateScripts;
using System.Xml.Serialization;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// Returns the filled adapter. In the SheetConfig route it returns null when neither a
        /// cover nor a first visible sheet is found. Any certType other than the certificate sheet
        /// name is treated as a record export.
        /// </summary>
        public ExcelBuilderAdapter CreateNPOIReportByExportData(string certType, Certificate cert)
        {
            // ISO17025 records are switched to the calibration business type before
            // CertificateExcelInfo is built from the certificate.
            if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
            {
                cert.BusinessType = BusinessType.Calibration;
            }

            CertificateExcelInfo info = new CertificateExcelInfo(cert);
            info.ExportType = certType == SheetType.Certificate.Name ? SheetType.Certificate : SheetType.Record;

            string templateFilePath = cert.CalRecord.CertificateTemplateFilePath;
            // When the record has no template path, one is derived and stored back on the record,
            // so later calls for the same record reuse it.
            if (string.IsNullOrEmpty(cert.CalRecord.CertificateTemplateFilePath))
            {
                templateFilePath = Cal2.Wpf.Business.Helper.TemplateTypeHelper.GetCertificateBodyTemplateFilePath(cert.CalRecord);
                cert.CalRecord.CertificateTemplateFilePath = templateFilePath;
            }

            ExcelBuilderAdapter excel = CreateNpoiExcelInstance(templateFilePath, GlobalParam.Instance.ExcelFileReadComponentType);

            info.TemplateExcel = excel;
            TemplateFileScriptHelper tscriptHelper = null;
            // The lookup is keyed by template path. On a miss, a helper is created around this
            // workbook for use in this call.
            if (!tscriptHelpers.ContainsKey(templateFilePath))
            {
                tscriptHelper = new TemplateFileScriptHelper(excel);
            }
            else
            {
                tscriptHelper = tscriptHelpers[templateFilePath];
            }

            // The record's XlsTemplateConfigFile is used as a class name. For example, a value X
            // resolves to "Cal2.Wpf.Business.ExportData.X, Cal2.Wpf.Business.Base". If no such
            // type exists, Type.GetType returns null and Activator.CreateInstance throws. If the
            // type is not an ExportDataBase, the "as" cast gives null and the next line fails.
            Type type = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile));
            ExportDataBase dataBase = Activator.CreateInstance(type) as ExportDataBase;

            // Initial functions are rows on the template's initial sheet. Each has a FunctionCode,
            // an Enable flag that counts only when it is "1", and a SheetName. An enabled
            // EnableCustomState replaces all the sheet-visibility logic below with Before and
            // After custom-state functions.
            List<InitialFunctionHelper.InitialFunctionArgs> initialFunctionArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(excel, dataBase.InitialSheetName);
            bool isCustomUIInitialFunc = initialFunctionArgs.Any(a => a.FunctionCode == "EnableCustomState" && a.Enable == "1");
            List<string> sheetNames = null;


            // The before-writing script runs ahead of any sheet state change or data write.
            tscriptHelper.ExecuteScript(ScriptInvokePoint.BeforeWritingData);
            if (!isCustomUIInitialFunc)
            {
                string firstVisibleSheetName = string.Empty;
                sheetNames = dataBase.GetRemainingTemplateSheetNames(info);
                if (sheetNames.Count > 0)//说明是组合模板
                {
                    // VeryHidden sheets cannot be unhidden from Excel's own Unhide menu.
                    List<string> hiddenSheetNames = dataBase.HiddenSystemSheetNames;
                    excel.SetSheetState(hiddenSheetNames, (int)NPOI.SS.UserModel.SheetState.VeryHidden);

                    List<string> removeSheets = dataBase.GetDeletingTemplateSheetNames(info);
                    IEnumerable<string> keepSheets = initialFunctionArgs.Where(a => a.FunctionCode == "KeepSheet" && a.Enable == "1").Select(a => a.SheetName);
                    sheetNames.AddRange(keepSheets);

                    // Remaining sheets and KeepSheet names are taken out of the deletion list.
                    // List.Remove ignores names that are not present and removes only the first
                    // copy of a duplicate.
                    foreach (string sheetName in sheetNames)
                    {
                        removeSheets.Remove(sheetName);
                    }
                    excel.SetSheetState(removeSheets, (int)NPOI.SS.UserModel.SheetState.Visible);

                    firstVisibleSheetName = string.Empty;
                    string calibrationCoverSheetName = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_COVER");

                    // The cover file is chosen by the template extension: .xlsx uses
                    // CoverFileNameXlsx and anything else uses CoverFileName. The comparison is
                    // case-sensitive, so ".XLSX" takes the second choice.
                    string sourceCoverFileName = Path.GetExtension(templateFilePath) == ".xlsx" ? dataBase.CoverFileNameXlsx : dataBase.CoverFileName;
                    //Step 1: 首先Certificate Cover/Notification/Record Cover
                    if (certType == SheetType.Certificate.Name)
                    {
                        // A Pass status, compared by StatusID, selects the certificate cover; any
                        // other status selects the notification cover.
                        string certificateCover = cert.CertResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID ? dataBase.CertificateCoverSheetName : dataBase.NotificationCoverSheetName;
                        // The cover is copied from the cover file only when the template lacks it
                        // and CERTIFICATE_COVER is enabled. It is then renamed to the localized
                        // cover name and added to sheetNames, so it counts as one of the shown
                        // sheets.
                        if (!excel.IsExistSheet(certificateCover))
                        {
                            bool certificateCoverInit = initialFunctionArgs.Any(a => a.FunctionCode == InitialFunctionHelper.InitialFunctionCodes.CERTIFICATE_COVER && a.Enable == "1");
                            if (certificateCoverInit)
                            {
                                firstVisibleSheetName = excel.GetFirstVisibleSheetName(sheetNames);
                                CopyCoverToWorkbook(excel, cert, sourceCoverFileName, certificateCover, firstVisibleSheetName, dataBase);
                            }
                        }
                        excel.SetSheetName(certificateCover, calibrationCoverSheetName);
                        sheetNames.Add(calibrationCoverSheetName);
                    }
                    else if (certType == SheetType.Record.Name)
                    {
                        // A record cover is copied only when SharedRecordCover is enabled, and
                        // unlike the certificate cover it keeps its name.
                        bool recordCoverInit = initialFunctionArgs.Any(a => a.FunctionCode == "SharedRecordCover" && a.Enable == "1");
                        if (recordCoverInit)
                        {
                            string recoredCover = dataBase.RecordCoverSheetName;
                            firstVisibleSheetName = excel.GetFirstVisibleSheetName(sheetNames);
                            CopyCoverToWorkbook(excel, cert, sourceCoverFileName, recoredCover, firstVisibleSheetName, dataBase);
                        }
                    }

                    // The first visible sheet is recomputed after any cover insertion and made
                    // active.
                    firstVisibleSheetName = excel.GetFirstVisibleSheetName(sheetNames);
                    excel.SetActiveSheet(firstVisibleSheetName);

                }
                else
                {
                    // No remaining sheets means a single template, whose visible, hidden and cover
                    // sheets come from SheetConfig.xml in the export config folder.
                    List<string> configSheetNames = new List<string>();
                    string firstDefaultSheetName = string.Empty;

                    string fileCongig = Cal2FileSystem.Instance.ExportConfigPath + @"SheetConfig.xml";

                    //Step 2: 把3个Sheet区分隐藏和显示
                    if (certType == SheetType.Certificate.Name)
                    {
                        // JJG certificates read the Certificate section on Pass and the
                        // Notification section otherwise. Every other standard always reads the
                        // Certificate section.
                        if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            if (cert.CertResult == CalibrationRecordTestItemStatus.Pass)
                                configSheetNames = SheetConfigParse(fileCongig, cert, SheetType.Certificate, ref firstVisibleSheetName, ref firstDefaultSheetName);
                            else
                                configSheetNames = SheetConfigParse(fileCongig, cert, SheetType.Notification, ref firstVisibleSheetName, ref firstDefaultSheetName);
                        }
                        else
                            configSheetNames = SheetConfigParse(fileCongig, cert, SheetType.Certificate, ref firstVisibleSheetName, ref firstDefaultSheetName);
                    }
                    else
                    {
                        configSheetNames = SheetConfigParse(fileCongig, cert, SheetType.Record, ref firstVisibleSheetName, ref firstDefaultSheetName);

                        // The GetRecordXName sheet replaces the configured record sheet when the
                        // config gives no usable first name. It also replaces it for pressure
                        // switches or sensors whose as-found profile has more than 3 cycles, e.g.
                        // 4. In both cases the replacement applies only if that sheet exists in
                        // the workbook.
                        if (configSheetNames == null || configSheetNames.Count == 0 || string.IsNullOrEmpty(configSheetNames[0]) ||
                            ((cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES || cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR) && cert.CalRecord.AsFoundData != null && cert.CalRecord.AsFoundData.Profile.Cycles > 3))
                        {
                            string recordXName = GetRecordXName(fileCongig, cert);
                            if (excel.IsExistSheet(recordXName))
                                configSheetNames = new List<string>() { recordXName };
                        }
                    }
                    // sheetNames now holds the config's hidden sheets, which are made VeryHidden.
                    // The same list then gathers the visible sheet, KeepSheet names and the cover
                    // before being passed to InitialSetExtraSheetsState.
                    sheetNames = GetHiddenSheetNames(fileCongig, cert);

                    excel.SetSheetState(sheetNames, (int)NPOI.SS.UserModel.SheetState.VeryHidden);

                    firstVisibleSheetName = string.Empty;
                    // The first configured sheet is used only if it exists in the workbook.
                    // Otherwise firstDefaultSheetName from the parse is used, which may be empty.
                    if (configSheetNames != null && configSheetNames.Count > 0 && excel.IsExistSheet(configSheetNames[0]))
                    {
                        firstVisibleSheetName = configSheetNames[0];
                        sheetNames.Add(firstVisibleSheetName);
                    }
                    else
                    {
                        firstVisibleSheetName = firstDefaultSheetName;
                        sheetNames.Add(firstVisibleSheetName);
                    }

                    IEnumerable<string> keepSheets = initialFunctionArgs.Where(a => a.FunctionCode == "KeepSheet" && a.Enable == "1").Select(a => a.SheetName);
                    sheetNames.AddRange(keepSheets);

                    string calibrationCoverSheetName = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_COVER");
                    string sourceCoverFileName = string.Empty;
                    string certificateCover = string.Empty;

                    // The cover section is chosen by result: Pass gives Certificate and anything
                    // else gives Notification.
                    SheetType calibrationActionResult = cert.CertResult == CalibrationRecordTestItemStatus.Pass ? SheetType.Certificate : SheetType.Notification;
                    GetCoverSheetName(Cal2FileSystem.Instance.ExportConfigPath + @"SheetConfig.xml", cert,
                                                                                               calibrationActionResult,
                                                                                               out sourceCoverFileName, out certificateCover);

                    //Step 1: 首先Certificate Cover/Notification/Record Cover
                    if (certType == SheetType.Certificate.Name && excel.IsExistSheet(certificateCover))
                    {
                        sheetNames.Add(certificateCover);
                        InitialFunctionHelper.InitialSetExtraSheetsState(excel, dataBase.InitialSheetName, sheetNames, certificateCover);
                    }
                    else if (!string.IsNullOrEmpty(firstVisibleSheetName))
                    {
                        InitialFunctionHelper.InitialSetExtraSheetsState(excel, dataBase.InitialSheetName, sheetNames, firstVisibleSheetName);
                    }
                    else
                    {
                        return null;
                    }

                    // Cover copying and renaming in this route are skipped for ISO17025.
                    if (cert.CalRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                    {
                        #region Copy & Rename Certificate Cover/Notification, Record Cover Sheet
                        if (certType == SheetType.Certificate.Name)
                        {
                            if (!excel.IsExistSheet(certificateCover))
                            {
                                bool certificateCoverInit = initialFunctionArgs.Any(a => a.FunctionCode == InitialFunctionHelper.InitialFunctionCodes.CERTIFICATE_COVER && a.Enable == "1");
                                if (certificateCoverInit)
                                {
                                    CopyCoverToWorkbook(excel, cert, sourceCoverFileName, certificateCover, firstVisibleSheetName, dataBase);
                                }
                            }
                            excel.SetSheetName(certificateCover, calibrationCoverSheetName);
                        }
                        else if (certType == SheetType.Record.Name)
                        {//Record Cover
                            bool recordCoverInit = initialFunctionArgs.Any(a => a.FunctionCode == "SharedRecordCover" && a.Enable == "1");
                            if (recordCoverInit)
                            {
                                string recoredCover = dataBase.RecordCoverSheetName;
                                // For a record cover, the reference sheet is recomputed from the
                                // current sheet list rather than reusing the configured first
                                // sheet.
                                firstVisibleSheetName = excel.GetFirstVisibleSheetName(sheetNames);
                                CopyCoverToWorkbook(excel, cert, sourceCoverFileName, recoredCover, firstVisibleSheetName, dataBase);
                            }
                        }
                        #endregion
                    }
                }
            }
            else
            {
                // In custom-state mode only the "Before" functions run here, and sheetNames stays
                // null until the display-sheet list is read later.
                InitialFunctionHelper.ExecuteCustomStateFunctions(excel, initialFunctionArgs, cert, "Before");
            }

            InitialFunctionHelper.InitialFilterCellRange(excel, dataBase.InitialSheetName);
            InitialFunctionHelper.InitialTextFunctionEmptyFillChar(excel, dataBase.InitialSheetName);

            //2:Write data to excel.
            List<NPOIValue> values = info.DataValues;
            // Values already on the info object win. Otherwise the export-data class builds them
            // from the certificate. Text functions inside the values are then evaluated against
            // the same list before both write passes.
            if (values == null || values.Count == 0) values = dataBase.GetNPOIData(cert);
            values = ExcelBuildingTool.MatchAndEvaluateTextFunctions(values, values);
            excel.SetData(values);
            excel.SetDataByKey(values);


            if (isCustomUIInitialFunc)
            {
                // The arguments are read again after the data write, and the "After" functions use
                // this fresh list. The error-graph RemoveSheet check and ClearRawSheet later use
                // it too.
                initialFunctionArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(excel, dataBase.InitialSheetName);
                InitialFunctionHelper.ExecuteCustomStateFunctions(excel, initialFunctionArgs, cert, "After");
            }

            // Error graphs go to the ACalErrorGraph sheet for ISO17025 records other than pressure
            // switches, unless an enabled RemoveSheet function names that sheet.
            if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && cert.CalRecord.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                bool errorGraphSheetShouldRemove = false;
                string errorGraphSheetName = "ACalErrorGraph";
                int colSpan = 18;
                int colCount = 11;
                int fixedWidth = 2048;
                int initWidth = 32;
                int fitSheetWidth = 1;
                int fitSheetHeight = 1;
                if (!string.IsNullOrEmpty(dataBase.InitialSheetName))
                {
                    if (initialFunctionArgs.Any(a => a.FunctionCode == "RemoveSheet" && a.Enable == "1" && a.SheetName == errorGraphSheetName))
                        errorGraphSheetShouldRemove = true;
                }

                if (!errorGraphSheetShouldRemove)
                {
                    System.Drawing.Bitmap graph = null;
                    int startRow = 0;
                    if (cert.CalRecord.AsFoundData != null)
                    {
                        graph = ShowErrorGraph(cert, "AsFoundData");
                        if (graph != null)
                        {
                            excel.InsertPicture(errorGraphSheetName, 0, 0, 0, 0, 0, 0, colCount, colSpan, graph, false);
                            // When an as-found graph is placed, the as-left graph is shifted down
                            // by 25 rows. With both graphs, the second spans rows 25 to 43 (18+25)
                            // instead of 0 to 18. Without an as-found graph it starts at row 0.
                            startRow = 25;
                        }
                    }
                    if (cert.CalRecord.AsLeftData != null)
                    {
                        graph = ShowErrorGraph(cert, "AsLeftData");
                        if (graph != null)
                        {
                            excel.InsertPicture(errorGraphSheetName, 0, 0, 0, 0, 0, startRow, colCount, colSpan + startRow, graph, false);
                        }
                    }
                    if (excel.IsExistSheet(errorGraphSheetName))
                    {
                        // The graph sheet is fitted to one page wide and one tall. Columns 0 to 10
                        // get width 2048 and column 11 gets 32.
                        excel.FitToPages(errorGraphSheetName, fitSheetWidth, fitSheetHeight);
                        for (int i = 0; i < colCount; i++)
                        {
                            excel.SetColumnWidth(errorGraphSheetName, i, fixedWidth);
                        }
                        excel.SetColumnWidth(errorGraphSheetName, colCount, initWidth);
                    }
                }
            }

            // Replacement and renaming run after data and graphs are written, so these functions
            // act on filled sheets under their final names.
            InitialFunctionHelper.InitialReplaceFunction(excel, dataBase.InitialSheetName);

            //3:Initial sheet name.
            InitialFunctionHelper.InitialRenameSheet(excel, dataBase.InitialSheetName);





            // sheetNames is replaced by the sheets displayed after renaming. This list drives
            // comment rules, fold rows, page count and raw-sheet clearing.
            sheetNames = excel.GetAllDisplaySheets();
            Dictionary<string, List<CommentRuleBase>> commentRules = excel.GetSheetJsonCommentRules(sheetNames);

            Dictionary<object, object> npoiDataDicts = ExcelBuildingTool.Convert(values);
            // All is used only to visit items: every lambda returns true, so every rule on every
            // sheet is processed.
            commentRules.Values.All(t =>
            {
                t.All(r =>
                {
                    // Barcode picture rules take a QR link from the user plugin when both plugin
                    // flags are on. Exactly one returned link is required; otherwise the value is
                    // emptied. The plugin is called once per such rule.
                    if (r is CommentRulePictureBarcode && UserPluginProfile.Enabled && UserPluginProfile.EnabledGetCertQRCodeLink)
                    {
                        CertQRCodeLinkResponseMsg result = UserPluginHelper.GetCertQRCodeLink(new List<Certificate>() { cert });
                        if (result.IsSuccess && result.CertQRCodeLinkList != null && result.CertQRCodeLinkList.Count == 1)
                        {
                            r.Value = result.CertQRCodeLinkList[0];
                        }
                        else
                        {
                            r.Value = string.Empty;
                        }
                        return true;
                    }
                    // Any other rule's value has its text functions resolved against the
                    // dictionary built from the written values.
                    r.Value = ExcelBuildingTool.ParseTextFunction(npoiDataDicts, r.Value);
                    return true;
                });
                return true;
            });

            //5: InsertBarCode
            foreach (string sheetName in commentRules.Keys)
            {
                CertificateExcelBuilder.InsertBarcodePicture(excel, info, sheetName, commentRules);
            }

            //6：InsertSignaturePicture
            if (IsEnableSignature(certType))
            {
                foreach (string sheetName in commentRules.Keys)
                {
                    CertificateExcelBuilder.InsertCalibrationSignatures(excel, info, sheetName, sheetName, commentRules);
                }
            }

            //9:InsertESealPicture
            if (GlobalParam.Instance.SealPolicy != ESealPolicy.Disable)
            {
                // A seal is placed only once the certificate has reached the stage the policy
                // names: test result, audit or approval.
                if ((GlobalParam.Instance.SealPolicy == ESealPolicy.AfterTest && cert.IsTestResult()) ||
                    (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterAudit && cert.IsAudit()) ||
                    (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterApproval && cert.IsApproval())
                    )
                {
                    foreach (string sheetName in commentRules.Keys)
                    {
                        CertificateExcelBuilder.InsertESeal(excel, info, sheetName, sheetName, commentRules);
                    }
                }
            }

            //10: 温度变送器
            if (cert.CalRecord.UUTInfo.UUTType.ClassID == 500)
            {
                foreach (string sheetName in commentRules.Keys)
                {
                    CertificateExcelBuilder.InsertTempFieldModelPicture(excel, cert, sheetName, sheetName, commentRules);
                }
            }

            //7:DoFoldRow
            foreach (string sheetName in commentRules.Keys)
            {
                // Comment-rule row folding runs per sheet first. Initial-function folding then
                // runs per displayed sheet, and once more without a sheet name.
                CertificateExcelBuilder.DoFoldRow(excel, info, sheetName, sheetName, commentRules, 0);
            }

            //And at last, you'd better do initial fold rows.
            foreach (var sheetName in sheetNames)
            {
                InitialFunctionHelper.InitialFoldRow(cert, excel, dataBase.InitialSheetName, sheetName);
            }

            InitialFunctionHelper.InitialFoldRow(cert, excel, dataBase.InitialSheetName);
            // Page counts are set only after all folding, so they reflect the final visible rows.
            excel.SetPageCount(sheetNames);

            // The after-writing script runs after all content is placed but before raw sheets are
            // cleared and protection is applied.
            tscriptHelper.ExecuteScript(ScriptInvokePoint.AfterWritingData);

            #region Clear Raw Sheet
            InitialFunctionHelper.ClearRawSheet(excel, initialFunctionArgs, null, sheetNames);
            #endregion

            #region Protect Excel Worksheet
            if (GlobalParam.Instance.IsProtectExcelWorksheet)
            {
                // Protection comes last, so none of the earlier writes run against protected
                // sheets.
                excel.ProtectAllNotHiddenSheet(GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
            }
            #endregion

            return excel;
        }

        /// <summary>
        /// Returns the written file path. It returns null when the first certificate has no config
        /// file. A failure before a path is built throws a localized export-failed exception. A
        /// failure after that is logged and the path is still returned.
        /// </summary>
        public string GenerateMergeExcel(string certType, IEnumerable<Certificate> certList)
        {
            string result = "";
            try
            {
                foreach (Certificate cert in certList)
                {
                    // Each certificate's config file name is rewritten in place before the first
                    // one decides which builder to use.
                    cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile = PressureExportHelper.ConvertXMLConfigToExport(cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile);
                }

                ExcelBuilderAdapter excel = null;
                // An empty list makes FirstOrDefault return null. The outer catch then throws the
                // localized exception because no path was built yet.
                string xlsConfigFile = certList.FirstOrDefault().CalRecord.UUTConfiguration.XlsTemplateConfigFile;
                string extName = Path.GetExtension(xlsConfigFile);
                try
                {
                    if (string.IsNullOrEmpty(xlsConfigFile))
                    {
                        return null;
                    }

                    // An ".xml" extension, compared case-sensitively, selects the export-profile
                    // builder. Every other extension selects the export-data builder.
                    if (extName == ".xml")
                    {
                        excel = CreateNPOIMergeReportByExportProfile(certType, certList);
                    }
                    else
                    {
                        excel = CreateNPOIMergeReportByExportData(certType, certList);
                    }
                }
                catch (Exception ex)
                {
                    // A builder failure is only logged here and excel stays null. The
                    // excel.Extension call below then throws, and the outer catch turns that into
                    // the localized exception.
                    Cal2Logger.Instance.Exception(ex);
                }

                string tempsPath = Path.Combine(Cal2FileSystem.Instance.TempsPath, certType);
                // A temp subfolder named after certType is created on demand under TempsPath.
                if (!Directory.Exists(tempsPath)) Directory.CreateDirectory(tempsPath);
                CalibrationRecord record = certList.First().CalRecord;
                result = CalibrationRecordHelper.BuildRecordFileName(certType, null, record, false, excel.Extension);
                excel.WriteToFile(result);
                // The watermark is applied to the written file by its path.
                AsposeHelper.AddWaterMark(result);
                // A PDF with the same base name, e.g. "name.pdf" beside "name.xlsx", is deleted so
                // no PDF from an earlier export stays next to the new workbook.
                string pdfTempPath = Path.ChangeExtension(result, ".pdf");
                if (File.Exists(pdfTempPath))
                {
                    File.Delete(pdfTempPath);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                if(string.IsNullOrEmpty(result))
                    throw new Exception(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFAILED") + "!");
            }
            return result;
        }
    }
}
