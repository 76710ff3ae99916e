namespace BroadcastLibrary
{
    /// <summary>
    /// What the programs that find each other by UDP broadcast agree on.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Ends each message in a datagram (a datagram may carry several).
        /// </summary>
        public const string BroadcastMsgSplitter = "\n";
    }
}
