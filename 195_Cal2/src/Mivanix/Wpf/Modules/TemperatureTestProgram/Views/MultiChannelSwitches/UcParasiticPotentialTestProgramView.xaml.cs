/*
 * Code-behind for the single-program counterpart of the parasitic-potential list view, exported
 * under the same key without the ListView suffix. It adds nothing beyond loading its markup, so
 * its behaviour comes from UcTemperatureTestProgramBase and the XAML.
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
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcParasiticPotentialTestProgramView : UcTemperatureTestProgramBase
    {
        public UcParasiticPotentialTestProgramView()
        {
            // Must run before anything touches XAML-named elements, because they are created here.
            InitializeComponent();
        }
    }    
}
