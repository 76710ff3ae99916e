/*
 * Code-behind for a user control: the constructor loads the XAML-defined content through
 * InitializeComponent, and the class holds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// CalibrationBasicInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationBasicInfoView : UserControl
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public CalibrationBasicInfoView()
        {
            InitializeComponent();
        }
    }
}
