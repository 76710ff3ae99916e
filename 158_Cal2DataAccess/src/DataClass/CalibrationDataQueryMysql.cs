/*
 * Builds and runs raw MySQL queries over the CalibrationData table, the CalibrationDataView and
 * CertificateDataView views and the CertificateData table. Uses include filtered, paged searches,
 * barcode lookups, DataID lists and distinct column values. The search methods sort filters into
 * several where-clauses. One applies to the outer row; the others each run as a separate DataID
 * sub-select on CalibrationData or CertificateData, ANDed into the outer clause. The paged
 * searches count all matches into the PagingConfig and let it settle the page, then select that
 * page of DataIDs under a LIMIT and load full rows for only those IDs. Text values pass through
 * EscapeSql and column names through QuoteIdentifier before being spliced in. Optional FORCE INDEX
 * hints are added when CalibrationDataQueryHelper.IsUseIndex is set.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Data;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.DomainModel;
using Cal2.MetrologyBase;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Implements ICalibrationDataQuery with MySQL-specific SQL text: backtick identifiers, LIMIT
    /// offset,count and FORCE INDEX hints. Each public method creates its own Cal2Context in a
    /// using block and disposes it before returning. The only instance state is the readonly
    /// StartWhere prefix, which no method changes.
    /// </summary>
    public class CalibrationDataQueryMysql : ICalibrationDataQuery
    {
        /// <summary>
        /// Prefix shared by the secondary where-clauses. The always-true 1=1 lets every filter be
        /// appended as " and ...". Comparing a builder's Length with this string's Length tells
        /// whether any filter was added: a builder still 11 characters long contributes no
        /// sub-select.
        /// </summary>
        private readonly string StartWhere = " where 1=1 ";
        /// <summary>
        /// 二次复杂查询
        /// </summary>
        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(SearchConditionWithUUTType uutTypes,
            PagingConfig pagingConfig, Wpf.CommonResx.Treeview.TreeViewNode uutTypeNode, string recordNo,
             CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo,
             string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Customer, bool? CertGenerated, string uutModel,
             int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "",string DUTNo = "")
        {
            // Searches calibration records and returns one page of CalibrationDataView rows.
            // Record columns go into CalibrationDataWhere. Reserve numbers, customer, certificate
            // state, dates 3 to 5, the status indexes and the verifier rule go into privateWhere.
            // DUTNo goes into otherWhere. pagingConfig is dereferenced without a null check, so it
            // must be supplied, and its ItemsCount and page are overwritten.
            StringBuilder public_Sb = new StringBuilder();
            StringBuilder whereSb = new StringBuilder();
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                StringBuilder CalibrationDataWhere = new StringBuilder();
                StringBuilder privateWhere = new StringBuilder();
                StringBuilder otherWhere = new StringBuilder();

                // Base clause: only rows with IsDelete=0 and IsCertificateData=0 are searched.
                // Every later filter is appended to it with " and ".
                CalibrationDataWhere.Append(" where IsDelete=0 and IsCertificateData=0");
                otherWhere.Append(StartWhere);
                // A non-empty multi-selection of types wins over the tree node; the node is
                // consulted only when uutTypes is null or empty. With uutTypes empty and
                // uutTypeNode null, no type filter is added at all.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {

                    // Each level's IDs become a comma list for an IN clause. A level with no IDs
                    // joins to an empty string and is skipped below, so it does not produce an
                    // empty "in ()".
                    string uutclassIDS = String.Join(",", uutTypes.UUTClassIDs.ToArray());
                    string uuttypeIDS = String.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    string uutsubtypeIDS = String.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                    List<string> conditionList = new List<string>();
                    if (!string.IsNullOrEmpty(uutclassIDS))
                    {
                        conditionList.Add(" UUTClassID in (" + uutclassIDS + ") ");
                    }
                    if (!string.IsNullOrEmpty(uuttypeIDS))
                    {
                        conditionList.Add(" UUTTypeID in (" + uuttypeIDS + ") ");
                    }
                    if (!string.IsNullOrEmpty(uutsubtypeIDS))
                    {
                        conditionList.Add(" UUTSubTypeID in (" + uutsubtypeIDS + ") ");
                    }
                    if (conditionList.Count > 0)
                    {
                        // The levels are ORed, so a record matching any selected class, type or
                        // subtype passes. Example: classes 1 and 2 plus type 5 give " and (
                        // UUTClassID in (1,2)  or  UUTTypeID in (5) ) ".
                        string statementMainClass = String.Join(" or ", conditionList);
                        CalibrationDataWhere.Append(" and (" + statementMainClass + ") ");
                    }
                }
                else if (uutTypeNode != null)
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        // A type node narrows the search to the single UUTTypeID read from the
                        // node's DataContext as a UUTType.
                        int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        CalibrationDataWhere.Append(string.Format(" and UUTTypeID = '{0}' ", uutTypeID));

                        
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        int? classID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        // For a class that UUTClassificationConstant reports as a process
                        // instrument, the filter is the type-ID list UUTTypeConstant returns for
                        // it, not the class ID. An empty list adds no filter. Other classes filter
                        // on UUTClassID.
                        if (UUTClassificationConstant.IsProcessInstrument(classID.Value))
                        {

                            List<int> processInstruments = UUTTypeConstant.GetProcessInstruments(classID.Value);
                            string processInstrumentsstr = String.Join(",", processInstruments.ToArray());
                            if (!string.IsNullOrEmpty(processInstrumentsstr))
                                CalibrationDataWhere.Append(" and UUTTypeID in (" + processInstrumentsstr + ")");
                        }
                        else
                        {
                            CalibrationDataWhere.Append(string.Format(" and  UUTClassID = '{0}' ", classID));
                        }
                    }
                    else
                    {
                        // Any other node kind restricts the search to every type ID UUTTypeHelper
                        // returns. If it returns none, no type filter is added.
                        List<int> uutTypeIdlist = UUTTypeHelper.GetAllUUTTypeIDList();
                        string uutTypeIdlistStr = String.Join(",", uutTypeIdlist.ToArray());
                        if (!string.IsNullOrEmpty(uutTypeIdlistStr))
                            CalibrationDataWhere.Append(" and  UUTTypeID in (" + uutTypeIdlistStr + ")");
                    }
                }
                if (!string.IsNullOrEmpty(recordNo))
                {
                    // The record number filter, like the name, factory, custom, sample, model and
                    // manufacturer filters below, is a substring match ('%text%') on
                    // CalibrationData's own columns, with the text passed through EscapeSql.
                    CalibrationDataWhere.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
                }
                // onlyContainHasResult overrides result: it keeps only Pass or UnPass rows, and
                // the result argument is then ignored. Otherwise result filters by exact StatusID,
                // unless it is Unknown, which adds no result filter.
                if (onlyContainHasResult)
                {
                    CalibrationDataWhere.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ",
                        CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                }
                else
                {
                    if (result != CalibrationRecordTestItemStatus.Unknown)
                    {
                        CalibrationDataWhere.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                    }
                }




                if (!string.IsNullOrEmpty(uutName))
                {
                    CalibrationDataWhere.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    CalibrationDataWhere.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTCustomNo))
                {
                    CalibrationDataWhere.Append(" and UUTCustomNo like '%" + EscapeSql(UUTCustomNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    CalibrationDataWhere.Append(" and UUTSampleNo like '%" + EscapeSql(UUTSampleNo) + "%'");
                }
                if (!string.IsNullOrEmpty(DUTNo))
                {
                    // DUTNo goes into otherWhere, not the outer clause. It later becomes its own
                    // DataID sub-select over CalibrationData.
                    otherWhere.Append(" and DUTNo like '%" + EscapeSql(DUTNo) + "%'");
                }
                if (!string.IsNullOrEmpty(uutModel))
                {
                    CalibrationDataWhere.Append(" and UUTModel like '%" + EscapeSql(uutModel) + "%'");
                }
                // dateType picks the column for the [begin, end) range. Values 1 (CreateDate) and
                // 2 (UpdateDate) filter here on the outer clause; values 3 to 5 filter in
                // privateWhere further down. The range includes begin and excludes end, and any
                // other dateType adds no date filter.
                if (dateType == 2)
                {
                    CalibrationDataWhere.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                        begin, end));
                }
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    CalibrationDataWhere.Append(" and UUTManufacturer like '%" + EscapeSql(Manufacturer) + "%'");
                }
                if (dateType == 1)
                {
                    CalibrationDataWhere.Append(string.Format(" and CreateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CreateDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                        begin, end));
                }

                // privateWhere starts from StartWhere. If none of the following filters is set,
                // its length stays at the prefix length and no sub-select is emitted.
                privateWhere.Append(StartWhere);
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    privateWhere.Append(" and ReserveNoOne like '%" + EscapeSql(ReserveNoOne) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    privateWhere.Append(" and ReserveNoTwo like '%" + EscapeSql(ReserveNoTwo) + "%'");
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    privateWhere.Append(" and Customer like '%" + EscapeSql(Customer) + "%'");
                }
                
                // A non-null CertGenerated adds its filter; dateType 3, 4 and 5 (CalDate,
                // DueDate, AuditDate) apply alongside it.
                if (CertGenerated != null)
                {
                    
                    if (CertGenerated.Value)
                    {
                        privateWhere.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        privateWhere.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                    
                }
                // Because 1 and 2 were handled above and this is an else-if chain, each dateType
                // value filters at most one date column in the whole query.
                if (dateType == 3)
                {
                    privateWhere.Append(string.Format(" and CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                            begin, end));
                }
                else if (dateType == 4)
                {
                    privateWhere.Append(string.Format(" and DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  DueDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                               begin, end));
                }
                else if (dateType == 5)
                {
                    privateWhere.Append(string.Format(" and AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  AuditDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                            begin, end));
                }


                // auditStatusSelectedIndex 1 keeps rows whose AuditStatus is null, 2 keeps rows
                // where it equals 1, and 3 keeps rows where it equals 0. Index 0 or any other
                // value adds nothing.
                if (auditStatusSelectedIndex == 1)
                {
                    privateWhere.Append(" and AuditStatus is null ");
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    privateWhere.Append(" and AuditStatus = 1 ");
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    privateWhere.Append(" and AuditStatus = 0 ");
                }

                // Approval index 1 keeps ApprovalStatus 1. Index 2 treats null the same as 0, so
                // rows never given a status count with the 0 rows.
                if (approveStatusSelectedIndex == 1)
                {
                    privateWhere.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    privateWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }

                // Upload index 1 keeps UploadStatus 1; index 2 keeps 0 or null. Any other index
                // leaves upload status unfiltered.
                if (isUploadRecordSelectedIndex == 1)
                {
                    privateWhere.Append(" and UploadStatus = 1 ");
                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    privateWhere.Append(" and (UploadStatus = 0 or UploadStatus is null)");
                }


                // When GlobalParamDAO.CanAccessAllCalibrationData returns false, only rows whose
                // Verifier equals the logged-in user's full name are kept. This is an exact match,
                // unlike the substring filters, and it forces the privateWhere sub-select to be
                // emitted.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    privateWhere.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "' ");
                }

                string indexJudgeCalibrationData = "";
                string indexJudgeCertificate = "";

                // With IsUseIndex set, the outer scan is hinted to DataRecordQueryA and the
                // privateWhere sub-select to DataRecordQueryB. With it unset, both strings stay
                // empty and MySQL picks its own indexes.
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexJudgeCalibrationData = "FORCE INDEX(DataRecordQueryA)";
                    indexJudgeCertificate = "FORCE INDEX(DataRecordQueryB)";

                }

                if (privateWhere.Length > StartWhere.Length)
                {
                    // privateWhere runs as a second pass over CalibrationData: its matching
                    // DataIDs form the derived table idtabelB, and the outer row must be one of
                    // them. privateWhere already starts with " where 1=1 ", so it follows the
                    // optional hint directly.
                    CalibrationDataWhere.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB)", indexJudgeCertificate, privateWhere));
                }
                if (otherWhere.Length > StartWhere.Length)
                {
                    // otherWhere is applied the same way through idtabelC, without an index hint.
                    CalibrationDataWhere.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)", otherWhere));
                }
                // The count uses the full combined clause but no LIMIT, so ItemsCount is the total
                // number of matches across all pages. FirstOrDefault yields 0 if no row comes
                // back.
                string queryCountStr = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexJudgeCalibrationData, CalibrationDataWhere);
                pagingConfig.ItemsCount = c.Database.SqlQuery<int>(queryCountStr).FirstOrDefault();
                // ItemsCount is assigned first, then SetPageNumber is called with QueryPageNumber,
                // and only afterwards is SkipCount read for the LIMIT. Reordering these steps
                // would change which values reach the LIMIT.
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
               
                // The page of IDs is selected inside the derived table idtabel, because MySQL
                // rejects LIMIT directly inside an IN subquery. Wrapping it lets the outer "DataID
                // IN (...)" use the limited list.
                public_Sb.Append("select idtabel.* from (select DataID from CalibrationData  " + indexJudgeCalibrationData); 
                public_Sb.Append(CalibrationDataWhere);

                
                // CreateDate descending picks the newest records first, and DataNumber descending
                // orders rows that share a CreateDate, so the LIMIT window is cut from a stable
                // ordering.
                public_Sb.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                // MySQL's LIMIT takes offset then count. A negative SkipCount is clamped to 0.
                // Example: SkipCount 40 and ItemsCountPerPage 20 give " LIMIT 40 ,20 ", which is
                // rows 41 to 60 of the ordered matches.
                int StartIndex = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                public_Sb.Append(" LIMIT " + StartIndex + " ," + pagingConfig.ItemsCountPerPage + " ");
                public_Sb.Append(" ) AS idtabel");



                // Full rows are read from CalibrationDataView for just the page's IDs, so the view
                // is queried only for the page.
                whereSb.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", public_Sb.ToString()));
                var query = c.Database.SqlQuery<CalibrationDataView>(whereSb.ToString());
                // The outer IN query has no ORDER BY, so the server may return the page in any
                // order. The in-memory sort restores the CreateDate, DataNumber descending order
                // that was used to pick the page.
                var list = query.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList();

               
                
                // SetSequence receives the 1-based position of the page's first row; SkipCount 40
                // passes 41. Because of the null-conditional, the argument is an int?.
                var resultList = list.SetSequence(pagingConfig?.SkipCount + 1); 

                return new ObservableCollection<CalibrationDataView>(resultList);
            }           
        }
        public ObservableCollection<CertificateDataView> GetDataByCondition(SearchConditionWithUUTType uutTypes, 
            PagingConfig pagingConfig, Wpf.CommonResx.Treeview.TreeViewNode uutTypeNode, BusinessType bunsinessType, string uutName, string recordNo, string certNo, string customer,
            string factoryNo, string sampleNo, string customNo, string reserveNoOne,
            string reserveNoTwo, string model, string verifier, string Operator, int dateSelectedIndex, DateTime datePickerLow,
            DateTime datePickerTop, int isPrintCertSelectedIndex, int isPrintLabelSelectedIndex,
            int isBackupSelectedIndex, int auditStatusSelectedIndex,int approveStatusSelectedIndex = 0, string dutNo = "")
        {
            // Searches certificate records and returns one page of CertificateDataView rows.
            // Record columns go into calibrationWhere; certificate, business, people, date and
            // status filters go into certWhere. BuildDate and the print, label and backup flags go
            // into innerWhere, run against the CertificateData table; DUTNo goes into otherWhere.
            // pagingConfig must be supplied, because it is dereferenced without a check.
            StringBuilder public_Sb = new StringBuilder();
            StringBuilder whereSb = new StringBuilder();
          
           
           
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                string useCalibrationDataIndexName = "";
                string useCertificateIndexName = "";

                // Only the A and B hints exist here: A for the outer scan and B for the certWhere
                // sub-select. The otherWhere and innerWhere sub-selects get no hint.
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    useCalibrationDataIndexName = "FORCE INDEX(DataRecordQueryA)";
                    useCertificateIndexName = "FORCE INDEX(DataRecordQueryB)";
                }

                StringBuilder calibrationWhere = new StringBuilder();
                StringBuilder certWhere = new StringBuilder();
                StringBuilder otherWhere = new StringBuilder();
                // Unlike the record searches, the base clause keeps certificate rows,
                // IsCertificateData=1, that are not deleted.
                calibrationWhere.Append(" WHERE IsDelete=0  AND IsCertificateData=1  ");
                otherWhere.Append(StartWhere);
                // Type filtering follows the same rules as the record search: the multi-selection
                // wins, the tree node is used only when it is empty, and a null node then adds no
                // type filter.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {
                    string uutclassIDS = String.Join(",", uutTypes.UUTClassIDs.ToArray());
                    string uuttypeIDS = String.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    string uutsubtypeIDS = String.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                    List<string> conditionList = new List<string>();
                    if (!string.IsNullOrEmpty(uutclassIDS))
                    {
                        conditionList.Add(" UUTClassID in (" + uutclassIDS + ") ");
                    }
                    if (!string.IsNullOrEmpty(uuttypeIDS))
                    {
                        conditionList.Add(" UUTTypeID in (" + uuttypeIDS + ") ");
                    }
                    if (!string.IsNullOrEmpty(uutsubtypeIDS))
                    {
                        conditionList.Add(" UUTSubTypeID in (" + uutsubtypeIDS + ") ");
                    }
                    if (conditionList.Count > 0)
                    {
                        string statementMainClass = String.Join(" or ", conditionList);
                        calibrationWhere.Append(" and (" + statementMainClass + ") ");
                    }
                }
                else if (uutTypeNode != null)
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        calibrationWhere.Append(string.Format(" and UUTTypeID = '{0}' ", uutTypeID));
                      
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                         int? classID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        if (UUTClassificationConstant.IsProcessInstrument(classID.Value))
                        {
                            List<int> processInstruments = UUTTypeConstant.GetProcessInstruments(classID.Value);
                            string processInstrumentsstr = String.Join(",", processInstruments.ToArray());
                            if (!string.IsNullOrEmpty(processInstrumentsstr))
                                calibrationWhere.Append(" and UUTTypeID in (" + processInstrumentsstr + ")");

                        }
                        else
                        {
                            calibrationWhere.Append(string.Format(" and  UUTClassID = '{0}' ", classID));
                        }
                    }
                    else
                    {
                        List<int> uutTypeIdlist = UUTTypeHelper.GetAllUUTTypeIDList();
                        string uutTypeIdlistStr = String.Join(",", uutTypeIdlist.ToArray());
                        if (!string.IsNullOrEmpty(uutTypeIdlistStr))
                             calibrationWhere.Append(" and  UUTTypeID in (" + uutTypeIdlistStr + ")");
                    }

                }

                // The name, factory, sample, custom and record-number filters are substring
                // matches on the outer row. The model filter below is an exact match instead.
                if (!string.IsNullOrEmpty(uutName))
                {
                    calibrationWhere.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    calibrationWhere.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
                }
                if (!string.IsNullOrEmpty(sampleNo))
                {
                    calibrationWhere.Append(" and UUTSampleNo like '%" + EscapeSql(sampleNo) + "%'");
                }
                if (!string.IsNullOrEmpty(customNo))
                {
                    calibrationWhere.Append(" and UUTCustomNo like '%" + EscapeSql(customNo) + "%'");
                }
                if (!string.IsNullOrEmpty(dutNo))
                {
                    // DUTNo again goes to otherWhere and is applied as its own DataID sub-select.
                    otherWhere.Append(" and DUTNo like '%" + EscapeSql(dutNo) + "%'");
                }
                if (!string.IsNullOrEmpty(recordNo))
                {
                    calibrationWhere.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
                }
                if (!string.IsNullOrEmpty(model))
                {
                    // The model is compared with '=', not LIKE, so only an exact (escaped) model
                    // value matches here.
                    calibrationWhere.Append(" and UUTModel = '" + EscapeSql(model) + "' ");
                }
                // certWhere starts from StartWhere, so it is emitted as a sub-select only if a
                // certificate-level filter or the verifier rule is added below.
                certWhere.Append(StartWhere);

                if (!string.IsNullOrEmpty(certNo))
                {
                    certWhere.Append(" and CertNo like '%" + EscapeSql(certNo) + "%'");
                }
                // A business type whose TypeID is 0 or -1 adds no filter. Any other TypeID filters
                // BusinessTypeID exactly.
                if (bunsinessType.TypeID != 0 && bunsinessType.TypeID != -1)
                {
                    certWhere.Append(string.Format(" and BusinessTypeID = '{0}' ", bunsinessType.TypeID));
                }
                if (!string.IsNullOrEmpty(customer))
                {
                    certWhere.Append(" and Customer like '%" + EscapeSql(customer) + "%'");
                }
                if (!string.IsNullOrEmpty(reserveNoOne))
                {
                    certWhere.Append(" and ReserveNoOne like '%" + EscapeSql(reserveNoOne) + "%'");
                }
                if (!string.IsNullOrEmpty(reserveNoTwo))
                {
                    certWhere.Append(" and ReserveNoTwo like '%" + EscapeSql(reserveNoTwo) + "%'");
                }
                if (!string.IsNullOrEmpty(verifier))
                {
                    // Verifier and Operator are substring filters. The visibility rule below adds
                    // a separate exact Verifier match, and both can apply together.
                    certWhere.Append(" and Verifier like '%" + EscapeSql(verifier) + "%'");
                }
                if (!string.IsNullOrEmpty(Operator))
                {
                    certWhere.Append(" and Operator like '%" + EscapeSql(Operator) + "%'");
                }

                // dateSelectedIndex 2, 3 and 4 filter CalDate, DueDate and AuditDate in certWhere;
                // index 1 filters BuildDate in innerWhere further down. Only the date part of each
                // picker is used, and the upper bound is the following midnight, so the whole last
                // day is included. Picking the same day in both pickers covers exactly that day.
                // Rows with a null date are excluded.
                if (dateSelectedIndex == 2)
                {
                    DateTime dt1 = DateTime.Now.Date;
                    DateTime dt2 = DateTime.Now.Date;
                    if (true)
                    {
                        dt1 = datePickerLow.Date;
                        certWhere.Append(string.Format(" and CalDate is not null and  CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' ", dt1));
                    }
                    if (true)
                    {
                        // Adding one day to datePickerTop's date makes the strict "<" bound end at
                        // the start of the next day rather than at midnight of the chosen day.
                        dt2 = datePickerTop.Date.AddDays(1);
                        certWhere.Append(string.Format(" and CalDate is not null and  CalDate < '{0:yyyy-MM-dd HH:mm:ss}' ", dt2));
                    }
                }
                if (dateSelectedIndex == 3)
                {
                    DateTime dt1 = DateTime.Now.Date;
                    DateTime dt2 = DateTime.Now.Date;
                    if (true)
                    {
                        dt1 = datePickerLow.Date;
                        certWhere.Append(string.Format(" and DueDate is not null and  DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' ", dt1));
                    }
                    if (true)
                    {
                        dt2 = datePickerTop.Date.AddDays(1);
                        certWhere.Append(string.Format(" and DueDate is not  null and  DueDate < '{0:yyyy-MM-dd HH:mm:ss}' ", dt2));
                    }
                }
                if (dateSelectedIndex == 4)
                {
                    DateTime dt1 = DateTime.Now.Date;
                    DateTime dt2 = DateTime.Now.Date;
                    if (true)
                    {
                        dt1 = datePickerLow.Date;
                        certWhere.Append(string.Format(" and AuditDate is not  null and  AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' ", dt1));
                    }
                    if (true)
                    {
                        dt2 = datePickerTop.Date.AddDays(1);
                        certWhere.Append(string.Format(" and AuditDate is not  null and  AuditDate < '{0:yyyy-MM-dd HH:mm:ss}' ", dt2));
                    }
                }

                // The audit and approval indexes map to the same conditions as in the record
                // search, but here they land in certWhere.
                if (auditStatusSelectedIndex == 1)
                {
                    certWhere.Append(" and AuditStatus is null ");
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    certWhere.Append(" and AuditStatus = 1 ");
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    certWhere.Append(" and AuditStatus = 0 ");
                }

                if (approveStatusSelectedIndex == 1)
                {
                    certWhere.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    certWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }


                // Users without access to all data only see certificate rows whose Verifier
                // exactly equals their own full name.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    certWhere.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "' ");
                }


                if (certWhere.Length > StartWhere.Length)
                {
                    // certWhere becomes a DataID sub-select over CalibrationData, with the
                    // DataRecordQueryB hint when enabled. It is added only when a
                    // certificate-level filter was set.
                    calibrationWhere.Append(string.Format(" and DataID IN( select idtabelB.* from (select DataID from CalibrationData {0}   {1}) AS idtabelB) ", useCertificateIndexName, certWhere));
                }
                if (otherWhere.Length > StartWhere.Length)
                {
                    calibrationWhere.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC) ", otherWhere));
                }

                // innerWhere filters the CertificateData table, which is tied back to the record
                // only through DataID. Like the other secondary clauses, it starts from StartWhere
                // and is used only if something is appended.
                StringBuilder innerWhere = new StringBuilder();
                innerWhere.Append(StartWhere);
                if (dateSelectedIndex == 1)
                {
                    DateTime dt1 = DateTime.Now.Date;
                    DateTime dt2 = DateTime.Now.Date;
                    if (true)
                    {
                        dt1 = datePickerLow.Date;
                        // BuildDate uses the same whole-day range rule as the other dates: from
                        // the low picker's midnight up to, but excluding, the midnight after the
                        // top picker.
                        innerWhere.Append(string.Format(" and BuildDate is not null and BuildDate>= '{0:yyyy-MM-dd HH:mm:ss}'", dt1));
                    }
                    if (true)
                    {
                        dt2 = datePickerTop.Date.AddDays(1);
                        innerWhere.Append(string.Format(" and BuildDate is not null and BuildDate < '{0:yyyy-MM-dd HH:mm:ss}'", dt2));
                    }

                }
                // The print, backup and label flags all use index 1 for value 1 and index 2 for 0
                // or null, so a null flag counts as not set.
                if (isPrintCertSelectedIndex == 1)
                {
                    innerWhere.Append(" and CertPrinted = 1 ");
                }
                else if (isPrintCertSelectedIndex == 2)
                {
                    innerWhere.Append(" and (CertPrinted = 0 or CertPrinted is null)");
                }

                if (isBackupSelectedIndex == 1)
                {
                    innerWhere.Append(" and CertDataSyncStatus = 1 ");
                }
                else if (isBackupSelectedIndex == 2)
                {
                    innerWhere.Append(" and ( CertDataSyncStatus is null  or CertDataSyncStatus = 0 ) ");
                }
                if (isPrintLabelSelectedIndex == 1)
                {
                    innerWhere.Append(" and LabelPrinted = 1 ");
                }
                else if (isPrintLabelSelectedIndex == 2)
                {
                    innerWhere.Append(" and (LabelPrinted = 0 or LabelPrinted is null)");
                }
                if (innerWhere.Length > StartWhere.Length)
                {
                    // CertificateData rows matching innerWhere supply their DataIDs through the
                    // derived table idtabelCe, and the outer record must be one of them.
                    calibrationWhere.Append(string.Format(" and DataID IN(select idtabelCe.* from (select DataID from CertificateData {0}) AS idtabelCe) ", innerWhere));
                }
                // The count covers all three sub-selects and the outer clause but no LIMIT. It is
                // stored before the page is set, as in the record search.
                string queryCountStr = string.Format(" select count(DataID) from CalibrationData  {0} {1} ", useCalibrationDataIndexName, calibrationWhere);
                pagingConfig.ItemsCount = c.Database.SqlQuery<int>(queryCountStr).FirstOrDefault();
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);

                // Same paging pattern as the record search: a LIMITed DataID list wrapped in the
                // derived table idtabel so that it can sit inside IN.
                public_Sb.Append("select idtabel.* from (select DataID from CalibrationData " + useCalibrationDataIndexName); 
                public_Sb.Append(calibrationWhere);

                public_Sb.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                int StartIndex = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount; 
                public_Sb.Append(" LIMIT " + StartIndex + " ," + pagingConfig.ItemsCountPerPage + " ");
                public_Sb.Append(" ) AS idtabel");

                // Full rows for the page come from CertificateDataView, not CalibrationDataView.
                whereSb.Append(string.Format(" select * from CertificateDataView WHERE  DataID IN ({0}) ", public_Sb.ToString()));

                var query = c.Database.SqlQuery<CertificateDataView>( whereSb.ToString());
                // The in-memory sort restores the page order, since the IN query itself carries no
                // ORDER BY.
                var list = query.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList();

                var resultList = list.SetSequence(pagingConfig?.SkipCount + 1); 

                return new ObservableCollection<CertificateDataView>(resultList);
            }
            
        }

        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {
            
            // Finds calibration records from scanned barcode data and returns one page of
            // CalibrationDataView rows. The scanned text is matched exactly. ScannerDataSubType
            // decides the column and the clause: whereStatement for the record's own columns,
            // whereCertificate for certificate and reserve numbers, and whereOther for DUTNo and
            // the UUT Guid. pagingConfig must be supplied.
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                //返回总数量
                StringBuilder whereStatement = new StringBuilder();
                StringBuilder whereCertificate = new StringBuilder();
                StringBuilder whereOther = new StringBuilder();
                // Base clause: only non-deleted calibration records (IsCertificateData=0), the
                // same as the record search.
                whereStatement.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                whereCertificate.Append(StartWhere);
                whereOther.Append(StartWhere);
                // For a record barcode, any sub-type not listed below falls through to the final
                // else and is matched as a DataID.
                if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        // The record number is matched exactly against DataNumber, not as a
                        // substring as in the condition searches.
                        whereStatement.Append(" and DataNumber = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        // A certificate number is checked in the certificate sub-select, not on
                        // the outer row.
                        whereCertificate.Append(" and CertNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        whereStatement.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        whereStatement.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        whereStatement.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        whereStatement.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        whereCertificate.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)

                    {
                        whereCertificate.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)

                    {
                        whereOther.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else
                    {
                        whereStatement.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
                    }

                    // If the scanner supplied a UUT type, the match is further narrowed to that
                    // UUTTypeID on the outer row.
                    if (data.ScannerUUTType != null)
                    {

                        whereStatement.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));

                    }
                }
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {

                    // For a UUT barcode, a Guid is matched against UUTID through whereOther. This
                    // branch has no final else: an unlisted sub-type adds no text filter, leaving
                    // only the base clause and any type filter. A ScannerDataType that is neither
                    // record nor UUT adds no filter at all.
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        whereOther.Append(" and UUTID = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        whereStatement.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        whereStatement.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        whereStatement.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        whereCertificate.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)

                    {
                        whereCertificate.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        whereOther.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
                    }

                    if (data.ScannerUUTType != null)
                    {
                        whereStatement.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));

                    }


                }


                string useCalibrationDataIndexName = "";
                string useCertIndexName = "";
                string useOtherIndexName = "";

                // Three hints here: A for the outer scan, B for the certificate sub-select and C
                // for the other sub-select. Without IsUseIndex, all three stay empty.
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    useCalibrationDataIndexName = " FORCE INDEX(DataRecordQueryA) ";
                    useCertIndexName = " FORCE INDEX(DataRecordQueryB) ";
                    useOtherIndexName = " FORCE INDEX(DataRecordQueryC) ";
                }

                StringBuilder innerBuilder = new StringBuilder();
                          
                StringBuilder sb = new StringBuilder();
                if (whereCertificate.Length > StartWhere.Length)
                {
                    // Reserve and certificate-number matches become a DataID sub-select
                    // (idtabelB), emitted only when whereCertificate grew past the prefix.
                    whereStatement.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB)", useCertIndexName, whereCertificate));
                }
                if (whereOther.Length > StartWhere.Length)
                {
                    // DUTNo and UUTID matches become a second DataID sub-select (idtabelC) with
                    // the C hint.
                    whereStatement.Append(string.Format(" and DataID IN(select idtabelC.* from (select DataID from CalibrationData {0}  {1}) AS idtabelC)",useOtherIndexName, whereOther));
                }
                // The total number of matches is counted before the page is set, and SkipCount is
                // read after SetPageNumber.
                string queryCountStr = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", useCalibrationDataIndexName, whereStatement);
                pagingConfig.ItemsCount = db.Database.SqlQuery<int>(queryCountStr).FirstOrDefault();
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);

                innerBuilder.Append("select idtabel.* from (select DataID from CalibrationData  " + useCalibrationDataIndexName + " ");
               
                innerBuilder.Append(whereStatement);

                innerBuilder.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                int StartIndex = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                // Negative SkipCount is clamped to 0 before it becomes the LIMIT offset.
                innerBuilder.Append(" LIMIT " + StartIndex + " ," + pagingConfig.ItemsCountPerPage + " ");
                innerBuilder.Append(" ) AS idtabel");

                // Full rows come from CalibrationDataView for the page's IDs only.
                sb.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0})", innerBuilder));

                var data1 = db.Database.SqlQuery<CalibrationDataView>(sb.ToString());
                // Server order of the IN result is not defined, so the page is re-sorted newest
                // first in memory.
                List<CalibrationDataView> result = data1.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList();
                
                var resultList = result.SetSequence(pagingConfig?.SkipCount + 1); 

                return new ObservableCollection<CalibrationDataView>(resultList);

            }
           
            
        }
		public ObservableCollection<CalibrationData> GetCalibrationDataByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
		{
			
			// Performs the same barcode lookup as GetCalibrationDataViewByBarCodeData but returns
			// CalibrationData rows. It also accepts a null pagingConfig: then no count is run, no
			// LIMIT is added, and every match is returned in one list.
			using(Cal2Context db=Cal2Context.CreateInstance())
			{
				//返回总数量
				StringBuilder whereStatement = new StringBuilder();
				StringBuilder whereCertificate = new StringBuilder();
				StringBuilder whereOther = new StringBuilder();
				whereStatement.Append(" WHERE IsDelete=0 and IsCertificateData=0");
				whereCertificate.Append(StartWhere);
				whereOther.Append(StartWhere);
				// The sub-type dispatch is the same as in the view lookup. For a record barcode,
				// unlisted sub-types fall back to a DataID match.
				if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
				{
					if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
					{
						whereStatement.Append(" and DataNumber = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
					{
						whereCertificate.Append(" and CertNo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
					{
						whereStatement.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
					{
						whereStatement.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
					{
						whereStatement.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
					{
						whereStatement.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
					{
						whereCertificate.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)

					{
						whereCertificate.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)

					{
						whereOther.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
					}
					else
					{
						whereStatement.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
					}
 
					if (data.ScannerUUTType != null)
					{
						
						whereStatement.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));

					}
				}
				else if (data.ScannerDataType == ScannerDataType.UUT)
				{

					// For a UUT barcode there is no fallback, so an unlisted sub-type adds no text
					// filter.
					if (data.ScannerDataSubType == ScannerDataSubType.Guid)
					{
						whereOther.Append(" and UUTID = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
					{
						whereStatement.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
					{
						whereStatement.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
					{
						whereStatement.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
					{
						whereCertificate.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)

					{
						whereCertificate.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
					{
						whereOther.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
					}

					if (data.ScannerUUTType != null)
					{
						whereStatement.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));

					}
					
					
				}
				

				string useCalibrationDataIndexName = "";
				string useCertIndexName = "";
				string useOtherIndexName = "";

				if (CalibrationDataQueryHelper.IsUseIndex)
				{
					useCalibrationDataIndexName = " FORCE INDEX(DataRecordQueryA) ";
					useCertIndexName = " FORCE INDEX(DataRecordQueryB) ";
					useOtherIndexName = " FORCE INDEX(DataRecordQueryC) ";
				}

				StringBuilder innerBuilder = new StringBuilder();
				
				StringBuilder sb = new StringBuilder();
				if (whereCertificate.Length > StartWhere.Length)
				{
					whereStatement.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB)", useCertIndexName, whereCertificate));
				}
				if (whereOther.Length > StartWhere.Length)
				{
					whereStatement.Append(string.Format(" and DataID IN(select idtabelC.* from (select DataID from CalibrationData {0}  {1}) AS idtabelC)", useOtherIndexName, whereOther));
				}
				// Counting and page setup run only when a pagingConfig is given.
				if (pagingConfig != null)
				{
                    string sql = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", useCalibrationDataIndexName, whereStatement);
                    pagingConfig.ItemsCount = db.Database.SqlQuery<int>(sql).FirstOrDefault();
                    pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
				}


                innerBuilder.Append("select idtabel.* from (select DataID from CalibrationData  " + useCalibrationDataIndexName + " ");

                innerBuilder.Append(whereStatement);

                innerBuilder.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                // Without paging, the derived table holds every matching DataID, still ordered
                // newest first.
                if (pagingConfig != null)
                {
                    int StartIndex = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                    innerBuilder.Append(" LIMIT " + StartIndex + " ," + pagingConfig.ItemsCountPerPage + " ");
                }

                innerBuilder.Append(" ) AS idtabel");

                // Rows are read straight from the CalibrationData table, not from a view.
                sb.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0})", innerBuilder));

                var data1 = db.Database.SqlQuery<CalibrationData>(sb.ToString());

                List<CalibrationData> result = data1.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList();

				
				// With a null pagingConfig the argument is null, because the null-conditional
				// stops before the + 1 is applied.
				var resultList = result.SetSequence(pagingConfig?.SkipCount + 1); 

				return new ObservableCollection<CalibrationData>(resultList);

			}
			

		}

		public CalibrationData GetCalibrationDatas(long UUTTypeID, string uutConfigurationID, string loginUser)
        {
            // Returns the most recently updated calibration record of the given UUT type that was
            // made with the given UUT configuration by the given operator, or null if none exists.
            // The record must not be deleted, must not be certificate data, and must have a
            // TestResult that is set and not 10. It takes two queries: the first returns only the
            // DataID, the second loads the full row.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {


                string useCalibrationDataIndexName= "";
                string DataRecordQueryBIndexName = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    useCalibrationDataIndexName = "FORCE INDEX(DataRecordQueryA)";
                    DataRecordQueryBIndexName = "FORCE INDEX(DataRecordQueryB)";

                }

                // UUTTypeID is a long and goes in unquoted; the configuration ID and operator are
                // escaped text. The configuration and operator match runs as a sub-select with the
                // B hint. Sorting by UpdateDate descending with LIMIT 1 keeps only the newest
                // match.
                string str = string.Format( @" select DataID from CalibrationData {0} where UUTTypeID={1} and IsDelete= 0 and IsCertificateData = 0 and TestResult is not null and TestResult!=10 " +
                   @" and  DataID IN(SELECT idTable.*" +
                    @"FROM(SELECT DataID FROM  CalibrationData {2} WHERE UUTConfigurationID = '{3}' and Operator = '{4}') AS idTable) order by UpdateDate desc LIMIT 1", useCalibrationDataIndexName, UUTTypeID, DataRecordQueryBIndexName, EscapeSql(uutConfigurationID), EscapeSql(loginUser));
                var id = context.Database.SqlQuery<string>(str).FirstOrDefault();
                // A missing or empty DataID returns null without running the second query.
                if (!string.IsNullOrEmpty(id))
                {
                    str = @" select * from CalibrationData where DataID= '" + id + "' ";
                    // The second query goes through the CalibrationDatas set's SqlQuery, so the
                    // row is materialised as a CalibrationData entity of that set.
                    return context.CalibrationDatas.SqlQuery(str).FirstOrDefault();
                }
                return null;
            }
              
            
        }
		
		public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig, Wpf.CommonResx.Treeview.TreeViewNode uutTypeNode, string recordNo,
             CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo,
             string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Customer, bool? CertGenerated, string uutModel,
             int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
          
            // Runs the same record search as GetCalibrationDataViewByCondition but returns
            // CalibrationData rows. With uutTypes empty, a null tree node falls to the last branch
            // and restricts the search to all type IDs from UUTTypeHelper. The page is set with
            // pagingConfig.Query instead of SetPageNumber. Rows come back in server order, with no
            // in-memory sort and no SetSequence. pagingConfig must be supplied.
            StringBuilder public_Sb = new StringBuilder();
            StringBuilder whereSb = new StringBuilder();

           
           
           
            using (Cal2Context c = Cal2Context.CreateInstance())
			{
				StringBuilder CalibrationDataWhere = new StringBuilder();
				StringBuilder privateWhere = new StringBuilder();
                StringBuilder otherWhere = new StringBuilder();

                CalibrationDataWhere.Append(" where IsDelete=0 and IsCertificateData=0");
				otherWhere.Append(StartWhere);
                if (uutTypes != null && !uutTypes.IsEmpty())
                {

                    string uutclassIDS = String.Join(",", uutTypes.UUTClassIDs.ToArray());
                    string uuttypeIDS = String.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    string uutsubtypeIDS = String.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                    List<string> conditionList = new List<string>();
                    if (!string.IsNullOrEmpty(uutclassIDS))
                    {
                        // These entries carry no surrounding spaces, unlike the view search, but
                        // the resulting condition is the same.
                        conditionList.Add("UUTClassID in (" + uutclassIDS + ")");
                    }
                    if (!string.IsNullOrEmpty(uuttypeIDS))
                    {
                        conditionList.Add("UUTTypeID in (" + uuttypeIDS + ")");
                    }
                    if (!string.IsNullOrEmpty(uutsubtypeIDS))
                    {
                        conditionList.Add("UUTSubTypeID in (" + uutsubtypeIDS + ")");
                    }
                    if (conditionList.Count > 0)
                    {
                        string statementMainClass = String.Join(" or ", conditionList);
                        CalibrationDataWhere.Append(" and (" + statementMainClass + ")");
                    }
                }
                else
                {
                    // This chain also runs when uutTypeNode is null: both "is" checks are false
                    // for null, so the final else adds the full type list.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        CalibrationDataWhere.Append(string.Format(" and UUTTypeID = '{0}' ", uutTypeID));

                       
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                         int? classID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        if (UUTClassificationConstant.IsProcessInstrument(classID.Value))
                        {

                            List<int> processInstruments = UUTTypeConstant.GetProcessInstruments(classID.Value);
                            string processInstrumentsstr = String.Join(",", processInstruments.ToArray());
                            if (!string.IsNullOrEmpty(processInstrumentsstr))
                                CalibrationDataWhere.Append(" and UUTTypeID in (" + processInstrumentsstr + ")");
                        }
                        else
                        {
                            CalibrationDataWhere.Append(string.Format(" and  UUTClassID = '{0}' ", classID));
                        }
                    }
                    else
                    {
                        List<int> uutTypeIdlist = UUTTypeHelper.GetAllUUTTypeIDList();
                        string uutTypeIdlistStr = String.Join(",", uutTypeIdlist.ToArray());
                        if (!string.IsNullOrEmpty(uutTypeIdlistStr))
                            CalibrationDataWhere.Append(" and  UUTTypeID in (" + uutTypeIdlistStr + ")");
                    }
                }
                if (!string.IsNullOrEmpty(recordNo))
				{
					CalibrationDataWhere.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
				}
				// As in the view search, onlyContainHasResult overrides result, and Unknown means
				// no result filter.
				if (onlyContainHasResult)
				{
					CalibrationDataWhere.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ",
						CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
				}
				else
				{
					if (result != CalibrationRecordTestItemStatus.Unknown)
					{
						CalibrationDataWhere.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
					}
				}


				

				if (!string.IsNullOrEmpty(uutName))
				{
					CalibrationDataWhere.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
				}
				if (!string.IsNullOrEmpty(factoryNo))
				{
					CalibrationDataWhere.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
				}
				if (!string.IsNullOrEmpty(UUTCustomNo))
				{
					CalibrationDataWhere.Append(" and UUTCustomNo like '%" + EscapeSql(UUTCustomNo) + "%'");
				}
				if (!string.IsNullOrEmpty(UUTSampleNo))
				{
					CalibrationDataWhere.Append(" and UUTSampleNo like '%" + EscapeSql(UUTSampleNo) + "%'");
				}
                // DUTNo goes to otherWhere and becomes its own DataID sub-select.
                if (!string.IsNullOrEmpty(DUTNo))
                {
                    otherWhere.Append(" and DUTNo like '%" + EscapeSql(DUTNo) + "%'");
                }
                if (!string.IsNullOrEmpty(uutModel))
				{
					CalibrationDataWhere.Append(" and UUTModel like '%" + EscapeSql(uutModel) + "%'");
				}
				if (dateType == 2)
				{
                    CalibrationDataWhere.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                        begin, end));
                }
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    CalibrationDataWhere.Append(" and UUTManufacturer like '%" + EscapeSql(Manufacturer) + "%'");
                }
                if (dateType == 1)
				{
					CalibrationDataWhere.Append(string.Format(" and CreateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CreateDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
						begin, end));
				}
				
				// The reserve number, customer, certificate state, date 3 to 5, status and
				// verifier filters are collected here, just as in the view search.
				privateWhere.Append(StartWhere);
				if (!string.IsNullOrEmpty(ReserveNoOne))
				{
					privateWhere.Append(" and ReserveNoOne like '%" + EscapeSql(ReserveNoOne) + "%'");
				}
				if (!string.IsNullOrEmpty(ReserveNoTwo))
				{
					privateWhere.Append(" and ReserveNoTwo like '%" + EscapeSql(ReserveNoTwo) + "%'");
				}
				if (!string.IsNullOrEmpty(Customer))
				{
					privateWhere.Append(" and Customer like '%" + EscapeSql(Customer) + "%'");
				}
                
                if (CertGenerated != null)
                {
					
					if (CertGenerated.Value)
					{
                        privateWhere.Append(" and CertGenerated = 1");
                    }
					else
					{
						privateWhere.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
					}
					
				}
				if (dateType == 3)
				{
					privateWhere.Append(string.Format(" and CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
							begin, end));
				}
				else if (dateType == 4)
				{
					privateWhere.Append(string.Format(" and DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  DueDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
						 		begin, end));
				}
				else if (dateType == 5)
				{
                    privateWhere.Append(string.Format(" and AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  AuditDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
						 		begin, end));
				}
               

				if (auditStatusSelectedIndex == 1)
				{
					privateWhere.Append(" and AuditStatus is null ");
				}
				else if (auditStatusSelectedIndex == 2)
				{
					privateWhere.Append(" and AuditStatus = 1 ");
				}
				else if (auditStatusSelectedIndex == 3)
				{
					privateWhere.Append(" and AuditStatus = 0 ");
				}

                if (approveStatusSelectedIndex == 1)
                {
                    privateWhere.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    privateWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }

                if (isUploadRecordSelectedIndex == 1)
				{
					privateWhere.Append(" and UploadStatus = 1 ");
				}
				else if (isUploadRecordSelectedIndex == 2)
				{
					privateWhere.Append(" and (UploadStatus = 0 or UploadStatus is null)");
				}

       
                // Users without access to all data only see rows whose Verifier exactly equals
                // their own full name.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
					privateWhere.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "' ");
				}

                string indexJudgeCalibrationData = "";
                string indexJudgeCertificate = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexJudgeCalibrationData = "FORCE INDEX(DataRecordQueryA)";
                    indexJudgeCertificate = "FORCE INDEX(DataRecordQueryB)";

                }

                // privateWhere becomes the idtabelB sub-select, with the B hint when enabled.
                if (privateWhere.Length > StartWhere.Length)
                {
                    CalibrationDataWhere.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB)", indexJudgeCertificate, privateWhere));
                }
                if (otherWhere.Length > StartWhere.Length)
                {
                    CalibrationDataWhere.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)", otherWhere));
                }
                string queryCountStr = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexJudgeCalibrationData, CalibrationDataWhere);
                pagingConfig.ItemsCount = c.Database.SqlQuery<int>(queryCountStr).FirstOrDefault();
                // Query is called here instead of SetPageNumber. ItemsCount is still assigned
                // before it, and SkipCount is read after it.
                pagingConfig.Query(pagingConfig.QueryPageNumber);

                public_Sb.Append("select idtabel.* from (select DataID from CalibrationData  " + indexJudgeCalibrationData);
                public_Sb.Append(CalibrationDataWhere);
                public_Sb.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                // Negative SkipCount is clamped to 0 for the LIMIT offset.
                int StartIndex = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                public_Sb.Append(" LIMIT " + StartIndex + " ," + pagingConfig.ItemsCountPerPage + " ");
                public_Sb.Append(" ) AS idtabel");


				whereSb.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", public_Sb.ToString()));
				var query = c.Database.SqlQuery<CalibrationData>(whereSb.ToString());

                // The outer query has no ORDER BY and the list is not sorted in memory, so the
                // page's rows keep whatever order the server returns.
                return new ObservableCollection<CalibrationData>(query.ToList());
			}
        }

        public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList,  string recordNo, string certNo, string orderNo, string uutId, string uutName, string factoryNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, string uutModel, 
             int dateType, DateTime begin, DateTime end, bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus,bool? containtNotPassData, bool? certGenerated ,string DUTNo = "")
        {
            // Record search driven by plain values instead of UI selections, returning
            // CalibrationData rows. Types come from a single ID list. Each nullable boolean adds
            // nothing when null and picks one of two conditions otherwise. pagingConfig may be
            // null, in which case every match is returned unpaged.
            StringBuilder public_Sb = new StringBuilder();
            StringBuilder whereSb = new StringBuilder();
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                StringBuilder CalibrationDataWhere = new StringBuilder();
                StringBuilder privateWhere = new StringBuilder();
                StringBuilder otherWhere = new StringBuilder();

                CalibrationDataWhere.Append(" where IsDelete=0 and IsCertificateData=0");
                otherWhere.Append(StartWhere);
                // With at most one possible entry, the OR join yields just " and (UUTTypeID in
                // (...))". A null or empty uutTypeIDList adds no type filter.
                List<string> conditionList = new List<string>();
                string uuttypeIDS = null;
                if (uutTypeIDList != null)
                {
                    uuttypeIDS = String.Join(",", uutTypeIDList.ToArray());
                }
                if (!string.IsNullOrEmpty(uuttypeIDS))
                {
                    conditionList.Add("UUTTypeID in (" + uuttypeIDS + ")");
                }
                if (conditionList.Count > 0)
                {
                    string statementMainClass = String.Join(" or ", conditionList);
                    CalibrationDataWhere.Append(" and (" + statementMainClass + ")");
                }
                if (!string.IsNullOrEmpty(recordNo))
                {
                    CalibrationDataWhere.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
                }
                // orderNo is matched as a substring of UUTCustomNo.
                if (!string.IsNullOrEmpty(orderNo))
                {
                    CalibrationDataWhere.Append(" and UUTCustomNo like '%" + EscapeSql(orderNo) + "%'");
                }

                // containtNotPassData true keeps Pass or UnPass results, and false keeps only
                // Pass. Null leaves TestResult unfiltered, so rows without a result are included
                // too.
                if (containtNotPassData != null)
                {
                    if (containtNotPassData.Value)
                        CalibrationDataWhere.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ", CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                    else
                        CalibrationDataWhere.Append(string.Format(" and TestResult = '{0}' ", CalibrationRecordTestItemStatus.Pass.StatusID));
                }

                // uutId is an exact match on UUTID in the outer clause, unlike the substring
                // filters around it.
                if (!string.IsNullOrEmpty(uutId))
                {
                    CalibrationDataWhere.Append(" and UUTID = '" + EscapeSql(uutId) + "' ");
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    CalibrationDataWhere.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    CalibrationDataWhere.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    CalibrationDataWhere.Append(" and UUTSampleNo like '%" + EscapeSql(UUTSampleNo) + "%'");
                }

                if (!string.IsNullOrEmpty(DUTNo))
                {
                    otherWhere.Append(" and DUTNo like '%" + EscapeSql(DUTNo) + "%'");
                }

                if (!string.IsNullOrEmpty(uutModel))
                {
                    CalibrationDataWhere.Append(" and UUTModel like '%" + EscapeSql(uutModel) + "%'");
                }

                // Operator is filtered here on the outer row and again inside privateWhere below.
                // Both conditions test the same CalibrationData column.
                if (!string.IsNullOrEmpty(Operator))
                {
                    CalibrationDataWhere.Append(" and Operator like '%" + EscapeSql(Operator) + "%'");
                }
                // dateType 1 and 2 filter CreateDate and UpdateDate on the outer row over [begin,
                // end). Values 3 to 5 are handled in privateWhere.
                if (dateType == 2)
                {
                    CalibrationDataWhere.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                        begin, end));
                }
                if (dateType == 1)
                {
                    CalibrationDataWhere.Append(string.Format(" and CreateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CreateDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                        begin, end));
                }

                privateWhere.Append(StartWhere);
                // The certificate number is a substring filter in privateWhere. That puts it in
                // the idtabelB sub-select rather than on the outer row.
                if (!string.IsNullOrEmpty(certNo))
                {
                    privateWhere.Append(" and CertNo like '%" + EscapeSql(certNo) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    privateWhere.Append(" and ReserveNoOne like '%" + EscapeSql(ReserveNoOne) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    privateWhere.Append(" and ReserveNoTwo like '%" + EscapeSql(ReserveNoTwo) + "%'");
                }

                if (!string.IsNullOrEmpty(Operator))
                {
                    privateWhere.Append(" and Operator like '%" + EscapeSql(Operator) + "%'");
                }

                if (!string.IsNullOrEmpty(Customer))
                {
                    privateWhere.Append(" and Customer like '%" + EscapeSql(Customer) + "%'");
                }
                // certGenerated false also matches a null CertGenerated.
                if (certGenerated != null)
                {
                    if (certGenerated.Value)
                    {
                        privateWhere.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        privateWhere.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                // Only one of CalDate, DueDate or AuditDate can be filtered, selected by dateType
                // 3, 4 or 5.
                if (dateType == 3)
                {
                    privateWhere.Append(string.Format(" and CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                            begin, end));
                }
                else if (dateType == 4)
                {
                    privateWhere.Append(string.Format(" and DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  DueDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                               begin, end));
                }
                else if (dateType == 5)
                {
                    privateWhere.Append(string.Format(" and AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  AuditDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                            begin, end));
                }

                // Here a false auditStatus also matches a null AuditStatus. In the index-based
                // searches, null and 0 are separate choices.
                if (auditStatus != null)
                {
                    if (auditStatus.Value)
                        privateWhere.Append(" and AuditStatus = 1 ");
                    else
                        privateWhere.Append(" and (AuditStatus = 0 or AuditStatus is null) ");
                }
                if (approvalStatus != null)
                {
                    if (approvalStatus.Value)
                        privateWhere.Append(" and ApprovalStatus = 1 ");
                    else
                        privateWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null) ");
                }

                // dataSyncStatus filters CertDataSyncStatus on CalibrationData, with false also
                // matching null.
                if (dataSyncStatus != null)
                {
                    if (dataSyncStatus.Value)
                        privateWhere.Append(" and CertDataSyncStatus = 1 ");
                    else
                        privateWhere.Append(" and (CertDataSyncStatus = 0 or CertDataSyncStatus is null) ");
                }

                string indexJudgeCalibrationData = "";
                string indexJudgeCertificate = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexJudgeCalibrationData = "FORCE INDEX(DataRecordQueryA)";
                    indexJudgeCertificate = "FORCE INDEX(DataRecordQueryB)";

                }

                // privateWhere becomes the idtabelB sub-select. It is emitted only if one of the
                // filters above was added.
                if (privateWhere.Length > StartWhere.Length)
                {
                    CalibrationDataWhere.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB)", indexJudgeCertificate, privateWhere));
                }
                if (otherWhere.Length > StartWhere.Length)
                {
                    CalibrationDataWhere.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)", otherWhere));
                }

                // Counting and page setup run only with a pagingConfig, and Query is used to set
                // the page.
                if (pagingConfig != null)
                {
                    string queryCountStr = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexJudgeCalibrationData, CalibrationDataWhere);
                    pagingConfig.ItemsCount = c.Database.SqlQuery<int>(queryCountStr).FirstOrDefault();
                    pagingConfig.Query(pagingConfig.QueryPageNumber);
                }

                public_Sb.Append("select idtabel.* from (select DataID from CalibrationData  " + indexJudgeCalibrationData); 
                public_Sb.Append(CalibrationDataWhere);


                public_Sb.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");

                // Without paging, no LIMIT is added, and the derived table holds every matching
                // DataID.
                if (pagingConfig != null)
                {
                    int StartIndex = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                    public_Sb.Append(" LIMIT " + StartIndex + " ," + pagingConfig.ItemsCountPerPage + " ");
                }

                public_Sb.Append(" ) AS idtabel");



                whereSb.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", public_Sb.ToString()));
                var query = c.Database.SqlQuery<CalibrationData>(whereSb.ToString());
                // Rows come back in server order; no in-memory sort is applied.
                return new ObservableCollection<CalibrationData>(query.ToList());
            }
        }
		public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(CalibrationRecordTestItemStatus result, DateTime begin, DateTime end)
		{
			
			// Returns every certificate record (IsCertificateData=1, not deleted) with a type
			// listed by UUTTypeHelper and a CalDate in [begin, end) as CalibrationDataView rows. A
			// TestResult filter applies unless result is Unknown. There is no paging: no count, no
			// LIMIT.
			StringBuilder public_Sb = new StringBuilder();
			StringBuilder whereSb = new StringBuilder();
			using (Cal2Context c = Cal2Context.CreateInstance())
			{
				string useCalibrationDataIndexName = "";
				string useCertificateIndexName = "";

				if (CalibrationDataQueryHelper.IsUseIndex)
				{
					useCalibrationDataIndexName = " FORCE INDEX(DataRecordQueryA) ";
					useCertificateIndexName = " FORCE INDEX(DataRecordQueryB) ";
			
				}

				StringBuilder calibrationWhere = new StringBuilder();
				StringBuilder certWhere = new StringBuilder();
			
				calibrationWhere.Append(" WHERE IsDelete=0  AND IsCertificateData=1  ");
				// Every type ID from UUTTypeHelper is allowed. If the helper returns none, no type
				// filter is added.
				List<int> uutTypeIdlist = UUTTypeHelper.GetAllUUTTypeIDList();
				string uutTypeIdlistStr = String.Join(",", uutTypeIdlist.ToArray());
				if (!string.IsNullOrEmpty(uutTypeIdlistStr))
					calibrationWhere.Append(" and  UUTTypeID in (" + uutTypeIdlistStr + ")");
				

				if (result != CalibrationRecordTestItemStatus.Unknown)
				{
					calibrationWhere.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
				}

				
				// certWhere has no StartWhere prefix here. It begins with the CalDate condition,
				// and the WHERE keyword comes from the format string at the sub-select, so this
				// sub-select is always added.
				certWhere.Append(string.Format("  CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
						begin, end));

				if (!GlobalParamDAO.CanAccessAllCalibrationData())
				{
					// Users without access to all data get only rows whose Verifier exactly equals
					// their full name.
					certWhere.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "' ");
				}
				calibrationWhere.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0} WHERE  {1}) AS idtabelB) ", useCertificateIndexName, certWhere));


				

				// The derived table wraps the ID list even though there is no LIMIT. Its ORDER BY
				// does not fix the final order; the in-memory sort below does.
				public_Sb.Append("select idtabel.* from (select DataID from CalibrationData  " + useCalibrationDataIndexName + " ");
				public_Sb.Append(calibrationWhere);
				public_Sb.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
				public_Sb.Append(" ) AS idtabel ");



				whereSb.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", public_Sb.ToString()));

				var query = c.Database.SqlQuery<CalibrationDataView>(whereSb.ToString());
				// The outer IN query carries no ORDER BY, so the result is sorted newest first in
				// memory.
				var list = query.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList();
                return new ObservableCollection<CalibrationDataView>(list);
			}
			
        }

        public List<string> GetIds(string connString, bool isSQLiteConnString, bool isDateRange, DateTime migrationStartDate, DateTime migrationEndDate, List<int> migrationUUTTypeIDs, bool isMigrationAllUUTTypes, bool IsCertificateData)
        {
			// Lists the DataIDs of either calibration or certificate rows from the database named
			// by connString, with descending DataID order. The list can be limited to an
			// UpdateDate range and to given type IDs. IsDelete is not part of the clause, so rows
			// of either IsDelete value are listed.
			using (Cal2Context c = Cal2Context.CreateInstance(connString, isSQLiteConnString))
            {
                

                string useCalibrationDataIndexName = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    // Only the A hint is used, and only when IsUseIndex is set.
                    useCalibrationDataIndexName = " FORCE INDEX(DataRecordQueryA) ";

                }

                StringBuilder whereStatement = new StringBuilder();
                string IsCertificateData1 = IsCertificateData ? "1" : "0";
                // IsCertificateData is inserted as the literal 1 or 0 chosen from the flag, and
                // rows with a null DataID are skipped.
                whereStatement.Append(" WHERE DataID is  not NULL  AND IsCertificateData = " + IsCertificateData1 + "  ");
                if (isDateRange)
                {
                    
                    // The update-date range includes migrationStartDate and excludes
                    // migrationEndDate.
                    whereStatement.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ",
                        migrationStartDate, migrationEndDate));
                }
                // The type filter applies only when isMigrationAllUUTTypes is false and the list
                // holds at least one ID. Otherwise rows of every type are returned.
                if (!isMigrationAllUUTTypes && migrationUUTTypeIDs != null && migrationUUTTypeIDs.Count > 0)
                {
                 
                    string uutTypeIDs = String.Join(",", migrationUUTTypeIDs.ToArray());
                    if (!string.IsNullOrEmpty(uutTypeIDs))
                    {
                        whereStatement.Append(" and UUTTypeID in (" + uutTypeIDs + ") ");
                    }
                }
                // Results are returned as strings in descending DataID order, as compared by the
                // database.
                string str = string.Format(" select DataID from CalibrationData {0} {1} order by DataID desc", useCalibrationDataIndexName, whereStatement);
                return c.Database.SqlQuery<string>(str).ToList();


            }

           
        }

        public List<string> GetGroupByField(object fieldName, int indexType = 0)
        {
            // Returns the distinct non-null values of one CalibrationData column over non-deleted
            // rows, sorted ascending by that column and read as strings. indexType 1 switches the
            // hint to DataRecordQueryC; any other value keeps DataRecordQueryA. Without
            // IsUseIndex, no hint is used.
            string useCalibrationDataIndexName = "";
            if (CalibrationDataQueryHelper.IsUseIndex)
            {
                useCalibrationDataIndexName = " FORCE INDEX(DataRecordQueryA)  ";
                if (indexType == 1)
                {
                    useCalibrationDataIndexName = " FORCE INDEX(DataRecordQueryC) ";
                }

            }
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // The field name is backtick-quoted once and the same quoted text is used in the
                // SELECT, WHERE and ORDER BY parts.
                string column = QuoteIdentifier(fieldName);
                string str = string.Format(" select DISTINCT {0}  FROM CalibrationData  {1}   WHERE IsDelete is not null and IsDelete=0 and {2} is not NULL  ORDER BY {3}", column,
                    useCalibrationDataIndexName, column, column);

                return db.Database.SqlQuery<string>(str).ToList();
            }
        }

        private static string QuoteIdentifier(object name)
        {
            // Backtick-quotes an identifier for MySQL. Each dot-separated part is trimmed, loses
            // its surrounding backticks and has inner backticks doubled. Example: " db.`Name` "
            // becomes `db`.`Name`, and a`b becomes `a``b`. A null name converts to an empty string
            // and yields ``.
            string text = Convert.ToString(name).Trim();
            string[] parts = text.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = "`" + parts[i].Trim().Trim('`').Replace("`", "``") + "`";
            }
            return String.Join(".", parts);
        }

        private static string EscapeSql(object value)
        {
            // Prepares a value for use inside a single-quoted MySQL string literal. Backslashes
            // are doubled because MySQL treats the backslash as an escape character in literals by
            // default, and single quotes are doubled. Example: it's\a becomes it''s\\a. A null
            // value converts to an empty string; all other characters pass through unchanged.
            string text = Convert.ToString(value);
            return text.Replace("\\", "\\\\").Replace("'", "''");
        }
    }

}
