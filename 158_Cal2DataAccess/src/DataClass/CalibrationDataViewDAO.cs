/*
 * Reads and updates calibration records: queries over the CalibrationDataViews view, and audit,
 * approval and upload changes on the CalibrationDatas table. Each method opens its own Cal2Context
 * in a using block, so no context or tracked entity is shared between calls. Most list queries
 * load their rows into the context and return DbSet.Local. Others build an ObservableCollection
 * themselves or hand off to CalibrationDataQueryHelper. Every list passes through SetResources
 * before it is returned, which fills BindingUUTConfigurationName with a localized name. The write
 * methods keep two copies of each status in step: the serialized CalInfo text and the matching
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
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
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel.Common;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// The class holds only static members and no fields, so the methods can be called in any order
    /// and keep no state between calls.
    /// </summary>
    public class CalibrationDataViewDAO
    {
        //查询所有对象，无条件限制
        public static ObservableCollection<CalibrationDataView> GetAllViewData()
        {
            // Load() followed by Local means the returned ObservableCollection is the one the
            // context tracks. Because the context is new, it holds exactly the rows this query
            // matched: records that are not certificate data and not deleted.
            using (var context = Cal2Context.CreateInstance())
            {
                //检校记录 不是证书数据
                (from t in context.CalibrationDataViews
                 where t.IsCertificateData == false && t.IsDelete == false
                 orderby t.CalDate descending, t.DataNumber descending
                 select t).Load();
                 // Runs before the return so every row already has its display name when the
                 // collection reaches the caller.
                 SetResources(context.CalibrationDataViews.Local);
                return context.CalibrationDataViews.Local;
            }
        }

        //审核单个检校记录
        public static bool AuditRecord(string dataID, DateTime auditdate, string auditor, bool pass)
        {
            // Wraps the single ID in a list so both overloads go through the same batch loop and
            // the same save rules.
            var dataIDList = new List<string>() { dataID };
            return AuditRecord(dataIDList, auditdate, auditor, pass);
        }

        //批量审核检校记录,DAO层进行了数据模型转换
        public static bool AuditRecord(List<string> dataIDList, DateTime auditdate, string auditor, bool pass)
        {
            // The whole batch shares one context and one SaveChanges, so changes are written only
            // if every ID is found and parses.
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (var dataID in dataIDList)
                {
                    // Looks each record up by DataID in the table. The view is not used here, so
                    // this lookup applies no deletion or certificate filter.
                    var data = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(dataID));
                    if (data == null)
                    {
                        // Returning here leaves the using block before SaveChanges. Edits already
                        // made to earlier IDs in the batch are dropped with the context, so a
                        // failed batch writes nothing.
                        return false;
                    }
                    // CalInfo is serialized text. LoadInfo parses it, and a null result is treated
                    // like a missing record.
                    CalibrationInfo info = CalibrationInfo.LoadInfo(data.CalInfo);
                    if (info == null)
                    {
                        return false;

                    }
                    // The audit fields are set twice: once in the parsed info, which BuildInfo
                    // turns back into CalInfo, and once on the row's own columns. Both copies must
                    // change together or queries on the columns will disagree with the stored
                    // info.
                    info.VerificationDate = auditdate;
                    info.Auditor = auditor;
                    info.AuditStatus = pass;
                    data.CalInfo = info.BuildInfo();
                    data.AuditDate = auditdate;
                    data.Auditor = auditor;
                    data.AuditStatus = pass;
                    context.Update(data.DataID, data);
                }
                // Returns true when at least one row was written. An empty dataIDList reaches this
                // point with nothing changed, so it returns false.
                return context.SaveChanges() > 0;
            }
        }

        //批量撤销审核检校记录
        public static bool RevokeAuditRecord(List<string> dataIDList)
        {
            // Uses the same pattern as AuditRecord: one context, and an early false return that
            // discards the whole batch.
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (var dataID in dataIDList)
                {
                    var data = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(dataID));
                    if (data == null)
                    {
                        return false;
                    }
                    CalibrationInfo info = CalibrationInfo.LoadInfo(data.CalInfo);
                    if (info == null)
                    {
                        return false;

                    }
                    // Resets the audit to its not-audited state: dates and status become null and
                    // the auditor becomes an empty string. A null AuditStatus is the value the
                    // query methods' auditStatusSelectedIndex == 1 filter looks for.
                    info.VerificationDate = null;
                    info.Auditor = String.Empty;
                    info.AuditStatus = null;
                    data.CalInfo = info.BuildInfo();
                    data.AuditDate = null;
                    data.Auditor = String.Empty;
                    data.AuditStatus = null;
                    context.Update(data.DataID, data);
                }
                return context.SaveChanges() > 0;
            }
        }

        //批准证书
        public static bool ApproveCert(string dataID, DateTime approvedate, string approver)
        {
            // Single-ID form of the batch approval below.
            var dataIDList = new List<string>() { dataID };
            return ApproveCert(dataIDList, approvedate, approver);
        }

        //批准证书
        public static bool ApproveCert(List<string> dataIDList, DateTime approvedate, string approver)
        {
            // Approval follows the same lookup, parse, update-both-copies and single-save steps as
            // auditing.
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (var dataID in dataIDList)
                {
                    var data = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(dataID));
                    if (data == null)
                    {
                        return false;
                    }
                    CalibrationInfo info = CalibrationInfo.LoadInfo(data.CalInfo);
                    if (info == null)
                    {
                        return false;

                    }
                    info.ApproveDate = approvedate;
                    info.Approver = approver;
                    // Approval status is always set to true here. There is no parameter to record
                    // a rejection.
                    info.ApprovalStatus = true;
                    data.CalInfo = info.BuildInfo();
                    data.ApprovalDate = approvedate;
                    data.Approver = approver;
                    data.ApprovalStatus = true;
                    context.Update(data.DataID, data);
                }
                return context.SaveChanges() > 0;
            }
        }

        //撤销批准证书
        public static bool RevokeApproveCert(List<string> dataIDList)
        {
            // Undoes approval for every ID in one save, with the same early false return if a
            // record or its info is missing.
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (var dataID in dataIDList)
                {
                    var data = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(dataID));
                    if (data == null)
                    {
                        return false;
                    }
                    CalibrationInfo info = CalibrationInfo.LoadInfo(data.CalInfo);
                    if (info == null)
                    {
                        return false;

                    }
                    // After this reset, null ApprovalStatus matches the approveStatusSelectedIndex
                    // == 2 (not approved) filter in the query methods.
                    info.ApproveDate = null;
                    info.Approver = String.Empty;
                    info.ApprovalStatus = null;
                    data.CalInfo = info.BuildInfo();
                    data.ApprovalDate = null;
                    data.Approver = String.Empty;
                    data.ApprovalStatus = null;
                    context.Update(data.DataID, data);
                }
                return context.SaveChanges() > 0;
            }
        }

        //审核并批准单个检校记录
        public static bool AuditAndApproveRecord(string dataID, DateTime auditdate, string auditor, DateTime approvedate, string approver, bool pass)
        {
            // Single-ID form of the combined audit-and-approve batch.
            var dataIDList = new List<string>() { dataID };
            return AuditAndApproveRecord(dataIDList, auditdate, auditor, approvedate, approver, pass);
        }

        //批量审核并批准检校记录
        public static bool AuditAndApproveRecord(List<string> dataIDList, DateTime auditdate, string auditor, DateTime approvedate, string approver, bool pass)
        {
            // Writes the audit and approval fields in one save, so a record never ends up audited
            // but not approved through this path.
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (var dataID in dataIDList)
                {
                    var data = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(dataID));
                    if (data == null)
                    {
                        return false;
                    }
                    CalibrationInfo info = CalibrationInfo.LoadInfo(data.CalInfo);
                    if (info == null)
                    {
                        return false;
                    }
                    // The pass flag only sets AuditStatus. ApprovalStatus becomes true even when
                    // pass is false.
                    info.VerificationDate = auditdate;
                    info.Auditor = auditor;
                    info.AuditStatus = pass;
                    info.ApproveDate = approvedate;
                    info.Approver = approver;
                    info.ApprovalStatus = true;
                    data.CalInfo = info.BuildInfo();
                    data.AuditDate = auditdate;
                    data.Auditor = auditor;
                    data.AuditStatus = pass;
                    data.ApprovalDate = approvedate;
                    data.Approver = approver;
                    data.ApprovalStatus = true;
                    context.Update(data.DataID, data);
                }
                // True when at least one row was saved. It is false for an empty list, or when a
                // lookup failed and returned earlier.
                return context.SaveChanges() > 0;
            }
        }

        //查询所有对象，指定UUT类型
        public static ObservableCollection<CalibrationDataView> GetAllViewData(UUTType uutType)
        {
            // Filters on both the class ID and the UUT type ID of uutType. The cast lets the
            // view's type ID be compared with the int UUTTypeID.
            using (var context = Cal2Context.CreateInstance())
            {
                 (from t in context.CalibrationDataViews
                 where t.UUTClassID == uutType.ClassID && (int)t.UUTTypeID == uutType.UUTTypeID && t.IsCertificateData == false && t.IsDelete == false
                 orderby t.CalDate descending, t.DataNumber descending
                 select t).Load();
                // Local holds only this query's rows because the context is new.
                SetResources(context.CalibrationDataViews.Local);
                return context.CalibrationDataViews.Local;
            }
        }

        //指定数据ID查询
        public static CalibrationDataView GetViewDataByDataID(string dataID)
        {
            // Same filters as the list queries plus an exact DataID match. The ordering only
            // matters if more than one row shares the ID.
            using (var context = Cal2Context.CreateInstance())
            {
                (from t in context.CalibrationDataViews
                 where t.DataID == dataID && t.IsCertificateData == false && t.IsDelete == false
                 orderby t.CalDate descending, t.DataNumber descending
                 select t).Load();
                SetResources(context.CalibrationDataViews.Local);
                // Returns null when no non-deleted, non-certificate view row has this DataID.
                return context.CalibrationDataViews.Local.FirstOrDefault();
            }
        }

        //指定TaskID查询
        public static ObservableCollection<CalibrationDataView> GetViewDataByTaskID(string taskID)
        {
            // All non-deleted, non-certificate records of one calibration task, newest CalDate
            // first.
            using (var context = Cal2Context.CreateInstance())
            {
                (from t in context.CalibrationDataViews
                 where t.CalTaskID == taskID && t.IsCertificateData == false && t.IsDelete == false
                 orderby t.CalDate descending, t.DataNumber descending
                 select t).Load();
                SetResources(context.CalibrationDataViews.Local);
                return context.CalibrationDataViews.Local;
            }
        }

        //批量指定数据ID查询
        public static ObservableCollection<CalibrationDataView> GetViewDataByDataID(List<string> dataIDList)
        {
            // Runs one query per ID instead of a single IN query. The result keeps the order of
            // dataIDList.
            using (var context = Cal2Context.CreateInstance())
            {
                var cdvList = new ObservableCollection<CalibrationDataView>();
                for (int i = 0; i < dataIDList.Count; i++)
                {
                    var dataID = dataIDList[i];
                    // This lookup does not filter on IsDelete or IsCertificateData, so unlike the
                    // single-ID overload it can return deleted rows and certificate rows. Copying
                    // dataID into a local first gives the lambda a value to capture for this pass
                    // of the loop.
                    var cdv = context.CalibrationDataViews.FirstOrDefault(t => t.DataID == dataID);
                    // Unknown IDs are skipped without error. A repeated ID resolves to the same
                    // tracked entity on this context, so that object is added twice.
                    if (cdv != null)
                        cdvList.Add(cdv);
                }
                SetResources(cdvList);
                return cdvList;
            }
        }

        /// <summary>
        /// 判定结果
        /// </summary>
        public static ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(CalibrationRecordTestItemStatus result, DateTime begin, DateTime end)
        {
            // Filtering is done by the shared query helper. This method only adds the localized
            // names.
            var cal = CalibrationDataQueryHelper.Instance.GetCalibrationDataViewByCondition(result, begin, end);
            SetResources(cal);
            return cal;
        }

        /// <summary>
        /// 条件过滤检校记录，根据检校详细信息进行过滤
        /// </summary>
        public static ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig,
            TreeViewNode uutTypeNode,string recordNo, CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo,string UUTSampleNo,
            string ReserveNoOne, string ReserveNoTwo, string Customer, bool? CertGenerated, 
            string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
            // Passes every filter straight through to the query helper, including the uutTypes set
            // that the local paged overload below does not take.
            var cal = CalibrationDataQueryHelper.Instance.GetCalibrationDataViewByCondition(uutTypes, pagingConfig, uutTypeNode, recordNo, result, uutName, factoryNo, UUTCustomNo, UUTSampleNo, ReserveNoOne, ReserveNoTwo, Customer, CertGenerated, uutModel, dateType, begin, end, auditStatusSelectedIndex, isUploadRecordSelectedIndex,
                onlyContainHasResult, approveStatusSelectedIndex, Manufacturer, DUTNo);
            SetResources(cal);
            return cal;
        }

        /// <summary>
        /// Unpaged query for record lists by UUT. All filters are combined with AND, and the rows
        /// are materialized into a new collection before the context is disposed.
        /// </summary>
        public static ObservableCollection<CalibrationDataView> GetAllCalibrationDataViewByUUTID(SearchConditionWithUUTType uutTypes, bool onlyContainHasResult, CalibrationRecordTestItemStatus? result,string uutID = "")
        {
            using (var context = Cal2Context.CreateInstance())
            {
                var toReturn = from cdv in context.CalibrationDataViews
                               where cdv.IsDelete == false && cdv.IsCertificateData == false
                               select cdv;

                // Within the type set, a record matches if any one of its class, type or subtype
                // IDs is listed. For example, a record whose class is in UUTClassIDs passes even
                // if its type and subtype are not listed.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {
                    toReturn = from cdv in toReturn
                               where uutTypes.UUTClassIDs.Contains(cdv.UUTClassID) || uutTypes.UUTTypeIDs.Contains(cdv.UUTTypeID) || uutTypes.UUTSubTypeIDs.Contains(cdv.UUTSubTypeID)
                               select cdv;
                }

                // onlyContainHasResult takes precedence: only Pass or UnPass results remain, and
                // the result argument is then ignored.
                if (onlyContainHasResult)
                {
                    toReturn = from cdv in toReturn
                               where cdv.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || cdv.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID
                               select cdv;
                }
                else if (result != null)
                {
                    // Only used when onlyContainHasResult is false and a specific result was
                    // given. A null result applies no result filter.
                    toReturn = from cdv in toReturn
                               where cdv.TestResult == result.Value.StatusID
                               select cdv;
                }
                

                // An empty or null uutID means all UUTs.
                if (!string.IsNullOrEmpty(uutID))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTID == uutID
                               select cdv;
                }

                // Newest calibration date first. There is no second sort key here.
                toReturn = toReturn.OrderByDescending(cdv => cdv.CalDate);
                var calDataList = new ObservableCollection<CalibrationDataView>(toReturn.ToList());
                SetResources(calDataList);
                return calDataList;
            }
        }

        /// <summary>
        /// 根据条件获取检校记录总数
        /// </summary>
        /// <returns></returns>
        public static int GetDataCount(SearchConditionWithUUTType uutTypes, TreeViewNode uutTypeNode, string recordNo, CalibrationRecordTestItemStatus result, string uutName, string factoryNo, string UUTCustomNo,string UUTSampleNo,string ReserveNoOne,string ReserveNoTwo,string Customer,bool? CertGenerated ,string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
            // Applies the same filter chain as the paged GetCalibrationDataViewByCondition below,
            // so the total can drive its paging. The differences are the uutTypes parameter, which
            // this method also accepts, and the absence of sorting and paging.
            using (var context = Cal2Context.CreateInstance())
            {
                var toReturn = from cdv in context.CalibrationDataViews
                               where cdv.IsDelete == false && cdv.IsCertificateData == false
                               select cdv;
                // Keeps only records whose type ID is in the list returned by GetAllUUTTypeIDList.
                // The view's type ID is cast to int to match the list.
                var uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                toReturn = from cdv in toReturn
                           where uutTypeIDList2.Contains((int)cdv.UUTTypeID)
                           select cdv;
                // A non-empty uutTypes set takes precedence over the tree node. When it is used,
                // the navigation-tree branch below is skipped entirely.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {
                    toReturn = from cdv in toReturn
                               where uutTypes.UUTClassIDs.Contains(cdv.UUTClassID) || uutTypes.UUTTypeIDs.Contains(cdv.UUTTypeID) || uutTypes.UUTSubTypeIDs.Contains(cdv.UUTSubTypeID)
                               select cdv;
                }
                else if (uutTypeNode != null)
                {
                    #region 导航目录逻辑

                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        // Assumes a type node's DataContext is a UUTType. Any other object gives a
                        // null from "as", and the property access then throws.
                        var uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        toReturn = from cdv in toReturn
                                   where cdv.UUTTypeID == uutTypeID
                                   select cdv;
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        var uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        // Process-instrument classes are matched through their list of type IDs
                        // from UUTTypeConstant. Other classes are matched directly on UUTClassID.
                        if (UUTClassificationConstant.IsProcessInstrument(uutClassID))
                        {
                            var subUUTTypes = UUTTypeConstant.GetProcessInstruments(uutClassID);
                            toReturn = from cdv in toReturn
                                       where subUUTTypes.Any(o => o == cdv.UUTTypeID)
                                       select cdv;
                        }
                        else
                        {
                            toReturn = from cdv in toReturn
                                       where cdv.UUTClassID == uutClassID
                                       select cdv;
                        }
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        List<long> uutTypeIDList = new List<long>();
                        // Fills uutTypeIDList with the type IDs collected from the group node,
                        // then keeps records whose type is among them.
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        toReturn = from cdv in toReturn
                                   where uutTypeIDList.Contains(cdv.UUTTypeID)
                                   select cdv;
                    }

                    #endregion
                }

                if (!string.IsNullOrEmpty(recordNo))
                {
                    // Record numbers, like the text filters that follow, use substring matching
                    // through Contains. Empty or null inputs skip that filter.
                    toReturn = from cdv in toReturn
                               where cdv.DataNumber.Contains(recordNo)
                               select cdv;
                }
                // Either Pass/UnPass only, or one exact result. Passing Unknown as the result,
                // with onlyContainHasResult false, applies no result filter.
                if (onlyContainHasResult)
                {
                    toReturn = from cdv in toReturn
                               where cdv.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || cdv.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID
                               select cdv;
                }
                else
                {
                    if (result != CalibrationRecordTestItemStatus.Unknown)
                    {
                        toReturn = from cdv in toReturn
                                   where cdv.TestResult == result.StatusID
                                   select cdv;
                    }
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTName.Contains(uutName)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTFactoryNo.Contains(factoryNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(UUTCustomNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTCustomNo.Contains(UUTCustomNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTSampleNo.Contains(UUTSampleNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(DUTNo))
                {
                    // DUTNo is the only text column here with an explicit null check before
                    // Contains.
                    toReturn = from cdv in toReturn
                               where cdv.DUTNo != null && cdv.DUTNo.Contains(DUTNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    toReturn = from cdv in toReturn
                               where cdv.ReserveNoOne.Contains(ReserveNoOne)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.ReserveNoTwo.Contains(ReserveNoTwo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    toReturn = from cdv in toReturn
                               where cdv.Customer.Contains(Customer)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTManufacturer.Contains(Manufacturer)
                               select cdv;
                }
                // A null CertGenerated applies no filter. true keeps generated records, and false
                // keeps everything not marked true.
                if (CertGenerated.HasValue)
                {
                    if (CertGenerated.Value)
                    {
                        toReturn = from cdv in toReturn
                                   where cdv.CertGenerated == true
                                   select cdv;
                    }
                    else
                    {
                        toReturn = from cdv in toReturn
                                   where cdv.CertGenerated != true  //这样写才对，两个没了表示Null，等于false
                                   select cdv;
                    }
                }
                if (!string.IsNullOrEmpty(uutModel))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTModel.Contains(uutModel)
                               select cdv;
                }
                // dateType selects the date column the range applies to: 1 create, 2 update, 3
                // calibration, 4 due, 5 audit date. Any other value applies no date filter. The
                // range is half-open: begin is included and end is excluded. For example, begin at
                // midnight of one day and end at midnight of the next covers exactly that day.
                if (dateType == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.CreateDate >= begin && cdv.CreateDate < end
                               orderby cdv.CreateDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.UpdateDate >= begin && cdv.UpdateDate < end
                               orderby cdv.UpdateDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 3)
                {
                    toReturn = from cdv in toReturn
                               where cdv.CalDate >= begin && cdv.CalDate < end
                               orderby cdv.CalDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 4)
                {
                    toReturn = from cdv in toReturn
                               where cdv.DueDate >= begin && cdv.DueDate < end
                               orderby cdv.DueDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 5)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditDate >= begin && cdv.AuditDate < end
                               orderby cdv.AuditDate descending, cdv.DataNumber descending
                               select cdv;
                }
                // Audit index: 1 not audited (null), 2 passed (true), 3 failed (false). 0 or any
                // other value applies no filter.
                if (auditStatusSelectedIndex == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditStatus == null
                               select cdv;
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditStatus == true
                               select cdv;
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditStatus == false
                               select cdv;
                }
                // Approval index: 1 approved. 2 covers both null and false. Other values apply no
                // filter.
                if (approveStatusSelectedIndex == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.ApprovalStatus == true
                               select cdv;
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.ApprovalStatus == null || cdv.ApprovalStatus == false //不通过的也用未批准表示
                               select cdv;
                }
                // Upload index: 1 uploaded. 2 is null or false. Other values apply no filter.
                if (isUploadRecordSelectedIndex == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.UploadStatus == true
                               select cdv;
                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.UploadStatus == null || cdv.UploadStatus == false
                               select cdv;
                }

                // Users without full access only see records whose Verifier equals their login
                // FullName. The count applies the same restriction, so it stays in line with what
                // the list shows.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                    toReturn = from cdv in toReturn
                               where cdv.Verifier == GlobalParam.Instance.LoginUser.FullName
                               select cdv;

                // Count() runs as a single query in the database. No rows are loaded.
                return toReturn.Count();
            }
        }

        //查询
        public static ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(
            PagingConfig pagingConfig, TreeViewNode uutTypeNode, string recordNo, CalibrationRecordTestItemStatus result, string uutName, string factoryNo,string UUTCustomNo,string UUTSampleNo,string ReserveNoOne,
            string ReserveNoTwo, string Customer, bool? CertGenerated,string uutModel, int dateType, DateTime begin, DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex,bool onlyContainHasResult,int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
            // Paged search behind the record list. It builds up the filters in the same order and
            // with the same rules as GetDataCount, then sorts, takes one page, numbers it and
            // returns the tracked rows.
            using (var context = Cal2Context.CreateInstance())
            {
                //检校记录 不是证书数据
                var toReturn = from cdv in context.CalibrationDataViews
                               where cdv.IsDelete == false && cdv.IsCertificateData == false
                               select cdv;

                // Limits results to the type IDs from GetAllUUTTypeIDList, as in GetDataCount.
                var uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                toReturn = from cdv in toReturn
                           where uutTypeIDList2.Contains((int)cdv.UUTTypeID)
                           select cdv;

                // This overload has no uutTypes parameter, so the tree node is the only source of
                // a type filter besides the type-ID list above.
                if (uutTypeNode != null)
                {
                    #region 导航目录逻辑

                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        // Expects a UUTType in the node's DataContext, as in GetDataCount.
                        var uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        toReturn = from cdv in toReturn
                                   where cdv.UUTTypeID == uutTypeID
                                   select cdv;
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        var uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        // Process-instrument classes are matched by their list of type IDs rather
                        // than by class ID.
                        if (UUTClassificationConstant.IsProcessInstrument(uutClassID))
                        {
                            var subUUTTypes = UUTTypeConstant.GetProcessInstruments(uutClassID);
                            toReturn = from cdv in toReturn
                                       where subUUTTypes.Any(o => o == cdv.UUTTypeID)
                                       select cdv;
                        }
                        else
                        {
                            toReturn = from cdv in toReturn
                                       where cdv.UUTClassID == uutClassID
                                       select cdv;
                        }
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        List<long> uutTypeIDList = new List<long>();
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        toReturn = from cdv in toReturn
                                   where uutTypeIDList.Contains(cdv.UUTTypeID)
                                   select cdv;
                    }

                    #endregion
                }
                if (!string.IsNullOrEmpty(recordNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.DataNumber.Contains(recordNo)
                               select cdv;
                }
                // onlyContainHasResult overrides result. Unknown means no result filter.
                if (onlyContainHasResult)
                {
                    toReturn = from cdv in toReturn
                               where cdv.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || cdv.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID
                               select cdv;
                }
                else
                {
                    if (result != CalibrationRecordTestItemStatus.Unknown)
                    {
                        toReturn = from cdv in toReturn
                                   where cdv.TestResult == result.StatusID
                                   select cdv;
                    }
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTName.Contains(uutName)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(factoryNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTFactoryNo.Contains(factoryNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(UUTCustomNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTCustomNo.Contains(UUTCustomNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTSampleNo.Contains(UUTSampleNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(DUTNo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.DUTNo != null && cdv.DUTNo.Contains(DUTNo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    toReturn = from cdv in toReturn
                               where cdv.ReserveNoOne.Contains(ReserveNoOne)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    toReturn = from cdv in toReturn
                               where cdv.ReserveNoTwo.Contains(ReserveNoTwo)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    toReturn = from cdv in toReturn
                               where cdv.Customer.Contains(Customer)
                               select cdv;
                }
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTManufacturer.Contains(Manufacturer)
                               select cdv;
                }
               
                // Same rule as in GetDataCount: false keeps every record not marked true,
                // including those with no value.
                if (CertGenerated.HasValue)
                {
                    if (CertGenerated.Value)
                    {
                        toReturn = from cdv in toReturn
                                   where cdv.CertGenerated == true
                                   select cdv;
                    }
                    else
                    {
                        toReturn = from cdv in toReturn
                                   where cdv.CertGenerated != true
                                   select cdv;
                    }
                }

                if (!string.IsNullOrEmpty(uutModel))
                {
                    toReturn = from cdv in toReturn
                               where cdv.UUTModel.Contains(uutModel)
                               select cdv;
                }
                // The orderby clauses inside these date branches are replaced by the sort applied
                // after all the filters. Only the date range itself affects which rows come back.
                if (dateType == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.CreateDate >= begin && cdv.CreateDate < end
                               orderby cdv.CreateDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.UpdateDate >= begin && cdv.UpdateDate < end
                               orderby cdv.UpdateDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 3)
                {
                    toReturn = from cdv in toReturn
                               where cdv.CalDate >= begin && cdv.CalDate < end
                               orderby cdv.CalDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 4)
                {
                    toReturn = from cdv in toReturn
                               where cdv.DueDate >= begin && cdv.DueDate < end
                               orderby cdv.DueDate descending, cdv.DataNumber descending
                               select cdv;
                }
                else if (dateType == 5)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditDate >= begin && cdv.AuditDate < end
                               orderby cdv.AuditDate descending, cdv.DataNumber descending
                               select cdv;
                }
                // Uses the same index mapping as GetDataCount, so the totals match the rows shown.
                if (auditStatusSelectedIndex == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditStatus == null
                               select cdv;
                }
                else if (auditStatusSelectedIndex == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditStatus == true
                               select cdv;
                }
                else if (auditStatusSelectedIndex == 3)
                {
                    toReturn = from cdv in toReturn
                               where cdv.AuditStatus == false
                               select cdv;
                }
                if (approveStatusSelectedIndex == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.ApprovalStatus == true
                               select cdv;
                }
                else if (approveStatusSelectedIndex == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.ApprovalStatus == null || cdv.ApprovalStatus == false  //不通过的也用未批准表示
                               select cdv;
                }
                if (isUploadRecordSelectedIndex == 1)
                {
                    toReturn = from cdv in toReturn
                               where cdv.UploadStatus == true
                               select cdv;
                }
                else if (isUploadRecordSelectedIndex == 2)
                {
                    toReturn = from cdv in toReturn
                               where cdv.UploadStatus == null || cdv.UploadStatus == false
                               select cdv;
                }

                // Restricts the rows to the signed-in verifier unless the user has full access.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                    toReturn = from cdv in toReturn
                               where cdv.Verifier == GlobalParam.Instance.LoginUser.FullName
                               select cdv;

                // The final order is always CreateDate descending, then DataNumber descending,
                // whatever dateType was chosen. The page boundaries depend on this order.
                toReturn = toReturn.OrderByDescending(cdv => cdv.CreateDate).ThenByDescending(cdv => cdv.DataNumber);

                // ToList runs the paged query and attaches the page's rows to the context. That is
                // why returning Local afterwards gives just this page.
                var cal = toReturn.TurnToPage(pagingConfig).ToList();
                //设置序号
                cal.SetSequence(pagingConfig == null ? null : (pagingConfig.SkipCount + 1));
                // Local holds the same entity objects as cal. The sequence numbers and display
                // names set on them are therefore present in the collection that is returned.
                SetResources(context.CalibrationDataViews.Local);
                return context.CalibrationDataViews.Local;
            }
        }

        //批量导入，使用
        public static ObservableCollection<CalibrationDataView> GetCalibrationDataViewByCondition(long UUTType)
        {
            // Unpaged query used by bulk import. It filters only by type and user access, then
            // returns every matching row.
            using (var context = Cal2Context.CreateInstance())
            {
                //检校记录 不是证书数据
                var toReturn = from cdv in context.CalibrationDataViews
                               where cdv.IsDelete == false && cdv.IsCertificateData == false
                               select cdv;

                // A positive UUTType selects one type. Zero or a negative value falls back to all
                // the type IDs from GetAllUUTTypeIDList.
                if(UUTType > 0)  //全部UUT类型时，不需要过滤
                    toReturn = from cdv in toReturn
                           where cdv.UUTTypeID == UUTType
                           select cdv;
                else
                {
                    var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    toReturn = from cdv in toReturn
                               where uutTypeIDList.Contains((int)cdv.UUTTypeID)
                               select cdv;
                }

                // Applies the same per-verifier restriction as the search methods.
                if (!GlobalParamDAO.CanAccessAllCalibrationData())
                    toReturn = from cdv in toReturn
                               where cdv.Verifier == GlobalParam.Instance.LoginUser.FullName
                               select cdv;

                toReturn = toReturn.OrderByDescending(cdv => cdv.CreateDate).ThenByDescending(cdv => cdv.DataNumber);
               
              
                // Load attaches the sorted results to the context without building a separate
                // list. Local then holds them for the return.
                toReturn.Load();
                SetResources(context.CalibrationDataViews.Local);
                return context.CalibrationDataViews.Local;
            }
        }

        //指定数据ID查询----条形码查询
        public static ObservableCollection<CalibrationDataView> GetCalibrationDataViewByBarCodeData(BarCodeData data)
        {
            // Passes a null paging config, leaving the paging decision to the query helper.
            return GetCalibrationDataViewByBarCodeData(null, data);
        }

        public static ObservableCollection<CalibrationDataView> GetCalibrationDataViewByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {
            // The bar-code lookup happens in the shared query helper. This layer only adds the
            // localized configuration names.
            var cal = CalibrationDataQueryHelper.Instance.GetCalibrationDataViewByBarCodeData(pagingConfig, data);
            SetResources(cal);
            return cal;
        }

        //指定UUTID查询
        public static ObservableCollection<CalibrationDataView> GetViewDataByUUDID(string uutID)
        {
            // The unpaged overload passes a null paging config to the paged query.
            return GetViewDataByUUDID(null, uutID);
        }

        /// <summary>
        /// 指定UUTID分页查询
        /// </summary>
        public static ObservableCollection<CalibrationDataView> GetViewDataByUUDID(PagingConfig pagingConfig, string uutID)
        {
            // ToList attaches the page to the context. SetSequence receives SkipCount + 1 as the
            // first number, for example 21 when 20 rows are skipped, and null when there is no
            // paging config.
            using (var context = Cal2Context.CreateInstance())
            {
                (from t in context.CalibrationDataViews
                 where t.UUTID == uutID && t.IsCertificateData == false && t.IsDelete == false
                 orderby t.CreateDate descending, t.DataNumber descending
                 select t)
                 .TurnToPage(pagingConfig)
                 .ToList()
                 .SetSequence(pagingConfig == null ? null : (pagingConfig.SkipCount + 1));
                SetResources(context.CalibrationDataViews.Local);
                return context.CalibrationDataViews.Local;
            }
        }

        /// <summary>
        /// Fills the display-only BindingUUTConfigurationName on each record in place. A null
        /// collection is ignored and an empty one does nothing.
        /// </summary>
        public static void SetResources(ICollection<CalibrationDataView> cdvList)
        {
            if (cdvList == null)
                return;

            foreach (var item in cdvList)
            {
                // Starts from the stored configuration name, so a record keeps a name even when no
                // localized text is found.
                item.BindingUUTConfigurationName = item.UUTConfigurationName;
                // Looks up UUTConfigurationResxName in the current language. A null or empty
                // result keeps the stored name.
                var name = LanguageHelper.Instance.GetString(item.UUTConfigurationResxName);
                if (!string.IsNullOrEmpty(name))
                    item.BindingUUTConfigurationName = name;
            }
        }

        #region 记录上传

        /// <summary>
        /// 更新数据文件路径
        /// </summary>
        public static bool UpdateUploadRecordFileInfo(ObservableCollection<CalibrationDataView> cdvList,bool onlyUpdateBackupPath)
        {
            // Copies upload information from the view rows back to the CalibrationDatas table in
            // one save.
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (var cdv in cdvList)
                {
                    // Matches table rows by DataID. If a row is missing, false is returned before
                    // SaveChanges, so none of the batch is written.
                    var caldata = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(cdv.DataID));
                    if (caldata == null)
                    {
                        return false;
                    }
                    // The backup path is always copied. Upload date and status are only copied
                    // when onlyUpdateBackupPath is false.
                    caldata.RecordBackupPath = cdv.RecordBackupPath;
                    if (!onlyUpdateBackupPath)
                    {
                        caldata.UploadDate = cdv.UploadDate;
                        caldata.UploadStatus = cdv.UploadStatus;
                    }

                    context.Update(caldata.DataID, caldata);
                }
                // The number of rows saved is not checked. The result is true whenever every
                // DataID was found, including an empty list or no actual changes.
                context.SaveChanges();
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Paged list of one UUT type's records, newest created first. DataNumber breaks ties
        /// between equal dates.
        /// </summary>
        public static ObservableCollection<CalibrationDataView> GetViewDataByUUTTypeID(PagingConfig pagingConfig, int uutTypeID)
        {
            // Uses the same load, number and return-Local sequence as the paged UUTID query.
            // SetSequence starts at SkipCount + 1, or gets null without a paging config.
            using (var context = Cal2Context.CreateInstance())
            {
                (from t in context.CalibrationDataViews
                 where t.UUTTypeID == uutTypeID && t.IsCertificateData == false && t.IsDelete == false
                 orderby t.CreateDate descending, t.DataNumber descending
                 select t)
                 .TurnToPage(pagingConfig)
                 .ToList()
                 .SetSequence(pagingConfig == null ? null : (pagingConfig.SkipCount + 1));
                // Names are filled in on the tracked page rows, which are the rows returned.
                SetResources(context.CalibrationDataViews.Local);
                return context.CalibrationDataViews.Local;
            }
        }

    }
}
