namespace Cal2.Wpf.Business.Resx
{
    /// <summary>
    /// Names of the configuration texts kept with a setting (its ResxName), looked up in the
    /// language packages when the setting is shown.
    /// </summary>
    public static class ConfigurationViewModelResx
    {
        /// <summary>
        /// The text of a calibration parameter set made for offline verification.
        /// </summary>
        public const string OfflineVerification = "OfflineVerification";
    }
}
