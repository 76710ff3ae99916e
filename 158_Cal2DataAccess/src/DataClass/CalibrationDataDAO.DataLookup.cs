/*
 * Reads calibration data through a new Cal2Context in each method, which is disposed before the
 * method returns, and hands back entities, CalibrationRecord objects built by
 * CreateCalibrationRecord, counts or existence flags. Filters are built step by step on one
 * IQueryable, and null or empty string arguments add no condition. Several methods return the
 * context's Local collection, which here holds the entities that method's own query loaded.
 * GetUnsyncQuery supplies the filters for the two paged unsynced lists and for the unsynced count,
 * so their totals agree; the list methods then sort, page and number the rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    public partial class CalibrationDataDAO
    {
        /// <summary>
        /// Loads the data rows named by the views and numbers them by the views' SequenceNumber
        /// order, so the result follows the views' order rather than database order.
        /// </summary>
        public static ObservableCollection<CalibrationData> GetCalibrationDataByCalibrationDataViewCollection(IEnumerable<CalibrationDataView> views)
        {
            List<CalibrationData> calibrationDatas = null;
            List<string> calibrationDataIds = null;
            ObservableCollection<CalibrationData> returnObject;
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                // The views are read while the context is open; for views with SequenceNumber 5, 2
                // and 9 whose DataIDs are A, B and C, the list becomes [B, A, C].
                calibrationDataIds = views.OrderBy(t => t.SequenceNumber).Select(v => v.DataID).ToList();
                // Fetches every wanted row in one Contains query; rows come back in database
                // order, and a DataID listed twice still yields one row.
                calibrationDatas = cal2Context.CalibrationDatas.Where(d => calibrationDataIds.Contains(d.DataID)).ToList();
            }
            returnObject = new ObservableCollection<CalibrationData>(calibrationDatas);
            // Gives each loaded row its position in the ordered id list, so in the example B gets
            // 0, A gets 1 and C gets 2; ids with no row are skipped.
            for (int i = 0; i < calibrationDataIds.Count; i++)
            {
                // A DataID repeated in the views finds the same object again, so the later
                // position overwrites the earlier one.
                CalibrationData calibrationData = returnObject.FirstOrDefault(t => t.DataID == calibrationDataIds[i]);
                if (calibrationData != null)
                    calibrationData.SequenceNumber = i;
            }
            // Sorts calibrationDatas, whose objects are the same ones renumbered through
            // returnObject, so the new SequenceNumber values drive this order.
            ObservableCollection<CalibrationData> sortedReturnObject = new ObservableCollection<CalibrationData>(SequencingService.DescOrderBySequence(calibrationDatas));
            return sortedReturnObject;
        }

        public static ObservableCollection<CalibrationRecord> GetCalibrationRecordByCalibrationDataViewCollection(IEnumerable<CalibrationDataView> views)
        {
            // The records keep the order produced by the sequence numbering in the call above.
            ObservableCollection<CalibrationData> calibrationDatas = CalibrationDataDAO.GetCalibrationDataByCalibrationDataViewCollection(views);
            if (calibrationDatas != null)
                return new ObservableCollection<CalibrationRecord>(calibrationDatas.Select(d => CreateCalibrationRecord(d)));
            else
                return new ObservableCollection<CalibrationRecord>();
        }

        public static ObservableCollection<CalibrationRecord> GetCalibrationRecordByTemperatureTaskID(string taskID)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<CalibrationRecord> returnValue = new ObservableCollection<CalibrationRecord>();
                // The task's views give only DataIDs; each one is then looked up with its own
                // query in the loop, one round trip per view.
                string[] calibrationDataViewIDs = cal2Context.CalibrationDataViews.Where(t => t.CalTaskID == taskID).Select(t => t.DataID).ToArray();
                if (calibrationDataViewIDs != null)
                {
                    foreach (string dataID in calibrationDataViewIDs)
                    {
                        CalibrationData cd = cal2Context.CalibrationDatas.FirstOrDefault(t => t.DataID == dataID);
                        if (cd == null) {
                            // A view with no matching data is skipped and adds no entry to the
                            // result.
                            continue;
                        }
                        else
                        {
                            CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(cd);
                            returnValue.Add(calibrationRecord);
                        }
                    }
                }
                // The sort runs in memory on the time part of CreateDate only, so a record made at
                // 23:00 on one day sorts after one made at 08:00 on the next day.
                return new ObservableCollection<CalibrationRecord>(returnValue.OrderBy(t => t.CreateDate.TimeOfDay).ToList());
            }
        }

        public static CalibrationData GetCalibrationDataByCalibrationDataView(CalibrationDataView view)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                return cal2Context.CalibrationDatas.Where(t => t.DataID == view.DataID).FirstOrDefault();
            }
        }

        public static CalibrationData GetCalibrationDataByDataID(string dataID)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                return cal2Context.CalibrationDatas.Where(t => t.DataID == dataID).FirstOrDefault();
            }
        }

        public static List<CalibrationData> GetCalibrationDataByDataIDs(List<string> dataIDs)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                return cal2Context.CalibrationDatas.Where(t => dataIDs.Contains(t.DataID)).ToList();
            }
        }

        public static bool IsExistCalibrationDataWithDataID(string dataID)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                // True when at least one row has this DataID, including deleted or certificate
                // rows, since no other condition applies.
                return cal2Context.CalibrationDatas.Where(t => t.DataID == dataID).Count() > 0;
            }
        }

        public static ObservableCollection<CalibrationData> GetCalibrationDataByCondition(long UUTTypeID, string orderNo, CalibrationRecordTestItemStatus ResultStatus, string uutName, string FactoryNo, string UUTModel, int DateType, DateTime CalDateBegin, DateTime CalDateEnd)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                // Deleted rows and certificate rows are always excluded, and the UUT type must
                // match exactly.
                var queryable = cal2Context.CalibrationDatas.Where(t => t.UUTTypeID == UUTTypeID && t.IsDelete == false && t.IsCertificateData == false);
                if (!string.IsNullOrEmpty(orderNo))
                {
                    queryable = queryable.Where(t => t.OrderNo == orderNo);
                }
                if (ResultStatus != CalibrationRecordTestItemStatus.Unknown)
                {
                    // Unknown stands for "any result", so it adds no TestResult condition.
                    queryable = queryable.Where(t => t.TestResult == ResultStatus.StatusID);
                }
                if (!string.IsNullOrEmpty(uutName))
                {
                    queryable = queryable.Where(t => t.UUTName == uutName);
                }
                if (!string.IsNullOrEmpty(FactoryNo))
                {
                    queryable = queryable.Where(t => t.UUTFactoryNo == FactoryNo);
                }
                if (!string.IsNullOrEmpty(UUTModel))
                {
                    queryable = queryable.Where(t => t.UUTModel == UUTModel);
                }

                // DateType 1 to 4 picks CreateDate, UpdateDate, CalDate or DueDate for a half-open
                // range, so a row dated exactly CalDateEnd is left out, and sorts newest first by
                // that same column; any other value applies no date range and sorts by UpdateDate.
                if (DateType == 1)
                {
                    queryable = queryable.Where(t => t.CreateDate >= CalDateBegin && t.CreateDate < CalDateEnd).OrderByDescending(t => t.CreateDate);
                }
                else if (DateType == 2)
                {
                    queryable = queryable.Where(t => t.UpdateDate >= CalDateBegin && t.UpdateDate < CalDateEnd).OrderByDescending(t => t.UpdateDate);
                }
                else if (DateType == 3)
                {
                    queryable = queryable.Where(t => t.CalDate >= CalDateBegin && t.CalDate < CalDateEnd).OrderByDescending(t => t.CalDate);
                }
                else if (DateType == 4)
                {
                    queryable = queryable.Where(t => t.DueDate >= CalDateBegin && t.DueDate < CalDateEnd).OrderByDescending(t => t.DueDate);
                }
                else {
                    queryable = queryable.OrderByDescending(t => t.UpdateDate);
                }

                // Load runs the query so the fresh context tracks exactly the matching rows, which
                // the next line returns as its Local ObservableCollection.
                queryable.Load();
                return cal2Context.CalibrationDatas.Local;
            }
        }

        public static bool IsExistCalibrationDataByCondition(long UUTTypeID, string customNo,string sampleNo, string facotryNo, string dataNumber, string certNo)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                // Empty arguments are ignored, so with all five empty this only tells whether any
                // live, non-certificate row of the UUT type exists.
                var queryable = cal2Context.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == false && t.UUTTypeID == UUTTypeID);
                if (!string.IsNullOrEmpty(customNo))
                {
                    queryable = queryable.Where(t => t.UUTCustomNo == customNo);
                }
                if (!string.IsNullOrEmpty(sampleNo))
                {
                    queryable = queryable.Where(t => t.UUTSampleNo == sampleNo);
                }
                if (!string.IsNullOrEmpty(facotryNo))
                {
                    queryable = queryable.Where(t => t.UUTFactoryNo == facotryNo);
                }
                if (!string.IsNullOrEmpty(dataNumber))
                {
                    queryable = queryable.Where(t => t.DataNumber == dataNumber);
                }
                if (!string.IsNullOrEmpty(certNo))
                {
                    queryable = queryable.Where(t => t.CertNo == certNo);
                }
                // Every supplied number must match on the same row; matches spread over different
                // rows do not count.
                return queryable.Count() > 0;
            }
        }

        public static List<CalibrationRecord> GetUnsyncList(PagingConfig pagingConfig, long UUTTypeID, int DateType, DateTime CalDateBegin, DateTime CalDateEnd, bool? AuditStatus, bool? ApprovalStatus)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {

                var queryable = GetUnsyncQuery(cal2Context, UUTTypeID, DateType, CalDateBegin, CalDateEnd, AuditStatus, ApprovalStatus);

                // Newest CreateDate comes first, and DataNumber breaks ties between rows created
                // at the same moment.
                queryable = queryable.OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);
                //先分页查询，再转换成CalibrationRecord对象，能大大提升速度
                List<CalibrationData> listData = queryable.TurnToPage(pagingConfig, t => t.CreateDate, false).ToList();
                // Passes SkipCount + 1 as the first argument, for example 21 when 20 rows are
                // skipped, or null when there is no paging config.
                listData.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                //转换查询结果
                List<CalibrationRecord> returnObject = new List<CalibrationRecord>();
                // Builds records from Local, which holds the rows this context has tracked, here
                // the page loaded above; the conversion runs only for that page, not for the whole
                // filtered set.
                foreach (var item in cal2Context.CalibrationDatas.Local)
                {
                    CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(item);
                    returnObject.Add(calibrationRecord);
                }
                return returnObject;
            }
        }

        public static IEnumerable<CalibrationData> GetUnsyncCalDataList(PagingConfig pagingConfig, long UUTTypeID, int DateType, DateTime CalDateBegin, DateTime CalDateEnd, bool? AuditStatus, bool? ApprovalStatus)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {

                var queryable = GetUnsyncQuery(cal2Context, UUTTypeID, DateType, CalDateBegin, CalDateEnd, AuditStatus, ApprovalStatus);

                queryable = queryable.OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);
                // Pages with TurnToPage's single-argument form, unlike GetUnsyncList, which also
                // passes a CreateDate key and a false flag.
                List<CalibrationData> listData = queryable.TurnToPage(pagingConfig).ToList();
                listData.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                // Returns the tracked page rows after the context is disposed, as an IEnumerable
                // over Local.
                return cal2Context.CalibrationDatas.Local;
            }
        }

        public static int GetUnsyncCount(long UUTTypeID, int DateType, DateTime CalDateBegin, DateTime CalDateEnd, bool? AuditStatus, bool? ApprovalStatus)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {

                var queryable = GetUnsyncQuery(cal2Context, UUTTypeID, DateType, CalDateBegin, CalDateEnd, AuditStatus, ApprovalStatus);
                // Counts every row that passes the unsynced filters, with no paging, so it matches
                // the total behind the paged lists.
                return queryable.Count();
            }
        }

        /// <summary>
        /// Builds, but does not run, the shared unsynced filter on the given context; the caller
        /// adds ordering and paging and executes it.
        /// </summary>
        private static IQueryable<CalibrationData> GetUnsyncQuery(Cal2Context ctx, long UUTTypeID, int DateType, DateTime CalDateBegin, DateTime CalDateEnd, bool? AuditStatus, bool? ApprovalStatus)
        {
            var queryable = ctx.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == false);
            // Only rows with a final Pass or UnPass result are included; other result states never
            // appear in the unsynced lists or counts.
            queryable = queryable.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || t.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID);
      
            // The UUT type id list is fetched in memory and sent as a Contains condition, so rows
            // whose type is not in that list are dropped even when UUTTypeID is 0.
            List<int> uutTypeIDList= UUTTypeHelper.GetAllUUTTypeIDList();
            queryable = queryable.Where(t => uutTypeIDList.Contains((int)t.UUTTypeID));
      
            // A UUTTypeID of 0 or less means all known types; a positive value narrows to that one
            // type.
            if (UUTTypeID > 0)
            {
                queryable = queryable.Where(t => t.UUTTypeID == UUTTypeID);
            }
            // Null leaves audit status unfiltered; false keeps every row whose status is not true,
            // not only rows set to false. Approval status below follows the same rule.
            if (AuditStatus.HasValue)
            {
                if (AuditStatus.Value)
                    queryable = queryable.Where(t => t.AuditStatus == true);
                else
                    queryable = queryable.Where(t => t.AuditStatus != true);
            }
            if (ApprovalStatus.HasValue)
            {
                if (ApprovalStatus.Value)
                    queryable = queryable.Where(t => t.ApprovalStatus == true);
                else
                    queryable = queryable.Where(t => t.ApprovalStatus != true);
            }
            // Rows already marked as synced are excluded, which is what makes these rows
            // "unsynced".
            queryable = queryable.Where(t => t.CertDataSyncStatus != true);

            // Same half-open ranges as GetCalibrationDataByCondition, but with no ordering here;
            // any other DateType adds no date condition.
            if (DateType == 1)
            {
                queryable = queryable.Where(t => t.CreateDate >= CalDateBegin && t.CreateDate < CalDateEnd);
            }
            else if (DateType == 2)
            {
                queryable = queryable.Where(t => t.UpdateDate >= CalDateBegin && t.UpdateDate < CalDateEnd);
            }
            else if (DateType == 3)
            {
                queryable = queryable.Where(t => t.CalDate >= CalDateBegin && t.CalDate < CalDateEnd);
            }
            else if (DateType == 4)
            {
                queryable = queryable.Where(t => t.DueDate >= CalDateBegin && t.DueDate < CalDateEnd);
            }

            return queryable;
        }
    }
}
