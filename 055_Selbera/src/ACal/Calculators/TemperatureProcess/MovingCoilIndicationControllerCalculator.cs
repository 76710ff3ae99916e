using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Data.TestData;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.DynamicTestReports.TemperatureProcess;
namespace Selbera.ACal.Calculators.TemperatureProcess
{
    [TestDataCalculator(TestDataModel.MovingCoilIndicationControllerReport)]
    public partial class MovingCoilIndicationControllerCalculator : ITestDataCalculator
    {
    }
}
