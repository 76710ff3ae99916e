/*
 * Code-behind for a user control whose content and layout come entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureSwitchProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureSwitchProfileView : UserControl
    {
        public PressureSwitchProfileView()
        {
            // Builds the XAML-declared elements before any of them are used.
            InitializeComponent();
        }
    }
}
