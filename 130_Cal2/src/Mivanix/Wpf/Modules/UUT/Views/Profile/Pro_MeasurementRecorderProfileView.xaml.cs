/*
 * Code-behind for a profile window whose constructor only loads its XAML; the ExportUIVisualizer
 * key matches the class's full type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_MeasurementRecorderProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_MeasurementRecorderProfileView")]
    public partial class Pro_MeasurementRecorderProfileView : MetroWindow
    {
        public Pro_MeasurementRecorderProfileView()
        {
            InitializeComponent();
        }
    }
}
