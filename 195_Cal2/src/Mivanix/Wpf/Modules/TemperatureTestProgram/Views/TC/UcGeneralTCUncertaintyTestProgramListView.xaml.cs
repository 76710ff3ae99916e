/*
 * Code-behind for the list view exported under the General_TC_Uncertainty list-view key. It only
 * loads markup on top of UcTemperatureTestProgramBase, and each import gets a new instance.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.TC
{
	[ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_Uncertainty_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcGeneralTCUncertaintyTestProgramListView : UcTemperatureTestProgramBase
	{
		public UcGeneralTCUncertaintyTestProgramListView()
		{
			// Creates the elements declared in the matching XAML.
			InitializeComponent();
		}
	
	}
}
