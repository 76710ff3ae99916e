/*
 * MetroWindow that adds nothing beyond InitializeComponent; ExportUIVisualizer tags it with its
 * full class name as a literal string key, which must be changed by hand if the class moves.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// Pro_TemperatureControllerProfileView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.Pro_TemperatureControllerProfileView")]
    public partial class Pro_TemperatureControllerProfileView : MetroWindow
    {
        public Pro_TemperatureControllerProfileView()
        {
            InitializeComponent();
        }
    }
}
