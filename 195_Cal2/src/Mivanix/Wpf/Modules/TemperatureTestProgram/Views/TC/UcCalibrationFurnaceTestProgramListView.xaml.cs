/*
 * Code-behind for a list view of test programs, exported under the CalibrationFurnace list-view
 * key. It only loads markup on top of UcTemperatureTestProgramBase, and each import gets a new
 * instance.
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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_CalibrationFurnace_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcCalibrationFurnaceTestProgramListView : UcTemperatureTestProgramBase
	{
		public UcCalibrationFurnaceTestProgramListView()
		{
			// Creates the XAML-defined elements; nothing in this class runs after it.
			InitializeComponent();
		}
	
	}
}
