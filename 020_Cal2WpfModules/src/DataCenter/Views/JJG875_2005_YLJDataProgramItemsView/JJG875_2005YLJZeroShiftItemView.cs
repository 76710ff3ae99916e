/*
 * Code-behind for a MetroWindow exported as a UI visualizer under its attribute key; only the
 * constructor exists, and it just loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG875_2005_YLJDataProgramItemsView
{
    /// <summary>
    /// 零点漂移项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG875_2005YLJZeroShiftItemView")]
    public partial class JJG875_2005YLJZeroShiftItemView : MetroWindow
    {
        public JJG875_2005YLJZeroShiftItemView()
        {
            InitializeComponent();
        }
    }
}
