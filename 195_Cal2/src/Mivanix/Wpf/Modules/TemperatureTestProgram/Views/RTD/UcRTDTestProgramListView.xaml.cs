/*
 * Exported list view for RTD test programs, found through composition by its contract name; each
 * import gets a new instance, and the constructor only loads the XAML layout.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// Interaction logic for UcRTDTestProgramListView.xaml
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcRTDTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcRTDTestProgramListView()
        {
            this.InitializeComponent();
        }
    }
}
