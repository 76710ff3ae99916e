/*
 * Code-behind for an editing toolbar control; the constructor only loads the XAML content, and no
 * logic is added here.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// UcEditPointsToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcEditPointsToolBar : UserControl
    {
        public UcEditPointsToolBar()
        {
            InitializeComponent();
        }
    }
}
