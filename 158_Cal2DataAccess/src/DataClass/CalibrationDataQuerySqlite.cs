/*
 * Builds SQLite query text by string concatenation to search calibration and certificate records,
 * count them for paging and return one page of rows or view records. The search methods follow one
 * pattern: conditions on CalibrationData collect in sbCondition, while further groups seeded with
 * StartWhere are wrapped into "DataID IN (subquery)" clauses only if a filter was added after the
 * seed. A count query with the same condition sets PagingConfig.ItemsCount before the page's
 * SkipCount is read. A LIMIT/OFFSET query over DataIDs is then nested inside a select from a table
 * or view, and several methods re-sort the result in memory because IN does not keep order. Each
 * call opens and disposes its own Cal2Context, and text values pass through SqlEscape before being
 * placed inside quotes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.CommonResx.Treeview; 

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Holds no state beyond the readonly StartWhere seed, so calls share nothing except the static
    /// helpers and GlobalParam settings they read, and each method works on its own fresh context.
    /// </summary>
    public class CalibrationDataQuerySqlite : ICalibrationDataQuery
    {
        /// <summary>
        /// Seed for the optional condition groups, so every filter can start with " and ". The code
        /// tests "Length &gt; StartWhere.Length" to see whether anything was added: the seed is 11
        /// characters, so appending " and Customer like '%x%'" makes the group longer and its
        /// subquery is added, while an untouched group is skipped.
        /// </summary>
        private readonly string StartWhere = " where 1=1 ";


        /// <summary>
        /// Searches records with IsCertificateData=0 and returns one page of CalibrationDataView.
        /// An empty or null string skips its filter, index selectors of 0 add nothing, and dateType
        /// picks which date column begin/end limit. pagingConfig must not be null because its
        /// properties are read and written without a check, and the method updates its ItemsCount
        /// as a side effect.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig, TreeViewNode uutTypeNode, string recordNo, CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo,string Customer, bool? CertGenerated, string uutModel, int dateType,
            DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
            // sbSelect becomes the outer query on the view, and sbSelectIds the inner query that
            // picks one page of DataIDs.
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbSelectIds = new StringBuilder();
            // The context is disposed when the block ends, so the lazy SqlQuery results below must
            // be materialised with ToList inside it.
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
              
                #region 公有条件
                // sbCondition starts with a real WHERE and filters the outer scan directly;
                // sbWhereOne and sbWhereThree only take effect when wrapped into DataID IN
                // subqueries near the end.
                StringBuilder sbCondition = new StringBuilder();
                StringBuilder sbWhereOne = new StringBuilder();
                StringBuilder sbWhereThree = new StringBuilder();

                // Base filter: rows not marked deleted and not certificate rows. Later clauses are
                // appended with " and ", so this text must stay first.
                sbCondition.Append(" WHERE IsDelete=0 and IsCertificateData=0");

                // sbWhereThree only receives the DUTNo filter in this method, so its subquery
                // exists only when DUTNo is given.
                sbWhereThree.Append(StartWhere);
                #endregion

                #region 原始记录
                     
                    // A non-empty uutTypes selection takes precedence, and the tree node is then
                    // ignored.
                    if (uutTypes != null && !uutTypes.IsEmpty())
                    {
                        // IDs are joined without quotes, as a numeric list: type IDs 3 and 7
                        // become "3,7" and then "UUTTypeID in (3,7)".
                        string uutClassIDsStr = string.Join(",", uutTypes.UUTClassIDs.ToArray());
                        string uutTypeIDsStr = string.Join(",", uutTypes.UUTTypeIDs.ToArray());
                        string uutSubTypeIDsStr = string.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                        // The lists are combined with OR, so a row matches if its class, type or
                        // subtype is in the matching list. Class 1 plus type 5 gives " and
                        // (UUTClassID in (1) or UUTTypeID in (5))".
                        List<string> fields = new List<string>();
                        if (!string.IsNullOrEmpty(uutClassIDsStr))
                        {
                            fields.Add("UUTClassID in (" + uutClassIDsStr + ")");
                        }
                        if (!string.IsNullOrEmpty(uutTypeIDsStr))
                        {
                            fields.Add("UUTTypeID in (" + uutTypeIDsStr + ")");
                        }
                        if (!string.IsNullOrEmpty(uutSubTypeIDsStr))
                        {
                            fields.Add("UUTSubTypeID in (" + uutSubTypeIDsStr + ")");
                        }
                        // When all three joined lists are empty no type clause is added, so the
                        // search is not narrowed by type.
                        if (fields.Count > 0)
                        {
                            string whereSubTypes = string.Join(" or ", fields);
                            sbCondition.Append(" and (" + whereSubTypes + ")");
                        }
                    }
                    else
                    {
                        // The node's DataContext must be a UUTType here; the as-cast gives null
                        // otherwise and reading UUTTypeID then throws.
                        if (uutTypeNode is UUTTypeTreeviewNode)
                        {
                            var uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                            sbCondition.Append(string.Format(" and UUTTypeID = '{0}' ", uutTypeID));

                        }
                        else if (uutTypeNode is UUTClassificationsTreeviewNode)
                        {
                            // For a classification node, DataContext must be a UUTClassification
                            // for the same reason.
                            var uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                            // Process-instrument classes are matched by their list of type IDs
                            // rather than by UUTClassID. If that list is empty no clause is added
                            // and every type passes.
                            if (UUTClassificationConstant.IsProcessInstrument(uutClassID))
                            {
                                var ids = UUTTypeConstant.GetProcessInstruments(uutClassID);
                                string uutclassids = string.Join(",", ids.ToArray());
                                if (!string.IsNullOrEmpty(uutclassids))
                                    sbCondition.Append(" and UUTTypeID in (" + uutclassids + ")");
                            }
                            else
                            {
                                sbCondition.Append(string.Format(" and  UUTClassID = '{0}'", uutClassID));
                            }


                        }
                        else//没有选择任何项，默认也要加上版本权限
                        {
                            // With no node selected the search is still limited to the type IDs
                            // UUTTypeHelper returns; an empty list leaves the search unrestricted.
                            var uutClassids = UUTTypeHelper.GetAllUUTTypeIDList();
                            string uutclassids = string.Join(",", uutClassids.ToArray());
                            if (!string.IsNullOrEmpty(uutclassids)) sbCondition.Append(" and  UUTTypeID in (" + uutclassids + ")");
                        }
                    }

                    // Substring match: "12" finds any DataNumber containing 12. SqlEscape only
                    // doubles quotes, so % and _ typed by the user still act as LIKE wildcards.
                    if (!string.IsNullOrEmpty(recordNo))
                    {
                        sbCondition.Append(" and DataNumber like '%" + SqlEscape(recordNo) + "%'");
                    }

                    // This flag wins over result: when set, the result argument is ignored and
                    // only Pass or UnPass rows are kept.
                    if (onlyContainHasResult)//只显示有结果的原始记录
                    {
                        sbCondition.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}') ",
                            CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                    }
                    else
                    {
                        // Unknown means "any result", so no TestResult clause is added.
                        if (result != CalibrationRecordTestItemStatus.Unknown)
                        {
                            sbCondition.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                        }
                    }
                    
                    if (!string.IsNullOrEmpty(uutName))
                    {
                        sbCondition.Append(" and UUTName like '%" + SqlEscape(uutName) + "%'");
                    }

                    if (!string.IsNullOrEmpty(factoryNo))
                    {
                        sbCondition.Append(" and UUTFactoryNo like '%" + SqlEscape(factoryNo) + "%'");
                    }

                    if (!string.IsNullOrEmpty(UUTCustomNo))
                    {

                        sbCondition.Append(" and UUTCustomNo like '%" + SqlEscape(UUTCustomNo) + "%'");
                    }

                    if (!string.IsNullOrEmpty(UUTSampleNo))
                    {
                        sbCondition.Append(" and UUTSampleNo like '%" + SqlEscape(UUTSampleNo) + "%'");
                    }

                    // DUTNo goes to sbWhereThree and so reaches the query through its own DataID
                    // IN subquery, not through the outer WHERE.
                    if (!string.IsNullOrEmpty(DUTNo))
                    {
                        sbWhereThree.Append(" and DUTNo like '%" + SqlEscape(DUTNo) + "%'");
                    }

                    if (!string.IsNullOrEmpty(uutModel))
                    {
                        sbCondition.Append(" and UUTModel like '%" + SqlEscape(uutModel) + "%'");
                    }

                    // dateType 1 and 2 filter the outer condition; 3 to 5 go to sbWhereOne below;
                    // any other value adds no date filter. The range is half-open: a row stamped
                    // exactly at end is left out, so begin at 00:00 of day D and end at 00:00 of
                    // day D+1 covers day D only.
                    if (dateType == 2)
                    {
                        sbCondition.Append(" and UpdateDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  UpdateDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                    if (!string.IsNullOrEmpty(Manufacturer))
                    {

                        sbCondition.Append(" and UUTManufacturer like '%" + SqlEscape(Manufacturer) + "%'");
                    }
                    // Same half-open range, on CreateDate.
                    if (dateType == 1)
                    {
                        sbCondition.Append(" and CreateDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  CreateDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                    #endregion

                    #region 证书表
                    // Seeded here, so every filter appended to sbWhereOne below counts toward the
                    // length test that decides whether its subquery is added.
                    sbWhereOne.Append(StartWhere);
                    if (!string.IsNullOrEmpty(ReserveNoOne))
                    {
                        sbWhereOne.Append(" and ReserveNoOne like '%" + SqlEscape(ReserveNoOne) + "%'");
                    }

                    if (!string.IsNullOrEmpty(ReserveNoTwo))
                    {

                        sbWhereOne.Append(" and ReserveNoTwo like '%" + SqlEscape(ReserveNoTwo) + "%'");
                    }
                    if (!string.IsNullOrEmpty(Customer))
                    {
                        sbWhereOne.Append(" and Customer like '%" + SqlEscape(Customer) + "%'");
                    }
                    // dateType 3, 4 and 5 apply also when CertGenerated is given. False also
                    // matches a null flag.
                    if (CertGenerated.HasValue)
                    {
                        if (CertGenerated.Value)
                        {
                            sbWhereOne.Append(" and CertGenerated = 1 ");
                        }
                        else
                        {
                            sbWhereOne.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                        }
                    }
                    // Only one of CalDate, DueDate or AuditDate is limited, chosen by dateType,
                    // with the same half-open range as above.
                    if (dateType == 3)
                    {
                        sbWhereOne.Append(" and CalDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  CalDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                    else if (dateType == 4)
                    {
                        sbWhereOne.Append(" and DueDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  DueDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                    else if (dateType == 5)
                    {
                        sbWhereOne.Append(" and AuditDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  AuditDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                    // Selector 1 keeps rows with no AuditStatus, 2 keeps 1, 3 keeps 0; 0 or any
                    // other value adds no audit filter.
                    if (auditStatusSelectedIndex == 1)//未审核
                    {
                        sbWhereOne.Append(" and AuditStatus is null ");
                    }
                    else if (auditStatusSelectedIndex == 2)//已审核
                    {
                        sbWhereOne.Append(" and AuditStatus = 1 ");
                    }
                    else if (auditStatusSelectedIndex == 3)//审核未通过
                    {
                        sbWhereOne.Append(" and AuditStatus = 0 ");
                    }
                    // Selector 1 keeps approved rows; 2 treats 0 and null alike as not approved;
                    // 0, the default, adds nothing.
                    if (approveStatusSelectedIndex == 1)//已批准
                    {
                        sbWhereOne.Append(" and ApprovalStatus = 1 ");
                    }
                    else if (approveStatusSelectedIndex == 2)//未批准
                    {
                        sbWhereOne.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                    }

                    // Upload selector: 1 keeps UploadStatus 1, 2 keeps 0 or null, other values add
                    // nothing.
                    if (isUploadRecordSelectedIndex == 1)
                    {
                        sbWhereOne.Append(" and UploadStatus = 1 ");
                    }
                    else if (isUploadRecordSelectedIndex == 2)
                    {
                        sbWhereOne.Append(" and (UploadStatus = 0 or UploadStatus is null)");
                    }

                    // Users without full access see only rows whose Verifier equals their FullName
                    // exactly. Because this lands in sbWhereOne, it alone is enough to make the
                    // subquery below appear.
                    if (!GlobalParamDAO.CanAccessAllCalibrationData())//只能访问自己的
                    {
                        sbWhereOne.Append(" and Verifier = '" + SqlEscape(GlobalParam.Instance.LoginUser.FullName) + "'");
                    }
                    #endregion


                    // Empty strings leave SQLite free to choose an index. With IsUseIndex set,
                    // INDEXED BY makes SQLite use the named index, and SQLite fails the statement
                    // if that index does not exist.
                    string indexStr = "";
                    string indexStrForWhereOne = "";
                    if (CalibrationDataQueryHelper.IsUseIndex)
                    {
                        indexStr = " indexed by  DataRecordQueryA ";
                        indexStrForWhereOne = " indexed by  DataRecordQueryB ";
                    }


                    // Added only when a filter follows the seed. The ORDER BY inside the IN
                    // subquery has no effect on which DataIDs match.
                    if (sbWhereOne.Length > StartWhere.Length)
                    {
                        sbCondition.Append(string.Format(" and DataID IN(select idtabelB.*  from (select DataID from CalibrationData {0}  {1}  ORDER BY CalDate) AS idtabelB)", indexStrForWhereOne, sbWhereOne));
                    }

                    // This subquery gets no index hint, unlike the sbWhereOne subquery.
                    if (sbWhereThree.Length > StartWhere.Length)
                    {
                        sbCondition.Append(string.Format(" and DataID IN(select idtabelC.DataID  from (select DataID from CalibrationData {0}) AS idtabelC)", sbWhereThree));
                    }

                    // The count uses exactly the same condition text as the page query, so
                    // ItemsCount matches the rows the pages are drawn from.
                    string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexStr, sbCondition);
                    // FirstOrDefault gives 0 when no row comes back.
                    pagingConfig.ItemsCount = temp.Database.SqlQuery<int>(sqlCount).FirstOrDefault();
                    // SkipCount is read only after this call, so the offset below uses whatever
                    // page this call sets from the total just counted.
                    pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);

                    // Pages are taken in CreateDate DESC, DataNumber DESC order, so the newest
                    // records come first and DataNumber breaks ties between rows created at the
                    // same time.
                    sbSelectIds.Append("select idtabel.DataID from (select DataID from CalibrationData  " + indexStr);
                    sbSelectIds.Append(sbCondition);
                    sbSelectIds.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                    // A negative skip is clamped to 0 for OFFSET. With 20 rows per page and
                    // SkipCount 40 this gives "LIMIT 20 OFFSET 40", rows 41 to 60.
                    var skipCount = (pagingConfig.SkipCount < 0) ? 0 : pagingConfig.SkipCount;
                    sbSelectIds.Append(" LIMIT " + pagingConfig.ItemsCountPerPage + " OFFSET " + skipCount + " ");
                    sbSelectIds.Append(" ) AS idtabel");


                    // The view rows are fetched by DataID membership, and IN does not preserve the
                    // page's order.
                    sbSelect.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", sbSelectIds));
                    var sqlResult = temp.Database.SqlQuery<CalibrationDataView>(sbSelect.ToString());
                    // The page order is restored in memory with the same keys as the SQL ORDER BY,
                    // then SetSequence receives SkipCount + 1 as the first number, for example 41
                    // on the third page of 20.
                    var list = sqlResult.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList().SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);
                    return new ObservableCollection<CalibrationDataView>(list);

                }
            } 

        /// <summary>
        /// Certificate search: rows with IsCertificateData=1, returned as one page of
        /// CertificateDataView. Besides the two CalibrationData groups it builds a third group on
        /// the CertificateData table. Unlike the record search, model must match exactly and the
        /// date selector also covers BuildDate. pagingConfig and bunsinessType must not be null.
        /// </summary>
        public ObservableCollection<CertificateDataView> GetDataByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig, TreeViewNode uutTypeNode, BusinessType bunsinessType, string uutName, string recordNo, string certNo, string customer, string factoryNo, string sampleNo, string customNo, string reserveNoOne, string reserveNoTwo, string model, string verifier, string Operator, int dateSelectedIndex, DateTime datePickerLow, DateTime datePickerTop, int isPrintCertSelectedIndex, int isPrintLabelSelectedIndex, int isBackupSelectedIndex, int auditStatusSelectedIndex, int approveStatusSelectedIndex = 0,string dutNo="")
        {
            #region 1. 数据集 拼接SQL
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbSelectIds = new StringBuilder();
            #endregion 数据集 拼接SQL

            #region 3
            // 联查2个表
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                // Index hints are chosen before any condition is built; the same hint rules as the
                // record search apply.
                string indexStr = "";
                string indexStrForWhereOne = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {

                    indexStr = " indexed by  DataRecordQueryA ";
                    indexStrForWhereOne = " indexed by  DataRecordQueryB ";
                }
                #region 公有条件
                StringBuilder sbCondition = new StringBuilder();
                StringBuilder sbWhereOne = new StringBuilder();
                StringBuilder sbWhereThree = new StringBuilder();

                // Base filter for certificate rows. Later clauses are appended with " and ", so
                // this text must stay first.
                sbCondition.Append(" WHERE IsDelete=0  AND IsCertificateData=1  ");
                sbWhereThree.Append(StartWhere);
                #endregion

                #region 原始记录
                
                    // Type selection works as in the record search: the explicit selection wins,
                    // then the tree node, then the full type list.
                    if (uutTypes != null && !uutTypes.IsEmpty())//产品选择
                    {
                        string uutClassIDsStr = string.Join(",", uutTypes.UUTClassIDs.ToArray());
                        string uutTypeIDsStr = string.Join(",", uutTypes.UUTTypeIDs.ToArray());
                        string uutSubTypeIDsStr = string.Join(",", uutTypes.UUTSubTypeIDs.ToArray());

                        List<string> fields = new List<string>();
                        if (!string.IsNullOrEmpty(uutClassIDsStr))
                        {
                            fields.Add(" UUTClassID in (" + uutClassIDsStr + ") ");
                        }
                        if (!string.IsNullOrEmpty(uutTypeIDsStr))
                        {
                            fields.Add(" UUTTypeID in (" + uutTypeIDsStr + ") ");
                        }
                        if (!string.IsNullOrEmpty(uutSubTypeIDsStr))
                        {
                            fields.Add(" UUTSubTypeID in (" + uutSubTypeIDsStr + ") ");
                        }
                        if (fields.Count > 0)
                        {
                            string whereSubTypes = string.Join(" or ", fields);
                            sbCondition.Append(" and (" + whereSubTypes + ") ");
                        }
                    }
                    else
                    {
                        if (uutTypeNode is UUTTypeTreeviewNode)
                        {
                            var uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                            sbCondition.Append(string.Format(" and UUTTypeID = '{0}' ", uutTypeID));

                        }
                        else if (uutTypeNode is UUTClassificationsTreeviewNode)
                        {
                            var uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                            if (UUTClassificationConstant.IsProcessInstrument(uutClassID))
                            {
                                var ids = UUTTypeConstant.GetProcessInstruments(uutClassID);
                                string uutclassids = string.Join(",", ids.ToArray());
                                if (!string.IsNullOrEmpty(uutclassids))
                                    sbCondition.Append(" and UUTTypeID in (" + uutclassids + ")");
                            }
                            else
                            {
                                sbCondition.Append(string.Format(" and  UUTClassID = '{0}' ", uutClassID));
                            }

                        }

                        else//没有选择任何项，默认也要加上版本权限
                        {
                            var uutClassids = UUTTypeHelper.GetAllUUTTypeIDList();
                            string uutclassids = string.Join(",", uutClassids.ToArray());

                            if (!string.IsNullOrEmpty(uutclassids)) sbCondition.Append(" and  UUTTypeID in (" + uutclassids + ")");
                        }
                    }
                    // Free-text fields use substring LIKE matches with quotes escaped; an empty
                    // value adds nothing.
                    if (!string.IsNullOrEmpty(uutName))
                    {
                        sbCondition.Append(" and UUTName like '%" + SqlEscape(uutName) + "%'");
                    }
                    if (!string.IsNullOrEmpty(factoryNo))
                    {
                        sbCondition.Append(" and UUTFactoryNo like '%" + SqlEscape(factoryNo) + "%'");
                    }
                    if (!string.IsNullOrEmpty(sampleNo))
                    {
                        sbCondition.Append(" and UUTSampleNo like '%" + SqlEscape(sampleNo) + "%'");
                    }
                    if (!string.IsNullOrEmpty(customNo))
                    {
                        sbCondition.Append(" and UUTCustomNo like '%" + SqlEscape(customNo) + "%'");
                    }

                    // As in the record search, DUTNo is matched through its own subquery.
                    if (!string.IsNullOrEmpty(dutNo))
                    {
                        sbWhereThree.Append(" and DUTNo like '%" + SqlEscape(dutNo) + "%'");
                    }
                    if (!string.IsNullOrEmpty(model))
                    {
                        // Model is an exact match here, while the record searches use a substring
                        // match.
                        sbCondition.Append(" and UUTModel = '" + SqlEscape(model) + "'");
                    }
                    // Record number is a substring match, as in the record search.
                    if (!string.IsNullOrEmpty(recordNo))
                    {
                        sbCondition.Append(" and DataNumber like '%" + SqlEscape(recordNo) + "%'");
                    }
                    #endregion 原始记录

                #region 证书表
                    // Seeded after the record conditions; anything appended below makes the
                    // sbWhereOne subquery appear.
                    sbWhereOne.Append(StartWhere);
                    if (!string.IsNullOrEmpty(certNo))
                    {

                        sbWhereOne.Append(" and CertNo like '%" + SqlEscape(certNo) + "%'");
                    }
                    // TypeID 0 and -1 both mean no business-type filter; any other ID is compared
                    // as a quoted value.
                    if (bunsinessType.TypeID != 0 && bunsinessType.TypeID != -1)
                    {

                        sbWhereOne.Append(string.Format(" and BusinessTypeID = '{0}' ", bunsinessType.TypeID));
                    }
                    if (!string.IsNullOrEmpty(customer))
                    {
                        sbWhereOne.Append(" and Customer like '%" + SqlEscape(customer) + "%'");
                    }
                    if (!string.IsNullOrEmpty(reserveNoOne))
                    {
                        sbWhereOne.Append(" and ReserveNoOne like '%" + SqlEscape(reserveNoOne) + "%'");
                    }

                    if (!string.IsNullOrEmpty(reserveNoTwo))
                    {
                        sbWhereOne.Append(" and ReserveNoTwo like '%" + SqlEscape(reserveNoTwo) + "%'");
                    }
                    // Verifier and Operator are substring filters here; the access rule further
                    // down compares Verifier exactly.
                    if (!string.IsNullOrEmpty(verifier))
                    {
                        sbWhereOne.Append(" and Verifier like '%" + SqlEscape(verifier) + "%'");
                    }
                    if (!string.IsNullOrEmpty(Operator))
                    {
                        sbWhereOne.Append(" and Operator like '%" + SqlEscape(Operator) + "%'");
                    }
                    // Selector 2 limits CalDate to whole days: datePickerLow at 15:30 on day D
                    // gives D 00:00, and datePickerTop on day E gives E+1 00:00 as the exclusive
                    // end, so both end days are fully included.
                    if (dateSelectedIndex == 2)//按所选时间段进行筛选数据
                    {
                        var startTime = DateTime.Now.Date;
                        var endTime = DateTime.Now.Date;
                        startTime = datePickerLow.Date;//从开始日期的头部开始
                        sbWhereOne.Append(" and CalDate is not null and  CalDate >= '" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");

                        // Adding a day and then taking Date gives midnight after the last selected
                        // day, the exclusive upper bound.
                        endTime = datePickerTop.Date;
                        endTime = endTime.AddDays(1);//到结尾日期的结束
                        endTime = endTime.Date;
                        sbWhereOne.Append(" and CalDate is not null and  CalDate < '" + endTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                    // Selector 3 applies the same whole-day range to DueDate.
                    if (dateSelectedIndex == 3)//在有效期内
                    {
                        var startTime = DateTime.Now.Date;
                        var endTime = DateTime.Now.Date;
                        startTime = datePickerLow.Date;//从开始日期的头部开始
                        sbWhereOne.Append(" and DueDate is not null and  DueDate >= '" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");

                        endTime = datePickerTop.Date;
                        endTime = endTime.AddDays(1);//到结尾日期的结束
                        endTime = endTime.Date;
                        sbWhereOne.Append(" and DueDate is not  null and  DueDate < '" + endTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }

                    // Selector 4 applies it to AuditDate. Selector 1 is handled further down on
                    // BuildDate, and other values add no date filter.
                    if (dateSelectedIndex == 4)//审核日期
                    {
                        var startTime = DateTime.Now.Date;
                        var endTime = DateTime.Now.Date;
                        startTime = datePickerLow.Date;//从开始日期的头部开始
                        sbWhereOne.Append(" and AuditDate is not  null and  AuditDate >= '" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");

                        endTime = datePickerTop.Date;
                        endTime = endTime.AddDays(1);//到结尾日期的结束
                        endTime = endTime.Date;
                        sbWhereOne.Append(" and AuditDate is not  null and  AuditDate < '" + endTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }//种种情况 时间有效期还是审核日期的选择
                    // Audit and approval selectors have the same meanings as in the record search.
                    if (auditStatusSelectedIndex == 1)//未审核
                    {
                        sbWhereOne.Append(" and AuditStatus is null ");
                    }
                    else if (auditStatusSelectedIndex == 2)//已审核
                    {
                        sbWhereOne.Append(" and AuditStatus = 1 ");
                    }
                    else if (auditStatusSelectedIndex == 3)//审核未通过
                    {
                        sbWhereOne.Append(" and AuditStatus = 0 ");
                    }
                    if (approveStatusSelectedIndex == 1)//已批准
                    {
                        sbWhereOne.Append(" and ApprovalStatus = 1 ");
                    }
                    else if (approveStatusSelectedIndex == 2)//未批准
                    {
                        sbWhereOne.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                    }


                    // As in the record search, restricted users see only rows where they are the
                    // Verifier, and this alone makes the sbWhereOne subquery appear.
                    if (!GlobalParamDAO.CanAccessAllCalibrationData())//只能访问自己的
                    {
                        sbWhereOne.Append(" and Verifier = '" + SqlEscape(GlobalParam.Instance.LoginUser.FullName) + "' ");
                    }
                    #endregion

                    #region 连接 原始记录 和 证书表

                    // The two CalibrationData groups are joined to the main condition only if they
                    // hold a filter.
                    if (sbWhereOne.Length > StartWhere.Length)
                    {
                        sbCondition.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB) ", indexStrForWhereOne, sbWhereOne));
                    }

                    if (sbWhereThree.Length > StartWhere.Length)
                    {
                        sbCondition.Append(string.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC) ", sbWhereThree));
                    }



                    // 第二个连截 (原始记录 10H  已出证书待打印状态   ) 第二个表 和 证书表（CertificateData）

                    StringBuilder sbWhere_CerData = new StringBuilder();

                    // This group filters CertificateData instead of CalibrationData, so it is
                    // matched through that table's DataID column.
                    sbWhere_CerData.Append(StartWhere);//要带上1=1

                    // Selector 1 limits BuildDate to whole days, with the same day rounding as the
                    // CalDate range.
                    if (dateSelectedIndex == 1)//建证书日期
                    {
                        var startTime = DateTime.Now.Date;
                        var endTime = DateTime.Now.Date;
                        startTime = datePickerLow.Date;//从开始日期的头部开始
                        sbWhere_CerData.Append(" and BuildDate is not null and BuildDate>= '" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "'");

                        endTime = datePickerTop.Date;
                        endTime = endTime.AddDays(1);//到结尾日期的结束
                        endTime = endTime.Date;
                        sbWhere_CerData.Append(" and BuildDate is not null and BuildDate < '" + endTime.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }


                    // Print, backup and label selectors all follow one rule: 1 keeps flag 1, 2
                    // keeps 0 or null, any other value adds nothing.
                    if (isPrintCertSelectedIndex == 1)
                    {
                        sbWhere_CerData.Append(" and CertPrinted = 1 ");
                    }
                    else if (isPrintCertSelectedIndex == 2)
                    {
                        sbWhere_CerData.Append(" and (CertPrinted = 0 or CertPrinted is null)");
                    }

                    if (isBackupSelectedIndex == 1)//备份成功
                    {
                        sbWhere_CerData.Append(" and CertDataSyncStatus = 1 ");
                    }
                    else if (isBackupSelectedIndex == 2)//备份失败
                    {
                        sbWhere_CerData.Append(" and ( CertDataSyncStatus is null  or CertDataSyncStatus = 0 ) ");
                    }

                    if (isPrintLabelSelectedIndex == 1)
                    {
                        sbWhere_CerData.Append(" and LabelPrinted = 1 ");
                    }
                    else if (isPrintLabelSelectedIndex == 2)
                    {
                        sbWhere_CerData.Append(" and (LabelPrinted = 0 or LabelPrinted is null)");
                    }

                    // The CertificateData subquery is added only when one of these filters was
                    // added after the seed.
                    if (sbWhere_CerData.Length > StartWhere.Length)
                    {
                        sbCondition.Append(string.Format(" and DataID IN(select idtabelCe.* from (select DataID from CertificateData  {0}) AS idtabelCe) ", sbWhere_CerData));
                    }
                    #endregion





                    // Count and page steps work as in the record search, so ItemsCount must be set
                    // before SkipCount is read.
                    string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0} {1} ", indexStr, sbCondition);
                    pagingConfig.ItemsCount = temp.Database.SqlQuery<int>(sqlCount).FirstOrDefault();
                    pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber); //修复 条数太少时，跳到最后一页时最后一页条数少于一页时把查询页数置为第一页情况

                    // The inner query selects only DataID, so idtabel.* yields one column, as IN
                    // requires.
                    sbSelectIds.Append("select idtabel.* from (select DataID from CalibrationData " + indexStr);
                    sbSelectIds.Append(sbCondition);
                    sbSelectIds.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                    var skipCount = (pagingConfig.SkipCount < 0) ? 0 : pagingConfig.SkipCount;
                    sbSelectIds.Append(" LIMIT " + pagingConfig.ItemsCountPerPage + " OFFSET " + skipCount + " ");
                    sbSelectIds.Append(" ) AS idtabel");


                    // Rows come from CertificateDataView, then are re-sorted and numbered in
                    // memory as in the record search.
                    sbSelect.Append(string.Format(" select * from CertificateDataView WHERE  DataID IN ({0}) ", sbSelectIds));

                    var sqlResult = temp.Database.SqlQuery<CertificateDataView>(sbSelect.ToString());
                    var list = sqlResult.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList().SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);

                    return new ObservableCollection<CertificateDataView>(list);

                }
                #endregion

        }
        
        /// <summary>
        /// 根据扫描结果查询记录
        /// </summary>
        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {

            // Finds records from one scanned code, by exact match only. data.Data goes to the
            // field named by ScannerDataSubType, and ScannerDataType decides which subtypes are
            // known. pagingConfig must not be null here.
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbCondition = new StringBuilder();
                StringBuilder sbWhereOne = new StringBuilder();
                StringBuilder sbWhereThree = new StringBuilder();

                // Only non-deleted, non-certificate rows can match a scan.
                sbCondition.Append(" WHERE IsDelete=0 and IsCertificateData=0 ");
                // Both groups are seeded up front because either branch below may append to them.
                sbWhereOne.Append(StartWhere);
                sbWhereThree.Append(StartWhere);

                // In a record scan, any subtype not listed falls back to a DataID match, so an
                // unknown code matches a record only if it equals its DataID.
                if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        sbCondition.Append(" and DataNumber = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        // Certificate numbers and reserve numbers go through the sbWhereOne
                        // subquery; record fields go straight into the outer condition.
                        sbWhereOne.Append(" and CertNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sbCondition.Append(" and DataID = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbCondition.Append(" and UUTFactoryNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbCondition.Append(" and UUTSampleNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbCondition.Append(" and UUTCustomNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereOne.Append(" and ReserveNoOne = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereOne.Append(" and ReserveNoTwo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereThree.Append(" and DUTNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else
                    {
                        sbCondition.Append(" and DataID = '" + SqlEscape(data.Data) + "' ");
                    }
                    // A known scanner type adds an exact UUTTypeID match on top of the scanned
                    // value.
                    if (data.ScannerUUTType != null)
                    {
                        sbCondition.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    } 
                }
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {
                    // In a UUT scan, a Guid is matched against UUTID through the sbWhereThree
                    // subquery. A subtype not listed here adds no field filter, and any other
                    // ScannerDataType adds none either, leaving only the base filter and the
                    // paging.
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sbWhereThree.Append(" and UUTID = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbCondition.Append(" and UUTFactoryNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbCondition.Append(" and UUTSampleNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbCondition.Append(" and UUTCustomNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereOne.Append(" and ReserveNoOne = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereOne.Append(" and ReserveNoTwo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereThree.Append(" and DUTNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sbCondition.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }

                // Unlike the text searches, this method also has an index hint for the
                // sbWhereThree subquery.
                string indexStr = "";
                string indexStrForWhereOne = "";
                string indexStrForThreeWhere = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexStr = " indexed by  DataRecordQueryA ";
                    indexStrForWhereOne = " indexed by  DataRecordQueryB ";
                    indexStrForThreeWhere = " indexed by  DataRecordQueryC ";
                }
                StringBuilder sbSelect = new StringBuilder();
                StringBuilder sbSelectIds = new StringBuilder();


                if (sbWhereOne.Length > StartWhere.Length)
                {
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB)", indexStrForWhereOne, sbWhereOne));
                }

                if (sbWhereThree.Length > StartWhere.Length)
                {
                    // Added only when sbWhereThree holds a scan filter; then it carries the C
                    // index hint.
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelC.* from (select DataID from CalibrationData {0}  {1}) AS idtabelC)", indexStrForThreeWhere, sbWhereThree));
                }

                // Counting, paging, fetching and ordering then work as in the record search.
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexStr, sbCondition);
                pagingConfig.ItemsCount = temp.Database.SqlQuery<int>(sqlCount).FirstOrDefault();
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber); //修复 条数太少时，跳到最后一页时最后一页条数少于一页时把查询页数置为第一页情况

                sbSelectIds.Append("select idtabel.* from ( select DataID from CalibrationData  " + indexStr + " ");
                sbSelectIds.Append(sbCondition);
                sbSelectIds.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                var skipCount = (pagingConfig.SkipCount < 0) ? 0 : pagingConfig.SkipCount;
                sbSelectIds.Append(" LIMIT " + pagingConfig.ItemsCountPerPage + " OFFSET " + skipCount + " ");
                sbSelectIds.Append(" ) AS idtabel");

                sbSelect.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", sbSelectIds));
                var sqlResult = temp.Database.SqlQuery<CalibrationDataView>(sbSelect.ToString());
                // The page is restored to CreateDate then DataNumber order, newest first, and
                // numbered from SkipCount + 1.
                var list = sqlResult.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList().SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);
                return new ObservableCollection<CalibrationDataView>(list);
            }
        }

        /// <summary>
        /// Same scan matching as the view version, but returns CalibrationData rows and accepts a
        /// null pagingConfig.
        /// </summary>
        public ObservableCollection<CalibrationData> GetCalibrationDataByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {

            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                StringBuilder sbCondition = new StringBuilder();
                StringBuilder sbWhereOne = new StringBuilder();
                StringBuilder sbWhereThree = new StringBuilder();

                // Base filter, scan branches and index hints below repeat the view version step
                // for step.
                sbCondition.Append(" WHERE IsDelete=0 and IsCertificateData=0 ");
                sbWhereOne.Append(StartWhere);
                sbWhereThree.Append(StartWhere);

                if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        sbCondition.Append(" and DataNumber = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        sbWhereOne.Append(" and CertNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sbCondition.Append(" and DataID = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbCondition.Append(" and UUTFactoryNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbCondition.Append(" and UUTSampleNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbCondition.Append(" and UUTCustomNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereOne.Append(" and ReserveNoOne = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereOne.Append(" and ReserveNoTwo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereThree.Append(" and DUTNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else
                    {
                        sbCondition.Append(" and DataID = '" + SqlEscape(data.Data) + "' ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sbCondition.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sbWhereThree.Append(" and UUTID = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sbCondition.Append(" and UUTFactoryNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sbCondition.Append(" and UUTSampleNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sbCondition.Append(" and UUTCustomNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        sbWhereOne.Append(" and ReserveNoOne = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        sbWhereOne.Append(" and ReserveNoTwo = '" + SqlEscape(data.Data) + "' ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sbWhereThree.Append(" and DUTNo = '" + SqlEscape(data.Data) + "' ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sbCondition.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }

                string indexStr = "";
                string indexStrForWhereOne = "";
                string indexStrForThreeWhere = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexStr = " indexed by  DataRecordQueryA ";
                    indexStrForWhereOne = " indexed by  DataRecordQueryB ";
                    indexStrForThreeWhere = " indexed by  DataRecordQueryC ";
                }
                StringBuilder sbSelect = new StringBuilder();
                StringBuilder sbSelectIds = new StringBuilder();


                if (sbWhereOne.Length > StartWhere.Length)
                {
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0}  {1}) AS idtabelB)", indexStrForWhereOne, sbWhereOne));
                }

                if (sbWhereThree.Length > StartWhere.Length)
                {
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelC.* from (select DataID from CalibrationData {0}  {1}) AS idtabelC)", indexStrForThreeWhere, sbWhereThree));
                }

                // With no pagingConfig the count query is skipped and ItemsCount is not touched.
                if (pagingConfig != null)
                {
                    string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexStr, sbCondition);
                    pagingConfig.ItemsCount = temp.Database.SqlQuery<int>(sqlCount).FirstOrDefault();
                    pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber); //修复 条数太少时，跳到最后一页时最后一页条数少于一页时把查询页数置为第一页情况
                }

                sbSelectIds.Append("select idtabel.* from ( select DataID from CalibrationData  " + indexStr + " ");
                sbSelectIds.Append(sbCondition);
                sbSelectIds.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                // Without paging no LIMIT is added, so every matching record comes back in one
                // list.
                if (pagingConfig != null)
                {
                    var skipCount = (pagingConfig.SkipCount < 0) ? 0 : pagingConfig.SkipCount;
                    sbSelectIds.Append(" LIMIT " + pagingConfig.ItemsCountPerPage + " OFFSET " + skipCount + " ");
                }
                sbSelectIds.Append(" ) AS idtabel");

                // Whole CalibrationData rows are fetched instead of the view.
                sbSelect.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", sbSelectIds));
                var sqlResult = temp.Database.SqlQuery<CalibrationData>(sbSelect.ToString());
                // SetSequence receives null when there is no paging, otherwise SkipCount + 1.
                var list = sqlResult.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList().SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);
                return new ObservableCollection<CalibrationData>(list);
            }
        }

        /// <summary>
        /// Returns the most recently updated record for one UUT type, configuration and operator,
        /// or null when none matches. It needs two queries: the first finds one DataID, the second
        /// loads the whole row.
        /// </summary>
        public CalibrationData GetCalibrationDatas(long UUTTypeID, string uutConfigurationID, string loginUser)
        {
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                string indexStr = "";
                string indexStrForWhereOne = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexStr = " indexed by  DataRecordQueryA ";
                    indexStrForWhereOne = " indexed by  DataRecordQueryB ";

                }
                // UUTTypeID is written unquoted as a number. Only non-deleted, non-certificate
                // rows whose TestResult is set and not 10 qualify; configuration and operator are
                // matched in the subquery, and "order by UpdateDate desc LIMIT 1" keeps the
                // newest.
                string sql = string.Format(" select DataID from CalibrationData {0} where UUTTypeID={1} " +
                                           "and IsDelete= 0 and IsCertificateData=0 and TestResult is not null and TestResult!=10 " +
                                            " and  DataID IN(SELECT idTable.* FROM (SELECT DataID FROM  CalibrationData {2} " +
                                            "WHERE UUTConfigurationID = '{3}' and Operator = '{4}') AS idTable) order by UpdateDate desc LIMIT 1",indexStr, UUTTypeID, indexStrForWhereOne, SqlEscape(uutConfigurationID), SqlEscape(loginUser));
                // An empty DataID is treated like no match.
                var dataId = temp.Database.SqlQuery<string>(sql).FirstOrDefault();
                if (!string.IsNullOrEmpty(dataId))
                {
                    string sql2 = " select * from CalibrationData where DataID='"+SqlEscape(dataId)+"'";
                    // The row is loaded through the CalibrationDatas set by its DataID, so the
                    // result is a CalibrationData entity.
                    return temp.CalibrationDatas.SqlQuery(sql2).FirstOrDefault();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same filters as the first record search, but it returns CalibrationData rows, calls
        /// pagingConfig.Query instead of SetPageNumber, and does no in-memory sort or numbering.
        /// pagingConfig must not be null.
        /// </summary>
        public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig, TreeViewNode uutTypeNode, string recordNo,
            CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo,string Customer, 
            bool? CertGenerated, string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
            #region 1. 数据集 拼接SQL
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbSelectIds = new StringBuilder();
            #endregion 数据集 拼接SQL
            // 联查2个表
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                #region 公有条件
                StringBuilder sbCondition = new StringBuilder();
                StringBuilder sbWhereOne = new StringBuilder();
                StringBuilder sbWhereThree = new StringBuilder();

                // Base filter, type selection and field filters below match the first record
                // search one for one.
                sbCondition.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sbWhereThree.Append(StartWhere);
                #endregion

                #region 原始记录
                   

                    // The explicit selection wins over the tree node, as in the first search; an
                    // empty selection falls back to the node or the full type list.
                    if (uutTypes != null && !uutTypes.IsEmpty())
                    {
                        string uutClassIDsStr = string.Join(",", uutTypes.UUTClassIDs.ToArray());
                        string uutTypeIDsStr = string.Join(",", uutTypes.UUTTypeIDs.ToArray());
                        string uutSubTypeIDsStr = string.Join(",", uutTypes.UUTSubTypeIDs.ToArray());
                        List<string> fields = new List<string>();
                        if (!string.IsNullOrEmpty(uutClassIDsStr))
                        {
                            fields.Add("UUTClassID in (" + uutClassIDsStr + ")");
                        }
                        if (!string.IsNullOrEmpty(uutTypeIDsStr))
                        {
                            fields.Add("UUTTypeID in (" + uutTypeIDsStr + ")");
                        }
                        if (!string.IsNullOrEmpty(uutSubTypeIDsStr))
                        {
                            fields.Add("UUTSubTypeID in (" + uutSubTypeIDsStr + ")");
                        }
                        if (fields.Count > 0)
                        {
                            string whereSubTypes = string.Join(" or ", fields);
                            sbCondition.Append(" and (" + whereSubTypes + ")");
                        }
                    }
                    else
                    {
                        if (uutTypeNode is UUTTypeTreeviewNode)
                        {
                            var uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                            sbCondition.Append(string.Format(" and UUTTypeID = '{0}' ", uutTypeID));

                        }
                        else if (uutTypeNode is UUTClassificationsTreeviewNode)
                        {
                            var uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                            if (UUTClassificationConstant.IsProcessInstrument(uutClassID))
                            {
                                var ids = UUTTypeConstant.GetProcessInstruments(uutClassID);
                                string uutclassids = string.Join(",", ids.ToArray());
                                if (!string.IsNullOrEmpty(uutclassids))
                                    sbCondition.Append(" and UUTTypeID in (" + uutclassids + ")");
                            }
                            else
                            {
                                sbCondition.Append(string.Format(" and  UUTClassID = '{0}'", uutClassID));
                            }


                        }
                        else//没有选择任何项，默认也要加上版本权限
                        {
                            var uutClassids = UUTTypeHelper.GetAllUUTTypeIDList();
                            string uutclassids = string.Join(",", uutClassids.ToArray());
                            if (!string.IsNullOrEmpty(uutclassids)) sbCondition.Append(" and  UUTTypeID in (" + uutclassids + ")");
                        }
                    }

                    if (!string.IsNullOrEmpty(recordNo)) 
                    {
                        sbCondition.Append(" and DataNumber like '%" + SqlEscape(recordNo) + "%'");
                    }

                    // Same rule as before: this flag overrides result, and Unknown adds no filter.
                    if (onlyContainHasResult)//只显示有结果的原始记录
                    {
                        sbCondition.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}') ",
                            CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                    }
                    else
                    {
                        if (result != CalibrationRecordTestItemStatus.Unknown)
                        {
                            sbCondition.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                        }
                    }

                    if (!string.IsNullOrEmpty(uutName))
                    {
                        sbCondition.Append(" and UUTName like '%" + SqlEscape(uutName) + "%'");
                    }

                    if (!string.IsNullOrEmpty(factoryNo))
                    {
                        sbCondition.Append(" and UUTFactoryNo like '%" + SqlEscape(factoryNo) + "%'");
                    }

                    if (!string.IsNullOrEmpty(UUTCustomNo))
                    {

                        sbCondition.Append(" and UUTCustomNo like '%" + SqlEscape(UUTCustomNo) + "%'");
                    }

                    if (!string.IsNullOrEmpty(UUTSampleNo))
                    {
                        sbCondition.Append(" and UUTSampleNo like '%" + SqlEscape(UUTSampleNo) + "%'");
                    }

                    if (!string.IsNullOrEmpty(DUTNo))
                    {
                        sbWhereThree.Append(" and DUTNo like '%" + SqlEscape(DUTNo) + "%'");
                    }

                    if (!string.IsNullOrEmpty(uutModel))
                    {
                        sbCondition.Append(" and UUTModel like '%" + SqlEscape(uutModel) + "%'");
                    }

                    // dateType 1 and 2 limit the outer condition with a half-open range; 3 to 5
                    // are handled in sbWhereOne.
                    if (dateType == 2)
                    {
                        sbCondition.Append(" and UpdateDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  UpdateDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                    if (!string.IsNullOrEmpty(Manufacturer))
                    {

                        sbCondition.Append(" and UUTManufacturer like '%" + SqlEscape(Manufacturer) + "%'");
                    }
                    if (dateType == 1)
                    {
                        sbCondition.Append(" and CreateDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  CreateDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                    }
                #endregion

                #region 证书表
                    // The seed is added here, so the certificate-side filters below are counted by
                    // the length test.
                    sbWhereOne.Append(StartWhere);
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    sbWhereOne.Append(" and ReserveNoOne like '%" + SqlEscape(ReserveNoOne) + "%'");
                }

                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {

                    sbWhereOne.Append(" and ReserveNoTwo like '%" + SqlEscape(ReserveNoTwo) + "%'");
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    sbWhereOne.Append(" and Customer like '%" + SqlEscape(Customer) + "%'");
                }
                // As above, dateType 3 to 5 apply also with a CertGenerated value.
                if (CertGenerated.HasValue)
                {
                    if (CertGenerated.Value)
                    {
                        sbWhereOne.Append(" and CertGenerated = 1 ");
                    }
                    else
                    {
                        sbWhereOne.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                // One of CalDate, DueDate or AuditDate is limited, as in the first search.
                if (dateType == 3)
                {
                    sbWhereOne.Append(" and CalDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  CalDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                else if (dateType == 4)
                {
                    sbWhereOne.Append(" and DueDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  DueDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                else if (dateType == 5)
                {
                    sbWhereOne.Append(" and AuditDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  AuditDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                // Selectors keep the same meanings as in the first search: audit 1/2/3, approval
                // 1/2, upload 1/2.
                if (auditStatusSelectedIndex == 1)//未审核
                {
                    sbWhereOne.Append(" and AuditStatus is null ");
                }
                else if (auditStatusSelectedIndex == 2)//已审核
                {
                    sbWhereOne.Append(" and AuditStatus = 1 ");
                }
                else if (auditStatusSelectedIndex == 3)//审核未通过
                {
                    sbWhereOne.Append(" and AuditStatus = 0 ");
                }
                if (approveStatusSelectedIndex == 1)//已批准
                {
                    sbWhereOne.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)//未批准
                {
                    sbWhereOne.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }

                if (isUploadRecordSelectedIndex == 1)
                {
                    sbWhereOne.Append(" and UploadStatus = 1 ");
                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    sbWhereOne.Append(" and (UploadStatus = 0 or UploadStatus is null)");
                }

                // Restricted users are limited to their own Verifier rows, as in the other
                // searches.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())//只能访问自己的
                {
                    sbWhereOne.Append(" and Verifier = '" + SqlEscape(GlobalParam.Instance.LoginUser.FullName) + "'");
                }
                #endregion


                // Index hints and subquery joining follow the first search.
                string indexStr = "";
                string indexStrForWhereOne = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexStr = " indexed by  DataRecordQueryA ";
                    indexStrForWhereOne = " indexed by  DataRecordQueryB ";
                }

                if (sbWhereOne.Length > StartWhere.Length)
                {
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelB.*  from (select DataID from CalibrationData {0}  {1}  ORDER BY CalDate) AS idtabelB)", indexStrForWhereOne, sbWhereOne));
                }

                if (sbWhereThree.Length > StartWhere.Length)
                {
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelC.*  from (select DataID from CalibrationData {0}) AS idtabelC)", sbWhereThree));
                }

                // The count shares sbCondition with the page query so the totals line up.
                string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexStr, sbCondition);
                pagingConfig.ItemsCount = temp.Database.SqlQuery<int>(sqlCount).FirstOrDefault();
                pagingConfig.Query(pagingConfig.QueryPageNumber);//当QueryPageNumber 没修改时只是重新Query

                sbSelectIds.Append("select idtabel.* from (select DataID from CalibrationData  " + indexStr);
                sbSelectIds.Append(sbCondition);
                sbSelectIds.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                var skipCount = (pagingConfig.SkipCount < 0) ? 0 : pagingConfig.SkipCount;
                sbSelectIds.Append(" LIMIT " + pagingConfig.ItemsCountPerPage + " OFFSET " + skipCount + " ");
                sbSelectIds.Append(" ) AS idtabel");

                sbSelect.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", sbSelectIds));
                var sqlResult = temp.Database.SqlQuery<CalibrationData>(sbSelect.ToString());
                // Rows come back in the order the outer IN query yields them; the ORDER BY inside
                // the subquery does not fix that order.
                return new ObservableCollection<CalibrationData>(sqlResult.ToList());
            }
        }

        /// <summary>
        /// Search over CalibrationData with tri-state filters: a null bool? adds no filter, true
        /// and false each add a clause. Type IDs come as a plain list, orderNo is matched against
        /// UUTCustomNo, and uutId must match exactly. pagingConfig may be null, which returns every
        /// match.
        /// </summary>
        public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(
            PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList,
            string recordNo, string certNo, string orderNo, string uutId, string uutName, string factoryNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, 
            string Operator,string Customer, string uutModel, int dateType, DateTime begin, DateTime end,
            bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus, bool? containtNotPassData, bool? certGenerated, string DUTNo = "")
        {
            #region 1. 数据集 拼接SQL
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbSelectIds = new StringBuilder();
            #endregion 数据集 拼接SQL

            #region 3
            // 联查2个表
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                #region 公有条件
                StringBuilder sbCondition = new StringBuilder();
                StringBuilder sbWhereOne = new StringBuilder();
                StringBuilder sbWhereThree = new StringBuilder();

                // Only non-deleted, non-certificate rows are searched.
                sbCondition.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sbWhereThree.Append(StartWhere);
                #endregion

                #region 原始记录
                // The list holds at most one clause here, so the OR join yields that clause alone.
                List<string> sbWhere = new List<string>();
                string str = null;
                // A null or empty type list adds no type restriction; unlike the other searches,
                // nothing falls back to the full type list.
                if (uutTypeIDList != null)
                {
                    str = string.Join(",", uutTypeIDList.ToArray());
                }
                if (!string.IsNullOrEmpty(str))
                {
                    sbWhere.Add("UUTTypeID in (" + str + ")");
                }
                if (sbWhere.Count > 0)
                {
                    string whereSubTypes = string.Join(" or ", sbWhere);
                    sbCondition.Append(" and (" + whereSubTypes + ")");
                }
                if (!string.IsNullOrEmpty(recordNo))
                {
                    sbCondition.Append(" and DataNumber like '%" + SqlEscape(recordNo) + "%'");
                }

                // orderNo is compared with the UUTCustomNo column, by substring.
                if (!string.IsNullOrEmpty(orderNo))
                {

                    sbCondition.Append(" and UUTCustomNo like '%" + SqlEscape(orderNo) + "%'");
                }

                // true keeps Pass or UnPass rows, false keeps Pass only, and null adds no result
                // filter.
                if (containtNotPassData.HasValue)
                {
                    if (containtNotPassData.Value)
                        sbCondition.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ", CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                    else
                        sbCondition.Append(string.Format(" and TestResult = '{0}' ", CalibrationRecordTestItemStatus.Pass.StatusID));
                }


                // UUTID needs an exact match and goes straight into the outer condition.
                if (!string.IsNullOrEmpty(uutId))
                {
                    sbCondition.Append(" and UUTID = '" + SqlEscape(uutId) + "' ");
                }

                if (!string.IsNullOrEmpty(uutName))
                {
                    sbCondition.Append(" and UUTName like '%" + SqlEscape(uutName) + "%'");
                }

                if (!string.IsNullOrEmpty(factoryNo))
                {
                    sbCondition.Append(" and UUTFactoryNo like '%" + SqlEscape(factoryNo) + "%'");
                }

                if (!string.IsNullOrEmpty(UUTSampleNo))
                {

                    sbCondition.Append(" and UUTSampleNo like '%" + SqlEscape(UUTSampleNo) + "%'");
                }

                if (!string.IsNullOrEmpty(DUTNo))
                {
                    sbWhereThree.Append(" and DUTNo like '%" + SqlEscape(DUTNo) + "%'");
                }

                if (!string.IsNullOrEmpty(uutModel))
                {
                    sbCondition.Append(" and UUTModel like '%" + SqlEscape(uutModel) + "%'");
                }

                // dateType 1 and 2 limit the outer condition with a half-open range; 3 to 5 limit
                // sbWhereOne.
                if (dateType == 2)
                {
                    sbCondition.Append(" and UpdateDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  UpdateDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }

                if (dateType == 1)
                {
                    sbCondition.Append(" and CreateDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  CreateDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }

                #endregion
                #region 证书表
                // CertNo, reserve numbers, Operator and Customer below are substring filters
                // inside the sbWhereOne subquery.
                sbWhereOne.Append(StartWhere);
                if (!string.IsNullOrEmpty(certNo))
                {

                    sbWhereOne.Append(" and CertNo like '%" + SqlEscape(certNo) + "%'");
                }
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    sbWhereOne.Append(" and ReserveNoOne like '%" + SqlEscape(ReserveNoOne) + "%'");
                }

                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {

                    sbWhereOne.Append(" and ReserveNoTwo like '%" + SqlEscape(ReserveNoTwo) + "%'");
                }
                if (!string.IsNullOrEmpty(Operator))
                {
                    sbWhereOne.Append(" and Operator like '%" + SqlEscape(Operator) + "%'");
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    sbWhereOne.Append(" and Customer like '%" + SqlEscape(Customer) + "%'");
                }

                // As in the other searches, the dateType 3 to 5 ranges apply also with a
                // certGenerated value.
                if (certGenerated.HasValue)
                {
                    if (certGenerated.Value)
                    {
                        sbWhereOne.Append(" and CertGenerated = 1");
                    }
                    else
                    {

                        sbWhereOne.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                // Only one of CalDate, DueDate or AuditDate is limited, chosen by dateType.
                if (dateType == 3)
                {
                    sbWhereOne.Append(" and CalDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  CalDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                else if (dateType == 4)
                {
                    sbWhereOne.Append(" and DueDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  DueDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                else if (dateType == 5)
                {
                    sbWhereOne.Append(" and AuditDate >= '" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "' and  AuditDate < '" + end.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                // false treats 0 and null alike, while the index-based audit filter of the other
                // searches keeps them apart.
                if (auditStatus != null)
                {
                    if (auditStatus.Value)
                        sbWhereOne.Append(" and AuditStatus = 1 ");
                    else
                        sbWhereOne.Append(" and (AuditStatus = 0 or AuditStatus is null) ");

                }
                if (approvalStatus != null)
                {
                    if (approvalStatus.Value)
                        sbWhereOne.Append(" and ApprovalStatus = 1 ");
                    else
                        sbWhereOne.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null) ");
                }
                // CertDataSyncStatus is read here from CalibrationData, because sbWhereOne filters
                // that table; the certificate search reads a column of that name from
                // CertificateData.
                if (dataSyncStatus != null)
                {
                    if (dataSyncStatus.Value)
                        sbWhereOne.Append(" and CertDataSyncStatus = 1 ");
                    else
                        sbWhereOne.Append(" and (CertDataSyncStatus = 0 or CertDataSyncStatus is null) ");
                }

                #endregion


                string indexStr = "";
                string indexStrForWhereOne = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    indexStr = " indexed by  DataRecordQueryA ";
                    indexStrForWhereOne = " indexed by  DataRecordQueryB ";
                }

                // With no access check in this overload, the subquery appears only when a
                // certificate-side filter was given.
                if (sbWhereOne.Length > StartWhere.Length)
                {
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelB.*  from (select DataID from CalibrationData {0}  {1}  ORDER BY CalDate) AS idtabelB)", indexStrForWhereOne, sbWhereOne));
                }

                if (sbWhereThree.Length > StartWhere.Length)
                {
                    sbCondition.Append(string.Format(" and DataID IN(select idtabelC.*  from (select DataID from CalibrationData {0}) AS idtabelC)", sbWhereThree));
                }

                // Count and paging are optional; without pagingConfig neither ItemsCount nor LIMIT
                // is set.
                if (pagingConfig != null)
                {
                    string sqlCount = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", indexStr, sbCondition);
                    pagingConfig.ItemsCount = temp.Database.SqlQuery<int>(sqlCount).FirstOrDefault();
                    pagingConfig.Query(pagingConfig.QueryPageNumber);//当QueryPageNumber 没修改时只是重新Query
                }

                sbSelectIds.Append("select idtabel.* from (select DataID from CalibrationData  " + indexStr);
                sbSelectIds.Append(sbCondition);
                sbSelectIds.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                if (pagingConfig != null)
                {
                    var skipCount = (pagingConfig.SkipCount < 0) ? 0 : pagingConfig.SkipCount;
                    sbSelectIds.Append(" LIMIT " + pagingConfig.ItemsCountPerPage + " OFFSET " + skipCount + " ");
                }
                sbSelectIds.Append(" ) AS idtabel");


                sbSelect.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", sbSelectIds));
                var sqlResult = temp.Database.SqlQuery<CalibrationData>(sbSelect.ToString());
                // No in-memory sort is applied, so callers get the rows in the order the outer IN
                // query returns them.
                return new ObservableCollection<CalibrationData>(sqlResult.ToList());
            }
            #endregion
        }

        /// <summary>
        /// Returns every certificate row (IsCertificateData=1) as CalibrationDataView whose CalDate
        /// falls in [begin, end), optionally by test result, with no paging. The type list and the
        /// access rule come from global settings rather than parameters.
        /// </summary>
        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(
            CalibrationRecordTestItemStatus result,
            DateTime begin,
            DateTime end)
        {
            #region 1. 数据集 拼接SQL
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbSelectIds = new StringBuilder();
            #endregion 数据集 拼接SQL

            #region 3
            // 联查2个表
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                string indexStr = "";
                string indexStrForWhereOne = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {

                    indexStr = " indexed by  DataRecordQueryA ";
                    indexStrForWhereOne = " indexed by  DataRecordQueryB ";
                }
                #region 公有条件
                // Only one optional group is used here, and it is never seeded with StartWhere.
                StringBuilder sbCondition = new StringBuilder();
                StringBuilder sbWhereOne = new StringBuilder();

                sbCondition.Append(" WHERE IsDelete=0  AND IsCertificateData=1  ");
                #endregion

                #region 原始记录
                //uutType
                var uutClassids = UUTTypeHelper.GetAllUUTTypeIDList();
                // The search is limited to the full type list; if that list is empty every type
                // passes.
                string uutclassids = string.Join(",", uutClassids.ToArray());

                if (!string.IsNullOrEmpty(uutclassids)) sbCondition.Append(" and  UUTTypeID in (" + uutclassids + ")");

                // Unknown means any result.
                if (result != CalibrationRecordTestItemStatus.Unknown)
                {
                    sbCondition.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                }
                #endregion 原始记录

                #region 证书表

                // The CalDate range starts this group without " and ", because the WHERE is
                // written into the subquery text further down.
                sbWhereOne.Append(string.Format("  CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));

                if (!GlobalParamDAO.CanAccessAllCalibrationData())//只能访问自己的
                {
                    sbWhereOne.Append(" and Verifier = '" + SqlEscape(GlobalParam.Instance.LoginUser.FullName) + "' ");
                }
                #endregion

                #region 连接 原始记录 和 证书表

                // Always added, since this group always holds the date range.
                sbCondition.Append(string.Format(" and DataID IN(select idtabelB.* from (select DataID from CalibrationData {0} WHERE  {1}) AS idtabelB) ", indexStrForWhereOne, sbWhereOne));

                #endregion

                // No LIMIT or OFFSET, so every match is returned.
                sbSelectIds.Append("select idtabel.* from (select DataID from CalibrationData  " + indexStr + " ");
                sbSelectIds.Append(sbCondition);
                sbSelectIds.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");
                sbSelectIds.Append(" ) AS idtabel ");

                sbSelect.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", sbSelectIds));

                var sqlResult = temp.Database.SqlQuery<CalibrationDataView>(sbSelect.ToString());
                // Only sorted, not numbered, because there is no page offset.
                var list = sqlResult.OrderByDescending(x => x.CreateDate).ThenByDescending(x => x.DataNumber).ToList();
                return new ObservableCollection<CalibrationDataView>(list);

            }
            #endregion
        }

        /// <summary>
        /// 查询数据期间已存在的id
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="isSQLiteConnString"></param>
        /// <returns></returns>
        public List<string> GetIds(string connString, bool isSQLiteConnString, bool isDateRange, DateTime migrationStartDate, DateTime migrationEndDate, List<int> migrationUUTTypeIDs, bool isMigrationAllUUTTypes,bool IsCertificateData)
        {
            // Opens a context on the given connection string and returns the DataIDs of the chosen
            // kind, certificate or record rows, sorted by DataID descending. Deleted rows are not
            // excluded.
            using (Cal2Context temp = Cal2Context.CreateInstance(connString, isSQLiteConnString))
            {
               
                string indexStr = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    // Appending to the empty string is the same as assigning the hint.
                    indexStr += " indexed by  DataRecordQueryA  ";
                }
                StringBuilder sbCondition = new StringBuilder();
                string isCertificate = IsCertificateData ? "1" : "0";
                // "DataID is not NULL" only opens the WHERE; the certificate flag is written as 1
                // or 0.
                sbCondition.Append(" WHERE DataID is  not NULL  AND IsCertificateData = " + isCertificate + "  ");
                // The UpdateDate range is half-open, like the search date filters.
                if (isDateRange)
                {
                    sbCondition.Append(" and UpdateDate >= '" + migrationStartDate.ToString("yyyy-MM-dd HH:mm:ss") +
                                       "' and  UpdateDate < '" + migrationEndDate.ToString("yyyy-MM-dd HH:mm:ss") + "' ");
                }
                // The type list is applied only when not all types are asked for and the list
                // holds at least one ID; the IDs are joined unquoted, for example "1,4".
                if (!isMigrationAllUUTTypes && migrationUUTTypeIDs != null && migrationUUTTypeIDs.Count > 0)
                {
                    var uuttypeStr = string.Join(",", migrationUUTTypeIDs.ToArray());
                    if (!string.IsNullOrEmpty(uuttypeStr))
                    {
                        sbCondition.Append(" and UUTTypeID in (" + uuttypeStr + ") ");
                    }

                }
                string selectIdsSql = string.Format(" select DataID from CalibrationData {0} {1} order by DataID desc", indexStr, sbCondition);
                return temp.Database.SqlQuery<string>(selectIdsSql).ToList();
            }
        }

        /// <summary>
        /// 分组排序
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public List<string> GetGroupByField(object fieldName,int indexType = 0 )
        {
            // Returns the distinct non-null values of one column among rows not marked deleted,
            // sorted ascending. fieldName is written into the query three times as raw text, with
            // no quoting or escaping, so it must be a column name whose values read as strings.
            // indexType 1 picks the C index, but only when IsUseIndex is set; any other value
            // keeps the A hint.
            string indexStr = "";
            if (CalibrationDataQueryHelper.IsUseIndex)
            {
                indexStr = " indexed by  DataRecordQueryA ";

                if (indexType == 1)
                {
                    indexStr = " indexed by  DataRecordQueryC ";
                }
            }
            using (Cal2Context temp = Cal2Context.CreateInstance(false))
            {
                // "IsDelete is not null and IsDelete=0" keeps the same rows as "IsDelete=0" alone,
                // since a null never equals 0.
                return temp.Database.SqlQuery<string>(
                    string.Format(" select DISTINCT {0} FROM CalibrationData  {1}   WHERE IsDelete is not null and IsDelete=0 and {2} is not NULL " +
                                  " ORDER BY {3}", fieldName, indexStr, fieldName, fieldName)).ToList();
            }
            
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal: "a'b" becomes
        /// "a''b". Any other object uses its ToString. A null value returns null, and concatenating
        /// null in C# adds nothing, so a null name ends up as an empty literal ''.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
     }
}
