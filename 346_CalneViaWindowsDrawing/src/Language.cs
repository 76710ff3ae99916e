namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// The language of the chart's menus; the value is the index of the text in the
    /// '|'-separated menu strings of the resources.
    /// </summary>
    public enum Language
    {
        Chinese = 0,
        English = 1
    }
}
