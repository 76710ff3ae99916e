namespace Cal2.DataAccess
{
    /// <summary>
    /// The setting types (SystemSet.Type) that the settings are stored under.
    /// </summary>
    public static class CategoryKind
    {
        /// <summary>
        /// The calibration settings.
        /// </summary>
        public const string CalSettingsStr = "CalSettings";
    }
}
