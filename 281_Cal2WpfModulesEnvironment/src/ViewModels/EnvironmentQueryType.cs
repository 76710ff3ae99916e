namespace Cal2.Wpf.Modules.Environment.ViewModels
{
    /// <summary>
    /// The time range the environment data query shows; the query command takes the value as its
    /// integer text.
    /// </summary>
    public enum EnvironmentQueryType
    {
        Today = 0,
        Week = 1,
        Month = 2,
        PreviousDay = 3,
        NextDay = 4,
    }
}
