/*
 * Code-behind for a MetroWindow exported to the UI visualizer under
 * "Cal2UI_App_OnlineFeedbackView"; it only loads its XAML.
 */
using System.Windows;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.ModuleBase.Views
{
    [ExportUIVisualizer("Cal2UI_App_OnlineFeedbackView")]
    public partial class OnlineFeedbackView : MetroWindow
    {
        public OnlineFeedbackView()
        {
            InitializeComponent();
        }
    }
}
