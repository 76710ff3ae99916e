/*
 * Adds a template file ID to the Excel data query request it extends.
 */
using System.Runtime.Serialization;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DataContracts.TestReports
{
    [DataContract]
    public class ReportCustomizeExcelDataQueryRequest : ReportExcelDataQueryRequest
    {
        [DataMember]
        public string TemplateFileID { get; set; }
    }
}
