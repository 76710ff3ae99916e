/*
 * Keeps the popupMessage popup lined up with the left edge of gdFields while it follows the mouse
 * up and down, whenever the popup is open.
 */
using System.Windows;
using System.Windows.Input;

namespace Cal2.UserPlugs.UserPlugsBase.Controls
{
    /// <summary>
    /// Interaction logic for DataGridColumnSettingView.xaml
    /// </summary>
    public partial class DataGridColumnSettingView : Window
    {
        public DataGridColumnSettingView()
        {
            InitializeComponent();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (this.popupMessage.IsOpen)
            {
                Point gdPoint = gdFields.TranslatePoint(new Point(), this);
                Point mousePoint = e.GetPosition(this);
                // X comes from the grid and Y from the mouse, both in window coordinates; for
                // example, the grid at X=12 and the mouse at Y=140 place the popup's rectangle at
                // (12,140).
                Point popupPoint = new Point(gdPoint.X, mousePoint.Y);
                Size popupSize = new Size(popupMessage.ActualWidth, popupMessage.ActualHeight);
                this.popupMessage.PlacementRectangle = new Rect(popupPoint, popupSize);
            }
        }
    }
}
