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
        ACalStandaloneAndOnlineNotOnlySinTranCal,
        /// <summary>The level the send-DUT-to-calibrator list asks for; a member of its own, next value.</summary>
        Enable,
        /// <summary>The level the new-reminder dialog's UUT type tree asks for (no filter by area); a member of its own, next value.</summary>
        Edit,
        /// <summary>The level the UUT search's type tree asks for (conditional view access; no filter by area); a member of its own, next value.</summary>
        UUTTypeViewAccessConditional,
        /// <summary>The level the data sync tool's UUT type tree asks for; a member of its own, next value.</summary>
        PermissionNode,
        /// <summary>The level the certificate list's UUT type trees ask for (the types the user may read); a member of its own, next value.</summary>
        ReadAllowed,
        /// <summary>The level the certificates-to-upload list's UUT type tree asks for; a member of its own, next value.</summary>
        Hard,
        /// <summary>The level the data center's UUT type tree asks for; a member of its own, next value.</summary>
        Module,
        /// <summary>The level the audit list's UUT type tree asks for; a member of its own, next value.</summary>
        Solution,
        /// <summary>The level the records-to-upload list's and the test center's UUT type trees ask for; a member of its own, next value.</summary>
        Test,
        /// <summary>The level the calibrator task management's UUT type tree asks for; a member of its own, next value.</summary>
        Write
    }
}
