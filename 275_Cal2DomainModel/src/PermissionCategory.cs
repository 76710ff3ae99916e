using System;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 权限类别
    /// </summary>
    [Flags]
    public enum PermissionCategory
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,

        /// <summary>
        /// 审核权
        /// </summary>
        Auditor = 1,

        /// <summary>
        /// 批准权
        /// </summary>
        Approver = 2,
    }
}
