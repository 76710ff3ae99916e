namespace Cal2.DomainModel
{
    /// <summary>
    /// HightAndLow is 3, which equals Hight ORed with Low, although the enum is not marked Flags.
    /// </summary>
    public enum SwitchTripType
    {
        /// <summary>
        ///     高限
        /// </summary>
        Hight = 1,

        /// <summary>
        ///     低限
        /// </summary>
        Low = 2,

        /// <summary>
        ///     高低限
        /// </summary>
        HightAndLow = 3
    }
}
