/*
 * Code-behind for a MetroWindow registered with ExportUIVisualizer as
 * "Cal2UI_UUT_AddElectricalUUTView"; it only loads its XAML.
 */
using System.Windows.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// AddElectricalUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "Cal2UI_UUT_AddElectricalUUTView")]
    public partial class AddElectricalUUTView:Cal2.Metro.Controls.MetroWindow
    {
        public AddElectricalUUTView()
        {
            InitializeComponent();
        }
    }
}
