namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// Settings of a channel that measures a transmitter's voltage output (the TAU's secondary box).
    /// </summary>
    public class DIFunctionTransmitterConfig : DIFunctionChannelConfig
    {
        #region Constructor
        public DIFunctionTransmitterConfig()
        {
            ClassName = "DIFunctionTransmitterConfig";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the wiring of the channel, as a raw byte.
        /// </summary>
        public byte Wire { get; set; }
        #endregion
    }
}
