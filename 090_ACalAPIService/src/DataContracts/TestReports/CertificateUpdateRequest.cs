/*
 * Validates a certificate resubmission. The list must be non-empty, each entry needs an ID, and a
 * filled-in verifier must differ from the auditor.
 */
using System.Collections.Generic;

namespace ACalAPIService.DataContracts.TestReports
{
    /// <summary>
    /// 重新上报证书请求
    /// </summary>
    public class CertificateUpdateRequest : IRequest
    {
        /// <summary>
        /// 证书填写信息
        /// </summary>
        public List<CertificateWriteBackInfo> Certificates { get; set; }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Valid(ref string message)
        {
            if (Certificates == null || Certificates.Count == 0)
            {
                // An empty or missing list fails without adding text to message, as does a missing
                // ID below.
                return false;
            }

            foreach (var cert in Certificates)
            {
                if (string.IsNullOrEmpty(cert.ID))
                    return false;
                // A null or empty verifier skips this check; Equals here is an ordinal,
                // case-sensitive match.
                if (!string.IsNullOrEmpty(cert.Verifier) && cert.Verifier.Equals(cert.Auditor))
                {
                    // Appends to any text the caller already put in message rather than replacing
                    // it.
                    message = message + "The verifier and auditor cannot be the same person!";
                    return false;
                }
            }

            return true;
        }
    }
}
