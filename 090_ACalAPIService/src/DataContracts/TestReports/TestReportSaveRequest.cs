/*
 * Save request carrying a list of TestReport objects, without validation.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Reports;

namespace ACalAPIService.DataContracts.TestReports
{
    public class TestReportSaveRequest
    {
        public List<TestReport> Reports { get; set; }
    }
}
