/*
 * Code-behind for a MetroWindow tagged with ExportUIVisualizer, which carries the class's full
 * type name as a string; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel;
using Cal2.Windows.UI;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.Views.TAUTaskImportAssistant
{
    /// <summary>
    /// TAUTaskKindSelectView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.TAUTaskImportAssistant.TAUTaskKindSelectView")]
    public partial class TAUTaskKindSelectView :Cal2.Metro.Controls.MetroWindow
    {
        public TAUTaskKindSelectView()
        {
            // The attribute's string is a literal, so renaming or moving the class leaves it
            // unchanged.
            InitializeComponent();
        }
    }
}
