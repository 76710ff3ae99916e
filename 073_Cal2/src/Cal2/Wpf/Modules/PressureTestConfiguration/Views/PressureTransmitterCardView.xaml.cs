/*
 * Code-behind whose one constructor calls InitializeComponent to build the control from its XAML
 * markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureTransmitterCardView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureTransmitterCardView : UserControl
    {
        public PressureTransmitterCardView()
        {
            InitializeComponent();
        }
    }
}
