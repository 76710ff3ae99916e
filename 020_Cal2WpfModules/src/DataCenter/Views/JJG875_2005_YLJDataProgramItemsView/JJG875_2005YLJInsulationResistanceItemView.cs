/*
 * Code-behind for a MetroWindow registered as a UI visualizer under the key in its attribute;
 * construction just loads the XAML markup and adds no behaviour.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG875_2005_YLJDataProgramItemsView
{
    /// <summary>
    /// 绝缘电阻项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG875_2005YLJInsulationResistanceItemView")]
    public partial class JJG875_2005YLJInsulationResistanceItemView : MetroWindow
    {
        public JJG875_2005YLJInsulationResistanceItemView()
        {
            InitializeComponent();
        }
    }
}
