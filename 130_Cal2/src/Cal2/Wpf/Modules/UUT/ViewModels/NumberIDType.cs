namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 编号类型
    /// </summary>
    public enum NumberIDType
    {
        /// <summary>
        /// 生产编号。
        /// </summary>
        FactoryNo,

        /// <summary>
        /// 研制编号。
        /// </summary>
        SampleNo
    }
}
