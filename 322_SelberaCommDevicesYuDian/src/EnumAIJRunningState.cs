namespace Selbera.Comm.Devices.YuDian
{
    /// <summary>
    /// Values are the raw register codes written to and read from the run register.
    /// </summary>
    public enum EnumAIJRunningState
    {
        Running = 0,
        Stop = 1,
        Manual = 2,
        /// <summary>Same as <see cref="Running"/>.</summary>
        自动 = Running,
        /// <summary>Same as <see cref="Stop"/>.</summary>
        停止 = Stop,
        /// <summary>Same as <see cref="Manual"/>.</summary>
        手动 = Manual,
        /// <summary>Same as <see cref="Running"/>.</summary>
        Control = Running,
        /// <summary>Same as <see cref="Stop"/>.</summary>
        Measurement = Stop,
        /// <summary>Same as <see cref="Manual"/>.</summary>
        ManualControl = Manual,
    }
}
