using System.ComponentModel;

namespace Cal2.DomainModel
{
    /// <summary>
    ///   校准的选项
    /// </summary>
    public enum PermissionFunction
    {
        /// <summary>
        ///    无
        /// </summary>
        [Description("LANG_MODULE_CERTIFICATE_NONE_PROMPTTEXT")]
        NONE,

        /// <summary>
        ///   重复打印证书
        /// </summary>
        [Description("LANG_MODULE_CERTIFICATE_REPEATPRINTCERTINFORMATION")]
        REPEAT_PRINTING_CERTIFICATE,

        /// <summary>
        ///   审核证书
        /// </summary>
        [Description("LANG_MODULE_CERTIFICATE_AUDIT_RECORDS_PROMPTTEXT")]
        AUDIT_RECORDS,

        /// <summary>
        ///   重复打印记录
        /// </summary>
        [Description("LANG_MODULE_DATACENTER_REPEATPRINTRECORDINFORMATION")]
        REPEAT_PRINTING_RECORD
    }
}
