/*
 * MetroWindow code-behind exported to the UI visualizer under a string key; apart from loading its
 * XAML it holds no logic.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_STDCollectionModeSelectionView")]
    public partial class STDCollectionModeSelectionView : MetroWindow
    {
        public STDCollectionModeSelectionView()
        {
            InitializeComponent();
        }
    }
}
