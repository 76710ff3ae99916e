/*
 * Base switch test item holding set-point error and differential gap results, both
 * TestResultItemWithError and null until assigned.
 */
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;
using Selbera.ACal.Dto.Reports.TestItem;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class TemperatureSwitchTestDataItemBase : TestDataItemBase
    {
        public TestResultItemWithError TestItemOfSetPointError { get; set; }

        public TestResultItemWithError TestItemOfDifferentialGap { get; set; }
    }
}
