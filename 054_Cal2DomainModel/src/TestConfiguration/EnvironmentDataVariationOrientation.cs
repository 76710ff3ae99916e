namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Enumeration represent the orientation of variation.
    /// </summary>
    public enum EnvironmentDataVariationOrientation
    {
        /// <summary>
        /// Unknown or Constant Data.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Ascend.
        /// </summary>
        Ascend = 1,

        /// <summary>
        /// Descend.
        /// </summary>
        Descend = 2
    }
}
