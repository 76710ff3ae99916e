/*
 * Carries the filters and paging for listing reports by instrument type, date range, and review or
 * approval flags. Valid requires a date range whenever a date type is chosen. The audit and
 * approval flags are nullable, so each can be left unset.
 */
using System;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.TestReports
{
    /// <summary>
    /// 获取数据上报列表
    /// </summary>
    [DataContract]
    public class GetUnsyncReportListRequest : IPaging, IRequest
    {
        /// <summary>
        /// 设备类型ID列表
        /// </summary>
        [DataMember]
        public Selbera.ACal.Dto.Instruments.InstrumentType DUTTypeID { get; set; }

        /// <summary>
        /// 时间类型：0 报告创建日期，1 计划日期 2 制定时间
        /// </summary>
        [DataMember]
        public DateType DateType { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 报告审核状态
        /// </summary>
        [DataMember]
        public bool? AuditStatus { get; set; }

        /// <summary>
        /// 报告批准状态 
        /// </summary>
        [DataMember]
        public bool? ApprovalStatus { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }

        public bool Valid(ref string message)
        {
            // Dates are required only when a date type other than None is chosen; with None, any
            // StartDate and EndDate pass.
            if (DateType != DateType.None)
            {
                // A DateTime that was never assigned equals default (DateTime.MinValue), which is
                // how a missing bound is detected; the order of the two dates is not compared.
                if (this.StartDate == default || this.EndDate == default)
                {
                    message = "The 'StartDate' or 'EndDate' is null or empty.";
                    return false;
                }
            }
            return true;
        }

    }

}
