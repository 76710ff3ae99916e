namespace ACalMobileServer
{
    /// <summary>
    /// The kind of terminal a licence is bound to, as the licence server numbers it (a licence
    /// file carries the number; this server registers itself as 1, see
    /// <see cref="TerminalMac.TerminalType"/>).
    /// </summary>
    public enum LicenseTerminalType : short
    {
    }
}
