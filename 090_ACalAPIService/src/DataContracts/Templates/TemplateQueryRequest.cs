/*
 * Template query by DUT type. Valid accepts every request.
 */
using System.Runtime.Serialization;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DataContracts.Templates
{
    [DataContract]
    public class TemplateQueryRequest : IRequest 
    {
        [DataMember]
        public InstrumentType DUTTypeID { get; set; }


        public bool Valid(ref string message)
        {
            return true;
        }
    }
}
