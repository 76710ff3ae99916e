using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ACalAPIService.DataContracts.DUT;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DataContracts.TestReports
{
    /// <summary>
    /// 测量报告查询请求对象
    /// </summary>
    [DataContract]
    public class TestReportQueryRequest : IPaging, IRequest
    {
        /// <summary>
        /// 设备类型ID列表
        /// </summary>
        [DataMember]
        public List<Selbera.ACal.Dto.Instruments.InstrumentType> DUTTypeIDList { get; set; }

        /// <summary>
        /// 记录编号
        /// </summary>
        [DataMember]
        public string RecordNo { get; set; }

        /// <summary>
        /// 证书编号
        /// </summary>
        [DataMember]
        public string CertNo { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        [DataMember]
        public string Customer { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        [DataMember]
        public string Model { get; set; }

        /// <summary>
        /// 出厂编号
        /// </summary>
        [DataMember]
        public string FactoryNo { get; set; }

        /// <summary>
        /// 样品编号
        /// </summary>
        [DataMember]
        public string SampleNo { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        [DataMember]
        public string OrderNo { get; set; }

        /// <summary>
        /// 保留字段1
        /// </summary>
        [DataMember]
        public string ReserveNoOne { get; set; }
        /// <summary>
        /// 保留字段2
        /// </summary>
        [DataMember]
        public string ReserveNoTwo { get; set; }

        /// <summary>
        /// 校准人
        /// </summary>
        [DataMember]
        public string Operator { get; set; }

        /// <summary>
        /// 安装位置
        /// </summary>
        [DataMember]
        public string InstallLocation { get; set; }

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
        /// 是否包含不合格数据
        /// </summary>
        [DataMember]
        public bool? ContainNotPassData { get; set; }

        /// <summary>
        /// 证书生成状态
        /// </summary>
        [DataMember]
        public bool? CertGenerated { get; set; }

        /// <summary>
        /// 数据上报状态
        /// </summary>
        [DataMember]
        public bool? DataSyncStatus { get; set; }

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

        /// <summary>
        /// Only the date pair is validated. The text filters, status flags and paging pass as
        /// given, so an empty request with DateType.None is accepted.
        /// </summary>
        public bool Valid(ref string message)
        {
            // Dates are required only when a date type is chosen. With DateType.None, StartDate
            // and EndDate are not checked at all.
            if (this.DateType != DateType.None)
            {
                // An unsent date keeps default(DateTime), which counts as missing, so a real
                // DateTime.MinValue is rejected as well. A StartDate later than EndDate is not
                // caught here.
                if (this.StartDate == default || this.EndDate == default)
                {
                    // The same message covers either date, so the caller cannot tell which one was
                    // missing.
                    message = "The 'StartDate' or 'EndDate' is null or empty.";
                    return false;
                }
            }
            return true;
        }


    }

}
