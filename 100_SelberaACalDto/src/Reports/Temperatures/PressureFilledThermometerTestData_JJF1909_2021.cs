/*
 * Top-level test record for a pressure-filled thermometer under the JJF1909_2021 model, with
 * appearance, insulation, indicator and switch items; unlike the bimetal record, it has no
 * angular-adjustment item.
 */
using Selbera.ACal.Dto.Reports.TestItem;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    [TestDataModelLocator(TestDataModel.PressureFilledThermometerTestData_JJF1909_2021)]
    public class PressureFilledThermometerTestData_JJF1909_2021 : TemperatureTestDataBase
    {
        public PressureFilledThermometerTestData_JJF1909_2021()
        {
            // Sets the same TestDataModel value that the locator attribute names, keeping a fresh
            // instance's tag in step with it.
            Type = TestDataModel.PressureFilledThermometerTestData_JJF1909_2021;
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
        public JJF1909_2021_IndicatorTestDataItem TestItemOfIndicator { get; set; }

        /// <summary>
        /// 动作温度
        /// </summary>
        public JJF1909_2021_SwitchTestDataItem TestItemOfSwitch { get; set; }
    }
}
