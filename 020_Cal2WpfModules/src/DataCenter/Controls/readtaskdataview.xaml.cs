/*
 * Code-behind for a window that only loads its XAML-defined layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// ReadTaskDataView.xaml 的交互逻辑。
    /// </summary>
    public partial class ReadTaskDataView : MetroWindow
    {
        public ReadTaskDataView()
        {
            InitializeComponent();
        }
    }
}
