/*
 * Code-behind for a MetroWindow exported as a UI visualizer under the key in its attribute; it
 * adds no behaviour beyond loading its XAML on construction.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG882_2004_YLBDataProgramItemsView
{
    /// <summary>
    /// 外观项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004YLBAppearanceCheckItemView")]
    public partial class JJG882_2004YLBAppearanceCheckItemView : MetroWindow
    {
        public JJG882_2004YLBAppearanceCheckItemView()
        {
            InitializeComponent();
        }
    }
}
