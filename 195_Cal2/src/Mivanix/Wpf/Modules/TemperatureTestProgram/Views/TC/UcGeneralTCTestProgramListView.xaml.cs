/*
 * Code-behind for a list view exported under the General_TC list-view key. It inherits all
 * behaviour from UcTemperatureTestProgramBase and its markup, and each import gets a new instance.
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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcGeneralTCTestProgramListView : UcTemperatureTestProgramBase
	{
		public UcGeneralTCTestProgramListView()
		{
			// Loads the matching XAML so its named elements exist.
			InitializeComponent();
		}
	
	}
}
