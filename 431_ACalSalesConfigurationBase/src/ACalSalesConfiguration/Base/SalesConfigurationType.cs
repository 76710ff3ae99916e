namespace ACalSalesConfiguration.Base
{
    /// <summary>
    /// The kind of sales limit of a <see cref="SalesConfiguration"/>.
    /// </summary>
    public enum SalesConfigurationType
    {
        /// <summary>
        /// Limited by date (days or payment terms from the start time).
        /// </summary>
        LimitDateTime = 0,
    }
}
