// The property-change event of PresentationFramework with the members that the library's own
// non-view code calls: a test program's instrument panel raises it when its reading is confirmed
// (UUTTestPanelViewModelBase.IsConfirmUUTValuePropertyChanged) and the program handles it.
namespace System.Windows
{
    /// <summary>WPF's arguments of a property change: the old and the new value.</summary>
    public class RoutedPropertyChangedEventArgs<T> : System.Windows.RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }

    /// <summary>WPF's handler of a property change.</summary>
    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}
