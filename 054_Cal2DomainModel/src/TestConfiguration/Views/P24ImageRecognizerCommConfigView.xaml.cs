/*
 * Code-behind for a Metro window exported under "Cal2UI_P24ImageRecognizerCommConfigView". Besides
 * loading its XAML, it makes the popupMessage popup follow the mouse while it is open.
 */
namespace Cal2.DomainModel.TestConfiguration.Views
{
    using System.ComponentModel.Composition;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;
    using Windows1 = System.Windows;
    using WindowsInput1 = System.Windows.Input;

    /// <summary>
    /// Interaction logic for P24ImageRecognizerCommConfigView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_P24ImageRecognizerCommConfigView")]
    public partial class P24ImageRecognizerCommConfigView : MetroWindow
    {
        public P24ImageRecognizerCommConfigView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// While the popup is closed, mouse moves are ignored. While it is open, each move
        /// re-anchors the popup at the cursor, measured relative to this window, using the popup's
        /// current rendered size. For example, a cursor at (120, 40) with a 200 by 30 popup gives
        /// Rect(120, 40, 200, 30).
        /// </summary>
        private void OnMouseMove(object sender, WindowsInput1.MouseEventArgs e)
        {
            if (this.popupMessage.IsOpen)
            {
                Windows1.Size popupSize = new Windows1.Size(this.popupMessage.ActualWidth, this.popupMessage.ActualHeight);
                this.popupMessage.PlacementRectangle = new Windows1.Rect(e.GetPosition(this), popupSize);
            }
        }
    }
}
