using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 无法匹配时配置解决动作的选项内容
    /// </summary>
    public class RecognizerNoResultActionOption
    {
        /// <summary>
        /// 无法匹配提示枚举
        /// </summary>
        public FieldNoResultAction Value { get; set; }
        /// <summary>
        /// 显示所对应的选项
        /// </summary>
        public string DisplayName { get; set; }
    }
}
