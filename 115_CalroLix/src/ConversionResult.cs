namespace CalroLix
{
    /// <summary>
    /// The result code of an Office to XPS conversion.
    /// </summary>
    public enum ConversionResult
    {
        /// <summary>
        /// The conversion failed for a reason not otherwise known.
        /// </summary>
        UnexpectedError,
    }
}
