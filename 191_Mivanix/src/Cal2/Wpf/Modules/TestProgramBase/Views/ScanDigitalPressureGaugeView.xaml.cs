/*
 * Code-behind for a MetroWindow under its own ExportUIVisualizer key, adding no logic beyond its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// ScanDigitalPressureGaugeView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_ScanDigitalPressureGaugeView")]
    public partial class ScanDigitalPressureGaugeView : MetroWindow
    {
        public ScanDigitalPressureGaugeView()
        {
            // Loads the XAML layout and the elements it names into this window.
            InitializeComponent();
        }
    }
}
