using System;

namespace Cal2.Wpf.Modules.TestSolutions.Presenters
{
    /// <summary>
    /// A drop between two items controls of the solution editor: the list dragged from, the list
    /// dropped on and the dragged item; a handler sets Cancel when the drop itself must not move
    /// the item.
    /// </summary>
    public class DragDropEventArgs : EventArgs
    {
        public DragDropEventArgs(object source, object destination, object item)
        {
            Source = source;
            Destination = destination;
            Item = item;
        }

        public object Source { get; private set; }

        public object Destination { get; private set; }

        public object Item { get; private set; }

        public bool Cancel { get; set; }
    }
}
