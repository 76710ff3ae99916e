namespace Cal2.DomainModel
{
    /// <summary>
    /// Valley is 0, so an unset value reads as Valley.
    /// </summary>
    public enum TurningPointType
    {
        /// <summary>
        /// 谷值
        /// </summary>
        Valley = 0,

        /// <summary>
        /// 峰值
        /// </summary>
        Peak = 1,
    }
}
