namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    /// <summary>
    /// The temperature controller data program's window, under the key its view model
    /// (<c>Pro_TemperatureControllerDataProgramViewModel.View</c>) names, in plainest form: the
    /// record's instrument and the data program's commands.
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_ProcessDataProgram_TemperaturenController_DataProgramView")]
    public partial class Pro_TemperatureControllerDataProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public Pro_TemperatureControllerDataProgramView()
        {
            InitializeComponent();
        }
    }
}
