/*
 * Single report lookup by an ID of a chosen ReportIdentityType, plus a template file ID.
 */
using System.Runtime.Serialization;
using ACalAPIService.DataContracts.DUT;

namespace ACalAPIService.DataContracts.TestReports
{
    public class TestReportSingleIDRequest : IRequest
    {
        [DataMember]
        public ReportIdentityType IDType { get; set; }

        [DataMember]
        public string ID { get; set; }
        public string TemplateFileID { get; set; }
        
        /// <summary>
        /// Only ID is checked. IDType and TemplateFileID are accepted as given, including a null
        /// TemplateFileID.
        /// </summary>
        public bool Valid(ref string message)
        {
            if (string.IsNullOrEmpty(ID))
            {
                message = "The 'ID' is null or empty.";
                return false;
            }
            return true;
        }
    }
}
