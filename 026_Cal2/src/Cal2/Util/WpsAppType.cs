namespace Cal2.Util
{
    /// <summary>
    /// WPS Office application: WPS (writer), ET (spreadsheets), WPP (presentations).
    /// </summary>
    public enum WpsAppType
    {
        WPS,
        ET,
        WPP,
    }
}
