/*
 * Download request that lists DUT IDs and app IDs as two separate string lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.References
{
    [DataContract]
    public class DUTDownloadModel
    {
        [DataMember]
        public List<string> DUTIds { get; set; }
        [DataMember]
        public List<string> AppIds { get; set; }
    }
}
