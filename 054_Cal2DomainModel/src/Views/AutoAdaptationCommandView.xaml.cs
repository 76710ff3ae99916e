/*
 * Code-behind for a MetroWindow exported to the UI visualizer under a string key, so callers can
 * open it by that key; it only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_ScanAutoAdaptationCommandView")]
    public partial class AutoAdaptationCommandView : MetroWindow
    {
        public AutoAdaptationCommandView()
        {
            InitializeComponent();
        }
    }
}
