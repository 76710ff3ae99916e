namespace Mivanix.Wpf.Modules.DataCenter.Views
{
    using Mivanix.Metro.Controls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SpecifyUUTDataCenterView.xaml
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("Cal2UI_DataProgram_SpecifyUUTDataCenterView")]
    public partial class SpecifyUUTDataCenterView : MetroWindow
    {
        /// <summary>
        /// Window registered under "Cal2UI_DataProgram_SpecifyUUTDataCenterView"; the key must
        /// match the string its callers use.
        /// </summary>
        public SpecifyUUTDataCenterView()
        {
            InitializeComponent();
        }
    }
}
