/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer key; all the constructor does is
 * load the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// ImportUncertaintyTemplateView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleImportUncertaintyTemplateView")]
    public partial class ImportUncertaintyTemplateView : MetroWindow
    {
        public ImportUncertaintyTemplateView()
        {
            InitializeComponent();
        }
    }
}
