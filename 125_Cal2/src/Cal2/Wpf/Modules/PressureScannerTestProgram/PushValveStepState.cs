namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// 阀门推动步骤状态
    /// </summary>
    public enum PushValveStepState
    {
        /// <summary>
        /// 未执行
        /// </summary>
        UnExecuted,
        /// <summary>
        /// 执行中
        /// </summary>
        InProgress,
        /// <summary>
        /// 已完成
        /// </summary>
        Completed
    }
}
