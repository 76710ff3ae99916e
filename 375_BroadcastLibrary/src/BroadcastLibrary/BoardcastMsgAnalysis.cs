namespace BroadcastLibrary
{
    /// <summary>
    /// Reads the messages a listener receives.
    /// </summary>
    public static class BoardcastMsgAnalysis
    {
        /// <summary>
        /// The content of one received message: the text without the line breaks and blanks
        /// around it and without a trailing <see cref="Global.BroadcastMsgSplitter"/>.
        /// </summary>
        public static string GetReply(string message)
        {
            if (message == null)
            {
                return string.Empty;
            }
            string text = message.Trim();
            if (text.EndsWith(Global.BroadcastMsgSplitter))
            {
                text = text.Substring(0, text.Length - Global.BroadcastMsgSplitter.Length).Trim();
            }
            return text.Trim('\0');
        }
    }
}
