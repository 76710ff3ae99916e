/*
 * Transformer-winding thermometer list view on UcTemperatureTestProgramBase, exported by string
 * key as a NonShared part so each import creates a new instance.
 */
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;


namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views
{
    /// <summary>
    /// UcTransformerWindingThermometerTestProgramListView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcTransformerWindingThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        /// <summary>
        /// InitializeComponent loads the XAML-declared content; without it the control would show
        /// nothing.
        /// </summary>
        public UcTransformerWindingThermometerTestProgramListView()
        {
            this.InitializeComponent();
        }
    }
}
