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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_Indicator_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcIndicationControllerTestProgramListView : UcTemperatureTestProgramBase
	{
		/// <summary>
		/// List view for indicator and controller programs; it has no members of its own.
		/// </summary>
		public UcIndicationControllerTestProgramListView()
		{
			InitializeComponent();
		}
	
	}
}
