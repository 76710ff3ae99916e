/*
 * Searches and updates calibration data rows through a Cal2Context that each method creates and
 * disposes within its own call. UpdateDataSyncStatus looks up rows by one of three identifier
 * columns, marks them as uploaded and synced with a shared timestamp, and saves them in one
 * SaveChanges call. QueryCount and Query take the same filter parameters, and Query also takes a
 * paging configuration. QueryCount builds its filter chain inline and returns only a count. Query
 * hands filtering and paging to GetCalibrationDatasByCondition and turns each returned row into a
 * CalibrationRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System.Collections;


namespace Cal2.DataAccess.DataClass
{
    public partial class CalibrationDataDAO
    {
        /// <summary>
        /// idType chooses which column is matched against each id: 0 matches DataID, 1 matches
        /// DataNumber, and 2 matches CertNo. Any other value, or a null or empty idList, changes
        /// nothing. The method still calls SaveChanges, which then most likely reports false.
        /// updatedItems holds the entities the context tracked, and an id that appears twice in
        /// idList adds its matches again.
        /// </summary>
        public static bool UpdateDataSyncStatus(List<string> idList, int idType, out List<CalibrationData> updatedItems)
        {

            // The list is created before any early exit, so callers always get a non-null list,
            // even when nothing matched.
            updatedItems = new List<CalibrationData>();
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                if (idList != null && idList.Count > 0)
                {
                    // One timestamp is taken before the loops, so every row updated in this call
                    // gets the same UploadDate.
                    DateTime dt = DateTime.Now;
                    IQueryable<CalibrationData> items;
                    if (idType == 0)//原始记录编号
                    {
                        foreach (string id in idList)
                        {
                            items = context.CalibrationDatas.Where(t => t.DataID == id);
                            foreach (CalibrationData item in items)
                            {
                                bool? status;
                                // The chained assignment sets both UploadStatus and
                                // CertDataSyncStatus to true.
                                item.UploadStatus = status = true;
                                item.CertDataSyncStatus = status;
                                item.UploadDate = dt;
                                updatedItems.Add(item);
                            }
                        }
                    }
                    else if (idType == 1)//数据编号
                    {
                        foreach (string id in idList)
                        {
                            IQueryable<CalibrationData> items2 = context.CalibrationDatas.Where(t => t.DataNumber == id);
                            foreach (CalibrationData item in items2)
                            {
                                bool? status;
                                item.UploadStatus = status = true;
                                item.CertDataSyncStatus = status;
                                item.UploadDate = dt;
                                updatedItems.Add(item);
                            }
                        }
                    }
                    else if (idType == 2)//证书编号
                    {
                        foreach (string id in idList)
                        {
                            IQueryable<CalibrationData> items2 = context.CalibrationDatas.Where(t => t.CertNo == id);
                            foreach (CalibrationData item in items2)
                            {
                                bool? status;
                                item.UploadStatus = status = true;
                                item.CertDataSyncStatus = status;
                                item.UploadDate = dt;
                                updatedItems.Add(item);
                            }
                        }
                    }
                }
                // The result is true only when at least one row was written. If idType is not 0, 1
                // or 2, or no id matched, nothing changed and the result is false.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Each string filter is applied only when it is non-empty, and it matches as a substring
        /// through Contains. Each nullable flag is skipped when null. Filters combine with AND, so
        /// a row must pass every active one to be counted.
        /// </summary>
        public static int QueryCount(IEnumerable<long> uutTypeIDList, string recordNo, string certNo, string orderNo, string uutName,
            string factoryNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, string uutModel,
            int dateType, DateTime begin, DateTime end, bool? auditStatus, bool? approvalStatus,bool? dataSyncStatus, bool? containtNotPassData,bool? certGenerated)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                //start：只显示体系当前支持的模块
                IQueryable<CalibrationData> items = context.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == false);
                // This limits the count to UUT types in the list returned by the helper. A
                // caller-supplied uutTypeIDList can only narrow that set further, never widen it.
                List<int> configList = UUTTypeHelper.GetAllUUTTypeIDList();
                items = items.Where(t => configList.Contains((int)t.UUTTypeID));
                //end

                if (uutTypeIDList != null && uutTypeIDList.Count() != 0)
                {
                    // An empty or null list adds no restriction here, so the count spans every
                    // type allowed above.
                    items = items.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                }
                
                if (!string.IsNullOrEmpty(orderNo))
                {
                    items = items.Where(t => t.OrderNo.Contains(orderNo));
                }
               
                if (!string.IsNullOrEmpty(uutName))
                {
                    items = items.Where(t => t.UUTName.Contains(uutName));
                }

                if (!string.IsNullOrEmpty(factoryNo))
                {
                    items = items.Where(t => t.UUTFactoryNo.Contains(factoryNo));
                }
                
                if (!string.IsNullOrEmpty(recordNo))
                {
                    items = items.Where(t => t.DataNumber.Contains(recordNo));
                }

                if (!string.IsNullOrEmpty(certNo))
                {
                    items = items.Where(t => t.CertNo.Contains(certNo));
                }
                
                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    items = items.Where(t => t.UUTSampleNo.Contains(UUTSampleNo));
                }
                
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    items = items.Where(t => t.ReserveNoOne.Contains(ReserveNoOne));
                }
             
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    items = items.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwo));
                }

                if (!string.IsNullOrEmpty(Operator))
                {
                    items = items.Where(t => t.Operator.Contains(Operator));
                }
                
                if (!string.IsNullOrEmpty(Customer))
                {
                    items = items.Where(t => t.Customer.Contains(Customer));
                }
              
                if (!string.IsNullOrEmpty(uutModel))
                {
                    items = items.Where(t => t.UUTModel.Contains(uutModel));
                }

                // dateType chooses the date column for the range, from 1 (CreateDate) through 5
                // (AuditDate). The range is half-open, so with begin = 1 May and end = 2 May, a
                // row stamped 2 May 00:00 is left out. Any other dateType applies no date filter.
                // The ordering has no effect on Count.
                if (dateType == 1)
                {
                    items = items.Where(t => t.CreateDate >= begin && t.CreateDate < end).OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 2)
                {
                    items = items.Where(t => t.UpdateDate >= begin && t.UpdateDate < end).OrderByDescending(t => t.UpdateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 3)
                {
                    items = items.Where(t => t.CalDate >= begin && t.CalDate < end).OrderByDescending(t => t.CalDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 4)
                {
                    items = items.Where(t => t.DueDate >= begin && t.DueDate < end).OrderByDescending(t => t.DueDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 5)
                {
                    items = items.Where(t => t.AuditDate >= begin && t.AuditDate < end).OrderByDescending(t => t.AuditDate).ThenByDescending(t => t.DataNumber);
                }

                // When true, rows whose result is Pass or UnPass are kept. When false, only Pass
                // rows are kept. When null, the result is not filtered, so rows with any other
                // TestResult value are also counted.
                if (containtNotPassData.HasValue == true)
                {
                    if (containtNotPassData.Value == true)
                    {
                        items = items.Where(t =>
                            t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID
                            || t.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID);
                    }
                    else
                    {
                        items = items.Where(t =>
                            t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID);
                    }
                }

                // The false branch uses != true, so rows whose CertGenerated is null count as "not
                // generated" along with false ones.
                if (certGenerated.HasValue == true)
                {
                    if (certGenerated.Value == true)
                    {
                        items = items.Where(t => t.CertGenerated == true);
                    }
                    else
                    {
                        items = items.Where(t => t.CertGenerated != true);
                    }
                }

                // Like the certificate flag, false selects both false and null AuditStatus values.
                if (auditStatus.HasValue == true)
                {
                    if (auditStatus.Value == true)
                    {
                        items = items.Where(t => t.AuditStatus == true);
                    }
                    else
                    {
                        items = items.Where(t => t.AuditStatus != true);
                    }
                }

                // Like the other flags, false selects both false and null ApprovalStatus values.
                if (approvalStatus.HasValue == true)
                {
                    if (approvalStatus.Value == true)
                    {
                        items = items.Where(t => t.ApprovalStatus == true);
                    }
                    else
                    {
                        items = items.Where(t => t.ApprovalStatus != true);
                    }
                }

                // true selects rows marked by UpdateDataSyncStatus. false selects all rows not yet
                // marked, whether their value is false or null.
                if (dataSyncStatus.HasValue == true)
                {
                    if (dataSyncStatus.Value == true)
                    {
                        items = items.Where(t => t.CertDataSyncStatus == true);
                    }
                    else
                    {
                        items = items.Where(t => t.CertDataSyncStatus != true);
                    }
                }

                // Count runs the built query inside the using block, before the context is
                // disposed.
                return items.Count();
            }
        }

        /// <summary>
        /// Unlike QueryCount, this method does not build its filters itself. It passes them to
        /// GetCalibrationDatasByCondition, together with pagingConfig and extra arguments fixed as
        /// empty strings.
        /// </summary>
        public static IEnumerable<CalibrationRecord> Query(PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList, string recordNo, string certNo, string orderNo, string uutName,
            string factoryNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, string uutModel,
            int dateType, DateTime begin, DateTime end, bool? auditStatus, bool? approvalStatus,bool? dataSyncStatus,bool? containtNotPassData, bool? certGenerated)
        {
            // A null or empty type list is replaced by the full list from the helper, widened from
            // int to long. The helper is therefore queried on every call made without explicit
            // types.
            if (uutTypeIDList == null || uutTypeIDList.Count() == 0)
            {
                uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList().Select(i => (long)i);
            }
            var calibrationDatas = GetCalibrationDatasByCondition(pagingConfig, uutTypeIDList, recordNo, certNo, orderNo,string.Empty, uutName, factoryNo, UUTSampleNo, ReserveNoOne, ReserveNoTwo, Operator, Customer, uutModel, dateType,
                begin, end, auditStatus, approvalStatus, dataSyncStatus,containtNotPassData, certGenerated, "");

            List<CalibrationRecord> results = new List<CalibrationRecord>();
            // Each returned row becomes exactly one CalibrationRecord, in the order
            // GetCalibrationDatasByCondition yields them.
            foreach (CalibrationData cd in calibrationDatas)
            {
                CalibrationRecord record = CreateCalibrationRecord(cd);
                results.Add(record);
            }
            // The records are collected into a list, so callers receive a fully built list rather
            // than a deferred query.
            return results;
        }

    }
}
