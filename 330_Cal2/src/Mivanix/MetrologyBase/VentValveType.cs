namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 排气控制阀的类型的分类。集成控制器、压力切换板等设备，中间可能相关的阀是气阀还是液压阀。
    /// </summary>
    public enum VentValveType
    {
        /// <summary>
        /// 不可排气
        /// </summary>
        None,
        /// <summary>
        /// 气阀
        /// </summary>
        Gas,
        /// <summary>
        /// 液压阀
        /// </summary>
        Liquid,
        Internal = 3,
        External = 4,
        valve1 = 5,
        valve2 = 6,
        Up = 7,
    }
}
