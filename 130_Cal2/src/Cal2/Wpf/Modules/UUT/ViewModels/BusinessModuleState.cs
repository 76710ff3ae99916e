namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 项目操作类型
    /// </summary>
    public enum ItemOperationType
    {
        /// <summary>
        /// 为空
        /// </summary>
        None,
        /// <summary>
        /// 选择
        /// </summary>
        Select,
        /// <summary>
        /// 新建
        /// </summary>
        Create,
        /// <summary>
        /// 编辑
        /// </summary>
        Edit,
        /// <summary>
        /// 编辑Profile
        /// </summary>
        EditProfile
    }

    /// <summary>
    /// 业务模块类型
    /// </summary>
    public enum BusinessModuleType
    {
        /// <summary>
        /// 为空
        /// </summary>
        None,
        /// <summary>
        /// 单台DUT
        /// </summary>
        OneDut,
        /// <summary>
        /// 多台DUT
        /// </summary>
        BatchDut
    }
}
