/*
 * Code-behind for a user control; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// DUTBasicInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class DUTBasicInfoView : UserControl
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public DUTBasicInfoView()
        {
            InitializeComponent();
        }
    }
}
