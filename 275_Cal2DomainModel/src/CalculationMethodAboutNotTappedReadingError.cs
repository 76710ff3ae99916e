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
        /// <summary>
        /// No global rule: each instrument's own setting applies (the calibration settings, 169); same as <see cref="Unknown"/>, which the calculations read so.
        /// </summary>
        DoNot = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Unknow = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Null = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        None = Unknown,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        TotalValue = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        AverageErrors = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        RelativeReadingError = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        WithdrawReadingChanges = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        CalibratorValue = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        方式一 = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        AscKeepNotTapped = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        TestItemOfNotTappedReadingError = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        SetPointCalMethod = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        CalculationRuleOfPointsNotUsingTapping = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        按照被检表点数均分 = AsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        MaxReadingError = AsJudgmentBasis,
        /// <summary>Same as <see cref="NotAsJudgmentBasis"/>.</summary>
        Method2 = NotAsJudgmentBasis,
        /// <summary>Same as <see cref="NotAsJudgmentBasis"/>.</summary>
        TappedReadingError = NotAsJudgmentBasis,
        /// <summary>Same as <see cref="NotAsJudgmentBasis"/>.</summary>
        UsedTappedReadingError = NotAsJudgmentBasis,
        /// <summary>Same as <see cref="NotAsJudgmentBasis"/>.</summary>
        UsedAscDescAvg = NotAsJudgmentBasis,
        /// <summary>Same as <see cref="NotAsJudgmentBasis"/>.</summary>
        DoNotAcquisition = NotAsJudgmentBasis,
        /// <summary>Same as <see cref="AsJudgmentBasis"/>.</summary>
        SEV2Percentage = AsJudgmentBasis,
    }
}
