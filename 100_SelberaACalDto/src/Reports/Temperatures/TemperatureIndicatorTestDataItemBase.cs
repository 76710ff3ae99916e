/*
 * Base indicator test item holding reading-error, hysteresis-error and data-difference results,
 * each a TestResultItemWithError that starts null.
 */
using Newtonsoft.Json;
using Selbera.ACal.Dto.Reports.TestItem;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class TemperatureIndicatorTestDataItemBase : TestDataItemBase
    {
        public TestResultItemWithError TestItemOfReadingError { get; set; }

        public TestResultItemWithError TestItemOfHysteresisError { get; set; }

        public TestResultItemWithError TestItemOfDataDifference { get; set; }
    }
}
