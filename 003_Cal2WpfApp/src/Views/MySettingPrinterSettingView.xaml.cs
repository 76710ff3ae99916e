/*
 * Code-behind for a Metro printer settings window that only loads its XAML. It is exported under
 * Cl2UI_MySetting_NewPrinterSettingView, whose prefix differs from the Cal2UI keys of the other
 * views.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Device = Cal2.Device.CommonLabelPrinter;
using System.Windows.Controls;
using Cal2.Windows.Services;
using Cal2.Windows.UI;
namespace Cal2.Wpf.App.Views
{
    [ExportUIVisualizerAttribute("Cl2UI_MySetting_NewPrinterSettingView")]
    public partial class MySettingPrinterSettingView : Metro.Controls.MetroWindow
    {
        public MySettingPrinterSettingView()
       {
            InitializeComponent();
        }
    }
}
