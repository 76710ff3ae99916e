namespace Cal2.DomainModel
{
    /// <summary>
    /// Unknown is 0 and is the unset value. Multitemplate and Singletemplate are user-defined and
    /// preset choices respectively.
    /// </summary>
    public enum SelectTemplateMode
    {
        /// <summary>
        /// 缺省
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 智能选择
        /// </summary>
        Intelligent = 1,

        /// <summary>
        /// 用户自定
        /// </summary>
        Multitemplate = 2,

        /// <summary>
        /// 预设方案
        /// </summary>
        Singletemplate = 3
    }
}
