/*
 * Code-behind with no logic of its own: the MetroWindow builds its XAML content in the constructor
 * and carries an ExportUIVisualizer key.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// ImportCertificateCoverTemplateView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleImportCertificateCoverTemplateView")]
    public partial class ImportCertificateCoverTemplateView : MetroWindow
    {
        public ImportCertificateCoverTemplateView()
        {
            InitializeComponent();
        }
    }
}
