/*
 * Code-behind for a WPF user control that adds no behaviour; its constructor only loads the paired
 * XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchTemperatureUUTFeature
{
    /// <summary>
    /// BatchMedicalElectronicThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchMedicalElectronicThermometerFeatureView : UserControl
    {
        public BatchMedicalElectronicThermometerFeatureView()
        {
            // Builds the element tree declared in XAML; without it the control has no content.
            InitializeComponent();
        }

    }
}
