/*
 * Code-behind for the calibration valve window; a button in each push-valve way row opens a
 * picture window for that way.
 */
using Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using System.Windows.Controls;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Domain;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Controls;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_PressureScannerCalValveAppView")]
    public partial class CalValveAppView : MetroWindow
    {
        private UcShowPushWayImage showImage = null;

        public CalValveAppView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The clicked button's DataContext is expected to be the PushValveWay of its row; any
        /// other sender or context is ignored.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                object dataContext = btn.DataContext;
                PushValveWay pushValveWay = dataContext as PushValveWay;
                if ((pushValveWay != null))
                {
                    // Only one image window is kept: an earlier one that is still active is closed
                    // first, and ShowDialog then blocks until the new one closes.
                    if (showImage != null && showImage.IsActive) showImage.Close();
                    showImage = new UcShowPushWayImage(pushValveWay);
                    showImage.ShowDialog();
                }
            }
        }
    }
}
