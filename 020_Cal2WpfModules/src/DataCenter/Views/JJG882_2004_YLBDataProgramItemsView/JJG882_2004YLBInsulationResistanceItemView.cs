/*
 * Code-behind for a MetroWindow registered as a UI visualizer under the key in its attribute; the
 * constructor only loads the XAML markup for the window.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG882_2004_YLBDataProgramItemsView
{
    /// <summary>
    /// 绝缘电阻项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004YLBInsulationResistanceItemView")]
    public partial class JJG882_2004YLBInsulationResistanceItemView : MetroWindow
    {
        public JJG882_2004YLBInsulationResistanceItemView()
        {
            InitializeComponent();
        }
    }
}
