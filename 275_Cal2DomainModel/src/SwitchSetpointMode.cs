namespace Cal2.DomainModel
{
    /// <summary>
    /// There is no zero member, so the default value is not a valid mode.
    /// </summary>
    public enum SwitchSetpointMode
    {
        /// <summary>
        ///     可调
        /// </summary>
        Adjustable = 1,

        /// <summary>
        ///     不可调
        /// </summary>
        Unadjustable = 2
    }
}
