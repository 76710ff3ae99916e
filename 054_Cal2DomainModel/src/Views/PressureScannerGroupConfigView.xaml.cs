/*
 * MetroWindow exported to the UI visualizer under the given key; its code-behind does nothing
 * besides loading the XAML component.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_PressureScannerGroupConfigView")]
    public partial class PressureScannerGroupConfigView : MetroWindow
    {
        public PressureScannerGroupConfigView()
        {
            InitializeComponent();
        }
    }
}
