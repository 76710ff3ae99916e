namespace Cal2.DomainModel.Calibration.Serialization
{
    /// <summary>
    /// How a member marked with <see cref="DataAugmentingAttribute"/> is laid out in a data table:
    /// a single value or a list of rows.
    /// </summary>
    public enum TableVisualType
    {
        /// <summary>
        /// One value.
        /// </summary>
        Property,
        /// <summary>
        /// A collection, one row per item.
        /// </summary>
        Array
    }
}
