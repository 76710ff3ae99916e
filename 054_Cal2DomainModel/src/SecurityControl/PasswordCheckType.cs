using System;
using System.Security;

namespace Cal2.DomainModel.SecurityControl
{
    /// <summary>
    /// 密码校验类型枚举
    /// </summary>
    [Flags]
    public enum PasswordCheckType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 数字
        /// </summary>
        Number = 1,
        /// <summary>
        /// 大写字母
        /// </summary>
        UpperLetters = 2,
        /// <summary>
        /// 小写字母
        /// </summary>
        LowerLetters = 4,
        /// <summary>
        /// 符号
        /// </summary>
        Symbol = 8,
    }
    /// <summary>
    /// 密码校验类型模式
    /// </summary>
    public enum PasswordCheckMode
    {
        /// <summary>
        /// 全部包含
        /// </summary>
        None,
        /// <summary>
        /// 必须包含
        /// </summary>
        MustContain,
        /// <summary>
        /// 至少包含
        /// </summary>
        AtLeastContain

    }
}
