/*
 * Metro window code-behind registered under "Cal2UI_DataProgram_SpecifyUUTDataCenterView" for
 * lookup by key. Construction only loads its XAML layout.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views
{
    using Cal2.Metro.Controls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SpecifyUUTDataCenterView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_DataProgram_SpecifyUUTDataCenterView")]
    public partial class SpecifyUUTDataCenterView : MetroWindow
    {
        public SpecifyUUTDataCenterView()
        {
            InitializeComponent();
        }
    }
}
