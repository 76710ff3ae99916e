/*
 * Profile view code-behind based on MetroWindow; construction only loads the XAML, and its
 * ExportUIVisualizer key equals its full type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_MovingCoil_IndicatorProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_MovingCoil_IndicatorProfileView")]
    public partial class Pro_MovingCoil_IndicatorProfileView : MetroWindow
    {
        public Pro_MovingCoil_IndicatorProfileView()
        {
            InitializeComponent();
        }
    }
}
