/*
 * Builds, uploads and downloads calibration certificate and record files. UploadCertificateFile
 * exports certificates through ExportCertificateWithConfigTemplate and can convert each one to
 * PDF. It then sends each file to a file-service server or an SMB share, as chosen by GlobalParam,
 * and writes the resulting backup path back to both the Certificate and its CertificateDataView
 * before saving. DownloadCertificateFile reverses that path into a local temp copy. The
 * GenerateExcel overloads all end in the list-of-Certificate version, which writes one report per
 * certificate under TempsPath, named by BuildCertFileName or BuildRecordFileName from the
 * configured prefix, serial-number fields and suffix. GetCertificateExcelData instead returns the
 * report as bytes, optionally GZip-compressed.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using Aspose.Cells;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.ServiceRef;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Business.ExportFileName;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using CalroLix;
using FileServiceReference = Cal2.ServiceRef.FileServiceReference;
using FileSysHelper = Cal2.Util.FileSysHelper;

#endregion

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// Returns the number of files uploaded. It returns 0 when nothing was uploaded or the
        /// database update failed, and -1 when export fails, the SMB share cannot be connected or
        /// any exception escapes. The loop reads certList[i] and cdvList[i] together, so both lists
        /// must hold the same certificates in the same order.
        /// </summary>
        public int UploadCertificateFile(ObservableCollection<CertificateDataView> cdvList,CertificateExportConfigViewModel certificateExportConfig)
        {
            try
            {
                // Reloads the certificate backup settings so that the server type, SMB credentials
                // and format index read below reflect stored values.
                GlobalParamDAO.LoadCertUpdateSettings();
                ObservableCollection<Certificate> certList = null;

                // Without an export config, the certificates are loaded for the given data views.
                // With one, the config's exporting list is copied into a new collection.
                if (certificateExportConfig == null)
                {
                    certList = CertificateDAO.GetCertificateByCertificateDataViewList(cdvList);
                }
                else
                {
                    certList = new ObservableCollection<Certificate>(certificateExportConfig.ExportingCertificateList);
                }

                // 匯出要上傳的證書
                if (!ExportCertificateWithConfigTemplate(certList, ExcelOperationType.Backup, certificateExportConfig))
                {
                    // An export failure aborts before anything is uploaded.
                    return -1;
                }

                var updateCdvList = new ObservableCollection<CertificateDataView>();

                FileServiceHelper fileService = null;
                // The server type picks the transport. ACalServer builds a FileServiceHelper on
                // either the default server URI or the custom address, and SMB connects to the
                // share first. Any other type leaves fileService null, and neither upload branch
                // below runs, so nothing is counted and the method returns 0.
                if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                {
                    if (!GlobalParam.Instance.IsCustomCertificateServer)
                        fileService = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                    else
                        fileService = new FileServiceHelper(GlobalParam.Instance.CustomCertificateServerAddress);
                }
                else if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.SMB.TypeID)
                {
                    if (!NetworkFileShare.Connect(
                        GlobalParam.Instance.CertificateBackupSMBAddress,
                        GlobalParam.Instance.CertificateBackupSMBUserID,
                        GlobalParam.Instance.CertificateBackupSMBPassword))
                    {
                        // The logged exception carries the share address and user id, not the
                        // password.
                        Cal2Logger.Instance.Exception(new UnauthorizedAccessException(GlobalParam.Instance.CertificateBackupSMBAddress + "," + GlobalParam.Instance.CertificateBackupSMBUserID));
                        return -1;
                    }
                }

                // certFileList mirrors certList by index, so certList[i] below is the certificate
                // whose file is certFileList[i].
                var certFileList = new List<string>();
                certFileList.AddRange(certList.Select(t => t.CertBackupPath));
                // All is used as a foreach here: the lambda always returns true, so every data
                // view is visited. Each data view needs a certificate with the same CertID in
                // certList, because the lookup result is dereferenced directly; otherwise the
                // outer catch returns -1.
                cdvList.All(cdv =>
                    {
                        // 顯示的路徑是對應證書的備份路徑。
                        cdv.CertificateFilePath = certList.FirstOrDefault(t => t.CertID == cdv.CertID).CertBackupPath;
                        return true;
                    });

                var uploadedCnt = 0;
                for (var i = 0; i < certFileList.Count; i++)
                {
                    // Certificates with no backup path after export are skipped and are not
                    // counted.
                    if (string.IsNullOrEmpty(certFileList[i]))
                    {
                        continue;
                    }

                    // strTo is the file actually sent: the exported file, or the converted PDF
                    // when the PDF format is selected.
                    var strTo = certFileList[i];

                    // Delete an existing cert in pdf format if it exists.
                    var strToPdf = Path.ChangeExtension(certFileList[i], ".pdf");
                    if (File.Exists(strToPdf))
                    {
                        File.Delete(strToPdf);
                    }

                    // When CertificateBackupFormatIndex is 1 the exported file is converted, and
                    // the path ConvertToPDF leaves in strToPdf through the ref parameter becomes
                    // the upload source.
                    if (GlobalParam.Instance.CertificateBackupFormatIndex == 1)
                    {
                        OfficeHelper.ConvertToPDF(certFileList[i], ref strToPdf);
                        strTo = strToPdf;
                    }

                    // The relative remote folder comes from the localized certificate label and
                    // the certificate. Both transports use the same relative folder, so stored
                    // paths look alike for either server type.
                    var dataSavePath = GetCertUploadPath(
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTIFICATE"),
                        certList[i]);
                    var fileNameTo = Path.GetFileName(strTo);
                    // Becomes true only when the server reports OK or the SMB copy completes. It
                    // gates the count, the upload date and status, and the database update.
                    var replacedConfiguredPath = false;
                    FileServiceReference.FileUploadResult result;
                    if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                    {
                        result = fileService.UploadFile(
                                    GlobalParam.Instance.SessionID,
                                    strTo,
                                    fileNameTo,
                                    dataSavePath);

                        Certificate itCertificate = certList[i];
                        // The returned FilePath is written to both the certificate and the data
                        // view before Status is checked, so both take it whatever the status.
                        cdvList[i].CertBackupPath = itCertificate.CertBackupPath = result.FilePath;
                        replacedConfiguredPath = result.Status == FileServiceReference.CoreServiceResponseStatus.OK;
                    }
                    else if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.SMB.TypeID)
                    {
                        // The SMB target folder is the share address combined with the relative
                        // save path, and it is created if missing.
                        var fileSaveFolder = Path.Combine(GlobalParam.Instance.CertificateBackupSMBAddress, dataSavePath);
                        try
                        {
                            if (!Directory.Exists(fileSaveFolder))
                                Directory.CreateDirectory(fileSaveFolder);

                            // The target name goes through FileSysHelper.ChangeConflictFileName
                            // before the copy. The stored backup path is relative to the share
                            // (save folder plus the final file name); DownloadCertificateFile
                            // later prepends the share address to it.
                            var filePathFrom = FileSysHelper.ChangeConflictFileName(Path.Combine(fileSaveFolder, fileNameTo));
                            File.Copy(strTo, filePathFrom, true);
                            Certificate itCertificate = certList[i];
                            cdvList[i].CertBackupPath = itCertificate.CertBackupPath = Path.Combine(dataSavePath, Path.GetFileName(filePathFrom));
                            replacedConfiguredPath = true;
                        }
                        catch (Exception ex)
                        {
                            // A failure on one file is logged and the loop continues. That
                            // certificate stays uncounted and is not added to the update list.
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }

                    if (replacedConfiguredPath)
                    {
                        uploadedCnt++;

                        if (!UserPluginProfile.EnabledUploadCertificate)
                        {
                            // 如果不啟用自動化，直接更新為mark為己上傳證書檔
                            // 否則，在WSDataSyncProxy中上傳成功後，會更新狀態
                            certList[i].CertUploadDate = cdvList[i].UploadDate = DateTime.Now;
                            certList[i].CertDataSyncStatus = cdvList[i].UploadStatus = true;
                        }

                        // Only successfully uploaded data views are passed to the database update.
                        updateCdvList.Add(cdvList[i]);
                    }
                }

                // Returns uploadedCnt only when something was uploaded and
                // UpdateUploadCertFileInfo succeeds. For example, if two of three files upload and
                // the update succeeds the result is 2; if the update fails the result is 0.
                if (updateCdvList.Count > 0)
                    if (CertificateDataViewDAO.UpdateUploadCertFileInfo(updateCdvList, UserPluginProfile.EnabledUploadCertificate))

                        return uploadedCnt;

                return 0;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return -1;
            }
        }

        public static bool DownloadCertificateFile(CertificateDataView calDataView, ref string localFile)
        {
            if (string.IsNullOrEmpty(calDataView.CertBackupPath))
                return false;

            try
            {
                // The stored path is split for the file service: "Certificate\A\x.pdf" gives
                // fileName "x.pdf" and remote folder "Certificate\A". The SMB branch uses the
                // whole stored path instead.
                var fileName = Path.GetFileName(calDataView.CertBackupPath);
                var remoteFilePath = Path.GetDirectoryName(calDataView.CertBackupPath);
                localFile = string.Format(@"{0}\CertBackup\{1}", Cal2FileSystem.Instance.TempsPath, fileName);
                var dir = Path.GetDirectoryName(localFile);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                // Any earlier local copy with the same name is removed before the transfer.
                if (File.Exists(localFile))
                    FileSysHelper.DeleteFile(localFile);

                // Settings are reloaded so the transport matches the one used when uploading.
                GlobalParamDAO.LoadCertUpdateSettings();

                FileServiceHelper fileService = null;
                if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                {
                    if (!GlobalParam.Instance.IsCustomCertificateServer)
                        fileService = new FileServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                    else
                        fileService = new FileServiceHelper(GlobalParam.Instance.CustomCertificateServerAddress);
                }
                else if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.SMB.TypeID)
                {
                    if (!NetworkFileShare.Connect(
                         GlobalParam.Instance.CertificateBackupSMBAddress,
                         GlobalParam.Instance.CertificateBackupSMBUserID,
                         GlobalParam.Instance.CertificateBackupSMBPassword))
                    {
                        Cal2Logger.Instance.Exception(new UnauthorizedAccessException(GlobalParam.Instance.CertificateBackupSMBAddress + "," + GlobalParam.Instance.CertificateBackupSMBUserID));
                        return false;
                    }
                }

                if (!Directory.Exists(Cal2FileSystem.Instance.TempsPath))
                {
                    Directory.CreateDirectory(Cal2FileSystem.Instance.TempsPath);
                }

                if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.ACalServer.TypeID)
                {
                    var result = fileService.DownLoadFile(GlobalParam.Instance.SessionID, fileName, remoteFilePath, localFile);
                    // Success is decided only by the service's OK status.
                    return result == FileServiceReference.CoreServiceResponseStatus.OK;
                }
                else if (GlobalParam.Instance.CertificateBackupServerType == DocumentBackupServerType.SMB.TypeID)
                {
                    // The stored relative path is joined to the share address; a missing file
                    // returns false without copying.
                    var smbFilePath = Path.Combine(GlobalParam.Instance.CertificateBackupSMBAddress, calDataView.CertBackupPath);
                    if (!File.Exists(smbFilePath))
                        return false;

                    File.Copy(smbFilePath, localFile, true);
                    return true;
                }
                // An unknown server type downloads nothing.
                return false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the certificate by CertID and delegates. Returns an empty string when no
        /// certificate is found or no file was produced.
        /// </summary>
        public string GenerateExcel(string certType, CertificateDataView certDataView)
        {
            var cert = CertificateDAO.GetCertificate(certDataView.CertID);
            if (cert == null)
                return string.Empty;

            return GenerateExcel(certType, cert);
        }

        public string GenerateExcel(string certType, Certificate cert)
        {
            // The list is null when generation threw and empty when it stopped on an outdated
            // template; both give "".
            var path = GenerateExcel(certType, new ObservableCollection<Certificate>() { cert });
            if (path == null || path.Count == 0)
                return "";

            return path[0];
        }

        /// <summary>
        /// Writes one report file per certificate and returns their paths in input order. A
        /// certificate without a report adds "" so positions still line up. An outdated template
        /// stops the batch and returns the paths made so far, and any exception returns null.
        /// </summary>
        public List<string> GenerateExcel(string certType, ObservableCollection<Certificate> certList)
        {
            var pathList = new List<string>();
            try
            {
                foreach (var cert in certList)
                {
                    var report = CreateNPOIReport(certType, cert);
                    if (report == null)
                    {
                        pathList.Add("");
                        continue;
                    }
                    else
                    {
                        //如果有低版本的模板，那么輸出報告或者證書需要提示使用者這個是低版本模板有問題的。
                        if (CertificateFileHelper.IsUserTemplateVersionTooLow(report, cert))
                        {
                            // The whole batch stops at the first outdated template. The message
                            // box was already shown inside IsUserTemplateVersionTooLow, so it
                            // appears once.
                            return pathList;
                        }
                    }

                    if (!Directory.Exists(Cal2FileSystem.Instance.TempsPath))
                        Directory.CreateDirectory(Cal2FileSystem.Instance.TempsPath);

                    var filePath = string.Empty;
                    // certType selects both the naming rule and the temp subfolder the file goes
                    // into.
                    if (certType == SheetType.Certificate.Name)
                        filePath = BuildCertFileName(certType, cert, report.Extension);
                    else if (certType == SheetType.Record.Name)
                        filePath = BuildRecordFileName(certType, cert, report.Extension);

                    // Clears the read-only flag so a file left by an earlier export with the same
                    // name can be overwritten.
                    if (File.Exists(filePath))
                        FileSysHelper.RemoveFileReadOnly(filePath);

                    report.WriteToFile(filePath);                    
                    // The watermark is applied to the saved file, after the report has been
                    // written.
                    AsposeHelper.AddWaterMark(filePath);                    
                    pathList.Add(filePath);
                }
                return pathList;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Builds a certificate from the record and returns its report as bytes without touching
        /// disk. Returns null when the certificate or report cannot be created, or when an
        /// exception occurs before the bytes are read.
        /// </summary>
        public static byte[] GetCertificateExcelData(CalibrationRecord record, bool ExcelDataCompressionToZIP = false)
        {
            var cert = CreateCertificate(record);
            CertificateFileHelper helper = new CertificateFileHelper();

            byte[] certData = null;
            if (cert == null)
                return null;
            try
            {
                ExcelBuilderAdapter report = helper.CreateNPOIReport(SheetType.Certificate.Name, cert);
                if (report == null)
                    return null;

                using (var stream = new MemoryStream())
                {
                    report.Write(stream);
                    certData = stream.ToArray();
                }

                // Compression uses GZipStream, so the returned bytes are in GZip format.
                if (ExcelDataCompressionToZIP)
                {
                    using (MemoryStream sourceStream = new MemoryStream())
                    {
                        // Create a compression stream
                        using (GZipStream compressionStream = new GZipStream(sourceStream, CompressionMode.Compress))
                        {
                            compressionStream.Write(certData, 0, certData.Length);
                            // Closing the GZip stream flushes the last compressed block and the
                            // footer before reading. MemoryStream.ToArray still works after the
                            // wrapped stream is closed.
                            compressionStream.Close();
                            certData = sourceStream.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            return certData;
        }

        /// <summary>
        /// Only ISO17025 certificates are checked. Their template counts as too old when none of
        /// its "Initial" function arguments has the function code "Version". In that case an
        /// information box is shown and true is returned. A null report or certificate returns
        /// false; otherwise cert.CalRecord.UUTConfiguration must be non-null.
        /// </summary>
        public static bool IsUserTemplateVersionTooLow(ExcelBuilderAdapter report, Certificate cert)
        {
            if (report != null && cert != null)
            {
                if (cert.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    var initialArgsList = InitialFunctionHelper.GetAllInitialFunctionArgs(report, @"Initial");
                    bool hasVersionInfo = initialArgsList.Any(a => a.FunctionCode == @"Version");
                    if (!hasVersionInfo)
                    {
                        ACalMessageBox.ShowInfo(
                           LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                           LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_TEMPLATEVERSIONOUTDATEERROR")
                        );
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the certificates for the data views and defers to the list overload.
        /// </summary>
        public List<string> GenerateExcel(string certType, ObservableCollection<CertificateDataView> cdvList)
        {
            var certList = CertificateDAO.GetCertificateByCertificateDataViewList(cdvList);
            return GenerateExcel(certType, certList);
        }

        /// <summary>
        /// 根據證書導出檔案參數生成證書檔案名稱
        /// </summary>
        /// <param name="exportType"></param>
        /// <param name="calibrationRecord"></param>
        /// <returns></returns>
        public static string BuildCertificateFileNameBySettings(SheetType exportType, CalibrationRecord calibrationRecord)
        {
            // The record field set is the default; a certificate export uses the certificate
            // subclass, which the later casts to ExportFileNameFieldsCertificate rely on.
            var fileNameFields = new ExportFileNameFieldsCalibrationRecord();
            if (exportType.ID == SheetType.Certificate.ID)//匯出證書
                fileNameFields = new ExportFileNameFieldsCertificate();

            // These defaults apply unless the per-type separator or date-format setting is
            // non-empty.
            string fileNameFieldSeparator = "_";
            string fileNameDateTimeFomatString = "yyyyMMddHHmmss";
            if (exportType.ID == SheetType.Record.ID)//匯出紀錄表
            {
                if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameFieldSeparator))
                {
                    fileNameFieldSeparator = GlobalParam.Instance.RecordFileNameFieldSeparator;
                }

                if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameDateTimeFormatString))
                {
                    fileNameDateTimeFomatString = GlobalParam.Instance.RecordFileNameDateTimeFormatString;
                }

            }
            else if (exportType.ID == SheetType.Certificate.ID)//匯出證書
            {
                if (!string.IsNullOrEmpty(GlobalParam.Instance.CertificateFileNameFieldSeparator))
                {
                    fileNameFieldSeparator = GlobalParam.Instance.CertificateFileNameFieldSeparator;
                }

                if (!string.IsNullOrEmpty(GlobalParam.Instance.CertificateFileNameDateTimeFormatString))
                {
                    fileNameDateTimeFomatString = GlobalParam.Instance.CertificateFileNameDateTimeFormatString;
                }
            }

            if (null != calibrationRecord)
            {
                var uutInfo = calibrationRecord.UUTInfo;
                if (null != uutInfo)
                {
                    fileNameFields.FactoryNo.Value = uutInfo.FactoryNo;
                    fileNameFields.SampleNo.Value = uutInfo.SampleNo;
                    fileNameFields.ConsignationNo.Value = uutInfo.ConsignationNo;
                    fileNameFields.DUTNo.Value = uutInfo.DUTNo;
                    fileNameFields.ReserveNoOne.Value = uutInfo.ReserveNoOne;
                    fileNameFields.ReserveNoTwo.Value = uutInfo.ReserveNoTwo;

                    fileNameFields.DutName.Value = uutInfo.UUTName;
                    fileNameFields.Model.Value = uutInfo.Model;
                    fileNameFields.CustomerName.Value = uutInfo.Customer;
                }


                var calInfo = calibrationRecord.CalibrationInfo;
                if (null != calInfo)
                {

                    if (exportType.ID == SheetType.Record.ID)//匯出紀錄表
                        fileNameFields.CalibrationRecordNumber.Value = calInfo.RecordNo;
                    else if (exportType.ID == SheetType.Certificate.ID)//匯出證書
                        (fileNameFields as ExportFileNameFieldsCertificate).CertificateNumber.Value = calInfo.CertificateNo;

                    // The calibration date uses the chosen format, and the final timestamp
                    // fallback uses the same format.
                    fileNameFields.CalibrationDate.Value = calInfo.CalibrationDate.ToString(fileNameDateTimeFomatString);
                    fileNameFields.CalibrationResult.Value = calInfo.CalibrationResult.Description;

                    // An interval is filled only for cycle calibration. For example, a value of 12
                    // with a date type that prints as "M" gives "12M"; a missing value counts as
                    // 0, and a missing date type adds nothing.
                    bool isCycle = (calInfo.IsCycleCal.HasValue && calInfo.IsCycleCal.Value);
                    var calInterval = calInfo.CalIntervalValue.HasValue ? calInfo.CalIntervalValue.Value : 0;
                    var calIntervalDateType = ((calInfo.CalIntervalDateTypeObject)?.ToString()) ?? string.Empty;
                    fileNameFields.CalInterval.Value = isCycle ? string.Format("{0}{1}", calInterval, calIntervalDateType) : string.Empty;

                    fileNameFields.DueDate.Value = calInfo.DueDate.HasValue ? calInfo.DueDate.Value.ToString(fileNameDateTimeFomatString) : string.Empty;

                    fileNameFields.Verifier.Value = calInfo.Verifier;
                    fileNameFields.Auditor.Value = calInfo.Auditor;
                    fileNameFields.CalFee.Value = calInfo.CalFee;
                    fileNameFields.RestrictedCondition.Value = calInfo.RestrictedCondition;
                }
            }

            // Name parts are collected in order: prefix, serial-number field values, suffix.
            List<string> nameFields = new List<string>();
            if (exportType.ID == SheetType.Record.ID)//匯出紀錄表
            {
                if (!string.IsNullOrWhiteSpace(GlobalParam.Instance.RecordFileNamePrefix))
                    nameFields.Add(GlobalParam.Instance.RecordFileNamePrefix);

                //匯出紀錄生成新規則使用
                List<string> recordSerialNumberList = new List<string>();
                if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameSerialNumberOne))
                    recordSerialNumberList.Add(GlobalParam.Instance.RecordFileNameSerialNumberOne);
                if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameSerialNumberTwo))
                    recordSerialNumberList.Add(GlobalParam.Instance.RecordFileNameSerialNumberTwo);
                if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameSerialNumberThree))
                    recordSerialNumberList.Add(GlobalParam.Instance.RecordFileNameSerialNumberThree);

                foreach (var recordSerialNumber in recordSerialNumberList)
                {
                    ExportFileNameField recordSerialNumberField;
                    // Each configured field name is looked up in the field set, and names that
                    // match no field are skipped. A matched field with a null value still adds an
                    // entry, which string.Join renders as empty, so "CERT", null, "END" gives
                    // "CERT__END".
                    bool isSuccess = fileNameFields.TryGetField(recordSerialNumber, out recordSerialNumberField);

                    if (isSuccess)
                    {
                        var recordSerialNumberFieldStringValue = (recordSerialNumberField.Value)?.ToString();
                        nameFields.Add(recordSerialNumberFieldStringValue);
                    }

                }

                if (!string.IsNullOrWhiteSpace(GlobalParam.Instance.RecordFileNameSuffix))
                    nameFields.Add(GlobalParam.Instance.RecordFileNameSuffix);

                // The fallback, record number then calibration date, applies only when no prefix,
                // serial field or suffix contributed.
                if (nameFields.Count == 0)
                {
                    var v = (fileNameFields.CalibrationRecordNumber.Value)?.ToString();
                    if (!string.IsNullOrWhiteSpace(v))
                        nameFields.Add(v);

                    v = (fileNameFields.CalibrationDate.Value)?.ToString();
                    if (!string.IsNullOrWhiteSpace(v))
                        nameFields.Add(v);
                }
            }
            else if (exportType.ID == SheetType.Certificate.ID)//匯出證書
            {
                if (!string.IsNullOrWhiteSpace(GlobalParam.Instance.CertificateFileNamePrefix))
                    nameFields.Add(GlobalParam.Instance.CertificateFileNamePrefix);

                //匯出証书生成新规则使用
                List<string> certSerialNumberList = new List<string>();
                if (!string.IsNullOrEmpty(GlobalParam.Instance.CertificateFileNameSerialNumberOne))
                    certSerialNumberList.Add(GlobalParam.Instance.CertificateFileNameSerialNumberOne);
                if (!string.IsNullOrEmpty(GlobalParam.Instance.CertificateFileNameSerialNumberTwo))
                    certSerialNumberList.Add(GlobalParam.Instance.CertificateFileNameSerialNumberTwo);
                if (!string.IsNullOrEmpty(GlobalParam.Instance.CertificateFileNameSerialNumberThree))
                    certSerialNumberList.Add(GlobalParam.Instance.CertificateFileNameSerialNumberThree);

                foreach (var certSerialNumber in certSerialNumberList)
                {
                    ExportFileNameField certSerialNumberField;
                    bool isSuccess = fileNameFields.TryGetField(certSerialNumber, out certSerialNumberField);
                    if (isSuccess)
                    {
                        var certSerialNumberFieldStringValue = (certSerialNumberField.Value)?.ToString();
                        nameFields.Add(certSerialNumberFieldStringValue);
                    }
                }

                if (!string.IsNullOrWhiteSpace(GlobalParam.Instance.CertificateFileNameSuffix))
                    nameFields.Add(GlobalParam.Instance.CertificateFileNameSuffix);

                if (nameFields.Count == 0)
                {
                    // This cast matches the certificate field set created at the top for
                    // certificate exports.
                    var v = ((fileNameFields as ExportFileNameFieldsCertificate).CertificateNumber.Value)?.ToString();
                    if (!string.IsNullOrWhiteSpace(v))
                        nameFields.Add(v);

                    v = (fileNameFields.CalibrationDate.Value)?.ToString();
                    if (!string.IsNullOrWhiteSpace(v))
                        nameFields.Add(v);
                }
            }

            // Joins the parts, strips characters invalid in file names, and falls back to the
            // current time when nothing remains.
            string fileName = string.Join(fileNameFieldSeparator, nameFields);
            fileName = FileSysHelper.ReplaceInvalidChar(fileName, string.Empty);
            if (string.IsNullOrEmpty(fileName))
                fileName = DateTime.Now.ToString(fileNameDateTimeFomatString);
            return fileName;
        }

        /// <summary>
        /// Returns TempsPath\&lt;certType&gt;\&lt;configured name&gt;&lt;extension&gt;, creating
        /// the certType subfolder if needed. The name comes from BuildCertificateFileNameBySettings
        /// with certificate settings.
        /// </summary>
        public static string BuildCertFileName(string certType, Certificate cert, string fileExtension)
        {
            var fileName = BuildCertificateFileNameBySettings(SheetType.Certificate, cert.CalRecord);
            var cerName = fileName + fileExtension;

            var certificatesTempsPath = Path.Combine(Cal2FileSystem.Instance.TempsPath, certType);
            if (!Directory.Exists(certificatesTempsPath))
                Directory.CreateDirectory(certificatesTempsPath);

            return Path.Combine(certificatesTempsPath, cerName);
        }

        /// <summary>
        /// Builds the record file path with the same prefix, serial-field, suffix and fallback
        /// steps as the record branch of BuildCertificateFileNameBySettings. It uses "_" and
        /// "yyyyMMddHHmmss" instead of the record separator and date-format settings.
        /// </summary>
        private static string BuildRecordFileName(string certType, Certificate cert, string fileExtension)
        {
            var calibrationRecord = cert.CalRecord;
            var fileNameFields = new ExportFileNameFieldsCalibrationRecord();

            if (null != calibrationRecord)
            {
                var uutInfo = calibrationRecord.UUTInfo;
                if (null != uutInfo)
                {
                    fileNameFields.FactoryNo.Value = uutInfo.FactoryNo;
                    fileNameFields.SampleNo.Value = uutInfo.SampleNo;
                    fileNameFields.ConsignationNo.Value = uutInfo.ConsignationNo;
                    fileNameFields.DUTNo.Value = uutInfo.DUTNo;
                    fileNameFields.ReserveNoOne.Value = uutInfo.ReserveNoOne;
                    fileNameFields.ReserveNoTwo.Value = uutInfo.ReserveNoTwo;

                    fileNameFields.DutName.Value = uutInfo.UUTName;
                    fileNameFields.Model.Value = uutInfo.Model;
                    fileNameFields.CustomerName.Value = uutInfo.Customer;
                }

                var calInfo = calibrationRecord.CalibrationInfo;
                if (null != calInfo)
                {
                    fileNameFields.CalibrationRecordNumber.Value = calInfo.RecordNo;
                    // A fixed format here, so the date part and the timestamp fallback always look
                    // like 20240131143000.
                    fileNameFields.CalibrationDate.Value = calInfo.CalibrationDate.ToString("yyyyMMddHHmmss");
                    fileNameFields.CalibrationResult.Value = calInfo.CalibrationResult.Description;

                    bool isCycle = (calInfo.IsCycleCal.HasValue && calInfo.IsCycleCal.Value);
                    var calInterval = calInfo.CalIntervalValue.HasValue ? calInfo.CalIntervalValue.Value : 0;
                    var calIntervalDateType = ((calInfo.CalIntervalDateTypeObject)?.ToString()) ?? string.Empty;
                    fileNameFields.CalInterval.Value = isCycle ? string.Format("{0}{1}", calInterval, calIntervalDateType) : string.Empty;

                    fileNameFields.DueDate.Value = calInfo.DueDate.HasValue ? calInfo.DueDate.Value.ToString("yyyyMMddHHmmss") : string.Empty;

                    fileNameFields.Verifier.Value = calInfo.Verifier;
                    fileNameFields.Auditor.Value = calInfo.Auditor;
                    fileNameFields.CalFee.Value = calInfo.CalFee;
                    fileNameFields.RestrictedCondition.Value = calInfo.RestrictedCondition;
                }

            }

            List<string> nameFields = new List<string>();
            if (!string.IsNullOrWhiteSpace(GlobalParam.Instance.RecordFileNamePrefix))
                nameFields.Add(GlobalParam.Instance.RecordFileNamePrefix);

            //匯出紀錄生成新規則使用
            List<string> recordSerialNumberList = new List<string>();
            if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameSerialNumberOne))
                recordSerialNumberList.Add(GlobalParam.Instance.RecordFileNameSerialNumberOne);
            if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameSerialNumberTwo))
                recordSerialNumberList.Add(GlobalParam.Instance.RecordFileNameSerialNumberTwo);
            if (!string.IsNullOrEmpty(GlobalParam.Instance.RecordFileNameSerialNumberThree))
                recordSerialNumberList.Add(GlobalParam.Instance.RecordFileNameSerialNumberThree);


            foreach (var recordSerialNumber in recordSerialNumberList)
            {
                ExportFileNameField recordSerialNumberField;
                bool isSuccess = fileNameFields.TryGetField(recordSerialNumber, out recordSerialNumberField);

                if (isSuccess)
                {
                    var recordSerialNumberFieldStringValue = (recordSerialNumberField.Value)?.ToString();
                    nameFields.Add(recordSerialNumberFieldStringValue);
                }
            }

            if (!string.IsNullOrWhiteSpace(GlobalParam.Instance.RecordFileNameSuffix))
                nameFields.Add(GlobalParam.Instance.RecordFileNameSuffix);

            // Falls back to record number then calibration date only when no configured part was
            // added.
            if (nameFields.Count == 0)
            {
                var v = (fileNameFields.CalibrationRecordNumber.Value)?.ToString();
                if (!string.IsNullOrWhiteSpace(v))
                    nameFields.Add(v);

                v = (fileNameFields.CalibrationDate.Value)?.ToString();
                if (!string.IsNullOrWhiteSpace(v))
                    nameFields.Add(v);
            }

            // Always joins with "_", whatever RecordFileNameFieldSeparator holds.
            string fileName = string.Join("_", nameFields);
            fileName = FileSysHelper.ReplaceInvalidChar(fileName, string.Empty);
            if (string.IsNullOrEmpty(fileName))
                fileName = DateTime.Now.ToString("yyyyMMddHHmmss");

            var cerName = fileName + fileExtension;

            // The file goes into a TempsPath subfolder named by certType, created on demand.
            var certificatesTempsPath = Path.Combine(Cal2FileSystem.Instance.TempsPath, certType);
            if (!Directory.Exists(certificatesTempsPath))
                Directory.CreateDirectory(certificatesTempsPath);

            return Path.Combine(certificatesTempsPath, cerName);
        }
    }

}
