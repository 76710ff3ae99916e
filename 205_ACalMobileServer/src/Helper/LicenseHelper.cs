namespace ACalMobileServer.Helper
{
    /// <summary>
    /// The licence of this server's terminal.
    /// </summary>
    public static class LicenseHelper
    {
        /// <summary>
        /// Asks the licence server to bind the terminal's licence to the given server numbers (comma
        /// separated, as the licence's fourth machine identifier); a number is added or deleted only
        /// when this succeeds. No licence server takes this request here: it is refused (false).
        /// </summary>
        public static bool UpdateLicenseTerminal(string serverNumbers)
        {
            Cal2Logger.Instance.Warn("UpdateLicenseTerminal refused: the licence server did not accept the server numbers " + serverNumbers + ".");
            return false;
        }
    }
}
