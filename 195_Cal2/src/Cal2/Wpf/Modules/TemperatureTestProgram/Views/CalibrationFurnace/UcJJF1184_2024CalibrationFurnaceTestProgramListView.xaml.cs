/*
 * List view for the JJF1184_2024 calibration furnace test program, exported under its key as a
 * non-shared part so each import gets a new instance; it only loads its XAML.
 */
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.CalibrationFurnace
{
    [ExportUserControl("Cal2UI_TemperatureTestProgram_JJF1184_2024CalibrationFurnace_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcJJF1184_2024CalibrationFurnaceTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcJJF1184_2024CalibrationFurnaceTestProgramListView()
        {
            this.InitializeComponent();
        }
    }
}
