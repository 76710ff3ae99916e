/*
 * Code-behind for a MetroWindow with an ExportUIVisualizer key; the constructor does nothing
 * beyond loading the XAML via InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// ImportBarcodeTemplateView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleImportBarcodeTemplateView")]
    public partial class ImportBarcodeTemplateView : MetroWindow
    {
        public ImportBarcodeTemplateView()
        {
            InitializeComponent();
        }
    }
}
