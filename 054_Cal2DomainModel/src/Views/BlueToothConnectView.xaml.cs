/*
 * MetroWindow code-behind registered with the UI visualizer under its string key; the constructor
 * only loads the XAML markup.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_BlueToothConnectView")]
    public partial class BlueToothConnectView : MetroWindow
    {
        public BlueToothConnectView()
        {
            InitializeComponent();
        }
    }
}
