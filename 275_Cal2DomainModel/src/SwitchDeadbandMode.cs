namespace Cal2.DomainModel
{
    /// <summary>
    /// There is no zero member, so a default-initialised field holds no defined mode.
    /// </summary>
    public enum SwitchDeadbandMode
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
