using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Temperatures;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Base.Rounds;
namespace Selbera.ACal.Calculators.TemperatureProcess
{
    [TestDataCalculator(TestDataModel.ProcessTemperatureIndicators)]
    public partial class TemperatureIndicatorsCalculator : ITestDataCalculator
    {
    }
}
