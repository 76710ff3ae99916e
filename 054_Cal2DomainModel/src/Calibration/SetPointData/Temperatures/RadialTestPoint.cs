namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 径向温场均匀性测试点枚举
    /// </summary>
    public enum RadialTestPoint 
    {
        /// <summary>
        /// 参考点-中心
        /// </summary>
        Center = 0,

        /// <summary>
        /// 上
        /// </summary>
        Upper,
        /// <summary>
        /// 右
        /// </summary>
        Right,
        /// <summary>
        /// 下
        /// </summary>
        Lower,
        /// <summary>
        /// 左
        /// </summary>
        Left,

        /// <summary>
        /// Extra points a to h continue the implicit numbering after Left, taking values 5 to 12.
        /// </summary>
        a,
        b,
        c,
        d,
        e,
        f,
        g,
        h
    }
}
