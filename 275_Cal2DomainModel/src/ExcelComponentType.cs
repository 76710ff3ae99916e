namespace Cal2.DomainModel
{
    /// <summary>
    /// Default and Aspose share the value 2, so ToString and parsing cannot tell them apart.
    /// </summary>
    public enum ExcelComponentType
    {
        /// <summary>
        /// ASPOSE
        /// </summary>
        Default = 2,
        /// <summary>
        /// NPOI
        /// </summary>
        Npoi = 1,

        /// <summary>
        /// ASPOSE
        /// </summary>
        Aspose = 2,

        /// <summary>
        /// OFFICE
        /// </summary>
        Office = 3,
        /// <summary>Same as <see cref="Npoi"/>.</summary>
        NPOI = Npoi,
        /// <summary>Same as <see cref="Office"/>.</summary>
        MicrosoftOffice = Office,
    }
}
