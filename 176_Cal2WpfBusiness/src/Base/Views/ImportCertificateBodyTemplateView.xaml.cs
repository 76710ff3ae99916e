/*
 * A MetroWindow whose only code is the constructor call to InitializeComponent; the class is
 * marked with an ExportUIVisualizer attribute and string key.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// ImportCertificateBodyTemplateView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleImportCertificateBodyTemplateView")]
    public partial class ImportCertificateBodyTemplateView : MetroWindow
    {
        public ImportCertificateBodyTemplateView()
        {
            InitializeComponent();
        }
    }
}
