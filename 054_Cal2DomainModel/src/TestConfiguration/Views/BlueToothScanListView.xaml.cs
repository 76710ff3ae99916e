/*
 * Code-behind for the BlueToothScanListView MetroWindow, exported with ExportUIVisualizer under
 * the key "Cal2UI_TestConfiguration_BlueToothScanListView". It only loads its XAML in the
 * constructor.
 */
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;


namespace Cal2.DomainModel.TestConfiguration.Views
{
    /// <summary>
    /// Interaction logic for BlueToothScanListView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestConfiguration_BlueToothScanListView")]
    public partial class BlueToothScanListView : MetroWindow
    {
        public BlueToothScanListView()
        {
            InitializeComponent();
        }
    }
}
