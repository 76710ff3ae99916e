/*
 * Code-behind for the communication line view that lets the user drag a Popup with the left mouse
 * button. Mouse down records the pointer position relative to this window and captures the mouse.
 * Each move shifts the popup's offsets by the distance moved since the previous event. Mouse up or
 * leaving the popup ends the drag, and moving the window closes the popup.
 */
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Windows.UI;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;


namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// CommunicationLineManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestSolutions_CommunicationLineManagementView")]
    public partial class CommunicationLineManagementView
    {
        #region 构造

        /// <summary>
        /// Last pointer position relative to this window; the next move delta is measured from it.
        /// </summary>
        Point startPoint;
        bool isDragging = false;

        /// <summary>
        /// 构造
        /// </summary>
        public CommunicationLineManagementView()
        {
            this.InitializeComponent();
        }
        #endregion

        private void Popup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Popup popup = sender as Popup;
                isDragging = true;
                // Position of the mouse cursor relative to the window
                startPoint = e.GetPosition(this);
                // Capture keeps move and up events coming to the popup even when the pointer runs
                // past its edge.
                if (popup != null)
                { popup.CaptureMouse(); }
            }
        }

        private void Popup_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                Popup popup = sender as Popup;
                Point _currPoint = e.GetPosition(this);
                // Worked example: moving from (100,50) to (110,45) gives a delta of (10,-5), so
                // the popup shifts 10 right and 5 up; startPoint then becomes (110,45), which
                // makes each step incremental.
                var movingArea = _currPoint - startPoint;
                if (popup != null)
                {
                    popup.HorizontalOffset += movingArea.X;
                    popup.VerticalOffset += movingArea.Y;
                }
                startPoint = _currPoint;
            }
        }

        private void Popup_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                isDragging = false;
                Popup popup = sender as Popup;
                if (popup != null)
                { popup.ReleaseMouseCapture(); }
            }
        }

        /// <summary>
        /// Leaving the popup stops the drag; mouse capture is released only in Popup_MouseUp.
        /// </summary>
        private void Popup_MouseLeave(object sender, MouseEventArgs e)
        {
            isDragging = false;
        }

        /// <summary>
        /// A Popup does not follow its owner window when the window moves, so it is closed rather
        /// than left behind.
        /// </summary>
        private void MetroWindow_LocationChanged(object sender, EventArgs e)
        {
            popup.IsOpen = false;
        }
    }
}
