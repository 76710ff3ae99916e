namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度控制状态
    /// </summary>
    public enum ControllingTemperatureState
    {
        /// <summary>
        /// 未知状态
        /// </summary>
        None = -1,
        /// <summary>
        /// 测量状态
        /// </summary>
        Measure = 0,
        /// <summary>
        /// 自动控制状态
        /// </summary>
        AutoControl = 1,
        /// <summary>
        /// 温度半自动控制状态
        /// </summary>
        SemiAutoControl = 2,
        /// <summary>
        /// 温度手动控制状态
        /// </summary>
        Manual = 3,
        /// <summary>
        /// 维护状态，控温模块维护状态，此时只能转到测量态
        /// </summary>
        Maintenace = 4,
    }

}
