using System.Windows.Controls;
using Mivanix.Wpf.ModuleBase.Resx;

namespace Mivanix.Wpf.Modules.UUT.Views.BatchTemperatureUUTFeature
{
    /// <summary>
    /// BatchMedicalElectronicThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchMedicalElectronicThermometerFeatureView : UserControl
    {
        public BatchMedicalElectronicThermometerFeatureView()
        {
            // The medical thermometer batch panel is built here from XAML; nothing else happens in
            // the constructor.
            InitializeComponent();
        }

    }
}
