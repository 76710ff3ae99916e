namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 集成的排气控制方式
    /// </summary>
    public enum VentControlDevice
    {
        /// <summary>
        /// 不可排气,这个选项视性能点情况（设备支持自动排气、手动排气与否）需可能需要
        /// </summary>
        None,
        /// <summary>
        /// 控制器
        /// </summary>
        Controller,
        /// <summary>
        /// 压力切换板
        /// </summary>
        PressureJunctionBoard,
        /// <summary>Same as <see cref="None"/>.</summary>
        Unknow = None,
        /// <summary>Same as <see cref="None"/>.</summary>
        Sth = None,
        /// <summary>Same as <see cref="Controller"/>.</summary>
        CPS = Controller,
        /// <summary>Same as <see cref="PressureJunctionBoard"/>.</summary>
        JunctionBoard = PressureJunctionBoard,
        V_AUTOMATIC_VALVE = 3,
    }
}
