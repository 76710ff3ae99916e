using System.ComponentModel.Composition;
using System.Windows.Controls;
using Mivanix.Wpf.Modules.TemperatureCalBase.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// Interaction logic for UcThermistorThermometerTestProgramListView.xaml
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ThermistorThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcThermistorThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        /// <summary>
        /// List variant with an empty Grid, exported via MEF. It carries no chart or scroll area,
        /// so it has no wheel handler.
        /// </summary>
        public UcThermistorThermometerTestProgramListView()
        {
            this.InitializeComponent();
        }
    }
}
