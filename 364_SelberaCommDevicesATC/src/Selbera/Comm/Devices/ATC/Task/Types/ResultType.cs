namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The kind of a result.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Ampere current.
        /// </summary>
        AmpereCurrent,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Temperature.
        /// </summary>
        Temperature,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// 定义输出信号单一单位.
        /// </summary>
        定义输出信号单一单位,
        /// <summary>
        /// 定义输出信号电压.
        /// </summary>
        定义输出信号电压,
        /// <summary>
        /// 定义输出信号电流.
        /// </summary>
        定义输出信号电流
    }
}
