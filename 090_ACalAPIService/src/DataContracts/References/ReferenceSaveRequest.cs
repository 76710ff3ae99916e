/*
 * Reference save request: StandardInstrument records plus the ReferenceIdentityType used to
 * identify them.
 */
using Selbera.ACal.Dto.References;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ACalAPIService.DataContracts.References
{
    [DataContract]
    public class ReferenceSaveRequest
    {
        [DataMember]
        public ReferenceIdentityType IDType { get; set; }

        [DataMember]
        public List<StandardInstrument> Instruments { get; set; }
    }
}
