/*
 * Transmitter test-program list view on UcTemperatureTestProgramBase, exported under a string key
 * with NonShared creation, so instances are never shared between imports.
 */
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;


namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views
{
    /// <summary>
    /// UcTransmitterTestProgramListView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_Transmitter_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcTransmitterTestProgramListView : UcTemperatureTestProgramBase
    {
        /// <summary>
        /// InitializeComponent builds the visual tree declared in the paired XAML.
        /// </summary>
        public UcTransmitterTestProgramListView()
        {
            this.InitializeComponent();
        }
    }
}
