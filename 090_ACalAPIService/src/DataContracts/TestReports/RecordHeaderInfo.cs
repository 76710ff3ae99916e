using System;

namespace ACalAPIService.DataContracts.TestReports
{
    /// <summary>
    /// 记录头部信息
    /// </summary>
    public class RecordHeaderInfo
    {
        /// <summary>
        /// 全局唯一标识
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// 记录编号
        /// </summary>
        public string RecordNo { get; set; }

        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo { get; set; }

        /// <summary>
        /// 被试设备ID
        /// </summary>
        public string UUTID { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public string Customer { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 型号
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
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 保留字段1
        /// </summary>
        public string ReserveNoOne { get; set; }

        /// <summary>
        /// 保留字段2
        /// </summary>
        public string ReserveNoTwo { get; set; }

        /// <summary>
        /// 安装位置
        /// </summary>
        public string InstallLocation { get; set; }

        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime CalibrationDate { get; set; }

        /// <summary>
        /// 截止日期
        /// </summary>
        public DateTime? DueDate { get; set; }
    }
}
