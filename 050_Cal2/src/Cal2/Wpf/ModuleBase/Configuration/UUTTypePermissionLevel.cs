namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// Areas a UUT type permission can cover; All is the default value.
    /// </summary>
    public enum UUTTypePermissionLevel
    {
        All,
        Calibration,
        DataManagement,
        TaskManagement,
        UUTManagement,
        ACalStandaloneAndOnlineNotOnlySinTranCal
    }
}
