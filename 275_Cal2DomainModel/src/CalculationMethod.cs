namespace Cal2.DomainModel
{
    /// <summary>
    /// Unknown is 0 and is the value of an unset field.
    /// </summary>
    public enum CalculationMethod
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// With Reference
        /// </summary>
        WithReference = 1,

        /// <summary>
        /// Without Reference
        /// </summary>
        WithoutReference = 2,
    }
}
