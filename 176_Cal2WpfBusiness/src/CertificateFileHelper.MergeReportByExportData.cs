/*
 * Builds one merged workbook for a batch of certificates from the first certificate's template and
 * returns the adapter that holds it. An export class, found by name through reflection, supplies
 * the data and the sheet names, and settings read from the template's initial sheet steer the
 * work. Sheet visibility and covers are set first, unless custom state functions are enabled. Each
 * shown sheet is then split into copies of up to a set number of certificates, and the data is
 * written into them. Graphs, text functions, barcodes, signatures, seals, folded rows, page
 * counts, scripts, raw-sheet clean-up and protection follow, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.TemplateScripts;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using CalroLix;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.Utils;

namespace Cal2.Wpf.Business
{
    // Format(NPOI) to Certificate(XMLS)
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// certList is enumerated several times, so it should be a stable collection, and it must
        /// not be empty because First() throws on an empty sequence. Only the first certificate
        /// chooses the template, the flags, the cover and the graphs.
        /// </summary>
        public ExcelBuilderAdapter CreateNPOIMergeReportByExportData(string certType, IEnumerable<Certificate> certList)
        {
            foreach (var cert in certList)
            {
                // The business type of ISO17025 certificates is set to Calibration before any
                // export data is fetched from them.
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    cert.BusinessType = BusinessType.Calibration;
            }
            var firstCert = certList.First();

            var templatePath = firstCert.CalRecord.CertificateTemplateFilePath;
            ExcelBuilderAdapter report = CreateNpoiExcelInstance(templatePath, GlobalParam.Instance.ExcelFileReadComponentType);
            if (firstCert.CalRecord.JustToShowCalculationProcess)
            {
                report.IsExcel2003PreserveNodes = true;
            }
            // A script helper already cached for this template path is reused; otherwise a new one
            // is made over this report, and this method does not store it in the cache.
            TemplateFileScriptHelper tsed = null;
            if (!tscriptHelpers.ContainsKey(templatePath))
            {
                tsed = new TemplateFileScriptHelper(report);
            }
            else
            {
                tsed = tscriptHelpers[templatePath];
            }


            string exportName = PressureExportHelper.ConvertXMLConfigToExport(certList.FirstOrDefault().CalRecord.UUTConfiguration.XlsTemplateConfigFile);
            // The exporter class must sit in the Cal2.Wpf.Business.ExportData namespace of the
            // Cal2.Wpf.Business.Base assembly. If the name does not resolve,
            // Activator.CreateInstance gets null and throws; a type that is not an ExportDataBase
            // gives a null export.
            Type exportType = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", exportName));

            ExportDataBase export = Activator.CreateInstance(exportType) as ExportDataBase;

            var initializeArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(report, export.InitialSheetName);
            // An enabled EnableCustomState argument chooses between two paths: the built-in sheet
            // visibility logic below, or custom state functions run "Before" here and "After" the
            // data is written.
            var firstInitialContain = initializeArgs.Any(a => (a.FunctionCode == "EnableCustomState") && (a.Enable == "1"));

            InitialFunctionHelper.InitialTextFunctionEmptyFillChar(report, export.InitialSheetName);



            List<string> displaySheets = null;
            // The before-writing script runs before any sheet state changes or data writes, so it
            // sees the template as it was loaded.
            tsed.ExecuteScript(ScriptInvokePoint.BeforeWritingData);

            // md2 is the localized cover sheet name; a copied cover is renamed to it, and sheets
            // whose names contain it are not split.
            var md2 = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_COVER");
            var singleCover = initializeArgs.Any(a => (a.FunctionCode == InitialFunctionHelper.InitialFunctionCodes.CERTIFICATE_COVER) && (a.Enable == "1"));
            var isMergeExportCert = initializeArgs.Any(a => (a.FunctionCode == "MergeExportCert") && (a.Enable == "1"));
            CertificateExcelInfo ci = null;
            
            // Record and CalculationProcess exports describe the first certificate's calibration
            // record, while any other type describes the certificate itself.
            if (certType == SheetType.Record.Name)
                ci = new CertificateExcelInfo(certList.First().CalRecord);
            else if (certType == SheetType.CalculationProcess.Name)
                ci = new CertificateExcelInfo(certList.First().CalRecord, SheetType.CalculationProcess);
            else
                ci = new CertificateExcelInfo(certList.First());
            if (firstInitialContain == false)
            {
                displaySheets = export.GetRemainingTemplateSheetNames(ci);
                //do clear
                if (displaySheets.Count > 0)
                {
                    var systemHiddenSheets = export.HiddenSystemSheetNames;
                    report.SetSheetState(systemHiddenSheets, 2);

                    var removingSheets = export.GetDeletingTemplateSheetNames(ci);
                    var keepSheets = initializeArgs.Where(a => (a.FunctionCode == "KeepSheet") && (a.Enable == "1")).Select(a => a.SheetName);
                    // Sheets named by enabled KeepSheet arguments are added to the display list,
                    // so they are not hidden below.
                    displaySheets.AddRange(keepSheets);

                    // When none of the requested sheets exists in the workbook, the list falls
                    // back to localized default names: two record sheets for JJG, otherwise the
                    // certificate sheet.
                    if (displaySheets.All(t => report.IsExistSheet(t) == false))
                    {
                        displaySheets.Clear();

                        if (ci.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            displaySheets.Add(LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD"));
                            displaySheets.Add(LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_ONE"));
                        }
                        else
                        {
                            displaySheets.Add(LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE"));
                        }
                    }
                   
                    // Shown names are taken out of the removal list, so a sheet that appears in
                    // both lists stays shown.
                    foreach (var sn in displaySheets)
                    {
                        removingSheets.Remove(sn);
                    }

                    report.SetSheetState(removingSheets, 0);


                    var firstVisibleSheetName = string.Empty;

                    var ext = Path.GetExtension(templatePath);
                    // The cover file depends on the template extension, compared exactly with
                    // ".xlsx", so ".XLSX" selects CoverFileName.
                    var coverFileName = ext == ".xlsx" ? export.CoverFileNameXlsx : export.CoverFileName;

                    if (certType == SheetType.Certificate.Name)
                    {
                        if (singleCover)
                        {
                            string resultCover = "";
                            if (!isMergeExportCert)
                            {
                                // Without merge export, a passing first certificate gets the
                                // certificate cover and any other status gets the notification
                                // cover; merge export always uses the merge cover.
                                resultCover = firstCert.CertResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID ? export.CertificateCoverSheetName : export.NotificationCoverSheetName;
                            }
                            else
                            {
                                resultCover = export.CertificateMergeCoverSheetName;
                            }

                            // The cover is copied in front of the first visible sheet only if it
                            // is missing. It is renamed to md2 and shown only when the copy
                            // succeeds.
                            if (!report.IsExistSheet(resultCover))
                            {
                                firstVisibleSheetName = report.GetFirstVisibleSheetName(displaySheets);
                                if (CopyCoverToWorkbook(report, firstCert, coverFileName, resultCover, firstVisibleSheetName, export))
                                {
                                    report.SetSheetName(resultCover, md2);
                                    displaySheets.Add(md2);
                                }
                            }
                        }
                    }
                    else if (certType == SheetType.Record.Name)
                    {
                        var RecordWithSharedCover = initializeArgs.Any(a => (a.FunctionCode == "SharedRecordCover") && (a.Enable == "1"));
                        if (RecordWithSharedCover)
                        {
                            var recordCover = export.RecordCoverSheetName;
                            firstVisibleSheetName = report.GetFirstVisibleSheetName(displaySheets);
                            // The record cover is copied under its own name, and the copy result
                            // is not checked.
                            CopyCoverToWorkbook(report, firstCert, coverFileName, recordCover, firstVisibleSheetName, export);
                        }
                    }


                    // The first visible sheet is worked out again, because a cover may have been
                    // added and should become the active sheet.
                    firstVisibleSheetName = report.GetFirstVisibleSheetName(displaySheets);
                    report.SetActiveSheet(firstVisibleSheetName);
                }
            }
            else
            {
                InitialFunctionHelper.ExecuteCustomStateFunctions(report, initializeArgs, firstCert, "Before");
            }


            // MergeExportMaxDutCount arguments give, per sheet name, how many certificates share
            // one copy of that sheet.
            var mergeExportSheetAndExportMaxDutCount = initializeArgs.Where(t => t.FunctionCode == "MergeExportMaxDutCount").ToList();
            var allSheets = report.GetAllDisplaySheets();


            var sheetWithRecordCoverNames = new List<string>();
            Dictionary<string, List<string>> sheet2ExportSheets = new Dictionary<string, List<string>>();
            Dictionary<Certificate, List<NPOIValue>> certificateDatas = new Dictionary<Certificate, List<NPOIValue>>();



            //设置是否单张导出, 开真为 否, 闭假为 是
            if (isMergeExportCert && singleCover) allSheets.Remove(md2);


            Dictionary<string, List<string>> excelMergeSheet = new Dictionary<string, List<string>>();

            foreach (var sheetName in allSheets)
            {
                int maxDutCount = 1;
                var find = mergeExportSheetAndExportMaxDutCount.FirstOrDefault(t => t.SheetName == sheetName);
                // A missing, non-numeric or below-one value falls back to one certificate per
                // sheet copy.
                if (find != null && (!int.TryParse(find.Value, out maxDutCount) || maxDutCount < 1))
                    maxDutCount = 1;
                int WriteCounter = 0;
                // count is the number of copies, rounded up. For example, 7 certificates with a
                // maximum of 3 give count 3, and groups of 3, 3 and 1 named "S(1-3)", "S(4-6)" and
                // "S(7)".
                var count = (int)Math.Ceiling((double)certList.Count() / maxDutCount);
                if (sheetName.Contains(md2))
                {
                    // A cover sheet is written once, but its single group still holds at most
                    // maxDutCount certificates. With the default of 1, only the first
                    // certificate's data reaches the cover.
                    count = 1;
                }
                // Sheets that are split into copies are remembered, so the template originals can
                // be given state 0 once all copies exist.
                if (count > 1) sheetWithRecordCoverNames.Add(sheetName);
                var dict = new Dictionary<string, List<Certificate>>();
                var certListTmp = new List<Certificate>(certList);
                do
                {
                    var getCount = maxDutCount;
                    // getCount is the group size: the full maximum, or whatever remains for the
                    // last group.
                    if (!((certList.Count() - (WriteCounter * maxDutCount)) > maxDutCount))
                        getCount = certList.Count() - (WriteCounter * maxDutCount);

                    var certs = new Certificate[getCount];
                    // The list copy is needed because CopyTo with an offset and a count exists
                    // only on List.
                    certListTmp.CopyTo(WriteCounter * maxDutCount, certs, 0, getCount);

                    var certName = "";

                    // A single group keeps the template sheet's own name and is filled in place,
                    // without a copy.
                    if (count == 1)
                    {
                        certName = sheetName;
                    }
                    else
                    {
                        if(getCount == 1)
                            certName = string.Format("{0}({1})", sheetName, maxDutCount * WriteCounter + 1);
                        else
                            certName = string.Format("{0}({1}-{2})", sheetName, maxDutCount * WriteCounter + 1, maxDutCount * WriteCounter + getCount);
                    }

                    // The counter makes every name unique within a sheet, so Add cannot meet a
                    // duplicate key here.
                    dict.Add(certName, new List<Certificate>(certs));

                    
                    WriteCounter++;
                } while (WriteCounter < count);

                var allSheetNamesInCertificate = new List<string>();

                foreach (var kv in dict)
                {
                    // sheet2ExportSheets maps each template sheet to its generated names, which
                    // ClearRawSheet later uses.
                    if (!sheet2ExportSheets.ContainsKey(sheetName)) sheet2ExportSheets.Add(sheetName, new List<string>() { kv.Key });
                    else sheet2ExportSheets[sheetName].Add(kv.Key);
                    allSheetNamesInCertificate.Add(kv.Key);
                    if (count > 1)
                    {
                        //增加新的sheet并以sheetName+(xx-xx)方式命名
                        
                        report.CopyNSheet(sheetName, kv.Key);
                    }
                    int iCount = 0;
                    var DatasLst = new List<NPOIValue>();
                    foreach (var cert in kv.Value)
                    {
                        List<NPOIValue> datas = null;
                        //查询遍历导出数据, 优化提高导出速度
                        if (!certificateDatas.ContainsKey(cert))
                        {
                            datas = export.GetNPOIData(cert);
                            certificateDatas.Add(cert, datas);
                        }
                        else
                        {
                            datas = certificateDatas[cert];
                        }
                        iCount++;
                        // DataIndex is set to the certificate's 1-based position in the current
                        // group, and each element is stored back. Cached lists are rewritten for
                        // every group, so the index always matches the sheet being filled.
                        for (int i = 0; i < datas.Count; i++)
                        {
                            var data = datas[i];
                            data.DataIndex = iCount;
                            datas[i] = data;
                        }
                        DatasLst.AddRange(datas);
                    }
                    // The group's data is applied to the workbook and then keyed to the group's
                    // sheet name.
                    report.SetData(DatasLst);
                    report.SetDataByKey(DatasLst, kv.Key);
                }

                excelMergeSheet.Add(sheetName, allSheetNamesInCertificate);
            }

           
            report.SetSheetState(sheetWithRecordCoverNames, 0);

            if (firstInitialContain == true)
            {
                // The arguments are read again, because writing data and copying sheets may have
                // changed the initial sheet before the "After" custom state functions run.
                initializeArgs = InitialFunctionHelper.GetAllInitialFunctionArgs(report, export.InitialSheetName);
                InitialFunctionHelper.ExecuteCustomStateFunctions(report, initializeArgs, firstCert, "After");
            }
            //在自定义工作簿函数task之后生成曲线图
            if ((firstCert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025) && (firstCert.CalRecord.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES))
            {
                bool removeSheet = false;
                var errorGraphSheetName = "ACalErrorGraph";
                //第一行写入行数
                const int rowsCount = 18;
                //一般曲线横坐标所占的列数
                const int graphOffset = 11;
                //错误曲线图的列宽
                const int graphWidth = 2*1024;
                //错误曲线图最右一列的宽度
                const int graphEndWidth = 32;
                const int firstToPage = 1;
                const int allOtherToPage = 1;


                // The RemoveSheet check for the graph sheet is made only when the export has an
                // initial sheet.
                if (!string.IsNullOrEmpty(export.InitialSheetName))
                {
                    if (initializeArgs.Any(a => (a.FunctionCode == "RemoveSheet") && (a.Enable == "1") && (a.SheetName == errorGraphSheetName)))
                        removeSheet = true;
                }
                if (removeSheet == false)
                {
                    // top moves the AsLeft graph 25 rows down when an AsFound graph was inserted,
                    // giving anchors at rows 0–18 and 25–43; otherwise AsLeft takes rows 0–18.
                    int top = 0;
                    
                    if ((firstCert.CalRecord.AsFoundData != null))
                    {
                        var chart = ShowErrorGraph(firstCert, "AsFoundData");
                        if (chart != null)
                        {
                            report.InsertPicture(errorGraphSheetName, 0, 0, 0, 0, 0, 0, graphOffset, rowsCount, chart, false);
                            top = 25;
                        }
                    }
                    if ((firstCert.CalRecord.AsLeftData != null))
                    {
                        var chart = ShowErrorGraph(firstCert, "AsLeftData");
                        if (chart != null)
                        {
                            report.InsertPicture(errorGraphSheetName, 0, 0, 0, 0, 0, top, graphOffset, rowsCount + top, chart, false);
                        }
                    }
                    // Page fitting and column widths are applied only when the graph sheet exists:
                    // columns 0–10 get graphWidth and column 11 gets graphEndWidth.
                    if (report.IsExistSheet(errorGraphSheetName))
                    {
                        report.FitToPages(errorGraphSheetName, firstToPage, allOtherToPage);
                        for (int i = 0; i < graphOffset; i++)
                        {
                            report.SetColumnWidth(errorGraphSheetName, i, graphWidth);
                        }
                        report.SetColumnWidth(errorGraphSheetName, graphOffset, graphEndWidth);
                    }
                }
            }

            // Replace and rename functions run after all data is written, so the sheet list is
            // read again once they finish.
            InitialFunctionHelper.InitialReplaceFunction(report, export.InitialSheetName);
            InitialFunctionHelper.InitialRenameSheet(report, export.InitialSheetName);

            displaySheets = report.GetAllDisplaySheets();
            var commentsMap = report.GetSheetJsonCommentRules(displaySheets, false);



            // The flattened data holds each certificate's cached list once, with DataIndex values
            // left from the last group written.
            var uniqueData = certificateDatas.Values.SelectMany(v => v).ToList();

            var npoiDataDicts = ExcelBuildingTool.Convert(uniqueData);

            // All() with lambdas that always return true is used only to visit every comment rule
            // and replace its text with the parsed result, in place.
            commentsMap.Values.All(t =>
            {
                t.All(r =>
                {
                    r.Value = ExcelBuildingTool.ParseTextFunction(npoiDataDicts, r.Value);
                    return true;
                });
                return true;
            });


            foreach (var sheetName in commentsMap.Keys)
            {
                CertificateExcelBuilder.InsertBarcodePicture(report, ci, sheetName, commentsMap);
            }

            if (IsEnableSignature(certType))
            {
                foreach (var sheetName in commentsMap.Keys)
                {
                    CertificateExcelBuilder.InsertCalibrationSignatures(report, ci, sheetName, sheetName, commentsMap);
                }
            }


            // The electronic seal is inserted only when the policy is enabled and every
            // certificate has reached the stage the policy requires: test result, audit or
            // approval.
            if (GlobalParam.Instance.SealPolicy != ESealPolicy.Disable &&
                ((GlobalParam.Instance.SealPolicy == ESealPolicy.AfterTest && certList.All(t => t.IsTestResult())) ||
                 (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterAudit && certList.All(t => t.IsAudit())) ||
                 (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterApproval && certList.All(t => t.IsApproval()))
                 ))
            {
                foreach (string sheetName in commentsMap.Keys)
                {
                    CertificateExcelBuilder.InsertESeal(report, ci, sheetName, sheetName, commentsMap);
                }
            }

            if (firstCert.CalRecord.UUTInfo.UUTType.ClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
            {
                foreach (var sheetName in commentsMap.Keys)
                {
                    CertificateExcelBuilder.InsertTempFieldModelPicture(report, firstCert, sheetName, sheetName,
                        commentsMap);
                }
            }

            // TemplateExcel is set before DoFoldRow, which also receives the total certificate
            // count.
            ci.TemplateExcel = report;

            foreach (var sheetName in commentsMap.Keys)
            {
                CertificateExcelBuilder.DoFoldRow(report, ci, sheetName, sheetName, commentsMap, certList.Count());
            }

            foreach (var sheetName in displaySheets)
            {
                InitialFunctionHelper.InitialFoldRow(firstCert, report, export.InitialSheetName, sheetName);
            }
            report.SetPageCount(displaySheets);

          

            // The after-writing script runs once all content is placed, but before raw sheets are
            // cleared and sheets are protected.
            tsed.ExecuteScript(ScriptInvokePoint.AfterWritingData);

            // The merged cover is removed from the list before ClearRawSheet, in the same way it
            // was kept out of the split loop.
            if (isMergeExportCert && singleCover) displaySheets.Remove(md2);

            InitialFunctionHelper.ClearRawSheet(report, initializeArgs, sheet2ExportSheets, displaySheets);

            // Protection comes last, because it locks the sheets that are still visible after
            // every other change.
            if (GlobalParam.Instance.IsProtectExcelWorksheet)
            {
                report.ProtectAllNotHiddenSheet(GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
            }

            return report;

        }
    }
}
