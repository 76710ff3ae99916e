/*
 * Searches stored calibration records for a paged list. Both public queries start from records
 * that are neither deleted nor certificate data and keep only UUT types allowed by UUTTypeHelper.
 * They then narrow the query, page it with TurnToPage, and number the page rows with SetSequence.
 * QueryTaskDatasByRecordNo first calls GetCalibrationDataByRecordNo, which uses its own context,
 * to find the record whose CalTaskID selects the rest of its task.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DataAccess.DataClass
{
    public partial class CalibrationDataDAO
    {
        /// <summary>
        /// Every filter is optional, and the ones that apply must all hold. A null or empty string,
        /// a null or empty type list, a null flag, or a dateType outside 1 to 5 leaves that
        /// condition out. String filters match by substring, so orderNo "12" keeps "A-123".
        /// </summary>
        public static IEnumerable<CalibrationData> QueryData(PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList, string recordNo, string certNo, string orderNo, string uutName, string factoryNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Operator, string Customer, string uutModel, int dateType, DateTime begin, DateTime end, bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus, bool? containtNotPassData, bool? certGenerated)
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                // The query is only composed here. Nothing is fetched until ToList below, so each
                // Where added afterwards narrows this same query.
                var qData = context.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == false);

                //用户组权限控制
                var uutTypes = UUTTypeHelper.GetAllUUTTypeIDList();
                // UUTTypeID is cast to int to compare with the permitted list. A record whose type
                // is outside that list never appears, whatever the other filters say.
                qData = qData.Where(t => uutTypes.Contains((int)t.UUTTypeID));

                // The caller's list can only narrow the permitted types further. An empty list
                // means no extra restriction, not zero rows.
                if (uutTypeIDList != null && uutTypeIDList.Count() != 0)
                {
                    qData = qData.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                }
                if (!string.IsNullOrEmpty(orderNo))
                {
                    qData = qData.Where(t => t.OrderNo.Contains(orderNo));
                }

                if (containtNotPassData != null)
                {
                    // true keeps passed and failed results, and false keeps only passed ones. null
                    // applies no TestResult filter, so records with any other status show as well.
                    if (containtNotPassData.Value)
                    {
                        qData = qData.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID || t.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID);
                    }
                    else
                    {
                        qData = qData.Where(t => t.TestResult == CalibrationRecordTestItemStatus.Pass.StatusID);
                    }
                }

                // Here and in the three status flags below, false also matches null, so a record
                // whose flag was never set counts as not done.
                if (certGenerated != null)
                {
                    if (certGenerated.Value)
                        qData = qData.Where(t => t.CertGenerated == true);
                    else
                        qData = qData.Where(t => t.CertGenerated == false || t.CertGenerated == null);
                }

                if (!string.IsNullOrEmpty(uutName))
                {
                    qData = qData.Where(t => t.UUTName.Contains(uutName));
                }

                if (!string.IsNullOrEmpty(factoryNo))
                {
                    qData = qData.Where(t => t.UUTFactoryNo.Contains(factoryNo));
                }

                if (!string.IsNullOrEmpty(recordNo))
                {
                    qData = qData.Where(t => t.DataNumber.Contains(recordNo));
                }

                if (!string.IsNullOrEmpty(certNo))
                {
                    qData = qData.Where(t => t.CertNo.Contains(certNo));
                }

                if (!string.IsNullOrEmpty(UUTSampleNo))
                {
                    qData = qData.Where(t => t.UUTSampleNo.Contains(UUTSampleNo));
                }
                if (!string.IsNullOrEmpty(ReserveNoOne))
                {
                    qData = qData.Where(t => t.ReserveNoOne.Contains(ReserveNoOne));
                }
                if (!string.IsNullOrEmpty(ReserveNoTwo))
                {
                    qData = qData.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwo));
                }
                if (!string.IsNullOrEmpty(Operator))
                {
                    qData = qData.Where(t => t.Operator.Contains(Operator));
                }
                if (!string.IsNullOrEmpty(Customer))
                {
                    qData = qData.Where(t => t.Customer.Contains(Customer));
                }
                if (!string.IsNullOrEmpty(uutModel))
                {
                    qData = qData.Where(t => t.UUTModel.Contains(uutModel));
                }

                // dateType picks the column for the half-open range [begin, end): 1 create, 2
                // update, 3 calibration, 4 due, 5 audit. With begin at midnight of one day and end
                // at midnight of the next, exactly that day is kept.
                if (dateType == 1)
                {
                    qData = qData.Where(t => t.CreateDate >= begin && t.CreateDate < end).OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 2)
                {
                    qData = qData.Where(t => t.UpdateDate >= begin && t.UpdateDate < end).OrderByDescending(t => t.UpdateDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 3)
                {
                    qData = qData.Where(t => t.CalDate >= begin && t.CalDate < end).OrderByDescending(t => t.CalDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 4)
                {
                    qData = qData.Where(t => t.DueDate >= begin && t.DueDate < end).OrderByDescending(t => t.DueDate).ThenByDescending(t => t.DataNumber);
                }
                else if (dateType == 5)
                {
                    qData = qData.Where(t => t.AuditDate >= begin && t.AuditDate < end).OrderByDescending(t => t.AuditDate).ThenByDescending(t => t.DataNumber);
                }

                if (auditStatus != null)
                {
                    if (auditStatus.Value)
                        qData = qData.Where(t => t.AuditStatus == true);
                    else
                        qData = qData.Where(t => t.AuditStatus == false || t.AuditStatus == null);
                }

                if (approvalStatus != null)
                {
                    if (approvalStatus.Value)
                        qData = qData.Where(t => t.ApprovalStatus == true);
                    else
                        qData = qData.Where(t => t.ApprovalStatus == false || t.ApprovalStatus == null);
                }

                if (dataSyncStatus != null)
                {
                    if (dataSyncStatus.Value)
                        qData = qData.Where(t => t.CertDataSyncStatus == true);
                    else
                        qData = qData.Where(t => t.CertDataSyncStatus == false || t.CertDataSyncStatus == null);
                }

                // This ordering is applied last, so it decides the page order whichever dateType
                // was used. Newest CreateDate comes first, with DataNumber breaking ties. A fixed
                // order keeps TurnToPage's skipping consistent from page to page.
                qData = qData.OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);

                var datas = qData.TurnToPage(pagingConfig).ToList();

                // Row numbers continue across pages: with SkipCount 20, the first row of this page
                // gets 21. Without paging, null is passed as the start.
                var skipCount = pagingConfig == null ? null : (int?)pagingConfig.SkipCount + 1;
                datas.SetSequence(skipCount, 1);

                // The context's Local collection, which holds the entities this context tracks, is
                // returned rather than datas.
                return context.CalibrationDatas.Local;
            }
        }

        /// <summary>
        /// An unknown recordNo gives an empty list. A record without CalTaskID comes back alone,
        /// unpaged and unnumbered. Otherwise every permitted record of that task is queried, paged
        /// and numbered as in QueryData.
        /// </summary>
        public static IEnumerable<CalibrationData> QueryTaskDatasByRecordNo(PagingConfig pagingConfig, string recordNo)
        {
            CalibrationData qCalData = GetCalibrationDataByRecordNo(recordNo);
            if (qCalData == null)
                return new List<CalibrationData>();

            if (string.IsNullOrEmpty(qCalData.CalTaskID))
                return new List<CalibrationData>() { qCalData };
            using (var context = Cal2Context.CreateInstance(false))
            {
                  var qData = context.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == false);
                  //用户组权限控制
                  var uutTypes = UUTTypeHelper.GetAllUUTTypeIDList();
                  qData = qData.Where(t => uutTypes.Contains((int)t.UUTTypeID));
                  // qCalData was loaded by a context that has already been disposed, and only its
                  // CalTaskID value is used here.
                  qData = qData.Where(t => t.CalTaskID.Equals(qCalData.CalTaskID));
                  qData = qData.OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.DataNumber);

                var datas = qData.TurnToPage(pagingConfig).ToList();

                var skipCount = pagingConfig == null ? null : (int?)pagingConfig.SkipCount + 1;
                datas.SetSequence(skipCount, 1);

                return context.CalibrationDatas.Local;
            }
        }

        /// <summary>
        /// DataNumber is matched by substring, so several records can qualify, and the one with the
        /// latest UpdateDate wins. For example, "005" matches both "R-005" and "R-0051". null means
        /// nothing matched.
        /// </summary>
        private static CalibrationData GetCalibrationDataByRecordNo(string recordNo)
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                var qData = context.CalibrationDatas.Where(t => t.IsDelete == false && t.IsCertificateData == false && t.DataNumber.Contains(recordNo));
                return qData.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
            }
        }

    }
}
