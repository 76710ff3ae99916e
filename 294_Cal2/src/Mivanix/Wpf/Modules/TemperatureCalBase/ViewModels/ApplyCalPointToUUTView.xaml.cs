/*
 * Code-behind for a Metro-styled window that is registered under a UI visualizer key; its
 * constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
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
            InitializeComponent();
        }
    }
}
