/*
 * Code-behind for a Metro window exported under "DATARECORD_UPTOSERVER_VIEW", so it is located by
 * that key. Its constructor only loads the XAML layout.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views
{
    using Cal2.Metro.Controls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DataRecordUploadView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("DATARECORD_UPTOSERVER_VIEW")]
    public partial class DataRecordUploadView : MetroWindow
    {
        public DataRecordUploadView()
        {
            InitializeComponent();
        }
    }
}
