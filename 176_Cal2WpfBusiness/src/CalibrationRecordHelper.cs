/*
 * Exports, prints, backs up and restores calibration records, builds their report files and writes
 * system log entries for actions on them. The export and print entry points all funnel into the
 * bool-returning ExportRecordWithConfigTemplate overload, passing an ExcelOperationType. That
 * overload shows the export configuration dialog and then runs an ExportProgressViewModel.
 * UploadRecordFile either runs a Backup export or calls GenerateExcel, then sends each file to the
 * ACal file service or an SMB share under the folder built by GetRecordUploadPath and stores the
 * result in RecordBackupPath; DownloadRecordFile reads that path back. The only shared state is
 * GlobalParam.Instance, reloaded by GlobalParamDAO.LoadRecordUpdateSettings before the backup
 * paths, plus temp files under Cal2FileSystem.Instance.TempsPath; message boxes go through
 * Application.Current.Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.ServiceRef;
using Cal2.ServiceRef.FileServiceReference;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Business.Enums;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using FileSysHelper = Cal2.Util.FileSysHelper;

namespace Cal2.Wpf.Business
{
    /// <summary>
    /// All members are static and the class holds no fields. Everything it uses comes from the
    /// arguments, the GlobalParam.Instance settings, the Cal2FileSystem temp folder and the DAO
    /// classes, so any screen can call it without setup.
    /// </summary>
    public class CalibrationRecordHelper
    {
        /// <summary>
        /// 导出记录
        /// </summary>
        /// <param Name="record"></param>
        /// <param Name="onwer"></param>
        public static void ExportRecord(CalibrationRecord record, object onwer = null)
        {
            // Goes through the single-record overload, which wraps the record in a one-item list,
            // so the success message names the record's own file rather than a folder.
            ExportRecordWithConfigTemplate(record, onwer);
        }
        public static void ExportRecord(List<CalibrationRecord> recordList, object onwer = null)
        {
            // With more than one record this runs inside the progress dialog, and the success
            // message names the folder holding the first record's file.
            ExportRecordWithConfigTemplate(recordList, onwer);
        }
        public static void ExportRecord(List<CalibrationRecord> recordList, ExcelOperationType operationType)
        {
            // This overload passes the caller's operation type straight through and ignores the
            // bool result, so no success message or open step follows.
            ExportRecordWithConfigTemplate(recordList, operationType, null);
        }
        /// <summary>
        /// 支持批量导出的接口，提供了参数可以选择以Excel Sheet显示还是Excel File展示
        /// </summary>
        /// <param Name="recordList"></param>
        /// <param Name="isMergeExport"></param>
        public static void ExportRecord(List<CalibrationRecord> recordList, bool isMergeExport)
        {
            // Only the merge branch asks for a target folder; cancelling the folder dialog returns
            // without exporting or showing any message.
            if (isMergeExport)
            {
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                string fileExtension = ".xls";
                // The output extension follows the certificate body template of the first record,
                // e.g. a template ending in .xlsx makes the files end in .xlsx; with no template
                // path it stays .xls.
                string templateFilePath = TemplateTypeHelper.GetCertificateBodyTemplateFilePath(recordList.FirstOrDefault());
                if (!string.IsNullOrEmpty(templateFilePath))
                {
                    fileExtension = Path.GetExtension(templateFilePath);
                }
                string fileName = "Record";
                List<ExcelBuilderAdapter> excelBuilders = new List<ExcelBuilderAdapter>();
                for (int i = 0; i < excelBuilders.Count; i++)
                {
                    ExcelBuilderAdapter excelBuilderAdapter = excelBuilders[i];
                    // Files are numbered by position in the builder list: with fileName "Record"
                    // and extension ".xls", the builder at index 2 is written to Record2.xls in
                    // the chosen folder.
                    string fileFullName = Path.Combine(folderBrowserDialog.SelectedPath, string.Format("{0}{1}{2}", fileName, i, fileExtension));
                    excelBuilderAdapter.WriteToFile(fileFullName);

                }
                // The info box is raised through the application dispatcher, so it runs on the UI
                // thread even when this method is called from a worker thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                });
            }
            else
            {
                // Overload resolution picks ExportRecord(List<CalibrationRecord>, object) here, so
                // the records go through the configured-template export with no owner window.
                ExportRecord(recordList);//merge sheets
            }
        }
        /// <summary>
        /// 按配置的模板来导出
        /// </summary>
        /// <param name="cdvList"></param>
        public static void ExportRecordWithConfigTemplate(IEnumerable<CalibrationDataView> cdvList)
        {
            // Each view is first resolved through CalibrationDataDAO into a CalibrationRecord,
            // because the export chain works on records. The views are copied into an
            // ObservableCollection because that is the type the DAO takes.
            List<CalibrationRecord> recordList = new List<CalibrationRecord>(CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(new ObservableCollection<CalibrationDataView>(cdvList)));
            ExportRecordWithConfigTemplate(recordList);
        }
        public static void ExportRecordWithConfigTemplate(CalibrationRecord record, object onwer = null)
        {
            // Wraps the record in a one-item list so the success message below takes the
            // single-file branch.
            ExportRecordWithConfigTemplate(new List<CalibrationRecord>() { record }, onwer);
        }
        public static void ExportRecordWithConfigTemplate(List<CalibrationRecord> crList, object onwer = null)
        {
            // Only a true result, meaning the dialog was confirmed and at least one file was
            // produced, leads to the message and the optional open step; a cancelled or failed
            // export is silent here.
            if (ExportRecordWithConfigTemplate(crList, ExcelOperationType.Export, onwer))
            {                
                // RecordFilePath is read after the export, so it holds whatever path the export
                // step left on the record. For one record the file itself is shown and opened. For
                // several, the directory of the first record's file is used, e.g.
                // Temps\Record\a.xls gives Temps\Record.
                string strFilePath = crList.Count == 1 ? crList[0].RecordFilePath : Path.GetDirectoryName(crList[0].RecordFilePath);
                StringBuilder message = new StringBuilder();
                message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                message.AppendLine(strFilePath);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message.ToString());
                });
                // Opening depends on the IsOpenCertificateAfterExport setting and on the path
                // existing. Process.Start then hands a file to its associated program, or a folder
                // to the shell.
                if (GlobalParam.Instance.IsOpenCertificateAfterExport)
                    if (File.Exists(strFilePath) || Directory.Exists(strFilePath)) //注意此处当为传多个记录时，strFilePath代表的是临时文件夹，需要探测它
                        Process.Start(strFilePath);
            }
        }
        /// <summary>
        /// Returns true only when the user confirms the export-config dialog, any needed Office
        /// check passes and ExportProgressViewModel reports at least one successful file; every
        /// other path returns false.
        /// </summary>
        public static bool ExportRecordWithConfigTemplate(IEnumerable<CalibrationRecord> crList, ExcelOperationType operationType, object onwer = null)
        {
            IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            CertificateExportConfigViewModel vm = CertificateExportConfigViewModel.ShowDialog(_uiVisualizer, onwer, operationType, crList);
            // A cancelled dialog falls through to return false without touching any file.
            if (vm.DialogResult)
            {
                // PDF output needs Office components for the conversion. CheckOfficeComponents is
                // called with both flags set, and a failed check ends the export before any file
                // is built.
                if (vm.SelectedExportFormat.ID == SaveFormatType.PDF.ID)
                {
                    if (!OfficeHelper.CheckOfficeComponents(true, true))
                    {
                        return false;
                    }
                }
                ExportProgressViewModel epVm = new ExportProgressViewModel(vm);
                // One record, or any Backup run whatever the count, is exported by calling
                // epVm.ExportRecord() directly instead of showing the progress view;
                // UploadRecordFile relies on the Backup branch.
                if (crList.Count() == 1 || operationType == ExcelOperationType.Backup)
                {
                    epVm.ExportRecord();
                    return epVm.BackupSuccessCount > 0;
                }
                else
                {
                    // result starts as null, so a dialog that yields no value counts as failure.
                    // Dispatcher.Invoke waits for the delegate to finish, so result is set by the
                    // time it is read below.
                    bool? result = null;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_ExportProgressView", epVm, onwer);
                    });
                    // Success needs the dialog to return true and at least one exported file, e.g.
                    // a dialog closed with true but a BackupSuccessCount of 0 still returns false.
                    return result.HasValue && result.Value && epVm.BackupSuccessCount > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 将该记录的备份文件下载到本地临时文件夹
        /// </summary>
        /// <param Name="calDataView"></param>
        /// <param Name="localFile"></param>
        /// <returns></returns>
        public static bool DownloadRecordFile(CalibrationDataView calDataView, ref string localFile)
        {
            // A record with no backup path has nothing to fetch; localFile is left unchanged and
            // false is returned.
            if (string.IsNullOrEmpty(calDataView.RecordBackupPath))
                return false;
            try
            {
                // The stored backup path is split in two: the file name names the local copy, and
                // it is sent to the file service together with the directory part.
                string fileName = Path.GetFileName(calDataView.RecordBackupPath);
                string directory = Path.GetDirectoryName(calDataView.RecordBackupPath);
                //将记录备份文件缓存到Temps文件夹
                localFile = String.Format("{0}\\RecordBackup\\{1}", Cal2FileSystem.Instance.TempsPath, fileName);

                // localFile is set before any transfer, so the caller receives the target path
                // even when the method later returns false. An older copy at that path is deleted
                // first, so after a failed transfer no earlier copy remains there.
                string localDirectory = Path.GetDirectoryName(localFile);
                if (!Directory.Exists(localDirectory))
                    Directory.CreateDirectory(localDirectory);
                if (File.Exists(localFile))
                    FileSysHelper.DeleteFile(localFile);

                // GlobalParamDAO.LoadRecordUpdateSettings runs before any of the GlobalParam
                // backup settings below are read; UploadRecordFile follows the same order.
                GlobalParamDAO.LoadRecordUpdateSettings();
                FileServiceHelper fileService = null;
                // Two backends are handled: the ACal file service, at the main server URI or at a
                // custom address, and an SMB share connected with its stored account. Any other
                // server type leaves fileService null and ends in the final else below.
                if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                {
                    if (!GlobalParam.Instance.IsCustomRecordServer)
                        fileService = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                    else
                        fileService = new FileServiceHelper(GlobalParam.Instance.CustomRecordServerAddress);
                }
                else if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.SMB.TypeID)
                {
                    //不使用服务，而调用本机SMB访问
                    if (!NetworkFileShare.Connect(GlobalParam.Instance.RecordBackupSMBAddress, GlobalParam.Instance.RecordBackupSMBUserID, GlobalParam.Instance.RecordBackupSMBPassword))
                    {
                        // A failed SMB connect is logged as an UnauthorizedAccessException whose
                        // message carries the share address and user ID, and the download reports
                        // false.
                        Cal2Logger.Instance.Exception(new UnauthorizedAccessException(GlobalParam.Instance.RecordBackupSMBAddress + "," + GlobalParam.Instance.RecordBackupSMBUserID));
                        return false;
                    }
                }
                if (!Directory.Exists(Cal2FileSystem.Instance.TempsPath))
                {
                    Directory.CreateDirectory(Cal2FileSystem.Instance.TempsPath);
                }
                if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                {
                    // The session ID goes with the request, and the server path is given as file
                    // name plus directory; the file lands at localFile. Only an OK status counts
                    // as success.
                    CoreServiceResponseStatus downloadStatus = fileService.DownLoadFile(GlobalParam.Instance.SessionID, fileName, directory, localFile);
                    return downloadStatus == CoreServiceResponseStatus.OK;
                }
                else if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.SMB.TypeID)
                {
                    //不使用服务，而调用本机SMB访问传输文件
                    string strSrcFile = Path.Combine(GlobalParam.Instance.RecordBackupSMBAddress, calDataView.RecordBackupPath);
                    // The SMB source is the share address joined with the stored relative backup
                    // path, which is the form UploadRecordFile stores for SMB. If the stored path
                    // is rooted, Path.Combine returns it alone and the share address is ignored.
                    if (!File.Exists(strSrcFile))
                        return false;
                    // The copy overwrites; the deletion above has already removed any earlier
                    // local copy.
                    File.Copy(strSrcFile, localFile, true);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exx)
            {
                // Any exception, from path parsing to the transfer, is logged and turned into
                // false; localFile may already hold the target path.
                Cal2Logger.Instance.Exception(exx);
                return false;
            }
        }
        public static bool UploadRecordFile(CalibrationDataView calDataView)
        {
            // The view is resolved to its full record. A null or empty result raises
            // ArgumentNullException rather than returning false.
            ObservableCollection<CalibrationRecord> recordList = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(new ObservableCollection<CalibrationDataView>() { calDataView });
            if (recordList == null || recordList.Count == 0)
                throw new ArgumentNullException("UploadRecordFile");
            // The record's current file path is copied onto the view before the upload; the upload
            // later clears and rewrites RecordFilePath on the record object only.
            calDataView.RecordFilePath = recordList[0].RecordFilePath;
            // Any positive count means the record was backed up and its upload info saved; both 0
            // and -1 map to false.
            return UploadRecordFile(recordList) > 0;
        }
        /// <summary>
        /// 上传记录文件到指定的服务器
        /// </summary>
        /// <param Name="crList"></param>
        /// <returns></returns>
        public static int UploadRecordFile(ObservableCollection<CalibrationRecord> crList)
        {
            // Defaults to the configured-template path, which runs a Backup export before
            // uploading.
            return UploadRecordFile(crList, true);
        }
        /// <summary>
        /// Returns the number of records counted as backed up when the database update succeeds.
        /// Returns 0 when nothing was backed up or the update fails, and -1 when the Backup export
        /// fails, the SMB connect fails or an exception escapes.
        /// </summary>
        public static int UploadRecordFile(ObservableCollection<CalibrationRecord> crList, bool isConfigTemplate)
        {
            try
            {
                if (isConfigTemplate)
                {
                    // With the configured template, the files are first produced by a Backup
                    // export; a false result aborts the whole upload with -1.
                    if (!ExportRecordWithConfigTemplate(crList, ExcelOperationType.Backup))
                        return -1;
                }
                ObservableCollection<CalibrationRecord> modifiedList = new ObservableCollection<CalibrationRecord>();
                CertificateFileHelper cvm = new CertificateFileHelper();
                // Settings are loaded before the GlobalParam backup fields are read, and the
                // backend selection matches DownloadRecordFile.
                GlobalParamDAO.LoadRecordUpdateSettings();
                FileServiceHelper fileService = null;
                if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                {
                    if (!GlobalParam.Instance.IsCustomRecordServer)
                        fileService = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                    else
                        fileService = new FileServiceHelper(GlobalParam.Instance.CustomRecordServerAddress);
                }
                else if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.SMB.TypeID)
                {
                    //不使用服务，而调用本机SMB访问
                    if (!NetworkFileShare.Connect(GlobalParam.Instance.RecordBackupSMBAddress, GlobalParam.Instance.RecordBackupSMBUserID, GlobalParam.Instance.RecordBackupSMBPassword))
                    {
                        // Same logging as in DownloadRecordFile; no file is transferred and -1 is
                        // returned.
                        Cal2Logger.Instance.Exception(new UnauthorizedAccessException(GlobalParam.Instance.RecordBackupSMBAddress + "," + GlobalParam.Instance.RecordBackupSMBUserID));
                        return -1;
                    }
                }
                List<string> fileList = null;
                // fileList is matched to crList by index. GenerateExcel adds an entry, possibly
                // "", for each record it handles, in order. In template mode each record's
                // RecordFilePath is taken as the Backup export left it.
                if (!isConfigTemplate)
                    fileList = GenerateExcel(crList, cvm, true);
                else
                    fileList = crList.Select(t => t.RecordFilePath).ToList();
                // backupUniqueDic maps a source file to the file that was uploaded for it. When
                // several records point at the same file, it is uploaded once and later records
                // reuse that result.
                Dictionary<string, string> backupUniqueDic = new Dictionary<string, string>();
                // index counts the records that end up backed up, including those served by a file
                // already uploaded; it is the method's return value.
                int index = 0;
                for (int i = 0; i < fileList.Count; i++)
                {
                    crList[i].RecordFilePath = "";//这里需要清空原始的RecordFilePath确保后面代码不会总是备份第一条记录
                    // An empty entry means no file was produced for this record. It is skipped,
                    // stays out of modifiedList and keeps the cleared RecordFilePath.
                    if (string.IsNullOrEmpty(fileList[i]))
                        continue;
                    string file = fileList[i];
                    string uploadFile = file;//Just initial
                    bool success = false;
                    // Only a file not yet uploaded goes through conversion and transfer; a
                    // repeated file skips straight to the shared-result branch below.
                    if (!backupUniqueDic.Keys.Contains(fileList[i]))
                    {
                        // Any PDF beside the source with the same base name is removed first, so
                        // in PDF mode the uploaded PDF is the one converted now.
                        string pdfFile = Path.ChangeExtension(file, ".pdf");
                        if (File.Exists(pdfFile))
                        {
                            File.Delete(pdfFile);
                        }
                        if (GlobalParam.Instance.RecordBackupFormatIndex == 1)//PDF,转换为PDF再备份
                        {
                            OfficeHelper.ConvertToPDF(file, ref pdfFile);
                            // From here on uploadFile points at the PDF, and that path, not the
                            // source, is what later lands in RecordFilePath and in the map.
                            uploadFile = pdfFile;
                        }

                        // The remote folder starts from the localized record label and adds the
                        // one or two levels chosen by the folder-mode settings; the record, not a
                        // view, supplies the values.
                        string localuploadPath = GetRecordUploadPath(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORD"), null, crList[i]);
                        string fileName = Path.GetFileName(uploadFile);
                        if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                        {
                            // The server's returned path is saved as RecordBackupPath even when
                            // the status is not OK; only an OK status marks success.
                            FileUploadResult result = fileService.UploadFile(GlobalParam.Instance.SessionID, uploadFile, fileName, localuploadPath);
                            crList[i].RecordBackupPath = result.FilePath;
                            success = result.Status == CoreServiceResponseStatus.OK;
                        }
                        else if (GlobalParam.Instance.RecordBackupServerType == DocumentBackupServerType.SMB.TypeID)
                        {
                            // For SMB the same relative folder is created under the share address.
                            string strtargetfile = Path.Combine(GlobalParam.Instance.RecordBackupSMBAddress, localuploadPath);
                            try
                            {
                                if(!Directory.Exists(strtargetfile))
                                    Directory.CreateDirectory(strtargetfile);
                                // The target name passes through
                                // FileSysHelper.ChangeConflictFileName before copying.
                                // RecordBackupPath keeps the relative folder plus the final file
                                // name, and DownloadRecordFile later joins it back to the share
                                // address.
                                string targetfile = FileSysHelper.ChangeConflictFileName(Path.Combine(strtargetfile, fileName));
                                File.Copy(uploadFile, targetfile, true);
                                crList[i].RecordBackupPath = Path.Combine(localuploadPath, Path.GetFileName(targetfile));
                                success = true;
                            }
                            catch (Exception ex)
                            {
                                // A failed SMB copy is logged and leaves success false, so this
                                // record is skipped while the loop goes on to the next.
                                Cal2Logger.Instance.Exception(ex);
                            }
                        }
                    }
                    // A record counts when its file was uploaded now or earlier in this loop. E.g.
                    // records 0 and 1 share a.xls: record 0 uploads a.xls and adds it to the map,
                    // and record 1 skips the transfer, finds a.xls in the map and reuses the
                    // uploaded path.
                    if (success || backupUniqueDic.Keys.Contains(file))
                    {
                        modifiedList.Add(crList[i]);
                        if (success)
                        {
                            crList[i].RecordFilePath = uploadFile;
                            backupUniqueDic.Add(file, uploadFile);
                        }
                        else
                        {
                            crList[i].RecordFilePath = backupUniqueDic[file];
                        }
                        index++;
                        // When the user plugin's EnabledUploadRecord is on, the upload date and
                        // status are not set here; the same flag is passed to the DAO update
                        // below.
                        if (!UserPluginProfile.EnabledUploadRecord)
                        {
                            crList[i].UploadDate = DateTime.Now;
                            crList[i].UploadStatus = true;
                        }
                    }
                }
                // The database is updated once for all counted records. A false result from the
                // DAO makes the whole call return 0, even though the files were transferred.
                if (modifiedList.Count > 0)
                    if (CalibrationDataDAO.UpdateUploadRecordFileInfo(modifiedList, UserPluginProfile.EnabledUploadRecord))
                        return index;
                return 0;
            }
            catch (Exception exx)
            {
                // Any unexpected exception is logged and reported as -1, the same code as a failed
                // export or connect.
                Cal2Logger.Instance.Exception(exx);
                return -1;
            }
        }
        /// <summary>
        /// 打印记录
        /// </summary>
        /// <param Name="record"></param>
        public static void PrintRecord(CalibrationRecord record)
        {
            // Wraps the record in a one-item list and runs the full print checks.
            PrintRecordWithConfigTemplate(new List<CalibrationRecord>() { record });
        }
        public static void PrintRecord(List<CalibrationRecord> recordList)
        {
            PrintRecordWithConfigTemplate(recordList);
        }
        public static void PrintRecordWithConfigTemplate(IEnumerable<CalibrationDataView> cdvList)
        {
            // Views are resolved to full records through the DAO before printing.
            ObservableCollection<CalibrationRecord> recordList = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(new ObservableCollection<CalibrationDataView>(cdvList));
            PrintRecordWithConfigTemplate(recordList);
        }
        public static void PrintRecordWithConfigTemplate(IEnumerable<CalibrationRecord> crList)
        {
            // Three checks run in order before anything is built: a printer must be installed, the
            // Office components must be present, and the reprint rule must allow it. Any failing
            // check ends the call.
            if (!Cal2.Util.OfficeHelper.IsPrinterInstalled())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_NOPRINTERINSTALLED");
                });
                return;
            }
            if (!OfficeHelper.CheckOfficeComponents(true, true))
            {
                return ;
            }
            if (!RepeatPrintRecord(crList))
                return;
            // Printing reuses the export chain with ExcelOperationType.Print; its bool result is
            // not used, so no success message follows.
            ExportRecordWithConfigTemplate(crList, ExcelOperationType.Print);
        }
        /// <summary>
        /// 为校准记录生成Excel报告
        /// </summary>
        /// <param Name="record"></param>
        /// <returns></returns>
        public static string GenerateExcel(CalibrationRecord record)
        {
            CertificateFileHelper cvm = new CertificateFileHelper();
            // The one-item list goes through the batch method with isBackup false; an empty string
            // comes back when no file path is produced.
            List<string> tempFileList = GenerateExcel(new ObservableCollection<CalibrationRecord>() { record }, cvm, false);
            if (tempFileList != null && tempFileList.Count > 0)
                return tempFileList[0];
            else
                return "";
        }
        /// <summary>
        /// 为校准记录生成Excel报告
        /// </summary>
        /// <param Name="recordList"></param>
        /// <param Name="cvm"></param>
        /// <returns></returns>
        public static List<string> GenerateExcel(ObservableCollection<CalibrationRecord> recordList, CertificateFileHelper cvm, bool isBackup)
        {            
            // Records are first wrapped as certificates, one per record, in input order.
            IEnumerable<Certificate> certList = ConvertRecord2Certificate(recordList);
            List<string> tempList = new List<string>();
            foreach (Certificate cert in certList)
            {
                try
                {
                    ExcelBuilderAdapter excelBuilder = cvm.CreateNPOIReport(SheetType.Record.Name, cert);
                    // A null builder means there is no report for this certificate; adding ""
                    // keeps the list aligned with the input order.
                    if (excelBuilder == null)
                    {
                        tempList.Add("");
                        continue;
                    }
                    // If the user template version is too low, generation stops and the files
                    // built so far are returned, so the list can be shorter than the input.
                    if (CertificateFileHelper.IsUserTemplateVersionTooLow(excelBuilder, cert))
                        return tempList;
                    // The output path comes from the naming settings, under the Temps folder for
                    // the record sheet type, with the builder's own extension appended.
                    string fileName = BuildRecordFileName(SheetType.Record.Name, null, cert.CalRecord, isBackup, excelBuilder.Extension);
                    excelBuilder.WriteToFile(fileName);
                    // The watermark is applied to the file on disk after it is written; then any
                    // PDF with the same base name is deleted.
                    AsposeHelper.AddWaterMark(fileName);
                    string pdfFile = Path.ChangeExtension(fileName, ".pdf");
                    if (File.Exists(pdfFile))
                    {
                        File.Delete(pdfFile);
                    }
                    tempList.Add(fileName);
                }
                catch (Exception exx)
                {
                    // A failure for one certificate is logged and stored as "", so the remaining
                    // certificates are still processed.
                    Cal2Logger.Instance.Exception(exx);
                    tempList.Add("");
                }
            }
            return tempList;
        }
        /// <summary>
        /// 为校准记录生成Excel报告
        /// </summary>
        /// <param Name="certList"></param>
        /// <param Name="cvm"></param>
        /// <returns></returns>
        public static List<string> GenerateExcel(ObservableCollection<Certificate> certList, CertificateFileHelper cvm, bool isBackup)
        {
            // Same steps as the record overload, but the caller supplies the certificates, and
            // each one's CalRecord is used for naming as given.
            List<string> tempList = new List<string>();
            foreach (Certificate cert in certList)
            {
                try
                {
                    ExcelBuilderAdapter excelBuilder = cvm.CreateNPOIReport(SheetType.Record.Name, cert);
                    if (excelBuilder == null)
                    {
                        tempList.Add("");
                        continue;
                    }
                    // Same early stop as the record overload: files built so far are returned and
                    // the rest of certList is not processed.
                    if (CertificateFileHelper.IsUserTemplateVersionTooLow(excelBuilder, cert))
                        return tempList;
                    string fileName = BuildRecordFileName(SheetType.Record.Name, null, cert.CalRecord, isBackup, excelBuilder.Extension);
                    excelBuilder.WriteToFile(fileName);
                    AsposeHelper.AddWaterMark(fileName);
                    string pdfFile = Path.ChangeExtension(fileName, ".pdf");
                    if (File.Exists(pdfFile))
                    {
                        File.Delete(pdfFile);
                    }
                    tempList.Add(fileName);
                }
                catch (Exception exx)
                {
                    Cal2Logger.Instance.Exception(exx);
                    tempList.Add("");
                }
            }
            return tempList;
        }
        /// <summary>
        /// 为校准记录生成Excel报告的二进制数据包
        /// </summary>
        /// <param Name="record"></param>
        /// <returns></returns>
        public static byte[] GetCalReportExcelData(CalibrationRecord record, bool ExcelDataCompressionToZIP = false)
        {
            CertificateFileHelper cvm = new CertificateFileHelper();
            // The single record becomes one certificate through the same conversion the file
            // exports use.
            Certificate cert = ConvertRecord2Certificate(new ObservableCollection<CalibrationRecord>() { record }).FirstOrDefault();
            if (cert == null)
                return null;
            byte[] result = null;
            try
            {
                // The report is built in memory only; no file is written and no watermark is
                // added, unlike in GenerateExcel.
                ExcelBuilderAdapter excelBuilder = cvm.CreateNPOIReport(SheetType.Record.Name, cert);
                if (excelBuilder == null)
                {
                    return null;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    excelBuilder.Write(ms);
                    result = ms.ToArray();
                }
                // When asked, the workbook bytes are GZip-compressed. Closing the GZipStream
                // before ToArray writes its final block, so the array holds the complete
                // compressed data; MemoryStream.ToArray still works after the stream is closed.
                if (ExcelDataCompressionToZIP)
                {
                    using (MemoryStream ms1 = new MemoryStream())
                    {
                        using (GZipStream uncompressedStream = new GZipStream(ms1, CompressionMode.Compress))
                        {
                            uncompressedStream.Write(result, 0, result.Length);
                            uncompressedStream.Close();
                            result = ms1.ToArray();
                        }
                    }
                }
            }
            catch (Exception exx)
            {
                // On an exception the method returns whatever it reached: null if building or
                // writing the workbook failed, or the uncompressed bytes if only the compression
                // failed.
                Cal2Logger.Instance.Exception(exx);
            }
            return result;
        }
        /// <summary>
        /// 将记录生成为一个文件的多个Sheet
        /// </summary>
        /// <param Name="recordList"></param>
        /// <returns></returns>
        public static string GenerateMergeExcel(IEnumerable<CalibrationRecord> recordList)
        {
            IEnumerable<Certificate> certList = ConvertRecord2Certificate(recordList);
            CertificateFileHelper cvm = new CertificateFileHelper();

            // A single record flagged JustToShowCalculationProcess gets the calculation-process
            // sheet type; any other input, including several flagged records, uses the record
            // sheet. Count() and First() each enumerate recordList.
            if (recordList.Count() == 1 && recordList.First().JustToShowCalculationProcess)
            {
                return cvm.GenerateMergeExcel(SheetType.CalculationProcess.Name, certList);
            }
            else
                return cvm.GenerateMergeExcel(SheetType.Record.Name, certList);
        }
        /// <summary>
        /// 将记录的集合转换到凭证的集合
        /// </summary>
        /// <param Name="recordList"></param>
        /// <returns></returns>
        public static IEnumerable<Certificate> ConvertRecord2Certificate(IEnumerable<CalibrationRecord> recordList)
        {
            // The logged-in user from the application object becomes BuildOperator, so
            // Application.Current must implement IApp when records are present.
            IApp app = Application.Current as IApp;
            List<Certificate> certList = new List<Certificate>();
            // A null list yields an empty sequence instead of an exception.
            if (recordList != null)
            {
                foreach (CalibrationRecord record in recordList)
                {
                    Certificate cert = new Certificate();
                    cert.CertID = record.RecordID;
                    // Business type: ISO17025 records are always Calibration; otherwise the
                    // record's own type is used, and an unknown type defaults to Verification.
                    if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                    {
                        cert.BusinessType = BusinessType.Calibration;
                    }
                    else
                    {
                        if (record.CalibrationInfo.BusinessType.IsUnknown())
                        {
                            cert.BusinessType = BusinessType.Verification;
                        }
                        else
                        {
                            cert.BusinessType = record.CalibrationInfo.BusinessType;
                        }
                    }
                    cert.CalRecord = record;
                    cert.BuildDate = cert.UpdateDate = DateTime.Now;
                    cert.BuildOperator = app.LoginUser;
                    cert.CertRemark = "";
                    // Data format and result follow which data sets exist. Both sets give
                    // AsFoundAndAsLeft with the as-left result; one set gives that set's format
                    // and result. With neither, both fields keep the Certificate defaults.
                    if (cert.CalRecord.AsFoundData != null && cert.CalRecord.AsLeftData != null)
                    {
                        cert.DataFormat = DomainModel.Calibration.TestData.TestDataType.AsFoundAndAsLeft;
                        cert.CertResult = cert.CalRecord.AsLeftData.TestResult;
                    }
                    else if (cert.CalRecord.AsFoundData != null)
                    {
                        cert.DataFormat = DomainModel.Calibration.TestData.TestDataType.AsFound;
                        cert.CertResult = cert.CalRecord.AsFoundData.TestResult;
                    }
                    else if (cert.CalRecord.AsLeftData != null)
                    {
                        cert.DataFormat = DomainModel.Calibration.TestData.TestDataType.AsLeft;
                        cert.CertResult = cert.CalRecord.AsLeftData.TestResult;
                    }
                    cert.CertNo = record.CalibrationInfo.CertificateNo;
                    certList.Add(cert);
                }
            }
            return certList.AsEnumerable();
        }
        /// <summary>
        /// 为不确定度评估记录生成Excel报告
        /// </summary>
        /// <param Name="recordList"></param>
        /// <returns></returns>
        public static List<string> GenerateUncertaintyExcel(ObservableCollection<UncertaintyEvaluationRecord> recordList)
        {
            List<string> tempList = new List<string>();
            CertificateFileHelper cvm = new CertificateFileHelper();
            foreach (UncertaintyEvaluationRecord urd in recordList)
            {
                try
                {
                    Certificate cert = null;
                    string fileName = null;
                    ExcelBuilderAdapter excelBuilder;
                    // With a linked calibration record, its certificate is passed to the report
                    // builder; without one the builder gets null.
                    if (urd.CalRecord != null)
                    {
                        cert = ConvertRecord2Certificate(new List<CalibrationRecord>() { urd.CalRecord }).FirstOrDefault();
                        excelBuilder = cvm.CreateUncertaintyNPOIReport(SheetType.Record.Name, urd, cert);
                        fileName = BuildRecordFileName(urd, excelBuilder.Extension);
                    }
                    else
                    {
                        excelBuilder = cvm.CreateUncertaintyNPOIReport(SheetType.Record.Name, urd, null);
                        fileName = BuildRecordFileName(urd, excelBuilder.Extension);
                    }
                    // Same write, watermark and PDF-cleanup steps as GenerateExcel, with no
                    // template version check. Any exception, including one from the builder above,
                    // is caught below and stored as "".
                    excelBuilder.WriteToFile(fileName);
                    AsposeHelper.AddWaterMark(fileName);
                    string pdfFile = Path.ChangeExtension(fileName, ".pdf");
                    if (File.Exists(pdfFile))
                    {
                        File.Delete(pdfFile);
                    }
                    tempList.Add(fileName);
                }
                catch (Exception exx)
                {
                    Cal2Logger.Instance.Exception(exx);
                    tempList.Add("");
                }
            }
            return tempList;
        }
        /// <summary>
        /// 检查该记录是否允许被重复打印
        /// </summary>
        /// <param Name="crList"></param>
        /// <returns></returns>
        public static bool RepeatPrintRecord(IEnumerable<CalibrationRecord> crList, object owner = null)
        {
            // With reprint control off, every print is allowed.
            if (GlobalParam.Instance.IsEnableRePrintingRecord)
            {
                // A null AuditStatus counts as not audited. Any unaudited record blocks the whole
                // batch and shows a tip.
                bool existNotAudit = crList.Any(t => !t.AuditStatus.GetValueOrDefault());
                if (existNotAudit)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRINTRECORDINFORMATION"));
                    return false;
                }
                else
                    return PermissionHelper.RepeatPrintRecord(crList.Any(t => t.DataPrinted.GetValueOrDefault()), owner);
            }
            else
                return true;
        }
        /// <summary>
        /// 保存校验记录日志
        /// </summary>
        /// <param Name="record"></param>
        /// <param Name="opResxName">操作名称的Resx字符串标志LANG_MODULE_DATACENTER_OPERATION_COMMITAUDIT</param>
        public static void AddCalRecordLog(CalibrationRecord record, string opResxName)
        {
            // Nothing is logged unless IsRecordSystemLog is on.
            if (GlobalParam.Instance.IsRecordSystemLog)//需要记录日志到服务器
            {
                string obj = opResxName;
                // This writes the current UUT type's ResxName back into the record's UUTInfo
                // before it is localized, so the record object is changed as a side effect.
                record.UUTInfo.UUTType.ResxName = record.UUTConfiguration.CurrentUUTType.ResxName;
                DomainModel.SystemLog log = new DomainModel.SystemLog();
                string cat = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                string specObj = LanguageHelper.Instance.GetString(record.UUTInfo.UUTType.ResxName);
                string op = LanguageHelper.Instance.GetString(obj);
                List<string> specInfo = new List<string>();
                specInfo.Add(record.CalibrationInfo.RecordNo);
                List<string> specNo = new List<string>();
                specNo.Add(record.RecordID);
                // One log entry: the category is the localized data-center module name, the object
                // the localized UUT type and the operation the localized opResxName, with the
                // record number and ID as its detail lists.
                log = SystemLog.CreateLog(cat, specObj, op, specInfo, new List<string>(), specNo);
                SystemLogDAO dao = new SystemLogDAO();
                dao.AddLog(log);
            }
        }
        public static void AddCalRecordLog(IEnumerable<CalibrationRecord> records, string opResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)//需要记录日志到服务器
            {
                List<DomainModel.SystemLog> logs = new List<DomainModel.SystemLog>();
                string obj = opResxName;
                DomainModel.SystemLog log = new DomainModel.SystemLog();
                string cat = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                string op = LanguageHelper.Instance.GetString(obj);

                List<string> specInfo = new List<string>();
                List<string> specNo = new List<string>();
                List<string> specObjList = new List<string>();
                // Each record adds its number and ID and has its UUT type ResxName overwritten as
                // in the single overload; localized UUT names are kept once each, in first-seen
                // order.
                foreach (CalibrationRecord record in records)
                {
                    record.UUTInfo.UUTType.ResxName = record.UUTConfiguration.CurrentUUTType.ResxName;
                    specInfo.Add(record.CalibrationInfo.RecordNo);
                    specNo.Add(record.RecordID);
                    string uut = LanguageHelper.Instance.GetString(record.UUTInfo.UUTType.ResxName);
                    if (!specObjList.Contains(uut))
                    {
                        specObjList.Add(uut);
                    }
                }
                // All records go into a single log entry whose object is the distinct UUT names
                // joined by commas, e.g. two records of type A and one of type B give "A,B".
                log = SystemLog.CreateLog(cat, string.Join(",", specObjList), op, specInfo, new List<string>(), specNo);
                logs.Add(log);
                SystemLogDAO dao = new SystemLogDAO();
                dao.AddLog(logs);
            }
        }
        public static void AddCalRecordLog(CalibrationDataView record, string opResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)//需要记录日志到服务器
            {
                string obj = opResxName;
                DomainModel.SystemLog log = new DomainModel.SystemLog();
                string cat = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                // For a view, the object is the UUT type name from UUTTypeHelper, looked up by the
                // view's UUTTypeID, and the detail lists carry DataNumber and DataID.
                string specObj = UUTTypeHelper.GetUUTType((int)record.UUTTypeID).Name;
                string op = LanguageHelper.Instance.GetString(obj);
                List<string> specInfo = new List<string>();
                specInfo.Add(record.DataNumber);
                List<string> specNo = new List<string>();
                specNo.Add(record.DataID);
                log = SystemLog.CreateLog(cat, specObj, op, specInfo, new List<string>(), specNo);
                SystemLogDAO dao = new SystemLogDAO();
                dao.AddLog(log);
            }
        }
        public static void AddCalRecordLog(IEnumerable<CalibrationDataView> records, string opResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)//需要记录日志到服务器
            {

                string obj = opResxName;
                DomainModel.SystemLog log = new DomainModel.SystemLog();
                string cat = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                // The object name comes from the first view's UUT type only, so the sequence must
                // hold at least one view; mixed types are logged under the first one.
                string specObj = UUTTypeHelper.GetUUTType((int)records.ToList()[0].UUTTypeID).Name;
                string op = LanguageHelper.Instance.GetString(obj);
                List<string> specInfo = new List<string>();
                List<string> specNo = new List<string>();
                foreach (CalibrationDataView record in records)
                {
                    specInfo.Add(record.DataNumber);
                    specNo.Add(record.DataID);
                }
                log = SystemLog.CreateLog(cat, specObj, op, specInfo, new List<string>(), specNo);
                SystemLogDAO dao = new SystemLogDAO();
                dao.AddLog(log);

            }
        }
        public static void AddCalRecordLog(string recordID, string opResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)//需要记录日志到服务器
            {
                // The view is looked up by ID; an unknown ID logs nothing.
                CalibrationDataView record = CalibrationDataViewDAO.GetViewDataByDataID(recordID);
                if (record != null)
                {
                    AddCalRecordLog(record, opResxName);
                }
            }
        }
        public static void AddCalRecordLog(IEnumerable<string> recordsID, string opResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                ObservableCollection<CalibrationDataView> records = CalibrationDataViewDAO.GetViewDataByDataID(recordsID.ToList());
                // An empty lookup result is skipped here, which also meets the non-empty
                // precondition of the view-list overload.
                if (records != null && records.Count() > 0)
                {
                    // ToList() makes overload resolution pick the IEnumerable<CalibrationDataView>
                    // overload.
                    AddCalRecordLog(records.ToList(), opResxName);
                }
            }
        }


        /// <summary>
        /// Builds the relative backup folder: the given base, then a first level from
        /// RecordFolderModeOne and an optional second one from RecordFolderModeTwo. Each value
        /// comes from the view when one is given, otherwise from the record.
        /// </summary>
        public static string GetRecordUploadPath(string uploadPath, CalibrationDataView cdv, CalibrationRecord record)
        {
            string localuploadPath = uploadPath;
            string strFolder = string.Empty;
            string caldataNumber = "";
            if (cdv != null)
                caldataNumber = cdv.DataNumber;
            else if (record != null)
                caldataNumber = record.CalibrationInfo.RecordNo;
            string customer = "";
            if (cdv != null)
                customer = cdv.Customer;
            else if (record != null)
                customer = record.UUTInfo.Customer;
            // The date defaults to now and is replaced by the view's or record's calibration date
            // when either is supplied.
            DateTime? date = DateTime.Now;
            if (cdv != null)
                date = cdv.CalDate;
            else if (record != null)
                date = record.CalibrationInfo.CalibrationDate;
            string factoryNo = "";
            if (cdv != null)
                factoryNo = cdv.UUTFactoryNo;
            else if (record != null)
                factoryNo = record.UUTInfo.FactoryNo;
            string sampleNo = "";
            if (cdv != null)
                sampleNo = cdv.UUTSampleNo;
            else if (record != null)
                sampleNo = record.UUTInfo.SampleNo;
            string customNo = "";
            if (cdv != null)
                customNo = cdv.UUTCustomNo;
            else if (record != null)
                customNo = record.UUTInfo.ConsignationNo;
            string reserveNo1 = "";
            if (cdv != null)
                reserveNo1 = cdv.ReserveNoOne;
            else if (record != null)
                reserveNo1 = record.UUTInfo.ReserveNoOne;
            string reserveNo2 = "";
            if (cdv != null)
                reserveNo2 = cdv.ReserveNoTwo;
            else if (record != null)
                reserveNo2 = record.UUTInfo.ReserveNoTwo;
            int uuttypeid = 0;
            if (cdv != null)
                uuttypeid = (int)cdv.UUTTypeID;
            else if (record != null)
                uuttypeid = record.UUTInfo.UUTType.UUTTypeID;

            // Modes: 1 is year\month\day and 2 is year\month, both unpadded, so month 3 gives "3";
            // 3 is the UUT type name; 4 to 9 use a single field; 10 to 15 join two fields with
            // "_". An empty field is replaced by its placeholder name, e.g. mode 10 with factory
            // number F1 and no sample number gives "F1_SampleNo".
            if (GlobalParam.Instance.RecordFolderModeOne == 1)
                strFolder = Path.Combine(date.Value.Year.ToString(),
                    date.Value.Month.ToString(),
                    date.Value.Day.ToString());
            else if (GlobalParam.Instance.RecordFolderModeOne == 2)
                strFolder = Path.Combine(date.Value.Year.ToString(),
                     date.Value.Month.ToString());
            else if (GlobalParam.Instance.RecordFolderModeOne == 3)
                strFolder = UUTTypeHelper.GetUUTType(uuttypeid).Name;
            else if (GlobalParam.Instance.RecordFolderModeOne == 4)
                strFolder = string.IsNullOrEmpty(customer) ? "Customer" : customer;
            else if (GlobalParam.Instance.RecordFolderModeOne == 5)
                strFolder = string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo;
            else if (GlobalParam.Instance.RecordFolderModeOne == 6)
                strFolder = string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo;
            else if (GlobalParam.Instance.RecordFolderModeOne == 7)
                strFolder = string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo;
            else if (GlobalParam.Instance.RecordFolderModeOne == 8)
                strFolder = string.IsNullOrEmpty(reserveNo1) ? "ReserveNo1" : reserveNo1;
            else if (GlobalParam.Instance.RecordFolderModeOne == 9)
                strFolder = string.IsNullOrEmpty(reserveNo2) ? "ReserveNo2" : reserveNo2;
            else if (GlobalParam.Instance.RecordFolderModeOne == 10)
                strFolder = (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo) + "_" + (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 11)
                strFolder = (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo) + "_" + (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 12)
                strFolder = (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo) + "_" + (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 13)
                strFolder = (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo) + "_" + (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 14)
                strFolder = (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo) + "_" + (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 15)
                strFolder = (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo) + "_" + (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo);

            // Modes 1 and 2 hold nested folders built by Path.Combine and are kept out of
            // ReplaceInvalidChar; every other value goes through it with "-" as the replacement.
            if (GlobalParam.Instance.RecordFolderModeOne != 1 && GlobalParam.Instance.RecordFolderModeOne != 2)
                strFolder = strFolder.ReplaceInvalidChar("-");
            // With no matching first mode, strFolder stays empty, and Path.Combine with an empty
            // second part returns the base unchanged.
            localuploadPath = Path.Combine(localuploadPath, strFolder);

            // The second level is chosen from the same mode table, using RecordFolderModeTwo.
            strFolder = string.Empty;
            if (GlobalParam.Instance.RecordFolderModeTwo == 1)
                strFolder = Path.Combine(date.Value.Year.ToString(),
                    date.Value.Month.ToString(),
                    date.Value.Day.ToString());
            else if (GlobalParam.Instance.RecordFolderModeTwo == 2)
                strFolder = Path.Combine(date.Value.Year.ToString(),
                     date.Value.Month.ToString());
            else if (GlobalParam.Instance.RecordFolderModeTwo == 3)
                strFolder = UUTTypeHelper.GetUUTType(uuttypeid).Name;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 4)
                strFolder = string.IsNullOrEmpty(customer) ? "Customer" : customer;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 5)
                strFolder = string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 6)
                strFolder = string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 7)
                strFolder = string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 8)
                strFolder = string.IsNullOrEmpty(reserveNo1) ? "ReserveNo1" : reserveNo1;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 9)
                strFolder = string.IsNullOrEmpty(reserveNo2) ? "ReserveNo2" : reserveNo2;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 10)
                strFolder = (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo) + "_" + (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 11)
                strFolder = (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo) + "_" + (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 12)
                strFolder = (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo) + "_" + (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 13)
                strFolder = (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo) + "_" + (string.IsNullOrEmpty(factoryNo) ? "FactoryNo" : factoryNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 14)
                strFolder = (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo) + "_" + (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 15)
                strFolder = (string.IsNullOrEmpty(customNo) ? "CustomNo" : customNo) + "_" + (string.IsNullOrEmpty(sampleNo) ? "SampleNo" : sampleNo);
            if (GlobalParam.Instance.RecordFolderModeTwo != 1 && GlobalParam.Instance.RecordFolderModeTwo != 2)
                strFolder = strFolder.ReplaceInvalidChar("-");
            // The second level is appended only when it is non-empty, e.g. base "Record", mode one
            // 2 and mode two 5 with factory number F1 give Record\<year>\<month>\F1.
            if (!string.IsNullOrEmpty(strFolder))
                localuploadPath = Path.Combine(localuploadPath, strFolder);
            return localuploadPath;
        }

        
        /// <summary>
        /// 根据不同的备份模式来命名不同的文件名
        /// </summary>
        /// <returns></returns>
        public static string BuildRecordFileName(string certType, CalibrationDataView cdv, CalibrationRecord record, bool isBackup, string fileExtension)
        {
            // An unknown certType falls back to the Record sheet for the naming rule, but the
            // folder below still uses certType as given.
            SheetType st = SheetType.Convert(certType);
            if (st.ID == SheetType.Unknown.ID)
                st = SheetType.Record;
            string fileName = CertificateFileHelper.BuildCertificateFileNameBySettings(st, record);
            fileName += fileExtension;
            // Files go under Temps\<certType>, created if missing, so two records whose settings
            // give the same name share one path.
            string fileFolder = Path.Combine(Cal2FileSystem.Instance.TempsPath, certType);
            if (!Directory.Exists(fileFolder))
                Directory.CreateDirectory(fileFolder);
            string fullFileName = Path.Combine(fileFolder, fileName);
            return fullFileName;
        }
        public static string BuildRecordFileName(UncertaintyEvaluationRecord record, string fileExtension)
        {
            // The name joins DataNo, the evaluation date as yyyyMMdd, the calibration item type ID
            // and the set point with "_". E.g. DataNo U7, type ID 3 and set point 10 give
            // U7_<yyyyMMdd>_3_10 plus the extension.
            string fileName = string.Format("{0}_{1}_{2}_{3}", record.DataNo, record.EvaluationDate.ToString("yyyyMMdd"), record.EvaluationData.SelectedSetPointData.EvaluationModel.CalItemType.ID, record.EvaluationData.SelectedSetPointData.SetPoint);
            fileName += fileExtension;
            // Uncertainty reports share the temp folder used for record reports.
            string fileFolder = Path.Combine(Cal2FileSystem.Instance.TempsPath, SheetType.Record.Name);
            if (!Directory.Exists(fileFolder))
                Directory.CreateDirectory(fileFolder);
            string fullFileName = Path.Combine(fileFolder, fileName);
            return fullFileName;
        }
    }
}
