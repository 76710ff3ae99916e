namespace MimeZo.Copilot.Adapters
{
    /// <summary>
    /// Converts a platform object into an object of the program.
    /// </summary>
    public interface IEntityConvertAdapter<TSource, TTarget>
    {
        /// <summary>
        /// Fills the target from the source; an adapter may replace the target.
        /// </summary>
        void Convert(TSource source, ref TTarget target);
    }
}
