/*
 * Code-behind for the list view exported under the Indicator list-view key. It adds only markup
 * loading to UcTemperatureTestProgramBase, and each import gets a new instance.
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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_Indicator_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcIndicationControllerTestProgramListView : UcTemperatureTestProgramBase
	{
		public UcIndicationControllerTestProgramListView()
		{
			// Loads the XAML so the declared elements exist.
			InitializeComponent();
		}
	
	}
}
