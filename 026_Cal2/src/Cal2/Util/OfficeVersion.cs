namespace Cal2.Util
{
    /// <summary>
    /// Office version read from an application's "CurVer" ProgID, oldest first.
    /// </summary>
    public enum OfficeVersion
    {
        Unknown,
        Office95,
        Office97,
        Office2000,
        OfficeXP,
        Office2003,
        Office2007,
        Office2010,
        Office2013,
        Office2016,
    }
}
