namespace Cal2.DomainModel
{
    /// <summary>
    /// There is no zero member, so an unset field holds an undefined value.
    /// </summary>
    public enum LayoutMethod
    {
        /// <summary>
        /// Horizontal，横向
        /// </summary>
        Horizontal = 1,

        /// <summary>
        /// Vertical，竖向
        /// </summary>
        Vertical = 2,
        /// <summary>Same as <see cref="Vertical"/>.</summary>
        ColumnMajor = Vertical,
        Default = 3,
    }
}
