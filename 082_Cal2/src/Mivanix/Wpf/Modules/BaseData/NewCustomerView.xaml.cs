/*
 * Code-behind for a Metro-styled window that is exported under a UI visualizer key. Its
 * constructor does nothing beyond loading the XAML layout.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData
{
    [ExportUIVisualizer("Cal2UI_BaseData_NewCustomerView")]
    /// <summary>
    /// NewCustomerView.xaml 的交互逻辑
    /// </summary>
    public partial class NewCustomerView : MetroWindow
    {
        public NewCustomerView()
        {
            InitializeComponent();
        }
    }
}
