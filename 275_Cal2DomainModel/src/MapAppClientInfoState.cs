namespace Cal2.DomainModel
{
    /// <summary>
    /// The underlying type is short. Unknow is 0 and is the unset value.
    /// </summary>
    public enum MapAppClientInfoState : short
    {
        /// <summary>
        /// 未确定的机构
        /// </summary>
        Unknow = 0,

        /// <summary>
        /// 挂起
        /// </summary>
        Pending = 1,

        /// <summary>
        /// 已确定的机构
        /// </summary>
        Enable = 2,

        /// <summary>
        /// 无效的机构
        /// </summary>
        Disable = 3,
    }
}
