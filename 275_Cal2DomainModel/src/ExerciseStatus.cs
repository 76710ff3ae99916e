namespace Cal2.DomainModel
{
    /// <summary>
    /// 证书状态
    /// </summary>
    public enum ExerciseStatus
    {
        /// <summary>
        /// 未启动
        /// </summary>
        NoStartup = 0,

        /// <summary>
        /// 执行中
        /// </summary>
        Running = 1,

        /// <summary>
        /// 已完成
        /// </summary>
        Finish = 2,
    }
}
