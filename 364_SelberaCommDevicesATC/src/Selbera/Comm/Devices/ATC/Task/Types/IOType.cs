namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The kind of a signal.
    /// </summary>
    public enum IOType
    {
        /// <summary>
        /// Analog.
        /// </summary>
        Analog,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Digital ampere current.
        /// </summary>
        DigitalAmpereCurrent,
        /// <summary>
        /// Digital voltage.
        /// </summary>
        DigitalVoltage,
        /// <summary>
        /// Electric.
        /// </summary>
        Electric,
        /// <summary>
        /// Electric signal.
        /// </summary>
        ElectricSignal,
        /// <summary>
        /// Linear pt100.
        /// </summary>
        LinearPt100,
        /// <summary>
        /// T sensor.
        /// </summary>
        TSensor,
        /// <summary>
        /// Temperature.
        /// </summary>
        Temperature,
        /// <summary>
        /// 定义输入信号温度.
        /// </summary>
        定义输入信号温度,
        /// <summary>
        /// 定义输出信号电流.
        /// </summary>
        定义输出信号电流
    }
}
