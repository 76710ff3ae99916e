/*
 * User control with no members of its own; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    /// <summary>
    /// Interaction logic for STCStandardIndicatorDataPanel.xaml
    /// </summary>
    public partial class STCStandardIndicatorDataPanel : UserControl
    {
        public STCStandardIndicatorDataPanel()
        {
            InitializeComponent();
        }
    }
}
