/*
 * Code-behind for a MetroWindow exported as a UI visualizer under the key in its attribute; it has
 * no logic beyond loading its XAML in the constructor.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG544_2011_YLKDataProgramItemsView
{
    /// <summary>
    /// 外观项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG544_2011YLKAppearanceCheckItemView")]
    public partial class JJG544_2011YLKAppearanceCheckItemView : MetroWindow
    {
        public JJG544_2011YLKAppearanceCheckItemView()
        {
            InitializeComponent();
        }
    }
}
