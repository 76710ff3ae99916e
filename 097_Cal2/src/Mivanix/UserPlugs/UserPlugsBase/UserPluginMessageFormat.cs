namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// How a plugin message is packed; Hybrid is the only format that also carries buffers.
    /// </summary>
    public enum UserPluginMessageFormat
    {
        /// <summary>
        /// Empty message is sent.
        /// </summary>
        None,
        /// <summary>
        /// Only Json message is sent.
        /// </summary>
        Json,
        /// <summary>
        /// Json message and buffers are sent.
        /// Not presently supported in C#.
        /// </summary>
        Hybrid,
    }
}
