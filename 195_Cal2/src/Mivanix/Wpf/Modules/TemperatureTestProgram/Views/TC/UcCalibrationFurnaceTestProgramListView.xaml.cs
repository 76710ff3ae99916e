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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_CalibrationFurnace_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcCalibrationFurnaceTestProgramListView : UcTemperatureTestProgramBase
	{
		/// <summary>
		/// List view for calibration furnace programs; its behaviour comes from the base class.
		/// </summary>
		public UcCalibrationFurnaceTestProgramListView()
		{
			InitializeComponent();
		}
	
	}
}
