namespace Cal2.MetrologyBase
{
    /// <summary>
    /// How to treat a field whose new result differs from the stored value.
    /// </summary>
    public enum FieldDifferentResultAction
    {
        Replace = 0,
        Ask = 1,
        /// <summary>A name the callers use; next free value.</summary>
        UseAverage = 2,
    }
}
