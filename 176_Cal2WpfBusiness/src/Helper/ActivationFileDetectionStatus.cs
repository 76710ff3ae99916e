using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Windows.Mvvm;
using System.Xml.Serialization;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Members after None are numbered implicitly from 1; inserting one shifts every later value.
    /// </summary>
    public enum ActivationFileDetectionStatus
    {
        /// <summary>
        /// 默认状态
        /// </summary>
        None = 0,
        /// <summary>
        /// 没有找到激活文件，或者激活文件已经损坏
        /// </summary>
        NoFoundOrDamaged,
        /// <summary>
        /// 激活文件内容被修改过，被篡改过
        /// </summary>
        Tampered,
        /// <summary>
        /// 激活文件校验通过
        /// </summary>
        Valided,
        /// <summary>
        /// 激活文件已经过期
        /// </summary>
        LicenseExpired
    }
}
