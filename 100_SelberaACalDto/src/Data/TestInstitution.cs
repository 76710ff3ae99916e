using System;
using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 检测机构
    /// </summary>
    public class TestInstitution
    {
        /// <summary>
        /// 记录唯一号
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string Contacts { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Telephone { get; set; }
        /// <summary>
        /// 邮编
        /// </summary>
        public string ZipCode { get; set; }
        /// <summary>
        /// 传真
        /// </summary>
        public string Fax { get; set; }
        /// <summary>
        /// 网站
        /// </summary>
        public string Website { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 当地重力加速度
        /// </summary>
        public Nullable<double> GAcceleration { get; set; }
        /// <summary>
        /// 资质证书编号
        /// </summary>
        public string GrantCertNo { get; set; }
        /// <summary>
        /// ISO证书编号
        /// </summary>
        public string ISOCertNo { get; set; }
        /// <summary>
        /// 实验室认可证书编号
        /// </summary>
        public string LabCertNo { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public Nullable<DateTime> CreatedTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? UpdateDate { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }
    }
}
