/*
 * Common base for temperature test items; adds nothing to TestItemBase.
 */
using Selbera.ACal.Dto.Reports.TestItem;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class TestDataItemBase : TestItemBase
    {
    }
}
