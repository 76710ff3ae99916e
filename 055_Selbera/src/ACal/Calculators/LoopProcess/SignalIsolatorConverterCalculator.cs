using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Data.TestData;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.DynamicTestReports.LoopProcess;
using Selbera.ACal.Dto.Instruments.TempretureInstruments;
using Selbera.ACal.Dto.Reports.Temperatures;
using Selbera.ACal.Dto.Instruments.LoopInstruments;
using Selbera.ACal.Dto.Reports.Loop;

namespace Selbera.ACal.Calculators.LoopProcess
{
    [TestDataCalculator(TestDataModel.SignalIsolatorConverterReport)]
    public partial class SignalIsolatorConverterCalculator : ITestDataCalculator
    {
    }
}
