/*
 * Lookup by a list of identifiers of one DUTIdentityIDType. Valid rejects a null or empty list but
 * accepts any IDType. It does not inspect the entries, so blank or repeated IDs pass.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.DUT
{
    [DataContract]
    public class DUTRequestByID : IRequest
    {
        [DataMember]
        public DUTIdentityIDType IDType { get; set; }

        [DataMember]
        public List<string> IDList { get; set; }


        public bool Valid(ref string message)
        {
            if (IDList == null || IDList.Count == 0)
            {
                message = "The 'IDList' is null or empty.";
                return false;
            }
            return true;
        }
    }
}
