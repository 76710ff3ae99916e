/*
 * Builds, exports, prints and checks re-printing of calibration certificates, and serializes
 * certificate data into JSON or XML text stored on each certificate. Building first stores text
 * data on the certificates, then persists them through CertificateDAO, then may run a
 * backup/upload dialog and write a system log entry. Export and print requests all reach
 * ExportCertificateWithConfigTemplate, which takes an export configuration from the caller or a
 * dialog and runs ExportProgressViewModel either directly or inside a progress dialog. Printing
 * first requires an installed printer, Office components and re-print permission. Settings on
 * GlobalParam.Instance decide which branches run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.ServiceRef;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Utils;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Enums;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using Newtonsoft.Json;
using File = System.IO.File;

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        public const string TEMP_EXCEL_FILE_NAME = "TempExcel";

        /// <summary>
        /// build
        /// </summary>
        public static bool BuildCertificate(Certificate cert, Window ownerWindow)
        {
            // Passes a null export configuration, which is then handed unchanged to the backup
            // view model.
            return BuildCertificate(cert, ownerWindow, null);
        }

        /// <summary>
        /// Returns false only when CertificateDAO.BuildCertificate reports failure. An exception
        /// goes to ExceptionHelper and the method still returns true, so a caller cannot tell an
        /// exception from success.
        /// </summary>
        public static bool BuildCertificate(Certificate cert, Window ownerWindow, CertificateExportConfigViewModel certificateExportConfig)
        {
            try
            {
                // Text data is built first so that CertDataXml is already filled on the
                // certificate when the DAO receives it.
                BuildTextCalData(cert);

                if (CertificateDAO.BuildCertificate(cert))
                {
                    // Starts as true so that, when no backup dialog is shown, the backup log entry
                    // is still written.
                    bool? result = true;
                    // The dialog runs when the plugin profile enables upload and auto-upload after
                    // generation is set, or whenever certificate auto-update is on by itself.
                    if ((Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledUploadCertificate && GlobalParam.Instance.IsAutoUploadCertificateAfterGenerate)
                        || GlobalParam.Instance.CertificateIsAutoUpdate)
                    {
                        IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                        //backup certificate
                        BackupOrUploadCertificateFileViewModel backupCertVm = new BackupOrUploadCertificateFileViewModel(new ObservableCollection<Certificate> { cert });
                        backupCertVm.CertificateExportConfig = certificateExportConfig;
                        backupCertVm.Start();
                        // The dialog is owned by ownerWindow. A null or false result skips the log
                        // entry below.
                        result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupCertificateFileView", backupCertVm, ownerWindow);
                    }

                    if (result != null && result.Value)
                    {
                        AddSystemLog(cert, "LANG_MODULE_CERTIFICATE_BACKUPCERT");
                    }
                }
                else
                    return false;

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            return true;
        }
        public static bool BuildCertificate(List<Certificate> certList, Window ownerWindow)
        {
            return BuildCertificate(certList, ownerWindow, null);
        }
        /// <summary>
        /// Unlike the single-certificate version, this returns true only after a successful DAO
        /// build. Exceptions are logged through Cal2Logger, and both exceptions and DAO failure
        /// return false.
        /// </summary>
        public static bool BuildCertificate(List<Certificate> certList, Window ownerWindow, CertificateExportConfigViewModel certificateExportConfig)
        {
            try
            {
                BuildTextCalData(certList);

                if (CertificateDAO.BuildCertificate(certList))
                {
                    bool? result = true;
                    if ((Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledUploadCertificate && GlobalParam.Instance.IsAutoUploadCertificateAfterGenerate)
                        || GlobalParam.Instance.CertificateIsAutoUpdate)
                    {
                        IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                        //backup certificate
                        BackupOrUploadCertificateFileViewModel backupCertVm = new BackupOrUploadCertificateFileViewModel(new ObservableCollection<Certificate>(certList));
                        backupCertVm.CertificateExportConfig = certificateExportConfig;
                        backupCertVm.Start();
                        // No owner window is passed here, unlike the single-certificate version.
                        result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupCertificateFileView", backupCertVm);
                    }
                    if (result != null && result.Value)
                    {
                        AddSystemLog(certList, "LANG_MODULE_CERTIFICATE_BACKUPCERT");
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return false;

        }

        /// <summary>
        /// Builds an unsaved Certificate from a calibration record, taking its operator from the
        /// current application's login user. Any exception is logged and yields null.
        /// </summary>
        public static Certificate CreateCertificate(CalibrationRecord calRecord)
        {
            try
            {
                Certificate cert = new Certificate() { CalRecord = calRecord };
                // Build and update dates share one timestamp.
                cert.BuildDate = cert.UpdateDate = DateTime.Now;
                IApp app = System.Windows.Application.Current as IApp;
                cert.BuildOperator = app.LoginUser;
                cert.CertNo = calRecord.CalibrationInfo.CertificateNo;
                // A JJG record outside JJG calibration mode always gets the as-found format,
                // whatever data the record holds.
                if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG && !calRecord.JJGCalibrationMode)
                {
                    cert.DataFormat = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                }
                else
                {
                    // For verification, as-left data wins whenever it exists; otherwise the format
                    // is as-found, even when no as-found data exists either.
                    if (calRecord.CalibrationInfo.BusinessType == Cal2.DomainModel.TestConfiguration.BusinessType.Verification)
                    {
                        # region adjust whether format is AF or AL by AF/AL data existing
                        if (calRecord.AsLeftData != null)
                            cert.DataFormat = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                        else
                            cert.DataFormat = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                        #endregion
                    }
                    else if (calRecord.AsFoundData != null && calRecord.AsLeftData != null)
                    {
                        // With both data sets present the format is AsFoundAndAsLeft. With neither
                        // present, none of these branches assigns DataFormat.
                        cert.DataFormat = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFoundAndAsLeft;
                    }
                    else if (calRecord.AsFoundData != null)
                    {
                        cert.DataFormat = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                    }
                    else if (calRecord.AsLeftData != null)
                    {
                        cert.DataFormat = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                    }
                }


                // Only JJG records keep the record's business type; every other standard is set to
                // Calibration.
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    cert.BusinessType = calRecord.CalibrationInfo.BusinessType;
                else
                    cert.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;

                // Only the pure as-found format reads the as-found result. Every other format,
                // including AsFoundAndAsLeft, reads the as-left result, and a missing data set
                // leaves CertResult unset.
                if (cert.DataFormat == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                {
                    if (cert.CalRecord.AsFoundData != null)
                        cert.CertResult = cert.CalRecord.AsFoundData.TestResult;
                }
                else
                {
                    if (cert.CalRecord.AsLeftData != null)
                        cert.CertResult = cert.CalRecord.AsLeftData.TestResult;
                }

                // Copies the test data's no-pass content only when the record's own value is
                // empty, so an existing value is never overwritten.
                if (string.IsNullOrEmpty(calRecord.CalibrationInfo.NoPassContent) && calRecord.TestData != null)
                    calRecord.CalibrationInfo.NoPassContent = calRecord?.TestData.NoPassContent;
                return cert;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return null;
        }

        /// <summary>
        /// Does nothing unless AutoSaveTextCalData is on. All exceptions are swallowed, so a
        /// failure here never stops the certificate build that follows.
        /// </summary>
        private static void BuildTextCalData(List<Certificate> certList)
        {
            if (!GlobalParam.Instance.AutoSaveTextCalData)
                return;
            try
            {
                CertificateFileHelper helper = new CertificateFileHelper();
                // In Hybrid mode each certificate is sorted by whether the user plugin supports
                // XML messages for its UUT class and type.
                if (GlobalParam.Instance.SelectedCertificateMsgFormat == CertficateMessageFormat.Hybrid)
                {
                    List<Certificate> unsupportCertList = new List<Certificate>();
                    List<Certificate> supportCertList = new List<Certificate>();
                    foreach (var c in certList)
                    {
                        if (UserPluginHelper.IsSupportBuildXmlMessage(c.CalRecord.UUTConfiguration.UUTClassID, c.CalRecord.UUTConfiguration.UUTTypeID))
                            supportCertList.Add(c);
                        else
                            unsupportCertList.Add(c);
                    }
                    // XML building runs only when at least one certificate is supported.
                    if (supportCertList.Count > 0)
                        helper.BuildCertificateXml(certList);
                    // Unsupported certificates get JSON without the user plugin node.
                    if (unsupportCertList.Count > 0)
                        helper.BuildCertificateJson(unsupportCertList, false);
                }
                else
                {
                    //build json
                    helper.BuildCertificateJson(certList, false);
                }
            }
            catch
            {

            }
        }

        private static void BuildTextCalData(Certificate cert)
        {
            // Wraps the certificate in a one-item list so that single and batch builds follow the
            // same rules.
            BuildTextCalData(new List<Certificate>() { cert });
        }

        public void ExportCertificate(CertificateDataView certDataView)
        {
            // Uses the Export operation type, so a success message follows, and the file may be
            // opened if the setting allows it.
            ExportCertificate(new ObservableCollection<CertificateDataView> { certDataView }, ExcelOperationType.Export);
        }
        public void ExportCertificate(ObservableCollection<CertificateDataView> cdvList, ExcelOperationType type)
        {
            // Loads the full certificates behind the views, because the export works on
            // Certificate objects.
            var certList = CertificateDAO.GetCertificateByCertificateDataViewList(cdvList);
            if (ExportCertificateWithConfigTemplate(certList, type))
            {
                // All is used only to visit every view; the lambda always returns true. Each view
                // gets the backup path of the certificate with the same CertID.
                cdvList.All(cdv =>
                {
                    cdv.CertificateFilePath = certList.FirstOrDefault(t => t.CertID == cdv.CertID).CertBackupPath;
                    return true;
                });
                if (type == ExcelOperationType.Export)
                {
                    // One view gives its own file path. Several views give the folder of the first
                    // view's file, for example C:\Certs\A.xls gives C:\Certs.
                    string path = cdvList.Count == 1 ? cdvList[0].CertificateFilePath : Path.GetDirectoryName(cdvList[0].CertificateFilePath);
                    StringBuilder b = new StringBuilder();
                    b.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                    b.AppendLine(path);
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), b.ToString());
                    // Process.Start on a file or folder path opens it with the shell's default
                    // handler.
                    if (GlobalParam.Instance.IsOpenCertificateAfterExport)
                        Process.Start(path);
                }
            }
        }
        /// <summary>
        /// Unlike the data-view overload, this always opens the backup path after an export,
        /// without checking IsOpenCertificateAfterExport, and the message does not show the path.
        /// </summary>
        public void ExportCertificate(ObservableCollection<Certificate> certList, ExcelOperationType type)
        {
            if (ExportCertificateWithConfigTemplate(certList, type))
            {
                if (type == ExcelOperationType.Export)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                    Process.Start(certList.Count == 1 ? certList[0].CertBackupPath : Path.GetDirectoryName(certList[0].CertBackupPath));
                }
            }
        }

        public void ExportCertificate(ObservableCollection<Certificate> certList, bool isMergeExport)
        {
            if (isMergeExport)
            {
                FolderBrowserDialog folderBrowserDlg = new FolderBrowserDialog();
                // Cancelling the folder dialog ends the merge export with no message.
                if (folderBrowserDlg.ShowDialog() != DialogResult.OK)
                    return;

                // Defaults to .xls unless the first certificate's body template path supplies its
                // own extension.
                string outFileExtension = ".xls";
                string templatePath = TemplateTypeHelper.GetCertificateBodyTemplateFilePath(certList.FirstOrDefault().CalRecord);
                if (!string.IsNullOrEmpty(templatePath))
                {
                    outFileExtension = System.IO.Path.GetExtension(templatePath);
                }

                string prefix = "Cert";
                Certificate finalCert = certList.FirstOrDefault();

                List<ExcelBuilderAdapter> excelBuilderAdapterList = new List<ExcelBuilderAdapter>();

                for (int i = 0; i < excelBuilderAdapterList.Count; i++)
                {
                    var excelBuilderAdapter = excelBuilderAdapterList[i];
                    // Output files are numbered by index in the chosen folder, for example
                    // Cert0.xlsx and Cert1.xlsx for an .xlsx template.
                    string outputFilePath = Path.Combine(folderBrowserDlg.SelectedPath, string.Format("{0}{1}{2}", prefix, i, outFileExtension));
                    excelBuilderAdapter.WriteToFile(outputFilePath);
                }
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
            }
            else
            {
                // A non-merge export takes the Export path above, which opens the result.
                ExportCertificate(certList, ExcelOperationType.Export);
            }
        }

        /// <summary>
        /// 证书导出
        /// </summary>
        public void ExportCertificateWithConfigTemplate(CertificateDataView certDataView)
        {
            // Reloads the certificate by ID, then exports it through the collection overload.
            Certificate cr = CertificateDAO.GetCertificate(certDataView.CertID);
            ExportCertificateWithConfigTemplate(new ObservableCollection<Certificate>() { cr });
        }

        public void ExportCertificateWithConfigTemplate(ObservableCollection<Certificate> crList)
        {
            if (ExportCertificateWithConfigTemplate(crList, ExcelOperationType.Export))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                // Opens the calibration record's file path rather than the backup path. One
                // certificate opens its file; several open the folder of the first record's file.
                Process.Start(crList.Count == 1 ? crList[0].CalRecord.RecordFilePath : Path.GetDirectoryName(crList[0].CalRecord.RecordFilePath));
            }
        }

        public bool ExportCertificateWithConfigTemplate(IEnumerable<Certificate> crList, ExcelOperationType operationType)
        {
            // A null configuration makes the next overload ask the user through the configuration
            // dialog.
            return ExportCertificateWithConfigTemplate(crList, operationType, null);
        }

        /// <summary>
        /// Returns true only when the export runs and reports success. Without a supplied
        /// configuration, the dialog is shown, and cancelling it returns false.
        /// </summary>
        public bool ExportCertificateWithConfigTemplate(IEnumerable<Certificate> crList, ExcelOperationType operationType, CertificateExportConfigViewModel certificateExportConfig)
        {
            IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            bool? result = true;
            CertificateExportConfigViewModel configVm = null;
            if (certificateExportConfig == null)
            {
                configVm = CertificateExportConfigViewModel.ShowDialog(_uiVisualizer, null, operationType, crList);
                if (!configVm.DialogResult) return false;
            }
            else
            {
                configVm = certificateExportConfig;
            }
            // The configuration's ExportingCertificateList replaces the input list, so the
            // configuration decides which certificates are exported.
            crList = configVm.ExportingCertificateList;
            if (result != null && result.Value)
            {
                // PDF output needs Office components. When the check fails, the export stops and
                // returns false.
                if (configVm.SelectedExportFormat.ID == SaveFormatType.PDF.ID)
                {
                    if (!OfficeHelper.CheckOfficeComponents(true, true))
                    {
                        return false;
                    }
                }
                ExportProgressViewModel epVm = new ExportProgressViewModel(configVm);
                // One certificate, or any Backup, runs synchronously. It succeeds only if every
                // certificate was backed up, for example 3 of 3 returns true and 2 of 3 returns
                // false.
                if (crList.Count() == 1 || operationType == ExcelOperationType.Backup)
                {
                    epVm.ExportCert();
                    return epVm.BackupSuccessCount == crList.Count();
                }
                else
                {
                    // Several certificates run inside the progress dialog, shown through the
                    // application dispatcher. The dialog's result becomes the return value.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_ExportProgressView", epVm);
                    }));

                    return result != null && result.Value;
                }
            }
            return false;
        }

        /// <summary>
        /// 证书打印
        /// </summary>
        public void PrintCertificate(CertificateDataView certDataView)
        {
            // Single-view printing goes through the configuration-template path, as batch printing
            // does.
            PrintCertificateWithConfigTemplate(certDataView);
        }
        public void PrintCertificate(IEnumerable<CertificateDataView> cdvList)
        {
            //make transparent with export certificate file, allow page sequence support
            ObservableCollection<Certificate> certList = CertificateDAO.GetCertificateByCertificateDataViewList(new ObservableCollection<CertificateDataView>(cdvList));
            PrintCertificateWithConfigTemplate(certList);
        }
        public void PrintCertificate(ObservableCollection<Certificate> certList)
        {
            PrintCertificateWithConfigTemplate(certList);
        }

        public void PrintCertificateWithConfigTemplate(CertificateDataView certDataView)
        {
            Certificate cr = CertificateDAO.GetCertificate(certDataView.CertID);
            PrintCertificateWithConfigTemplate(new ObservableCollection<Certificate>() { cr });
        }

        public void PrintCertificateWithConfigTemplate(ObservableCollection<Certificate> crList)
        {
            // Views are loaded up front for the approval and re-print checks and for the
            // print-flag update afterwards.
            ObservableCollection<CertificateDataView> cdvList = CertificateDataViewDAO.GetCertificateDataViewByCertIDList(crList.Select(t => t.CertID).ToList());
            // The checks run in this order: printer installed, Office components, re-print
            // permission. Any failure ends printing before anything is exported.
            if (!Cal2.Util.OfficeHelper.IsPrinterInstalled())
            {
                //LANG_MODULE_CERTIFICATE_NOPRINTERINSTALLED
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_NOPRINTERINSTALLED");
                return;
            }

            if (!OfficeHelper.CheckOfficeComponents(true, true)) return;

            if (!RepeatPrintCertificate(cdvList)) return;

            // Printing reuses the export pipeline with the Print operation type.
            if (ExportCertificateWithConfigTemplate(crList, ExcelOperationType.Print))
            {
                //print flag update
                try
                {
                    // The printed flag is written only when CurrentPrintStateFlag is set. The flag
                    // is then cleared, so a later print does not update views unless it is set
                    // again.
                    if (GlobalParam.Instance.CurrentPrintStateFlag)
                    {
                        foreach (CertificateDataView cdv in cdvList)
                        {
                            cdv.CertPrinted = true;
                        }
                        // Saves all views in one DAO call after marking them printed.
                        CertificateDataViewDAO.Update(cdvList);
                        GlobalParam.Instance.CurrentPrintStateFlag = false;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while updating the flag is reported but does not undo the print.
                    ExceptionHelper.HandleException(ex);
                }
            }
        }

        
        /// <summary>
        /// 证书重复打印
        /// </summary>
        /// <param name="crList"></param>
        public static bool RepeatPrintCertificate(ObservableCollection<Certificate> crList, object obj=null)
        {
            // With re-print control off, every print is allowed without loading views.
            if (GlobalParam.Instance.IsEnableRePrintingCert)
            {
                var cdvList = CertificateDataViewDAO.GetCertificateDataViewByCertIDList(crList.Select(t => t.CertID).ToList());
                return RepeatPrintCertificate(cdvList, obj);
            }
            return true;
        }

        public static bool RepeatPrintCertificate(ObservableCollection<CertificateDataView> crList, object obj=null)
        {
            if (GlobalParam.Instance.IsEnableRePrintingCert)
            {
                // Any view whose ApprovalStatus is not true blocks the whole print after an
                // information message.
                bool isNotApproved = crList.Any(t => t.ApprovalStatus != true);
                if (isNotApproved)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTCERTINFORMATION"));
                    return false;
                }
                // The final decision rests with PermissionHelper, which is told whether any
                // selected certificate was printed before. obj is passed through unchanged.
                return PermissionHelper.RepeatPrintCertificate(crList.Any(t => t.CertPrinted == true), obj);
            }

            return true;
        }

        /// <summary>
        /// Clears each certificate's CertDataXml, fills it with a JSON object built from template
        /// values, and returns a JSON array of those strings. Empty entries are left out. Example:
        /// three certificates, one without a template config, give an array of two strings, each
        /// itself JSON text.
        /// </summary>
        public string BuildCertificateJson(IEnumerable<Certificate> certList, bool containUserPluginNode)//覆盖全部证书
        {
            List<string> certXml = new List<string>();
            foreach (var cert in certList)
            {
                cert.CertDataXml = "";
                // Changes the certificate itself: ISO17025 certificates get the Calibration
                // business type.
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    cert.BusinessType = BusinessType.Calibration;
                }
                // The converted template config name is written back onto the UUT configuration
                // before it is read, so the record keeps the converted value.
                cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile = Cal2.DataAccess.PressureExportHelper.ConvertXMLConfigToExport(cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile);
                string xlsTemplateConfigFile = cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile;
                string  xlsExt = Path.GetExtension(xlsTemplateConfigFile);
                // With no template config, the certificate is logged and skipped, and its
                // CertDataXml stays empty.
                if (string.IsNullOrEmpty(xlsTemplateConfigFile))
                {
                    Cal2Logger.Instance.Info(string.Format("The template config is null:{0},{1}", cert.CalRecord.RecordID, cert.CalRecord.CalibrationInfo.RecordNo));
                    continue;
                }

                List<NPOIValue> values = null;
                int exportType = ExportDataType.Default.ID;
                // An .xml config names a pressure export profile. Any other value is taken as a
                // class name; for example Foo resolves to Cal2.Wpf.Business.ExportData.Foo in the
                // Cal2.Wpf.Business.Base assembly.
                if (xlsExt == ".xml")
                {
                    //PressureExport data proccessing
                    string viewConfigFile = Cal2FileSystem.Instance.ExportConfigPath + cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile;
                    var exportProfile = LoadExportProfile(viewConfigFile);
                    PrepareCertificateNPOIValues(cert, exportProfile);

                    values = exportProfile.Data;
                    exportType = ExportDataType.Pressure.ID;
                }
                else
                {
                    Type type = Type.GetType(string.Format("Cal2.Wpf.Business.ExportData.{0}, Cal2.Wpf.Business.Base", cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile));
                    // An unknown class name is logged, and the certificate is skipped with empty
                    // data.
                    if (type == null)
                    {
                        Cal2Logger.Instance.Info("no found export class:" + cert.CalRecord.UUTConfiguration.XlsTemplateConfigFile);
                        continue;
                    }
                    ExportDataBase exportObj = Activator.CreateInstance(type) as ExportDataBase;

                    values = exportObj.GetNPOIData(cert);
                    exportType = exportObj.DataType.ID;
                }

                // Text functions in the values are evaluated against the same value list.
                values = ExcelBuildingTool.MatchAndEvaluateTextFunctions(values, values);

                // Values are turned into dictionaries so the serializer writes them as JSON
                // objects.
                var valueDicts = ExcelBuildingTool.ConvertToDicts(values);

                string json = "";
                // The plugin variant adds certPath and dataFormat. certPath is the record file
                // path when the certificate ID equals the record ID, and the backup path
                // otherwise.
                if (containUserPluginNode)
                {
                    json = JsonConvert.SerializeObject(new
                    {
                        certId = cert.CertID,
                        uutClassId = cert.CalRecord.UUTConfiguration.UUTClassID,
                        uutTypeId = cert.CalRecord.UUTConfiguration.UUTTypeID,
                        certPath = cert.CertID == cert.CalRecord.RecordID
                        ? cert.CalRecord.RecordFilePath : cert.CertBackupPath,
                        exportType,
                        data = valueDicts,
                        dataFormat = cert.DataFormat.ID
                    });
                }
                else
                {
                    json = JsonConvert.SerializeObject(new
                    {
                        certId = cert.CertID,
                        uutClassId = cert.CalRecord.UUTConfiguration.UUTClassID,
                        uutTypeId = cert.CalRecord.UUTConfiguration.UUTTypeID,
                        exportType,
                        data = valueDicts,
                    });
                }

                // The property named CertDataXml holds JSON text here.
                cert.CertDataXml = json;
            }

            //新算法
            certXml = certList.Where(t => !string.IsNullOrWhiteSpace(t.CertDataXml)).Select(t => t.CertDataXml).ToList();
            // Serializing the list of strings gives an array of JSON-escaped strings, for example
            // ["{\"certId\":...}"].
            string finalJson = JsonConvert.SerializeObject(certXml);

            return finalJson;
        }

        /// <summary>
        /// Gives each certificate its own document with a UTF-8 declaration and a root element
        /// built by the DAO. CertDataXml is set only when the DAO reports data, so a certificate
        /// without data keeps its earlier value.
        /// </summary>
        public void BuildCertificateXml(IEnumerable<Certificate> certList)
        {
            foreach (var c in certList)
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode tmp = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDoc.AppendChild(tmp);
                bool hasData = false;
                var rootNode = CertificateDAO.BuildCertificateXmlElement(xmlDoc,"","", c,ref hasData,false);
                if (hasData)
                {
                    xmlDoc.AppendChild(rootNode);
                    c.CertDataXml = xmlDoc.OuterXml;
                }
            }

        }

        /// <summary>
        /// 上传入选证书文件
        /// </summary>
        /// <param name="cdvList"></param>
        public int UploadCertificateFile(ObservableCollection<CertificateDataView> cdvList)
        {
            // Delegates with null as the second argument.
            return UploadCertificateFile(cdvList,null);
        }
    }
}
