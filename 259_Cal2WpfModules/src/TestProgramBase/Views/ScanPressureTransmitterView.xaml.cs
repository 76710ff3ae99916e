/*
 * Code-behind for a MetroWindow view exported under the
 * "Cal2UI_TestProgram_ScanPressureTransmitterView" key through ExportUIVisualizer; its constructor
 * only loads the window's XAML layout.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Cal2.Windows.UI;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// ScanPressureTransmitterView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_ScanPressureTransmitterView")]
    public partial class ScanPressureTransmitterView : Cal2.Metro.Controls.MetroWindow
    {
        public ScanPressureTransmitterView()
        {
            // Loads the XAML-defined layout, so any named elements are only reachable after this
            // call returns.
            InitializeComponent();
        }

        private void CheckBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }
    }
}
