namespace ACalMobileServer.Model
{
    /// <summary>
    /// What the database card of the main window shows.
    /// </summary>
    public enum DatabaseConnectionUiState
    {
        Connecting,
        Connected,
        Failed,
    }
}
