using System;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// 缺少模块时抛出的异常.
    /// </summary>
    public class NoFoundModuleException : Exception
    {
        /// <summary>
        /// 构造缺少模块时出现的异常
        /// </summary>
        /// <param name="typeName">缺少的模块名</param>
        public NoFoundModuleException(string typeName)
            : base("No found or missing module:" + typeName)
        {

        }
    }
}
