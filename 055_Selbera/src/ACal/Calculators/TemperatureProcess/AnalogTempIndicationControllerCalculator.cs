using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;


namespace Selbera.ACal.Calculators.TemperatureProcess
{
    [TestDataCalculator(TestDataModel.AnalogueTempIndicationController)]
    public partial class AnalogTempIndicationControllerCalculator : ITestDataCalculator
    {
    }
}
