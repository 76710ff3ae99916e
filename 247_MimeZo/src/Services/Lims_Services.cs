/*
 * Defines the request and result shapes for LIMS service calls. Every result carries a status and
 * a message from a shared base class. The status is one of the fixed LimsResultStatus instances.
 * Result_Lims_GetTaskList can merge several task-list results into one, and can fill its DUT list
 * through a supplied collector.
 */
using MimeZo.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MimeZo.Services
{
    #region Params

    public class Param_Lims_UploadRecords
    {
        public List<ACalJsonRequestItem> ACalRecordMessages { get; set; }

    }

    #endregion Params

    public class QueryPagingInfo
    {
        public long? QueryPageNumber { get; set; }
        public long? ItemsCountPerPage { get; set; }
        public long? ItemsCount { get; set; }
    }

    public class Result_Lims_BaseStatusMessage
    {
        public LimsResultStatus Status { get; set; }
        public string Message { get; set; }
    }

    public class LimsResultStatus
    {
        public static LimsResultStatus Unknown = new LimsResultStatus { Code = "000", Description = "未知" };
        /// <summary>
        /// Code holds the enum member name, not the number, so OK gets Code "OK" and
        /// InternalServerError gets Code "InternalServerError".
        /// </summary>
        public static LimsResultStatus OK = new LimsResultStatus { Code = HttpStatusCode.OK.ToString(), Description = "成功" };
        public static LimsResultStatus InternalServerError = new LimsResultStatus { Code = HttpStatusCode.InternalServerError.ToString(), Description = "失败" };
        public static LimsResultStatus Unauthorized = new LimsResultStatus { Code = HttpStatusCode.Unauthorized.ToString(), Description = "自动授权失败" };


        public string Code { get; set; }
        public string Description { get; set; }
        


        /// <summary>
        /// Outside code cannot create new statuses, so results share the static instances, and
        /// Union's equality test against OK compares references.
        /// </summary>
        private LimsResultStatus() { }
    }


    public class Result_Lims_GetMeteringStandardInstruments : Result_Lims_BaseStatusMessage
    {

        public List<ACalLabDeviceInfo> ACalLabDeviceInfos { get; set; }
        public QueryPagingInfo PagingInfo { get; set; }

    }

    public class Result_Lims_GetMeteringStandards : Result_Lims_BaseStatusMessage
    {
        public List<Cal2.DomainModel.MeasurementStandardInfo> ACalMeasurementStandardInfos { get; set; }
        public QueryPagingInfo PagingInfo { get; set; }
    }


    public class Result_Lims_GetTaskList : Result_Lims_BaseStatusMessage
    {
        /// <summary>
        /// Skips null sources and returns null when none remain. When no source is OK, the first
        /// non-null source is returned as it is. Otherwise a new result takes its status and
        /// message from the first OK source and concatenates the DUTs of all OK sources, e.g. a
        /// failure plus OK sources with 3 and 2 DUTs give OK with 5 DUTs.
        /// </summary>
        public static Result_Lims_GetTaskList Union(IEnumerable<Result_Lims_GetTaskList> sources)
        {
            Result_Lims_GetTaskList result = null;
            var srcList = sources.Where(s => s != null);
            if (srcList.Count() == 0)
            {
                return null;
            }

            var okList = srcList.Where(s => s.Status == LimsResultStatus.OK);
            if (okList.Count() == 0)
            {
                result = srcList.FirstOrDefault();
                return result;
            }

            var forStatus = okList.FirstOrDefault();
            result = new Result_Lims_GetTaskList();
            result.Status = forStatus.Status;
            result.Message = forStatus.Message;
            // A successful source with a null Duts list contributes no DUTs.
            result.Duts = okList.SelectMany(r => r.Duts ?? Enumerable.Empty<DUT>()).ToList();
            // Paging is summed only when the first OK source has PagingInfo; if it has none, the
            // merged result has none, even when later OK sources do.
            if(forStatus.PagingInfo!=null)
            {
                result.PagingInfo = new QueryPagingInfo();
                // Only the item count is carried over; page number and page size stay null. Sum
                // skips null counts, e.g. 10, null and 5 give 15, and a successful source with no
                // PagingInfo object counts as a null count.
                result.PagingInfo.ItemsCount = okList.Sum(r=>r.PagingInfo == null ? null : r.PagingInfo.ItemsCount);
            }
            return result;
        }

        public List<DUT> Duts { get; set; }
        public QueryPagingInfo PagingInfo { get; set; }

        /// <summary>
        /// Replaces any existing Duts with whatever the collector returns for the source.
        /// </summary>
        public void CollectDuts(object source, IDutCollector dutCollector)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            Duts = dutCollector.Collect(source);

        }
    }

    public class Result_Lims_Login : Result_Lims_BaseStatusMessage
    {
        public UserInfo UserInfo { get; set; }
    }

    public class UserInfo
    {
        public string RealName { get; set; }
        public string UserId { get; set; }
    }
}
