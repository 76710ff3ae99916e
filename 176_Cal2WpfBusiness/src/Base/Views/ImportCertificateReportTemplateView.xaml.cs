/*
 * A MetroWindow marked with an ExportUIVisualizer key, whose constructor only calls
 * InitializeComponent to load the content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// ImportCertificateReportTemplateView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleImportCertificateReportTemplateView")]
    public partial class ImportCertificateReportTemplateView : MetroWindow
    {
        public ImportCertificateReportTemplateView()
        {
            InitializeComponent();
        }
    }
}
