/*
 * Loads the control's XAML layout on construction and exposes one bool dependency property,
 * IsSimpleCalibration, which defaults to false and can be set or bound from outside.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    /// <summary>
    /// Interaction logic for InfraredStandardIndicatorDataPanel.xaml
    /// </summary>
    public partial class InfraredStandardIndicatorDataPanel : UserControl
    {
        /// <summary>
        /// Registered with no change callback, so this class runs no code when the value changes.
        /// </summary>
        public static readonly DependencyProperty IsSimpleCalibrationProperty =
            System.Windows.DependencyProperty.Register("IsSimpleCalibration", typeof(bool), typeof(InfraredStandardIndicatorDataPanel), new PropertyMetadata(false));
        public bool IsSimpleCalibration
        {
            get { return (bool)GetValue(IsSimpleCalibrationProperty); }
            set { SetValue(IsSimpleCalibrationProperty, value); }
        }

        public InfraredStandardIndicatorDataPanel()
        {
            InitializeComponent();
        }
    }
}
