namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The wiring of a resistance thermometer.
    /// </summary>
    public enum Wire
    {
        /// <summary>
        /// Four.
        /// </summary>
        Four,
        /// <summary>
        /// Four wire.
        /// </summary>
        FourWire,
        /// <summary>
        /// Four wire.
        /// </summary>
        Four_wire,
        /// <summary>
        /// Three.
        /// </summary>
        Three,
        /// <summary>
        /// Three wire.
        /// </summary>
        ThreeWire,
        /// <summary>
        /// Three wire.
        /// </summary>
        Three_wire,
        /// <summary>
        /// Two.
        /// </summary>
        Two,
        /// <summary>
        /// Two wire.
        /// </summary>
        TwoWire,
        /// <summary>
        /// Two wire.
        /// </summary>
        Two_wire,
        /// <summary>
        /// Wire3.
        /// </summary>
        Wire3,
        /// <summary>
        /// Wire4.
        /// </summary>
        Wire4
    }
}
