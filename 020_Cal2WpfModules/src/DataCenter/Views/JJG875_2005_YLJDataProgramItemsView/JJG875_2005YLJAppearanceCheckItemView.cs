/*
 * Code-behind for a MetroWindow exported as a UI visualizer under the key in its attribute; the
 * constructor only loads the XAML, which holds all the layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG875_2005_YLJDataProgramItemsView
{
    /// <summary>
    /// 外观项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG875_2005YLJAppearanceCheckItemView")]
    public partial class JJG875_2005YLJAppearanceCheckItemView : MetroWindow
    {
        public JJG875_2005YLJAppearanceCheckItemView()
        {
            InitializeComponent();
        }
    }
}
