/*
 * User control for a pressure switch UUT view whose constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureSwitchUUTView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureSwitchUUTView : UserControl
    {
        public PressureSwitchUUTView()
        {
            // Creates the elements declared in the markup.
            InitializeComponent();
        }
    }
}
