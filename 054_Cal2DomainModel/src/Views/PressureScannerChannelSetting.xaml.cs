/*
 * Registers this MetroWindow with the UI visualizer under its string key; the constructor does
 * nothing beyond loading the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_PressureScannerChannelSettingView")]
    public partial class PressureScannerChannelSettingView : MetroWindow
    {
        public PressureScannerChannelSettingView()
        {
            InitializeComponent();
        }
    }
}
