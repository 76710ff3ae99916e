using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Calculators.FlowProcess
{
    [TestDataCalculator(TestDataModel.FlowVolumeTotalizer)]
    public partial class FlowVolumeTotalizerCalculator : ITestDataCalculator
    {
    }
}
