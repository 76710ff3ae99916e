using System.Windows.Controls;
using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// ApplyCalPointToUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UIApplyCalPointToUUTView")]
    public partial class ApplyCalPointToUUTView : MetroWindow
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public ApplyCalPointToUUTView()
        {
            // Exported under a string key; the key must match the one used to open this window, or
            // it will not be found.
            InitializeComponent();
        }
    }
}
