/*
 * Code-behind for a MetroWindow exported as a UI visualizer under its attribute key; the
 * constructor loads the XAML and nothing else runs here.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG875_2005_YLJDataProgramItemsView
{
    /// <summary>
    /// 示值误差项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG875_2005YLJReadingErrorItemView")]
    public partial class JJG875_2005YLJReadingErrorItemView : MetroWindow
    {
        public JJG875_2005YLJReadingErrorItemView()
        {
            InitializeComponent();
        }
    }
}
