/*
 * Code-behind registered under the visualizer key "BatchSettingView"; the constructor only builds
 * the XAML-defined layout.
 */
using Cal2.Windows.UI;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// BatchSettingView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "BatchSettingView")]
    public partial class BatchSettingView
    {
        public BatchSettingView()
        {
            InitializeComponent();
        }
    }

}
