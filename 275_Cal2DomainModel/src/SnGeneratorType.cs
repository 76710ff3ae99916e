namespace Cal2.DomainModel
{
    /// <summary>
    /// 序列号生成器类型
    /// </summary>
    public enum SnGeneratorType
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,

        /// <summary>
        /// 校准记录序列号
        /// </summary>
        CalRecord = 1,
    }
}
