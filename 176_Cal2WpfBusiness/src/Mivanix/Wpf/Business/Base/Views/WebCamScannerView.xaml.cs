/*
 * Code-behind for an exported window that the user can drag with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace Cal2.Wpf.Business.Base.Views
{
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_Scan_WebCamScannerView")]
    public partial class WebCamScannerView : Cal2.Metro.Controls.MetroWindow
    {
        public WebCamScannerView()
        {
            InitializeComponent();
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, hence the check; marking the event handled
            // stops further routing.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
                e.Handled = true;
            }
        }
    }
}
