namespace Cal2.DomainModel.SecurityControl
{
    /// <summary>
    /// 密码强度评分枚举.
    /// </summary>
    public enum PasswordStrength
    {
        /// <summary>
        /// 无.
        /// </summary>
        None,

        /// <summary>
        /// 低.
        /// </summary>
        Weak,

        /// <summary>
        /// 中.
        /// </summary>
        Medium,

        /// <summary>
        /// 高.
        /// </summary>
        Strong
    }
}
