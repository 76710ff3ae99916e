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
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ParasiticPotential_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcParasiticPotentialTestProgramListView : UcTemperatureTestProgramBase
    {
        /// <summary>
        /// List view for parasitic potential programs, exported under its own name; each import
        /// gets a new instance.
        /// </summary>
        public UcParasiticPotentialTestProgramListView()
        {
            InitializeComponent();
        }
    }
}
