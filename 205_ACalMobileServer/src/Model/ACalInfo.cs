namespace ACalMobileServer.Model
{
    /// <summary>
    /// The ACal client card of the main window: its licence and version, replaced as a whole on
    /// every refresh.
    /// </summary>
    public class ACalInfo
    {
        /// <summary>
        /// Registered or unregistered (localized).
        /// </summary>
        public string AuthorizationStatus { get; set; }

        public string LicenseNumber { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// The edition (network, professional, standard, offline network; localized).
        /// </summary>
        public string VersionType { get; set; }

        /// <summary>
        /// The client version, e.g. "V3.2.1".
        /// </summary>
        public string VersionNumber { get; set; }
    }
}
