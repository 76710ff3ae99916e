/*
 * Reference lookup by a list of IDs of one ReferenceIdentityType, without validation.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.References
{
    [DataContract]
    public class ReferenceRequestByID
    {
        [DataMember]
        public ReferenceIdentityType IDType { get; set; }

        [DataMember]
        public List<string> IdList { get; set; }
    }
}
