/*
 * Builds raw SQL Server queries over the CalibrationData table and its views for paged searches,
 * barcode lookups, a latest-record lookup, migration ID lists and distinct column values. Most
 * query methods follow the same path. Filters go into a main WHERE builder and into secondary
 * builders seeded with StartWhere. Any secondary builder that received a filter is folded into the
 * main one as a "DataID IN (subquery)". A count query then fills the caller's PagingConfig, one
 * page of DataIDs is picked with ROW_NUMBER, and the full rows for those IDs are loaded and sorted
 * again in memory. AddParameter and ToSqlParameters share a per-call list so that user text
 * travels as @pN parameters. Each querying method opens and disposes its own Cal2Context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System.Collections.ObjectModel;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.SpreadSheet;
using Cal2.Core;

namespace Cal2.DataAccess.DataClass
{
	/// <summary>
	/// CalibrationDataQuery SQLServer 版本的查询实现
	/// </summary>
	public class CalibrationDataQuerySqlServer : ICalibrationDataQuery
	{
        /// <summary>
        /// Neutral opening clause so that every later filter can start with " and ". A builder
        /// seeded with it is later compared by Length against StartWhere.Length to learn whether
        /// any filter was appended; a builder still holding only " where 1=1 " has equal length,
        /// and its subquery is left out.
        /// </summary>
        private readonly string StartWhere = " where 1=1 ";

        /// <summary>
        /// 添加SQL参数并返回参数名
        /// </summary>
        private static string AddParameter(List<object> parameterValues, object value)
        {
            // A null value is stored as an empty string rather than DBNull, so every slot in the
            // list holds a value. The list position fixes the parameter name.
            parameterValues.Add(value ?? string.Empty);
            // The name comes from the count after the Add, so the first value is @p0, the second
            // @p1, and so on. Example: with two values already queued, the third call returns
            // "@p2". ToSqlParameters rebuilds the same names from the same indexes.
            return "@p" + (parameterValues.Count - 1);
        }

        /// <summary>
        /// 为每次查询创建新的SQL参数
        /// </summary>
        private static object[] ToSqlParameters(List<object> parameterValues)
        {
            // New SqlParameter objects are made on every call. A SqlParameter instance can belong
            // to only one command's parameter collection, and the count query and the page query
            // are run as separate commands from the same list.
            object[] parameters = new object[parameterValues.Count];
            for (int index = 0; index < parameterValues.Count; index++)
            {
                // The name is rebuilt from the index, so it matches the "@p" + index that
                // AddParameter returned when the placeholder was written into the SQL text.
                // Reordering the list after placeholders are emitted would mismatch values and
                // names.
                parameters[index] = new SqlParameter("@p" + index, parameterValues[index]);
            }
            return parameters;
        }

        /// <summary>
		/// 根据条件查询
		/// </summary>
		public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(
                 SearchConditionWithUUTType uutTypes,
                PagingConfig pagingConfig,
			 TreeViewNode uutTypeNode, string recordNo,
			 CalibrationRecordTestItemStatus result, string uutName,
			 string factoryNo, string UUTCustomNo, string UUTSampleNo, string ReserveNoOne,
             string ReserveNoTwo, string Customer, bool? CertGenerated, string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0,
            String Manufacturer = "", string DUTNo = ""
            )
        {
              
            // Paged search over non-certificate calibration records. Filters are split into three
            // groups. sqlWhere holds columns tested directly in the outer query.
            // sqlDataRecordQueryWhere holds record fields tested in a CalibrationData subquery
            // that can carry its own index hint. sqlDUTWhere holds DUTNo. The method then counts
            // matches into pagingConfig, selects one page of DataIDs and loads those rows from
            // CalibrationDataView.
            StringBuilder sql = new StringBuilder();
             StringBuilder whereIdSql = new StringBuilder();
            using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                List<object> parameterValues = new List<object>();
                StringBuilder sqlWhere = new StringBuilder();
                StringBuilder sqlDataRecordQueryWhere = new StringBuilder();
                StringBuilder sqlDUTWhere = new StringBuilder();
                // Keeps only rows with IsDelete=0 and IsCertificateData=0. All later conditions
                // are appended with " and ", so this prefix must stay first.
                sqlWhere.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                // Seeded with StartWhere so that the length check further down can tell whether a
                // DUTNo condition was added.
                sqlDUTWhere.Append(StartWhere);


                // An explicit type selection wins over the tree node. The class, type and subtype
                // lists are joined with OR, so a row matches if it falls in any one of them.
                // Example: class IDs {3} and type IDs {12,15} produce " and ( UUTClassID in (3)
                // or  UUTTypeID in (12,15) )".
                if (uutTypes != null && !uutTypes.IsEmpty())
                {

                    // The IDs are written into the SQL as literal comma lists, not parameters. An
                    // empty list joins to an empty string, and its clause is then skipped below.
                    string UUTClassIDs = String.Join(",", uutTypes.UUTClassIDs.ToArray());
                    string UUTTypeIDs = String.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    string UUTSubTypeIDs = String.Join(",", uutTypes.UUTSubTypeIDs.ToArray());

                    List<string> whereList = new List<string>();
                    if (!String.IsNullOrEmpty(UUTClassIDs))
                    {

                        whereList.Add(" UUTClassID in (" + UUTClassIDs + ") ");
                    }
                    if (!String.IsNullOrEmpty(UUTTypeIDs))
                    {

                        whereList.Add(" UUTTypeID in (" + UUTTypeIDs + ") ");
                    }

                    if (!String.IsNullOrEmpty(UUTSubTypeIDs))
                    {

                        whereList.Add(" UUTSubTypeID in (" + UUTSubTypeIDs + ") ");
                    }

                    // If all three lists join to empty strings, no type condition comes from this
                    // branch at all.
                    if (whereList.Count > 0)
                    {
                        string tmpSql = String.Join(" or ", whereList);
                        sqlWhere.Append(" and (" + tmpSql + ")");
                    }

                }
                else
                {
                    // Without an explicit selection, the tree node decides the filter. A type node
                    // filters by one type. A classification node filters by either a
                    // process-instrument type list or the class ID. Any other node, including a
                    // null node (the "is" tests fail on null), falls to the all-known-types list.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        // The node's DataContext is expected to be a UUTType. The "as" cast yields
                        // null for anything else, and reading UUTTypeID from it then throws. The
                        // ID is written quoted into the SQL text.
                        Int32? UUTTypeID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTType).UUTTypeID;
                        sqlWhere.Append(string.Format(" and UUTTypeID = '{0}' ", UUTTypeID));

                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        Int32? ClassID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification).ClassID;
                        //如果是过程仪表的话
                       
                            if (UUTClassificationConstant.IsProcessInstrument(ClassID.Value))
                            {
                                // For a process-instrument class, rows are matched by the class's
                                // type list instead of by UUTClassID. If that list is empty, no
                                // type condition is added for this branch. ClassID.Value throws
                                // when the classification has no ClassID.
                                List<Int32> uutTypes1 = UUTTypeConstant.GetProcessInstruments(ClassID.Value);


                                string UUTTypeIDs = String.Join(",", uutTypes1.ToArray());
                                if (!String.IsNullOrEmpty(UUTTypeIDs))
                                    sqlWhere.Append(" and UUTTypeID in (" + UUTTypeIDs + ")");
                            }
                            else
                            {
                                sqlWhere.Append(string.Format(" and  UUTClassID = '{0}' ", ClassID));
                            }
                        
                    }
                    else
                    {
                        //获取所有的UUTTypeID；
                        List<Int32> UUTTypes = UUTTypeHelper.GetAllUUTTypeIDList();


                        // When no type IDs are known, no type condition is added, so every row
                        // passing the other filters stays in scope.
                        string UUTTypeIDs = String.Join(",", UUTTypes.ToArray());
                        if (!String.IsNullOrEmpty(UUTTypeIDs))  sqlWhere.Append(" and  UUTTypeID in (" + UUTTypeIDs + ")");

                    }
                }


                // Text filters are wrapped in % on both ends for contains matching and sent as
                // parameters. Example: recordNo "A12" becomes the parameter value "%A12%", and
                // DataNumber like @p0 matches "XA123".
                if (!String.IsNullOrEmpty(recordNo))
                {
                    sqlWhere.Append(" and DataNumber like " + AddParameter(parameterValues, "%" + recordNo + "%"));
                }

                // onlyContainHasResult overrides result: only Pass or UnPass rows are kept.
                // Otherwise one status is required unless result is Unknown, which adds no result
                // condition.
                if (onlyContainHasResult)
                {
                    sqlWhere.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ", CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                }
                else
                {
                    if (result != CalibrationRecordTestItemStatus.Unknown)
                    {
                        sqlWhere.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                    }
                }

                

                if (!String.IsNullOrEmpty(uutName))
                {
                    sqlWhere.Append(" and UUTName like " + AddParameter(parameterValues, "%" + uutName + "%"));
                }

                if (!String.IsNullOrEmpty(factoryNo))
                {
                    sqlWhere.Append(" and UUTFactoryNo like " + AddParameter(parameterValues, "%" + factoryNo + "%"));
                }
                if (!String.IsNullOrEmpty(UUTCustomNo))
                {
                    sqlWhere.Append(" and UUTCustomNo like " + AddParameter(parameterValues, "%" + UUTCustomNo + "%"));
                }


				if (!String.IsNullOrEmpty(UUTSampleNo))
				{
					sqlWhere.Append(" and UUTSampleNo like " + AddParameter(parameterValues, "%" + UUTSampleNo + "%"));
				}

                // DUTNo goes into the separate DUT builder rather than the main WHERE, so it ends
                // up in its own DataID subquery.
                if (!String.IsNullOrEmpty(DUTNo))
                {
                    sqlDUTWhere.Append(" and DUTNo like " + AddParameter(parameterValues, "%" + DUTNo + "%"));
                }

				if (!String.IsNullOrEmpty(uutModel))
				{
					sqlWhere.Append(" and UUTModel like " + AddParameter(parameterValues, "%" + uutModel + "%"));
				}

                // UpdateDate and CreateDate ranges are tested in the outer query. begin is
                // inclusive and end is exclusive. The values are formatted to whole seconds, so
                // any fractional seconds in begin or end are dropped.
                if (dateType == (int)DataQueryDateType.UpdateDate)
                {
					sqlWhere.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                }

                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    sqlWhere.Append(" and UUTManufacturer like " + AddParameter(parameterValues, "%" + Manufacturer + "%"));
                }

                if (dateType == (int)DataQueryDateType.CreateDate)
                {
					sqlWhere.Append(string.Format(" and CreateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CreateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                }
										
				// Record-level conditions collected from here on are reserve numbers, customer,
				// certificate flag, cal/due/audit date ranges, status indexes and verifier. They
				// are applied only through the DataID IN subquery built further down.
				sqlDataRecordQueryWhere.Append(StartWhere);

				if (!string.IsNullOrEmpty(ReserveNoOne))
				{
					sqlDataRecordQueryWhere.Append(" and ReserveNoOne like " + AddParameter(parameterValues, "%" + ReserveNoOne + "%"));
				}

				if (!string.IsNullOrEmpty(ReserveNoTwo))
				{
					sqlDataRecordQueryWhere.Append(" and ReserveNoTwo like " + AddParameter(parameterValues, "%" + ReserveNoTwo + "%"));
				}

                if (!string.IsNullOrEmpty(Customer))
                {
                    sqlDataRecordQueryWhere.Append(" and Customer like " + AddParameter(parameterValues, "%" + Customer + "%"));
                }
                // true requires CertGenerated = 1, and false also matches null. Whenever
                // CertGenerated is given, the CalDate, DueDate and AuditDate ranges below are not
                // applied, because those branches live in the else.
                if (CertGenerated != null)
                {
                    if (CertGenerated == true)
                    {
                        sqlDataRecordQueryWhere.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        sqlDataRecordQueryWhere.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                else
                {
                    // Only one date column is ever used, chosen by dateType. CalDate, DueDate and
                    // AuditDate go to the subquery, while UpdateDate and CreateDate were handled
                    // above on the outer query.
                    if (dateType == (int)DataQueryDateType.CalDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                    else if (dateType == (int)DataQueryDateType.DueDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  DueDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                    else if (dateType == (int)DataQueryDateType.AuditDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  AuditDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                }

                // Index 1 means the status is still null, 2 means AuditStatus = 1 and 3 means
                // AuditStatus = 0. Index 0 or any other value adds no audit condition.
                if (auditStatusSelectedIndex == 1)
                {
                    sqlDataRecordQueryWhere.Append(" and AuditStatus is null ");


                }
                else if (auditStatusSelectedIndex == 2)
                {
                    sqlDataRecordQueryWhere.Append(" and AuditStatus = 1 ");

                }
                else if (auditStatusSelectedIndex == 3)
                {
                    sqlDataRecordQueryWhere.Append(" and AuditStatus = 0 ");

                }

                // Index 1 requires ApprovalStatus = 1, and 2 accepts 0 or null. Other indexes add
                // nothing. The upload status below follows the same 1/2 mapping.
                if (approveStatusSelectedIndex == 1)
                {
                    sqlDataRecordQueryWhere.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    sqlDataRecordQueryWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }

                if (isUploadRecordSelectedIndex == 1)
                {
                    sqlDataRecordQueryWhere.Append(" and UploadStatus = 1 ");
                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    sqlDataRecordQueryWhere.Append(" and (UploadStatus = 0 or UploadStatus is null)");
                }


                // ADD START TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤
                //避免用户无法看到自己所校准的数据
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    // Without the right to see all data, the subquery keeps only records whose
                    // Verifier equals the logged-in user's full name. That name is passed as a
                    // parameter.
                    sqlDataRecordQueryWhere.Append(" and Verifier = " + AddParameter(parameterValues, GlobalParam.Instance.LoginUser.FullName));
                }
				// ADD END TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤
				
				string dataRecordQueryHint = "";
                string dataRecordHint = "";

                // When IsUseIndex is set, SQL Server table hints force one index for the outer
                // count and page queries and another for the record subquery. The empty defaults
                // leave index choice to the optimizer.
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA))  ";
                    dataRecordHint = " with(index(DataRecordQueryB))  ";
                }


                //如果需要查询DataRecordQueryB索引的额外的条件，进行查询
				if (sqlDataRecordQueryWhere.Length > StartWhere.Length)
				{
					// The subquery is added only when something was appended beyond StartWhere. It
					// carries its own " where 1=1 ..." text, so its conditions do not mix with the
					// outer WHERE.
					sqlWhere.Append(String.Format(" and DataID IN (select DataID from CalibrationData {0}  {1})",
                        dataRecordHint,sqlDataRecordQueryWhere));
				}

                //如果需要查询DUT的额外的条件，进行查询
                if (sqlDUTWhere.Length > StartWhere.Length)
				{
					// The DUT conditions filter CalibrationData inside a derived table aliased
					// idtabelC. Only its DataID column is used to restrict the outer rows.
					sqlWhere.Append(String.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)",
                        sqlDUTWhere));
				}
                           

				// The count uses the finished sqlWhere, subqueries included. It is run with a
				// fresh copy of the same parameters, so every @pN placeholder inside the
				// subqueries resolves.
				string countSql = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", dataRecordQueryHint, sqlWhere);

				pagingConfig.ItemsCount = dataContext.Database.SqlQuery<Int32>(countSql, ToSqlParameters(parameterValues)).FirstOrDefault();
                // Runs after ItemsCount is stored and before SkipCount and ItemsCountPerPage are
                // read below. The page window is therefore taken from the paging state as it
                // stands after the new count.
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);

				// ROW_NUMBER numbers the matching rows newest first, by CreateDate DESC and then
				// DataNumber DESC. TOP(ItemsCountPerPage) then takes DataIDs from rows past
				// SkipCount. Example: 20 per page with SkipCount 40 takes TOP(20) among rows whose
				// RowId is above 40.
				whereIdSql.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS RowId from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, dataRecordQueryHint));
				whereIdSql.Append(sqlWhere);

				// A negative SkipCount is clamped to 0, giving "RowId > 0", which admits every row
				// from the first onward.
				Int32 RowID = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
				whereIdSql.Append(String.Format(" ) AS idtabel where idtabel.RowId > {0}", RowID));

				// 再次关联校准数据主表查询一次
				sql.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", whereIdSql));
				// The page's DataIDs feed an IN list that loads the full view rows. This outer
				// query has no ORDER BY of its own.
				DbRawSqlQuery<CalibrationDataView> queryDatas = dataContext.Database.SqlQuery<CalibrationDataView>(sql.ToString(), ToSqlParameters(parameterValues));
                 
    
     
                 // Because the IN query comes back unordered, the rows are sorted again in memory
                 // by the same keys as ROW_NUMBER. ToList runs the query here, while the context
                 // is still open.
                 var orderQueryDatas = queryDatas.OrderByDescending(x => x.CreateDate)
                                               .ThenByDescending(x => x.DataNumber).ToList();

                 // SetSequence receives SkipCount + 1, the one-based position of the page's first
                 // row within the full result; for example, 41 when SkipCount is 40.
                 IEnumerable<CalibrationDataView> results = orderQueryDatas.SetSequence<CalibrationDataView>(pagingConfig?.SkipCount + 1);
                 return new ObservableCollection<CalibrationDataView>(results);
            }
        }

		public ObservableCollection<CertificateDataView> GetDataByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig, TreeViewNode uutTypeNode, BusinessType bunsinessType,
			string uutName, string recordNo, string certNo, string customer, string factoryNo, string sampleNo, string customNo, string reserveNoOne, string reserveNoTwo, string model,
			string verifier, string Operator, int dateSelectedIndex, DateTime datePickerLow, DateTime datePickerTop, int isPrintCertSelectedIndex,
             int isPrintLabelSelectedIndex, int isBackupSelectedIndex, int auditStatusSelectedIndex, int approveStatusSelectedIndex = 0,
            string dutNo = "")
        {
            // Paged search over certificate rows (IsCertificateData=1) that returns
            // CertificateDataView rows. It uses the same pattern as the calibration search, with a
            // third filter group: columns of the CertificateData table (build date, certificate
            // printed, sync status, label printed), applied through a subquery on that table.
            StringBuilder sql = new StringBuilder();
            StringBuilder whereIdSql = new StringBuilder();
            using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                List<object> parameterValues = new List<object>();
                StringBuilder sqlWhere = new StringBuilder();
                StringBuilder sqlCertificateDataWhere = new StringBuilder();
                StringBuilder sqlDUTWhere = new StringBuilder();
                // Certificate rows only, which is the opposite of the calibration search's
                // IsCertificateData=0.
                sqlWhere.Append(" WHERE IsDelete=0  AND IsCertificateData=1  ");
                sqlDUTWhere.Append(StartWhere);

                // Type selection works exactly as in the calibration search: explicit lists are
                // ORed, otherwise the tree node decides, and any other node means all known type
                // IDs.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {

                    string UUTClassIDs = String.Join(",", uutTypes.UUTClassIDs.ToArray());
                    string UUTTypeIDs = String.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    string UUTSubTypeIDs = String.Join(",", uutTypes.UUTSubTypeIDs.ToArray());

                    List<string> whereList = new List<string>();
                    if (!String.IsNullOrEmpty(UUTClassIDs))
                    {

                        whereList.Add(" UUTClassID in (" + UUTClassIDs + ") ");
                    }
                    if (!String.IsNullOrEmpty(UUTTypeIDs))
                    {

                        whereList.Add(" UUTTypeID in (" + UUTTypeIDs + ") ");
                    }

                    if (!String.IsNullOrEmpty(UUTSubTypeIDs))
                    {

                        whereList.Add(" UUTSubTypeID in (" + UUTSubTypeIDs + ") ");
                    }

                    if (whereList.Count > 0)
                    {
                        string tmpSql = String.Join(" or ", whereList);
                        sqlWhere.Append(" and (" + tmpSql + ") ");
                    }

                }
                else
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        Int32? UUTTypeID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTType).UUTTypeID;
                        sqlWhere.Append(string.Format(" and UUTTypeID = '{0}' ", UUTTypeID));

                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {

                        Int32? ClassID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification).ClassID;

                      
                          if (UUTClassificationConstant.IsProcessInstrument(ClassID.Value))
                        {
                            List<Int32> uutTypes1 = UUTTypeConstant.GetProcessInstruments(ClassID.Value);

                            string UUTTypeIDs = String.Join(",", uutTypes1.ToArray());
                            if (!String.IsNullOrEmpty(UUTTypeIDs))
                                sqlWhere.Append(" and UUTTypeID in (" + UUTTypeIDs + ")");
                        }
                        else
                        {
                            sqlWhere.Append(string.Format(" and  UUTClassID = '{0}' ", ClassID));
                        }
                        

                    }
                    else
                    {
                        //获取所有的UUTTypeID；
                        List<Int32> UUTTypes = UUTTypeHelper.GetAllUUTTypeIDList();


                        string UUTTypeIDs = String.Join(",", UUTTypes.ToArray());
                        if (!String.IsNullOrEmpty(UUTTypeIDs)) sqlWhere.Append(" and  UUTTypeID in (" + UUTTypeIDs + ")");

                    }
                }



                if (!String.IsNullOrEmpty(uutName))
                {

                    sqlWhere.Append(" and UUTName like " + AddParameter(parameterValues, "%" + uutName + "%"));
                }

                if (!String.IsNullOrEmpty(factoryNo))
                {
                    sqlWhere.Append(" and UUTFactoryNo like " + AddParameter(parameterValues, "%" + factoryNo + "%"));
                }

                if (!String.IsNullOrEmpty(sampleNo))
                {
                    sqlWhere.Append(" and UUTSampleNo like " + AddParameter(parameterValues, "%" + sampleNo + "%"));
                }

                if (!String.IsNullOrEmpty(customNo))
                {
                    sqlWhere.Append(" and UUTCustomNo like " + AddParameter(parameterValues, "%" + customNo + "%"));
                }

                if (!String.IsNullOrEmpty(dutNo))
                {
                    sqlDUTWhere.Append(" and DUTNo like " + AddParameter(parameterValues, "%" + dutNo + "%"));
                }

                // The model is an exact match here, unlike the other text filters. Example: "XY"
                // matches only "XY" and not "XY-2".
                if (!String.IsNullOrEmpty(model))
                {
                    sqlWhere.Append(" and UUTModel = " + AddParameter(parameterValues, model));
                }

                if (!String.IsNullOrEmpty(recordNo))
                {
                    sqlWhere.Append(" and DataNumber like " + AddParameter(parameterValues, "%" + recordNo + "%"));
                }
                
                // From here the record-level conditions go to a CalibrationData subquery. They
                // include CertNo, business type, customer, reserve numbers, verifier, operator,
                // the cal/due/audit dates and the statuses.
                sqlCertificateDataWhere.Append(StartWhere);

                


                if (!String.IsNullOrEmpty(certNo))
                {
                    sqlCertificateDataWhere.Append(" and CertNo like " + AddParameter(parameterValues, "%" + certNo + "%"));
                }

                // TypeID 0 and -1 both mean no business-type filter. Any other value is written
                // into the SQL as a number.
                if (bunsinessType.TypeID != 0
                    && bunsinessType.TypeID != -1)
                {
                    sqlCertificateDataWhere.Append(string.Format(" and BusinessTypeID = {0} ", bunsinessType.TypeID));
                }

                if (!String.IsNullOrEmpty(customer))
                {
                    sqlCertificateDataWhere.Append(" and Customer like " + AddParameter(parameterValues, "%" + customer + "%"));
                }

                if (!String.IsNullOrEmpty(reserveNoOne))
                {
                    sqlCertificateDataWhere.Append(" and ReserveNoOne like " + AddParameter(parameterValues, "%" + reserveNoOne + "%"));
                }

                if (!String.IsNullOrEmpty(reserveNoTwo))
                {
                    sqlCertificateDataWhere.Append(" and ReserveNoTwo like " + AddParameter(parameterValues, "%" + reserveNoTwo + "%"));
                }

                if (!String.IsNullOrEmpty(verifier))
                {
                    sqlCertificateDataWhere.Append(" and Verifier like " + AddParameter(parameterValues, "%" + verifier + "%"));
                }

                if (!String.IsNullOrEmpty(Operator))
                {
                    sqlCertificateDataWhere.Append(" and Operator like " + AddParameter(parameterValues, "%" + Operator + "%"));
                }




                // dateSelectedIndex 2, 3 and 4 pick CalDate, DueDate and AuditDate. The range runs
                // from the start of datePickerLow's day up to, but not including, the start of the
                // day after datePickerTop, so the whole top day is covered. With both pickers on
                // the same day, exactly one 24-hour span matches.
                if (dateSelectedIndex == 2)
                {
                    DateTime nextTimeNow;
                    sqlCertificateDataWhere.Append(string.Format(" and CalDate is not null and  CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' ", datePickerLow.Date));

                    // Adding one day to the top date's midnight gives the exclusive upper bound.
                    // Any time of day in datePickerTop is discarded first by .Date.
                    nextTimeNow = datePickerTop.Date.AddDays(1);
                    sqlCertificateDataWhere.Append(string.Format(" and CalDate is not null and  CalDate < '{0:yyyy-MM-dd HH:mm:ss}' ", nextTimeNow.Date));
                }
                if (dateSelectedIndex == 3)
                {
                    DateTime nextTimeNow;
                    sqlCertificateDataWhere.Append(string.Format(" and DueDate is not null and  DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' ", datePickerLow.Date));
                    nextTimeNow = datePickerTop.Date.AddDays(1);
                    sqlCertificateDataWhere.Append(string.Format(" and DueDate is not  null and  DueDate < '{0:yyyy-MM-dd HH:mm:ss}' ", nextTimeNow.Date));
                }
                if (dateSelectedIndex == 4)
                {
                    DateTime nextTimeNow;
                    sqlCertificateDataWhere.Append(string.Format(" and AuditDate is not  null and  AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' ", datePickerLow.Date));
                    nextTimeNow = datePickerTop.Date.AddDays(1);
                    sqlCertificateDataWhere.Append(string.Format(" and AuditDate is not  null and  AuditDate < '{0:yyyy-MM-dd HH:mm:ss}' ", nextTimeNow.Date));
                }

                if (auditStatusSelectedIndex == 1)
                {
                    sqlCertificateDataWhere.Append(" and AuditStatus is null ");


                }
                else if (auditStatusSelectedIndex == 2)
                {
                    sqlCertificateDataWhere.Append(" and AuditStatus = 1 ");

                }
                else if (auditStatusSelectedIndex == 3)
                {
                    sqlCertificateDataWhere.Append(" and AuditStatus = 0 ");

                }

                if (approveStatusSelectedIndex == 1)
                {
                    sqlCertificateDataWhere.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    sqlCertificateDataWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }

                // ADD START TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤
                //避免用户无法看到自己所校准的数据
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    // As in the calibration search, users without the all-data right see only
                    // records whose Verifier is their full name.
                    sqlCertificateDataWhere.Append(" and Verifier = " + AddParameter(parameterValues, GlobalParam.Instance.LoginUser.FullName) + " ");
                }
				// ADD END TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤
				
				string dataRecordQueryHint = "";
                string dataRecordHint = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA)) ";
                    dataRecordHint = " with(index(DataRecordQueryB)) ";
                }

                // Index hint B goes on this subquery and hint A on the outer queries. The subquery
                // is skipped when no record-level condition was added.
                if (sqlCertificateDataWhere.Length > StartWhere.Length)
				{
					sqlWhere.Append(String.Format(" and DataID IN(select DataID from CalibrationData {0} {1}) ", dataRecordHint, sqlCertificateDataWhere));
				}

                // DUT conditions use the same derived-table form as the calibration search,
                // without an index hint.
                if (sqlDUTWhere.Length > StartWhere.Length)
                {
                    sqlWhere.Append(String.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC) ", sqlDUTWhere));
                }

                // Conditions on the CertificateData table start with their own StartWhere. They
                // become a DataID IN subquery against CertificateData, not CalibrationData.
                StringBuilder sqlCertificateWhere = new StringBuilder();
                sqlCertificateWhere.Append(StartWhere);

                // Index 1 filters by BuildDate with the same whole-day rule as the other dates.
                // nextTimeNow is already midnight here, so formatting it without .Date gives the
                // same bound.
                if (dateSelectedIndex == 1)
                {
                    DateTime nextTimeNow;

                    sqlCertificateWhere.Append(string.Format(" and BuildDate is not null and BuildDate>= '{0:yyyy-MM-dd HH:mm:ss}'", datePickerLow.Date));

                    nextTimeNow = datePickerTop.Date.AddDays(1);

                    sqlCertificateWhere.Append(string.Format(" and BuildDate is not null and BuildDate < '{0:yyyy-MM-dd HH:mm:ss}'", nextTimeNow));

                }

                // Index 1 requires CertPrinted = 1, and 2 accepts 0 or null. The backup and label
                // indexes below use the same mapping for CertDataSyncStatus and LabelPrinted.
                if (isPrintCertSelectedIndex == 1)
                {

                    sqlCertificateWhere.Append(" and CertPrinted = 1 ");

                }
                else if (isPrintCertSelectedIndex == 2)
                {
                    sqlCertificateWhere.Append(" and (CertPrinted = 0 or CertPrinted is null)");

                }

                if (isBackupSelectedIndex == 1)
                {
                    sqlCertificateWhere.Append(" and CertDataSyncStatus = 1 ");

                }
                else if (isBackupSelectedIndex == 2)
                {
                    sqlCertificateWhere.Append(" and ( CertDataSyncStatus is null  or CertDataSyncStatus = 0 ) ");

                }
			   
				

				if (isPrintLabelSelectedIndex == 1)
                {
                    sqlCertificateWhere.Append(" and LabelPrinted = 1 ");

                }
                else if (isPrintLabelSelectedIndex == 2)
				{
					sqlCertificateWhere.Append(" and (LabelPrinted = 0 or LabelPrinted is null)");

				}


                // Skipped when no certificate-table condition was appended beyond StartWhere.
                if (sqlCertificateWhere.Length > StartWhere.Length)
                {
                    sqlWhere.Append(string.Format(" and DataID IN(select DataID from CertificateData  {0} ) ", sqlCertificateWhere));
                }


				// Counting and paging match the calibration search: count, page-number update,
				// then TOP over ROW_NUMBER past SkipCount.
				string countSql = string.Format(" select count(DataID) from CalibrationData  {0} {1} ", dataRecordQueryHint, sqlWhere);

				pagingConfig.ItemsCount = dataContext.Database.SqlQuery<Int32>(countSql, ToSqlParameters(parameterValues)).FirstOrDefault();
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
                
              
                whereIdSql.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS RowId from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, dataRecordQueryHint));
				whereIdSql.Append(sqlWhere);

				Int32 RowID = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
				whereIdSql.Append(String.Format(" ) AS idtabel where idtabel.RowId > {0}", RowID));

				// 再次关联校准数据主表查询一次
				sql.Append(string.Format(" select * from CertificateDataView WHERE  DataID IN ({0}) ", whereIdSql));
				DbRawSqlQuery<CertificateDataView> queryDatas = dataContext.Database.SqlQuery<CertificateDataView>(sql.ToString(), ToSqlParameters(parameterValues));
                
                

                var orderQueryDatas = queryDatas.OrderByDescending(x => x.CreateDate)
                                               .ThenByDescending(x => x.DataNumber).ToList();

                // Positions start at SkipCount + 1, the same as the calibration search.
                IEnumerable<CertificateDataView> results = orderQueryDatas.SetSequence<CertificateDataView>(pagingConfig?.SkipCount + 1);
                return new ObservableCollection<CertificateDataView>(results);
            }
        }

        /// <summary>
        /// 根据扫描条码查询
        /// </summary>
        public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByBarCodeData(PagingConfig pagingConfig,
             BarCodeData data)
        {

             // Finds non-certificate records from a scanned code. The scan's type and subtype
             // choose which single column must equal data.Data exactly. An optional scanned UUT
             // type narrows the result further. Paging and loading follow the search methods, and
             // the rows come from CalibrationDataView.
             using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                List<object> parameterValues = new List<object>();
                StringBuilder sql = new StringBuilder();
                StringBuilder sqlWhere = new StringBuilder();
				StringBuilder sqlCertificateDataWhere = new StringBuilder();
				StringBuilder sqlDUTWhere = new StringBuilder();
				sqlWhere.Append(" WHERE IsDelete=0 and IsCertificateData=0");



				// There are two secondary groups. The first takes CertNo and the reserve numbers.
				// The second takes DUTNo and, for UUT scans, UUTID. Each becomes its own DataID
				// subquery.
				sqlCertificateDataWhere.Append(StartWhere);
				sqlDUTWhere.Append(StartWhere);
				
				

				// For record scans, each subtype maps to one column. Any subtype not listed falls
				// to the final else and is compared with DataID.
				if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        sqlWhere.Append(" and DataNumber = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        sqlCertificateDataWhere.Append(" and CertNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sqlWhere.Append(" and DataID = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sqlWhere.Append(" and UUTFactoryNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sqlWhere.Append(" and UUTSampleNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sqlWhere.Append(" and UUTCustomNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoOne = " + AddParameter(parameterValues, data.Data) + " ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoTwo = " + AddParameter(parameterValues, data.Data) + " ");
					}
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sqlDUTWhere.Append(" and DUTNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
					else
                    {
                        // The fallback compares the scanned text with DataID, the same column the
                        // Guid subtype uses.
                        sqlWhere.Append(" and DataID = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    // The type ID is written quoted into the SQL and combined with the value
                    // condition by AND.
                    if (data.ScannerUUTType != null)
                    {
                        sqlWhere.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {
                    // UUT scans have no fallback branch. Any subtype not listed here, such as a
                    // record or certificate number, adds no value condition, leaving only the base
                    // filter and the optional type. A scan type that is neither CalibrationRecord
                    // nor UUT adds no condition either, so all live calibration records are paged.
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sqlDUTWhere.Append(" and UUTID = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sqlWhere.Append(" and UUTFactoryNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sqlWhere.Append(" and UUTSampleNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sqlWhere.Append(" and UUTCustomNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoOne = " + AddParameter(parameterValues, data.Data) + " ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoTwo = " + AddParameter(parameterValues, data.Data) + " ");
					}
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sqlDUTWhere.Append(" and DUTNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sqlWhere.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                

                


				// This method has three hints. A applies to the outer query, B to the
				// certificate-field subquery and C to the DUT subquery. All are used only when
				// IsUseIndex is set.
				string dataRecordQueryHint = "";
                string dataRecordHint = "", dataRecordCHint = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA)) ";
                    dataRecordHint = " with(index(DataRecordQueryB)) ";
                    dataRecordCHint = " with(index(DataRecordQueryC)) ";
                }


				StringBuilder whereIdSql = new StringBuilder();

				// Each secondary group becomes a plain DataID IN subquery, and only when it got a
				// condition beyond StartWhere.
				if(sqlCertificateDataWhere.Length > StartWhere.Length) {
					sqlWhere.Append(String.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", dataRecordHint, sqlCertificateDataWhere));
				}

                // The DUT group here is queried directly with hint C, not wrapped in a derived
                // table as in the searches.
                if(sqlDUTWhere.Length > StartWhere.Length)
                {
                    sqlWhere.Append(String.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", dataRecordCHint, sqlDUTWhere));
                }

                string countSql = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", dataRecordQueryHint, sqlWhere);

				// The count is filled before paging so that the page window below reflects the
				// number of scan matches.
				pagingConfig.ItemsCount = dataContext.Database.SqlQuery<Int32>(countSql, ToSqlParameters(parameterValues)).FirstOrDefault();
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);

				// The page is selected the same way as in the searches: newest first,
				// TOP(ItemsCountPerPage), RowId above SkipCount.
				whereIdSql.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS RowId from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, dataRecordQueryHint));
				whereIdSql.Append(sqlWhere);

				Int32 RowID = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
				whereIdSql.Append(String.Format(" ) AS idtabel where idtabel.RowId > {0}", RowID));

				// 再次关联校准数据主表查询一次
				sql.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", whereIdSql));
				DbRawSqlQuery<CalibrationDataView> queryDatas = dataContext.Database.SqlQuery<CalibrationDataView>(sql.ToString(), ToSqlParameters(parameterValues));
                 
    
     
                 var orderQueryDatas = queryDatas.OrderByDescending(x => x.CreateDate)
                                               .ThenByDescending(x => x.DataNumber).ToList();

                 IEnumerable<CalibrationDataView> results = orderQueryDatas.SetSequence<CalibrationDataView>(pagingConfig?.SkipCount + 1);
                 return new ObservableCollection<CalibrationDataView>(results);
            }
        }

        /// <summary>
        /// 根据扫描条码查询
        /// </summary>
        public ObservableCollection<CalibrationData> GetCalibrationDataByBarCodeData(PagingConfig pagingConfig,
            BarCodeData data)
        {
             // Performs the same scan lookup as GetCalibrationDataViewByBarCodeData but loads
             // CalibrationData table rows. Here pagingConfig may be null. In that case no count is
             // run, no TOP is applied and no RowId filter is added, so every match is returned.
             using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                 List<object> parameterValues = new List<object>();
                 StringBuilder sql = new StringBuilder();
                 StringBuilder sqlWhere = new StringBuilder();
				StringBuilder sqlCertificateDataWhere = new StringBuilder();
				StringBuilder sqlDUTWhere = new StringBuilder();
				sqlWhere.Append(" WHERE IsDelete=0 and IsCertificateData=0");



				sqlCertificateDataWhere.Append(StartWhere);
                sqlDUTWhere.Append(StartWhere);
                
				

				if (data.ScannerDataType == ScannerDataType.CalibrationRecord)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.CalibrationRecordNo)
                    {
                        sqlWhere.Append(" and DataNumber = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.CertificateNo)
                    {
                        sqlCertificateDataWhere.Append(" and CertNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sqlWhere.Append(" and DataID = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sqlWhere.Append(" and UUTFactoryNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sqlWhere.Append(" and UUTSampleNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sqlWhere.Append(" and UUTCustomNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoOne = " + AddParameter(parameterValues, data.Data) + " ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoTwo = " + AddParameter(parameterValues, data.Data) + " ");
					}
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sqlDUTWhere.Append(" and DUTNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
					else
                    {
                        sqlWhere.Append(" and DataID = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sqlWhere.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }
                else if (data.ScannerDataType == ScannerDataType.UUT)
                {
                    if (data.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        sqlDUTWhere.Append(" and UUTID = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        sqlWhere.Append(" and UUTFactoryNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        sqlWhere.Append(" and UUTSampleNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    else if (data.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        sqlWhere.Append(" and UUTCustomNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoOne = " + AddParameter(parameterValues, data.Data) + " ");
					}
					else if (data.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
					{
						sqlCertificateDataWhere.Append(" and ReserveNoTwo = " + AddParameter(parameterValues, data.Data) + " ");
					}
                    else if (data.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        sqlDUTWhere.Append(" and DUTNo = " + AddParameter(parameterValues, data.Data) + " ");
                    }
                    if (data.ScannerUUTType != null)
                    {
                        sqlWhere.Append(string.Format(" and UUTTypeID = '{0}' ", data.ScannerUUTType.UUTTypeID));
                    }
                }

				
				
				string dataRecordQueryHint = "";
                string dataRecordHint = "", dataRecordCHint = "";
                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA)) ";
                    dataRecordHint = " with(index(DataRecordQueryB)) ";
                    dataRecordCHint = " with(index(DataRecordQueryC)) ";
                }


                StringBuilder whereIdSql=new StringBuilder();

				if(sqlCertificateDataWhere.Length > StartWhere.Length) {
					sqlWhere.Append(String.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", dataRecordHint, sqlCertificateDataWhere));
				}

                if (sqlDUTWhere.Length > StartWhere.Length) {
                    sqlWhere.Append(String.Format(" and DataID IN( select DataID from CalibrationData {0} {1} )", dataRecordCHint, sqlDUTWhere));
                }

                // Stays empty without paging, leaving "select  DataID" with no row limit.
                StringBuilder top = new StringBuilder();

            
                // The count and the page-number update run only when paging is requested. With a
                // null pagingConfig, no count is stored anywhere.
                if (pagingConfig != null)
                {
                    string countSql = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", dataRecordQueryHint, sqlWhere);

                    pagingConfig.ItemsCount = dataContext.Database.SqlQuery<Int32>(countSql, ToSqlParameters(parameterValues)).FirstOrDefault();
                    pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);
                    top.Append(string.Format(" TOP({0})", pagingConfig.ItemsCountPerPage));
                }


                // The ROW_NUMBER column is still computed without paging, but with no RowId filter
                // it does not restrict anything.
                whereIdSql.Append(string.Format("select {0} DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS RowId from CalibrationData  {1}", top, dataRecordQueryHint));
                whereIdSql.Append(sqlWhere);

                StringBuilder where=new StringBuilder();
                // The RowId condition exists only with paging. Negative SkipCount is clamped to 0
                // as in the other methods.
                if (pagingConfig != null)
                {
                    Int32 RowID = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                    where.Append(String.Format(" where idtabel.RowId > {0}", RowID));
                }
                
                // The derived table keeps its alias even when no filter follows, because SQL
                // Server requires an alias on a subquery in FROM.
                whereIdSql.Append(String.Format(" ) AS idtabel {0}", where));

				// 再次关联校准数据主表查询一次
				sql.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", whereIdSql));
				// Rows come from the CalibrationData table rather than a view, so the result type
				// is CalibrationData.
				DbRawSqlQuery<CalibrationData> queryDatas = dataContext.Database.SqlQuery<CalibrationData>(sql.ToString(), ToSqlParameters(parameterValues));
                 
    
     
                 var orderQueryDatas = queryDatas.OrderByDescending(x => x.CreateDate)
                                               .ThenByDescending(x => x.DataNumber).ToList();

                 // With a null pagingConfig, the start value passed to SetSequence is null rather
                 // than a number.
                 IEnumerable<CalibrationData> results = orderQueryDatas.SetSequence<CalibrationData>(pagingConfig?.SkipCount + 1);
                 return new ObservableCollection<CalibrationData>(results);
            }
        }

	  

		/// <summary>
		/// 获取指定类型、配置和操作员最近一次有测试结果的校准数据
		/// </summary>
		public CalibrationData GetCalibrationDatas(long UUTTypeID, String uutConfigurationID, String loginUser)
		{
			// Returns the most recently updated non-certificate record for one type, configuration
			// and operator that has a test result other than '10'. It works in two steps: first it
			// reads the TOP(1) DataID ordered by UpdateDate descending, then it loads that row as
			// an entity. It returns null when nothing matches.
			using (Cal2Context dataContext = Cal2Context.CreateInstance())
			{
				List<object> parameterValues = new List<object>();
				// Format arguments are evaluated left to right, so uutConfigurationID becomes @p0
				// and loginUser becomes @p1. UUTTypeID is written quoted into the text instead of
				// being sent as a parameter.
				string dataIDSql = string.Format(" select TOP(1) DataID from CalibrationData where UUTTypeID='{0}' and IsDelete= 0 and IsCertificateData=0 and TestResult is not null and TestResult!='10'  and UUTConfigurationID = {1} and Operator = {2} order by UpdateDate desc",
						UUTTypeID, AddParameter(parameterValues, uutConfigurationID), AddParameter(parameterValues, loginUser));


				// FirstOrDefault gives null when no row matches, and that null is handled just
				// below.
				String dataId = dataContext.Database.SqlQuery<String>(dataIDSql, ToSqlParameters(parameterValues)).FirstOrDefault();

				// A null or empty DataID ends the lookup with null, and the second query is never
				// run.
				if (!String.IsNullOrEmpty(dataId))
				{

					string sql = " select * from CalibrationData where DataID= @dataId ";

					// The query goes through the CalibrationDatas set rather than
					// Database.SqlQuery, so the row is materialized as that set's entity type.
					// FirstOrDefault returns null if the row no longer exists.
					return dataContext.CalibrationDatas.SqlQuery(sql, new SqlParameter("@dataId", dataId)).FirstOrDefault();
				}

				return null;

			}

		}
		/// <summary>
		////根据条件查询
		/// </summary>
		public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(
             SearchConditionWithUUTType uutTypes,
             PagingConfig pagingConfig,
            TreeViewNode uutTypeNode, string recordNo,
            CalibrationRecordTestItemStatus result, string uutName,
            string factoryNo, string UUTCustomNo, string UUTSampleNo, string ReserveNoOne,
            string ReserveNoTwo, string Customer, bool? CertGenerated, string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex=0, string Manufacturer="", string DUTNo=""
            )
		{
            // Accepts the same filters and paging as GetCalibrationDataViewByCondition but loads
            // rows from the CalibrationData table. It calls pagingConfig.Query instead of
            // SetPageNumber after counting. The filter grouping, the subqueries and the
            // newest-first page window are the same.
            StringBuilder sql = new StringBuilder();
            StringBuilder whereIdSql = new StringBuilder();
            using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                List<object> parameterValues = new List<object>();
                StringBuilder sqlWhere = new StringBuilder();
                StringBuilder sqlDataRecordQueryWhere = new StringBuilder();
                StringBuilder sqlDUTWhere = new StringBuilder();
                sqlWhere.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sqlDUTWhere.Append(StartWhere);


                // Explicit type lists are ORed. Without them, the tree node or the all-types list
                // decides, as in the view search.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {

                    string UUTClassIDs = String.Join(",", uutTypes.UUTClassIDs.ToArray());
                    string UUTTypeIDs = String.Join(",", uutTypes.UUTTypeIDs.ToArray());
                    string UUTSubTypeIDs = String.Join(",", uutTypes.UUTSubTypeIDs.ToArray());

                    List<string> whereList = new List<string>();
                    if (!String.IsNullOrEmpty(UUTClassIDs))
                    {

                        whereList.Add(" UUTClassID in (" + UUTClassIDs + ") ");
                    }
                    if (!String.IsNullOrEmpty(UUTTypeIDs))
                    {

                        whereList.Add(" UUTTypeID in (" + UUTTypeIDs + ") ");
                    }

                    if (!String.IsNullOrEmpty(UUTSubTypeIDs))
                    {

                        whereList.Add(" UUTSubTypeID in (" + UUTSubTypeIDs + ") ");
                    }

                    if (whereList.Count > 0)
                    {
                        string tmpSql = String.Join(" or ", whereList);
                        sqlWhere.Append(" and (" + tmpSql + ")");
                    }

                }
                else
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        Int32? UUTTypeID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTType).UUTTypeID;
                        sqlWhere.Append(string.Format(" and UUTTypeID = '{0}' ", UUTTypeID));

                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        Int32? ClassID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification).ClassID;
                        //如果是过程仪表的话
                       
                            if (UUTClassificationConstant.IsProcessInstrument(ClassID.Value))
                            {
                                List<Int32> uutTypes1 = UUTTypeConstant.GetProcessInstruments(ClassID.Value);


                                string UUTTypeIDs = String.Join(",", uutTypes1.ToArray());
                                if (!String.IsNullOrEmpty(UUTTypeIDs))
                                    sqlWhere.Append(" and UUTTypeID in (" + UUTTypeIDs + ")");
                            }
                            else
                            {
                                sqlWhere.Append(string.Format(" and  UUTClassID = '{0}' ", ClassID));
                            }
                        
                    }
                    else
                    {
                        //获取所有的UUTTypeID；
                        List<Int32> UUTTypes = UUTTypeHelper.GetAllUUTTypeIDList();


                        string UUTTypeIDs = String.Join(",", UUTTypes.ToArray());
                        if (!String.IsNullOrEmpty(UUTTypeIDs))  sqlWhere.Append(" and  UUTTypeID in (" + UUTTypeIDs + ")");

                    }
                }


                if (!String.IsNullOrEmpty(recordNo))
                {
                    sqlWhere.Append(" and DataNumber like " + AddParameter(parameterValues, "%" + recordNo + "%"));
                }

                // With onlyContainHasResult, only the Pass and UnPass statuses count, and the
                // result argument is ignored.
                if (onlyContainHasResult)
                {
                    sqlWhere.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ", CalibrationRecordTestItemStatus.Pass.StatusID, CalibrationRecordTestItemStatus.UnPass.StatusID));
                }
                else
                {
                    if (result != CalibrationRecordTestItemStatus.Unknown)
                    {
                        sqlWhere.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                    }
                }



                if (!String.IsNullOrEmpty(uutName))
                {
                    sqlWhere.Append(" and UUTName like " + AddParameter(parameterValues, "%" + uutName + "%"));
                }

                if (!String.IsNullOrEmpty(factoryNo))
                {
                    sqlWhere.Append(" and UUTFactoryNo like " + AddParameter(parameterValues, "%" + factoryNo + "%"));
                }
                if (!String.IsNullOrEmpty(UUTCustomNo))
                {
                    sqlWhere.Append(" and UUTCustomNo like " + AddParameter(parameterValues, "%" + UUTCustomNo + "%"));
                }


                if (!String.IsNullOrEmpty(UUTSampleNo))
                {
                    sqlWhere.Append(" and UUTSampleNo like " + AddParameter(parameterValues, "%" + UUTSampleNo + "%"));
                }

                // DUTNo uses contains matching and is applied only through the DUT derived-table
                // subquery.
                if (!String.IsNullOrEmpty(DUTNo))
                {
                    sqlDUTWhere.Append(" and DUTNo like " + AddParameter(parameterValues, "%" + DUTNo + "%"));
                }

                if (!String.IsNullOrEmpty(uutModel))
                {
                    sqlWhere.Append(" and UUTModel like " + AddParameter(parameterValues, "%" + uutModel + "%"));
                }

                if (dateType == (int)DataQueryDateType.UpdateDate)
                {
					sqlWhere.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                }

                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    sqlWhere.Append(" and UUTManufacturer like " + AddParameter(parameterValues, "%" + Manufacturer + "%"));
                }

                if (dateType == (int)DataQueryDateType.CreateDate)
                {
					sqlWhere.Append(string.Format(" and CreateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CreateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                }

                sqlDataRecordQueryWhere.Append(StartWhere);

                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    sqlDataRecordQueryWhere.Append(" and ReserveNoOne like " + AddParameter(parameterValues, "%" + ReserveNoOne + "%"));
                }

                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    sqlDataRecordQueryWhere.Append(" and ReserveNoTwo like " + AddParameter(parameterValues, "%" + ReserveNoTwo + "%"));
                }

                if (!string.IsNullOrEmpty(Customer))
                {
                    sqlDataRecordQueryWhere.Append(" and Customer like " + AddParameter(parameterValues, "%" + Customer + "%"));
                }
                // Setting CertGenerated turns off the CalDate, DueDate and AuditDate ranges,
                // because those sit in the else branch.
                if (CertGenerated != null)
                {
                    if (CertGenerated == true)
                    {
                        sqlDataRecordQueryWhere.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        sqlDataRecordQueryWhere.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                else
                {
                    if (dateType == (int)DataQueryDateType.CalDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                    else if (dateType == (int)DataQueryDateType.DueDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  DueDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                    else if (dateType == (int)DataQueryDateType.AuditDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  AuditDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                }

                if (auditStatusSelectedIndex == 1)
                {
                    sqlDataRecordQueryWhere.Append(" and AuditStatus is null ");


                }
                else if (auditStatusSelectedIndex == 2)
                {
                    sqlDataRecordQueryWhere.Append(" and AuditStatus = 1 ");

                }
                else if (auditStatusSelectedIndex == 3)
                {
                    sqlDataRecordQueryWhere.Append(" and AuditStatus = 0 ");

                }

                if (approveStatusSelectedIndex == 1)
                {
                    sqlDataRecordQueryWhere.Append(" and ApprovalStatus = 1 ");
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    sqlDataRecordQueryWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null)");
                }

                if (isUploadRecordSelectedIndex == 1)
                {
                    sqlDataRecordQueryWhere.Append(" and UploadStatus = 1 ");

                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    sqlDataRecordQueryWhere.Append(" and (UploadStatus = 0 or UploadStatus is null)");

                }


                // ADD START TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤
                //避免用户无法看到自己所校准的数据
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    // This is the same verifier restriction applied to users who lack the all-data
                    // right.
                    sqlDataRecordQueryWhere.Append(" and Verifier = " + AddParameter(parameterValues, GlobalParam.Instance.LoginUser.FullName));

                }
				// ADD END TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤
				
				
                 string dataRecordQueryHint = "";
                string dataRecordHint = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA))  ";
                    dataRecordHint = " with(index(DataRecordQueryB))  ";
                }

                //如果需要查询DataRecordQueryB索引的额外的条件，进行查询
                if (sqlDataRecordQueryWhere.Length > StartWhere.Length)
                {
                    // The record-level subquery is added only if some condition followed
                    // StartWhere.
                    sqlWhere.Append(String.Format(" and DataID IN (select DataID from CalibrationData {0}  {1})",
                        dataRecordHint, sqlDataRecordQueryWhere));
                }

                //如果需要查询DUT的额外的条件，进行查询
                if (sqlDUTWhere.Length > StartWhere.Length)
                {
                    sqlWhere.Append(String.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)",
                        sqlDUTWhere));
                }


                // This count runs before Query so that the paging state can be computed from it.
                string countSql = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", dataRecordQueryHint, sqlWhere);
                pagingConfig.ItemsCount = dataContext.Database.SqlQuery<Int32>(countSql, ToSqlParameters(parameterValues)).FirstOrDefault();
                // Here Query is called rather than SetPageNumber. It must still come between
                // storing ItemsCount and reading SkipCount.
                pagingConfig.Query(pagingConfig.QueryPageNumber);
             
                whereIdSql.Append(string.Format("select TOP({0}) DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS RowId from CalibrationData  {1}", pagingConfig.ItemsCountPerPage, dataRecordQueryHint));
                whereIdSql.Append(sqlWhere);

                // A negative SkipCount starts the page at the first row.
                Int32 RowID = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                whereIdSql.Append(String.Format(" ) AS idtabel where idtabel.RowId > {0}", RowID));

                // 再次关联校准数据主表查询一次
                sql.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", whereIdSql));
                DbRawSqlQuery<CalibrationData> queryDatas = dataContext.Database.SqlQuery<CalibrationData>(sql.ToString(), ToSqlParameters(parameterValues));



                // The rows are sorted again in memory, because the IN query returns them in no set
                // order.
                var orderQueryDatas = queryDatas.OrderByDescending(x => x.CreateDate)
                                              .ThenByDescending(x => x.DataNumber).ToList();

                // The page's first row is numbered SkipCount + 1.
                IEnumerable<CalibrationData> results = orderQueryDatas.SetSequence<CalibrationData>(pagingConfig?.SkipCount + 1);
                return new ObservableCollection<CalibrationData>(results);
            }
        }





		public ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList, string recordNo, string certNo, string orderNo, string uutId, string uutName, string factoryNo,
			string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, String uutModel, int dateType,
			DateTime begin, DateTime end, bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus, bool? containtNotPassData, bool? certGenerated, string DUTNo = "")
		{
            // This paged search takes an explicit type ID list and nullable flags in place of tree
            // and index selections. pagingConfig may be null, which returns every match. The rows
            // are not sorted again in memory, so they come back in the order the server returns
            // them.
            StringBuilder sql = new StringBuilder();
            StringBuilder whereIdSql = new StringBuilder();
            using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                List<object> parameterValues = new List<object>();
                StringBuilder sqlWhere = new StringBuilder();
                StringBuilder sqlDataRecordQueryWhere = new StringBuilder();
                StringBuilder sqlDUTWhere = new StringBuilder();
                sqlWhere.Append(" WHERE IsDelete=0 and IsCertificateData=0");
                sqlDUTWhere.Append(StartWhere);


                // At most one entry is ever added here, so the OR join reduces to the single type
                // condition.
                List<string> whereList = new List<string>();
                string UUTTypeIDss = null;
                // A null list or an empty list both leave UUTTypeIDss null or empty, and then no
                // type condition is added.
                if (uutTypeIDList != null)
                {
                    UUTTypeIDss = String.Join(",", uutTypeIDList.ToArray());
                }
                if (!String.IsNullOrEmpty(UUTTypeIDss))
                {

                    whereList.Add(" UUTTypeID in (" + UUTTypeIDss + ") ");
                }


                if (whereList.Count > 0)
                {
                    string tmpSql2 = String.Join(" or ", whereList);
                    sqlWhere.Append(" and (" + tmpSql2 + ")");
                }

                if (!String.IsNullOrEmpty(recordNo))
                {
                    sqlWhere.Append(" and DataNumber like " + AddParameter(parameterValues, "%" + recordNo + "%"));
                }

                if (!String.IsNullOrEmpty(orderNo))
                {
                    sqlWhere.Append(" and UUTCustomNo like " + AddParameter(parameterValues, "%" + orderNo + "%"));
                }

                // true accepts Pass or UnPass, and false accepts Pass only. null adds no result
                // condition.
                if (containtNotPassData != null)
                {
                    if (containtNotPassData == true)
                        sqlWhere.Append(string.Format(" and (TestResult = '{0}' or TestResult = '{1}' ) ",
                                CalibrationRecordTestItemStatus.Pass.StatusID
                                , CalibrationRecordTestItemStatus.UnPass.StatusID
                            ));
                    else
                        sqlWhere.Append(string.Format(" and TestResult = '{0}' ", CalibrationRecordTestItemStatus.Pass.StatusID));
                }


                // uutId must match exactly, unlike the contains-style text filters.
                if (!String.IsNullOrEmpty(uutId))
                {
                    sqlWhere.Append(" and UUTID = " + AddParameter(parameterValues, uutId) + " ");
                }
                if (!String.IsNullOrEmpty(uutName))
                {
                    sqlWhere.Append(" and UUTName like " + AddParameter(parameterValues, "%" + uutName + "%"));
                }

                if (!String.IsNullOrEmpty(factoryNo))
                {
                    sqlWhere.Append(" and UUTFactoryNo like " + AddParameter(parameterValues, "%" + factoryNo + "%"));
                }

                if (!String.IsNullOrEmpty(UUTSampleNo))
                {
                    sqlWhere.Append(" and UUTSampleNo like " + AddParameter(parameterValues, "%" + UUTSampleNo + "%"));
                }

                if (!String.IsNullOrEmpty(DUTNo))
                {
                    sqlDUTWhere.Append(" and DUTNo like " + AddParameter(parameterValues, "%" + DUTNo + "%"));
                }

                if (!string.IsNullOrEmpty(uutModel))
                {
                    sqlWhere.Append(" and UUTModel like " + AddParameter(parameterValues, "%" + uutModel + "%"));
                }

                // Operator is tested here on the outer query and again in the record subquery
                // below. A non-empty Operator therefore adds two parameters with the same value,
                // and both conditions must hold.
                if (!String.IsNullOrEmpty(Operator))
                {
                    sqlWhere.Append(" and Operator like " + AddParameter(parameterValues, "%" + Operator + "%"));
                }

                if (dateType == (int)DataQueryDateType.UpdateDate)
                {
					sqlWhere.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                }
                if (dateType == (int)DataQueryDateType.CreateDate)
                {
					sqlWhere.Append(string.Format(" and CreateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CreateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                }

                // Certificate number, reserve numbers, operator, customer, certificate flag, date
                // ranges and the three status flags go into the record-level subquery.
                sqlDataRecordQueryWhere.Append(StartWhere);
                if (!String.IsNullOrEmpty(certNo))
                {
                    sqlDataRecordQueryWhere.Append(" and CertNo like " + AddParameter(parameterValues, "%" + certNo + "%"));
                }

                if (!String.IsNullOrEmpty(ReserveNoOne))
                {
                    sqlDataRecordQueryWhere.Append(" and ReserveNoOne like " + AddParameter(parameterValues, "%" + ReserveNoOne + "%"));
                }

                if (!String.IsNullOrEmpty(ReserveNoTwo))
                {
                    sqlDataRecordQueryWhere.Append(" and ReserveNoTwo like " + AddParameter(parameterValues, "%" + ReserveNoTwo + "%"));
                }

                // This is the second Operator condition. It receives its own parameter index,
                // because AddParameter is called again.
                if (!String.IsNullOrEmpty(Operator))
                {
                    sqlDataRecordQueryWhere.Append(" and Operator like " + AddParameter(parameterValues, "%" + Operator + "%"));
                }

                if (!String.IsNullOrEmpty(Customer))
                {
                    sqlDataRecordQueryWhere.Append(" and Customer like " + AddParameter(parameterValues, "%" + Customer + "%"));
                }
                // As in the other searches, a non-null certGenerated turns off the CalDate,
                // DueDate and AuditDate ranges.
                if (certGenerated != null)
                {
                    if (certGenerated == true)
                    {
                        sqlDataRecordQueryWhere.Append(" and CertGenerated = 1");
                    }
                    else
                    {
                        sqlDataRecordQueryWhere.Append(" and (CertGenerated = 0 or CertGenerated is null) ");
                    }
                }
                else
                {
                    if (dateType == (int)DataQueryDateType.CalDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                    else if (dateType == (int)DataQueryDateType.DueDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and DueDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  DueDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                    else if (dateType == (int)DataQueryDateType.AuditDate)
                    {
						sqlDataRecordQueryWhere.Append(string.Format(" and AuditDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  AuditDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));
                    }
                }

                // true requires AuditStatus = 1, and false accepts 0 or null. null adds nothing.
                // The approval and sync flags below follow the same pattern.
                if (auditStatus != null)
                {
                    if (auditStatus == true)
                        sqlDataRecordQueryWhere.Append(" and AuditStatus = 1 ");
                    else
                        sqlDataRecordQueryWhere.Append(" and (AuditStatus = 0 or AuditStatus is null) ");

                }

                if (approvalStatus != null)
                {
                    if (approvalStatus == true)
                        sqlDataRecordQueryWhere.Append(" and ApprovalStatus = 1 ");
                    else
                        sqlDataRecordQueryWhere.Append(" and (ApprovalStatus = 0 or ApprovalStatus is null) ");
                }

                // The sync flag tests CertDataSyncStatus on CalibrationData, not on the
                // CertificateData table.
                if (dataSyncStatus != null)
                {
                    if (dataSyncStatus == true)
                        sqlDataRecordQueryWhere.Append(" and CertDataSyncStatus = 1 ");
                    else
                        sqlDataRecordQueryWhere.Append(" and (CertDataSyncStatus = 0 or CertDataSyncStatus is null) ");
                }



                string dataRecordQueryHint = "";
                string dataRecordHint = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA))  ";
                    dataRecordHint = " with(index(DataRecordQueryB))  ";
                }

                //如果需要查询DataRecordQueryB索引的额外的条件，进行查询
                if (sqlDataRecordQueryWhere.Length > StartWhere.Length)
                {
                    sqlWhere.Append(String.Format(" and DataID IN (select DataID from CalibrationData {0}  {1})",
                        dataRecordHint, sqlDataRecordQueryWhere));
                }

                //如果需要查询DUT的额外的条件，进行查询
                if (sqlDUTWhere.Length > StartWhere.Length)
                {
                    sqlWhere.Append(String.Format(" and DataID IN(select idtabelC.DataID from (select DataID from CalibrationData {0}) AS idtabelC)",
                        sqlDUTWhere));
                }



                // TOP and the count are applied only when paging is requested.
                StringBuilder top = new StringBuilder();
                if (pagingConfig != null)
                {
                    string countSql = string.Format(" select count(DataID) from CalibrationData  {0}  {1} ", dataRecordQueryHint, sqlWhere);
                    pagingConfig.ItemsCount = dataContext.Database.SqlQuery<Int32>(countSql, ToSqlParameters(parameterValues)).FirstOrDefault();
                    // As in the tree-based search, Query runs after ItemsCount is stored and
                    // before SkipCount is read.
                    pagingConfig.Query(pagingConfig.QueryPageNumber);
                    top.Append(string.Format(" TOP({0})", pagingConfig.ItemsCountPerPage));
                }
             
                whereIdSql.Append(string.Format("select {0} DataID from (select DataID,ROW_NUMBER() OVER(Order by  CreateDate DESC,DataNumber DESC ) AS RowId from CalibrationData  {1}", top, dataRecordQueryHint));
                whereIdSql.Append(sqlWhere);

                // This stays empty without paging, which leaves the derived table unfiltered.
                StringBuilder returnWhere = new StringBuilder();
                if (pagingConfig != null)
                {
                    Int32 RowID = pagingConfig.SkipCount < 0 ? 0 : pagingConfig.SkipCount;
                    returnWhere.Append(String.Format(" where idtabel.RowId > {0}", RowID));
                }
                
                whereIdSql.Append(String.Format(" ) AS idtabel {0}", returnWhere));

                // 再次关联校准数据主表查询一次
                sql.Append(string.Format(" select * from CalibrationData WHERE  DataID IN ({0}) ", whereIdSql));
                DbRawSqlQuery<CalibrationData> queryDatas = dataContext.Database.SqlQuery<CalibrationData>(sql.ToString(), ToSqlParameters(parameterValues));

                // ToList runs the query while the context is open. There is no in-memory sort, so
                // row order follows whatever the server returns.
                return new ObservableCollection<CalibrationData>(queryDatas.ToList());
            }
        }

		public ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(CalibrationRecordTestItemStatus result, DateTime begin, DateTime end)
		{
            // Runs an unpaged query of certificate rows (IsCertificateData=1) across all known UUT
            // types. It keeps rows whose CalDate falls in [begin, end), optionally with one test
            // result, and loads them from CalibrationDataView. It has no DUT group and no tree or
            // paging input.
            StringBuilder sql = new StringBuilder();
            StringBuilder whereIdSql = new StringBuilder();
            using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                List<object> parameterValues = new List<object>();
                StringBuilder sqlWhere = new StringBuilder();
                StringBuilder sqlDataRecordQueryWhere = new StringBuilder();

                sqlWhere.Append(" WHERE IsDelete=0  AND IsCertificateData=1  ");

                // The type list always comes from all known types. If it is empty, no type
                // condition is added.
                List<Int32> UUTTypes = UUTTypeHelper.GetAllUUTTypeIDList();


                string UUTTypeIDs = String.Join(",", UUTTypes.ToArray());
                if (!String.IsNullOrEmpty(UUTTypeIDs)) sqlWhere.Append(" and  UUTTypeID in (" + UUTTypeIDs + ") ");

                // Unknown means no result filter, as in the searches.
                if (result != CalibrationRecordTestItemStatus.Unknown)
                {
                    sqlWhere.Append(string.Format(" and TestResult = '{0}' ", result.StatusID));
                }


                // This builder is not seeded with StartWhere. It starts directly with the CalDate
                // condition, and the subquery text supplies the WHERE keyword.
                sqlDataRecordQueryWhere.Append(string.Format(" CalDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  CalDate < '{1:yyyy-MM-dd HH:mm:ss}' ", begin, end));


                // ADD START TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤
                //避免用户无法看到自己所校准的数据
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                {
                    // This is the same verifier restriction. Here it is appended after the CalDate
                    // condition with " and ".
                    sqlDataRecordQueryWhere.Append(" and Verifier = " + AddParameter(parameterValues, GlobalParam.Instance.LoginUser.FullName) + " ");

                }
				// ADD END TASK 6890:【校准数据查询】名校准数据查询的时候，只要有数据查看权限，则查询出所有用户的数据，没有必要进行过滤



                string dataRecordQueryHint = "";
                string dataRecordHint = "";

                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA)) ";
                    dataRecordHint = " with(index(DataRecordQueryB)) ";
                }


                // The subquery is always added, because the CalDate range is always present.
                sqlWhere.Append(string.Format(" and DataID IN(select DataID from CalibrationData {0} WHERE  {1}) ", dataRecordHint, sqlDataRecordQueryWhere));

                // SQL Server allows ORDER BY in a subquery only together with TOP, which is why
                // TOP 100 PERCENT is used. Ordering inside an IN list does not set the order of
                // the outer result, so the in-memory sort below provides it.
                whereIdSql.Append("select TOP 100 PERCENT DataID from CalibrationData  " + dataRecordQueryHint + " ");
                whereIdSql.Append(sqlWhere);

                whereIdSql.Append(" ORDER BY  CreateDate DESC,DataNumber DESC ");

                // All matching rows are loaded, since no page window is applied.
                sql.Append(string.Format(" select * from CalibrationDataView WHERE  DataID IN ({0}) ", whereIdSql));
                DbRawSqlQuery<CalibrationDataView> queryDatas = dataContext.Database.SqlQuery<CalibrationDataView>(sql.ToString(), ToSqlParameters(parameterValues));



                // Rows are sorted newest first in memory by CreateDate and then DataNumber, which
                // matches the other queries.
                var orderQueryDatas = queryDatas.OrderByDescending(x => x.CreateDate)
                                               .ThenByDescending(x => x.DataNumber).ToList();


                return new ObservableCollection<CalibrationDataView>(orderQueryDatas);
            }
        }

        /// <summary>
        /// 获取迁移ID记录
        /// </summary>
        public List<string> GetIds(string connString, bool isSQLiteConnString, bool isDateRange, DateTime migrationStartDate, DateTime migrationEndDate, List<Int32> migrationUUTTypeIDs, bool isMigrationAllUUTTypes, bool IsCertificateData)
        {
            // Returns the DataIDs to migrate from the database named by connString, newest DataID
            // first. isSQLiteConnString is passed through to context creation. The filters are the
            // certificate flag, an optional UpdateDate range and an optional type list, and no
            // parameters are used.
            using (Cal2Context dataContext = Cal2Context.CreateInstance(connString, isSQLiteConnString))
            {

                // Only hint A is needed here, because this method uses no subqueries.
                string dataRecordQueryHint = "";


                if (CalibrationDataQueryHelper.IsUseIndex)
                {
                    dataRecordQueryHint = " with(index(DataRecordQueryA)) ";
                }

                StringBuilder whereIdSql = new StringBuilder();
                // The bool is written inside quotes, so the SQL text contains 'True' or 'False'.
                whereIdSql.Append(string.Format(" WHERE DataID is  not NULL  AND IsCertificateData = '{0}'  ", IsCertificateData));

                // begin is inclusive and end is exclusive. Both are formatted to whole seconds.
                if (isDateRange)
                {
					whereIdSql.Append(string.Format(" and UpdateDate >= '{0:yyyy-MM-dd HH:mm:ss}' and  UpdateDate < '{1:yyyy-MM-dd HH:mm:ss}' ", migrationStartDate, migrationEndDate));
                }

                // A type condition is added only when not migrating all types and the list has at
                // least one ID. Otherwise every type is included.
                if (!isMigrationAllUUTTypes)
                {
                    if (migrationUUTTypeIDs != null && migrationUUTTypeIDs.Count > 0)
                    {

                        String uutTypeIDs = String.Join(",", migrationUUTTypeIDs.ToArray());

                        if (!String.IsNullOrEmpty(uutTypeIDs))
                        {
                            whereIdSql.Append(" and UUTTypeID in (" + uutTypeIDs + ") ");
                        }
                    }
                }


                StringBuilder sql = new StringBuilder();

                // DataID is sorted descending as stored and read back as string.
                sql.Append(string.Format(" select DataID from CalibrationData {0} {1} order by DataID desc", dataRecordQueryHint, whereIdSql));


                // The SQL carries no parameters, because every value was written into the text.
                return dataContext.Database.SqlQuery<string>(sql.ToString()).ToList();

            }
        }

        /// <summary>
        /// Returns the distinct non-null values of one column among rows with IsDelete=0, sorted by
        /// that column. fieldName is written into the SQL through its string form in three places.
        /// indexType 1 picks hint C and any other value picks hint A, and a hint is used only when
        /// IsUseIndex is set.
        /// </summary>
        public List<string> GetGroupByField(object fieldName,int indexType=0)
        {

            string DataRecordQueryB = "";

            // Without IsUseIndex, the hint string stays empty whatever indexType is.
            if (CalibrationDataQueryHelper.IsUseIndex)
            {
                DataRecordQueryB = " with(index(DataRecordQueryA)) ";
                if (indexType == 1)
                {
                    DataRecordQueryB = " with(index(DataRecordQueryC)) ";
                }
            }


            using (Cal2Context dataContext = Cal2Context.CreateInstance())
            {
                // The same column name serves as the select list, the null test and the sort key,
                // so DISTINCT and ORDER BY refer to the one selected column.
                string sql = string.Format(" select DISTINCT {0}  FROM CalibrationData   {1}  WHERE IsDelete is not null and IsDelete=0 and {2} is not NULL ORDER BY {3}", fieldName, DataRecordQueryB, fieldName, fieldName);
                // The values are materialized as strings, so the column's values must map to
                // string.
                return dataContext.Database.SqlQuery<string>(sql).ToList();
            }
        }
    }
}
