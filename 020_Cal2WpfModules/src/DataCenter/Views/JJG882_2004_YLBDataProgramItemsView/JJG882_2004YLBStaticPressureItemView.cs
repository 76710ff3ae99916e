/*
 * Code-behind for a MetroWindow exported as a UI visualizer under the key in its attribute; its
 * only work is loading the XAML markup in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG882_2004_YLBDataProgramItemsView
{
    /// <summary>
    /// 静压响应项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004YLBStaticPressureItemView")]
    public partial class JJG882_2004YLBStaticPressureItemView : MetroWindow
    {
        public JJG882_2004YLBStaticPressureItemView()
        {
            InitializeComponent();
        }
    }
}
