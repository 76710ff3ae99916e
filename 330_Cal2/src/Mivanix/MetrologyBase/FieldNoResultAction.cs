/*
 * Lists what to do with a field when no result is available.
 */
namespace Cal2.MetrologyBase
{
    public enum FieldNoResultAction
    {
        KeepExisting = 0,
        ClearField = 1,
        /// <summary>Same as <see cref="KeepExisting"/>.</summary>
        Ignore = KeepExisting,
    }
}
