/*
 * Code-behind for a MetroWindow tagged with ExportUIVisualizer, which carries its full type name
 * as a string; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant
{
    /// <summary>
    /// GaugeSelectionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.GaugeSelectionView")]
    public partial class GaugeSelectionView : Cal2.Metro.Controls.MetroWindow
    {
        public GaugeSelectionView()
        {
            // The attribute's string is a literal, so renaming the class leaves it unchanged.
            InitializeComponent();
        }



    }
}
