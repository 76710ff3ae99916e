/*
 * Top-level test record for a bimetal thermometer under the JJF1908_2021 model, grouping the
 * appearance, insulation, indicator, angular-adjustment and switch items. The indicator item nests
 * per-set-point final results, and the switch item nests switch set-point data. Each item property
 * starts null.
 */
using Selbera.ACal.Dto.Reports.TestItem;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    [TestDataModelLocator(TestDataModel.BimetallicThermometersTestData_JJF1908_2021)]
    public class BimetalThermometerTestData_JJF1908_2021 : TemperatureTestDataBase
    {
        public BimetalThermometerTestData_JJF1908_2021()
        {
            // Matches the value in the TestDataModelLocator attribute, so a new instance carries
            // the same model tag the attribute declares; the two must change together.
            Type = TestDataModel.BimetallicThermometersTestData_JJF1908_2021;
        }

        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck { get; set; }
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance { get; set; }
        /// <summary>
        /// 示值检定
        /// </summary>
        public JJF1908_2021_IndicatorTestDataItem TestItemOfIndicator { get; set; }
        /// <summary>
        /// 角度调修装置平稳性
        /// </summary>
        public JJF1908_2021_AngularAdjustmentTestDataItem TestItemOfAngularAdjustmentError { get; set; }

        /// <summary>
        /// 动作温度
        /// </summary>
        public JJF1908_2021_SwitchTestDataItem TestItemOfSwitch { get; set; }
    }
}
