using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Temperatures;
namespace Selbera.ACal.Calculators.TemperatureProcess
{
    [TestDataCalculator(TestDataModel.ProcessTemperatureSwitch)]
    public partial class TemperatureSwitchCalculator : ITestDataCalculator        
    {
    }
}
