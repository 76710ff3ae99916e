/*
 * Code-behind registered under the visualizer key "EditDutModelView"; the constructor only loads
 * the XAML layout.
 */
using Cal2.Windows.UI;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// EditDutModelView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "EditDutModelView")]
    public partial class EditDutModelView
    {
        public EditDutModelView()
        {
            InitializeComponent();
        }
    }
}
