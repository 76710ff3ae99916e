namespace BrasaVo.Common
{
    #region 温度
    /// <summary>
    /// 温度开关 - 类型
    /// </summary>
    public enum TemperatureSwitchType
    {
        /// <summary>
        /// Zero is Dry, so an unset field reads as Dry.
        /// </summary>
        Dry = 0,
        NPN = 1,
        PNP = 2,
        Wet = 3,
    }

    /// <summary>
    /// The codes differ from TaskAccuracyType; for example FullSpan is 3 here but 2 there. Do not
    /// cast between the two enums.
    /// </summary>
    public enum TemperatureTaskAccuracyType
    {
        Unknown = 0,
        /// <summary>
        /// ACal按级别
        /// </summary>
        ACalLevel = 1,
        /// <summary>
        /// 正规按级别
        /// </summary>
        RegularLevel = 2,
        /// <summary>
        /// 满度值
        /// </summary>
        FullSpan = 3,
        /// <summary>
        /// 固定值
        /// </summary>
        FixedValue = 4,
        /// <summary>
        /// 测量范围
        /// </summary>
        Range = 5,
        /// <summary>
        /// 死区
        /// </summary>
        Deadband = 6,

        /// <summary>
        /// 99 matches Custom in TaskAccuracyType.
        /// </summary>
        Custom = 99,
    }

    /// <summary>
    /// 玻璃温度计浸入类型
    /// </summary>
    public enum ThermometerImmersionType
    {
        /// <summary>
        /// 全浸式
        /// </summary>
        FullThermometer = 0,
        /// <summary>
        /// 局浸式
        /// </summary>
        PartialThermometer = 1,
        /// <summary>
        /// 全浸式和局浸式综合
        /// </summary>
        FullThermometerAndPartialCal = 2,
    }

    #endregion
}
