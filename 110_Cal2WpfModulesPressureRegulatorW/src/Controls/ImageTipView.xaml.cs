/*
 * Tip window exported through ExportUIVisualizer under its full type-name string; once loaded, it
 * puts keyboard focus on its OK button.
 */
using System.Windows;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls
{
    /// <summary>
    /// ImageTipView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls.ImageTipView")]
    public partial class ImageTipView : Cal2.Metro.Controls.MetroWindow
    {
        public ImageTipView()
        {
            this.InitializeComponent();
        }

        private void ImageTipView_OnLoaded(object sender, RoutedEventArgs e)
        {
            OkButton.Focus();
        }
    }
}
