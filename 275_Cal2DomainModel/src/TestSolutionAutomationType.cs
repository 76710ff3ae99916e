namespace Cal2.DomainModel
{
    public enum TestSolutionAutomationType
    {
        /// <summary>
        /// None is 0 and is the value of an unset field.
        /// </summary>
        None = 0,

        /// <summary>
        ///     全自动
        /// </summary>
        FullyAutomatic = 1,

        /// <summary>
        ///     半自动
        /// </summary>
        SemiAutomatic = 2,

        /// <summary>
        ///     手动
        /// </summary>
        Manual = 3,
        /// <summary>Same as <see cref="FullyAutomatic"/>.</summary>
        AutomationSolution = FullyAutomatic,
        /// <summary>Same as <see cref="Manual"/>.</summary>
        ManualAdapter = Manual,
        /// <summary>A name the callers use; next free value.</summary>
        AutoSimulateDevice = 4,
    }
}
