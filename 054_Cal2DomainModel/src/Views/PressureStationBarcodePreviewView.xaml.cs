/*
 * Code-behind for a MetroWindow exported to the UI visualizer by string key; the window's
 * behaviour lives in its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_PressureStationBarcodePreview")]
    public partial class PressureStationBarcodePreviewView : MetroWindow
    {
        public PressureStationBarcodePreviewView()
        {
            InitializeComponent();
        }
    }
}
