/*
 * Code-behind for the view registered with the UI visualizer as
 * Cal2UI_TestSolutions_PrintChannelLabelView; its constructor only loads the XAML.
 */
using Cal2.Windows.UI;

using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// PrintChannelLabelView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestSolutions_PrintChannelLabelView")]
    public partial class PrintChannelLabelView
    {
        #region 构造
        
        /// <summary>
        /// 构造
        /// </summary>
        public PrintChannelLabelView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
