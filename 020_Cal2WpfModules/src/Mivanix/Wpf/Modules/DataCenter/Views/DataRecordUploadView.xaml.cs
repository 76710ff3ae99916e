namespace Mivanix.Wpf.Modules.DataCenter.Views
{
    using Mivanix.Metro.Controls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DataRecordUploadView.xaml
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("DATARECORD_UPTOSERVER_VIEW")]
    public partial class DataRecordUploadView : MetroWindow
    {
        /// <summary>
        /// Window registered under "DATARECORD_UPTOSERVER_VIEW"; renaming the key breaks whatever
        /// resolves the upload view by it.
        /// </summary>
        public DataRecordUploadView()
        {
            InitializeComponent();
        }
    }
}
