/*
 * Code-behind registered under the visualizer key "DUTFiledsSettingView"; the constructor only
 * builds the XAML-defined layout.
 */
using Cal2.Windows.UI;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// DUTFiledsSettingView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "DUTFiledsSettingView")]
    public partial class DUTFiledsSettingView
    {
        public DUTFiledsSettingView()
        {
            InitializeComponent();
        }


    }

}
