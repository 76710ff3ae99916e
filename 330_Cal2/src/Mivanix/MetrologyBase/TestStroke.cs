namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 动作类型
    /// </summary>
    public enum TestStroke : byte
    {
        /// <summary>
        /// 升压
        /// </summary>
        Asc = 0,
        /// <summary>
        /// 降压
        /// </summary>
        Desc = 1,
        /// <summary>
        /// The name some test data use for Asc.
        /// </summary>
        Up = Asc,
        /// <summary>
        /// The name some test data use for Desc.
        /// </summary>
        Down = Desc,
        /// <summary>Same as <see cref="Asc"/>.</summary>
        CH_UP = Asc,
        /// <summary>Same as <see cref="Asc"/>.</summary>
        Ascending = Asc,
        /// <summary>Same as <see cref="Asc"/>.</summary>
        AscStroke = Asc,
        /// <summary>Same as <see cref="Asc"/>.</summary>
        Pressure = Asc,
    }
}
