namespace Cal2.Util
{
    /// <summary>
    /// Office application whose version <see cref="OfficeVersionHelper"/> looks up.
    /// </summary>
    public enum OfficeAppType
    {
        Word,
        Excel,
        Outlook,
        Access,
        PowerPoint,
        FrontPage,
    }
}
