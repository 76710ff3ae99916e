/*
 * Code-behind for a MetroWindow registered as a UI visualizer under its attribute key; the
 * constructor loads the XAML and the class adds nothing more.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG882_2004_YLBDataProgramItemsView
{
    /// <summary>
    /// 密闭性项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004YLBTightnessItemView")]
    public partial class JJG882_2004YLBTightnessItemView : MetroWindow
    {
        public JJG882_2004YLBTightnessItemView()
        {
            InitializeComponent();
        }

    }
}
