using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Data.TestData;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.DynamicTestReports.FlowProcess;

namespace Selbera.ACal.Calculators.FlowProcess
{
    [TestDataCalculator(TestDataModel.DeltaPressureFlowmeterReport)]
    public partial class DeltaPressureFlowmeterCalculator : ITestDataCalculator
    {
    }
}
