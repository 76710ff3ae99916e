namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// Settings of a resistance thermometer channel on the front terminals (the TAU sends a
    /// standard platinum resistance thermometer through it).
    /// </summary>
    public class DIFunctionFrontRTDChannelConfig : DIFunctionRTDChannelConfig
    {
        #region Constructor
        public DIFunctionFrontRTDChannelConfig()
        {
            ClassName = "DIFunctionFrontRTDChannelConfig";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether the channel measures a standard (super) thermometer.
        /// </summary>
        public bool IsSuperThermometer { get; set; }
        #endregion
    }
}
