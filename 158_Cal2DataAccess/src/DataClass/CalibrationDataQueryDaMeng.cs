/*
 * Builds SQL text for searching calibration and certificate records and runs it through the
 * Database.SqlQuery of a Cal2Context created per call. Most searches collect conditions in up to
 * four builders. One holds conditions written straight into the outer WHERE over CalibrationData,
 * and the others hold conditions that become "DataID IN (select DataID ...)" subqueries over
 * CalibrationData or CertificateData. The paged searches first count the matches into
 * PagingConfig.ItemsCount, then let PagingConfig take the requested page (SetPageNumber or Query),
 * then read SkipCount and ItemsCountPerPage to pick one page of DataIDs by ROW_NUMBER, and finally
 * load table or view rows for those IDs. Shared pieces are the StartWhere seed, the quote-doubling
 * helper and the optional index names switched by CalibrationDataQueryHelper.IsUseIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase.Scanner;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Each public method opens its own Cal2Context with CreateInstance inside a using block and
    /// disposes it before returning, so nothing is carried between calls; the only instance state
    /// is the read-only StartWhere text.
    /// </summary>
    public class CalibrationDataQueryDaMeng : ICalibrationDataQuery
    {
        /// <summary>
        /// Seed for the subquery builders. Because 1=1 is always true, any number of " and ..."
        /// clauses can be appended without treating the first one specially. A builder whose Length
        /// still equals StartWhere.Length has had nothing appended, and each method uses exactly
        /// that length test to decide whether to emit the matching subquery.
        /// </summary>
        private readonly string StartWhere = " where 1=1 ";

        /// <summary>
        /// Doubles every single quote so a value placed between quotes in the SQL text stays one
        /// string literal; for example a'b becomes a''b. A null input returns null, and
        /// concatenating null yields an empty literal such as like '%%'. Only quotes change, so %
        /// and _ typed by the user keep their wildcard meaning inside like patterns.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Paged search over calibration records (IsDelete=0, IsCertificateData=0) that returns one
        /// page of CalibrationDataView rows and stores the total match count in
        /// pagingConfig.ItemsCount. Null or empty text filters add no condition. dateType chooses
        /// the column for the half-open range [begin, end): 1 CreateDate, 2 UpdateDate, 3 CalDate,
        /// 4 DueDate, 5 AuditDate, anything else no date filter. The audit, approval and upload
        /// indexes add nothing when 0.
        /// </summary>
        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig,
            TreeViewNode uutTypeNode, string recordNo, CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo,
            string Customer,  bool? CertGenerated, string uutModel, int dateType, DateTime begin, DateTime end,
            int auditStatusSelectedIndex, int isUploadRecordSelectedIndex,bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer="",string DUTNo="")
        {
            StringBuilder sbsqlPage = new StringBuilder();
            // sbsqlidtabel receives the inner query that selects one page of DataIDs, and
            // sbsqlPage wraps it in the final select on the view.
            StringBuilder sbsqlidtabel = new StringBuilder();
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                // sbWhereCD holds conditions on the outer CalibrationData query, sbWhereEX
                // collects columns filtered through a DataID IN subquery, and sbWhereDUT collects
                // the DUTNo condition, which gets its own subquery.
                StringBuilder sbWhereCD = new StringBuilder();
                StringBuilder sbWhereEX = new StringBuilder();
                StringBuilder sbWhereDUT = new StringBuilder();
                // The outer WHERE begins with real conditions instead of StartWhere, so every
                // later clause starts with " and" and the outer builder is never length-tested.
                sbWhereCD.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sbWhereDUT.Append(StartWhere);
                // A non-null, non-empty multi-selection takes precedence over the tree node.
                // Example: class IDs 1,2 and type ID 5 with no subtypes give " and ( UUTClassID in
                // (1,2) or UUTTypeID in (5) )", so a row matching any one list is kept. If all
                // three lists join to empty text, no type condition is added.
                if(uutTypes!=null && !uutTypes.IsEmpty())
                {
                    // IDs are joined as bare comma-separated values with no quotes; an empty
                    // collection joins to an empty string, which the checks below use to leave
                    // that list out.
                    var uutClassIDsArray = string.Join(",", uutTypes.UUTClassIDs.ToArray());
                    var uutTypeIDsArray = string.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    var uutSubTypeIDsArray = string.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                    var subwhereList = new List<string>();
                    if (!string.IsNullOrEmpty(uutClassIDsArray))
                    {
                        subwhereList.Add(" UUTClassID in (" + uutClassIDsArray + ") ");
                    }

                    if (!string.IsNullOrEmpty(uutTypeIDsArray))
                    {
                        subwhereList.Add(" UUTTypeID in (" + uutTypeIDsArray + ") ");
                    }

                    if (!string.IsNullOrEmpty(uutSubTypeIDsArray))
                    {
                        subwhereList.Add(" UUTSubTypeID in (" + uutSubTypeIDsArray + ") ");
                    }

                    if (subwhereList.Count > 0)
                    {
                        var subWhereStr = string.Join(" or ", subwhereList);
                        sbWhereCD.Append(" and (" + subWhereStr + ")");
                    }
                }
                else
                {
                    // Without a multi-selection the selected node decides: a type node filters to
                    // its one UUTTypeID, a classification node to its class, and any other node,
                    // null included, to every type ID from UUTTypeHelper. The node's DataContext
                    // must be the UUTType or UUTClassification matching the node kind, since the
                    // cast result is dereferenced directly.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        int? UUTTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        // The int? is formatted inside quotes, so a type ID of 7 gives UUTTypeID =
                        // '7' and a null ID would give an empty literal ''.
                        sbWhereCD.Append(string.Format(" and UUTTypeID = '{0}' ", UUTTypeID));
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        int? UUTClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        // ClassID must have a value because .Value throws
                        // InvalidOperationException otherwise. Process-instrument classes are
                        // matched by their list of type IDs rather than by UUTClassID; when that
                        // list is empty no type condition is added and every type passes.
                        if (UUTClassificationConstant.IsProcessInstrument(UUTClassID.Value))
                        {
                            List<int> uutTypeIDList = UUTTypeConstant.GetProcessInstruments(UUTClassID.Value);
                            string uutTypeIDs = string.Join(",", uutTypeIDList.ToArray());
                            if (!string.IsNullOrEmpty(uutTypeIDs))
                                sbWhereCD.Append(" and UUTTypeID in (" + uutTypeIDs + ")");
                        }
                        else
                            sbWhereCD.Append(string.Format(" and  UUTClassID = '{0}' ", UUTClassID));
                    }
                    else
                    {
                        // Restricting to all known type IDs keeps records whose type is not in
                        // that list out of the results; if the helper returns no IDs, the type
                        // filter is dropped entirely.
                        var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                        var uutTypeIDs = string.Join(",", uutTypeIDList.ToArray());
                        if (!string.IsNullOrEmpty(uutTypeIDs))
                            sbWhereCD.Append(" and  UUTTypeID in (" + uutTypeIDs + ")");
                    }
                }
                
                // Record numbers and most text fields match as substrings: recordNo 12 becomes
                // DataNumber like '%12%', which also matches 312 or 1205.
                if (!string.IsNullOrEmpty(recordNo))
                {
                    sbWhereCD.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
                }
                // onlyContainHasResult takes precedence and keeps rows whose TestResult is the
                // Pass or the UnPass StatusID, ignoring the result argument. Otherwise result
                // narrows to one StatusID unless it is Unknown, which leaves TestResult
                // unfiltered, so rows with no result are included too.
                if (onlyContainHasResult)
                {
                    sbWhereCD.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ", CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                }
                else {
                    if (result != CalibrationRecordTestItemStatus.Unknown)
                    {
                        sbWhereCD.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                    }
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    sbWhereCD.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    sbWhereCD.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTCustomNo))
                {
                    sbWhereCD.Append(" and UUTCustomNo like '%" + EscapeSql(UUTCustomNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    sbWhereCD.Append(" and UUTSampleNo like '%" + EscapeSql(UUTSampleNo) + "%'");
                }
                // DUTNo goes into sbWhereDUT rather than sbWhereCD and becomes a separate DataID
                // IN subquery further down.
                if (!string.IsNullOrEmpty(DUTNo))
                {
                    sbWhereDUT.Append(" and DUTNo like '%" + EscapeSql(DUTNo) + "%'");
                }
                if (!string.IsNullOrEmpty(uutModel))
                {
                    sbWhereCD.Append(" and UUTModel like '%" + EscapeSql(uutModel) + "%'");
                }
                // string.Format writes begin and end with the current culture's default DateTime
                // pattern inside quotes, so the database has to parse that text; the range
                // includes begin and excludes end.
                if (dateType == 2)
                {
                    sbWhereCD.Append(string.Format(" and UpdateDate >= '{0}' and  UpdateDate < '{1}' ", begin, end));
                }
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    sbWhereCD.Append(" and UUTManufacturer like '%" + EscapeSql(Manufacturer) + "%'");
                }
                // CreateDate and UpdateDate are columns of the outer query, while CalDate, DueDate
                // and AuditDate go into the subquery builder below; only one branch can match
                // because dateType holds one value.
                if (dateType == 1)
                {
                    sbWhereCD.Append(string.Format(" and CreateDate >= '{0}' and  CreateDate < '{1}' ", begin, end));
                }
                // sbWhereEX is seeded only here, so its later length test reflects exactly the
                // conditions appended between this line and the index selection.
                sbWhereEX.Append(StartWhere);
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    sbWhereEX.Append(" and ReserveNoOne like '%" + EscapeSql(ReserveNoOne) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    sbWhereEX.Append(" and ReserveNoTwo like '%" + EscapeSql(ReserveNoTwo) + "%'");
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    sbWhereEX.Append(" and Customer like '%" + EscapeSql(Customer) + "%'");
                }
                // The CalDate, DueDate and AuditDate ranges (dateType 3 to 5) apply also with a
                // CertGenerated filter.
                if (CertGenerated.HasValue)
                {
                    // true keeps only CertGenerated = 1; false keeps 0 and null alike, so rows
                    // where the flag was never set count as not generated.
                    if (CertGenerated.Value)
                    {
                        sbWhereEX.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        sbWhereEX.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                if (dateType == 3)
                {
                    sbWhereEX.Append(string.Format(" and CalDate >= '{0}' and  CalDate < '{1}' ", begin, end));
                }
                else if (dateType == 4)
                {
                    sbWhereEX.Append(string.Format(" and DueDate >= '{0}' and  DueDate < '{1}' ", begin, end));
                }
                else if (dateType == 5)
                {
                    sbWhereEX.Append(string.Format(" and AuditDate >= '{0}' and  AuditDate < '{1}' ", begin, end));
                }

                // Index 1 keeps rows with no AuditStatus, 2 keeps AuditStatus = 1, 3 keeps
                // AuditStatus = 0; 0 or any other index leaves audit state unfiltered.
                if (auditStatusSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and AuditStatus is null ");
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and AuditStatus = 1 ");
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    sbWhereEX.Append(" and AuditStatus = 0 ");
                }

                // Approval and upload follow one pattern: index 1 keeps flag = 1, index 2 keeps 0
                // or null, and any other index adds nothing.
                if (approveStatusSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }
                if (isUploadRecordSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and UploadStatus = 1 ");
                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and (UploadStatus = 0 or UploadStatus is null)");
                }

                //只有testtech和test管理规则才可以看所有信息，其他用户只能看到自己检定的信息
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    // The match is exact on the logged-in user's FullName; because it goes into
                    // sbWhereEX, the subquery is emitted for every such user even when no other
                    // subquery filter is set.
                    sbWhereEX.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "'");
                }
                
                string index2 = "";
                string index1 = "";
                // When IsUseIndex is set, index names are placed right after the table name in
                // FROM clauses: the A name for the outer count and page queries, the B name for
                // the sbWhereEX subquery. With the flag off both stay empty and the SQL carries no
                // index text.
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 =" index DataRecordQueryA";
                    index1 =" index DataRecordQueryB";
                }
                // The subquery is only emitted when something followed StartWhere; with only
                // Customer x set, the outer WHERE gains " and DataID IN (select DataID from
                // CalibrationData  where 1=1  and Customer like '%x%')".
                if (sbWhereEX.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN (select DataID from CalibrationData {0}  {1})", index1, sbWhereEX));
                }
                if (sbWhereDUT.Length > StartWhere.Length)
                {
                    // The DUT conditions are wrapped in a derived table aliased idtabelC whose
                    // DataID column feeds the IN list; no index name is applied on this path.
                    sbWhereCD.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)", sbWhereDUT));
                }
                // The count uses the same WHERE text as the page query below, so ItemsCount
                // matches the set the pages walk through; FirstOrDefault yields 0 if no row comes
                // back.
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", index2,sbWhereCD);
                pagingConfig.ItemsCount = cconDb.Database
                    .SqlQuery<int>(sqlCount).FirstOrDefault();
                // Must run after ItemsCount is assigned and before the page query reads SkipCount
                // and ItemsCountPerPage from pagingConfig.
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
                
                // Matching rows are numbered 1, 2, ... by CreateDate DESC, then DataNumber DESC;
                // the outer part keeps numbers above SkipCount and TOP caps them at
                // ItemsCountPerPage. With 20 per page and SkipCount 40, up to 20 IDs with RowId2
                // above 40 are taken.
                sbsqlidtabel.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS \"RowId2\" from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, index2));
                sbsqlidtabel.Append(sbWhereCD);
                // RowId2 is a double-quoted identifier, so the alias here and in the ROW_NUMBER
                // column must keep the same spelling and case.
                sbsqlidtabel.Append(string.Format(" ) AS idtabel where idtabel.\"RowId2\" > {0}", pagingConfig.SkipCount));
                // The page's DataIDs are used as an IN list against CalibrationDataView, so the
                // returned objects carry the view's columns rather than the table's.
                sbsqlPage.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", sbsqlidtabel));
                var _result = cconDb.Database.SqlQuery<CalibrationDataView>(sbsqlPage.ToString());
                var _resultlist = _result.ToList();
                // SetSequence is given a start of SkipCount + 1 and a step of 1, so with SkipCount
                // 40 numbering begins at 41 and continues across pages.
                var _sequenceList = _resultlist.SetSequence(pagingConfig?.SkipCount + 1, sequenceNumberInterval: 1);
                return new ObservableCollection<CalibrationDataView>(_sequenceList);
            }
        }

        /// <summary>
        /// Paged search over certificate records (IsDelete=0, IsCertificateData=1) returning
        /// CertificateDataView rows, with the same count-then-page flow as the calibration view
        /// search. dateSelectedIndex chooses the column: 1 BuildDate on CertificateData, 2 CalDate,
        /// 3 DueDate, 4 AuditDate. The print, label and backup indexes filter CertificateData
        /// through a fourth builder and its own subquery.
        /// </summary>
        public ObservableCollection<CertificateDataView> GetDataByCondition(
           SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig, TreeViewNode uutTypeNode,
           BusinessType bunsinessType,string uutName, string recordNo,  string certNo,string customer, string factoryNo,
           string sampleNo, string customNo, string reserveNoOne, string reserveNoTwo, string model, string verifier,string Operator,
           int dateSelectedIndex, DateTime datePickerLow, DateTime datePickerTop, int isPrintCertSelectedIndex,
           int isPrintLabelSelectedIndex, int isBackupSelectedIndex, int auditStatusSelectedIndex, int approveStatusSelectedIndex = 0, string dutNo ="")
        {
            StringBuilder sbsqlPage = new StringBuilder();
            StringBuilder sbsqlidtabel = new StringBuilder();
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbWhereCD = new StringBuilder();
                StringBuilder sbWhereEX = new StringBuilder();
                StringBuilder sbWhereDUT = new StringBuilder();
                // Certificate rows are stored in CalibrationData with IsCertificateData=1, so the
                // outer count and page queries still read the CalibrationData table.
                sbWhereCD.Append(" WHERE IsDelete=0 " +
                    " AND IsCertificateData=1 " +
                    " ");
                sbWhereDUT.Append(StartWhere);
                // Type selection works exactly as in the calibration search: the multi-selection
                // wins, otherwise the tree node, otherwise all known type IDs.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {
                    var uutClassIDsArray = string.Join(",", uutTypes.UUTClassIDs.ToArray());
                    var uutTypeIDsArray = string.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    var uutSubTypeIDsArray = string.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                    var subwhereList = new List<string>();
                    if (!string.IsNullOrEmpty(uutClassIDsArray))
                    {
                        subwhereList.Add(" UUTClassID in (" + uutClassIDsArray + ") ");
                    }

                    if (!string.IsNullOrEmpty(uutTypeIDsArray))
                    {
                        subwhereList.Add(" UUTTypeID in (" + uutTypeIDsArray + ") ");
                    }

                    if (!string.IsNullOrEmpty(uutSubTypeIDsArray))
                    {
                        subwhereList.Add(" UUTSubTypeID in (" + uutSubTypeIDsArray + ") ");
                    }

                    if (subwhereList.Count > 0)
                    {
                        var subWhereStr = string.Join(" or ", subwhereList);
                        sbWhereCD.Append(" and (" + subWhereStr + ") ");
                    }
                }
                else
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        int? UUTTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        sbWhereCD.Append(string.Format(" and UUTTypeID = '{0}' ", UUTTypeID));
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        int? UUTClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        if (UUTClassificationConstant.IsProcessInstrument(UUTClassID.Value))
                        {
                            List<int> uutTypeIDList = UUTTypeConstant.GetProcessInstruments(UUTClassID.Value);
                            string uutTypeIDs = string.Join(",", uutTypeIDList.ToArray());
                            if (!string.IsNullOrEmpty(uutTypeIDs))
                                sbWhereCD.Append(" and UUTTypeID in (" + uutTypeIDs + ")");
                        }
                        else
                            sbWhereCD.Append(string.Format(" and  UUTClassID = '{0}' ", UUTClassID));
                    }
                    else
                    {
                        var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                        var uutTypeIDs = string.Join(",", uutTypeIDList.ToArray());
                        if (!string.IsNullOrEmpty(uutTypeIDs))
                            sbWhereCD.Append(" and  UUTTypeID in (" + uutTypeIDs + ")");
                    }
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    sbWhereCD.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    sbWhereCD.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
                }
                if (!string.IsNullOrEmpty(sampleNo))
                {
                    sbWhereCD.Append(" and UUTSampleNo like '%" + EscapeSql(sampleNo) + "%'");
                }
                if (!string.IsNullOrEmpty(customNo))
                {
                    sbWhereCD.Append(" and UUTCustomNo like '%" + EscapeSql(customNo) + "%'");
                }
                // As elsewhere, DUTNo is matched only through the separate DUT subquery.
                if (!string.IsNullOrEmpty(dutNo))
                {
                    sbWhereDUT.Append(" and DUTNo like '%" + EscapeSql(dutNo) + "%'");
                }
                if (!string.IsNullOrEmpty(model))
                {
                    // Unlike the other text fields, the model must match exactly rather than as a
                    // substring.
                    sbWhereCD.Append(" and UUTModel = '" + EscapeSql(model) + "'");
                }

                if (!string.IsNullOrEmpty(recordNo))
                {
                    sbWhereCD.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
                }

                // From here on conditions go into sbWhereEX, which ends up in a DataID IN subquery
                // over CalibrationData.
                sbWhereEX.Append(StartWhere);

                if (!string.IsNullOrEmpty(certNo))
                {
                    sbWhereEX.Append(" and CertNo like '%" + EscapeSql(certNo) + "%'");
                }
                // Business type IDs 0 and -1 both add no condition; other IDs are written unquoted
                // as a number.
                if (bunsinessType.TypeID != 0 && bunsinessType.TypeID != -1)
                {
                    sbWhereEX.Append(string.Format(" and BusinessTypeID = {0} ", bunsinessType.TypeID));
                }
                if (!string.IsNullOrEmpty(customer))
                {
                    sbWhereEX.Append(" and Customer like '%" + EscapeSql(customer) + "%'");
                }
                if (!string.IsNullOrEmpty(reserveNoOne))
                {
                    sbWhereEX.Append(" and ReserveNoOne like '%" + EscapeSql(reserveNoOne) + "%'");
                }
                if (!string.IsNullOrEmpty(reserveNoTwo))
                {
                    sbWhereEX.Append(" and ReserveNoTwo like '%" + EscapeSql(reserveNoTwo) + "%'");
                }
                // verifier is a substring filter here; the login rule further down can add an
                // exact Verifier match as well, and both must then hold.
                if (!string.IsNullOrEmpty(verifier))
                {
                    sbWhereEX.Append(" and Verifier like '%" + EscapeSql(verifier) + "%'");
                }
                if (!string.IsNullOrEmpty(Operator))
                {
                    sbWhereEX.Append(" and Operator like '%" + EscapeSql(Operator) + "%'");
                }
                // Both bounds fall at midnight: datePickerLow's day for the lower bound, and the
                // day after datePickerTop for the exclusive upper bound. Picking the same day in
                // both pickers therefore covers that whole day up to the next midnight. The
                // initial DateTime.Now.Date values are always overwritten before use.
                if (dateSelectedIndex == 2)
                {
                    DateTime todayStartDate = DateTime.Now.Date,tomorrowStartDate=DateTime.Now.Date;
                    todayStartDate = datePickerLow.Date;
                    sbWhereEX.Append(string.Format(" and CalDate is not null and  CalDate >= '{0}' ", todayStartDate));
                    tomorrowStartDate = datePickerTop.Date;
                    tomorrowStartDate=tomorrowStartDate.AddDays(1);
                    tomorrowStartDate=tomorrowStartDate.Date;
                    sbWhereEX.Append(string.Format(" and CalDate is not null and  CalDate < '{0}' ", tomorrowStartDate));
                }
                // Same whole-day range as index 2, applied to DueDate.
                if (dateSelectedIndex == 3)
                {
                    DateTime todayStartDate = DateTime.Now.Date, tomorrowStartDate = DateTime.Now.Date;
                    todayStartDate = datePickerLow.Date;
                    sbWhereEX.Append(string.Format(" and DueDate is not null and  DueDate >= '{0}' ", todayStartDate));
                    tomorrowStartDate = datePickerTop.Date;
                    tomorrowStartDate=tomorrowStartDate.AddDays(1);
                    tomorrowStartDate=tomorrowStartDate.Date;
                    sbWhereEX.Append(string.Format(" and DueDate is not  null and  DueDate < '{0}' ", tomorrowStartDate));
                }
                // Same whole-day range, applied to AuditDate.
                if (dateSelectedIndex == 4)
                {
                    DateTime todayStartDate = DateTime.Now.Date, tomorrowStartDate = DateTime.Now.Date;
                    todayStartDate = datePickerLow.Date;
                    sbWhereEX.Append(string.Format(" and AuditDate is not  null and  AuditDate >= '{0}' ", todayStartDate));
                    tomorrowStartDate = datePickerTop.Date;
                    tomorrowStartDate=tomorrowStartDate.AddDays(1);
                    tomorrowStartDate=tomorrowStartDate.Date;
                    sbWhereEX.Append(string.Format(" and AuditDate is not  null and  AuditDate < '{0}' ", tomorrowStartDate));
                }

                // Audit index 1 keeps null AuditStatus, 2 keeps 1, 3 keeps 0; approval index 1
                // keeps 1 and 2 keeps 0 or null.
                if (auditStatusSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and AuditStatus is null ");
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and AuditStatus = 1 ");
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    sbWhereEX.Append(" and AuditStatus = 0 ");
                }
                if (approveStatusSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }

                //只有testtech和test管理规则才可以看所有信息，其他用户只能看到自己检定的信息
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    sbWhereEX.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "' ");
                }
                string index2 = "";
                string index1 = "";
                // These index names carry trailing spaces, unlike the calibration search, so the
                // surrounding format strings need no extra spacing.
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA ";
                    index1 = " index DataRecordQueryB ";
                }
                // Emitted only when a condition followed StartWhere, which the login rule alone is
                // enough to cause.
                if (sbWhereEX.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN(select DataID from CalibrationData {0} {1}) ", index1, sbWhereEX));
                }
                if (sbWhereDUT.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC) ", sbWhereDUT));
                }

                // CertificateData conditions are collected separately and joined through DataID,
                // so a certificate filter keeps a record only when a CertificateData row with the
                // same DataID meets all of them.
                StringBuilder sbWhereCF = new StringBuilder();
                sbWhereCF.Append(StartWhere);
                // BuildDate lives on CertificateData, so index 1 is the one date choice placed in
                // this builder; the range runs from datePickerLow's midnight to the midnight after
                // datePickerTop.
                if (dateSelectedIndex == 1)
                {
                    DateTime todayStartDate = DateTime.Now.Date, tomorrowStartDate = DateTime.Now.Date;
                    todayStartDate = datePickerLow.Date;
                    sbWhereCF.Append(string.Format(" and BuildDate is not null and BuildDate>= '{0}'", todayStartDate));
                    tomorrowStartDate = datePickerTop.Date;
                    tomorrowStartDate=tomorrowStartDate.AddDays(1);
                    tomorrowStartDate=tomorrowStartDate.Date;
                    sbWhereCF.Append(string.Format(" and BuildDate is not null and BuildDate < '{0}'", tomorrowStartDate));
                }

                // Index 1 keeps printed certificates and index 2 keeps unprinted ones, counting
                // null as unprinted; other indexes add nothing. The backup and label indexes below
                // use the same 1 / 2 pattern on their own columns.
                if (isPrintCertSelectedIndex == 1)
                {
                    sbWhereCF.Append(" and CertPrinted = 1 ");
                }
                else if (isPrintCertSelectedIndex == 2)
                {
                    sbWhereCF.Append(" and (CertPrinted = 0 or CertPrinted is null)");
                }

                if (isBackupSelectedIndex == 1)
                {
                    sbWhereCF.Append(" and CertDataSyncStatus = 1 ");
                }
                else if (isBackupSelectedIndex == 2)
                {
                    sbWhereCF.Append(" and ( CertDataSyncStatus is null  or CertDataSyncStatus = 0 ) ");
                }
                if (isPrintLabelSelectedIndex == 1)
                {
                    sbWhereCF.Append(" and LabelPrinted = 1 ");
                }
                else if (isPrintLabelSelectedIndex == 2)
                {
                    sbWhereCF.Append(" and (LabelPrinted = 0 or LabelPrinted is null)");
                }
                // Added only if a certificate condition was appended; no index name is used for
                // CertificateData.
                if (sbWhereCF.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN(select DataID from CertificateData  {0} ) ", sbWhereCF));
                }

                // Counted after every subquery has been attached, so the total reflects
                // certificate, DUT and login conditions alike.
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0} {1} ",index2,sbWhereCD);
                pagingConfig.ItemsCount = cconDb.Database
                    .SqlQuery<int>(sqlCount).FirstOrDefault();
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
                sbsqlidtabel.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS \"RowId2\" from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, index2));
                sbsqlidtabel.Append(sbWhereCD);
                sbsqlidtabel.Append(string.Format(" ) AS idtabel where idtabel.\"RowId2\" > {0}", pagingConfig.SkipCount));
                // The final rows come from CertificateDataView, matched by the same page of
                // DataIDs.
                sbsqlPage.Append(string.Format(" select * from CertificateDataView WHERE  DataID IN ({0}) ", sbsqlidtabel));
                var _result = cconDb.Database.SqlQuery<CertificateDataView>(sbsqlPage.ToString());
                var _resultlist = _result.ToList();
                // Numbering starts at SkipCount + 1, as in the calibration view search.
                var _sequenceList = _resultlist.SetSequence(pagingConfig?.SkipCount + 1, sequenceNumberInterval: 1);
                return new ObservableCollection<CertificateDataView>(_sequenceList);
            }
        }

        /// <summary>
        /// 通过二维码中包含的信息来查询数据
        /// </summary>
        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {
            // The scanned value is compared exactly rather than as a substring, and its subtype
            // decides which column it is compared with; counting, paging and sequence numbering
            // then run as in the condition searches.
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbWhereCD = new StringBuilder();
                StringBuilder sbWhereEX = new StringBuilder();
                StringBuilder sbWhereDUT = new StringBuilder();
                // Only calibration records (IsCertificateData=0) are searched, even when the
                // scanned value is a certificate number; that value is matched on CertNo through
                // the subquery.
                sbWhereCD.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sbWhereEX.Append(StartWhere);
                sbWhereDUT.Append(StartWhere);
                //如果是检定记录二维码(records/DataID/)
                if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
                {
                    // Each subtype writes one equality into the builder whose table side holds
                    // that column: record number, DataID and UUT numbers go to the outer query,
                    // certificate and reserve numbers to sbWhereEX, DUTNo to sbWhereDUT.
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        sbWhereCD.Append(" and DataNumber = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        sbWhereEX.Append(" and CertNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sbWhereCD.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbWhereCD.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbWhereCD.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbWhereCD.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereEX.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereEX.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereDUT.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else
                    {
                        sbWhereCD.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
                    }
                    // A scanned UUT type, when present, narrows either kind of code to that
                    // UUTTypeID.
                    if (data.ScannerUUTType != null)
                    {
                        sbWhereCD.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                //如果是被检定的器具二维码(UUT/UUTID/)
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {
                    // For a UUT code a Guid is compared with UUTID through the DUT subquery. A
                    // subtype not listed here adds no value condition, and a ScannerDataType other
                    // than these two adds none at all; then only IsDelete, IsCertificateData and
                    // the optional type remain, and the page can hold any such record.
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sbWhereDUT.Append(" and UUTID = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbWhereCD.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbWhereCD.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbWhereCD.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereEX.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereEX.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereDUT.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sbWhereCD.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                string index2 = "";
                string index1 = "";
                // The C index name is used only for the DUT subquery in the scan searches.
                string index3 = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA ";
                    index1 = " index DataRecordQueryB ";
                    index3 = " index DataRecordQueryC ";
                }
                StringBuilder sbsqlPage = new StringBuilder();
                StringBuilder sbsqlidtabel = new StringBuilder();
                if (sbWhereEX.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", index1, sbWhereEX));
                }
                // Here the DUT conditions go into a plain subquery carrying the C index name, not
                // into the idtabelC derived table used by the condition searches.
                if (sbWhereDUT.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", index3, sbWhereDUT));
                }
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", index2, sbWhereCD);
                pagingConfig.ItemsCount = cconDb.Database
                    .SqlQuery<int>(sqlCount).FirstOrDefault();
                // Page selection happens after the count, exactly as in the condition searches.
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
                
                sbsqlidtabel.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS \"RowId2\" from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, index2));
                sbsqlidtabel.Append(sbWhereCD);
                sbsqlidtabel.Append(string.Format(" ) AS idtabel where idtabel.\"RowId2\" > {0}", pagingConfig.SkipCount));
                sbsqlPage.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", sbsqlidtabel));
                var _result = cconDb.Database.SqlQuery<CalibrationDataView>(sbsqlPage.ToString());
                var _resultlist = _result.ToList();
                var _sequenceList = _resultlist.SetSequence(pagingConfig?.SkipCount + 1, sequenceNumberInterval: 1);
                return new ObservableCollection<CalibrationDataView>(_sequenceList);
            }
        }

        /// <summary>
        /// 通过二维码中包含的信息来查询数据
        /// </summary>
        public ObservableCollection<CalibrationData> GetCalibrationDataByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {
            // Same scan matching, counting and paging as the view version, but the final select
            // reads full rows from the CalibrationData table, and sequence numbers are still
            // assigned from SkipCount + 1.
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbWhereCD = new StringBuilder();
                StringBuilder sbWhereEX = new StringBuilder();
                StringBuilder sbWhereDUT = new StringBuilder();
                sbWhereCD.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sbWhereEX.Append(StartWhere);
                sbWhereDUT.Append(StartWhere);
                //如果是检定记录二维码(records/DataID/)
                if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        sbWhereCD.Append(" and DataNumber = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        // A certificate number is looked up through the CalibrationData subquery,
                        // so it only finds records whose CertNo column holds that exact value.
                        sbWhereEX.Append(" and CertNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sbWhereCD.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbWhereCD.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbWhereCD.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbWhereCD.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereEX.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereEX.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereDUT.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else
                    {
                        // Unmatched record subtypes are compared with DataID, as in the view
                        // version.
                        sbWhereCD.Append(" and DataID = '" + EscapeSql(data.Data) + "' ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sbWhereCD.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                //如果是被检定的器具二维码(UUT/UUTID/)
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        // A UUT Guid is compared with UUTID through the DUT subquery, with the C
                        // index name when IsUseIndex is set.
                        sbWhereDUT.Append(" and UUTID = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbWhereCD.Append(" and UUTFactoryNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbWhereCD.Append(" and UUTSampleNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbWhereCD.Append(" and UUTCustomNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereEX.Append(" and ReserveNoOne = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereEX.Append(" and ReserveNoTwo = '" + EscapeSql(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereDUT.Append(" and DUTNo = '" + EscapeSql(data.Data) + "' ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sbWhereCD.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                string index2 = "";
                string index1 = "";
                string index3 = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA ";
                    index1 = " index DataRecordQueryB ";
                    index3 = " index DataRecordQueryC ";
                }
                StringBuilder sbsqlPage = new StringBuilder();
                StringBuilder sbsqlidtabel = new StringBuilder();
                if (sbWhereEX.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", index1, sbWhereEX));
                }
                if (sbWhereDUT.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", index3, sbWhereDUT));
                }
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", index2, sbWhereCD);
                pagingConfig.ItemsCount = cconDb.Database
                    .SqlQuery<int>(sqlCount).FirstOrDefault();
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
                sbsqlidtabel.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS \"RowId2\" from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, index2));
                sbsqlidtabel.Append(sbWhereCD);
                sbsqlidtabel.Append(string.Format(" ) AS idtabel where idtabel.\"RowId2\" > {0}", pagingConfig.SkipCount));
                // The IN list is applied to the table itself, so each returned object is a
                // CalibrationData row with all of its columns.
                sbsqlPage.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", sbsqlidtabel));
                var _result = cconDb.Database.SqlQuery<CalibrationData>(sbsqlPage.ToString());
                var _resultlist = _result.ToList();
                var _sequenceList = _resultlist.SetSequence(pagingConfig?.SkipCount + 1, sequenceNumberInterval: 1);
                return new ObservableCollection<CalibrationData>(_sequenceList);
            }
        }
        /// <summary>
        /// Returns the most recently updated non-deleted calibration record of the given type that
        /// was made for uutConfigurationID by loginUser and whose TestResult is neither null nor
        /// '10', or null when none exists. The first query picks one DataID with TOP(1) ordered by
        /// UpdateDate desc; the second loads that row.
        /// </summary>
        public CalibrationData GetCalibrationDatas(long UUTTypeID, string uutConfigurationID, string loginUser)
        {
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                string index2 = "";
                string index1 = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA";
                    index1 = " index DataRecordQueryB";
                }
                // UUTTypeID is a long written inside quotes; the configuration and operator values
                // pass through EscapeSql, and Operator must equal loginUser exactly.
                string dataidstr = string.Format(" select TOP(1) DataID from CalibrationData {0} where UUTTypeID='{1}' and IsDelete= 0 and IsCertificateData=0 and TestResult is not null and TestResult!='10'  and  DataID IN(SELECT DataID FROM  CalibrationData {2} WHERE UUTConfigurationID = '{3}' and Operator = '{4}') order by UpdateDate desc",
                    index2, UUTTypeID,index1,EscapeSql(uutConfigurationID), EscapeSql(loginUser));
                var dataId = cconDb.Database.SqlQuery<string>(dataidstr).FirstOrDefault();
                if (!string.IsNullOrEmpty(dataId))
                {
                   string sql = " select * from CalibrationData where DataID= '" + EscapeSql(dataId) + "' ";
                   // The row is loaded through the CalibrationDatas set rather than
                   // Database.SqlQuery; FirstOrDefault gives null if no row with that DataID is
                   // found.
                   return cconDb.CalibrationDatas.SqlQuery(sql).FirstOrDefault();
                }
                return null;
            }
        }
        /// <summary>
        /// Same filters, type selection and count as the view search with this parameter list, but
        /// pages are read from the CalibrationData table, PagingConfig.Query is called instead of
        /// SetPageNumber, and no sequence numbers are assigned.
        /// </summary>
        public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig,
           TreeViewNode uutTypeNode, string recordNo, CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo,
            string Customer, bool? CertGenerated, string uutModel, int dateType, DateTime begin, DateTime end,
            int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
            StringBuilder sbsqlPage = new StringBuilder();
            StringBuilder sbsqlidtabel = new StringBuilder();
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbWhereCD = new StringBuilder();
                StringBuilder sbWhereEX = new StringBuilder();
                StringBuilder sbWhereDUT = new StringBuilder();
                sbWhereCD.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sbWhereDUT.Append(StartWhere);
                // Type selection follows the same three-way rule: multi-selection, then tree node,
                // then every known type ID.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {
                    var uutClassIDsArray = string.Join(",", uutTypes.UUTClassIDs.ToArray());
                    var uutTypeIDsArray = string.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    var uutSubTypeIDsArray = string.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                    var subwhereList = new List<string>();
                    if (!string.IsNullOrEmpty(uutClassIDsArray))
                    {
                        subwhereList.Add(" UUTClassID in (" + uutClassIDsArray + ") ");
                    }

                    if (!string.IsNullOrEmpty(uutTypeIDsArray))
                    {
                        subwhereList.Add(" UUTTypeID in (" + uutTypeIDsArray + ") ");
                    }

                    if (!string.IsNullOrEmpty(uutSubTypeIDsArray))
                    {
                        subwhereList.Add(" UUTSubTypeID in (" + uutSubTypeIDsArray + ") ");
                    }

                    if (subwhereList.Count > 0)
                    {
                        var subWhereStr = string.Join(" or ", subwhereList);
                        sbWhereCD.Append(" and (" + subWhereStr + ")");
                    }
                }
                else
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        int? UUTTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        sbWhereCD.Append(string.Format(" and UUTTypeID = '{0}' ", UUTTypeID));
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        int? UUTClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        if (UUTClassificationConstant.IsProcessInstrument(UUTClassID.Value))
                        {
                            List<int> uutTypeIDList = UUTTypeConstant.GetProcessInstruments(UUTClassID.Value);
                            string uutTypeIDs = string.Join(",", uutTypeIDList.ToArray());
                            if (!string.IsNullOrEmpty(uutTypeIDs))
                                sbWhereCD.Append(" and UUTTypeID in (" + uutTypeIDs + ")");
                        }
                        else
                            sbWhereCD.Append(string.Format(" and  UUTClassID = '{0}' ", UUTClassID));
                    }
                    else
                    {
                        var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                        var uutTypeIDs = string.Join(",", uutTypeIDList.ToArray());
                        if (!string.IsNullOrEmpty(uutTypeIDs))
                            sbWhereCD.Append(" and  UUTTypeID in (" + uutTypeIDs + ")");
                    }
                }

                if (!string.IsNullOrEmpty(recordNo))
                {
                    sbWhereCD.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
                }
                // onlyContainHasResult overrides result here as well.
                if (onlyContainHasResult)
                {
                    sbWhereCD.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ", CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                }
                else
                {
                    if (result != CalibrationRecordTestItemStatus.Unknown)
                    {
                        sbWhereCD.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                    }
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    sbWhereCD.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    sbWhereCD.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTCustomNo))
                {
                    sbWhereCD.Append(" and UUTCustomNo like '%" + EscapeSql(UUTCustomNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    sbWhereCD.Append(" and UUTSampleNo like '%" + EscapeSql(UUTSampleNo) + "%'");
                }
                // DUTNo goes to the separate DUT subquery.
                if (!string.IsNullOrEmpty(DUTNo))
                {
                    sbWhereDUT.Append(" and DUTNo like '%" + EscapeSql(DUTNo) + "%'");
                }
                if (!string.IsNullOrEmpty(uutModel))
                {
                    sbWhereCD.Append(" and UUTModel like '%" + EscapeSql(uutModel) + "%'");
                }
                if (dateType == 2)
                {
                    sbWhereCD.Append(string.Format(" and UpdateDate >= '{0}' and  UpdateDate < '{1}' ", begin, end));
                }
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    sbWhereCD.Append(" and UUTManufacturer like '%" + EscapeSql(Manufacturer) + "%'");
                }
                if (dateType == 1)
                {
                    sbWhereCD.Append(string.Format(" and CreateDate >= '{0}' and  CreateDate < '{1}' ", begin, end));
                }
                // Subquery conditions start here; the length test below tells whether any were
                // added.
                sbWhereEX.Append(StartWhere);
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    sbWhereEX.Append(" and ReserveNoOne like '%" + EscapeSql(ReserveNoOne) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    sbWhereEX.Append(" and ReserveNoTwo like '%" + EscapeSql(ReserveNoTwo) + "%'");
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    sbWhereEX.Append(" and Customer like '%" + EscapeSql(Customer) + "%'");
                }
                // Date types 3 to 5 apply also with a CertGenerated filter, as in the view search.
                if (CertGenerated.HasValue)
                {
                    if (CertGenerated.Value)
                    {
                        sbWhereEX.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        sbWhereEX.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                if (dateType == 3)
                {
                    sbWhereEX.Append(string.Format(" and CalDate >= '{0}' and  CalDate < '{1}' ", begin, end));
                }
                else if (dateType == 4)
                {
                    sbWhereEX.Append(string.Format(" and DueDate >= '{0}' and  DueDate < '{1}' ", begin, end));
                }
                else if (dateType == 5)
                {
                    sbWhereEX.Append(string.Format(" and AuditDate >= '{0}' and  AuditDate < '{1}' ", begin, end));
                }

                if (auditStatusSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and AuditStatus is null ");
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and AuditStatus = 1 ");
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    sbWhereEX.Append(" and AuditStatus = 0 ");
                }

                if (approveStatusSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }
                if (isUploadRecordSelectedIndex == 1)
                {
                    sbWhereEX.Append(" and UploadStatus = 1 ");
                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    sbWhereEX.Append(" and (UploadStatus = 0 or UploadStatus is null)");
                }

                //只有testtech和test管理规则才可以看所有信息，其他用户只能看到自己检定的信息
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    sbWhereEX.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "'");
                }
                string index2 = "";
                string index1 = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA";
                    index1 = " index DataRecordQueryB";
                }
                if (sbWhereEX.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN (select DataID from CalibrationData {0}  {1})", index1, sbWhereEX));
                }
                if (sbWhereDUT.Length > StartWhere.Length)
                {
                    // The DUT filter uses the idtabelC derived table, as in the view search.
                    sbWhereCD.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)", sbWhereDUT));
                }
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ",index2, sbWhereCD);
                pagingConfig.ItemsCount = cconDb.Database
                    .SqlQuery<int>(sqlCount).FirstOrDefault();
                // Query is handed the requested page after ItemsCount is set; SkipCount is read
                // only after this call.
                pagingConfig.Query(pagingConfig.QueryPageNumber);
                
                sbsqlidtabel.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS \"RowId2\" from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, index2));
                sbsqlidtabel.Append(sbWhereCD);
                sbsqlidtabel.Append(string.Format(" ) AS idtabel where idtabel.\"RowId2\" > {0}", pagingConfig.SkipCount));
                sbsqlPage.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", sbsqlidtabel));
                var _result = cconDb.Database.SqlQuery<CalibrationData>(sbsqlPage.ToString());
                // Rows are returned as the database yields them, without sequence numbers.
                return new ObservableCollection<CalibrationData>(_result.ToList());
            }
        }

        /// <summary>
        /// Paged search over calibration records driven by plain values instead of UI indexes: each
        /// bool? filter is skipped when null, true keeps flag = 1 and false keeps 0 or null.
        /// uutTypeIDList must not be null because ToArray is called on it; an empty list adds no
        /// type filter, and there is no tree-node or all-types fallback.
        /// </summary>
        public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList, string recordNo,
            string certNo, string orderNo, string uutId, string uutName, string factoryNo, string UUTSampleNo,
            string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, string uutModel, int dateType,
            DateTime begin, DateTime end, bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus,
            bool? containtNotPassData, bool? certGenerated, string DUTNo = "")
        {
            StringBuilder sbsqlPage = new StringBuilder();
            StringBuilder sbsqlidtabel = new StringBuilder();
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbWhereCD = new StringBuilder();
                StringBuilder sbWhereEX = new StringBuilder();
                StringBuilder sbWhereDUT = new StringBuilder();
                sbWhereCD.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sbWhereDUT.Append(StartWhere);
                // Only type IDs are combined here, so subwhereList holds at most one entry and the
                // parentheses wrap a single IN list.
                var uutTypeIDsArray = string.Join(",", uutTypeIDList.ToArray());
                var subwhereList = new List<string>();

                if (!string.IsNullOrEmpty(uutTypeIDsArray))
                {
                    subwhereList.Add(" UUTTypeID in (" + uutTypeIDsArray + ") ");
                }

                if (subwhereList.Count > 0)
                {
                    var subWhereStr = string.Join(" or ", subwhereList);
                    sbWhereCD.Append(" and (" + subWhereStr + ")");
                }
                if (!string.IsNullOrEmpty(recordNo))
                {
                    sbWhereCD.Append(" and DataNumber like '%" + EscapeSql(recordNo) + "%'");
                }
                // The order number is searched as a substring of the UUTCustomNo column.
                if (!string.IsNullOrEmpty(orderNo))
                {
                    sbWhereCD.Append(" and UUTCustomNo like '%" + EscapeSql(orderNo) + "%'");
                }
                // true keeps Pass or UnPass results, false keeps Pass only, and null leaves
                // TestResult unfiltered.
                if (containtNotPassData.HasValue)
                {
                    if (containtNotPassData.Value)
                        sbWhereCD.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ", CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                    else
                        sbWhereCD.Append(string.Format(" and TestResult = '{0}' ", CalibrationRecordTestItemStatus.Pass.StatusID));
                }
                // UUTID must match exactly, unlike the substring text filters around it.
                if (!string.IsNullOrEmpty(uutId))
                {
                    sbWhereCD.Append(" and UUTID = '" + EscapeSql(uutId) + "' ");
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    sbWhereCD.Append(" and UUTName like '%" + EscapeSql(uutName) + "%'");
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    sbWhereCD.Append(" and UUTFactoryNo like '%" + EscapeSql(factoryNo) + "%'");
                }
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    sbWhereCD.Append(" and UUTSampleNo like '%" + EscapeSql(UUTSampleNo) + "%'");
                }
                if (!string.IsNullOrEmpty(DUTNo))
                {
                    sbWhereDUT.Append(" and DUTNo like '%" + EscapeSql(DUTNo) + "%'");
                }
                if (!string.IsNullOrEmpty(uutModel))
                {
                    sbWhereCD.Append(" and UUTModel like '%" + EscapeSql(uutModel) + "%'");
                }
                // dateType 1 and 2 filter the outer query; 3 to 5 go into the subquery below, and
                // other values add no date filter.
                if (dateType == 2)
                {
                    sbWhereCD.Append(string.Format(" and UpdateDate >= '{0}' and  UpdateDate < '{1}' ", begin, end));
                }
                if (dateType == 1)
                {
                    sbWhereCD.Append(string.Format(" and CreateDate >= '{0}' and  CreateDate < '{1}' ", begin, end));
                }

                // certNo, reserve numbers, Operator and Customer are all substring matches inside
                // the subquery.
                sbWhereEX.Append(StartWhere);
                if (!string.IsNullOrEmpty(certNo))
                {
                    sbWhereEX.Append(" and CertNo like '%" + EscapeSql(certNo) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    sbWhereEX.Append(" and ReserveNoOne like '%" + EscapeSql(ReserveNoOne) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    sbWhereEX.Append(" and ReserveNoTwo like '%" + EscapeSql(ReserveNoTwo) + "%'");
                }
                if (!string.IsNullOrEmpty(Operator))
                {
                    sbWhereEX.Append(" and Operator like '%" + EscapeSql(Operator) + "%'");
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    sbWhereEX.Append(" and Customer like '%" + EscapeSql(Customer) + "%'");
                }

                // The CalDate, DueDate and AuditDate ranges apply also with a certGenerated
                // filter, as in the other searches.
                if (certGenerated.HasValue)
                {
                    if (certGenerated.Value)
                    {
                        sbWhereEX.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        sbWhereEX.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                if (dateType == 3)
                {
                    sbWhereEX.Append(string.Format(" and CalDate >= '{0}' and  CalDate < '{1}' ", begin, end));
                }
                else if (dateType == 4)
                {
                    sbWhereEX.Append(string.Format(" and DueDate >= '{0}' and  DueDate < '{1}' ", begin, end));
                }
                else if (dateType == 5)
                {
                    sbWhereEX.Append(string.Format(" and AuditDate >= '{0}' and  AuditDate < '{1}' ", begin, end));
                }
                // true keeps AuditStatus = 1; false keeps 0 and null, so never-audited rows count
                // as not audited.
                if (auditStatus.HasValue)
                {
                    if (auditStatus.Value)
                        sbWhereEX.Append(" and AuditStatus = 1 ");
                    else
                        sbWhereEX.Append(" and (AuditStatus = 0 or AuditStatus is null) ");
                }

                if (approvalStatus.HasValue)
                {
                    if (approvalStatus.Value)
                        sbWhereEX.Append(" and ApprovalStatus = 1 ");
                    else
                        sbWhereEX.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null) ");
                }
                // The sync flag is read from CertDataSyncStatus in CalibrationData, through the
                // same subquery, rather than from CertificateData.
                if (dataSyncStatus.HasValue)
                {
                    if (dataSyncStatus.Value)
                        sbWhereEX.Append(" and CertDataSyncStatus = 1 ");
                    else
                        sbWhereEX.Append(" and (CertDataSyncStatus = 0 or CertDataSyncStatus is null) ");
                }
                string index2 = "";
                string index1 = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA";
                    index1 = " index DataRecordQueryB";
                }
                // With every bool? null and no text given, sbWhereEX stays at StartWhere and no
                // subquery is added.
                if (sbWhereEX.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN (select DataID from CalibrationData {0}  {1})", index1, sbWhereEX));
                }
                if (sbWhereDUT.Length > StartWhere.Length)
                {
                    sbWhereCD.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)", sbWhereDUT));
                }
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", index2,sbWhereCD);
                pagingConfig.ItemsCount = cconDb.Database
                    .SqlQuery<int>(sqlCount).FirstOrDefault();

                // Query is called before SkipCount is read for the page query.
                pagingConfig.Query(pagingConfig.QueryPageNumber);
                
                sbsqlidtabel.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS \"RowId2\" from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, index2));
                sbsqlidtabel.Append(sbWhereCD);
                sbsqlidtabel.Append(string.Format(" ) AS idtabel where idtabel.\"RowId2\" > {0}", pagingConfig.SkipCount));
                sbsqlPage.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", sbsqlidtabel));
                var _result = cconDb.Database.SqlQuery<CalibrationData>(sbsqlPage.ToString());
                return new ObservableCollection<CalibrationData>(_result.ToList());
            }
        }

        /// <summary>
        /// Returns every non-deleted certificate record (IsCertificateData=1) of the known types
        /// whose CalDate falls in [begin, end), as CalibrationDataView rows, with no counting or
        /// paging. result narrows to one StatusID unless it is Unknown.
        /// </summary>
        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(
            CalibrationRecordTestItemStatus result, DateTime begin, DateTime end)
        {
            StringBuilder sbsqlPage = new StringBuilder();
            StringBuilder sbsqlidtabel = new StringBuilder();
            using (var cconDb = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbWhereCD = new StringBuilder();
                StringBuilder sbWhereEX = new StringBuilder();
                sbWhereCD.Append(" WHERE IsDelete=0  AND IsCertificateData=1  ");
                // All known type IDs restrict the rows; an empty list drops the type filter.
                var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                var uutTypeIDs = string.Join(",", uutTypeIDList.ToArray());
                if (!string.IsNullOrEmpty(uutTypeIDs))
                    sbWhereCD.Append(" and  UUTTypeID in (" + uutTypeIDs + ") ");

                if (result != CalibrationRecordTestItemStatus.Unknown)
                {
                    sbWhereCD.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                }

                // The dates are written as yyyy-MM-dd HH:mm:ss, so the text does not depend on the
                // current culture. This builder gets no StartWhere seed because the CalDate range
                // is always present; the WHERE keyword comes from the subquery format below.
                sbWhereEX.Append(string.Format(" CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                // A restricted user sees only rows whose Verifier equals their FullName.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    sbWhereEX.Append(" and Verifier = '" + EscapeSql(GlobalParam.Instance.LoginUser.FullName) + "' ");
                }
                string index2 = "";
                string index1 = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA ";
                    index1 = " index DataRecordQueryB ";
                }
                // The subquery is always added here because the date range is never empty.
                sbWhereCD.Append(string.Format(" and DataID IN(select DataID from CalibrationData {0} WHERE  {1}) ", index1, sbWhereEX));
                sbsqlidtabel.Append("select DataID from CalibrationData  " + index2 + " ");
                sbsqlidtabel.Append(sbWhereCD);
                // The ORDER BY sits inside the subquery that only supplies IDs; the final select
                // on the view has no ORDER BY of its own.
                sbsqlidtabel.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                sbsqlPage.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", sbsqlidtabel));
                var _result = cconDb.Database.SqlQuery<CalibrationDataView>(sbsqlPage.ToString());
                var _resultlist = _result.ToList();
                return new ObservableCollection<CalibrationDataView>(_resultlist);
            }
        }

        /// <summary>
        /// Lists DataIDs in descending DataID order from a database chosen by connString, with
        /// isSQLiteConnString telling CreateInstance what kind of connection string it is. Rows are
        /// filtered by IsCertificateData, an optional UpdateDate range and an optional type list;
        /// deleted rows are not excluded, unlike the searches.
        /// </summary>
        public List<string> GetIds(string connString, bool isSQLiteConnString, bool isDateRange, DateTime migrationStartDate, DateTime migrationEndDate, List<int> migrationUUTTypeIDs, bool isMigrationAllUUTTypes, bool IsCertificateData)
        {
            using (var cconDb = Cal2Context.CreateInstance(connString, isSQLiteConnString))
            {
                string index2 = "";
                string index1 = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    index2 = " index DataRecordQueryA ";
                    index1 = " index DataRecordQueryB ";
                }
                StringBuilder builder = new StringBuilder();
                // The bool is written as the numeric 1 or 0 stored in the column.
                builder.Append($" WHERE DataID is  not NULL  AND IsCertificateData = {(IsCertificateData ? 1 : 0)}  ");
                if (isDateRange)
                {
                    // The range runs from migrationStartDate inclusive to migrationEndDate
                    // exclusive, written in a fixed yyyy-MM-dd HH:mm:ss format.
                    builder.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", migrationStartDate, migrationEndDate));
                }

                // The type filter applies only when isMigrationAllUUTTypes is false and the list
                // has entries, so a null or empty list with the flag false also means all types.
                if (!isMigrationAllUUTTypes && migrationUUTTypeIDs!=null && migrationUUTTypeIDs.Count> 0)
                {
                    var uutTypeIDs = string.Join(",", migrationUUTTypeIDs.ToArray());
                    if (!string.IsNullOrEmpty(uutTypeIDs))
                    {
                        builder.Append(" and UUTTypeID in (" + uutTypeIDs + ") ");
                    }
                }
               // Only the A index name is used; the WHERE excludes rows whose DataID is null.
               string sqlstr = string.Format(" select DataID from CalibrationData {0} {1} order by DataID desc", index2, builder);
               var result = cconDb.Database.SqlQuery<string>(sqlstr);
                return result.ToList();
            }
        }

        /// <summary>
        /// Returns the distinct non-null values of one column among non-deleted CalibrationData
        /// rows, sorted by that column. fieldName goes into the SQL as text through string.Format,
        /// so its ToString must be a column name, and the values are read as strings. indexType 1
        /// switches to the C index name, any other value keeps A, and with IsUseIndex off no index
        /// text is added.
        /// </summary>
        public List<string> GetGroupByField(object fieldName, int indexType = 0)
        {
            string index2 = "";
            if (CalibrationDataQueryHelper.IsUseIndex)
            {
                index2 = " index DataRecordQueryA ";
                if(indexType==1)
                    index2 = " index DataRecordQueryC ";
            }
            using (var db = Cal2Context.CreateInstance(false))

            {
                // The column text appears three times: in the select list, in the not-null check
                // and in ORDER BY.
                return db.Database.SqlQuery<string>(string.Format(" select DISTINCT {0}  FROM CalibrationData {1} "
                                    + " WHERE IsDelete is not null and IsDelete=0 and {0} is not NULL "
                                    + " ORDER BY {0}", fieldName, index2)).ToList();
            }
        }
    }
}
