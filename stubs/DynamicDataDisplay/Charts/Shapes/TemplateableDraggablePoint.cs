// Stand-in for DynamicDataDisplay's DraggablePoint and TemplateableDraggablePoint: a positioned
// handle over the plot area that the user drags with the left mouse button; the templated one
// draws itself with a given control template.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Research.DynamicDataDisplay.Charts.Shapes
{
    /// <summary>
    /// A handle that follows the mouse while dragged; its Position is in data coordinates.
    /// </summary>
    public class DraggablePoint : PositionalViewportUIContainer
    {
        public DraggablePoint()
        {
            Cursor = Cursors.SizeAll;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (Plotter == null)
                return;
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured || Plotter == null)
                return;
            Point screen = e.GetPosition(Plotter.CentralGrid);
            Position = Viewport.Transform.ScreenToData(screen);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// A draggable handle drawn by MarkerTemplate.
    /// </summary>
    public class TemplateableDraggablePoint : DraggablePoint
    {
        public static readonly DependencyProperty MarkerTemplateProperty =
            DependencyProperty.Register("MarkerTemplate", typeof(ControlTemplate), typeof(TemplateableDraggablePoint),
                new PropertyMetadata(null, OnMarkerTemplateChanged));

        public ControlTemplate MarkerTemplate
        {
            get { return (ControlTemplate)GetValue(MarkerTemplateProperty); }
            set { SetValue(MarkerTemplateProperty, value); }
        }

        private static void OnMarkerTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var point = (TemplateableDraggablePoint)d;
            var template = e.NewValue as ControlTemplate;
            point.Content = template == null ? null : new Control { Template = template };
        }
    }
}
