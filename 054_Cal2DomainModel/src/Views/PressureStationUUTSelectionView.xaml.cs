/*
 * MetroWindow exported to the UI visualizer under a key that lacks the Cal2UI_ prefix the other
 * views use; its constructor only loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("StationUUTSelectionView")]
    public partial class PressureStationUUTSelectionView : MetroWindow
    {
        public PressureStationUUTSelectionView()
        {
            InitializeComponent();
        }
    }
}
