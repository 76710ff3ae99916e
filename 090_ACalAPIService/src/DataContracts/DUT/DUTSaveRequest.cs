/*
 * Save request pairing a list of Instruments with the DUTIdentityIDType that identifies them. It
 * has no Valid method.
 */
using Selbera.ACal.Dto.Instruments;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ACalAPIService.DataContracts.DUT
{
    [DataContract]
    public class DUTSaveRequest
    {
        [DataMember]
        public DUTIdentityIDType IDType { get; set; }

        [DataMember]
        public List<Instrument> Instruments { get; set; }
    }
}
