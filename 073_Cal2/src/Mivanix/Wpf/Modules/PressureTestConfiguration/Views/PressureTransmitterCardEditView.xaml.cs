/*
 * Tags a pressure transmitter card edit view with a visualizer key that spells Eidt where the
 * class name spells Edit, and construction only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureTransmitterCardEditView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UIPressureTransmitterCardEidtView")]
    public partial class PressureTransmitterCardEditView 
    {
        public PressureTransmitterCardEditView()
        {
            // Builds the element tree from XAML.
            InitializeComponent();
        }
    }
}
