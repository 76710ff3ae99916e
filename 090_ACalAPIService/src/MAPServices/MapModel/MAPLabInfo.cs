/*
 * A plain data carrier made only of auto-properties, with no logic. The nullable value types
 * (GAcceleration, IsDefault and both dates) can stay null when the source has no value. All other
 * fields are strings except ExtendFields, which carries raw bytes.
 */
using System;

namespace ACalAPIService.MAPServices.MapModel
{
    /// <summary>
    /// A laboratory as the MAP apps receive it: the fields of a CalibrationLabInfo that the
    /// laboratory reply copies.
    /// </summary>
    public class MAPLabInfo
    {
        public string NewLabID { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Contacts { get; set; }

        public string Telephone { get; set; }

        public string ZipCode { get; set; }

        public string Fax { get; set; }

        public string Website { get; set; }

        public string Email { get; set; }

        public string Remark { get; set; }

        public string CalPlace { get; set; }

        public double? GAcceleration { get; set; }

        public string GrantCertNo { get; set; }

        public string ISOCertNo { get; set; }

        public string LabCertNo { get; set; }

        public bool? IsDefault { get; set; }

        public string Operator { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// Raw bytes passed through as they are; this class gives them no structure.
        /// </summary>
        public byte[] ExtendFields { get; set; }
    }
}
