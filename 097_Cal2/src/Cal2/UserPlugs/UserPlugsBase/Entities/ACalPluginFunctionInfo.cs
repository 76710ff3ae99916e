namespace Cal2.UserPlugs.UserPlugsBase.Entities
{
    /// <summary>
    /// 表示Cal2.exe与智能检定功能的某一特定业务列表
    /// </summary>
    public class ACalPluginFunctionInfo
    {
        /// <summary>
        /// 功能代码
        /// </summary>
        public string FuncCode { get; set; }
        /// <summary>
        /// 功能调用方式
        /// </summary>
        public ACalPluginFunctionCallingMethod CallingMethod { get; set; }
        /// <summary>
        /// 提供给智能检定插件的请求文件路径
        /// </summary>
        public string RequestFilePath { get; set; }
        /// <summary>
        /// 提供给智能检定插件的请求数据
        /// </summary>
        public string RequestFileContentText { get; set; }
        /// <summary>
        /// 智能检定插件生成的响应文件路径
        /// </summary> 
        public string ResponseFilePath { get; set; }
        /// <summary>
        /// 智能检定插件生成的响应数据
        /// </summary> 
        public string ResponseFileContentText { get; set; }
    }
}
