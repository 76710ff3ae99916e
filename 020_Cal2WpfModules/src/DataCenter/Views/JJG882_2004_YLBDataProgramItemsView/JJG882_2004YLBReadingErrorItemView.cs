/*
 * Code-behind for a MetroWindow registered as a UI visualizer under its attribute key; the
 * constructor just loads the XAML that defines the window.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG882_2004_YLBDataProgramItemsView
{
    /// <summary>
    /// 示值误差项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004YLBReadingErrorItemView")]
    public partial class JJG882_2004YLBReadingErrorItemView : MetroWindow
    {
        public JJG882_2004YLBReadingErrorItemView()
        {
            InitializeComponent();
        }
    }
}
