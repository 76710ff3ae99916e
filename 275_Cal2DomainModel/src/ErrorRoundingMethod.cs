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
        /// <summary>Same as <see cref="ByReferenceDigits"/>.</summary>
        FinalError = ByReferenceDigits,
        /// <summary>Same as <see cref="ByReferenceDigits"/>.</summary>
        RefErrorRound = ByReferenceDigits,
        /// <summary>Same as <see cref="ByReferenceDigits"/>.</summary>
        ByReferenceTargeting = ByReferenceDigits,
        /// <summary>Same as <see cref="ByReferenceDigits"/>.</summary>
        Down = ByReferenceDigits,
        /// <summary>Same as <see cref="ByReferenceDigits"/>.</summary>
        StandardValue = ByReferenceDigits,
        /// <summary>Same as <see cref="ByDUTDigits"/>.</summary>
        EachComponent = ByDUTDigits,
        /// <summary>Same as <see cref="ByDUTDigits"/>.</summary>
        DUTErrorRound = ByDUTDigits,
        /// <summary>Same as <see cref="ByDUTDigits"/>.</summary>
        ByUutTargeting = ByDUTDigits,
        /// <summary>Same as <see cref="ByDUTDigits"/>.</summary>
        Up = ByDUTDigits,
        /// <summary>Same as <see cref="ByDUTDigits"/>.</summary>
        DutValue = ByDUTDigits,
    }
}
