/*
 * Code-behind for a window that the UI visualizer can open under its exported key; the constructor
 * only builds the layout declared in the XAML through InitializeComponent.
 */
using Cal2.Core;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// HumiditySegmentToleranceView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_BaseData_HumiditySegmentToleranceView")]
    public partial class HumiditySegmentToleranceView : MetroWindow
    {
        public HumiditySegmentToleranceView()
        {
            InitializeComponent();
        }
    }
}
