namespace Cal2.DomainModel.Conditions
{
    /// <summary>
    /// 查询条件:方案类型
    /// </summary>
    public enum CalSolutionType
    {
        /// <summary>
        /// 所有的方案
        /// </summary>
        AllType = 0,

        /// <summary>
        /// 用户自定义方案
        /// </summary>
        UserType = 1,

        /// <summary>
        /// 预设方案
        /// </summary>
        PresetType = 2
    }
}
