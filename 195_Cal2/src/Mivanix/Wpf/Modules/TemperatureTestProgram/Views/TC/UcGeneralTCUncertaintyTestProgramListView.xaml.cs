using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Mivanix.Windows.UI;
using Mivanix.Wpf.Helpers;
using Mivanix.Wpf.Modules.TemperatureCalBase.Controls;
using Mivanix.Wpf.Modules.TestProgramBase;
using Mivanix.Wpf.Modules.TestProgramBase.Controls;

namespace Mivanix.Wpf.Modules.TemperatureTestProgram.Views.TC
{
	[ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_Uncertainty_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcGeneralTCUncertaintyTestProgramListView : UcTemperatureTestProgramBase
	{
		/// <summary>
		/// List-view variant with no code of its own; all behaviour comes from
		/// UcTemperatureTestProgramBase.
		/// </summary>
		public UcGeneralTCUncertaintyTestProgramListView()
		{
			InitializeComponent();
		}
	
	}
}
