/*
 * Top-level test record for a glass-liquid thermometer under the JJG130_2011 model. It holds three
 * boolean checks plus the indicator item, whose per-set-point final results nest round trips of
 * rising and falling data.
 */
using Selbera.ACal.Dto.Reports.TestItem;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    [TestDataModelLocator(TestDataModel.GlassLiquidThermometerTestData_JJG130_2011)]
    public class GlassLiquidThermometerTestData_JJG130_2011 : TemperatureTestDataBase
    {
        public GlassLiquidThermometerTestData_JJG130_2011()
        {
            // Kept equal to the locator attribute's model value so the instance carries its own
            // tag.
            Type = TestDataModel.GlassLiquidThermometerTestData_JJG130_2011;
        }

        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck { get; set; }

        /// <summary>
        /// 稳定性检查
        /// </summary>
        public TestResultItemWithBool TestItemOfStability { get; set; }

        /// <summary>
        /// 线性检查
        /// </summary>
        public TestResultItemWithBool TestItemOfLinearity { get; set; }

        /// <summary>
        /// 示值检定
        /// </summary>
        public JJG130_2011_IndicatorTestDataItem TestItemOfIndicator { get; set; }
    }
}
