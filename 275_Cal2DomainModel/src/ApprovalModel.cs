namespace Cal2.DomainModel
{
    /// <summary>
    /// Default is 0, so an unset value reads as Default.
    /// </summary>
    public enum ApprovalModel
    {
        /// <summary>
        /// 缺省值
        /// </summary>
        Default = 0,

        /// <summary>
        /// 自动审核通过
        /// </summary>
        Auto = 1,

        /// <summary>
        /// 标准审核
        /// </summary>
        Standard = 2,
        /// <summary>Same as <see cref="Default"/>.</summary>
        None = Default,
        /// <summary>Same as <see cref="Standard"/>.</summary>
        OnlyAudit = Standard,
    }
}
