/*
 * Batch write-back of report details. Valid checks the list, each ID, and that verifier and
 * auditor differ.
 */
using System.Collections.Generic;

namespace ACalAPIService.DataContracts.TestReports
{
    public class RecordUpdateRequest : IRequest
    {
        public List<ReportWriteBackInfo> Reports { get; set; }

        /// <summary>
        /// A null or empty list, or the first report with an empty ID, returns false without
        /// touching message. The verifier rule appends with +=, so any text already in message is
        /// kept.
        /// </summary>
        public bool Valid(ref string message)
        {
            if (Reports == null || Reports.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var i in Reports)
                {
                    if (string.IsNullOrEmpty(i.ID))
                        return false;
                    // A null or empty Verifier skips this check. Equals is case-sensitive, so "A"
                    // and "a" count as different people.
                    if (!string.IsNullOrEmpty(i.Verifier) && i.Verifier.Equals(i.Auditor))
                    {
                        message += "The verifier and auditor cannot be the same person!";
                        return false;
                    }
                }
                return true;
            }
        }
    }

}
