/*
 * Code-behind for a MetroWindow registered as a UI visualizer under the key in its attribute; its
 * constructor only loads the XAML markup that defines the window.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG875_2005_YLJDataProgramItemsView
{
    /// <summary>
    /// 静态压力零位项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG875_2005YLJStaticPressureZeroItemView")]
    public partial class JJG875_2005YLJStaticPressureZeroItemView : MetroWindow
    {
        public JJG875_2005YLJStaticPressureZeroItemView()
        {
            InitializeComponent();
        }
    }
}
