using System;
using System.Collections.Generic;

namespace Cal2.UserPlugs.UserPlugsBase.IPC.ACal
{
    /// <summary>
    /// 根据指定的查询参数查询检定记录的请求。
    /// </summary>
    [Serializable]
    public class ACalRecordQueryRequest
    {
        /// <summary>
        /// 日期类型
        /// </summary>
        public enum QueryDateType
        {
            /// <summary>
            /// 不限日期
            /// </summary>
            None = 0,
            /// <summary>
            /// 创建日期
            /// </summary>
            CreateDate,
            /// <summary>
            /// 更新日期
            /// </summary>
            UpdateDate,
            /// <summary>
            /// 检校日期
            /// </summary>
            CalDate,
            /// <summary>
            /// 到期日期
            /// </summary>
            DueDate
        }
        /// <summary>
        /// 检定记录编号
        /// </summary>
        public string RecordNo { get; set; }
        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public string Customer { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 出厂编号
        /// </summary>
        public string FactoryNo { get; set; }
        /// <summary>
        /// 样品编号
        /// </summary>
        public string SampleNo { get; set; }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 保留编号 1
        /// </summary>
        public string ReserveNoOne { get; set; }
        /// <summary>
        /// 保留编号 2
        /// </summary>
        public string ReserveNoTwo { get; set; }
        /// <summary>
        /// 操作人员
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 安装地点
        /// </summary>
        public string InstallLocation { get; set; }
        /// <summary>
        /// 日期类型
        /// </summary>
        public QueryDateType DateType { get; set; }
        /// <summary>
        /// 日期开始范围
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 日期结束范围
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 包含不合格记录？
        /// </summary>
        public bool? ContainNotPassData { get; set; }
        /// <summary>
        /// 证书已生成？
        /// </summary>
        public bool? CertGenerated { get; set; }
        /// <summary>
        /// 数据已上传？
        /// </summary>
        public bool? DataSyncStatus { get; set; }
        /// <summary>
        /// 已审核？
        /// </summary>
        public bool? AuditStatus { get; set; }
        /// <summary>
        /// 已批准？
        /// </summary>
        public bool? ApprovalStatus { get; set; }
    }
    /// <summary>
    /// 查询【检定记录查询】的响应
    /// </summary>
    [Serializable]
    public class ACalRecordQueryResponse
    {
        /// <summary>
        /// 查询条件
        /// </summary>
        public ACalRecordQueryRequest Request { get; set; }
        /// <summary>
        /// FBDC2记录数据列表
        /// </summary>
        public List<byte[]> RecordTestDataBuildedDataList { get; set; }
    }
}
