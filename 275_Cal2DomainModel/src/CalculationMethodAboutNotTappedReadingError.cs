namespace Cal2.DomainModel
{
    /// <summary>
    /// Unknown is 0, so a value must be chosen explicitly before either judgment rule applies.
    /// </summary>
    public enum CalculationMethodAboutNotTappedReadingError
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 作为评定标志
        /// </summary>
        AsJudgmentBasis = 1,

        /// <summary>
        /// 不作为评定标准
        /// </summary>
        NotAsJudgmentBasis = 2,
    }
}
