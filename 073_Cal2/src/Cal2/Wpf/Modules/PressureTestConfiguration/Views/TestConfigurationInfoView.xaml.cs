/*
 * UserControl code-behind with a single constructor that only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// TestConfigurationInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class TestConfigurationInfoView : UserControl
    {
        public TestConfigurationInfoView()
        {
            InitializeComponent();
        }
    }
}
