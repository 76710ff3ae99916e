using Selbera.ACal.Dto.Base.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Calculators.LoopProcess
{
    [TestDataCalculator(TestDataModel.LimitSwitchesAlarm)]
    public partial class LimitSwitchesAlarmCalculator : ITestDataCalculator
    {
    }
}
