/*
 * Stores certificates, reads them back and updates their file and print flags, with each public
 * method opening its own Cal2Context through CreateInstance(false) and disposing it before
 * returning. BuildCertificate copies a record's calibration data into a new CalibrationData row.
 * It then adds a CertificateData row that points to the copy by DataID and to the original by
 * SourceDataID, fills in audit fields and a certificate number, and mirrors them onto the source
 * row. The readers rebuild a Certificate from a CertificateData row and its CalibrationData copy
 * through CalibrationDataDAO.CreateCalibrationRecord. The update methods find each row by CertID
 * and return false at the first missing one without reaching SaveChanges.
 */
namespace Cal2.DataAccess.DataClass
{
    using Cal2.Core;
    using Cal2.Core.Services;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Proxies;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Data.Entity.Validation;
    using System.Linq;
    using System.Windows;

    public partial class CertificateDAO
    {
        /// <summary>
        /// 操作资料库的添加资料记录
        /// </summary>
        public static bool BuildCertificate(Certificate cert)
        {
            // Wraps the single certificate in a one-item list, so it gets the same trial limit,
            // numbering, duplicate prompt and saved-row check as a batch.
            return BuildCertificate(new List<Certificate>() { cert });
        }

        /// <summary>
        /// Every certificate in the list is added to one context and written by a single
        /// SaveChanges at the end. A user abort or a caught validation failure therefore returns
        /// false with none of the batch saved.
        /// </summary>
        public static Boolean BuildCertificate(List<Certificate> certList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The limit is checked once, before the loop, against the certificates already
                // stored; the certificates in this list are not counted.
                if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    int count = context.Certificates.Count();
                    if (count >= ACalProductInfo.CERT_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoCertificateLimitNmubers();
                        return false;
                    }
                }
                foreach (var cert in certList)
                {
                    // cert.CalRecord.SourceCalData must be non-null here. Its DataID becomes the
                    // certificate's SourceDataID and also keys the duplicate search when a CertNo
                    // is preset.
                    string sourceDataID = cert.CalRecord.SourceCalData.DataID;

                    // sourceCalData may be null here. Later lines write to it only when it exists, in
                    // the audit branch and in both numbering branches, so a record whose source
                    // data is gone still gets its certificate.
                    CalibrationData sourceCalData = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(cert.CalRecord.SourceCalData.DataID));
                    // Marks the original calibration data as having a certificate; this is saved
                    // with the rest of the batch.
                    if (sourceCalData != null)
                        sourceCalData.CertGenerated = true;

                    // The certificate gets its own copy of the calibration data under a fresh
                    // DataID. Later edits to the source row then do not change what the
                    // certificate holds, and IsCertificateData tells the copy apart from ordinary
                    // records.
                    CalibrationData newCalData = CalibrationDataDAO.SetCalibrationDataByCalibrationRecord(cert.CalRecord, null);
                    newCalData.DataID = Cal2Guid.NewGuid();
                    newCalData.IsCertificateData = true;
                    context.CalibrationDatas.Add(newCalData);

                    // certData ties the copy (DataID) to the original (SourceDataID). The new
                    // CertID is also written back to cert so the caller's object carries the key
                    // of the stored row.
                    CertificateData certData = new CertificateData();
                    certData.DataID = newCalData.DataID;
                    certData.SourceDataID = sourceDataID;
                    certData.CertID = Cal2Guid.NewGuid();
                    cert.CertID = certData.CertID;

                    // Auto-audit runs only when the approval model is Standard, the copy has no
                    // audit status yet, a verifier is named, and that verifier is not the
                    // logged-in user. Example: with verifier A and login B, B is recorded as
                    // auditor; if A is logged in, nothing is set.
                    if (!GlobalParam.Instance.IsCertIndependentAudit)
                    {
                        //判断是否设置审核流程
                        if (GlobalParam.Instance.ApprovalModel == ApprovalModel.Standard
                            && !newCalData.AuditStatus.HasValue
                            && !string.IsNullOrEmpty(cert.CalRecord.CalibrationInfo.Verifier)
                            && cert.CalRecord.CalibrationInfo.Verifier != GlobalParam.Instance.LoginUser.FullName)
                        {
                            // Each chained assignment keeps the copy and the record's
                            // CalibrationInfo in step, and the source row follows when it exists.
                            newCalData.AuditStatus = cert.CalRecord.CalibrationInfo.AuditStatus = true;
                            if (sourceCalData != null)
                                sourceCalData.AuditStatus = true;
                            //判断是否已经标示已经审核
                            if (string.IsNullOrEmpty(newCalData.Auditor))
                            {
                                // The auditor is filled only when empty, so an auditor already
                                // stored on the copy is kept.
                                cert.CalRecord.CalibrationInfo.Auditor = newCalData.Auditor = GlobalParam.Instance.LoginUser.FullName;
                                if (sourceCalData != null)
                                    sourceCalData.Auditor = newCalData.Auditor;
                            }
                            if (!newCalData.AuditDate.HasValue)
                            {
                                // The audit date is written into CalibrationInfo.VerificationDate
                                // as well as the copy's AuditDate.
                                newCalData.AuditDate = cert.CalRecord.CalibrationInfo.VerificationDate = DateTime.Now;
                                if (sourceCalData != null)
                                    sourceCalData.AuditDate = newCalData.AuditDate;
                            }
                            // ApproveDate is set to now only if it is missing; an existing
                            // approval date stays.
                            if (!cert.CalRecord.CalibrationInfo.ApproveDate.HasValue)
                                cert.CalRecord.CalibrationInfo.ApproveDate = DateTime.Now;
                            // CalInfo is rebuilt after the edits above so that the serialized info
                            // matches the changed fields. Moving this before them would store
                            // stale values.
                            newCalData.CalInfo = cert.CalRecord.CalibrationInfo.BuildInfo();
                            if (sourceCalData != null)
                                sourceCalData.CalInfo = newCalData.CalInfo;
                        }
                    }
                    else
                    {
                        //独立作证书审核开关showGlobalParamConfig
                        newCalData.AuditStatus = cert.CalRecord.CalibrationInfo.AuditStatus = null;
                        // With independent certificate audit, the audit and approval fields are
                        // cleared on both the copy and the record, so every certificate starts
                        // unaudited whatever the record held. The source row is not touched.
                        newCalData.Auditor = cert.CalRecord.CalibrationInfo.Auditor = String.Empty;
                        newCalData.AuditDate = cert.CalRecord.CalibrationInfo.VerificationDate = null;

                        newCalData.ApprovalStatus = cert.CalRecord.CalibrationInfo.ApprovalStatus = null;
                        newCalData.Approver = cert.CalRecord.CalibrationInfo.Approver = string.Empty;
                        newCalData.ApprovalDate = cert.CalRecord.CalibrationInfo.ApproveDate = null;
                        // CalInfo is rebuilt so the cleared fields are also cleared in the
                        // serialized info.
                        newCalData.CalInfo = cert.CalRecord.CalibrationInfo.BuildInfo();
                    }

                    // An empty CertNo means a number is generated here. A preset CertNo skips
                    // generation and goes through the duplicate check in the else branch.
                    if (string.IsNullOrEmpty(cert.CertNo))
                    {
                        //证书编号生成方式？
                        if (!GlobalParam.Instance.IsUseRecordNoAsCertNo)
                        {
                            //按UUT料号分开管理流水号
                            SerialNumber serialNumber = SerialNumberDAO.GetUUTCertNo(newCalData, cert?.CalRecord?.UUTInfo?.UUTName, true);
                            // The serial number is kept per UUT name, with the null-conditional
                            // chain passing null if any link is missing. ITextFunctionAssist
                            // evaluates the serial string against cert to form the final number. A
                            // missing serial or an empty result falls through to the timestamp
                            // fallback.
                            if (serialNumber != null)
                                cert.CertNo = ServiceLocator.Instance.Resolve<ITextFunctionAssist>().Evaluate(cert, serialNumber.CurrentSerialNumberString);
                            if (string.IsNullOrEmpty(cert.CertNo))
                            {
                                // Fallback number: N/A followed by 17 digits of the local time
                                // down to milliseconds (yyyyMMddHHmmssfff).
                                cert.CertNo = "N/A" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                            }

                            // Written back to CalibrationInfo so the BuildInfo call below includes
                            // the number in CalInfo.
                            cert.CalRecord.CalibrationInfo.CertificateNo = cert.CertNo;
                        }
                        else//证书编号使用记录编号
                        {
                            // In record-number mode the certificate reuses RecordNo. An empty
                            // RecordNo gets the same N/A timestamp fallback.
                            if (!String.IsNullOrEmpty(cert.CalRecord.CalibrationInfo.RecordNo))
                                cert.CertNo = cert.CalRecord.CalibrationInfo.CertificateNo = cert.CalRecord.CalibrationInfo.RecordNo;
                            else
                                cert.CertNo = cert.CalRecord.CalibrationInfo.CertificateNo = "N/A" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        }

                        // The number is copied to the certificate row and the copy. CalInfo is
                        // then rebuilt and the source row updated, in that order, so the source
                        // receives the rebuilt info.
                        certData.CertNo = newCalData.CertNo = cert.CertNo;
                        newCalData.CalInfo = cert.CalRecord.CalibrationInfo.BuildInfo();
                        newCalData.UpdateDate = DateTime.Now;
                        newCalData.Operator = GlobalParam.Instance.LoginUserName;
                        CopyCertNoToSource(sourceCalData, newCalData);
                    }
                    else
                    {
                        {
                            // For a preset number, this looks for the most recent certificate, by
                            // BuildDate, built from the same source data with the same CertNo.
                            var lastCertData =
                                context.Certificates.Where(
                                    t =>
                                        t.SourceDataID == sourceDataID &&
                                        t.CertNo == cert.CertNo)
                                    .OrderByDescending(t => t.BuildDate).FirstOrDefault();
                            // If one exists, the user chooses between three buttons. Yes takes a
                            // new serial number. Override returns Cancel, is the default button,
                            // and replaces the old certificate. No aborts the whole batch before
                            // anything is saved.
                            if (lastCertData != null)
                            {
                                //取得操作选项
                                var message = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RECORDHASGENERATECERTIFICATE"), cert.CertNo) + "\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NEWACERTBYTHISRECORD").Replace(@"\r\n", Environment.NewLine);

                                String showMessage = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                System.Collections.Generic.List<ACalMessageBoxButton> btnList = new System.Collections.Generic.List<ACalMessageBoxButton>();
                                ACalMessageBoxButton btnRetry = new ACalMessageBoxButton() { Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), ClickResult = MessageBoxResult.Yes };
                                ACalMessageBoxButton btnIgnore = new ACalMessageBoxButton() { Content = LanguageHelper.Instance.GetString("LANG_MESSAGE_OVERRIDE"), ClickResult = MessageBoxResult.Cancel, IsDefault = true };
                                ACalMessageBoxButton btnAbort = new ACalMessageBoxButton() { Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"), ClickResult = MessageBoxResult.No };
                                btnList.Add(btnRetry);
                                btnList.Add(btnIgnore);
                                btnList.Add(btnAbort);
                                var result = ACalMessageBox.ShowQuestion(showMessage, message, btnList, MessageBoxResult.No);
                                //继续流水号
                                if (result == MessageBoxResult.Yes)
                                {
                                    // In record-number mode Yes changes nothing, so the preset
                                    // CertNo is kept. In serial mode the preset number is also
                                    // kept when no serial is returned.
                                    if (!GlobalParam.Instance.IsUseRecordNoAsCertNo)
                                    {
                                        //按UUT料号分开管理流水号
                                        SerialNumber serialNumber = SerialNumberDAO.GetUUTCertNo(newCalData, cert?.CalRecord?.UUTInfo?.UUTName, true);
                                        if (serialNumber != null)
                                        {
                                            cert.CertNo = ServiceLocator.Instance.Resolve<ITextFunctionAssist>().Evaluate(cert, serialNumber.CurrentSerialNumberString);
                                        }
                                    }
                                }
                                //覆盖旧证书
                                else if (result == MessageBoxResult.Cancel)
                                {
                                    // The old certificate row and its calibration data copy are
                                    // marked for deletion in this context. They are removed by the
                                    // same SaveChanges that adds the new rows.
                                    context.Certificates.Remove(lastCertData);
                                    var cal = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(lastCertData.DataID));
                                    context.CalibrationDatas.Remove(cal);
                                }
                                else//取消操作
                                    return false;
                            }

                            // This runs for every non-cancelled path, including when no duplicate
                            // was found, so a preset CertNo is copied to all three rows, the source
                            // row only when it exists.
                            certData.CertNo = newCalData.CertNo = cert.CertNo;
                            // CalInfo is rebuilt after CertNo is settled, and the copy is stamped
                            // with the time and the logged-in user name.
                            newCalData.CalInfo = cert.CalRecord.CalibrationInfo.BuildInfo();
                            newCalData.UpdateDate = DateTime.Now;
                            newCalData.Operator = GlobalParam.Instance.LoginUserName;
                            CopyCertNoToSource(sourceCalData, newCalData);
                        }
                    }
                    // CertResult and BusinessType must be non-null; DataFormat is optional and
                    // leaves DataFormatID unset when null.
                    certData.CertRemark = cert.CertRemark;
                    certData.CertResult = cert.CertResult.StatusID;
                    certData.BuildOperator = cert.BuildOperator;
                    certData.BuildDate = cert.BuildDate;
                    certData.UpdateDate = cert.UpdateDate;
                    certData.BusinessTypeID = cert.BusinessType.TypeID;
                    if (cert.DataFormat != null)
                        certData.DataFormatID = cert.DataFormat.ID;
                    // The certificate's data XML is stored only when AutoSaveTextCalData is on.
                    if (GlobalParam.Instance.AutoSaveTextCalData)
                        certData.CertDataXml = cert.CertDataXml;
                    context.Certificates.Add(certData);
                }
                try
                {
                    int result = context.SaveChanges();

                    // Each certificate adds at least two rows, the calibration copy and the
                    // certificate. Source updates and removals add to the count, so success needs
                    // at least twice the list size; for example, 3 certificates need a result of 6
                    // or more.
                    return result >= (certList.Count * 2);
                }
                catch (DbEntityValidationException)
                { }
                // Reached after a DbEntityValidationException; any other exception from
                // SaveChanges propagates to the caller.
                return false;
            }
        }

        /// <summary>
        /// Does nothing when the source row is missing. Otherwise it copies number, CalInfo, update
        /// time and operator, so the source shows the certificate just issued.
        /// </summary>
        private static void CopyCertNoToSource(CalibrationData sourceCalData, CalibrationData newCalData)
        {
            if (sourceCalData == null)
                return;
            sourceCalData.CertNo = newCalData.CertNo;
            sourceCalData.CalInfo = newCalData.CalInfo;
            sourceCalData.UpdateDate = newCalData.UpdateDate;
            sourceCalData.Operator = newCalData.Operator;
        }

        /// <summary>
        /// True when any certificate exists for the same source data, business type and data
        /// format. Rows with no DataFormatID never match.
        /// </summary>
        public static bool IsRepeatBuildCertificate(string sourceDataID, BusinessType bizType, Cal2.DomainModel.Calibration.TestData.TestDataType dataFormat)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                int i = context.Certificates.Where(t => t.SourceDataID.Equals(sourceDataID) && t.BusinessTypeID == bizType.TypeID && t.DataFormatID.HasValue && t.DataFormatID.Value == dataFormat.ID).Count();
                return i > 0;
            }
        }

        /// <summary>
        /// Returns null when the certificate row, its calibration data copy, or the rebuilt record
        /// is missing, so a caller cannot tell which step failed.
        /// </summary>
        public static Certificate GetCertificate(string certID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                CertificateData certData = context.Certificates.Where(t => t.CertID.Equals(certID)).FirstOrDefault();
                if (certData == null)
                    return null;
                CalibrationData cd = context.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();
                if (cd == null)
                    return null;
                var calRecord = CalibrationDataDAO.CreateCalibrationRecord(cd);
                if (calRecord == null)
                    return null;
                Certificate cert = new Certificate(certData, calRecord);
                return cert;
            }
        }

        /// <summary>
        /// One entry per input, in input order, with null where any lookup step fails, so positions
        /// line up with cdvList.
        /// </summary>
        public static ObservableCollection<Certificate> GetCertificateByCertificateDataViewList(ObservableCollection<CertificateDataView> cdvList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<Certificate> clist = new ObservableCollection<Certificate>();
                foreach (var cdv in cdvList)
                {
                    CertificateData certData = context.Certificates.Where(t => t.CertID == cdv.CertID).FirstOrDefault();
                    if (certData == null)
                    {
                        clist.Add(null);

                        continue;
                    }
                    CalibrationData cd = context.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();
                    if (cd == null)
                    {
                        clist.Add(null);
                        continue;
                    }

                    var calRecord = CalibrationDataDAO.CreateCalibrationRecord(cd);
                    if (calRecord == null)
                    {
                        clist.Add(null);
                        continue;
                    }
                    Certificate cert = new Certificate(certData, calRecord);
                    clist.Add(cert);
                }

                return clist;
            }
        }

        /// <summary>
        /// Each record maps to its newest certificate by BuildDate among those whose SourceDataID
        /// equals the RecordID, or to null. Dictionary.Add throws if the same record key appears
        /// twice in the list.
        /// </summary>
        public static Dictionary<CalibrationRecord, Certificate> GetLatestCertificateByRecordID(
            ObservableCollection<CalibrationRecord> recordList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                Dictionary<CalibrationRecord, Certificate> clist
                    = new Dictionary<CalibrationRecord, Certificate>();
                foreach (var record in recordList)
                {
                    CertificateData certData = context.Certificates.Where(t => t.SourceDataID.Equals(record.RecordID)).OrderByDescending(t => t.BuildDate).FirstOrDefault();
                    if (certData == null)
                    {
                        clist.Add(record, null);

                        continue;
                    }
                    CalibrationData cd = context.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();
                    if (cd == null)
                    {
                        clist.Add(record, null);
                        continue;
                    }

                    var calRecord = CalibrationDataDAO.CreateCalibrationRecord(cd);
                    if (calRecord == null)
                    {
                        clist.Add(record, null);
                        continue;
                    }
                    Certificate cert = new Certificate(certData, calRecord);
                    clist.Add(record, cert);
                }
                return clist;
            }
        }

        /// <summary>
        /// IDs with no matching row are skipped, so the result can be shorter than the input and
        /// its positions do not line up with it.
        /// </summary>
        public static ObservableCollection<CertificateData> GetCertificateDatasByID(List<string> certIDList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<CertificateData> certList = new ObservableCollection<CertificateData>();
                CertificateData certData = null;
                foreach (var cerid in certIDList)
                {
                    certData = context.Certificates.FirstOrDefault(t => t.CertID.Equals(cerid));
                    if (certData != null)
                        certList.Add(certData);
                }
                return certList;
            }
        }

        /// <summary>
        /// For each row, DbContextExtensions.Update gets the key and the caller's object. The loop
        /// stops with false at the first unknown CertID.
        /// </summary>
        public static bool UpdateCertFileInfo(IEnumerable<CertificateData> certificateDatas)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                foreach (var cdv in certificateDatas)
                {
                    CertificateData certData = context.Certificates.FirstOrDefault(t => t.CertID.Equals(cdv.CertID));
                    if (certData == null)
                        return false;
                    DbContextExtensions.Update(context, certData.CertID, cdv);
                }
                // A single save after the loop, so the rows are written together only when every
                // CertID was found.
                context.SaveChanges();

                return true;
            }
        }

        /// <summary>
        /// When onlyUpdateBackupPath is true, only the backup path is copied. Otherwise the upload
        /// date and sync status are copied as well.
        /// </summary>
        public static bool UpdateUploadCertFileInfo(ObservableCollection<Certificate> cdvList, bool onlyUpdateBackupPath)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                foreach (var cdv in cdvList)
                {
                    CertificateData certData = context.Certificates.FirstOrDefault(t => t.CertID.Equals(cdv.CertID));
                    if (certData == null)
                        return false;
                    certData.CertBackupPath = cdv.CertBackupPath;
                    if (!onlyUpdateBackupPath)
                    {
                        certData.CertUploadDate = cdv.CertUploadDate;
                        certData.CertDataSyncStatus = cdv.CertDataSyncStatus;
                    }
                    DbContextExtensions.Update(context, certData.CertID, certData);
                }
                // Reached only when every certificate in the list was found.
                context.SaveChanges();

                return true;
            }
        }

        /// <summary>
        /// 证书打印标记
        /// </summary>
        public static bool UpdateCertPrintStatus(ObservableCollection<Certificate> cdvList)
        {
            // Sets CertPrinted to true for each certificate. Like the other updates, it returns
            // false at the first unknown CertID without reaching SaveChanges.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                foreach (var cdv in cdvList)
                {
                    CertificateData certData = context.Certificates.FirstOrDefault(t => t.CertID.Equals(cdv.CertID));
                    if (certData == null)
                        return false;
                    certData.CertPrinted = true;
                    DbContextExtensions.Update(context, certData.CertID, certData);
                }
                context.SaveChanges();

                return true;
            }
        }
    }
}
