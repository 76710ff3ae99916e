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
        Empty = 5,
        ConstantControlling = 6,
        Standby = 7,
        Stop = 8,
        StopControl = 9,
        Running = 10,
        Start = 11,
        FixedPowerOutputControl = 12,
        OverTemperatureControlling = 13,
        OverDifferencePowerOutputControl = 14,
        Cooling = 15,
        InTolerance = 16,
        PumpingPlus = 17,
        PumpingMinus = 18,
        ProgramHold = 19,
        ProgramContinue = 20,
        Stable = 21,
        Stablizing = 22,
        Retry = 23,
        Balanced = 24,
        Keeping = 25,
        Rapid = 26,
        PID = 27,
        CommunicationError = 28,
        ConstantSlewrate = 29,
        Goto = 30,
        PreHeat = 31,
        ControllingMedium = 32,
        ControlSetpointLimit = 33,
        Heating = 34,
        LimitControl = 35,
        ExternalControl = 36,
        FastCooling = 37,
        /// <summary>Same as <see cref="None"/>.</summary>
        Unknown = None,
        /// <summary>Same as <see cref="Measure"/>.</summary>
        Meausure = Measure,
        /// <summary>Same as <see cref="Measure"/>.</summary>
        MeasureTemperature = Measure,
        /// <summary>Same as <see cref="Maintenace"/>.</summary>
        Maintain = Maintenace,
        /// <summary>Same as <see cref="AutoControl"/>.</summary>
        Control = AutoControl,
        /// <summary>Same as <see cref="AutoControl"/>.</summary>
        Controlling = AutoControl,
        /// <summary>Same as <see cref="AutoControl"/>.</summary>
        Temperature = AutoControl,
    }

}
