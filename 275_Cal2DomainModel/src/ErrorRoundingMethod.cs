namespace Cal2.DomainModel
{
    /// <summary>
    /// Unknown is 0. Error digits follow either the device under test or the reference.
    /// </summary>
    public enum ErrorRoundingMethod
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 和被检装置数位保持一致
        /// </summary>
        ByDUTDigits = 1,

        /// <summary>
        /// 和标准器数位保持一致
        /// </summary>
        ByReferenceDigits = 2,
    }
}
