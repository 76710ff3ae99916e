/*
 * Test solution template choices with fixed values, from None at 0 to the dew point generator at
 * 6.
 */
namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 测试方案模板选项.
    /// </summary>
    public enum TestSolutionTemplateOptions
    {
        None = 0,
        MultiChannelTemperatureCollector = 1,
        MultiChannelSwitchAndMultimeter = 2,
        ParallelPressureCollector = 3,
        PressureMultiplexSwitchAndMultimeter = 4,
        HumidityGenerator = 5,
        DewpointGenerator = 6
    }
}
