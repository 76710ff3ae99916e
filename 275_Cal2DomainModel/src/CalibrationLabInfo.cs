using System;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 校准实验室信息 (one row of the laboratory table, keyed by NewLabID). A deleted lab keeps its
    /// row with IsDelete set; at most one live lab is the default.
    /// </summary>
    [Serializable]
    public class CalibrationLabInfo : ISequencedObject
    {
        /// <summary>
        /// The row's place in a shown list (1, 2, 3, ...), set by the sequencing service; not stored.
        /// </summary>
        [NotMapped]
        public int SequenceNumber { get; set; }

        /// <summary>
        /// 实验室ID
        /// </summary>
        public string NewLabID { get; set; }

        /// <summary>
        /// 实验室名称
        /// </summary>
        public string Name { get; set; }

        public string Address { get; set; }

        public string Contacts { get; set; }

        public string Telephone { get; set; }

        public string ZipCode { get; set; }

        public string Fax { get; set; }

        public string Website { get; set; }

        public string Email { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// 校准地点
        /// </summary>
        public string CalPlace { get; set; }

        /// <summary>
        /// 当地重力加速度
        /// </summary>
        public Nullable<double> GAcceleration { get; set; }

        /// <summary>
        /// 授权证书号
        /// </summary>
        public string GrantCertNo { get; set; }

        /// <summary>
        /// ISO证书号
        /// </summary>
        public string ISOCertNo { get; set; }

        /// <summary>
        /// 实验室认可证书号
        /// </summary>
        public string LabCertNo { get; set; }

        /// <summary>
        /// 是否为默认实验室
        /// </summary>
        public Nullable<bool> IsDefault { get; set; }

        public Nullable<bool> IsDelete { get; set; }

        public byte[] ExtendFields { get; set; }

        public string Operator { get; set; }

        public Nullable<DateTime> CreateDate { get; set; }

        public Nullable<DateTime> UpdateDate { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
