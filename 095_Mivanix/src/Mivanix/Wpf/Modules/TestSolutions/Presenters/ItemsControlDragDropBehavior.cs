/*
 * Works as a pair of instances, one on the control dragged from and one on the control dropped on.
 * A press records the item under the pointer. A move past the system drag distance starts a Move
 * drag whose data is the source behavior itself. The target's drop handler then reads that
 * source's _dragItem to raise DropInitiated and move the item between the two lists.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Cal2.Wpf.Modules.TestSolutions.Presenters
{
    /// <summary>
    /// Drags the item under the mouse out of the attached items control and, where the control
    /// takes drops (AllowDrop), raises DropInitiated for an item dropped on it; unless a handler
    /// sets Cancel, the item then moves from the source's ItemsSource to this control's.
    /// </summary>
    public class ItemsControlDragDropBehavior : Behavior<ItemsControl>
    {
        private Point _startPoint;
        private object _dragItem;

        public event EventHandler<DragDropEventArgs> DropInitiated;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.Drop += OnDrop;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.Drop -= OnDrop;
            base.OnDetaching();
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(null);
            _dragItem = null;
            DependencyObject container = ItemsControl.ContainerFromElement(AssociatedObject, e.OriginalSource as DependencyObject);
            if (container != null)
                _dragItem = AssociatedObject.ItemContainerGenerator.ItemFromContainer(container);
            // A press outside any item container, or on one the generator does not map to an item,
            // leaves _dragItem null, so the moves that follow start no drag.
            if (_dragItem == DependencyProperty.UnsetValue)
                _dragItem = null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragItem == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            // Both positions come from GetPosition(null), so they share one frame. The drag starts
            // as soon as either axis reaches its system minimum.
            Vector diff = _startPoint - e.GetPosition(null);
            if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            // DoDragDrop returns only after the drop has ended, so the target's OnDrop still finds
            // _dragItem set. Clearing it afterwards stops further moves in the same press from
            // starting another drag.
            DragDrop.DoDragDrop(AssociatedObject, new DataObject(typeof(ItemsControlDragDropBehavior), this), DragDropEffects.Move);
            _dragItem = null;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Data from anything other than this behavior type gives null, and such drops are left
            // unhandled for other handlers.
            ItemsControlDragDropBehavior source = e.Data.GetData(typeof(ItemsControlDragDropBehavior)) as ItemsControlDragDropBehavior;
            if (source == null)
                return;
            e.Handled = true;
            // The source may be this same instance when an item is dropped back onto its own
            // control.
            object item = source._dragItem;
            DragDropEventArgs args = new DragDropEventArgs(source.AssociatedObject, AssociatedObject, item);
            EventHandler<DragDropEventArgs> handler = DropInitiated;
            if (handler != null)
                handler(this, args);
            if (args.Cancel)
                return;
            IList sourceList = source.AssociatedObject.ItemsSource as IList;
            IList destinationList = AssociatedObject.ItemsSource as IList;
            if (sourceList == null || destinationList == null)
                return;
            // Remove runs before Add, so dropping an item onto the control that shares its list
            // moves it to the end of that list.
            sourceList.Remove(item);
            destinationList.Add(item);
        }
    }
}
