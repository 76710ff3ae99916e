/*
 * UserControl code-behind that adds nothing except loading the markup-defined layout at
 * construction.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureTransmitterUUTView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureTransmitterUUTView : UserControl
    {
        public PressureTransmitterUUTView()
        {
            InitializeComponent();
        }
    }
}
