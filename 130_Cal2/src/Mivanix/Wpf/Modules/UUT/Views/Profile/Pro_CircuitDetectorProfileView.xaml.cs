/*
 * Code-behind for a MetroWindow profile view; it only loads its XAML and is tagged with an
 * ExportUIVisualizer key that equals its full type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;


namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_CircuitDetectorProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_CircuitDetectorProfileView")]
    public partial class Pro_CircuitDetectorProfileView : MetroWindow
    {
        public Pro_CircuitDetectorProfileView()
        {
            InitializeComponent();
        }
    }
}
