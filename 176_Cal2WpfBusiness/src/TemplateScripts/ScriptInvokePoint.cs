using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Business.TemplateScripts
{
    /// <summary>
    ///   脚本调用时机挂载点枚举类
    /// </summary>
    public enum ScriptInvokePoint
    {
        /// <summary>
        /// Explicit values; keep them stable if they are stored.
        /// </summary>
        None=0,

        /// <summary>
        /// 写试验数据前
        /// </summary>
        BeforeWritingData=1,

        /// <summary>
        /// 写试验数据后
        /// </summary>
        AfterWritingData=2,  //2
    }
}
