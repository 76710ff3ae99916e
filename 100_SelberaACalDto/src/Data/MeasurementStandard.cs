using System;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 计量器具
    /// </summary>
    public class MeasurementStandard
    {
        /// <summary>
        /// 记录唯一号
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 器具名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 英文名
        /// </summary>
        private string _EnName;
        /// <summary>
        /// This is a plain backing field with no extra logic, so it reads and writes like the
        /// auto-properties around it.
        /// </summary>
        public string EnName
        {
            get { return _EnName; }
            set
            {
                _EnName = value;
            }
        }
        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo { get; set; }
        /// <summary>
        /// 上次证书编号
        /// </summary>
        public string CertNoP { get; set; }
        /// <summary>
        /// 测量范围
        /// </summary>
        public string Range { get; set; }
        /// <summary>
        /// 测量不确定度或准确度等级或仪器最大允许误差
        /// </summary>
        public string Accuracy { get; set; }
        /// <summary>
        /// 检定依据（溯源依据）
        /// </summary>
        public string AssessUnit { get; set; }
        /// <summary>
        /// 被检定依据
        /// </summary>
        public string BeAssessUnit { get; set; }
        /// <summary>
        /// 批准机构
        /// </summary>
        public string ApprovalAuthority { get; set; }
        /// <summary>
        /// 维护部门（检定/校准机构）
        /// </summary>
        public string MaintainDepartment { get; set; }
        /// <summary>
        /// 专业领域
        /// </summary>
        public string ProfessionalField { get; set; }
        /// <summary>
        /// 责任人
        /// </summary>
        public string PersonInCharge { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// 前次到期日期
        /// </summary>
        public DateTime? DueDateP { get; set; }
        /// <summary>
        /// 领用日期
        /// </summary>
        public DateTime? IssueDate { get; set; }
        /// <summary>
        /// 前次检定日期
        /// </summary>
        public DateTime? IssueDateP { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime? UpdateDate { get; set; }
    }
}
