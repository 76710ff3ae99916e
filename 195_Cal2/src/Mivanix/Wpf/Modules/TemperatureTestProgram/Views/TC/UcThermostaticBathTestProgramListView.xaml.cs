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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl_ListView")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcThermostaticBathTestProgramListView : UcTemperatureTestProgramBase
	{
		/// <summary>
		/// List view for thermostatic bath programs; it adds nothing to the base class.
		/// </summary>
		public UcThermostaticBathTestProgramListView()
		{
			InitializeComponent();
		}
	}
}
