/*
 * List view for thermistor thermometer test programs, exported under a contract name so
 * composition can find it, with one new instance per import; the constructor only loads the XAML
 * over the base control.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// Interaction logic for UcThermistorThermometerTestProgramListView.xaml
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ThermistorThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcThermistorThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcThermistorThermometerTestProgramListView()
        {
            this.InitializeComponent();
        }
    }
}
