// The collection views of PresentationFramework with the few working members that the library's
// own non-view code calls on a data program's path (the pressure test data group their set points
// for display: TestDataBase.CreateGroupedTestDataList, the data programs' InitialBindingPressureData).
// They keep the list and its grouping as WPF's do; no sorting, filtering or currency events.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace System.Windows.Data
{
    /// <summary>
    /// WPF's view over a collection: the source it was made on, the group descriptions its users
    /// add, and the position of its current item.
    /// </summary>
    public class CollectionView : System.Windows.Threading.DispatcherObject
    {
        private readonly ObservableCollection<GroupDescription> groupDescriptions = new ObservableCollection<GroupDescription>();
        private int currentPosition = -1;

        public CollectionView(IEnumerable collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            SourceCollection = collection;
        }

        /// <summary>The collection the view was made on.</summary>
        public IEnumerable SourceCollection { get; private set; }

        /// <summary>How the view groups its items (WPF groups by each description in turn).</summary>
        public virtual ObservableCollection<GroupDescription> GroupDescriptions
        {
            get { return groupDescriptions; }
        }

        /// <summary>The position of the current item, -1 before the first.</summary>
        public int CurrentPosition
        {
            get { return currentPosition; }
        }

        /// <summary>
        /// Makes the item at the position current; -1 leaves no item current, as in WPF, and a
        /// position outside the items throws.
        /// </summary>
        public virtual bool MoveCurrentToPosition(int position)
        {
            int count = 0;
            foreach (object item in SourceCollection)
                count++;
            if (position < -1 || position > count)
                throw new ArgumentOutOfRangeException("position");
            currentPosition = position;
            return position >= 0 && position < count;
        }
    }

    /// <summary>WPF's view over a list (IList).</summary>
    public class ListCollectionView : CollectionView
    {
        public ListCollectionView(IList list)
            : base(list)
        {
        }
    }

    /// <summary>Groups the items of a view by the value of one of their properties.</summary>
    public class PropertyGroupDescription : GroupDescription
    {
        public PropertyGroupDescription()
        {
        }

        public PropertyGroupDescription(string propertyName)
        {
            PropertyName = propertyName;
        }

        /// <summary>The property whose value names an item's group.</summary>
        public string PropertyName { get; set; }

        /// <summary>The item's value of the property (the item itself when no property is named).</summary>
        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(PropertyName) || item == null)
                return item;
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[PropertyName];
            return property == null ? null : property.GetValue(item);
        }
    }
}

namespace System.Windows.Controls
{
    /// <summary>A bare name (an ItemsControl's items); only its base needs a source.</summary>
    public abstract class ItemCollection : System.Windows.Data.CollectionView
    {
        internal ItemCollection()
            : base(new object[0])
        {
        }
    }
}
