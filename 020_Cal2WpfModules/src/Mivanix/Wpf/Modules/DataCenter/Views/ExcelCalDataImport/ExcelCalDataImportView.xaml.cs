namespace Cal2.Wpf.Modules.DataCenter.Views.ExcelCalDataImport
{
    using Cal2.Metro.Controls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ExcelCalDataImportView.xaml.
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2_EmbedToolViewModel_ExcelCalDataImportTool")]
    public partial class ExcelCalDataImportView : MetroWindow
    {
        /// <summary>
        /// Window registered under "Cal2_EmbedToolViewModel_ExcelCalDataImportTool"; callers
        /// find the import view only through that key.
        /// </summary>
        public ExcelCalDataImportView()
        {
            this.InitializeComponent();
        }
    }
}
