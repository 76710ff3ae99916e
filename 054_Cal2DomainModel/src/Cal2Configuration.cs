using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Gives the program-wide calibration options, read from the calibration settings held in
    /// <see cref="GlobalParam"/>.
    /// </summary>
    public class Cal2Configuration
    {
        private static Cal2Configuration _Instance;

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static Cal2Configuration Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new Cal2Configuration(); }
                return _Instance;
            }
        }

        /// <summary>
        /// Whether a digital pressure gauge's stability is measured by the standard test method.
        /// </summary>
        public bool DigitalStablilityIsStandardTestMethod
        {
            get { return GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod; }
        }

        /// <summary>
        /// The digital pressure gauge's option for indications below 0.05 %FS (stability check).
        /// </summary>
        public bool IsCheckStabilityBelowZeroPointZeroFive
        {
            get { return GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive; }
        }
    }
}
