namespace Cal2.Util
{
    /// <summary>
    /// Format that <see cref="SerializerFactory"/> writes and reads a file in.
    /// </summary>
    public enum SerializerType
    {
        XML,
        BINARY,
        SOAP,
    }
}
