namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// RTD channel settings; fields are protected so subclasses can reach them directly.
    /// </summary>
    public class DIFunctionRTDChannelConfig : DIFunctionTemperatureChannelConfig
    {
        #region Constructor
        public DIFunctionRTDChannelConfig()
        {
            ClassName = "DIFunctionRTDChannelConfig";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Protected, unlike the private wire fields in the thermistor and resistance settings.
        /// </summary>
        protected byte wire;

        /// <summary>
        /// The field name and the property name differ in spelling; both refer to the same flag,
        /// off by default.
        /// </summary>
        protected bool isSqureRooting2Current = false;

        public byte Wire
        {
            get
            {
                return wire;
            }
            set
            {
                wire = value;
            }
        }

        public bool IsSquareRooting2Current
        {
            get
            {
                return isSqureRooting2Current;
            }
            set
            {
                isSqureRooting2Current = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the excitation current is reversed between readings (current
        /// commutation).
        /// </summary>
        public bool IsCurrentCommutation { get; set; }

        /// <summary>
        /// Gets or sets the time between two compensation readings, in milliseconds.
        /// </summary>
        public ushort CompensateInterval { get; set; }
        #endregion
    }
}
