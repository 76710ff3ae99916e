using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 对象识别结果者异常时配置解决动作的选项内容
    /// </summary>
    public class RecognizerDifferentResultActionOption
    {
        /// <summary>
        /// 获取解对象识别结果者异常提示枚举
        /// </summary>
        public FieldDifferentResultAction Value { get; set; }

        /// <summary>
        /// 显示所对应的选项
        /// </summary>
        public string DisplayName { get; set; }
    }
}
