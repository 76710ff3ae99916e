// Stand-in for DynamicDataDisplay's point data sources: IPointDataSource, IPointEnumerator,
// EnumerableDataSource<T> and ObservableDataSource<T>. A source holds items, maps each item to a
// point by its X and Y mappings (and to marker property values by its other mappings), and
// raises DataChanged when its items change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    /// <summary>
    /// A source of points.
    /// </summary>
    public interface IPointDataSource
    {
        /// <summary>
        /// Enumerates the points; context is the element that draws them.
        /// </summary>
        IPointEnumerator GetEnumerator(DependencyObject context);

        event EventHandler DataChanged;
    }

    /// <summary>
    /// Walks the points of a source.
    /// </summary>
    public interface IPointEnumerator : IDisposable
    {
        bool MoveNext();

        void GetCurrent(ref Point p);

        /// <summary>
        /// Sets the mapped property values of the current item on the target (a marker).
        /// </summary>
        void ApplyMappings(DependencyObject target);
    }

    /// <summary>
    /// Points made from a sequence of items by mapping functions.
    /// </summary>
    public class EnumerableDataSource<T> : IPointDataSource
    {
        private readonly IEnumerable<T> _data;
        private readonly List<KeyValuePair<DependencyProperty, Func<T, object>>> _mappings =
            new List<KeyValuePair<DependencyProperty, Func<T, object>>>();
        private Func<T, double> _xMapping;
        private Func<T, double> _yMapping;

        public EnumerableDataSource(IEnumerable<T> data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            _data = data;
            var observable = data as INotifyCollectionChanged;
            if (observable != null)
            {
                observable.CollectionChanged += (s, e) => OnCollectionChanged(e);
            }
        }

        public event EventHandler DataChanged;

        /// <summary>
        /// The items.
        /// </summary>
        public IEnumerable<T> Data
        {
            get { return _data; }
        }

        public void SetXMapping(Func<T, double> mapping)
        {
            _xMapping = mapping;
            RaiseDataChanged();
        }

        /// <summary>
        /// The point an item maps to (through the X and Y mappings).
        /// </summary>
        public Point TransformToPoint(T item)
        {
            return new Point(_xMapping(item), _yMapping(item));
        }

        public void SetYMapping(Func<T, double> mapping)
        {
            _yMapping = mapping;
            RaiseDataChanged();
        }

        /// <summary>
        /// Maps each item to a value of the given property, set on the marker that draws it.
        /// </summary>
        public void AddMapping(DependencyProperty property, Func<T, object> mapping)
        {
            if (property == null)
                throw new ArgumentNullException("property");
            if (mapping == null)
                throw new ArgumentNullException("mapping");
            _mappings.Add(new KeyValuePair<DependencyProperty, Func<T, object>>(property, mapping));
            RaiseDataChanged();
        }

        /// <summary>
        /// Enumerates the points of the items; without both mappings there are none.
        /// </summary>
        public IPointEnumerator GetEnumerator(DependencyObject context)
        {
            if (_xMapping == null || _yMapping == null)
                return new Enumerator(Enumerable.Empty<T>().GetEnumerator(), this);
            return new Enumerator(_data.ToList().GetEnumerator(), this);
        }

        public void RaiseDataChanged()
        {
            RaiseDataChanged(EventArgs.Empty);
        }

        protected void RaiseDataChanged(EventArgs e)
        {
            EventHandler handler = DataChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            RaiseDataChanged(e);
        }

        private sealed class Enumerator : IPointEnumerator
        {
            private readonly IEnumerator<T> _items;
            private readonly EnumerableDataSource<T> _source;

            public Enumerator(IEnumerator<T> items, EnumerableDataSource<T> source)
            {
                _items = items;
                _source = source;
            }

            public bool MoveNext()
            {
                return _items.MoveNext();
            }

            public void GetCurrent(ref Point p)
            {
                p.X = _source._xMapping(_items.Current);
                p.Y = _source._yMapping(_items.Current);
            }

            public void ApplyMappings(DependencyObject target)
            {
                foreach (var mapping in _source._mappings)
                {
                    if (mapping.Key.OwnerType.IsInstanceOfType(target))
                    {
                        target.SetValue(mapping.Key, mapping.Value(_items.Current));
                    }
                }
            }

            public void Dispose()
            {
                _items.Dispose();
            }
        }
    }

    /// <summary>
    /// A data source over an observable collection, for charts that grow while shown.
    /// </summary>
    public class ObservableDataSource<T> : EnumerableDataSource<T>
    {
        private bool _collecting;

        public ObservableDataSource()
            : this(new ObservableCollection<T>())
        {
        }

        /// <summary>
        /// A source holding a copy of the given items.
        /// </summary>
        public ObservableDataSource(IEnumerable<T> data)
            : this(new ObservableCollection<T>(data))
        {
        }

        private ObservableDataSource(ObservableCollection<T> collection)
            : base(collection)
        {
            Collection = collection;
        }

        /// <summary>
        /// The items; changing it changes the chart.
        /// </summary>
        public ObservableCollection<T> Collection { get; private set; }

        /// <summary>
        /// Adds the item on the dispatcher's thread, so any thread may call this.
        /// </summary>
        public void AppendAsync(Dispatcher dispatcher, T item)
        {
            dispatcher.BeginInvoke(new Action(() => Collection.Add(item)));
        }

        /// <summary>
        /// Adds the items and raises DataChanged once, with all of them as new items.
        /// </summary>
        public void AppendMany(IEnumerable<T> items)
        {
            var list = items.ToList();
            _collecting = true;
            try
            {
                foreach (var item in list)
                {
                    Collection.Add(item);
                }
            }
            finally
            {
                _collecting = false;
            }
            if (list.Count > 0)
            {
                RaiseDataChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (IList)list, Collection.Count - list.Count));
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_collecting)
            {
                base.OnCollectionChanged(e);
            }
        }
    }
}
