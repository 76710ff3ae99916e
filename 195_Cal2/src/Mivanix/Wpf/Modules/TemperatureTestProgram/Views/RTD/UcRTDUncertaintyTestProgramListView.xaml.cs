/*
 * Exported list view for RTD uncertainty test programs, resolved by contract name with a new
 * instance per import; it adds nothing beyond loading its XAML over the shared base control.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// Interaction logic for UcRTDUncertaintyTestProgramListView.xaml
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_RTD_Uncertainty_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcRTDUncertaintyTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcRTDUncertaintyTestProgramListView()
        {
            this.InitializeComponent();
        }
    }
}
