namespace Cal2.DomainModel
{
    /// <summary>
    ///     不同量程示值误差的修约
    /// </summary>
    public enum CalculationMethodOfDifferentRanges
    {
        /// <summary>
        ///     未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     小于90%
        /// </summary>
        With90PercentOfRange = 1,

        /// <summary>
        ///     小于100%
        /// </summary>
        With100PercentOfRange = 2,
        /// <summary>
        ///     Combined calculation (the calibration settings, 169, name it; it clears the 90%～100% options); the next free value.
        /// </summary>
        CombineCalculation = 3,
        /// <summary>Same as <see cref="With90PercentOfRange"/>.</summary>
        Method1 = With90PercentOfRange,
    }
}
