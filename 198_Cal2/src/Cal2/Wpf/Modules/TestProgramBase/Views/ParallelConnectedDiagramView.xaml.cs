/*
 * Lets the user pan and zoom a ContentControl through the TransformGroup resource "Imageview",
 * found from gridRoot, with a ScaleTransform at index 0 and a TranslateTransform at index 1.
 * Pressing the left button captures the mouse and records the start point, moves then shift the
 * translation, the wheel scales about the cursor, and leaving the control resets both transforms.
 * isMouseLeftDown and mouseXY carry the drag state between these handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// ParallelConnectedDiagramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.TestProgramBase.Views.ParallelConnectedDiagramView")]
   public partial class ParallelConnectedDiagramView:MetroWindow
   {
       /// <summary>
       /// Set on left-button down and cleared on button up, so mouse moves only pan while a drag is
       /// in progress.
       /// </summary>
       private bool isMouseLeftDown = false;
       /// <summary>
       /// Last pointer position relative to the control; each move subtracts it from the new
       /// position to get the step.
       /// </summary>
       private Point mouseXY = new Point();
       public ParallelConnectedDiagramView()
       {
           InitializeComponent();
       }

       private void contentCtrlMap_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
       {
           var img = sender as ContentControl;
           if (img == null) return;
           // Capturing keeps move and button-up events coming to this control even if the pointer
           // leaves it mid-drag.
           img.CaptureMouse();
           this.isMouseLeftDown = true;
           this.mouseXY = e.GetPosition(img);
       }

       private void contentCtrlMap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
       {
           var img = sender as ContentControl;
           if (img == null) return;
           img.ReleaseMouseCapture();
           this.isMouseLeftDown = false;
       }

       private void contentCtrlMap_MouseMove(object sender, MouseEventArgs e)
       {
           var img = sender as ContentControl;
           if (img == null) return;                      
           if (this.isMouseLeftDown)
           {
               this.MapMove(img, e);
           }
       }
       private void MapMove(ContentControl img, MouseEventArgs e)
       {
           if (e.LeftButton != MouseButtonState.Pressed) return;
           var group = this.gridRoot.FindResource("Imageview") as TransformGroup;
           var tt = group.Children[1] as TranslateTransform;
           var newXY = e.GetPosition(img);
           // Adds the pointer's movement to the translation, e.g. from (100,50) to (110,45) raises
           // X by 10 and lowers Y by 5.
           tt.X -= mouseXY.X - newXY.X;
           tt.Y -= mouseXY.Y - newXY.Y;
           mouseXY = newXY;
       }

       private void contentCtrlMap_MouseWheel(object sender, MouseWheelEventArgs e)
       {
           var img = sender as ContentControl;
           if (img == null) return;
           var point=e.GetPosition(img);
           var group = this.gridRoot.FindResource("Imageview") as TransformGroup;
           // A typical wheel notch of 120 becomes a scale step of 0.12; negative deltas zoom out.
           double delta = e.Delta * 0.001;
           this.MapZoom(group, point, delta);
       }
       private void MapZoom(TransformGroup group, Point point, double delta)
       {
           // Finds the untransformed content point under the cursor before the scale changes, so
           // zooming stays anchored there.
           var p = group.Inverse.Transform(point);
           var st = group.Children[0] as ScaleTransform;
           // Scale may not drop below 0.3; a step that would do so is skipped rather than clamped,
           // and there is no upper bound.
           if (st.ScaleX + delta < 0.3)
               return;
           st.ScaleX += delta;
           st.ScaleY += delta;
           var tt = group.Children[1] as TranslateTransform;
           // Solves p * scale + translate = point, e.g. p.X 50, scale 1.2, point.X 80 gives tt.X
           // 20, keeping the same content under the cursor.
           tt.X = -1 * ((p.X * st.ScaleX) - point.X);
           tt.Y = -1 * ((p.Y * st.ScaleY) - point.Y);
       }

       /// <summary>
       /// Leaving the control restores scale 1 and zero offset, discarding any zoom or pan.
       /// </summary>
       private void contentCtrlMap_MouseLeave(object sender, MouseEventArgs e)
       {
           var group = this.gridRoot.FindResource("Imageview") as TransformGroup;
           var st = group.Children[0] as ScaleTransform;
           var tt = group.Children[1] as TranslateTransform;
           st.ScaleX = 1.0;
           st.ScaleY = 1.0;
           tt.X = 0.0;
           tt.Y = 0.0;
       }
   }
}
