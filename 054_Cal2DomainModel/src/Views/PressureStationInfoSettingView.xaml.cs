/*
 * MetroWindow exported to the UI visualizer by key, whose code-behind keeps the popup named
 * popupMessage next to the mouse pointer while it is open.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.DomainModel.Views
{
    [ExportUIVisualizer("Cal2UI_PressureStationInfoSettingView")]
    public partial class PressureStationInfoSettingView : MetroWindow
    {
        public PressureStationInfoSettingView()
        {
            InitializeComponent();
        }

        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A closed popup is left alone, so pointer moves cost nothing while no message is
            // shown.
            if (popupMessage.IsOpen)
            {
                Size size = new Size(popupMessage.ActualWidth, popupMessage.ActualHeight);

                // The rectangle starts at the cursor, taken relative to this window, and keeps the
                // popup's current size; a cursor at (120, 40) with a 200×30 popup gives Rect(120,
                // 40, 200, 30).
                popupMessage.PlacementRectangle = new Rect(e.GetPosition(this), size);
            }
        }
    }
}
