namespace Cal2.DomainModel
{
    /// <summary>
    /// There is no zero member, so an unset value is undefined.
    /// </summary>
    public enum SwitchNormalState
    {
        /// <summary>
        ///     常开
        /// </summary>
        NormalOpen = 1,

        /// <summary>
        ///     常闭
        /// </summary>
        NormalClose = 2
    }
}
