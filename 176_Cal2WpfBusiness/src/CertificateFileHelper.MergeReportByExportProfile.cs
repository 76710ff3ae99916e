/*
 * Builds one Excel workbook for a batch of certificates, using the template and export
 * configuration of the first certificate. Unless the template enables custom states, it picks the
 * sheets to show and hide from SheetConfig.xml, covering certificate, notification, record and
 * cover pages. Otherwise it runs the template's custom-state functions before and after the data
 * is written. Each displayed sheet is then split into copies that each hold at most a configured
 * number of certificates, and every certificate's mapped values are written with a per-copy index.
 * Comment rules, signatures, seals, row folding, page counts, raw-sheet clearing and protection
 * follow, and template scripts run around the writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.TemplateScripts;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;

using Cal2.Device.Interfaces;


using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Utils;
using CalroLix;
using Selbera.Aspose.Excel;
using Cal2.Wpf.Business.ExportData;


using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// 生成报告
        /// </summary>
        /// <param name="certType">报告类型</param>
        /// <param name="certList">报告列表</param>
        public ExcelBuilderAdapter CreateNPOIMergeReportByExportProfile(string certType,  IEnumerable<Certificate> certList)
        {
            #region move to report generation
            // This runs first and changes the caller's certificate objects: ISO17025 certificates
            // are exported with the Calibration business type for the rest of this method.
            foreach (var item in certList)
            {
                //temp: here is a shortcut to change business type of certificate from iso to calibration,
                // final solution should be viewed in a bigger aspect
                if (item.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    item.BusinessType =  Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
                }
            }
            #endregion
            // First() throws on an empty list. From here on, only the first certificate's template
            // path, configuration and result choose the workbook layout for the whole batch.
            Certificate tempCer = certList.First();
            string tempTemplateFilePath = tempCer.CalRecord.CertificateTemplateFilePath;
            var builder = CreateNpoiExcelInstance(tempTemplateFilePath, GlobalParam.Instance.ExcelFileReadComponentType);
            // The path is built by plain string concatenation, so ExportConfigPath must already
            // end with a separator.
            string configFilePath = Cal2FileSystem.Instance.ExportConfigPath + tempCer.CalRecord.UUTConfiguration.XlsTemplateConfigFile;
            var exportProfile = LoadExportProfile(configFilePath);
            // These argument rows are read from the sheet named by InitialSheetName. The flags
            // EnableCustomState, KeepSheet, SharedRecordCover, MergeExportMaxDutCount and the
            // cover code are all looked up in them below.
            var initialFuncs = InitialFunctionHelper.GetAllInitialFunctionArgs(builder, exportProfile.InitialSheetName);

            // Only an entry whose Enable is exactly "1" counts. This flag switches between the
            // SheetConfig.xml branch and the custom-state branch, and it also triggers a second
            // "After" pass once the data is written.
            bool enabledCustomStates = initialFuncs.Any(a => a.FunctionCode == "EnableCustomState" && a.Enable == "1");

            TemplateFileScriptHelper tsh = null;
            // A helper from tscriptHelpers is reused when the template path is already a key.
            // Otherwise a new helper is built on this builder and is not stored here.
            if (!tscriptHelpers.ContainsKey(tempTemplateFilePath))
            {
                tsh = new TemplateFileScriptHelper(builder);
            }
            else
            {
                tsh = tscriptHelpers[tempTemplateFilePath];
            }

            CertificateExcelInfo info = null;
            // Record exports build their info from the first certificate's CalRecord, and all
            // other types build it from the certificate itself. The info is used later for
            // signatures, seals and row folding.
            if (certType == SheetType.Record.Name)
                info = new CertificateExcelInfo(certList.First().CalRecord);//record use record inforation
            else
            info = new CertificateExcelInfo(certList.First());

            List<string> vsheetNames = null;

            // This runs before any sheet state is changed, so it also runs when the method later
            // returns null.
            tsh.ExecuteScript(ScriptInvokePoint.BeforeWritingData);
            

            if (!enabledCustomStates)
            {

                string qoutedName = string.Empty;
                List<string> displayNeededSheet = new List<string>();
                string recordOnlyQuotedName = String.Empty;
                string configPath = Cal2FileSystem.Instance.ExportConfigPath + "SheetConfig.xml";

                #region SheetType
                // Choice of page set: Certificate with JJG uses Certificate if the result is Pass
                // and Notification otherwise. Certificate with any other standard always uses
                // Certificate. Every other certType uses Record.
                if (certType == SheetType.Certificate.Name)
                    if (tempCer.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        if (tempCer.CertResult == CalibrationRecordTestItemStatus.Pass)
                            displayNeededSheet = SheetConfigParse(configPath, tempCer, SheetType.Certificate, ref qoutedName, ref recordOnlyQuotedName);
                        else
                            displayNeededSheet = SheetConfigParse(configPath, tempCer, SheetType.Notification, ref qoutedName, ref recordOnlyQuotedName);
                    }
                    else
                        displayNeededSheet = SheetConfigParse(configPath, tempCer, SheetType.Certificate, ref qoutedName, ref recordOnlyQuotedName);
                else
                {
                    var displayNeededsheets = SheetConfigParse(configPath, tempCer, SheetType.Record, ref qoutedName, ref recordOnlyQuotedName);

                    // The record sheet falls back to GetRecordXName when the parsed list is empty
                    // or has an empty first entry. It also falls back when the UUT is a pressure
                    // switch or sensor with more than 3 as-found cycles. The AsFoundData access is
                    // evaluated only if the earlier tests are false.
                    if (displayNeededsheets == null || displayNeededsheets.Count == 0 || String.IsNullOrEmpty(displayNeededsheets[0])
                        || (((tempCer.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        || (tempCer.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR))
                        && tempCer.CalRecord.AsFoundData.Profile.Cycles > 3))
                    {
                        string tempRecordName = GetRecordXName(configPath, tempCer);

                        // The fallback replaces the parsed list only if that sheet exists in the
                        // workbook. Otherwise the parsed list is kept, even when it is empty or
                        // null.
                        if (builder.IsExistSheet(tempRecordName))
                            displayNeededsheets = new List<string> { tempRecordName };
                    }

                    displayNeededSheet = displayNeededsheets;
                    
                    
                }
                #endregion

                #region Sheet Hidden and CoverSheet
                // This list is first passed to SetSheetState with state 2. The same list object is
                // then extended with the chosen display sheet, KeepSheet sheets and cover names,
                // and the combined list goes to InitialSetExtraSheetsState and the comment-rule
                // lookup.
                vsheetNames = GetHiddenSheetNames(configPath, tempCer);
                builder.SetSheetState(vsheetNames, 2);

                var firstDisplayNeededSheet = string.Empty;

                // If SheetConfigParse returns no first entry, or it is not in the workbook, the
                // record-only sheet name is used instead.
                if (displayNeededSheet != null && displayNeededSheet.Count > 0 && builder.IsExistSheet(displayNeededSheet[0]))
                {
                    firstDisplayNeededSheet = displayNeededSheet[0];
                    vsheetNames.Add(firstDisplayNeededSheet);
                }
                else
                {
                    // recordOnlyQuotedName can be empty here. That leaves firstDisplayNeededSheet
                    // empty, and without a usable cover the method then returns null.
                    firstDisplayNeededSheet = recordOnlyQuotedName;

                    vsheetNames.Add(recordOnlyQuotedName);
                }

                var extraSheetsNeedVisible = new List<string>();
                //保留指定表.
                extraSheetsNeedVisible.AddRange(initialFuncs.Where(a => a.FunctionCode == "KeepSheet" && a.Enable == "1").Select(a => a.SheetName));
                vsheetNames.AddRange(extraSheetsNeedVisible);



                string qsheetNameR = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_COVER");


                string templateCovarSheetName = string.Empty;
                string coverQuotedName = string.Empty;
                // The cover type depends only on Pass versus not Pass, unlike the JJG-specific
                // choice above.
                SheetType gtype = tempCer.CertResult == CalibrationRecordTestItemStatus.Pass ? SheetType.Certificate : SheetType.Notification;

                GetCoverSheetName(Cal2FileSystem.Instance.ExportConfigPath + "SheetConfig.xml", tempCer, gtype, out templateCovarSheetName, out coverQuotedName);

                // For certificate exports with an existing cover sheet, the cover is the sheet the
                // extra-sheet states are set around. Otherwise the first display sheet is used.
                if (certType == SheetType.Certificate.Name&&builder.IsExistSheet(coverQuotedName))
                {
                    vsheetNames.Add(coverQuotedName);

                    ///生成报告
                    InitialFunctionHelper.InitialSetExtraSheetsState(builder, exportProfile.InitialSheetName, vsheetNames, coverQuotedName);
                }
                else if (!string.IsNullOrEmpty(firstDisplayNeededSheet))
                {
                    InitialFunctionHelper.InitialSetExtraSheetsState(builder, exportProfile.InitialSheetName, vsheetNames, firstDisplayNeededSheet);
                }
                else
                {
                    // This is the only null return. It happens when neither a cover nor a display
                    // sheet name is available, and no certificate data has been written yet.
                    return null;
                }
                //除了ISO都要当封面
                if (tempCer.CalRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                {

                    //报告才生成报告封面

                    if (certType == SheetType.Certificate.Name)
                    {

                        // A cover is copied in only when the template lacks it and an enabled
                        // CERTIFICATE_COVER entry exists. It is placed relative to
                        // firstDisplayNeededSheet, using the cover template name from
                        // GetCoverSheetName.
                        if (!builder.IsExistSheet(coverQuotedName))
                        {
                            bool certificateCoverExist = initialFuncs.Any(a => a.FunctionCode == InitialFunctionHelper.InitialFunctionCodes.CERTIFICATE_COVER && a.Enable == "1");
                            if (certificateCoverExist)
                            {
                                CopyCoverToWorkbook(
                                    builder,
                                    tempCer,
                                    templateCovarSheetName,
                                    coverQuotedName,
                                    firstDisplayNeededSheet,
                                    new PressureExportDataBase());
                            }
                        }
                        // The cover sheet takes the localized cover name, and that new name is
                        // added to the list alongside the quoted name.
                        builder.SetSheetName(coverQuotedName, qsheetNameR);
                        vsheetNames.Add(qsheetNameR);
                    }
                    else if (certType == SheetType.Record.Name)
                    {
                        //校准记录可能也需要生成报告封面..

                        bool eshareCvoerpRecord = initialFuncs.Any(a => a.FunctionCode == "SharedRecordCover" && a.Enable == "1");

                        // Record exports get a cover only through an enabled SharedRecordCover
                        // entry. It is named by PressureExportDataBase.RecordCoverSheetName and
                        // anchored to the first visible sheet among those collected, so
                        // firstDisplayNeededSheet is overwritten before the fold step below.
                        if (eshareCvoerpRecord)
                        {
                            var expData = new PressureExportDataBase();
                            var recordCoverSheetName = expData.RecordCoverSheetName;

                            firstDisplayNeededSheet = builder.GetFirstVisibleSheetName(vsheetNames);

                            CopyCoverToWorkbook(
                                builder,
                                tempCer,
                                templateCovarSheetName,
                                recordCoverSheetName,
                                firstDisplayNeededSheet,
                                expData);
                        }
                    
                    }

                }

                #endregion

            
            // This fold call uses the anchor sheet. A second InitialFoldRow call without a sheet
            // name runs after all data is written.
            InitialFunctionHelper.InitialFoldRow(tempCer, builder, exportProfile.InitialSheetName, firstDisplayNeededSheet);
            }
            else //有这个函数.说明是带自定义状态的Excel
            {
                // In this branch vsheetNames stays null, and the "Before" functions alone decide
                // the sheet states.
                InitialFunctionHelper.ExecuteCustomStateFunctions(builder, initialFuncs, tempCer, "Before");
            }


            //获取有NeedEval <Eval Value="env.temp">的注释.
            var commentMappings = builder.GetSheetJsonCommentRules(vsheetNames, false);

            // Each such entry gives a per-sheet limit on certificates per copy. Sheets without an
            // entry use 1.
            var mergeExportCounts = initialFuncs.Where(t => t.FunctionCode == "MergeExportMaxDutCount").ToList();
            // The original mapping dictionary is kept so the as-left-only remapping below can be
            // undone before each certificate.
            var originalMappingDict = exportProfile.MappingDict;

            // The list is taken after all state changes above, so only the sheets now displayed
            // are filled.
            var sheetNames = builder.GetAllDisplaySheets();
            List<string> multipleSheetNames = new List<string>();

            List<NPOIValue> ctemValuesFirst = null;

            var ctemValues = new Dictionary<Certificate, List<NPOIValue>>();

            var sheetListmap = new Dictionary<string, List<string>>();
            var sheetList2DictList = new Dictionary<string, List<string>>();

            foreach (string sheetName in sheetNames)
            {
                #region 根据回写数据条数定义新的sheet
                // If TryParse fails, mergeExportMaxCount becomes 0, because out overwrites the
                // default of 1.
                int mergeExportMaxCount = 1;
                var pargs = mergeExportCounts.FirstOrDefault(t => t.SheetName == sheetName);
                if (pargs != null) int.TryParse(pargs.Value, out mergeExportMaxCount);

                int shiftCount = 0;
                // Example: 5 certificates with a limit of 2 give Ceiling(5/2) = 3 copies. A single
                // copy means the template sheet is filled directly and is not renamed.
                int shiftCountMax = (int)Math.Ceiling((double)certList.Count() / mergeExportMaxCount);
                if (shiftCountMax > 1) multipleSheetNames.Add(sheetName);
                Dictionary<string, List<Certificate>> cerSplittedSheetList = new Dictionary<string, List<Certificate>>();

                var certListMap = new List<Certificate>(certList);

                do
                {
                    int copyMerge = mergeExportMaxCount;
                    // Every chunk holds the limit except possibly the last one. With 5 and 2, the
                    // third pass gives 5 - 2*2 = 1.
                    if (certList.Count() - shiftCount * mergeExportMaxCount <= mergeExportMaxCount)
                        copyMerge = certList.Count() - shiftCount * mergeExportMaxCount;

                    Certificate[] tempCerList = new Certificate[copyMerge];
                    certListMap.CopyTo(shiftCount * mergeExportMaxCount, tempCerList, 0, copyMerge);

                    string loopSheetName = "";
                    if (shiftCountMax == 1) loopSheetName = sheetName;
                    else
                    {
                        // With 5 certificates and a limit of 2, the names are "Sheet(1-2)",
                        // "Sheet(3-4)" and "Sheet(5)". With a limit of 1, they are "Sheet(1)",
                        // "Sheet(2)" and so on. The distinct ranges keep the dictionary keys
                        // unique.
                        if (copyMerge == 1) loopSheetName = string.Format("{0}({1})", sheetName, mergeExportMaxCount * shiftCount + 1);
                        else loopSheetName = string.Format("{0}({1}-{2})", sheetName, mergeExportMaxCount * shiftCount + 1, mergeExportMaxCount * shiftCount + copyMerge);
                    }
                    cerSplittedSheetList.Add(loopSheetName, new List<Certificate>(tempCerList));

                } while (++shiftCount < shiftCountMax);
                #endregion

                // The comment rules used later were already read into commentMappings before this
                // loop.
                builder.ClearComment(sheetName);

                var tsheetList = new List<string>();

                foreach (KeyValuePair<string, List<Certificate>> kvp in cerSplittedSheetList)
                {
                    // sheetListmap links each template sheet to its generated names and is passed
                    // to ClearRawSheet at the end. The same per-sheet names also go to
                    // sheetList2DictList for page counting.
                    if (!sheetListmap.ContainsKey(sheetName))
                        sheetListmap.Add(sheetName, new List<string> { kvp.Key });
                    else
                        sheetListmap[sheetName].Add(kvp.Key);

                    tsheetList.Add(kvp.Key);

                    if (shiftCountMax > 1)
                    {
                        // Copies are created only when a sheet is split. A single chunk writes
                        // straight into the template sheet.
                        builder.CopyNSheet(sheetName, kvp.Key);
                    }
                    
                    int certNum = 0;

                    List<NPOIValue> ctemValuesMulti = new List<NPOIValue>();
                    foreach (Certificate curcerts in kvp.Value)
                    {
                        // Data is reset per certificate. The three calls below fill it through
                        // exportProfile, and its contents are then tagged and collected.
                        exportProfile.Data = new List<NPOIValue>();


                        // A certificate with only as-left data has its AsLeftData mappings moved
                        // to the sheet used by the AsFoundData mappings. This replaces
                        // exportProfile.MappingDict for this certificate only; the original
                        // mappings are restored before each certificate.
                        exportProfile.MappingDict = originalMappingDict;
                        // A certificate with as-left data but no as-found data needs at least one
                        // mapping key containing "AsFoundData". Otherwise FirstOrDefault yields a
                        // pair with a null Value and this line throws.
                        if (curcerts.CalRecord.AsFoundData == null&&curcerts.CalRecord.AsLeftData!=null)
                        {
                            //更改sheet name.......
                            string tempSheetName = exportProfile.MappingDict.Where(t => t.Key.Contains("AsFoundData")).FirstOrDefault().Value.SheetName;

                            var tempDic = new Dictionary<string, NPOIValue>();

                            // All is used as a loop, and the lambda always returns true so every
                            // mapping is visited. Only the sheet name changes, while row, column,
                            // value, digits and description are copied.
                            exportProfile.MappingDict.All((mapping) =>
                            {
                                if (mapping.Key.Contains("AsLeftData"))
                                    tempDic.Add(mapping.Key,
                                        new NPOIValue(tempSheetName, mapping.Value.Row, mapping.Value.Column, mapping.Value.Value, mapping.Value.RoundDigits, mapping.Value.Description));
                                else
                                    tempDic.Add(mapping.Key, mapping.Value);
                                return true;
                            });


                            exportProfile.MappingDict = tempDic;
                        }



                        ReflectionValueList(curcerts, exportProfile);

                        WriteCommunalBaseInfo(curcerts, ref exportProfile);

                        //根据校准结果.选择数据导出为 AsFound 还是 AsLeft 数据
                        if (curcerts.DataFormat == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                            WriteTestResults(curcerts.CalRecord.AsFoundData, curcerts.CalRecord.UUTInfo.UUTType.UUTTypeID, exportProfile);
                        else
                            WriteTestResults(curcerts.CalRecord.AsLeftData, curcerts.CalRecord.UUTInfo.UUTType.UUTTypeID, exportProfile);

                        ++certNum;
                        // certNum is 1-based within the current copy, so each copy numbers its
                        // certificates from 1. The element is read, changed and stored back, which
                        // a List indexer requires when NPOIValue is a struct.
                        for (int j = 0; j < exportProfile.Data.Count; ++j)
                        {
                            NPOIValue npoiMod = exportProfile.Data[j];
                            npoiMod.DataIndex = certNum;

                            exportProfile.Data[j] = npoiMod;
                        }
                        ctemValuesMulti.AddRange(exportProfile.Data);
                    }
                    // All values of one chunk are written in one call to the generated sheet name,
                    // or to the template sheet when it is not split.
                    builder.SetDataByKey(ctemValuesMulti, kvp.Key);

                    // Only the first chunk of the first displayed sheet is kept. It is the data
                    // that comment-rule text functions are evaluated against below.
                    if (ctemValuesFirst == null) ctemValuesFirst = ctemValuesMulti;
                }

                sheetList2DictList.Add(sheetName, tsheetList);
            }

            // Template sheets that were split into copies are given state 0 once their copies
            // exist.
            builder.SetSheetState(multipleSheetNames, 0);

            if (enabledCustomStates)
            {
                // The arguments are read again because writing data and copying sheets may have
                // changed the initial sheet before the "After" functions run.
                initialFuncs = InitialFunctionHelper.GetAllInitialFunctionArgs(builder, exportProfile.InitialSheetName);
                InitialFunctionHelper.ExecuteCustomStateFunctions(builder, initialFuncs, tempCer, "After");
            }

            InitialFunctionHelper.InitialReplaceFunction(builder, exportProfile.InitialSheetName);
            InitialFunctionHelper.InitialRenameSheet(builder, exportProfile.InitialSheetName);

            // The displayed sheets are read again after the renames, and ClearRawSheet receives
            // this fresh list.
            vsheetNames = builder.GetAllDisplaySheets();

            var npoiDataDicts = ExcelBuildingTool.Convert(ctemValuesFirst);
            // Both All calls act as loops with lambdas returning true, rewriting every rule value
            // in place. Each value is resolved from the first chunk's data only, whatever sheet
            // the rule belongs to.
            commentMappings.Values.All(tmpRules =>
            {
                tmpRules.All(r =>
                    {
                        r.Value = ExcelBuildingTool.ParseTextFunction(npoiDataDicts, r.Value);
                        return true;
                    });
                return true;
            });


            if (IsEnableSignature(certType))
            {

                foreach (var item in commentMappings.Keys)
                {
                    CertificateExcelBuilder.InsertCalibrationSignatures(builder, info, item, item, commentMappings);
                }
            }

            if(GlobalParam.Instance.SealPolicy != ESealPolicy.Disable)
            {
                // A seal is inserted only when every certificate in the batch has reached the
                // stage the policy names: tested, audited or approved.
                if ((GlobalParam.Instance.SealPolicy == ESealPolicy.AfterTest && certList.All(t => t.IsTestResult())) ||
                    (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterAudit && certList.All(t => t.IsAudit())) ||
                    (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterApproval && certList.All(t => t.IsApproval())))
                {
                    foreach (var item in commentMappings.Keys)
                    {
                        CertificateExcelBuilder.InsertESeal(builder, info, item, item, commentMappings);
                    }
                }
            }

            // This is set before the fold step so DoFoldRow can reach the workbook through info.
            info.TemplateExcel = builder;


            foreach (var item in commentMappings.Keys)
            {
                // The total certificate count of the batch is passed, not the count of any single
                // copy.
                CertificateExcelBuilder.DoFoldRow(builder, info, item, item, commentMappings, certList.Count());
            }

            // Page counts are set once per template sheet over its group of generated sheets.
            foreach (KeyValuePair<string, List<string>> kvp in sheetList2DictList) builder.SetPageCount(kvp.Value);

            InitialFunctionHelper.InitialFoldRow(tempCer, builder, exportProfile.InitialSheetName);

            // This script runs after every write, rename, seal and fold step but before raw sheets
            // are cleared and protection is applied.
            tsh.ExecuteScript(ScriptInvokePoint.AfterWritingData);

            InitialFunctionHelper.ClearRawSheet(builder, initialFuncs, sheetListmap, vsheetNames);

            //自动保护所有显示的Sheet
            if (GlobalParam.Instance.IsProtectExcelWorksheet==true)
            {
                // Protection is the last step, so every edit above happens on unprotected sheets.
                builder.ProtectAllNotHiddenSheet(GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
            }

            return builder;
        }
    }
}
