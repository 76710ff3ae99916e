namespace Cal2.MetrologyBase.MeasureValue
{
    /// <summary>
    /// 指示类型
    /// </summary>
    public enum PressureControllerFaultType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// 控制状态错误
        /// </summary>
        CONTROLERR = 2,
        /// <summary>
        /// 压力、真空错误
        /// </summary>
        PRESSUREERR,
        /// <summary>
        /// 系统错误
        /// </summary>
        SYSTEMERR,        
    }
}
