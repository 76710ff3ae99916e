// Stand-in for Xceed.Wpf.AvalonDock.Layout: the layout model of a docking manager. The root holds
// one pane of anchorables for each side, and the hidden anchorables; an anchorable is a titled
// piece of content identified by its ContentId.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// The side an anchorable is docked to when added to a layout.
    /// </summary>
    [Flags]
    public enum AnchorableShowStrategy : byte
    {
        Most = 0x0001,
        Left = 0x0002,
        Right = 0x0004,
        Top = 0x0010,
        Bottom = 0x0020
    }

    /// <summary>
    /// A part of a layout.
    /// </summary>
    public interface ILayoutElement
    {
        ILayoutElement Parent { get; }
    }

    /// <summary>
    /// A part of a layout that holds other parts.
    /// </summary>
    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }
    }

    /// <summary>
    /// Walking a layout.
    /// </summary>
    public static class LayoutExtensions
    {
        /// <summary>
        /// Every part below the element, depth first.
        /// </summary>
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            var container = element as ILayoutContainer;
            if (container == null)
                yield break;
            foreach (ILayoutElement child in container.Children.ToList())
            {
                yield return child;
                foreach (ILayoutElement descendent in child.Descendents())
                    yield return descendent;
            }
        }
    }

    /// <summary>
    /// A part of a layout that notifies changes of its properties.
    /// </summary>
    public abstract class LayoutElement : ILayoutElement, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ILayoutElement Parent { get; internal set; }

        /// <summary>
        /// The root of the layout this element is in, or null.
        /// </summary>
        public LayoutRoot Root
        {
            get
            {
                ILayoutElement element = this;
                while (element != null && !(element is LayoutRoot))
                    element = element.Parent;
                return (LayoutRoot)element;
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A titled piece of content.
    /// </summary>
    public abstract class LayoutContent : LayoutElement
    {
        private string _title;
        private object _content;
        private string _contentId;
        private bool _isSelected;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public object Content
        {
            get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged("Content");
            }
        }

        /// <summary>
        /// The identifier the content is saved and restored by.
        /// </summary>
        public string ContentId
        {
            get { return _contentId; }
            set
            {
                _contentId = value;
                RaisePropertyChanged("ContentId");
            }
        }

        /// <summary>
        /// Whether this is the shown content of its pane.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                if (value)
                {
                    var pane = Parent as LayoutAnchorablePane;
                    if (pane != null)
                    {
                        foreach (var other in pane.Children.Where(c => c != this))
                            other.IsSelected = false;
                    }
                }
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    /// <summary>
    /// Content that docks to a side and can be hidden.
    /// </summary>
    public class LayoutAnchorable : LayoutContent
    {
        /// <summary>
        /// Raised before the anchorable is hidden; setting Cancel keeps it shown.
        /// </summary>
        public event EventHandler<CancelEventArgs> Hiding;

        /// <summary>
        /// True while the anchorable is among the root's hidden anchorables.
        /// </summary>
        public bool IsHidden
        {
            get { return Parent is LayoutRoot; }
        }

        /// <summary>
        /// Docks the anchorable to the given side of the manager's layout and selects it.
        /// </summary>
        public void AddToLayout(DockingManager manager, AnchorableShowStrategy strategy)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");
            RemoveFromParent();
            manager.Layout.GetPane(strategy).Children.Add(this);
            IsSelected = true;
        }

        /// <summary>
        /// Moves the anchorable to the hidden ones, unless a Hiding handler cancels.
        /// </summary>
        /// <param name="cancelable">Whether Hiding handlers may cancel.</param>
        public void Hide(bool cancelable = true)
        {
            if (IsHidden)
                return;
            var args = new CancelEventArgs();
            EventHandler<CancelEventArgs> handler = Hiding;
            if (handler != null)
                handler(this, args);
            if (args.Cancel && cancelable)
                return;
            LayoutRoot root = Root;
            RemoveFromParent();
            if (root != null)
                root.Hidden.Add(this);
        }

        internal void RemoveFromParent()
        {
            var pane = Parent as LayoutAnchorablePane;
            if (pane != null)
            {
                pane.Children.Remove(this);
                return;
            }
            var root = Parent as LayoutRoot;
            if (root != null)
                root.Hidden.Remove(this);
        }
    }

    /// <summary>
    /// The anchorables docked to one side.
    /// </summary>
    public class LayoutAnchorablePane : LayoutElement, ILayoutContainer
    {
        public LayoutAnchorablePane(AnchorableShowStrategy side)
        {
            Side = side;
            Children = new ObservableCollection<LayoutAnchorable>();
            Children.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (LayoutAnchorable item in e.OldItems)
                        item.Parent = null;
                if (e.NewItems != null)
                    foreach (LayoutAnchorable item in e.NewItems)
                        item.Parent = this;
            };
        }

        public AnchorableShowStrategy Side { get; private set; }

        public ObservableCollection<LayoutAnchorable> Children { get; private set; }

        IEnumerable<ILayoutElement> ILayoutContainer.Children
        {
            get { return Children; }
        }
    }

    /// <summary>
    /// The root of a layout: a pane for each side and the hidden anchorables.
    /// </summary>
    public class LayoutRoot : LayoutElement, ILayoutContainer
    {
        private static readonly AnchorableShowStrategy[] Sides =
        {
            AnchorableShowStrategy.Left, AnchorableShowStrategy.Top, AnchorableShowStrategy.Most,
            AnchorableShowStrategy.Right, AnchorableShowStrategy.Bottom
        };

        private readonly List<LayoutAnchorablePane> _panes;

        public LayoutRoot()
        {
            _panes = Sides.Select(side => new LayoutAnchorablePane(side) { Parent = this }).ToList();
            Hidden = new ObservableCollection<LayoutAnchorable>();
            Hidden.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (LayoutAnchorable item in e.OldItems)
                        if (item.Parent == this)
                            item.Parent = null;
                if (e.NewItems != null)
                    foreach (LayoutAnchorable item in e.NewItems)
                        item.Parent = this;
                OnUpdated();
            };
            foreach (var pane in _panes)
                pane.Children.CollectionChanged += (s, e) => OnUpdated();
        }

        /// <summary>
        /// Raised when anchorables are added, moved or removed.
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// The hidden anchorables.
        /// </summary>
        public ObservableCollection<LayoutAnchorable> Hidden { get; private set; }

        /// <summary>
        /// The panes, one for each side.
        /// </summary>
        public IEnumerable<LayoutAnchorablePane> Panes
        {
            get { return _panes; }
        }

        public IEnumerable<ILayoutElement> Children
        {
            get { return _panes.Cast<ILayoutElement>().Concat(Hidden); }
        }

        public LayoutAnchorablePane GetPane(AnchorableShowStrategy strategy)
        {
            return _panes.FirstOrDefault(p => (strategy & p.Side) != 0) ?? _panes.First(p => p.Side == AnchorableShowStrategy.Most);
        }

        private void OnUpdated()
        {
            EventHandler handler = Updated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
