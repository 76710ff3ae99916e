namespace Cal2.Device.Base.TempFieldTestDevice
{
    /// <summary>
    /// Scan request settings for a DAQ. A new instance defaults to Count 0 and NPLC 100.
    /// </summary>
    public class DAQScanConfig
    {
        public int Count { get { return _Count; } set { _Count = value; } }
        /// <summary>
        /// Powerline Cycle aperture - Aperture measurement time in
        /// number of power line cycles (PLCs)
        /// </summary>
        public int NPLC { get { return _NPLC; } set { _NPLC = value; } }
        private int _Count = 0;
        private int _NPLC = 100;
        public DAQScanConfig()
        {
        }
        /// <summary>
        /// Both values are stored as given, with no range check.
        /// </summary>
        public DAQScanConfig(int count ,int nplc)
        {
            Count = count;
            NPLC = nplc;
        }

       
    }
}
