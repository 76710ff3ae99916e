using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Data.TestData;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Data.Instruments;
using Selbera.ACal.Dto.Reports.Temperatures;
using Selbera.ACal.Dto.Instruments.TempretureInstruments;
using Selbera.ACal.Dto.Reports.DynamicTestReports.TemperatureProcess;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto;

namespace Selbera.ACal.Calculators.TemperatureProcess
{
    [TestDataCalculator(TestDataModel.ProcessDigitalTempIndicatorReport)]
    public partial class ProcessDigitalTempIndicatorCalculator : ITestDataCalculator
    {
    }
}
