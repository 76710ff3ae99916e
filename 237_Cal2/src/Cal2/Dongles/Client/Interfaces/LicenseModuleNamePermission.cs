namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// The licence module IDs that <see cref="LicenseModuleHelper.GetLicenseModulePermission"/> takes
    /// for the screens that ask for a module by name.
    /// </summary>
    public static class LicenseModuleNamePermission
    {
        public const int CalibrationSettings_IntelligentRecognizer = (int)LicenseModuleType.CalibrationSettings_IntelligentRecognizer;
    }
}
