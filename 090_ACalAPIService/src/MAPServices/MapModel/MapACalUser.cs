/*
 * A plain data carrier of auto-properties with no logic. The nullable dates and IsSystemUser can
 * stay null when no value is known. The four IsLoginUser flags are plain bools, so they read false
 * unless something sets them. The password, logo, signature and policy bytes travel in the same
 * object, so whatever fills it decides which of them reach the client.
 */
using System;

namespace ACalAPIService.MAPServices.MapModel
{
    /// <summary>
    /// A user as the MAP apps receive it: the account fields of Cal2.DomainModel.User that the user
    /// list and login replies copy.
    /// </summary>
    public class MapACalUser
    {
        public string UserName { get; set; }

        public string FullName { get; set; }

        public string Gender { get; set; }

        public string Password { get; set; }

        public string Department { get; set; }

        public string Position { get; set; }

        public string JobNumber { get; set; }

        public string Telephone { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public string Remark { get; set; }

        public DateTime? LatestLoginTime { get; set; }

        public bool? IsSystemUser { get; set; }

        public byte[] LogoOriginalData { get; set; }

        public byte[] ESignature { get; set; }

        public string ESignFileFormat { get; set; }

        public string ResxFullName { get; set; }

        public string NewUserID { get; set; }

        /// <summary>
        /// Raw bytes carried as they are; no structure is imposed here.
        /// </summary>
        public byte[] UserPolicyData { get; set; }

        public bool IsLoginUserApprover { get; set; }

        public bool IsLoginUserAuditor { get; set; }

        public bool IsLoginUserAuditRcrd { get; set; }

        public bool IsLoginUserAuditCert { get; set; }
    }
}
