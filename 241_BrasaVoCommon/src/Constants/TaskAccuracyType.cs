namespace BrasaVo.Common.Constants
{
    /// <summary>
    /// 检定精度类型
    /// </summary>
    public enum TaskAccuracyType
    {
        /// <summary>
        /// 未知,兼容之前任务
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 按级精度
        /// </summary>
        Level = 1,

        /// <summary>
        /// 按满度百分比精度
        /// </summary>
        FullSpan = 2,

        /// <summary>
        /// 按ASME精度
        /// </summary>
        ASME = 3,

        /// <summary>
        /// 按照固定值精度
        /// </summary>
        FixedValue = 4,

        /// <summary>
        /// 按检定等级精度
        /// </summary>
        VerificationLevel = 5,

        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 99
    }
}
