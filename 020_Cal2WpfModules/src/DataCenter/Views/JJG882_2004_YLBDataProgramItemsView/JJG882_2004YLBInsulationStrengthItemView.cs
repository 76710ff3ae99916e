/*
 * Code-behind for a MetroWindow exported as a UI visualizer under the key in its attribute;
 * construction loads the XAML, and no other logic lives here.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.JJG882_2004_YLBDataProgramItemsView
{
    /// <summary>
    ///  绝缘强度项View
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004YLBInsulationStrengthItemView")]
    public partial class JJG882_2004YLBInsulationStrengthItemView : MetroWindow
    {
        public JJG882_2004YLBInsulationStrengthItemView()
        {
            InitializeComponent();
        }
    }
}
