namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.Base
{
    /// <summary>
    /// Kind of test; General covers everything that is not a repeatability or uncertainty
    /// measurement.
    /// </summary>
    public enum TemperatureTestType
    {
        General,
        /// <summary>
        /// 重复性测量
        /// </summary>
        Repeatability,
        /// <summary>
        /// 不确定度测量
        /// </summary>
        Uncertainty
    }
}
