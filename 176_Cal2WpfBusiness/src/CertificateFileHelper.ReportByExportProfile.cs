/*
 * Builds Excel certificate or record workbooks for a calibration certificate when its export
 * configuration is an XML profile, and computes the folder a certificate is uploaded to.
 * CreateNPOIReport looks at the configuration file's extension and, for ".xml", calls
 * CreateNPOIReportByExportProfile. That method opens the template workbook and loads the profile,
 * which maps property paths to cells. It then sets which sheets are shown, fills cell values
 * through PrepareCertificateNPOIValues and ReflectionValueList, and adds error graphs, signatures
 * and seals before the sheets are protected. The steps run in a fixed order: sheet states before
 * data, graphs before the custom "After" state functions, and page counts after the last script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Metro;
using Cal2.Util;
using System.Xml;
using System.Data;
using System.Drawing.Imaging;

using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;

using System.IO;

using System.Reflection;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ExportData;
using Cal2.SpreadSheet.CertificateTemplate;
using CalroLix;
using Cal2.Wpf.Business.TemplateScripts;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.TestData;

using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel;
using UUTInfo = Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// Builds the upload folder as uploadPath plus one level from CertificateFolderModeOne and
        /// an optional level from CertificateFolderModeTwo. Example: uploadPath "Certs", mode one
        /// 10, FactoryNo "F1" with SampleNo empty, and mode two 2 give
        /// "Certs\F1_SampleNo\&lt;year&gt;\&lt;month&gt;". Months are not zero-padded, since
        /// Month.ToString() is used.
        /// </summary>
        public static string GetCertUploadPath(string uploadPath, Cal2.DomainModel.Calibration.Certificate cert)
        {            
            string fullPath = uploadPath;
            string temp = string.Empty;
            CalibrationInfo calinfo = cert.CalRecord.CalibrationInfo;
            UUTInfo.UUTBaseInfo uutinfo = cert.CalRecord.UUTInfo;

            // Modes 1 and 2 give date folders from BuildDate, and mode 3 gives the UUT type name.
            // Modes 4 to 9 use one field, or a fixed placeholder word when that field is empty.
            // Modes 10 to 15 join two fields with "_" in the order written. Any other mode leaves
            // temp empty.
            if (GlobalParam.Instance.CertificateFolderModeOne == 1)
                temp = Path.Combine(cert.BuildDate.Year.ToString(), cert.BuildDate.Month.ToString(), cert.BuildDate.Day.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeOne == 2)
                temp = Path.Combine(cert.BuildDate.Year.ToString(), cert.BuildDate.Month.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeOne == 3)
                temp = UUTTypeHelper.GetUUTType(uutinfo.UUTType.UUTTypeID).Name;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 4)
                temp = string.IsNullOrEmpty(uutinfo.Customer) ? "Customer" : uutinfo.Customer;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 5)
                temp = string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 6)
                temp = string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 7)
                temp = string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 8)
                temp = string.IsNullOrEmpty(uutinfo.ReserveNoOne) ? "ReserveNo1" : uutinfo.ReserveNoOne;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 9)
                temp = string.IsNullOrEmpty(uutinfo.ReserveNoTwo) ? "ReserveNo2" : uutinfo.ReserveNoTwo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 10)
                temp = (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 11)
                temp = (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 12)
                temp = (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 13)
                temp = (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 14)
                temp = (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 15)
                temp = (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo);

            // Values from modes 1 and 2 come from Path.Combine and contain directory separators,
            // so they are left as they are. Every other value goes through ReplaceInvalidChar with
            // "-".
            if (GlobalParam.Instance.CertificateFolderModeOne != 1 && GlobalParam.Instance.CertificateFolderModeOne != 2)
                temp = FileSysHelper.ReplaceInvalidChar(temp, "-");
            // The first level is always combined. When no mode matched, temp is empty and
            // Path.Combine returns fullPath unchanged.
            fullPath = Path.Combine(fullPath, temp);

            // temp is reset so that a value from the first level cannot leak into the second when
            // mode two matches nothing.
            temp = string.Empty;
            if (GlobalParam.Instance.CertificateFolderModeTwo == 1)
                temp = Path.Combine(cert.BuildDate.Year.ToString(), cert.BuildDate.Month.ToString(), cert.BuildDate.Day.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 2)
                temp = Path.Combine(cert.BuildDate.Year.ToString(), cert.BuildDate.Month.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 3)
                temp = UUTTypeHelper.GetUUTType(uutinfo.UUTType.UUTTypeID).Name;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 4)
                temp = string.IsNullOrEmpty(uutinfo.Customer) ? "Customer" : uutinfo.Customer;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 5)
                temp = string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 6)
                temp = string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 7)
                temp = string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 8)
                temp = string.IsNullOrEmpty(uutinfo.ReserveNoOne) ? "ReserveNo1" : uutinfo.ReserveNoOne;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 9)
                temp = string.IsNullOrEmpty(uutinfo.ReserveNoTwo) ? "ReserveNo2" : uutinfo.ReserveNoTwo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 10)
                temp = (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 11)
                temp = (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 12)
                temp = (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 13)
                temp = (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.FactoryNo) ? "FactoryNo" : uutinfo.FactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 14)
                temp = (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 15)
                temp = (string.IsNullOrEmpty(uutinfo.ConsignationNo) ? "CustomNo" : uutinfo.ConsignationNo)
                    + "_" + (string.IsNullOrEmpty(uutinfo.SampleNo) ? "SampleNo" : uutinfo.SampleNo);

            if (GlobalParam.Instance.CertificateFolderModeTwo != 1 && GlobalParam.Instance.CertificateFolderModeTwo != 2)
                temp = FileSysHelper.ReplaceInvalidChar(temp, "-");

            // The second level is added only when it produced text.
            if (!string.IsNullOrEmpty(temp))
                fullPath = Path.Combine(fullPath, temp);

            // Example: mode one 4 with an empty Customer and mode two 0 give
            // "<uploadPath>\Customer".
            return fullPath;
        }

        /// <summary>
        /// Chooses how the workbook is built from the UUT configuration's template config file. It
        /// returns null when there is no file name.
        /// </summary>
        public CalroLix.ExcelBuilderAdapter CreateNPOIReport(string certType, Cal2.DomainModel.Calibration.Certificate cert)
        {
            // The converted name is written back onto the configuration before it is read. The
            // record itself is therefore changed, and the export-profile path later reads this
            // same converted name.
            cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile = PressureExportHelper.ConvertXMLConfigToExport(cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile);
            string templateFileName = cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile;
            // Path.GetExtension gives null for a null name, so computing it before the emptiness
            // check does not throw.
            string extention = System.IO.Path.GetExtension(templateFileName);
            if (string.IsNullOrEmpty(templateFileName))
            {
                return null;
            }
            else if (extention == ".xml")
            {
                return CreateNPOIReportByExportProfile(certType,cert);
            }
            else
            {
                return CreateNPOIReportByExportData(certType, cert);
            }
        }

        /// <summary>
        /// Produces the filled workbook from an XML export profile. It returns null when neither a
        /// cover sheet nor a first visible sheet can be found.
        /// </summary>
        public CalroLix.ExcelBuilderAdapter CreateNPOIReportByExportProfile(string certType, Cal2.DomainModel.Calibration.Certificate cert)
        {
            // ISO17025 configurations always get BusinessType.Calibration on the certificate,
            // whatever was set before.
            if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
            {
                cert.BusinessType = BusinessType.Calibration;
            }
            string templatePath = cert.CalRecord.CertificateTemplateFilePath;
            // A template path found here is stored on the record, so later calls for the same
            // record reuse it without looking it up again.
            if (string.IsNullOrEmpty(cert.CalRecord.CertificateTemplateFilePath))
            {
                templatePath = TemplateTypeHelper.GetCertificateBodyTemplateFilePath(cert.CalRecord);
                cert.CalRecord.CertificateTemplateFilePath = templatePath;
            }

            ExcelBuilderAdapter npoiExcel = CreateNpoiExcelInstance(templatePath, GlobalParam.Instance.ExcelFileReadComponentType);

            // The config file name is concatenated directly to ExportConfigPath, so that path has
            // to end with a separator.
            string templateFilePath = Cal2FileSystem.Instance.ExportConfigPath + cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile;
            // LoadExportProfile returns null when the file cannot be read or parsed.
            CertificateExportProfile profile = LoadExportProfile(templateFilePath);

            // These arguments come from the profile's initial sheet inside the template. Each flag
            // below counts only when Enable is the string "1".
            List<InitialFunctionHelper.InitialFunctionArgs> funcArgsList = InitialFunctionHelper.GetAllInitialFunctionArgs(npoiExcel, profile.InitialSheetName);
            bool isCustomStateEnable = funcArgsList.Any(a => a.FunctionCode == "EnableCustomState" && a.Enable == "1");

            // A script helper cached in tscriptHelpers under this template path is reused;
            // otherwise a new one is built around this workbook.
            TemplateFileScriptHelper scriptHelper = null;
            if (!tscriptHelpers.ContainsKey(templatePath))
            {
                scriptHelper = new TemplateFileScriptHelper(npoiExcel);
            }
            else
            {
                scriptHelper = tscriptHelpers[templatePath];
            }
            CertificateExcelInfo certInfo = new CertificateExcelInfo(cert);
            List<string> unvisibleSheetNames = null;
            // The BeforeWritingData scripts run before any sheet state change or data write.
            scriptHelper.ExecuteScript(ScriptInvokePoint.BeforeWritingData);

            bool isSharedRecordCover = funcArgsList.Any(a => a.FunctionCode == "SharedRecordCover" && a.Enable == "1");
            // Without EnableCustomState, sheet visibility is driven by SheetConfig.xml. With it,
            // the custom-state functions run in their "Before" phase instead.
            if (!isCustomStateEnable)
            {
                string coverDisVisibleFileMark = string.Empty;
                List<string> validStateSheetNames = new List<string>();
                string recordSheetName = string.Empty;
                string oldCoverSheetFileName = Cal2FileSystem.Instance.ExportConfigPath + "SheetConfig.xml";
                // For certificates under JJG, a result other than Pass selects the Notification
                // sheets. Every other standard uses the Certificate sheets whatever the result.
                if (certType == SheetType.Certificate.Name)
                {
                    if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        if (cert.CertResult == CalibrationRecordTestItemStatus.Pass)
                            validStateSheetNames = SheetConfigParse(oldCoverSheetFileName, cert, SheetType.Certificate, ref coverDisVisibleFileMark, ref recordSheetName);
                        else
                            validStateSheetNames = SheetConfigParse(oldCoverSheetFileName, cert, SheetType.Notification, ref coverDisVisibleFileMark, ref recordSheetName);
                    }
                    else
                        validStateSheetNames = SheetConfigParse(oldCoverSheetFileName, cert, SheetType.Certificate, ref coverDisVisibleFileMark, ref recordSheetName);
                }
                else
                {
                    validStateSheetNames = SheetConfigParse(oldCoverSheetFileName, cert, SheetType.Record, ref coverDisVisibleFileMark, ref recordSheetName);
                    // For records, the multi-record sheet replaces the configured one when no
                    // valid sheet name came back. It also does so for pressure switches and
                    // sensors with more than 3 as-found cycles. Example: a sensor with 4 cycles
                    // uses GetRecordXName's sheet, but only if the workbook has it.
                    if (validStateSheetNames == null || validStateSheetNames.Count == 0 || string.IsNullOrEmpty(validStateSheetNames[0]) || //增加(验证或校准点数大于3就设置为多记录模板 20201112)
                        ((cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES || cert.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR) && (cert.CalRecord.AsFoundData.Profile.Cycles > 3)))
                    {
                        // 2021.4.9 多记录模板
                       string multiRecordConfigFileName = GetRecordXName(oldCoverSheetFileName, cert);
                        if (npoiExcel.IsExistSheet(multiRecordConfigFileName))
                            validStateSheetNames = new List<string>() { multiRecordConfigFileName };
                    }
                }

                // The configured hidden sheets are set to state 2 first. After that, the same list
                // collects the chosen visible sheet, the KeepSheet sheets and cover names, and is
                // passed to InitialSetExtraSheetsState and GetFirstVisibleSheetName.
                unvisibleSheetNames = GetHiddenSheetNames(oldCoverSheetFileName, cert);
                npoiExcel.SetSheetState(unvisibleSheetNames, /*NPOI.SS.UserModel.SheetState.VeryHidden*/ 2);

                string firstVisibleSheetName = string.Empty;
                // If the first valid name is not a sheet in this workbook, the record sheet name
                // returned by SheetConfigParse is used instead.
                if (npoiExcel.IsExistSheet(validStateSheetNames[0]))
                {
                    firstVisibleSheetName = validStateSheetNames[0];
                    unvisibleSheetNames.Add(firstVisibleSheetName);
                }
                else
                {
                    firstVisibleSheetName = recordSheetName;
                    unvisibleSheetNames.Add(recordSheetName);
                }

                // Sheets named by enabled KeepSheet functions on the initial sheet join the list.
                var initPageKeepSheets = funcArgsList.Where(a => a.FunctionCode == "KeepSheet" && a.Enable == "1").Select(a => a.SheetName);
                unvisibleSheetNames.AddRange(initPageKeepSheets);

                // The localized cover name is used later as the cover sheet's new name.
                string recordCoverSheetName = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_COVER");
                string oldCertCoeverSheetName = string.Empty, oldCertCoeverOrNotificationSheetName = string.Empty;
                // The cover lookup uses Certificate for a Pass result and Notification otherwise,
                // whatever certType is.
                SheetType sheetType = cert.CertResult == CalibrationRecordTestItemStatus.Pass ? SheetType.Certificate : SheetType.Notification;
                GetCoverSheetName(Cal2FileSystem.Instance.ExportConfigPath + "SheetConfig.xml", cert, sheetType, out oldCertCoeverSheetName, out oldCertCoeverOrNotificationSheetName);
                // Priority order: the existing cover or notification sheet for certificates, then
                // the first visible sheet. If neither exists, no workbook is returned.
                if (certType == SheetType.Certificate.Name && npoiExcel.IsExistSheet(oldCertCoeverOrNotificationSheetName))
                {
                    unvisibleSheetNames.Add(oldCertCoeverOrNotificationSheetName);
                    InitialFunctionHelper.InitialSetExtraSheetsState(npoiExcel, profile.InitialSheetName, unvisibleSheetNames, oldCertCoeverOrNotificationSheetName);
                }
                else if (!string.IsNullOrEmpty(firstVisibleSheetName))
                {
                    InitialFunctionHelper.InitialSetExtraSheetsState(npoiExcel, profile.InitialSheetName, unvisibleSheetNames, firstVisibleSheetName);
                }
                else
                {
                    return null;
                }

                // Outside ISO17025, a certificate gets a copied cover only when the template lacks
                // one and CERTIFICATE_COVER is enabled. A record gets one only when
                // SharedRecordCover is enabled.
                if (cert.CalRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                {
                    if (certType == SheetType.Certificate.Name)
                    {
                        if (!npoiExcel.IsExistSheet(oldCertCoeverOrNotificationSheetName))
                        {
                            bool setHiddenCoverSheet = funcArgsList.Any(a => a.FunctionCode == InitialFunctionHelper.InitialFunctionCodes.CERTIFICATE_COVER && a.Enable == "1");
                            if (setHiddenCoverSheet)
                            {
                                CopyCoverToWorkbook(npoiExcel, cert, oldCertCoeverSheetName, oldCertCoeverOrNotificationSheetName, firstVisibleSheetName, new PressureExportDataBase());
                            }
                        }
                        // The rename runs whether or not a cover was copied, and the localized
                        // name is then kept in the list.
                        npoiExcel.SetSheetName(oldCertCoeverOrNotificationSheetName, recordCoverSheetName);
                        unvisibleSheetNames.Add(recordCoverSheetName);
                    }
                    else if (certType == SheetType.Record.Name)
                    {
                        if (isSharedRecordCover)
                        {
                            var dataAdapter = new PressureExportDataBase();
                            string recordCoverSheet = dataAdapter.RecordCoverSheetName;
                            // The reference sheet is recomputed from the current list, because
                            // earlier steps may have changed which sheet comes first.
                            firstVisibleSheetName = npoiExcel.GetFirstVisibleSheetName(unvisibleSheetNames);
                            CopyCoverToWorkbook(npoiExcel, cert, oldCertCoeverSheetName, recordCoverSheet, firstVisibleSheetName, dataAdapter);
                            // The copied record cover is added to the list, and so is handled with
                            // the other listed sheets by ClearRawSheet and later calls.
                            unvisibleSheetNames.Add(recordCoverSheet);
                        }
                    }
                }
                else if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    if (certType == SheetType.Record.Name)
                    {
                        if (isSharedRecordCover)
                        {
                            // ISO17025 records use a fixed literal name for the copied cover
                            // rather than the adapter's RecordCoverSheetName. This branch does not
                            // add that name to the list.
                            oldCertCoeverOrNotificationSheetName = "记录封面";
                            firstVisibleSheetName = npoiExcel.GetFirstVisibleSheetName(unvisibleSheetNames);
                            CopyCoverToWorkbook(npoiExcel, cert, oldCertCoeverSheetName, oldCertCoeverOrNotificationSheetName, firstVisibleSheetName, new PressureExportDataBase());
                        }
                    }
                }

                // Row folding here uses the chosen first visible sheet. The second call after the
                // seals omits it.
                InitialFunctionHelper.InitialFoldRow(cert, npoiExcel, profile.InitialSheetName, firstVisibleSheetName);
            }
            else
            {
                InitialFunctionHelper.ExecuteCustomStateFunctions(npoiExcel, funcArgsList, cert, "Before");
            }

            // Cell-range filtering and the empty fill character for text functions are applied
            // from the initial sheet before any data is written.
            InitialFunctionHelper.InitialFilterCellRange(npoiExcel, profile.InitialSheetName);

            InitialFunctionHelper.InitialTextFunctionEmptyFillChar(npoiExcel, profile.InitialSheetName);

            // Fills profile.Data from the certificate. Nothing is written to the workbook until
            // the two calls below.
            PrepareCertificateNPOIValues(cert, profile);

            // The same value list is passed to both writers, positional first and then by key.
            npoiExcel.SetData(profile.Data);
            npoiExcel.SetDataByKey(profile.Data);

            // Error graphs are drawn only for ISO17025 UUTs that are not pressure switches. They
            // are skipped when an enabled RemoveSheet function targets "ACalErrorGraph".
            if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025&&!(cert.CalRecord.UUTInfo.UUTType.UUTTypeID==UUTTypeConstant.P_SWITCHES))
            {
                bool isRemoveChart = false;
                string errorGraphSheetName = "ACalErrorGraph";
                int graphRowSpan = 18, graphColumnSpan = 11, graphColumnWidth = 2048, graphLastColumnWidth = 32;
                int fitWidth = 1, fitHeight = 1;
                if (!string.IsNullOrEmpty(profile.InitialSheetName))
                {
                    // The function list is read again because the workbook has been changed. This
                    // newer list is also what ClearRawSheet receives near the end, unless the
                    // custom-state branch reads it once more.
                    funcArgsList = InitialFunctionHelper.GetAllInitialFunctionArgs(npoiExcel, profile.InitialSheetName);
                    if (funcArgsList.Any(a => a.FunctionCode == "RemoveSheet" && a.Enable == "1" && a.SheetName == errorGraphSheetName)) isRemoveChart = true;
                }
                if (!isRemoveChart)
                {
                    System.Drawing.Bitmap graph;
                    int afterImageHeight = 0;
                    if ((cert.CalRecord.AsFoundData) != null)
                    {
                        graph = ShowErrorGraph(cert, "AsFoundData");
                        if (graph != null)
                        {
                            // The as-found graph covers columns 0 to 11 and rows 0 to 18. Drawing
                            // it sets afterImageHeight to 25.
                            npoiExcel.InsertPicture(errorGraphSheetName, 0, 0, 0, 0, 0, 0, graphColumnSpan, graphRowSpan, graph, false/* false 强制设置单元格大小和位置*/);
                            afterImageHeight = 25;
                        }
                    }

                    if ((cert.CalRecord.AsLeftData) != null)
                    {
                        graph = ShowErrorGraph(cert, "AsLeftData");
                        if (graph != null)
                        {
                            // The as-left graph is shifted down by afterImageHeight. Example: with
                            // an as-found graph it spans rows 25 to 43; without one it starts at
                            // row 0 and takes the as-found place.
                            npoiExcel.InsertPicture(errorGraphSheetName, 0, 0, 0, 0, 0, afterImageHeight, graphColumnSpan, graphRowSpan + afterImageHeight, graph, false /* false 强制设置单元格大小和位置*/);
                        }
                    }

                    // When the graph sheet exists, it is fitted to one page wide and one high.
                    // Columns 0 to 10 get width 2048 and column 11 gets 32.
                    if (npoiExcel.IsExistSheet(errorGraphSheetName))
                    {
                        npoiExcel.FitToPages(errorGraphSheetName, fitWidth, fitHeight);
                        for (int col = 0; col < graphColumnSpan; col++)
                        {
                            npoiExcel.SetColumnWidth(errorGraphSheetName, col, graphColumnWidth);
                        }
                        npoiExcel.SetColumnWidth(errorGraphSheetName, graphColumnSpan, graphLastColumnWidth);
                    }
                }
            }
            //在插入图形后，为隐藏sheet设置状态
            if (isCustomStateEnable)
            {
                // The functions are read again after the graphs and data are in place, so the
                // "After" phase sees the final workbook.
                funcArgsList = InitialFunctionHelper.GetAllInitialFunctionArgs(npoiExcel, profile.InitialSheetName);
                InitialFunctionHelper.ExecuteCustomStateFunctions(npoiExcel, funcArgsList, cert, "After");
            }

            // Text replacement and sheet renaming run after the data is written, so renamed sheets
            // no longer match the profile's sheet names.
            InitialFunctionHelper.InitialReplaceFunction(npoiExcel, profile.InitialSheetName);
            InitialFunctionHelper.InitialRenameSheet(npoiExcel, profile.InitialSheetName);

            // Comment rules are taken only from displayed sheets. Signatures and seals are placed
            // once for each rule key.
            var sheetNames = npoiExcel.GetAllDisplaySheets();
            var commentRules = npoiExcel.GetSheetJsonCommentRules(sheetNames, false);

            if (IsEnableSignature(certType))
            {
                foreach (var commentRule in commentRules.Keys)
                {
                    CertificateExcelBuilder.InsertCalibrationSignatures(npoiExcel, certInfo, commentRule, commentRule, commentRules);
                }
            }

            // A seal is applied only when the policy's stage has been reached: a test result for
            // AfterTest, an audit for AfterAudit, or an approval for AfterApproval.
            if(GlobalParam.Instance.SealPolicy != ESealPolicy.Disable)//由策略决定是否打印章
            {
                if ((GlobalParam.Instance.SealPolicy == ESealPolicy.AfterTest && cert.IsTestResult()) ||
                  (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterAudit && cert.IsAudit()) ||
                  (GlobalParam.Instance.SealPolicy == ESealPolicy.AfterApproval && cert.IsApproval()))
                {
                    foreach (var commentRule in commentRules.Keys)
                    {
                        CertificateExcelBuilder.InsertESeal(npoiExcel, certInfo, commentRule, commentRule, commentRules);
                    }
                }
            }
            InitialFunctionHelper.InitialFoldRow(cert, npoiExcel, profile.InitialSheetName);
            // The AfterWritingData scripts run after every write, signature and seal, and before
            // page counting, so their changes are counted.
            scriptHelper.ExecuteScript(ScriptInvokePoint.AfterWritingData);
            npoiExcel.SetPageCount(sheetNames);

            InitialFunctionHelper.ClearRawSheet(npoiExcel, funcArgsList, null, sheetNames);
            // Protection applies only to sheets that are not hidden, and only when the setting is
            // exactly true.
            if (GlobalParam.Instance.IsProtectExcelWorksheet == true)
            {
                npoiExcel.ProtectAllNotHiddenSheet(GlobalParam.Instance.PasswordOfProtectingExcelWorksheet);
            }
            return npoiExcel;
        }

        /// <summary>
        /// PrepareCertificateNPOIValues
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="profile"></param>
        public void PrepareCertificateNPOIValues(Cal2.DomainModel.Calibration.Certificate cert, CertificateExportProfile profile)
        {
            // Turns the certificate into profile.Data. When only as-left data exists, every
            // mapping whose key contains "AsLeftData" is moved onto the sheet of the first
            // "AsFoundData" mapping, so the as-left values fill the as-found layout.
            if (cert.CalRecord.AsFoundData == null && cert.CalRecord.AsLeftData != null)
            {
                string tempSheetName = profile.MappingDict.Where(t => t.Key.Contains("AsFoundData")).FirstOrDefault().Value.SheetName;
                Dictionary<string, NPOIValue> tempDic = new Dictionary<string, NPOIValue>();
                // All is used as a loop. The lambda always returns true, so every entry is copied,
                // and the rebuilt dictionary replaces the old one.
                profile.MappingDict.All(kvp =>
                {
                    if (kvp.Key.Contains("AsLeftData"))
                        tempDic.Add(kvp.Key,
                            new NPOIValue(tempSheetName, kvp.Value.Row, kvp.Value.Column, kvp.Value.Value, kvp.Value.RoundDigits, kvp.Value.Description));
                    else
                        tempDic.Add(kvp.Key, kvp.Value);
                    return true;
                });
                profile.MappingDict = tempDic;
            }
            // Values are added in this order: reflected properties, then shared base information,
            // then test results.
            ReflectionValueList(cert, profile);
            WriteCommunalBaseInfo(cert, ref profile);

            // Test results come from as-found data only when DataFormat is AsFound; every other
            // format uses as-left data.
            if (cert.DataFormat == TestDataType.AsFound)
                WriteTestResults(cert.CalRecord.AsFoundData, cert.CalRecord.UUTInfo.UUTType.UUTTypeID, profile);
            else
                WriteTestResults(cert.CalRecord.AsLeftData, cert.CalRecord.UUTInfo.UUTType.UUTTypeID, profile);
        }
        /// <summary>
        /// LoadExportProfile
        /// </summary>
        /// <param name="fileName"></param>
        public CertificateExportProfile LoadExportProfile(string fileName)
        {
            // Reads the export profile. Each SheetName element's Value attribute names the sheet
            // for its child elements, and each child gives a PropertyPath with Row and Column. Any
            // exception is logged and null is returned.
            try
            {
                CertificateExportProfile profile = new CertificateExportProfile();
                XmlDocument xmlDoc = new XmlDocument();
                // Setting XmlResolver to null stops the load from fetching external DTDs or
                // entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);

                XmlElement xmlRoot = xmlDoc.DocumentElement;
                XmlNodeList sheets = xmlRoot.GetElementsByTagName("SheetName");

                foreach (XmlNode sheet in sheets)
                {
                    string sheetName = sheet.Attributes["Value"].Value;
                    XmlNodeList datas = sheet.ChildNodes;
                    foreach (XmlNode data in datas)
                    {
                        if (!(data is XmlElement))
                            continue;
                        string propertyPath = ((XmlElement)data).GetAttribute("PropertyPath");
                        NPOIValue val = new NPOIValue();
                        val.SheetName = sheetName;
                        // An attribute that is missing or not numeric leaves the field at 0.
                        int.TryParse(((XmlElement)data).GetAttribute("Row"), out val.Row);
                        int.TryParse(((XmlElement)data).GetAttribute("Column"), out val.Column);
                        // A mapping is kept only with a sheet name and a non-zero Row or Column.
                        // Example: Row "3" with Column "0" is kept, while Row "0" with Column "0"
                        // is dropped.
                        if (!string.IsNullOrEmpty(val.SheetName) && (val.Row != 0 || val.Column != 0))
                            profile.MappingDict.Add(propertyPath, val);
                    }
                }

                // CycleIncrement is read from the first such element's inner XML, and is 0 when
                // the element is absent or not numeric.
                int val2 = 0;
                XmlNodeList CycleIncrementList = xmlRoot.GetElementsByTagName("CycleIncrement");
                if (CycleIncrementList != null && CycleIncrementList.Count > 0)
                    int.TryParse(CycleIncrementList[0].InnerXml, out val2);
                profile.CycleIncrement = val2;

                XmlNodeList InitialConfigList = xmlRoot.GetElementsByTagName("InitialConfig");
                if (InitialConfigList != null && InitialConfigList.Count > 0)
                    profile.InitialSheetName = InitialConfigList[0].InnerXml.Replace(" ", "").Replace("\r\n", "");

                return profile;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// ReflectionValueList
        /// </summary>
        /// <param name="obj"></param>
        protected void ReflectionValueList(object obj, CertificateExportProfile profile)
        {
            // Resolves each mapped property path against obj. Paths with dots are handed to
            // ReflectioinValueFromObject with the rest of the path; a single name is added to
            // profile.Data here.
            if (obj == null || profile == null || profile.MappingDict == null)
                return;

            Type objTp = obj.GetType();
            foreach (string propertyPath in profile.MappingDict.Keys)
            {
                string[] properties = propertyPath.Split('.');

                // Only the first segment is looked up here, on the runtime type of obj. A name it
                // does not have is skipped without error.
                PropertyInfo pi = objTp.GetProperty(properties[0]);
                if (pi == null)
                    continue;

                object val = pi.GetValue(obj, null);
                // Null property values add nothing to Data.
                if (val == null)
                {
                    continue;
                }

                if (properties.Length > 1)
                {
                    // Example: "CalRecord.UUTInfo.FactoryNo" reads CalRecord here and passes
                    // "UUTInfo.FactoryNo" on with the same mapping.
                    ReflectioinValueFromObject(val, propertyPath.Substring(propertyPath.IndexOf('.') + 1), profile.MappingDict[propertyPath], profile);
                    continue;
                }

                // Dates become short date strings in the current culture. NaN doubles become an
                // empty string and are then dropped by the check below.
                if (val.GetType() == typeof(DateTime))
                    val = ((DateTime)val).ToShortDateString();
                if (val.GetType() == typeof(double))
                    val = double.IsNaN((double)val) ? "" : val.ToString();

                NPOIValue nv = new NPOIValue(profile.MappingDict[propertyPath].SheetName
                    , profile.MappingDict[propertyPath].Row
                    , profile.MappingDict[propertyPath].Column
                    , val.ToString());

                // Empty text is not added to Data.
                if (!string.IsNullOrEmpty(nv.Value.ToString()))
                    profile.Data.Add(nv);
            }
        }
    }
}
