namespace Cal2.DomainModel
{
    /// <summary>
    /// 计算取值的按以下修约规则进行
    /// </summary>
    public enum ReferenceValueRoundingMethod
    {
        /// <summary>
        /// 未选择
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 被检数位+检定装置数位
        /// </summary>
        MatchTheDigitCountOfTheReference = 1,

        /// <summary>
        /// 被检数位+1
        /// </summary>
        OneMoreDigitThanThedDUT = 2,
        /// <summary>Same as <see cref="OneMoreDigitThanThedDUT"/>.</summary>
        修约到小数点后一位 = OneMoreDigitThanThedDUT,
        /// <summary>Same as <see cref="MatchTheDigitCountOfTheReference"/>.</summary>
        Four = MatchTheDigitCountOfTheReference,
        /// <summary>Same as <see cref="OneMoreDigitThanThedDUT"/>.</summary>
        Round = OneMoreDigitThanThedDUT,
    }
}
