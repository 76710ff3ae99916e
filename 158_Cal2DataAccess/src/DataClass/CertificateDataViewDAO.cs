/*
 * Reads certificate rows from the CertificateDataViews view under many filter combinations, and
 * writes audit results, remarks, print flags, backup paths and sync status back to the
 * Certificates and CalibrationDatas tables. Each method that works with the database opens its own
 * Cal2Context through Cal2Context.CreateInstance and disposes it before returning, so no context
 * or tracked entity is shared between calls. Most readers load rows into the context, pass the
 * context's Local collection through SetResources to fill the localized configuration name, and
 * return that collection. Writers look rows up by id, change them, and call SaveChanges once at
 * the end, so a writer that returns early leaves every change it staged earlier unsaved.
 * GetCertUploadPath and GetRecordUploadPath build two-level folder paths from grouping modes held
 * in GlobalParam.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using Cal2.Device.Base;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Scanner;
    using Cal2.Wpf.CommonResx.Treeview;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Configuration.Paging;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Util;
    using System.Data.Entity;


    /// <summary>
    /// Holds only static methods and no fields, so all state lives in the per-call contexts and in
    /// the GlobalParam settings read by the query and path methods.
    /// </summary>
    public class CertificateDataViewDAO
    {
        /// <summary>
        /// Loads every view row of the given UUT class and UUT type, newest BuildDate first with
        /// CertNo descending as tie-break, and returns the context's Local collection. Rows are not
        /// filtered by IsDelete here. Load fills Local with the tracked rows, and SetResources sets
        /// each row's binding configuration name before the collection is handed back.
        /// </summary>
        public static ObservableCollection<CertificateDataView> GetData(UUTType uutType)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                 // Load runs the query only to populate the change tracker; the rows are then read
                 // from Local rather than from a returned list.
                 dbContext.CertificateDataViews.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID).OrderByDescending(t => t.BuildDate).ThenByDescending(t => t.CertNo).Load();
                 SetResources(dbContext.CertificateDataViews.Local);
                 return dbContext.CertificateDataViews.Local;

            }
        }

        /// <summary>
        /// Records an audit decision on the certificate's calibration data and, when it has no
        /// audit yet, on the standard record it was built from. Returns false when the certificate,
        /// its certificate-data record or either serialized CalibrationInfo cannot be found or
        /// loaded; in those cases SaveChanges is never reached, so nothing is written, including
        /// the first record's changes when only the standard record's info fails to load. Otherwise
        /// returns true only if SaveChanges reports at least one affected row.
        /// </summary>
        public static bool AuditCertificate(string certID, DateTime auditdate,string auditor, bool pass)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                var cert = dbContext.Certificates.FirstOrDefault(t => t.CertID.Equals(certID));
                if (cert == null)
                    return false;
             
                // Only the record flagged IsCertificateData true that shares the certificate's
                // DataID is audited here; the standard record is found separately below through
                // SourceDataID.
                var record = dbContext.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(cert.DataID) && t.IsCertificateData==true);
                if(record==null)
                    return false;
                // The audit values are written twice: into the serialized info through LoadInfo,
                // the property changes and BuildInfo, and into the record's own AuditDate, Auditor
                // and AuditStatus columns, so that both copies hold the same values.
                var calInfo = CalibrationInfo.LoadInfo(record.CalInfo);
                if (calInfo == null)
                    return false;
                // VerificationDate takes the audit date, the same value that goes to the record's
                // AuditDate column below.
                calInfo.VerificationDate = auditdate;
                calInfo.Auditor = auditor;
                calInfo.AuditStatus = pass;
                record.CalInfo = calInfo.BuildInfo();
                record.AuditDate = auditdate;
                record.Auditor = auditor;
                record.AuditStatus = pass;
                dbContext.Update(record.DataID, record);
                // The standard record is the non-certificate record named by the certificate's
                // SourceDataID. It is optional: when none exists the method goes straight to
                // SaveChanges with only the certificate record changed.
                var standardRecord = dbContext.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(cert.SourceDataID) && t.IsCertificateData == false);
                if (standardRecord != null)
                {
                    var standardCalInfo = CalibrationInfo.LoadInfo(standardRecord.CalInfo);
                    // A standard record whose info cannot be loaded ends the whole call before
                    // saving, so the certificate record's audit staged above is dropped as well.
                    if (standardCalInfo == null)
                        return false;
                    // An existing audit result on the standard record is kept; only a record whose
                    // AuditStatus is still null takes this audit's date, auditor and verdict. For
                    // example, when two certificates come from one standard record, auditing the
                    // first stamps the standard record and auditing the second leaves it
                    // unchanged.
                    if (!standardCalInfo.AuditStatus.HasValue)
                    {
                        standardCalInfo.VerificationDate = auditdate;
                        standardCalInfo.Auditor = auditor;
                        standardCalInfo.AuditStatus = pass;
                        standardRecord.CalInfo = standardCalInfo.BuildInfo();
                        standardRecord.AuditDate = auditdate;
                        standardRecord.Auditor = auditor;
                        standardRecord.AuditStatus = pass;
                        dbContext.Update(standardRecord.DataID, standardRecord);
                    }
                }
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Deletes the certificate row that matches the view's CertID and the CalibrationDatas row
        /// whose DataID is the certificate's DataID, both committed by one SaveChanges. A missing
        /// certificate returns false with nothing removed; a missing calibration row still lets the
        /// certificate be deleted. Returns true only if at least one row was affected.
        /// </summary>
        public static bool Delete(CertificateDataView certDataView)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                var deleteCertData = dbContext.Certificates.FirstOrDefault(t => t.CertID.Equals(certDataView.CertID));
                if (deleteCertData == null)
                    return false;

                dbContext.Certificates.Remove(deleteCertData);
                // Matched on DataID alone, without the IsCertificateData flag that
                // AuditCertificate checks.
                var deleteSourceData = dbContext.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(deleteCertData.DataID));
                if (deleteSourceData != null) dbContext.CalibrationDatas.Remove(deleteSourceData);
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Batch form of Delete: every removal is staged in one context and committed by a single
        /// SaveChanges. If any CertID in the list is not found the method returns false at once,
        /// before saving, so none of the removals staged for earlier items are written. An empty
        /// list reaches SaveChanges with nothing to save and returns false.
        /// </summary>
        public static bool Delete(ObservableCollection<CertificateDataView> certDataViewList)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                foreach (var dataView in certDataViewList)
                {
                    var deleteCertData = dbContext.Certificates.FirstOrDefault(t => t.CertID.Equals(dataView.CertID));
                    if (deleteCertData == null)
                        return false;

                    dbContext.Certificates.Remove(deleteCertData);
                    var deleteSourceData = dbContext.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(deleteCertData.DataID));
                    if (deleteSourceData != null) dbContext.CalibrationDatas.Remove(deleteSourceData);
                }
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Copies each view item's CertRemark to its certificate row and into the Remark of the
        /// serialized CalibrationInfo of the record matched by the item's DataID, stamping
        /// UpdateDate on both. Missing rows are skipped rather than failing the batch, and the
        /// outcome of SaveChanges is not reported to the caller.
        /// </summary>
        public static void UpdateRemark(List<CertificateDataView> cdvList)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                foreach (var cdv in cdvList)
                {
                    var cert = dbContext.Certificates.FirstOrDefault(t => t.CertID.Equals(cdv.CertID));
                    // A missing certificate skips only this item; the loop continues with the rest
                    // of the list.
                    if (cert == null)
                        continue;
                    cert.CertRemark = cdv.CertRemark;
                    cert.UpdateDate = DateTime.Now;
                    var record = dbContext.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(cdv.DataID));
                    // The certificate's remark was already changed above, so it is still saved at
                    // the end even when the calibration record is missing here.
                    if (record == null)
                        continue;
                    var info = CalibrationInfo.LoadInfo(record.CalInfo);
                    // When the info cannot be loaded the record is left untouched, while the
                    // certificate keeps its new remark.
                    if(info !=null)
                    {
                        info.Remark = cdv.CertRemark;
                        record.CalInfo = info.BuildInfo(); 
                        record.UpdateDate = DateTime.Now;
                    }
                }
                dbContext.SaveChanges();
            }
        }
       
        /// <summary>
        /// Wraps the single item in a collection so single and batch updates go through the same
        /// code and the same early-return rule.
        /// </summary>
        public static bool Update(CertificateDataView certDataView)
        {
            return Update(new ObservableCollection<CertificateDataView> { certDataView });
        }

        /// <summary>
        /// Copies remark, print flags, backup paths, upload date and sync status from each view
        /// item onto its certificate row and saves once. Returns false before saving if any CertID
        /// is missing, which discards the changes staged for earlier items; otherwise returns true
        /// after SaveChanges however many rows changed, so an empty list also gives true.
        /// </summary>
        public static bool Update(ObservableCollection<CertificateDataView> cdvList)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                foreach (var cdv in cdvList)
                {
                    var cert = dbContext.Certificates.FirstOrDefault(t => t.CertID.Equals(cdv.CertID));
                    if (cert == null)
                        return false;
                    cert.CertRemark = cdv.CertRemark;
                    cert.CertPrinted = cdv.CertPrinted;
                    cert.LabelPrinted = cdv.LabelPrinted;
                    cert.CertBackupPath = cdv.CertBackupPath;
                    cert.RecordBackupPath = cdv.RecordBackupPath;
                    cert.CertUploadDate = cdv.CertUploadDate;
                    cert.CertDataSyncStatus = cdv.CertDataSyncStatus;
                    dbContext.Update(cert.CertID, cert);
                }
                dbContext.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Call this overload method only select data in query page.
        /// </summary>
        public static ObservableCollection<CertificateDataView> GetDataByCondition(TreeViewNode uutTypeNode, BusinessType bunsinessType, 
            string uutName, string recordNo, string certNo, string customer, string factoryNo, string sampleNo, string customNo, string reserveNoOne, string reserveNoTwo,
            string model, string verifier, string Operator, int dateSelectedIndex, DateTime datePickerLow, DateTime datePickerTop,
            int isPrintCertSelectedIndex, int isPrintLabelSelectedIndex, int isBackupSelectedIndex, int auditStatusSelectedIndex,string dutNo="")
        {


            // Passes a null PagingConfig and approval index 0, so approval status is not filtered,
            // the paging helper receives null, and the sequence start handed to SetSequence is
            // null.
            return GetDataByCondition(null, uutTypeNode, bunsinessType, uutName, recordNo, certNo, customer, factoryNo, sampleNo, customNo, reserveNoOne,
                reserveNoTwo, model, verifier, Operator, dateSelectedIndex, datePickerLow, datePickerTop, isPrintCertSelectedIndex, isPrintLabelSelectedIndex,
                isBackupSelectedIndex,auditStatusSelectedIndex,0,dutNo);
        }

        /// <summary>
        /// Call Targeted method.
        /// </summary>
        public static ObservableCollection<CertificateDataView> GetDataByCondition(PagingConfig pagingConfig, TreeViewNode uutTypeNode, BusinessType bunsinessType,
            string uutName, string recordNo, string certNo, string customer, string factoryNo, string sampleNo, string customNo, string reserveNoOne, string reserveNoTwo,
            string model, string verifier, string Operator, int dateSelectedIndex, DateTime datePickerLow, DateTime datePickerTop,
            int isPrintCertSelectedIndex, int isPrintLabelSelectedIndex, int isBackupSelectedIndex, int auditStatusSelectedIndex,
            int approveStatusSelectedIndex=0,string dutNo="")
        {
            // Builds the query-page search as one composed IQueryable; each condition narrows it
            // only when its argument is set, so a search with every field empty and every selector
            // at 0 returns all non-deleted rows of a known UUT type that the current user may see.
            // Text fields match by substring except model, which must match exactly. Matching rows
            // are loaded into Local, localized by SetResources, and that collection is returned.
            using (var dbContext = Cal2Context.CreateInstance())
            {
                // IsDelete != true keeps rows whose flag is false or null, since LINQ to Entities
                // applies C# null comparison rules here by default.
                var a = dbContext.CertificateDataViews.Where(t => t.IsDelete != true);

            // Restricts rows to the UUT type IDs returned by UUTTypeHelper.GetAllUUTTypeIDList;
            // the view's type id is cast to int to compare with that int list.
            List<int> uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
            a = a.Where(t => uutTypeIDList2.Contains((int)t.UUTTypeID));

                // The tree node sets the type scope: a type node narrows to one UUTTypeID, a
                // classification node to its class or, for process-instrument classes, to the type
                // IDs listed for that class, and a group node to every type ID gathered from the
                // group. A null node or any other node kind adds no scope filter.
                if (uutTypeNode != null)
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        // The DataContext is cast with "as", so a node whose DataContext is not a
                        // UUTType yields null here and the property access throws.
                        int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        a = a.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        int? uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        // uutClassID.Value throws when the classification's ClassID is null.
                        if (UUTClassificationConstant.IsProcessInstrument(uutClassID.Value))
                        {
                            // Process-instrument classifications are matched by their listed
                            // sub-type IDs instead of by UUTClassID.
                            List<int> subUUTTypes = UUTTypeConstant.GetProcessInstruments(uutClassID.Value);
                            a = a.Where(t => subUUTTypes.Any(o => o == t.UUTTypeID));
                        }
                        else
                        {
                            a = a.Where(t => t.UUTClassID == uutClassID);
                        }
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        List<long> uutTypeIDList = new List<long>();
                        // GetUUTTypeIDList fills the list passed to it, so the list has to exist
                        // before the call and is read only afterwards.
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        a = a.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                    }
                }

                // TypeID 0 and -1 both mean no business-type filter; any other value must match
                // BusinessTypeID exactly.
                if (bunsinessType.TypeID != 0 && bunsinessType.TypeID != -1)
                    a = a.Where(t => t.BusinessTypeID == bunsinessType.TypeID);
                
                // Each text condition is skipped when its argument is null or empty; a non-empty
                // value keeps rows whose column contains it as a substring, so "12" matches
                // "A123".
                if (!string.IsNullOrEmpty(uutName))
                    a = a.Where(t => t.UUTName.Contains(uutName));
            
                // The recordNo argument is matched against OrderNo in this method, not against
                // DataNumber.
                if (!string.IsNullOrEmpty(recordNo))
                    a = a.Where(t =>t.OrderNo.Contains(recordNo));
            
                if (!string.IsNullOrEmpty(certNo))
                    a = a.Where(t =>t.CertNo.Contains(certNo));
            
                if (!string.IsNullOrEmpty(customer))
                    a = a.Where(t => t.Customer.Contains(customer));
            
                if (!string.IsNullOrEmpty(factoryNo))
                    a = a.Where(t => t.UUTFactoryNo.Contains(factoryNo));
            
                if (!string.IsNullOrEmpty(sampleNo))
                    a = a.Where(t =>t.UUTSampleNo.Contains(sampleNo));
            
                if (!string.IsNullOrEmpty(customNo))
                    a = a.Where(t =>t.UUTCustomNo.Contains(customNo));
                
                // dutNo is the last parameter and defaults to "", which skips this filter.
                if (!string.IsNullOrEmpty(dutNo))
                    a = a.Where(t => t.DUTNo.Contains(dutNo));
                
                if (!string.IsNullOrEmpty(reserveNoOne))
                    a = a.Where(t => t.ReserveNoOne.Contains(reserveNoOne));

                if (!string.IsNullOrEmpty(reserveNoTwo))
                    a =a.Where(t =>t.ReserveNoTwo.Contains(reserveNoTwo));

                // Model is the one exact match among the text fields: "AB" does not match "AB-1".
                if (!string.IsNullOrEmpty(model))
                    a = a.Where(t => t.UUTModel == model);

                if (!string.IsNullOrEmpty(verifier))
                    a = a.Where(t => t.Verifier.Contains(verifier));

                if (!string.IsNullOrEmpty(Operator))
                    a = a.Where(t => t.Operator.Contains(Operator));

                // dateSelectedIndex picks the date column: 1 BuildDate, 2 CalDate, 3 DueDate, 4
                // AuditDate; any other value adds no date filter. The range covers whole days: the
                // low bound is datePickerLow at midnight and the exclusive top bound is midnight
                // of the day after datePickerTop. A low picker of day D at 14:00 and a top picker
                // of day E at 09:30 therefore keep rows from D 00:00 up to but not including E+1
                // 00:00, which covers all of E. Rows with no value in the chosen column are
                // dropped.
                if (dateSelectedIndex == 1)
                {
                    DateTime tempDTLow = DateTime.Now.Date;
                    DateTime tempDTTop = DateTime.Now.Date;
                    tempDTLow = datePickerLow.Date; a = a.Where(t => t.BuildDate != null && t.BuildDate >= tempDTLow);
                    // AddDays(1) is what makes the top day inclusive despite the strict less-than
                    // comparison.
                    tempDTTop = datePickerTop.Date.AddDays(1).Date; a = a.Where(t => t.BuildDate != null && t.BuildDate < tempDTTop);
                }
                else if (dateSelectedIndex == 2)
                {
                    DateTime tempDTLow = DateTime.Now.Date;
                    DateTime tempDTTop = DateTime.Now.Date;

                    tempDTLow = datePickerLow.Date; a = a.Where(t => t.CalDate.HasValue && t.CalDate.Value >= tempDTLow);
                    tempDTTop = datePickerTop.Date.AddDays(1).Date; a = a.Where(t => t.CalDate.HasValue && t.CalDate.Value < tempDTTop);
                }
                else if (dateSelectedIndex == 3)
                {
                    DateTime tempDTLow = DateTime.Now.Date;
                    DateTime tempDTTop = DateTime.Now.Date;

                    tempDTLow = datePickerLow.Date; a = a.Where(t => t.DueDate.HasValue && t.DueDate.Value >= tempDTLow);
                    tempDTTop = datePickerTop.Date.AddDays(1).Date; a = a.Where(t => t.DueDate.HasValue && t.DueDate.Value < tempDTTop);
                }
                else if(dateSelectedIndex==4)
                {
                    DateTime tempDTLow = DateTime.Now.Date;
                    DateTime tempDTTop = DateTime.Now.Date;

                    tempDTLow = datePickerLow.Date; a = a.Where(t => t.AuditDate.HasValue && t.AuditDate.Value >= tempDTLow);
                    tempDTTop = datePickerTop.Date.AddDays(1).Date; a = a.Where(t => t.AuditDate.HasValue && t.AuditDate.Value < tempDTTop);
                }

                // The three-way selectors share one pattern: index 1 keeps rows where the flag is
                // true, index 2 keeps rows where it is false or null, and any other index leaves
                // the flag unfiltered. The label and backup selectors below follow it too; the
                // backup selector reads CertDataSyncStatus.
                if (isPrintCertSelectedIndex == 1)
                    a = a.Where(t => t.CertPrinted == true);
                else if (isPrintCertSelectedIndex == 2)
                    a = a.Where(t =>t.CertPrinted == false||t.CertPrinted==null);

                if (isPrintLabelSelectedIndex == 1)
                    a =a.Where(t =>t.LabelPrinted == true);
                else if (isPrintLabelSelectedIndex == 2)
                    a = a.Where(t =>  t.LabelPrinted == false||t.LabelPrinted==null);

                if (isBackupSelectedIndex == 1)
                    a = a.Where(t =>t.CertDataSyncStatus == true);
                else if (isBackupSelectedIndex == 2)
                    a = a.Where(t => t.CertDataSyncStatus == null||t.CertDataSyncStatus==false);
            
                // The audit selector has four states: 1 keeps rows with no audit yet (AuditStatus
                // null), 2 those that passed, 3 those that failed, and any other value keeps all.
                if (auditStatusSelectedIndex == 1)
                {
                    a = a.Where(t =>t.AuditStatus==null);
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    a = a.Where(t => t.AuditStatus == true);
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    a = a.Where(t => t.AuditStatus == false);
                }

                // Approval treats null as not approved: index 1 keeps true, index 2 keeps false or
                // null, other values keep all.
                if (approveStatusSelectedIndex == 1)
                {
                    a=a.Where(t => t.ApprovalStatus == true);
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    a=a.Where(t => t.ApprovalStatus == null || t.ApprovalStatus == false);
                }
            
                // Users without access to all calibration data see only rows whose Verifier equals
                // their login FullName exactly; the condition is appended after every other filter
                // and narrows the result further.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                    a =a.Where(t =>t.Verifier == GlobalParam.Instance.LoginUser.FullName);
            
                // Sorts newest CreateDate first with CertNo as tie-break, applies paging and
                // materializes the page; materializing is what loads those rows into the context's
                // Local collection returned below. SetSequence receives SkipCount + 1, so a
                // SkipCount of 40 gives 41, or null when no paging config is passed.
                var data = a.OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.CertNo).TurnToPage(pagingConfig).ToList().SetSequence(pagingConfig != null ? pagingConfig.SkipCount + 1 : null);
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local;
            }

        }

        public static ObservableCollection<CertificateDataView> GetDataByCondition(SearchConditionWithUUTType uutTypes,PagingConfig pagingConfig, TreeViewNode uutTypeNode, BusinessType bunsinessType,
            string uutName, string recordNo, string certNo, string customer, string factoryNo, string sampleNo, string customNo, string reserveNoOne, string reserveNoTwo,
            string model, string verifier, string Operator, int dateSelectedIndex, DateTime datePickerLow, DateTime datePickerTop,
            int isPrintCertSelectedIndex, int isPrintLabelSelectedIndex, int isBackupSelectedIndex, int auditStatusSelectedIndex,
            int approveStatusSelectedIndex=0,string dutNo="")
        {
            // This overload adds a SearchConditionWithUUTType argument and hands the whole call to
            // CalibrationDataQueryHelper.Instance, so none of the filters in this class are
            // applied for it here.
            return CalibrationDataQueryHelper.Instance.GetDataByCondition(uutTypes, pagingConfig, uutTypeNode, bunsinessType, uutName, recordNo, certNo, customer, factoryNo
                                                                             , sampleNo, customNo, reserveNoOne, reserveNoTwo, model, verifier, Operator, dateSelectedIndex,
                                                                             datePickerLow, datePickerTop, isPrintCertSelectedIndex, isPrintLabelSelectedIndex, isBackupSelectedIndex, auditStatusSelectedIndex, approveStatusSelectedIndex,dutNo);
        }

        /// <summary>
        /// Get CertificateDataViews which UUT guid is equal to scanner data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ObservableCollection<CertificateDataView> GetCertificateDataViewByBarCodeData(BarCodeData data)
        {
            // Unpaged form: passes a null paging config to the paged overload.
            return GetCertificateDataViewByBarCodeData(null, data);
        }

        /// <summary>
        /// Get CertificateDataViews which UUT guid is equal to scanner data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ObservableCollection<CertificateDataView> GetCertificateDataViewByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {
            // Builds the query from a scanned code. For certificate scans the sub-type picks the
            // view column compared for exact equality with data.Data, falling back to CertID for
            // sub-types not listed; each branch also drops deleted rows. UUT scans compare Guid
            // with UUTID and the other sub-types with the same identity columns. Results are paged
            // by CreateDate, loaded into Local and returned after SetResources.
            using (var dbContext = Cal2Context.CreateInstance())
            {
                var a = dbContext.CertificateDataViews.AsQueryable();

                // When ScannerDataType is neither Certificate nor UUT no filter at all is added,
                // and the page is taken from the whole view, deleted rows included.
                if (data.ScannerDataType == ScannerDataType.Certificate)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        a = a.Where(t => t.DataNumber == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        a = a.Where(t => t.CertNo == data.Data&&t.IsDelete!=true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        // Guid on a certificate scan is compared with the record's DataID, whereas
                        // on a UUT scan it is compared with UUTID.
                        a = a.Where(t => t.DataID == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        a = a.Where(t => t.UUTFactoryNo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        a = a.Where(t => t.UUTSampleNo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        a = a.Where(t => t.UUTCustomNo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        a = a.Where(t => t.ReserveNoOne == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        a = a.Where(t => t.ReserveNoTwo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        a = a.Where(t => t.DUTNo == data.Data && t.IsDelete != true);
                    }
                    else
                    {
                        a = a.Where(t => t.CertID == data.Data && t.IsDelete != true);
                    }

                    // Added on top of the column filter, so when ScannerUUTType is set a code
                    // matches only rows of that UUTTypeID.
                    if (data.ScannerUUTType != null)
                    {
                        a = a.Where(t => t.UUTTypeID == data.ScannerUUTType.UUTTypeID);
                    }
                }
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {
                    // The UUT branch has no fallback: a sub-type not listed here, such as
                    // CertificateNo or CalibrationRecordNo, adds neither a column filter nor the
                    // IsDelete filter.
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        a = a.Where(t => t.UUTID == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        a = a.Where(t => t.UUTFactoryNo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        a = a.Where(t => t.UUTSampleNo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        a = a.Where(t => t.UUTCustomNo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        a = a.Where(t => t.ReserveNoOne == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        a = a.Where(t => t.ReserveNoTwo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        a = a.Where(t => t.DUTNo == data.Data && t.IsDelete != true);
                    }

                    if (data.ScannerUUTType != null)
                    {
                        a = a.Where(t => t.UUTTypeID == data.ScannerUUTType.UUTTypeID);
                    }
                }

                // TurnToPage here takes CreateDate as key selector plus a false flag; no OrderBy
                // is applied before it, so ordering is left to that call. The sequence start is
                // SkipCount + 1, or null without paging.
                var certificateDataViewList = a.TurnToPage( pagingConfig, t => t.CreateDate, false).ToList().SetSequence(pagingConfig != null ? pagingConfig.SkipCount + 1 : null);
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local;
            }
        }

        /// <summary>
        /// Get CertificateDataView which CertID is equal certificate id.
        /// </summary>
        /// <param name="certID"></param>
        /// <returns></returns>
        public static CertificateDataView GetCertificateDataViewByCertID(string certID)
        {
            // Loads the view rows with this CertID and returns the first one from Local, or null
            // when none exists; SetResources runs on every loaded row before the first is
            // returned.
            using (var dbContext = Cal2Context.CreateInstance())
            {
                dbContext.CertificateDataViews.Where(t => t.CertID == certID).Load();
                // A count of zero means no row matched, so null is returned before SetResources
                // runs.
                if (dbContext.CertificateDataViews.Local.Count == 0)
                    return null;
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local[0];
            }
        }

        /// <summary>
        /// Get CertificateDataView which recordID is equal certificate id.
        /// </summary>
        /// <param name="recordID"></param>
        /// <returns></returns>
        public static CertificateDataView GetCertificateDataViewByRecordID(string recordID)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                // When several certificates share the source record, the newest by BuildDate wins,
                // then the highest CertNo. Its view row is loaded by a second query on that
                // CertID, and null is returned if either lookup finds nothing.
                var cert = dbContext.Certificates.Where(t => t.SourceDataID == recordID).OrderByDescending(t => t.BuildDate).ThenByDescending(t => t.CertNo).FirstOrDefault();
                if (cert == null)
                    return null;
                dbContext.CertificateDataViews.Where(t => t.CertID == cert.CertID).Load();
                if (dbContext.CertificateDataViews.Local.Count == 0)
                    return null;
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local[0];
            }
        }

        /// <summary>
        /// Get CertificateDataView which recordDataID is equal certificate id.
        /// </summary>
        /// <param name="dataID"></param>
        /// <returns></returns>
        public static CertificateDataView GetCertificateDataViewByRecordDataID(string dataID)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                // Same two-step lookup as the source-record search above, but keyed on the
                // certificate's own DataID.
                var cert = dbContext.Certificates.Where(t => t.DataID == dataID).OrderByDescending(t => t.BuildDate).ThenByDescending(t => t.CertNo).FirstOrDefault();
                if (cert == null)
                    return null;
                dbContext.CertificateDataViews.Where(t => t.CertID == cert.CertID).Load();
                if (dbContext.CertificateDataViews.Local.Count == 0)
                    return null;
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local[0];
            }
        }

        /// <summary>
        /// 通过UUTID获取关联的证书
        /// </summary>
        /// <param name="uutID"></param>
        /// <returns></returns>
        public static ObservableCollection<CertificateDataView> GetDataByUUDID(string uutID)
        {
            return GetDataByUUDID(null, uutID);
        }

        /// <summary>
        /// 通过UUTID获取关联的证书
        /// </summary>
        /// <param name="uutID"></param>
        /// <returns></returns>
        public static ObservableCollection<CertificateDataView> GetDataByUUDID(PagingConfig pagingConfig, string uutID)
        {
            // Returns one page of certificates for a UUT, newest CreateDate first then CertNo
            // descending. No IsDelete filter is applied here. Materializing the page fills Local,
            // and that collection is what is returned.
            using (var dbContext = Cal2Context.CreateInstance())
            {
                var result = dbContext.CertificateDataViews.Where(t => t.UUTID == uutID).OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.CertNo).TurnToPage(pagingConfig).ToList().SetSequence(pagingConfig != null ? pagingConfig.SkipCount + 1 : null);
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local;
            }
        }

        /// <summary>
        /// Returns non-deleted certificate-data rows whose UUTTypeID is in the given list, newest
        /// CreateDate first then CertNo descending; an empty list matches nothing.
        /// </summary>
        public static ObservableCollection<CertificateDataView> GetDataByUUTType(List<long> uutTypes)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                dbContext.CertificateDataViews.Where(t => uutTypes.Any(o => t.UUTTypeID == o)&&t.IsDelete==false&&t.IsCertificateData==true).OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.CertNo).Load();
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local;
            }
        }

        /// <summary>
        /// Single-type version of GetDataByUUTType with the same IsDelete, IsCertificateData and
        /// sort rules.
        /// </summary>
        public static ObservableCollection<CertificateDataView> GetDatatByUUTType(long uutTypeID)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                dbContext.CertificateDataViews.Where(t => t.UUTTypeID == uutTypeID && t.IsDelete == false && t.IsCertificateData == true)
                    .OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.CertNo).Load();
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local;
            }
        }

        /// <summary>
        /// Looks up each CertID with its own query in input order and skips ids with no view row.
        /// Because one context serves the whole loop, a repeated id returns the same tracked
        /// object, so it appears twice in the result.
        /// </summary>
        public static ObservableCollection<CertificateDataView> GetCertificateDataViewByCertIDList(List<string> certIDList)
        {
            var cdvList = new ObservableCollection<CertificateDataView>();
            using (var dbContext = Cal2Context.CreateInstance())
            {
                for (int i = 0; i < certIDList.Count; i++)
                {
                    string certID = certIDList[i];
                    var cdv = dbContext.CertificateDataViews.Where(t => t.CertID == certID).FirstOrDefault();
                    if (cdv != null) cdvList.Add(cdv);
                }
                return cdvList;
            }
        }

        /// <summary>
        /// Writes upload results back to certificate rows. CertBackupPath is always copied; when
        /// onlyUpdateBackupPath is false the view's UploadDate and UploadStatus also go to
        /// CertUploadDate and CertDataSyncStatus. A missing certificate returns false before saving
        /// and drops every staged change; otherwise true is returned after SaveChanges.
        /// </summary>
        public static bool UpdateUploadCertFileInfo(ObservableCollection<CertificateDataView> cdvList, bool onlyUpdateBackupPath)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                foreach (var cdv in cdvList)
                {
                    var cert = dbContext.Certificates.FirstOrDefault(t => t.CertID.Equals(cdv.CertID));
                    if (cert == null)
                        return false;
                    cert.CertBackupPath = cdv.CertBackupPath;
                    // When onlyUpdateBackupPath is true the stored upload date and sync status
                    // keep their current values.
                    if (!onlyUpdateBackupPath)
                    {
                        cert.CertUploadDate = cdv.UploadDate;
                        cert.CertDataSyncStatus = cdv.UploadStatus;
                    }
                    dbContext.Update(cert.CertID, cert);
                }
                dbContext.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// 获取待同步的证书信息
        /// </summary>
        /// <returns></returns>
        public static List<CertificateDataView> GetPendingCert()
        {
            // Returns rows that are not deleted and whose sync status is anything other than true,
            // or null rather than an empty list when none exist. Units are loaded into the same
            // context before the view rows are read. The returned list is a copy of Local taken
            // after SetResources.
            using (var dbContext = Cal2Context.CreateInstance())
            {
                UnitDAO.LoadUnits(dbContext);
                dbContext.CertificateDataViews.Where(t => t.IsDelete != true && t.CertDataSyncStatus != true).Load();
                if (dbContext.CertificateDataViews.Local.Count == 0)
                    return null;
                SetResources(dbContext.CertificateDataViews.Local);
                return dbContext.CertificateDataViews.Local.ToList();
            }
        }

        /// <summary>
        /// 将证书同步状态修改为已同步
        /// </summary>
        /// <param name="certID"></param>
        /// <returns>true表示修改成功；false表示修改失败</returns>
        public static Dictionary<string, bool> UpdatePendingCertStatus(string[] certID)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                // Reports, per id, whether a certificate was found and marked synced; every marked
                // row gets the same syncDate, read once before the loop.
                Dictionary<string, bool> errDic = new Dictionary<string, bool>();
                DateTime syncDate = DateTime.Now;
                
                foreach (string cert in certID)
                {
                    CertificateData certificate = dbContext.Certificates.Where(t => t.CertID == cert).FirstOrDefault();
                    // A missing certificate gets a false entry and causes no change.
                    if (certificate != null)
                    {
                        certificate.CertDataSyncStatus = true;
                        certificate.CertUploadDate = syncDate;

                        // Dictionary.Add throws on a repeated key, so a duplicate id in the array
                        // ends the method with an exception before SaveChanges, and no status is
                        // saved.
                        errDic.Add(cert, true);
                    }
                    else
                    {
                        errDic.Add(cert, false);
                    }
                }
                // The dictionary reflects the lookups only; it is returned after SaveChanges
                // completes.
                dbContext.SaveChanges();
                return errDic;
            }
        }

        //transfer Chinese and English
        public static void SetResources(ICollection<CertificateDataView> cdvList)
        {
            // A null collection is ignored and an empty one does nothing.
            if (cdvList == null) return;
            foreach (var cdv in cdvList)
            {
                // The binding name starts as the stored UUTConfigurationName and is replaced by
                // the string LanguageHelper returns for UUTConfigurationResxName only when that
                // string is non-empty, so a missing resource leaves the stored name.
                cdv.BindingUUTConfigurationName = cdv.UUTConfigurationName;
                string str = LanguageHelper.Instance.GetString(cdv.UUTConfigurationResxName);
                if (!string.IsNullOrEmpty(str)) cdv.BindingUUTConfigurationName = str;
            }
        }

        //上传证书路径绑定
        public static string GetCertUploadPath(string uploadPath, CertificateDataView SelectedCertificateDataView)
        {
            // Builds the certificate upload folder as uploadPath plus two levels chosen by
            // CertificateFolderModeOne and CertificateFolderModeTwo. Modes: 1 BuildDate year,
            // month and day as nested folders, 2 year and month, 3 the UUT type's DefaultName, 4
            // to 9 a single field, 10 to 15 two fields joined by "_". An empty field becomes a
            // fixed placeholder such as "FactoryNo". Any other mode leaves the suffix empty, and
            // Path.Combine then returns the prefix unchanged, so that level adds nothing.
            string pathPrefix = uploadPath;
            string pathSuffix = string.Empty;
            // With mode one 2 and mode two 10, a certificate built in year Y, month 3, with
            // factory number "F7" and no sample number gives uploadPath, then Y, then 3, then
            // "F7_SampleNo". Month and day are not zero-padded because int.ToString is used, so
            // month 3 is "3", not "03".
            if (GlobalParam.Instance.CertificateFolderModeOne == 1)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString(), SelectedCertificateDataView.BuildDate.Day.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeOne == 2)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeOne == 3)
                pathSuffix = SelectedCertificateDataView.CurrentUUTType.DefaultName;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 4)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.Customer) ? "Customer" : SelectedCertificateDataView.Customer;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 5)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 6)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 7)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 8)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoOne) ? "ReserveNo1" : SelectedCertificateDataView.ReserveNoOne;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 9)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoTwo) ? "ReserveNo2" : SelectedCertificateDataView.ReserveNoTwo;
            else if (GlobalParam.Instance.CertificateFolderModeOne == 10)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 11)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 12)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 13)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 14)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.CertificateFolderModeOne == 15)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            // Suffixes other than the date modes come from record fields and pass through
            // FileSysHelper.ReplaceInvalidChar with "-" as replacement; modes 1 and 2 skip it
            // because their suffix already holds directory separators produced by Path.Combine.
            if (GlobalParam.Instance.CertificateFolderModeOne != 1 && GlobalParam.Instance.CertificateFolderModeOne != 2)
                pathSuffix = FileSysHelper.ReplaceInvalidChar(pathSuffix, "-");
            // The first level is combined before the second suffix is computed; pathSuffix is then
            // reset and reused for the second level.
            pathPrefix = Path.Combine(pathPrefix, pathSuffix);

            pathSuffix = string.Empty;
            // The second level uses the same mode table, read from CertificateFolderModeTwo.
            if (GlobalParam.Instance.CertificateFolderModeTwo == 1)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString(), SelectedCertificateDataView.BuildDate.Day.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 2)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString());
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 3)
                pathSuffix = SelectedCertificateDataView.CurrentUUTType.DefaultName;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 4)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.Customer) ? "Customer" : SelectedCertificateDataView.Customer;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 5)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 6)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 7)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 8)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoOne) ? "ReserveNo1" : SelectedCertificateDataView.ReserveNoOne;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 9)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoTwo) ? "ReserveNo2" : SelectedCertificateDataView.ReserveNoTwo;
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 10)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 11)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 12)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 13)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 14)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.CertificateFolderModeTwo == 15)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            // Same sanitizing rule for the second level: date modes 1 and 2 keep their separators.
            if (GlobalParam.Instance.CertificateFolderModeTwo != 1 && GlobalParam.Instance.CertificateFolderModeTwo != 2)
                pathSuffix = FileSysHelper.ReplaceInvalidChar(pathSuffix, "-");
            pathPrefix = Path.Combine(pathPrefix, pathSuffix);

            return pathPrefix;
        }

        /// <summary>
        /// Same two-level scheme for calibration record uploads, driven by RecordFolderModeOne and
        /// RecordFolderModeTwo; mode 3 uses the UUT type's Name instead of DefaultName, and every
        /// other mode matches GetCertUploadPath.
        /// </summary>
        public static string GetRecordUploadPath(string uploadPath, CertificateDataView SelectedCertificateDataView)
        { 
            string pathPrefix = uploadPath;
            string pathSuffix = string.Empty;
            if (GlobalParam.Instance.RecordFolderModeOne == 1)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString(), SelectedCertificateDataView.BuildDate.Day.ToString());
            else if (GlobalParam.Instance.RecordFolderModeOne == 2)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString());
            else if (GlobalParam.Instance.RecordFolderModeOne == 3)
                pathSuffix = SelectedCertificateDataView.CurrentUUTType.Name;
            else if (GlobalParam.Instance.RecordFolderModeOne == 4)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.Customer) ? "Customer" : SelectedCertificateDataView.Customer;
            else if (GlobalParam.Instance.RecordFolderModeOne == 5)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo;
            else if (GlobalParam.Instance.RecordFolderModeOne == 6)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo;
            else if (GlobalParam.Instance.RecordFolderModeOne == 7)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo;
            else if (GlobalParam.Instance.RecordFolderModeOne == 8)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoOne) ? "ReserveNo1" : SelectedCertificateDataView.ReserveNoOne;
            else if (GlobalParam.Instance.RecordFolderModeOne == 9)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoTwo) ? "ReserveNo2" : SelectedCertificateDataView.ReserveNoTwo;
            else if (GlobalParam.Instance.RecordFolderModeOne == 10)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 11)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 12)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 13)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 14)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.RecordFolderModeOne == 15)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            // Date modes skip sanitizing here as well, keeping the separators Path.Combine
            // inserted.
            if (GlobalParam.Instance.RecordFolderModeOne != 1 && GlobalParam.Instance.RecordFolderModeOne != 2)
                pathSuffix = FileSysHelper.ReplaceInvalidChar(pathSuffix, "-");
            pathPrefix = Path.Combine(pathPrefix, pathSuffix);

            pathSuffix = string.Empty;
            if (GlobalParam.Instance.RecordFolderModeTwo == 1)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString(), SelectedCertificateDataView.BuildDate.Day.ToString());
            else if (GlobalParam.Instance.RecordFolderModeTwo == 2)
                pathSuffix = Path.Combine(SelectedCertificateDataView.BuildDate.Year.ToString(), SelectedCertificateDataView.BuildDate.Month.ToString());
            else if (GlobalParam.Instance.RecordFolderModeTwo == 3)
                pathSuffix = SelectedCertificateDataView.CurrentUUTType.Name;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 4)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.Customer) ? "Customer" : SelectedCertificateDataView.Customer;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 5)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 6)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 7)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 8)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoOne) ? "ReserveNo1" : SelectedCertificateDataView.ReserveNoOne;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 9)
                pathSuffix = string.IsNullOrEmpty(SelectedCertificateDataView.ReserveNoTwo) ? "ReserveNo2" : SelectedCertificateDataView.ReserveNoTwo;
            else if (GlobalParam.Instance.RecordFolderModeTwo == 10)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 11)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 12)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 13)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTFactoryNo) ? "FactoryNo" : SelectedCertificateDataView.UUTFactoryNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 14)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo);
            else if (GlobalParam.Instance.RecordFolderModeTwo == 15)
                pathSuffix = (string.IsNullOrEmpty(SelectedCertificateDataView.UUTCustomNo) ? "CustomNo" : SelectedCertificateDataView.UUTCustomNo) + "_" + (string.IsNullOrEmpty(SelectedCertificateDataView.UUTSampleNo) ? "SampleNo" : SelectedCertificateDataView.UUTSampleNo);
            // Second record level follows the same sanitizing rule before it is appended.
            if (GlobalParam.Instance.RecordFolderModeTwo != 1 && GlobalParam.Instance.RecordFolderModeTwo != 2)
                pathSuffix = FileSysHelper.ReplaceInvalidChar(pathSuffix, "-");
            pathPrefix = Path.Combine(pathPrefix, pathSuffix);

            return pathPrefix;
        }

        /// <summary>
        /// Counts certificate-data rows awaiting sync: not deleted, test result Pass or UnPass, and
        /// CertDataSyncStatus exactly null, so rows marked false are not counted. A UUTTypeID of 0
        /// or below, and null audit or approval arguments, mean no filter on those fields.
        /// GetUnsyncList applies the same filters, so this count equals the number of rows it pages
        /// through before its per-row lookups.
        /// </summary>
        public static int GetUnsyncCount(long UUTTypeID, int DateType, DateTime CalDateBegin, DateTime CalDateEnd, bool? AuditStatus, bool? ApprovalStatus)
        {
            using (var dbContext =Cal2Context.CreateInstance())
            {
                var records = dbContext.CertificateDataViews.Where(t => t.IsDelete == false && t.IsCertificateData == true);
                // Rows with any other test result are excluded.
                records = records.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || t.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID);
                if (UUTTypeID > 0) 
                    records = records.Where(t => t.UUTTypeID == UUTTypeID);
                if (AuditStatus.HasValue) 
                     records=records.Where(t => t.AuditStatus == AuditStatus);
                if (ApprovalStatus.HasValue)
                    records=records.Where(t => t.ApprovalStatus == ApprovalStatus);
                 records=records.Where(t => t.CertDataSyncStatus == null);
                // DateType 1 to 4 picks CreateDate, UpdateDate, CalDate or DueDate, begin
                // inclusive and end exclusive, used as passed without rounding to whole days; an
                // end at 12:00 excludes rows later that day. Other values add no date filter.
                if (DateType == 1)
                {
                    records=records.Where(t => t.CreateDate >= CalDateBegin && t.CreateDate < CalDateEnd);
                }
                else if (DateType == 2)
                {
                    records=records.Where(t => t.UpdateDate >= CalDateBegin && t.UpdateDate < CalDateEnd);
                }
                else if (DateType == 3)
                {
                    records=records.Where(t => t.CalDate >= CalDateBegin && t.CalDate < CalDateEnd);
                }
                else if (DateType == 4)
                {
                    records=records.Where(t => t.DueDate >= CalDateBegin && t.DueDate < CalDateEnd);
                }

                return records.Count();

            }
        }



        /// <summary>
        /// Pages the same rows as GetUnsyncCount and turns each page row into a Certificate built
        /// from its Certificates row and a CalibrationRecord created from its calibration data. Any
        /// row whose certificate, calibration data or record cannot be obtained is skipped, so a
        /// page can return fewer items than its size.
        /// </summary>
        public static List<Certificate> GetUnsyncList(PagingConfig pagingConfig, long UUTTypeID, int DateType, DateTime CalDateBegin, DateTime CalDateEnd, bool? AuditStatus, bool? ApprovalStatus)
        { 
            using (var dbContext =Cal2Context.CreateInstance())
            {
                var records = dbContext.CertificateDataViews.Where(t => t.IsDelete == false && t.IsCertificateData == true);
                records = records.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || t.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID);
                if (UUTTypeID > 0) 
                    records = records.Where(t => t.UUTTypeID == UUTTypeID);
                if (AuditStatus.HasValue) 
                     records=records.Where(t => t.AuditStatus == AuditStatus);
                if (ApprovalStatus.HasValue)
                    records=records.Where(t => t.ApprovalStatus == ApprovalStatus);
                 records=records.Where(t => t.CertDataSyncStatus == null);
                if (DateType == 1)
                {
                    records=records.Where(t => t.CreateDate >= CalDateBegin && t.CreateDate < CalDateEnd);
                }
                else if (DateType == 2)
                {
                    records=records.Where(t => t.UpdateDate >= CalDateBegin && t.UpdateDate < CalDateEnd);
                }
                else if (DateType == 3)
                {
                    records=records.Where(t => t.CalDate >= CalDateBegin && t.CalDate < CalDateEnd);
                }
                else if (DateType == 4)
                {
                    records=records.Where(t => t.DueDate >= CalDateBegin && t.DueDate < CalDateEnd);
                }

                // Newest CreateDate first; DataNumber descending breaks ties between equal
                // CreateDate values.
                records = records.OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);
                records = records.TurnToPage(pagingConfig);
                // Only the CertIDs are read from the page; full certificate and calibration rows
                // are fetched one id at a time below, two queries per id.
                List<string> certIDList =records.Select(t => t.CertID).ToList();


                List<Certificate> certlist = new List<Certificate>();
                foreach (string certID in certIDList)
                {
                    var certData = dbContext.Certificates.Where(t => t.CertID == certID).FirstOrDefault();
                    if (certData == null)
                        continue;

                    // The calibration row is matched on the certificate's DataID without checking
                    // IsCertificateData.
                    var cdv = dbContext.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();
                    if (cdv == null)
                        continue;

                    //获取校准记录对象
                    CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(cdv);
                    // A null record from CreateCalibrationRecord drops this certificate from the
                    // list without error.
                    if (calRecord == null)
                        continue;

                    //创建有效证书对象
                    Certificate certificate = new Certificate(certData, calRecord);
                    certlist.Add(certificate);
                }
                return certlist;
            }
        }

        /// <summary>
        /// Counts the rows that Query would page through, with the same filters. A non-null
        /// uutTypeIDList filters even when empty, giving zero rows, while Query skips that filter
        /// for an empty list.
        /// </summary>
        public static int QueryCount(IEnumerable<long> uutTypeIDList, string recordNo, string certNo, string orderNo, string uutName, string factoryNo,
            string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, string uutModel,
            int dateType, DateTime begin, DateTime end, bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus, bool? containtNotPassData)
        {
            using (var dbContext = Cal2Context.CreateInstance())
            {
                // Only non-deleted certificate-data rows are counted.
                var a = dbContext.CertificateDataViews.Where(t => t.IsDelete == false && t.IsCertificateData == true);

                List<int> uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                a = a.Where(t => uutTypeIDList2.Contains((int)t.UUTTypeID));

                if (uutTypeIDList != null)
                {
                    a = a.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                }

                if (!string.IsNullOrEmpty(orderNo))
                {
                    a = a.Where(t => t.OrderNo.Contains(orderNo));
                }

                if (!string.IsNullOrEmpty(uutName))
                {
                    a = a.Where(t => t.UUTName.Contains(uutName));
                }

                if (!string.IsNullOrEmpty(factoryNo))
                {
                    a = a.Where(t => t.UUTFactoryNo.Contains(factoryNo));
                }

                if (!string.IsNullOrEmpty(recordNo))
                {
                    // recordNo is matched against DataNumber in this method, while orderNo is
                    // matched against OrderNo.
                    a = a.Where(t => t.DataNumber.Contains(recordNo));
                }

                if (!string.IsNullOrEmpty(certNo))
                {
                    a = a.Where(t => t.CertNo.Contains(certNo));
                }

                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    a = a.Where(t => t.UUTSampleNo.Contains(UUTSampleNo));
                }

                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    a = a.Where(t => t.ReserveNoOne.Contains(ReserveNoOne));
                }

                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    a = a.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwo));
                }

                if (!string.IsNullOrEmpty(Operator))
                {
                    a = a.Where(t => t.Operator.Contains(Operator));
                }

                if (!string.IsNullOrEmpty(Customer))
                {
                    a = a.Where(t => t.Customer.Contains(Customer));
                }

                if (!string.IsNullOrEmpty(uutModel))
                {
                    a = a.Where(t => t.UUTModel.Contains(uutModel));
                }
                // dateType 1 to 5 selects CreateDate, UpdateDate, CalDate, DueDate or AuditDate,
                // begin inclusive and end exclusive; other values add no date filter. The ordering
                // attached here has no effect on Count.
                if (dateType == 1)
                {
                    a = a.Where(t => t.CreateDate >= begin && t.CreateDate < end).OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 2)
                {
                    a = a.Where(t => t.UpdateDate >= begin && t.UpdateDate < end).OrderByDescending(t => t.UpdateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 3)
                {
                    a = a.Where(t => t.CalDate >= begin && t.CalDate < end).OrderByDescending(t => t.CalDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 4)
                {
                    a = a.Where(t => t.DueDate >= begin && t.DueDate < end).OrderByDescending(t => t.DueDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 5)
                {
                    a = a.Where(t => t.AuditDate >= begin && t.AuditDate < end).OrderByDescending(t => t.AuditDate).ThenByDescending(t => t.DataNumber);
                }
                // Null audit, approval or sync arguments skip that filter; a value must match
                // exactly, so a true sync argument excludes rows whose status is null.
                if (auditStatus.HasValue)
                {
                    a = a.Where(t => t.AuditStatus == auditStatus.Value);
                }

                if (approvalStatus.HasValue)
                {
                    a = a.Where(t => t.ApprovalStatus == approvalStatus.Value);
                }

                if (dataSyncStatus.HasValue)
                {
                    a = a.Where(t => t.CertDataSyncStatus == dataSyncStatus);
                }

                // containtNotPassData true keeps Pass and UnPass results; false or null keeps Pass
                // only, so rows with any other test result are never counted.
                if (containtNotPassData.HasValue && containtNotPassData.Value)
                {
                    a = a.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || t.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID);
                }
                else
                {
                    a = a.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID);
                }

                return a.Count();
            }
        }


        /// <summary>
        /// 获取上传证书列表
        /// </summary>
        public static IEnumerable<Certificate> Query(PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList, string recordNo,string certNo, string orderNo, string uutName, string factoryNo,
            string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, string uutModel,
            int dateType, DateTime begin, DateTime end,bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus, bool? containtNotPassData)
        {
            // Builds Certificate objects for one page of rows matching the upload search. The
            // filters match QueryCount apart from the empty-list case of uutTypeIDList, and the
            // final sort on CreateDate then CertNo replaces any ordering set in the date branch.
            // Rows whose certificate, calibration data or record cannot be loaded are skipped, so
            // a page can hold fewer items than its size.
            using (var dbContext =Cal2Context.CreateInstance())
            {
                var a = dbContext.CertificateDataViews.Where(t => t.IsDelete == false && t.IsCertificateData == true);

                List<int> uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                a = a.Where(t => uutTypeIDList2.Contains((int)t.UUTTypeID));

                // A null or empty list leaves rows scoped only by the all-types filter above.
                if (uutTypeIDList != null && uutTypeIDList.Count() != 0)
                {
                    a = a.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                }

                if (!string.IsNullOrEmpty(orderNo))
                {
                    a = a.Where(t => t.OrderNo.Contains(orderNo));
                }

                if (!string.IsNullOrEmpty(uutName))
                {
                    a = a.Where(t => t.UUTName.Contains(uutName));
                }

                if (!string.IsNullOrEmpty(factoryNo))
                {
                    a = a.Where(t => t.UUTFactoryNo.Contains(factoryNo));
                }

                if (!string.IsNullOrEmpty(recordNo))
                {
                    // As in QueryCount, recordNo is matched against DataNumber.
                    a = a.Where(t => t.DataNumber.Contains(recordNo));
                }

                if (!string.IsNullOrEmpty(certNo))
                {
                    a = a.Where(t => t.CertNo.Contains(certNo));
                }

                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    a = a.Where(t => t.UUTSampleNo.Contains(UUTSampleNo));
                }

                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    a = a.Where(t => t.ReserveNoOne.Contains(ReserveNoOne));
                }

                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    a = a.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwo));
                }

                if (!string.IsNullOrEmpty(Operator))
                {
                    a = a.Where(t => t.Operator.Contains(Operator));
                }

                if (!string.IsNullOrEmpty(Customer))
                {
                    a = a.Where(t => t.Customer.Contains(Customer));
                }

                if (!string.IsNullOrEmpty(uutModel))
                {
                    a = a.Where(t => t.UUTModel.Contains(uutModel));
                }
                if (dateType == 1)
                {
                    a = a.Where(t => t.CreateDate >= begin && t.CreateDate < end).OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 2)
                {
                    a = a.Where(t => t.UpdateDate >= begin && t.UpdateDate < end).OrderByDescending(t => t.UpdateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 3)
                {
                    a = a.Where(t => t.CalDate >= begin && t.CalDate < end).OrderByDescending(t => t.CalDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 4)
                {
                    a = a.Where(t => t.DueDate >= begin && t.DueDate < end).OrderByDescending(t => t.DueDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 5)
                {
                    a = a.Where(t => t.AuditDate >= begin && t.AuditDate < end).OrderByDescending(t => t.AuditDate).ThenByDescending(t => t.DataNumber);
                }
                if (auditStatus.HasValue)
                {
                    a = a.Where(t => t.AuditStatus == auditStatus.Value);
                }

                if (approvalStatus.HasValue)
                {
                    a = a.Where(t => t.ApprovalStatus == approvalStatus.Value);
                }

                if (dataSyncStatus.HasValue)
                {
                    a = a.Where(t => t.CertDataSyncStatus == dataSyncStatus);
                }
                
                // containtNotPassData true keeps Pass and UnPass; false or null keeps Pass only.
                if (containtNotPassData.HasValue && containtNotPassData.Value)
                {
                   a=a.Where(t =>t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || t.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID);
                }
                else
                {
                  a=a.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID);
                }

                // This sort replaces any ordering set in the date branch, so pages are always
                // ordered newest CreateDate first, then CertNo descending.
                a = a.OrderByDescending (t => t.CreateDate).ThenByDescending (t =>t.CertNo);
                // SetSequence receives SkipCount + 1, or null without paging; the view rows are
                // then used only for their CertIDs.
                List<CertificateDataView> cdvList = a.TurnToPage(pagingConfig).ToList().SetSequence(pagingConfig != null ? pagingConfig.SkipCount + 1 : null);
                IEnumerable<string> CertIDList = cdvList.Select(t => t.CertID);
                List<Certificate> certlist = new List<Certificate>();
                foreach (string certID in CertIDList)
                {
                    // The certificate is fetched again from Certificates by CertID, and a missing
                    // row skips this entry.
                    var certData = dbContext.Certificates.Where(t => t.CertID == certID).FirstOrDefault();
                    if (certData == null)
                        continue;

                    // The calibration row is matched on the certificate's DataID without checking
                    // IsCertificateData.
                    var cdv = dbContext.CalibrationDatas.Where(t => t.DataID.Equals(certData.DataID)).FirstOrDefault();
                    if (cdv == null)
                        continue;

                    //获取校准记录对象
                    CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(cdv);
                    // A null record from CreateCalibrationRecord leaves this certificate out of
                    // the result.
                    if (calRecord == null)
                        continue;

                    //创建有效证书对象
                    Certificate certificate = new Certificate(certData, calRecord);
                    certlist.Add(certificate);
                }
                // Holds only fully built certificates, in the page's order.
                return certlist;
            }
        }

    }
}
