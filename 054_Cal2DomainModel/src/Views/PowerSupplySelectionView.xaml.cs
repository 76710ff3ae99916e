/*
 * Window registered with the UI visualizer under a key that differs from its class name, so
 * callers must use the key as written.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_PowerSupplySelectionView")]
    public partial class PressureTransimitterPowerSupplySelectionView : MetroWindow
    {
        public PressureTransimitterPowerSupplySelectionView()
        {
            InitializeComponent();
        }
    }
    
}
