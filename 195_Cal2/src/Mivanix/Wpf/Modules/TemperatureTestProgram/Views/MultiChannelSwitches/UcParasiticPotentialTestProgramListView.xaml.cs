/*
 * Code-behind for a list-style test-program view built on UcTemperatureTestProgramBase.
 * ExportUserControl publishes it under a string key, and the NonShared policy gives each import a
 * new instance, so views never share state.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.MultiChannelSwitches
{
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcParasiticPotentialTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcParasiticPotentialTestProgramListView()
        {
            // Builds the control tree declared in the matching XAML; named elements are null
            // before this call.
            InitializeComponent();
        }
    }
}
