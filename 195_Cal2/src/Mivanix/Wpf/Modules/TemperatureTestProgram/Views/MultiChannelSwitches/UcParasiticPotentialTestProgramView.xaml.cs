using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Mivanix.Windows.UI;
using Mivanix.Wpf.Helpers;
using Mivanix.Wpf.Modules.TemperatureCalBase.Controls;
using Mivanix.Wpf.Modules.TestProgramBase;
using Mivanix.Wpf.Modules.TestProgramBase.Controls;

namespace Mivanix.Wpf.Modules.TemperatureTestProgram.Views.MultiChannelSwitches
{
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcParasiticPotentialTestProgramView : UcTemperatureTestProgramBase
    {
        /// <summary>
        /// View for parasitic potential checks; it has no chart and no wheel handling.
        /// </summary>
        public UcParasiticPotentialTestProgramView()
        {
            InitializeComponent();
        }
    }    
}
