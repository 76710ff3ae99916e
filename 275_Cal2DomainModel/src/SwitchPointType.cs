namespace Cal2.DomainModel
{
    /// <summary>
    /// The values start at 1, so 0 is undefined.
    /// </summary>
    public enum SwitchPointType
    {
        /// <summary>
        ///     高限
        /// </summary>
        High = 1,

        /// <summary>
        ///     低限
        /// </summary>
        Low = 2
    }
}
