namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    public enum MainStepType
    {
        /// <summary>
        /// Values start at 1, so the default value 0 matches none of these steps.
        /// </summary>
        One = 1,//连接
        Two = 2,//置零
        Three = 3,//数据校准
        Four = 4//结果确认
    }
}
