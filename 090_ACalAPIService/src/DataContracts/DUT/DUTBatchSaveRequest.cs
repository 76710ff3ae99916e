/*
 * Batch save request that pairs one Instrument with a list of identifiers of a single chosen type.
 * Valid enforces three rules in order: the identifier type is one of five, the list is non-empty,
 * and no value repeats. At the first failed rule it sets message and returns false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DataContracts.DUT
{
    [DataContract]
    public class DUTBatchSaveRequest : IRequest
    {
        [DataMember]
        public DUTIdentityIDType BatchIDType { get; set; }

        [DataMember]
        public List<string> BatchIDList { get; set; }

        [DataMember]
        public Instrument Instrument { get; set; }


        public bool Valid(ref string message)
        {
            // ID and DUTNo are the two DUTIdentityIDType members rejected here.
            if (BatchIDType != DUTIdentityIDType.FactoryNo
                && BatchIDType != DUTIdentityIDType.SampleNo
                && BatchIDType != DUTIdentityIDType.OrderNo
                && BatchIDType != DUTIdentityIDType.ReserveNoOne
                && BatchIDType != DUTIdentityIDType.ReserveNoTwo)
            {
                message = "The 'BatchIDType' parameter is invalid.";
                return false;
            }
            else if (BatchIDList == null || BatchIDList.Count == 0)
            {
                message = "The 'BatchIDList' is null or empty.";
                return false;
            }
            else
            {
                // Grouping by value exposes repeats. For ["A","B","A"], group A has count 2, so
                // match is true. String equality is case-sensitive, so "a" and "A" do not clash.
                bool match = BatchIDList.GroupBy(i => i).Where(id => id.Count() > 1).Count() >= 1;
                if (match)
                {
                    message ="The BatchIDList has duplicates id.";
                    return false;
                }
                return true;
            }
        }
    }
}
