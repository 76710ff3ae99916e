// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Cal2.Windows.Behaviors
{
    /// <summary>
    /// Shows an element under the mouse pointer while something is dragged: add it to an
    /// adorner layer before DragDrop.DoDragDrop and remove it afterwards. It takes no mouse input.
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        private readonly FrameworkElement _draggedElement;

        public DragDropAdorner(UIElement draggedElement)
            : base(draggedElement)
        {
            _draggedElement = draggedElement as FrameworkElement;
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_draggedElement == null)
                return;
            Point position = Mouse.GetPosition(this);
            var bounds = new Rect(position, new Size(_draggedElement.ActualWidth, _draggedElement.ActualHeight));
            drawingContext.DrawRectangle(new VisualBrush(_draggedElement), null, bounds);
        }
    }
}
